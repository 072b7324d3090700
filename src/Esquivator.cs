/*
 * Dodges by recording the player's position at Initialise and, on each Switch, moving the player
 * between that x and a point 12 units to its right, with a sound.
 */
using UnityEngine;

public class Esquivator : BasePowerUP
{
      private Vector3 m_initialPosition;
      public bool OnLeft = true;


      public void Switch(Player player)
      {
            OnLeft = !OnLeft;
            Vector3 position = player.transform.position;
            // With a start x of 3, the first Switch moves the player to 15 and the next back to 3.
            // The y and z values keep their current values.
            position.x = m_initialPosition.x + (OnLeft ? 0: 12) ;
            player.transform.position = position;

            FMODUnity.RuntimeManager.PlayOneShot("event:/SD/Bot/SFX_Bot_PowerUp_Dodge_01");
      }

      public override void Initialise(Player player)
      {
            base.Initialise(player);

            m_initialPosition = player.transform.position;

      }
}
