using System.Collections.Generic;
using UnityEngine;

//Shakes its transform; shakes started together add up, each fading out over its own duration (unscaled time, frozen while the game is paused)
public class StackableShakeController : MonoBehaviour
{
    //One entry per kind of shake, picked by Shake(index)
    public float[] Amplitudes = { 0.3f, 1f };
    public float[] Durations = { 0.3f, 0.8f };

    private readonly List<int> m_shakes = new List<int>();
    private readonly List<float> m_times = new List<float>();
    private Vector3 m_offset;

    public void Shake(int index = 0)
    {
        // The index must be valid in both Amplitudes and Durations. The two lists stay parallel,
        // one entry per running shake.
        m_shakes.Add(index);
        m_times.Add(0);
    }

    public void Update()
    {
        // A modifier of 0 freezes everything: the timers stop and the last offset stays on the
        // transform.
        if (TimeManager.instance.UnscaleTimeModifier == 0)
            return;

        // Last frame's offset is removed first, so stacked shakes never drift the base position.
        // Other movement made in between is kept.
        transform.localPosition -= m_offset;
        m_offset = Vector3.zero;

        // The loop runs backwards so RemoveAt never skips the next entry.
        for (int i = m_shakes.Count - 1; i >= 0; i--)
        {
            int kind = m_shakes[i];
            m_times[i] += Time.unscaledDeltaTime;
            if (m_times[i] >= Durations[kind])
            {
                m_shakes.RemoveAt(i);
                m_times.RemoveAt(i);
                continue;
            }

            // The fade is linear. Kind 1 at 0.4 s of 0.8 s gives 1 × (1 - 0.5) = 0.5.
            float amplitude = Amplitudes[kind] * (1 - m_times[i] / Durations[kind]);
            m_offset += new Vector3(Random.value * 2 - 1, Random.value * 2 - 1, 0) * amplitude;
        }

        transform.localPosition += m_offset;
    }
}
