/*
 * Calls the colliding player's HyperjumpSafeArea method.
 */
using UnityEngine;

public class HyperjumpSafeArea : MonoBehaviour, IJumperCollider
{
    public void OnCollid(Player player)
    {
        player.HyperjumpSafeArea();
    }
}
