/*
 * Sets the full colour, alpha included, on a SpriteRenderer if present, else on the object's UI
 * Graphic.
 */
using UnityEngine;
using UnityEngine.UI;

//Tweens the colour of a SpriteRenderer, an Image or a Text
public class TweenColor : Tween<Color>
{
    public static TweenColor AddTween(GameObject target, Color from, Color to, float duration, Keyframe[] keys = null)
    {
        return Add<TweenColor>(target, from, to, duration, keys);
    }

    protected override void Apply(float t)
    {
        // Unclamped, so bump curves overshoot the To colour for a moment.
        Color color = Color.LerpUnclamped(From, To, t);
        SpriteRenderer sprite = GetComponent<SpriteRenderer>();
        if (sprite != null)
        {
            sprite.color = color;
        }
        else
        {
            GetComponent<Graphic>().color = color;
        }
    }
}
