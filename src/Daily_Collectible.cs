using UnityEngine;

// A daily challenge collectible: picked when the player touches it.
public class Daily_Collectible : MonoBehaviour, IJumperCollider
{
    public void OnCollid(Player player)
    {
        player.DailyCollectibleCount++;
        player.OnDailyCollectiblePick.Invoke();
        Destroy(gameObject);
    }
}
