/*
 * Pulls coins to the player: any object reported through OnCollidWithObject that has a Coin is set
 * to be attracted to the player. Its child circle collider keeps its default radius on jump and
 * shrinks to two-thirds on a default landing.
 */
using UnityEngine;

public class Magnetor : BasePowerUP
{
      [Header("Magnetor")]
      public bool IsInfinit = false;

      private float m_defaultRadius;

      CircleCollider2D m_collider;

      /// <summary>
      /// Does not call the base method: it repeats the player binding and positioning but applies
      /// no upward force and leaves m_isStarted unchanged.
      /// </summary>
      public override void Initialise(Player player)
      {
            m_collider = GetComponentInChildren<CircleCollider2D>();
            m_defaultRadius = m_collider.radius;
            m_player = player;
            player.transform.rotation = Quaternion.identity;
            player.transform.position = this.transform.position;

            if (IsInfinit)
            {
                  // A later SetDuration call would overwrite this value.
                  m_duration = int.MaxValue;
            }
      }

      public override void OnCollidWithObject(GameObject other)
      {
            Coin coin = other.GetComponent<Coin>();
            if (coin != null)
            {
                  coin.SetAttracked(m_player);
            }
      }

      public void OnJump()
      {
            m_collider.radius = m_defaultRadius;
      }

      public void OnDefaultLand()
      {
            // For example, a default radius of 3 becomes 2.
            m_collider.radius = m_defaultRadius*2/3;
      }
}
