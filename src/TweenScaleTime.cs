/*
 * Drives Time.timeScale itself, so it runs on unscaled time and keeps going even as the scale
 * nears zero.
 */
using UnityEngine;

//Tweens the game's time scale, on unscaled time
public class TweenScaleTime : Tween<float>
{
    public static TweenScaleTime AddTween(GameObject target, float from, float to, float duration, Keyframe[] keys = null)
    {
        TweenScaleTime tween = Add<TweenScaleTime>(target, from, to, duration, keys);
        // Set after Add, which resets it to false.
        tween.UnscaledTime = true;
        return tween;
    }

    protected override void Apply(float t)
    {
        Time.timeScale = Mathf.LerpUnclamped(From, To, t);
    }
}
