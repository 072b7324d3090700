/*
 * A follower collectible that responds to a power-up only while in the Passive state, handing
 * itself to that power-up; player collisions go to the base class.
 */
using UnityEngine;

public class ReactorChargeCollectible : CollectibleFollower
{
	public override void OnCollid(Player player)
	{
		base.OnCollid(player);
	}

	public override void OnPowerUpCollid(BasePowerUP powerup)
	{
		if (this.m_state == CollectibleFollowerState.Passive)
		{
			powerup.OnCollidWithObject(this.gameObject);
		}
	}
}
