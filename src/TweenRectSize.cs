/*
 * Resizes a RectTransform through sizeDelta, so the visible size depends on its anchors;
 * overshooting curves pass beyond To.
 */
using UnityEngine;

//Tweens the size (sizeDelta) of a RectTransform
public class TweenRectSize : Tween<Vector2>
{
    public static TweenRectSize AddTween(GameObject target, Vector2 from, Vector2 to, float duration, Keyframe[] keys = null)
    {
        return Add<TweenRectSize>(target, from, to, duration, keys);
    }

    protected override void Apply(float t)
    {
        GetComponent<RectTransform>().sizeDelta = Vector2.LerpUnclamped(From, To, t);
    }
}
