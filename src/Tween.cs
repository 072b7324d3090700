using UnityEngine;

//Moves a value From -> To over Duration along Curve, in game or unscaled time, then stops or loops.
//Each kind drives one value; a new tween of a kind on an object replaces the running one.
public abstract class Tween<T> : MonoBehaviour
{
    public T From;
    public T To;
    public float Duration = 1;
    public AnimationCurve Curve = AnimationCurve.Linear(0, 0, 1, 1);
    public bool UnscaledTime;
    public bool Loop;
    public bool DestroyOnFinish = true;

    private float m_time;
    private bool m_finished;

    protected static TTween Add<TTween>(GameObject target, T from, T to, float duration, Keyframe[] keys) where TTween : Tween<T>
    {
        TTween tween = target.GetComponent<TTween>();
        if (tween == null || tween.m_finished)
        {
            tween = target.AddComponent<TTween>();
        }

        tween.From = from;
        tween.To = to;
        tween.Duration = duration;
        tween.Curve = keys != null ? new AnimationCurve(keys) : AnimationCurve.Linear(0, 0, 1, 1);
        tween.UnscaledTime = false;
        tween.Loop = false;
        tween.DestroyOnFinish = true;
        tween.enabled = true;
        tween.m_time = 0;
        tween.Apply(tween.Curve.Evaluate(0));
        return tween;
    }

    //Sets the value at curve position t (0 = From, 1 = To)
    protected abstract void Apply(float t);

    public void OnEnable()
    {
        m_time = 0;
    }

    public void Update()
    {
        m_time += UnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime;
        if (m_time < Duration)
        {
            Apply(Curve.Evaluate(m_time / Duration));
            return;
        }

        if (Loop)
        {
            m_time %= Duration;
            Apply(Curve.Evaluate(m_time / Duration));
            return;
        }

        Apply(Curve.Evaluate(1));
        enabled = false;
        if (DestroyOnFinish)
        {
            m_finished = true;
            Destroy(this);
        }
    }
}
