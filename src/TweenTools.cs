using UnityEngine;

//Curves for the tweens: time 0..1 -> progress (0 = from, 1 = to)
public static class TweenTools
{
    //Overshoots then settles: a pop-in
    public static Keyframe[] GetBumpFrames()
    {
        return new[] { new Keyframe(0, 0), new Keyframe(0.6f, 1.15f), new Keyframe(1, 1) };
    }

    //Swells back a little before leaving: a pop-out
    public static Keyframe[] GetBumpOutFrames()
    {
        return new[] { new Keyframe(0, 0), new Keyframe(0.4f, -0.15f), new Keyframe(1, 1) };
    }

    //Hits hard, bounces once, settles: a stamp
    public static Keyframe[] GetStampKeys()
    {
        return new[] { new Keyframe(0, 0), new Keyframe(0.5f, 1.25f), new Keyframe(0.75f, 0.9f), new Keyframe(1, 1) };
    }

    //Starts slowly, ends at full speed
    public static Keyframe[] SoftInLinearOut()
    {
        return new[] { new Keyframe(0, 0, 0, 0), new Keyframe(1, 1, 2, 2) };
    }
}
