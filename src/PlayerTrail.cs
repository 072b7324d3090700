using UnityEngine;

//The player's trail: coloured by the skin, its length set by the player's phase (0 none, 1 landed, 2 jump, 3 hyperjump)
public class PlayerTrail : MonoBehaviour
{
    public TrailRenderer Trail;
    public SpriteRenderer Glow;
    public float[] StatTimes = { 0f, 0.1f, 0.3f, 0.6f };

    public void ChangeTrailColor(Gradient gradient, Color glowColor)
    {
        Trail.colorGradient = gradient;
        Glow.color = glowColor;
    }

    public void ChangeTrailStat(int stat)
    {
        Trail.time = StatTimes[stat];
    }
}
