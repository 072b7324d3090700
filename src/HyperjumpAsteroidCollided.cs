/*
 * Forwards a player collision on this collider to its HyperJumpAsteroid.
 */
using UnityEngine;
using UnityEngine.UI;

public class HyperjumpAsteroidCollided : MonoBehaviour, IJumperCollider {
	public HyperJumpAsteroid HyperJumpAsteroid;

	public void OnCollid(Player player)
	{
		HyperJumpAsteroid.OnCollid(player);
	}
}
