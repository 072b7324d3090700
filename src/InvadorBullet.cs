/*
 * Projectile that starts green, is launched straight up by an impulse and turns yellow once when
 * grown. When it touches anything with a BaseEnemy, it deals its Strength to that enemy and
 * destroys itself; other contacts are ignored.
 */
using UnityEngine;

public class InvadorBullet : MonoBehaviour
{
      public Rigidbody2D Body;
      public float Speed;
      public SpriteRenderer Visual;
      [HideInInspector]
      public float Strength;
      private bool m_big;
      
      public void Awake()
      {
            Visual.color = Color.green;
      }
      
      public void ThrowBullet()
      {
            // The impulse is Speed along world up. Strength is set by the caller, not here.
            Body.AddForce(Speed * new Vector2(0,1), ForceMode2D.Impulse);
      }

      private void OnTriggerEnter2D(Collider2D collider)
      {
            Hit(collider.gameObject);
      }

      private void OnCollisionEnter2D(Collision2D collision)
      {
            Hit(collision.gameObject);
      }

      private void Hit(GameObject Other)
      {
            var enemy = Other.GetComponent<BaseEnemy>();
            if (enemy != null)
            {
                  enemy.Hit(Strength);
                  Destroy(gameObject);
            }
      }

      public void OnGrowth()
      {
            if (m_big) return;
            m_big = true;
            Visual.color = Color.yellow;
      }

}
