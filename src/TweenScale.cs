/*
 * Scales the object in local space; unclamped interpolation lets pop-in curves grow past To before
 * settling.
 */
using UnityEngine;

//Tweens the local scale
public class TweenScale : Tween<Vector3>
{
    public static TweenScale AddTween(GameObject target, Vector3 from, Vector3 to, float duration, Keyframe[] keys = null)
    {
        return Add<TweenScale>(target, from, to, duration, keys);
    }

    protected override void Apply(float t)
    {
        transform.localScale = Vector3.LerpUnclamped(From, To, t);
    }
}
