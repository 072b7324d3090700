using UnityEngine;

public class OxygenBottle : MonoBehaviour
{
    public Transform Fill;

    [HideInInspector]
    public float MaxFillAmount;
    [HideInInspector]
    public bool ConsumeOxygen;

    private float m_fillAmount;

    public void Initialise()
    {
        ConsumeOxygen = false;
        Refill();
    }

    public void Refill()
    {
        m_fillAmount = MaxFillAmount;
        UpdateVisual();
    }

    public void Empty()
    {
        m_fillAmount = 0;
        UpdateVisual();
    }

    public void OnJump()
    {
        ConsumeOxygen = true;
    }

    public void OnUseReactor()
    {
        ConsumeOxygen = false;
    }

    // Oxygen runs out while the bot drifts, faster once no reactor charge can bring it back; false when the bottle is empty.
    public bool UpdateBottle(bool hasReactorCharge)
    {
        if (ConsumeOxygen)
        {
            m_fillAmount = Mathf.Max(0, m_fillAmount - Time.deltaTime * (hasReactorCharge ? 1 : 2));
            UpdateVisual();
        }

        return m_fillAmount > 0;
    }

    private void UpdateVisual()
    {
        Fill.localScale = new Vector3(1, m_fillAmount / MaxFillAmount, 1);
    }
}
