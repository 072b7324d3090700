/*
 * Shows a full-screen popup for a consumed bonus item or a shop upgrade, with game time frozen
 * while it plays. A sprite scales in over a dark fader, holds, then scales out. Each ConsumeItem
 * overload picks the sprite and sound, then starts the PlayAnimation coroutine. Bonus items
 * consumed while a popup is running are queued in m_ItemToShow and replayed one at a time from
 * OnAnimationFinished. Shop mode adds a progress bar that tweens from the current upgrade ratio to
 * the next one. Update raises a one-frame skip flag on a mouse click, which cuts the hold short,
 * and all timing runs on unscaled time because the time scale is zero during the popup.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using FMOD.Studio;
using FMODUnity;

/// <summary>
/// Bonus kinds shown by the popup; each one selects its own sprite in ConsumeItem, while several
/// share the same sound event.
/// </summary>
public enum ItemConsumeType
{
    BONUS_SHIELD,
    BONUS_DRINK,
    BONUS_FUEL,
    BONUS_CASH,
    SMALL_GOLD,
    MEDIUM_GOLD,
    LARGE_GOLD,
    LOOTBOX,       
}

public class ItemConsumeUI : MonoBehaviour
{
    public GameObject Root;

    public Image Fader;
    public float faderAlphaMultiplier;
    public Image Visual;
    public float visualAlphaMultiplier;
    public Transform VisualTransform;
    public float visualScaleMultiplier;
    public AnimationCurve scaleInCurve;
    public AnimationCurve scaleOutCurve;
    /// <summary>
    /// Combined length in seconds of the scale-in and scale-out phases, each taking half; the hold
    /// between them is waitDuration in item mode or the scripted bar sequence in shop mode.
    /// </summary>
    public float duration;
    public float waitDuration;
    public ParticleSystem[] particles;

    [Header("Sprites")]
    public Sprite ShieldVisual;
    public Sprite ReactorDrinkVisual;
    public Sprite FuelDrinkVisual;
    public Sprite CashVisual;
    public Sprite SmallGold;
    public Sprite MediumGold;
    public Sprite LargeGold;
    public Sprite Lootbox;
    
    
    /// <summary>
    /// Target fill size and label text for shop mode, set by the shop overload and applied midway
    /// through ShopSpecificAnimation.
    /// </summary>
    Vector2 m_finalSize;
    string m_finalText;
    
    // Shop specific
    [Header("Shop")]
    public float FaderAlphaShopMul;
    public GameObject FillPanel;
    public RectTransform FillImage;
    public Image Arrow;
    public Text ProgressionLabel;

    bool m_shopMode;
    
    /// <summary>
    /// Last bonus item shown; OnAnimationFinished reads it to decide on the shield disappearance
    /// sound, and the shop overload leaves it unchanged.
    /// </summary>
    ItemConsumeType m_curentItem;

    /// <summary>
    /// Only the shield creates a persistent instance here, so it can be stopped and released when
    /// the popup closes; other items use one-shots.
    /// </summary>
    EventInstance m_itemSound;
    
    /// <summary>
    /// First-in, first-out queue of bonus items waiting for the current popup to finish.
    /// </summary>
    public List<ItemConsumeType> m_ItemToShow;

    private bool m_inAnimation = false;
    /// <summary>
    /// True only during the frame of a click, because Update clears it every frame.
    /// </summary>
    private bool m_skipAnimation = false;

    /// <summary>
    /// Full size of the fill bar, captured in Awake before any shop call rewrites sizeDelta; every
    /// progress width is a fraction of its x.
    /// </summary>
    private Vector2 m_fillSize;
    
    // Use this for initialization
    public void Awake()
    {
        Root.SetActive(false);

        m_ItemToShow = new List<ItemConsumeType>();
        
        m_fillSize = FillImage.sizeDelta;
    }

    public void ConsumeItem(ItemConsumeType bonusType)
    {
        // Queue the item instead of starting a second coroutine that would drive the same visuals
        // at the same time.
        if (m_inAnimation)
        {
            m_ItemToShow.Add(bonusType);
            return;
        }
        
        m_shopMode = false;
        m_curentItem = bonusType;
        
        switch (bonusType)
        {
            case ItemConsumeType.BONUS_SHIELD:
                // An instance rather than a one-shot, so the shield loop can be cut with
                // STOP_MODE.IMMEDIATE in OnAnimationFinished.
                m_itemSound = RuntimeManager.CreateInstance("event:/SD/Bot/SFX_Bot_Shield_Apparition_01");
                m_itemSound.start();
                Visual.sprite = ShieldVisual;
                break;
            case ItemConsumeType.BONUS_DRINK:
                RuntimeManager.PlayOneShot("event:/SD/Bot/SFX_Bot_Bonus_Drink_01");
                Visual.sprite = ReactorDrinkVisual;
                break;
            case ItemConsumeType.BONUS_FUEL:
                RuntimeManager.PlayOneShot("event:/SD/Bot/SFX_Bot_Bonus_Drink_01");
                Visual.sprite = FuelDrinkVisual;
                break;
            case ItemConsumeType.BONUS_CASH:
                RuntimeManager.PlayOneShot("event:/SD/Bot/SFX_Bot_Bonus_Coins_01");
                Visual.sprite = CashVisual;
                break;
            case ItemConsumeType.SMALL_GOLD:
                RuntimeManager.PlayOneShot("event:/SD/Bot/SFX_Bot_Bonus_Coins_01");
                Visual.sprite = SmallGold;
                break;            
            case ItemConsumeType.MEDIUM_GOLD:
                RuntimeManager.PlayOneShot("event:/SD/Bot/SFX_Bot_Bonus_Coins_01");
                Visual.sprite = MediumGold;
                break;
            case ItemConsumeType.LARGE_GOLD:
                RuntimeManager.PlayOneShot("event:/SD/Bot/SFX_Bot_Bonus_Coins_01");
                Visual.sprite = LargeGold;
                break;        
            case ItemConsumeType.LOOTBOX:
                RuntimeManager.PlayOneShot("event:/SD/Bot/SFX_Bot_Bonus_Coins_01");
                Visual.sprite = Lootbox;
                break;   
        }
        
        StartCoroutine(PlayAnimation());
    }

    /// <summary>
    /// Shop animation - Shows progression bar
    /// </summary>
    public void ConsumeItem(ShopUpgradeButton shopUpgrade, string soundName = "event:/SD/Bot/SFX_Bot_Bonus_Coins_01")
    {
        m_shopMode = true;
        RuntimeManager.PlayOneShot(soundName);
        Visual.sprite = shopUpgrade.Icon.sprite;

        ProgressionLabel.text = shopUpgrade.GetProgressText();
        // Bar widths are ratios of the full width: with a width of 200, a current ratio of 0.4 and
        // a next ratio of 0.6, the bar starts at 80 and later tweens to 120.
        FillImage.sizeDelta = new Vector2(m_fillSize.x * shopUpgrade.GetProgressRatio(), m_fillSize.y);
        m_finalSize = new Vector2(m_fillSize.x * shopUpgrade.GetNextProgressRatio(), m_fillSize.y);
        m_finalText = shopUpgrade.GetNextProgressText();
        
        StartCoroutine(PlayAnimation());
    }
    
    public IEnumerator PlayAnimation()
    {
        // The bar is only visible in shop mode, and it starts at zero scale until
        // ShopSpecificAnimation pops it in.
        FillPanel.SetActive(m_shopMode);
        FillPanel.transform.localScale = Vector3.zero;
        
        m_inAnimation = true;
        WaitForEndOfFrame wait = new WaitForEndOfFrame();

        // Freezes game time for the whole popup; OnAnimationFinished restores a scale of 1 only
        // once the queue is empty.
        TimeManager.instance.SetTimeScale(0f, float.MaxValue);
        
        Root.SetActive(true);
        FXsUtilities.Play(particles);
        
        Fader.color = new Color(0.0f, 0.0f, 0.0f, 0.0f);
        Visual.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
        VisualTransform.localScale = new Vector3(0.0f, 0.0f, 0.0f);
        
        float halfDuration = duration/2.0f;
        
        // f runs from 0 to 1 over halfDuration real seconds. With duration 1 at 60 fps, each frame
        // adds about 0.033, so the loop takes about 30 frames. Alpha doubles f and clamps it, so
        // the fade is complete at f = 0.5 while the scale curve is still running.
        for (float f = 0.0f; f < 1.0f; f += Time.unscaledDeltaTime / halfDuration)
        {
            float scaleEv = scaleInCurve.Evaluate(f);
            float fadeEv = Mathf.Clamp01(f * 2.0f);
            
            VisualTransform.localScale = new Vector3(scaleEv, scaleEv, scaleEv) * visualScaleMultiplier;
            Visual.color = new Color(1.0f, 1.0f, 1.0f, fadeEv * visualAlphaMultiplier);
            Fader.color = new Color(0.0f, 0.0f, 0.0f, fadeEv * faderAlphaMultiplier);
            
            yield return wait;
        }
        
        // The loop exits on a frame with f just below 1, so the final alphas are snapped exactly.
        Fader.color = new Color(0.0f, 0.0f, 0.0f, faderAlphaMultiplier);
        Visual.color = new Color(1.0f, 1.0f, 1.0f, visualAlphaMultiplier);

        if (!m_shopMode)
        {
            // Hold for up to waitDuration real seconds, or until a click sets the skip flag.
            for (float f = 0.0f; f < waitDuration; f += Time.unscaledDeltaTime)
            {
                if (m_skipAnimation)
                {
                    break;
                }

                yield return wait;
            }
        }
        else
        {
            // Shop mode has no click skip and waits for the whole scripted bar sequence.
            yield return ShopSpecificAnimation();
        }
        
        // Scale-out mirrors scale-in, but alpha falls linearly from full to zero over the whole
        // phase.
        for (float f = 0.0f; f < 1.0f; f += Time.unscaledDeltaTime / halfDuration)
        {
            float scaleEv = scaleOutCurve.Evaluate(f);
            float fadeEv = 1.0f - f;
            
            VisualTransform.localScale = new Vector3(scaleEv, scaleEv, scaleEv) * visualScaleMultiplier;
            Visual.color = new Color(1.0f, 1.0f, 1.0f, fadeEv * visualAlphaMultiplier);
            Fader.color = new Color(0.0f, 0.0f, 0.0f, fadeEv * faderAlphaMultiplier);
            
            yield return wait;
        }
        
        Fader.color = new Color(0.0f, 0.0f, 0.0f, 0.0f);
        Visual.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);

        OnAnimationFinished();
    }

    private IEnumerator ShopSpecificAnimation()
    {
        // Timeline: 0.1 s delay, then the bar bumps in over 0.15 s. After 0.2 s the width tweens
        // over 0.4 s while the label grows to 1.2. After another 0.2 s the text swaps and the
        // label shrinks back, followed by a 1.1 s hold. Every tween is set to unscaled time
        // because the time scale is zero.
        yield return new WaitForSecondsRealtime(0.1f);
        
        TweenScale.AddTween(FillPanel, Vector3.zero, Vector3.one, 0.15f, TweenTools.GetBumpFrames()).UnscaledTime = true;
        yield return new WaitForSecondsRealtime(0.2f);
        
        TweenRectSize.AddTween(FillImage.gameObject, FillImage.sizeDelta, m_finalSize, 0.4f).UnscaledTime = true;
        TweenScale.AddTween(ProgressionLabel.gameObject, Vector3.one, Vector3.one * 1.2f, 0.2f).UnscaledTime = true;
        yield return new WaitForSecondsRealtime(0.2f);
        
        // The text is swapped while the label is at its largest, which hides the change.
        ProgressionLabel.text = m_finalText;
        TweenScale.AddTween(ProgressionLabel.gameObject, Vector3.one * 1.2f, Vector3.one, 0.2f).UnscaledTime = true;

        yield return new WaitForSecondsRealtime(0.6f);
        yield return new WaitForSecondsRealtime(0.5f);
        
        // The bump-out is not waited on, so it overlaps the start of the scale-out phase.
        TweenScale.AddTween(FillPanel, Vector3.one, Vector3.zero, 0.15f, TweenTools.GetBumpOutFrames()).UnscaledTime = true;
    }

    private void OnAnimationFinished()
    {
        Root.SetActive(false);

        m_inAnimation = false;
        
        // isValid is only true when a shield popup created an instance; for other items this step
        // does nothing.
        if (m_itemSound.isValid())
        {
            m_itemSound.stop(STOP_MODE.IMMEDIATE);
            m_itemSound.release();
        }
        
        if (!m_shopMode && m_curentItem == ItemConsumeType.BONUS_SHIELD)
        {
            RuntimeManager.PlayOneShot("event:/SD/Bot/SFX_Bot_Shield_Disparition_01");
        }

        // m_inAnimation is already false here, so ConsumeItem starts the next popup directly
        // instead of re-queuing it, and time stays frozen between the two popups.
        if (m_ItemToShow.Count > 0)
        {
            ConsumeItem(m_ItemToShow[0]);
            m_ItemToShow.RemoveAt(0);
        }
        else
        {
            TimeManager.instance.SetTimeScale(1.0f, float.MaxValue);
        }
    }

    public void Update()
    {
        // Cleared at the start of every frame so that a click only counts during the frame it
        // happened.
        m_skipAnimation = false;
        
        if (m_inAnimation)
        {
            if (Input.GetMouseButtonDown(0))
            {
                m_skipAnimation = true;
            }
        }
    }
}
