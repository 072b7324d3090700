/*
 * Initialise binds the player's renderer and starts on the idle sprites. OnStateChange picks the
 * sprite set for a new state and shows its first frame, then animation events step through the
 * frames with SetSpriteIndex.
 */
using UnityEngine;

//Bot body prefab (Resources "Skin/SkinNNN"): sprites by player state, eye, glow and trail colours
public class Skin : MonoBehaviour
{
    public int ID;
    public string ProductName = "";

    [Header("Sprites")]
    public Sprite[] IdlePSprite;
    public Sprite[] FlySprite;
    public Sprite DeathSprite;

    [Header("Colors")]
    public Color EyeColor = Color.white;
    public Color GlowColor = Color.white;
    public Gradient TrailGradient;

    private SpriteRenderer m_renderer;
    private Sprite[] m_sprites;

    public void Initialise(SpriteRenderer renderer, EyeRoot eyes)
    {
        m_renderer = renderer;
        m_sprites = IdlePSprite;
    }

    public void OnStateChange(PlayerState state)
    {
        switch (state)
        {
            case PlayerState.OnStart:
            case PlayerState.Turning:
            case PlayerState.BumperWait:
            case PlayerState.OnShip:
                m_sprites = IdlePSprite;
                break;
            case PlayerState.Dead:
                // A one-sprite array, so any frame index shows the death sprite.
                m_sprites = new Sprite[] { DeathSprite };
                break;
            // Other states, such as Flying or HyperJump, use the flying sprites.
            default:
                m_sprites = FlySprite;
                break;
        }
        SetSpriteIndex(0);
    }

    //Called by the player's animation events
    public void SetSpriteIndex(int index)
    {
        // Wraps the index: with four sprites, index 5 shows sprite 1.
        m_renderer.sprite = m_sprites[index % m_sprites.Length];
    }
}
