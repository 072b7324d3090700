/*
 * Drives the tap-to-launch gauge, with Advance called once per frame. The first tap runs the
 * player's take-off charge coroutine, after which the gauge ping-pongs between 0 and 1 until a
 * second tap hands its value to the player. Every value change is pushed through PadValueChange,
 * and Cancel resets everything for a new launch.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class PadLauncher
{
    // Gauge cycles per second, up and down.
    public float ChargeSpeed = 0.5f;

    [HideInInspector]
    public PadElements PadElements;
    public PadElements.OnPadValueChange PadValueChange;

    private Player m_player;
    private bool m_started;
    private bool m_charging;
    private float m_time;
    private float m_value;

    public void Initialise(Player player)
    {
        m_player = player;
        m_started = false;
        m_charging = false;
        m_time = 0;
        m_value = 0;

        PadElements = Object.FindObjectOfType<PadElements>();
        if (PadElements != null)
        {
            PadElements.Initialise(player);
            if (PadElements.activateReactor)
            {
                PadElements.PadHyperJumpReactor.Initialise();
            }
        }
    }

    // First tap starts the charge, the gauge then goes up and down until the tap that takes off.
    public void Advance(float deltaTime)
    {
        if (m_charging)
        {
            // The doubling makes one full 0 to 1 to 0 swing take 1/ChargeSpeed seconds: at 0.5,
            // one second up and one second down.
            m_time += deltaTime * ChargeSpeed * 2;
            SetValue(Mathf.PingPong(m_time, 1));
        }

        // Only new presses outside the UI count; the gauge above keeps moving either way.
        if (!Input.GetMouseButtonDown(0) || m_player.IsUIClic())
        {
            return;
        }

        if (!m_started)
        {
            m_started = true;
            // Started on the player, since this plain class cannot run coroutines itself.
            m_player.StartCoroutine(ChargeRoutine());
        }
        else if (m_charging)
        {
            m_charging = false;
            m_player.OnPadTakeOff(m_value);
        }
    }

    private IEnumerator ChargeRoutine()
    {
        yield return m_player.StartCoroutine(m_player.OnChargeTakeOffCoroutine());
        // Copies m_started rather than setting true, so a Cancel during the take-off coroutine
        // keeps the gauge from starting afterwards.
        m_charging = m_started;
    }

    public void Cancel()
    {
        m_started = false;
        m_charging = false;
        m_time = 0;
        SetValue(0);
    }

    public float GetValue()
    {
        return m_value;
    }

    // The punching bag burst: its upgrade level gives gold.
    public void OnFilledBonus()
    {
        m_player.GivePieces(m_player.transform.position, true, false, (int)m_player.Charac.GetPunchingCoin());
    }

    private void SetValue(float value)
    {
        m_value = value;
        if (PadValueChange != null)
        {
            PadValueChange(value);
        }
    }
}
