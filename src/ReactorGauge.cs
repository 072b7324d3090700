/*
 * One reactor charge segment whose height scales with its fill fraction. It shows the full-state
 * object at 1 or more and plays an in or out effect when the fill crosses that threshold in either
 * direction. Initialise sets the full size and treats the segment as previously full.
 */
using System.Collections;
using UnityEngine;

public class ReactorGauge : MonoBehaviour
{
    public GameObject StepFillReactor;
    public GameObject ContinusFillReactor;
    public ReactorUIFX FXRoot;
    private RectTransform m_rectTransform;
    private Vector2 m_maxSize;
    private float m_previousAmount;

    public void Initialise(Vector2 size)
    {
        m_rectTransform = GetComponent<RectTransform>();
        m_rectTransform.sizeDelta = size;
        m_maxSize = size;
        // Because the previous amount starts at 1, a first fill below 1 plays the out effect.
        m_previousAmount = 1;
        FXRoot.Activate(false);
    }

    public void FillAmoutChange(float currentAmout)
    {
        // Height is the fraction times the full height, e.g. 0.5 of 80 gives 40; the value is not
        // clamped here.
        m_rectTransform.sizeDelta = new Vector2(m_maxSize.x, m_maxSize.y * currentAmout);
        if(currentAmout >= 1)
        { 
            StepFillReactor.SetActive(true);
            if(m_previousAmount < 1)
            {
                FXRoot.PlayInFX(transform.localPosition, m_maxSize);
            }
        }
        else
        {
            StepFillReactor.SetActive(false);
            if (m_previousAmount >= 1)
            {
                FXRoot.PlayOutFx(transform.localPosition, m_maxSize);
            }
        }

        m_previousAmount = currentAmout;
     
    }

    /// <summary>
    /// Grows the height from 0 to full over 0.6 real seconds and shows the full-state object only
    /// afterwards; callers can yield on it to fill segments one after another.
    /// </summary>
    public IEnumerator TweenFill()
    {
        StepFillReactor.SetActive(false);
        TweenRectSize.AddTween(m_rectTransform.gameObject, new Vector2(m_maxSize.x, 0), new Vector2(m_maxSize.x, m_maxSize.y), 0.6f).UnscaledTime = true;
        yield return new WaitForSecondsRealtime(0.6f);
        StepFillReactor.SetActive(true);
    }

    public void SetColor(Color color)
    {
        StepFillReactor.GetComponent<UnityEngine.UI.Image>().color = color;
    }
}
