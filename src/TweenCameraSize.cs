/*
 * Drives a Camera's orthographic size; the target must carry a Camera, which Apply looks up on
 * every step.
 */
using UnityEngine;

//Tweens the orthographic size of a camera
public class TweenCameraSize : Tween<float>
{
    public static TweenCameraSize AddTween(GameObject target, float from, float to, float duration, Keyframe[] keys = null)
    {
        return Add<TweenCameraSize>(target, from, to, duration, keys);
    }

    protected override void Apply(float t)
    {
        GetComponent<Camera>().orthographicSize = Mathf.LerpUnclamped(From, To, t);
    }
}
