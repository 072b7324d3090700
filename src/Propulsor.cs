/*
 * On tap, plays a reactor sound and spawns and plays a particle effect at the power-up, using the
 * prefab's own rotation.
 */
using UnityEngine;

public class Propulsor : BasePowerUP
{
      public ParticleSystem PropulsFX;

      public void OnTap()
      {
            FMODUnity.RuntimeManager.PlayOneShot("event:/SD/Bot/SFX_Bot_Reactor_Tap_01");
            Instantiate(PropulsFX, transform.position, PropulsFX.transform.rotation).Play();
      }
}
