/*
 * Moves the collectible through a three-state machine in Update. Passive stays still. Repulsed
 * flies straight along a set direction for RepulseDuration seconds, then turns Attracted.
 * Attracted homes on the player, starting at StartSpeed and gaining Acceleration per second.
 * ScaleTime chooses scaled or unscaled time.
 */
using UnityEngine;

//A collectible that, once attracted (magnetor, or after being thrown out), follows the player until he touches it
public class CollectibleFollower : MonoBehaviour, IJumperCollider, IPowerUpCllider
{
    [Header("Follow")]
    public float StartSpeed = 10f;
    public float Acceleration = 60f;

    [Header("Repulse")]
    public float RepulseSpeed = 15f;
    public float RepulseDuration = 0.3f;

    [HideInInspector]
    public bool ScaleTime = true;

    protected CollectibleFollowerState m_state = CollectibleFollowerState.Passive;

    private Player m_target;
    private float m_speed;
    private Vector3 m_repulseDirection;
    private float m_repulseTimer;

    public virtual void OnCollid(Player player)
    {
        Destroy(gameObject);
    }

    public virtual void SetAttracked(Player player)
    {
        // Guards against a second attraction resetting the built-up speed back to StartSpeed.
        if (m_state == CollectibleFollowerState.Attracted)
            return;

        m_state = CollectibleFollowerState.Attracted;
        m_target = player;
        m_speed = StartSpeed;
    }

    public void SetRepulse(Vector3 direction, Player player)
    {
        m_state = CollectibleFollowerState.Repulsed;
        m_target = player;
        // Normalized so RepulseSpeed is the real speed. A zero direction gives a zero vector, so
        // the object stays put for the duration.
        m_repulseDirection = direction.normalized;
        m_repulseTimer = RepulseDuration;
    }

    public virtual void OnPowerUpCollid(BasePowerUP powerup)
    {
        // Only a still collectible reacts to power-ups; ones already in flight are ignored.
        if (m_state == CollectibleFollowerState.Passive)
        {
            powerup.OnCollidWithObject(gameObject);
        }
    }

    private void Update()
    {
        float deltaTime = ScaleTime ? Time.deltaTime : Time.unscaledDeltaTime;

        if (m_state == CollectibleFollowerState.Repulsed)
        {
            m_repulseTimer -= deltaTime;
            transform.position += m_repulseDirection * RepulseSpeed * deltaTime;
            if (m_repulseTimer <= 0)
            {
                // Leftover negative time is not carried over; homing starts at StartSpeed toward
                // the same player.
                SetAttracked(m_target);
            }
        }
        else if (m_state == CollectibleFollowerState.Attracted)
        {
            m_speed += Acceleration * deltaTime;
            Vector3 toTarget = m_target.transform.position - transform.position;
            // The step is clamped to the remaining distance, so it lands on the player instead of
            // overshooting. Example: speed 10 at 0.016 s becomes 10.96, a step of about 0.175.
            float step = Mathf.Min(m_speed * deltaTime, toTarget.magnitude);
            transform.position += toTarget.normalized * step;
        }
    }
}
