/*
 * Moves the object in its parent's space; From and To are local positions, and overshooting curves
 * pass beyond To.
 */
using UnityEngine;

//Tweens the local position
public class TweenPosition : Tween<Vector3>
{
    public static TweenPosition AddTween(GameObject target, Vector3 from, Vector3 to, float duration, Keyframe[] keys = null)
    {
        return Add<TweenPosition>(target, from, to, duration, keys);
    }

    protected override void Apply(float t)
    {
        transform.localPosition = Vector3.LerpUnclamped(From, To, t);
    }
}
