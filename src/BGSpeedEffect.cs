/*
 * Moves a sprite upward each frame at VerticalSpeed and, every Duration seconds, jumps it to a new
 * random local position with a new random alpha, so it reads as a repeating streak. Time is
 * unscaled delta time multiplied by TimeManager's modifier. Start must cache the renderer and its
 * original color before Update uses them.
 */
using UnityEngine;

public class BGSpeedEffect : MonoBehaviour
{
    public float Duration = .2f;
    public float AlphaMax = 30f;
    public float MaxX = 20f;
    public float VerticalSpeed = 10.0f;
    private SpriteRenderer m_rendrere;
    private float m_timer;
    private Color m_defaultColor;
    public void Start()
    {
        this.m_rendrere = GetComponentInChildren<SpriteRenderer>();
        this.m_defaultColor = m_rendrere.color;
    }

    public void Update()
    {
        var deltaTime = Time.unscaledDeltaTime * TimeManager.instance.UnscaleTimeModifier;

        this.m_timer -= deltaTime;
        if (m_timer < 0)
        {
            m_timer = Duration;

            // X spans -MaxX to +MaxX, so with MaxX 20 it falls between -20 and 20. Y falls between
            // 30 and 35.
            transform.localPosition = new Vector3(UnityEngine.Random.value * this.MaxX * 2 - this.MaxX, UnityEngine.Random.value * 5 + 30, 0);
            // Alpha lies between AlphaMax/2 and AlphaMax on a 0–255 scale and is then divided by
            // 255. With AlphaMax 30 that gives 15 to 30, or about 0.06 to 0.12.
            this.m_rendrere.color = new Color(this.m_defaultColor.r, this.m_defaultColor.g, this.m_defaultColor.b, (UnityEngine.Random.value * this.AlphaMax / 2 + this.AlphaMax / 2) / 255f);
        }

        this.transform.position += new Vector3(0, this.VerticalSpeed, 0) * deltaTime;
    }
}
