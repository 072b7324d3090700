/*
 * Collision trigger that calls OnEndCredit on any player it touches.
 */
using UnityEngine;

public class EndCreditTrigger : MonoBehaviour, IJumperCollider
{
	void Start () {
	
	}
	
	void Update () {
	
	}

	public void OnCollid(Player player)
	{
		player.OnEndCredit ();
	}
}
