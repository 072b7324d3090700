/*
 * Collision trigger that forwards a colliding player to its meteor's OnCollid.
 */
using UnityEngine;

public class HyperjumpMeteorCollide : MonoBehaviour, IJumperCollider
{
    public HyperjumpMeteor MeteorRoot;

    public void OnCollid(Player player)
    {
        MeteorRoot.OnCollid(player);
    }
}
