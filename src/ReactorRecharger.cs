/*
 * Pickup that, on player contact, refills the reactor by ReactorCharge, spawns pooled feedback,
 * plays SoundName and destroys itself.
 */
using UnityEngine;

public class ReactorRecharger : MonoBehaviour, IJumperCollider
{
    public int ReactorCharge = 100;
    [Header("Feedback")]
    public GameObject CollectFeedback;
    [FMODUnity.EventRef]
    public string SoundName;

    public void OnCollid(Player player)
    {
        player.Reactor.Refill(ReactorCharge);
        PoolManager.instance.GetObject(CollectFeedback, transform.position, Quaternion.identity);
        FMODUnity.RuntimeManager.PlayOneShot(SoundName);
        Destroy(gameObject);
    }
}
