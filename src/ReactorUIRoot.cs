/*
 * Reactor gauge HUD that clones a template segment once per reactor charge, stacks the clones down
 * the background gauge and spreads the player's reactor amount over them at 100 units per segment.
 * Initialise must run before BuildUI, because it creates the marker list and stores the player.
 * Dropping below 100 turns on colour tweens and ReactorUIView, and reaching 100 again turns them
 * off. Consuming an item rebuilds the gauge with bonus charges in green and refills those segments
 * one after another.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ReactorUIRoot : MonoBehaviour
{
    public Image ReactorSprite;

    public Transform TipToPoint;

    public Image BGGauge;
    public ReactorGauge SubGauge;
    public CanvasGroup ReactorFader;

    public GameObject ReactorUIView;

    private int m_previousAmount;
    private List<ReactorGauge> m_instanciatedMarkers = null;
    private Player m_player;
    public void Initialise(Player player)
    {
        m_player = player;
        m_instanciatedMarkers = new List<ReactorGauge>();
        StopTween();
    }

    /// <summary>
    /// Always fades from 1 to 0.1, whatever the current alpha; OnSafeArea fades back to 1 from the
    /// current alpha.
    /// </summary>
    public void EnterShip()
    {
        // fade reactor
       TweenAlpha.AddTween(ReactorFader.gameObject, 1, 0.1f, 0.5f);
    }

    public void OnSafeArea()
    {
        // fade reactor
        TweenAlpha.AddTween(ReactorFader.gameObject, ReactorFader.alpha, 1, 0.5f);
    }

    /// <summary>
    /// Bonus segments are the last ReactorChargeBonus entries; for example, max 5 with bonus 2
    /// gives indices 3 and 4. They are emptied right after the refill routine starts, and that
    /// routine then tweens them back to full one at a time.
    /// </summary>
    public void OnConsumeItem()
    {
        BuildUI(true);
        StartCoroutine(ConsumeRoutine());

        int _chargeCount = m_player.Reactor.MaxReactorCharge;
        int _BonusChargeCount = m_player.Reactor.ReactorChargeBonus;

        for (int i = _chargeCount - _BonusChargeCount; i < _chargeCount; i++)
        {
            m_instanciatedMarkers[i].FillAmoutChange(0);
        }
    }

    private IEnumerator ConsumeRoutine()
    {
        int _chargeCount = m_player.Reactor.MaxReactorCharge;
        int _BonusChargeCount = m_player.Reactor.ReactorChargeBonus;

        for (int i = _chargeCount - _BonusChargeCount; i < _chargeCount; i++)
        {
            yield return m_instanciatedMarkers[i].TweenFill();
        }
    }

    /// <summary>
    /// Destroys the existing clones, then creates one per charge, leaving out bonus charges unless
    /// usebonus is set. Each clone gets 1/count of the background height and sits i steps lower: 4
    /// charges on a 200-high gauge give 50-high segments at 0, -50, -100 and -150.
    /// SetAsFirstSibling places later clones behind earlier ones.
    /// </summary>
    public void BuildUI(bool usebonus = false)
    {
        for(int i = m_instanciatedMarkers.Count - 1; i >= 0; i--)
        {
            Destroy(m_instanciatedMarkers[i].gameObject);
        }
        m_instanciatedMarkers.Clear();

        int _chargeCount = m_player.Reactor.MaxReactorCharge;

        if (!usebonus)
        {
            _chargeCount -= m_player.Reactor.ReactorChargeBonus;
        }

        for (int i = 0; i < _chargeCount; i++)
        {
            ReactorGauge _gaugeMarker = Instantiate(SubGauge, SubGauge.transform.parent);
            _gaugeMarker.gameObject.SetActive(true);
            m_instanciatedMarkers.Add(_gaugeMarker);
            float _increment = 1f / _chargeCount;

            _gaugeMarker.Initialise(new Vector2(BGGauge.rectTransform.rect.width, _increment * BGGauge.rectTransform.rect.height));
            _gaugeMarker.transform.localPosition = - i * _increment * new Vector3(0, BGGauge.rectTransform.rect.height, 0);
            _gaugeMarker.transform.SetAsFirstSibling();

            if (usebonus && i >= m_player.Reactor.MaxReactorCharge - m_player.Reactor.ReactorChargeBonus)
            {
                _gaugeMarker.SetColor(Color.green);
            }
        }
        // The template is hidden after cloning, which is why each clone is activated explicitly.
        SubGauge.gameObject.SetActive(false);
    }

    /// <summary>
    /// Each segment holds 100 units: 250 out of 300 gives fills of 1, 1 and 0.5. Any amount below
    /// the maximum punches the sprite's scale from 1.3 back to 1.
    /// </summary>
    public void FillAmoutChange(int currentAmout, int maxAmount)
    {
        if(currentAmout < maxAmount)
        {
            TweenScale.AddTween(ReactorSprite.gameObject, Vector3.one * 1.3f, Vector3.one, 0.15f);
        }

        float _amountSegment = currentAmout;

        // Rebuilds without bonus segments when fewer segments exist than maxAmount / 100.
        if (m_instanciatedMarkers.Count < maxAmount / 100)
        {
            BuildUI(false);
        }

        for (int i = 0; i < maxAmount / 100; i++)
        {
            float _gauge = Mathf.Clamp01(_amountSegment / 100);
            if (m_instanciatedMarkers.Count > i)
            {
                m_instanciatedMarkers[i].FillAmoutChange(_gauge);
                _amountSegment -= 100;
            }
        }

        // Only crossings trigger a change: dropping below 100 enables the colour tweens and
        // ReactorUIView, and returning to 100 or more calls StopTween.
        if(currentAmout < 100 && m_previousAmount >= 100)
        {
            BGGauge.GetComponent<TweenColor>().enabled = true;
            ReactorSprite.GetComponent<TweenColor>().enabled = true;
            ReactorUIView.SetActive(true);
        }

        if (currentAmout >= 100 && m_previousAmount < 100)
        {
            StopTween();
        }

        m_previousAmount = currentAmout;
    }

    /// <summary>
    /// Disables both tweens, resets both colours to white and hides ReactorUIView.
    /// </summary>
    private void StopTween()
    {
        BGGauge.GetComponent<TweenColor>().enabled = false;
        ReactorSprite.GetComponent<TweenColor>().enabled = false;
        BGGauge.color = Color.white;
        ReactorSprite.color = Color.white;
        ReactorUIView.SetActive(false);
    }
}
