/*
 * Runs a timed power-up that follows the player, counts down its duration, plays timer and warning
 * sounds, and removes itself when time runs out. Initialise binds a player and moves that player
 * to the power-up. StartPowerUp starts the timer sound and enables the countdown in Update, and
 * SetDuration sets both the remaining and the total time. Once the remaining time falls below -1,
 * RemovePowerUp spawns the end effect, stops the timer sound, changes the time scale, notifies the
 * player and destroys the object. Contacts are passed to any IPowerUpCllider on the other object,
 * and OnLand and OnCollidWithObject are empty hooks that subclasses override.
 */
using UnityEngine;

public class BasePowerUP : MonoBehaviour
{
      protected float m_duration;
      [HideInInspector]
      public float Duration { get { return m_duration; } }
      protected float m_totalduration;
      [HideInInspector]
      public float TotalDuration { get { return m_totalduration; } }

      [Header("PowerUP")]
      public PowerUpType PowerType;
      public GameObject EndPowerUp;

      public float JumpBonus;
      
      private bool m_destroyed;
      protected bool m_isStarted = false;

      protected Player m_player;
      private FMOD.Studio.EventInstance m_timerEvent;

      protected virtual void Update()
      {
            if(!m_isStarted)
                  return;

            // Keeps the power-up on the player's position and rotation every frame once it has
            // started.
            transform.position = m_player.transform.position;
            transform.rotation = m_player.transform.rotation;

            // Fires once, on the frame the remaining time goes from positive to zero or below. For
            // example, with 0.01 left and a deltaTime of 0.016 it fires; after that m_duration is
            // no longer above zero, so it does not repeat.
            if ( m_duration > 0.0f && m_duration - Time.deltaTime <= 0.0f )
            {
                  FMODUnity.RuntimeManager.PlayOneShot("event:/SD/Bot/SFX_Bot_PowerUpMode_Warning_01");
                  m_timerEvent.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
            }
            m_duration -= Time.deltaTime;
            
            // Removal comes one second after the warning, so a duration of 5 ends about 6 seconds
            // after start.
            if (Duration < -1.0f && !m_destroyed)
            {
                  RemovePowerUp(true);
            }
      }

      public void StartPowerUp()
      {
            m_timerEvent = FMODUnity.RuntimeManager.CreateInstance("event:/SD/UI/SFX_UI_PowerUp_Timer_01");
            m_timerEvent.start();
            // Release lets FMOD free the instance once it stops, while the handle can still be
            // used to stop it.
            m_timerEvent.release();
            m_isStarted = true;
      }


      public void SetDuration(float duration)
      {
            m_totalduration = duration;
            m_duration = duration;
      }

      public virtual void OnLand(Planet planet)
      {
      }

      public void RemovePowerUp(bool succes)
      {
            // Guards against a second removal from Update or from outside callers, because Destroy
            // only takes effect later.
            if (m_destroyed) return;

            Instantiate(EndPowerUp, transform.position, Quaternion.identity);

            FMODUnity.RuntimeManager.PlayOneShot("event:/SD/Bot/SFX_Bot_PowerUpMode_Off_01");
            m_timerEvent.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);

            m_destroyed = true;
            TimeManager.instance.SetTimeScale(0, 0.2f);
            m_player.RemovePowerUp(succes);
            Destroy(gameObject);
      }

      public virtual void OnCollidWithObject(GameObject other)
      {
      }

      void OnCollisionEnter2D(Collision2D collision)
      {
            var powerUpCollider = collision.collider.GetComponent<IPowerUpCllider>();
            if (powerUpCollider != null)
            {
                  powerUpCollider.OnPowerUpCollid(this);
            }
      }

      void OnTriggerEnter2D(Collider2D collider)
      {
            var powerUpCollider = collider.GetComponent<IPowerUpCllider>();
            if (powerUpCollider != null)
            {
                  powerUpCollider.OnPowerUpCollid(this);
            }
      }

      public virtual void Initialise( Player player )
      {
            m_player = player;

            player.transform.rotation = Quaternion.identity;
            player.transform.position = this.transform.position;
            player.Addforce( 20f );
            // Leaves the power-up idle: Update does nothing until StartPowerUp is called.
            m_isStarted = false;
      }
}
