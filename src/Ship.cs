/*
 * A planet variant that lands the player on the ship and moves them to LaunchingPad.
 */
using UnityEngine;

public class Ship : Planet, IJumperCollider
{
	public Transform LaunchingPad;

	public override void OnCollid(Player player)
	{
		player.LandOnShip(this.GetComponent<CircleCollider2D>());
		player.transform.position = LaunchingPad.position;
	}
}
