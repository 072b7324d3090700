using UnityEngine;

//The lootbox of a LOOTBOX pattern: touched by the player, it is the run's lootbox
public class LootboxCollectible : MonoBehaviour, IJumperCollider
{
    public void OnCollid(Player player)
    {
        player.RunInformation.CollectLootbox();
        Destroy(gameObject);
    }
}
