/*
 * Passes a player hit on the laser beam to its parent LaserMob with DestroyOnHit cleared, then
 * plays a sound.
 */
using UnityEngine;

public class LaserCollider : MonoBehaviour, IJumperCollider
{
    public LaserMob Parent;


    public void OnCollid(Player player)
    {
        Parent.DestroyOnHit = false;
        Parent.OnCollid(player);
        FMODUnity.RuntimeManager.PlayOneShot("event:/SD/Bot/SFX_Bot_Lazer_Death_01");
    }
}
