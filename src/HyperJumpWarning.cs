/*
 * Warning trigger that forwards a colliding player to its meteor's OnWarn.
 */
using UnityEngine;

public class HyperJumpWarning : MonoBehaviour, IJumperCollider
{
    public HyperjumpMeteor MeteorRoot;

    public void OnCollid(Player player)
    {
        MeteorRoot.OnWarn(player);
    }
}
