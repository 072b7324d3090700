/*
 * Fires bullets on press and release. OnDown spawns a bullet at the player plus an offset and
 * starts a real-time timer. Update keeps the held bullet on the player and grows it once the hold
 * reaches BigShootTreshold. OnUp throws the bullet with strength 10 for long holds or 1 otherwise.
 * Thrown bullets are tracked, so OnDestroy removes any still alive along with the power-up.
 */
using System.Collections.Generic;
using UnityEngine;

public class Invador : BasePowerUP
{
      public InvadorBullet BulletPrefab;
      public Vector3 SpawnOffset;
      public float BigShootTreshold = 0.5f;
      public float Speed;

      private bool m_pressed;
      private float m_pressTimer;
      private List<InvadorBullet> m_bullets;
      private InvadorBullet m_curentBullet;

      public override void Initialise(Player player)
      {
            base.Initialise(player);
            m_bullets = new List<InvadorBullet>();
      }

      /// <summary>
      /// Needs Initialise to have created the list. It walks the list backwards and skips bullets
      /// that hits have already destroyed.
      /// </summary>
      public void OnDestroy()
      {
            for (int i = m_bullets.Count - 1; i >= 0; i--)
            {
                  InvadorBullet bullet = m_bullets[i];
                  if (bullet != null)
                  {
                        Destroy(bullet.gameObject);
                  }
            }
      }

      public void OnDown()
      {
            m_curentBullet = Instantiate(BulletPrefab, m_player.transform.position + SpawnOffset, Quaternion.identity);
            m_pressed = true;
            // Uses real time, so the hold length is not affected by the time scale.
            m_pressTimer = Time.realtimeSinceStartup;
      }

      public void OnUp()
      {
            // Ignores a release that has no matching press.
            if (!m_pressed)
                  return;

            m_pressed = false;
            if (m_curentBullet == null)
                  return;

            m_curentBullet.ThrowBullet();
            m_bullets.Add(m_curentBullet);

            // With a threshold of 0.5, a 0.7 s hold throws with strength 10 and a 0.3 s hold with
            // strength 1.
            if (Time.realtimeSinceStartup - m_pressTimer > BigShootTreshold)
            {
                  m_curentBullet.Strength = 10f;
            }
            else
            {
                  m_curentBullet.Strength = 1f;
            }

            m_curentBullet = null;

      }

      protected override void Update()
      {
            base.Update();

            if (m_curentBullet)
            {
                  // Runs every frame past the threshold, but OnGrowth recolours only once.
                  if (Time.realtimeSinceStartup - m_pressTimer >= BigShootTreshold)
                  {
                        m_curentBullet.transform.localScale = 2f * Vector2.one;
                        m_curentBullet.OnGrowth();
                  }

                  m_curentBullet.transform.position = m_player.transform.position + SpawnOffset;
            }
      }
}
