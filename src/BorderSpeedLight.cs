/*
 * Every AngleDuration seconds of TimeManager-scaled unscaled time, snaps the object's Z rotation
 * to a random angle between -AngleMAx and +AngleMAx.
 */
using UnityEngine;

public class BorderSpeedLight : MonoBehaviour
{
    public float AngleDuration = .2f;
    public float AngleMAx = 30f;
    private float m_timer;

    public void Start()
    {
        // Random.value * 2 - 2 lies between -2 and 0, so the child sprite is shifted down by 0 to
        // 2 units, once.
        this.GetComponentInChildren<SpriteRenderer>().transform.localPosition += new Vector3(0, Random.value * 2 - 2, 0);
    }

    public void Update()
    {
        var deltaTime = Time.unscaledDeltaTime * TimeManager.instance.UnscaleTimeModifier;

        this.m_timer -= deltaTime;
        if (m_timer < 0)
        {
            m_timer = AngleDuration;

            transform.rotation = Quaternion.Euler(0, 0, UnityEngine.Random.value * this.AngleMAx * 2 - this.AngleMAx);
        }
    }
}
