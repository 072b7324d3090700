/*
 * Fades whichever alpha holder the object has, checked in order: CanvasGroup, SpriteRenderer, then
 * any UI Graphic, keeping its RGB.
 */
using UnityEngine;
using UnityEngine.UI;

//Tweens the alpha of a CanvasGroup, a SpriteRenderer, an Image or a Text
public class TweenAlpha : Tween<float>
{
    public static TweenAlpha AddTween(GameObject target, float from, float to, float duration, Keyframe[] keys = null)
    {
        return Add<TweenAlpha>(target, from, to, duration, keys);
    }

    protected override void Apply(float t)
    {
        // Unclamped, so overshooting curves go past To: with From 0 and To 1, a curve value of
        // 1.15 gives 1.15.
        float alpha = Mathf.LerpUnclamped(From, To, t);
        CanvasGroup group = GetComponent<CanvasGroup>();
        SpriteRenderer sprite = GetComponent<SpriteRenderer>();
        if (group != null)
        {
            group.alpha = alpha;
        }
        else if (sprite != null)
        {
            sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, alpha);
        }
        else
        {
            // With neither of the first two, the object is expected to carry a Graphic.
            Graphic graphic = GetComponent<Graphic>();
            graphic.color = new Color(graphic.color.r, graphic.color.g, graphic.color.b, alpha);
        }
    }
}
