/*
 * Creates itself lazily on a persistent object. SetTimeScale applies a scale now with a countdown
 * in real seconds, SetTimeScaleDelayed stores one that Update applies when its delay runs out, and
 * an expired countdown restores the default scale. The default float.MaxValue duration keeps a
 * scale in effect indefinitely.
 */
using UnityEngine;

//Owns Time.timeScale: timed changes fall back to the default scale, delayed ones start later, the pause freezes them
public class TimeManager : MonoBehaviour
{
    private static TimeManager s_instance;

    private float m_defaultScale = 1;
    private float m_remaining;
    /// <summary>
    /// Negative means no delayed change is waiting.
    /// </summary>
    private float m_delay = -1;
    private float m_delayedScale;
    private float m_delayedDuration;
    private bool m_paused;

    public static TimeManager instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = new GameObject("TimeManager").AddComponent<TimeManager>();
                DontDestroyOnLoad(s_instance.gameObject);
            }
            return s_instance;
        }
    }

    //Factor of the effects that run on unscaled time: they stop while the game is paused
    public float UnscaleTimeModifier
    {
        get { return m_paused ? 0 : 1; }
    }

    public void SetTimeScale(float scale, float duration = float.MaxValue)
    {
        Time.timeScale = scale;
        // Zero or less starts no countdown, so the scale stays until changed.
        m_remaining = duration;
    }

    public void SetTimeScaleDelayed(float scale, float delay, float duration = float.MaxValue)
    {
        m_delayedScale = scale;
        m_delay = delay;
        m_delayedDuration = duration;
    }

    public void SetDefaultTimeScale(float scale)
    {
        m_defaultScale = scale;
        SetTimeScale(scale, 0);
    }

    public void SetPause(bool pause)
    {
        m_paused = pause;
        if (!pause)
        {
            // Pausing leaves Time.timeScale as it is; unpausing resets it to the default and
            // cancels any timed change.
            SetTimeScale(m_defaultScale, 0);
        }
    }

    public void Update()
    {
        if (m_paused)
            return;

        // Unscaled, so countdowns run in real time even at scale 0.
        float deltaTime = Time.unscaledDeltaTime;
        if (m_delay >= 0)
        {
            m_delay -= deltaTime;
            if (m_delay < 0)
            {
                SetTimeScale(m_delayedScale, m_delayedDuration);
                // The new duration starts counting on the next frame.
                return;
            }
        }

        // For example, SetTimeScale(0.2f, 1) restores the default scale after one real second.
        if (m_remaining > 0)
        {
            m_remaining -= deltaTime;
            if (m_remaining <= 0)
            {
                Time.timeScale = m_defaultScale;
            }
        }
    }
}
