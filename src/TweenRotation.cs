using UnityEngine;

//Tweens the local rotation, as euler angles (several turns allowed)
public class TweenRotation : Tween<Vector3>
{
    public static TweenRotation AddTween(GameObject target, Vector3 from, Vector3 to, float duration, Keyframe[] keys = null)
    {
        return Add<TweenRotation>(target, from, to, duration, keys);
    }

    protected override void Apply(float t)
    {
        transform.localRotation = Quaternion.Euler(Vector3.LerpUnclamped(From, To, t));
    }
}
