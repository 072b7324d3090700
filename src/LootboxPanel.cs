/*
 * Lootbox panel that tracks how many boxes a session opens and asks once about the ad before
 * opening. Open shows the panel, fires the Open animator trigger and ignores clicks until
 * SetClicable. The first click shows a popup, and both confirm and decline fire Reveal (except a
 * declined forced box). RevealEnd starts the card roll in LootboxUI. A click after the roll
 * finishes calls Close, which counts down m_boxCount and fires Close. OnClose then either reopens
 * for the next box or fades out and destroys the panel.
 */
using FMODUnity;
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;
using System.Collections.Generic;
using UnityEngine.Analytics;

public class LootboxPanel : MonoBehaviour
{
    public LootboxUI Lootbox;
    public Popup popupPrefab;
    public Image bg;

    /// <summary>
    /// When set, the analytics source is Level_Lootbox and declining the popup ends the panel. When
    /// clear, the source is Daily_Lootbox, declining still opens the box, and accepting adds two
    /// boxes.
    /// </summary>
    [HideInInspector]
    public bool forceAd;

    // ------------------------------------------------------------------------
    // Private members
    // ------------------------------------------------------------------------
    private Player m_player;
    /// <summary>
    /// Cleared whenever an action begins, so taps during animations are ignored until SetClicable.
    /// </summary>
    private bool m_clicable;
    private Animator m_animator;
    /// <summary>
    /// Boxes left to open in this panel; it starts at 1 and gains 2 on the first accepted daily
    /// popup.
    /// </summary>
    private int m_boxCount;
    /// <summary>
    /// Set once the popup has been answered either way, so later boxes open on click without asking
    /// again.
    /// </summary>
    private bool m_hasWatchAd;

    // ------------------------------------------------------------------------
    // Public methods
    // ------------------------------------------------------------------------
    public void Initialise(Player player)
    {
        m_boxCount = 1;
        m_player = player;
        this.Lootbox.Initialise();

        m_animator = GetComponent<Animator>();

        this.gameObject.SetActive(false);

        // The canvas render camera comes from the scene's CameraRoot, so the scene needs one.
        this.GetComponent<Canvas>().worldCamera = FindObjectOfType<CameraRoot>().uiCamera;
    }


    public void Open(bool fade)
    {
        m_clicable = false;
        this.gameObject.SetActive(true);
        m_animator.SetTrigger("Open");

        RuntimeManager.PlayOneShot("event:/SD/UI/SFX_UI_LootBox_Apparition_01");

        if (fade)
        {
            // The fade is optional so reopening for the next box from OnClose skips it.
            TweenAlpha.AddTween(this.gameObject, 0.0f, 1.0f, 0.25f);
        }
    }

    // ------------------------------------------------------------------------
    // Public methods
    // ------------------------------------------------------------------------
    public void SetClicable()
    {
        m_clicable = true;
    }

    // ------------------------------------------------------------------------
    // Public methods
    // ------------------------------------------------------------------------
    public void OnClic()
    {
        if (m_clicable)
        {
            if (m_hasWatchAd)
            {
                OnRevealConfirm();
            }
            else
            {
                Popup popup = Instantiate(popupPrefab);
                string msg = string.Empty;

                // The ad-removal purchase selects the _NOPUB message keys; forceAd chooses between
                // the OPEN and OPENFREE wording.
                if (PurchaseSaver.HasAdCleaner())
                {
                    msg = TranslationBase.Instance.GetTranslationFor(forceAd ? "LOOTBOX_OPEN_NOPUB" : "LOOTBOX_OPENFREE_NOPUB");
                }
                else
                {
                    msg = TranslationBase.Instance.GetTranslationFor(forceAd ? "LOOTBOX_OPEN" : "LOOTBOX_OPENFREE");
                }

                popup.MessageLabel.text = msg;
                popup.ValidateAction = OnRevealConfirm;
                popup.CancelAction = OnRevealCanceled;
                popup.Open();

                popup.SetAdMode(PopupStyle.AD);
            }

            // Clicks stay disabled both after a direct reveal and while the popup is up.
            m_clicable = false;
            return;
        }

        // A click while not clickable closes the panel only after LootboxUI reports that its
        // reveal sequence has finished.
        if (this.Lootbox.IsOpen())
        {
            Close();
        }
    }

    // ------------------------------------------------------------------------
    // Private methods
    // ------------------------------------------------------------------------
    private void Close()
    {
        this.Lootbox.OnClose();
        m_clicable = false;
        // Counted down here; OnClose reads what remains to either reopen or destroy.
        m_boxCount--;
        m_animator.SetTrigger("Close");
    }

    // ------------------------------------------------------------------------
    // Public methods
    // ------------------------------------------------------------------------
    public void OnClose()
    {
        // For example, an accepted daily box gives 1 + 2 = 3, so after the first close two reopen
        // cycles follow. At 0 the panel fades over 0.3 s and is destroyed at 0.4 s.
        if (m_boxCount <= 0)
        {
            Destroy(this.gameObject, 0.4f);
            TweenAlpha.AddTween(this.gameObject, 1.0f, 0.0f, 0.3f);
        }
        else
        {
            this.Lootbox.Reset();
            Open(false);
        }
    }

    public void OnRevealConfirm()
    {
        // The two extra boxes are granted only on the first confirmation of a non-forced box.
        if (!forceAd && !m_hasWatchAd)
        {
            m_boxCount += 2;
        }
        m_clicable = false;
        m_hasWatchAd = true;
        m_animator.SetTrigger("Reveal");

        RuntimeManager.PlayOneShot("event:/SD/UI/SFX_UI_LootBox_Open_01");

        // Analytics and log
        Analytics.CustomEvent("OnAd", new Dictionary<string, object>
        {
            { "BotCount", CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("BotCount", 0).ToString() },
            { "Accepted", true },
            { "Source", forceAd ? "Level_Lootbox" : "Daily_Lootbox" },
            { "Gold", m_player.Charac.CurrentGold },
            { "level", m_player.Charac.GetBestWave() },
            { "ChallengeSwap", string.Empty }
        });

        // The Facebook event uses the name ad_accepted for both outcomes; the Success value tells
        // them apart.
        var fbParams = new Dictionary<string, object>();
        fbParams[AppEventParameterName.ContentID] = "OnAd";
        fbParams[AppEventParameterName.Description] = "Rewarded Ad accepted";
        fbParams[AppEventParameterName.Success] = "true";
        FB.LogAppEvent("ad_accepted", null, fbParams);
    }

    // ------------------------------------------------------------------------
    // Public methods
    // ------------------------------------------------------------------------
    public void OnRevealCanceled()
    {
        m_clicable = false;
        m_hasWatchAd = true;

        // A declined daily box still reveals. A declined forced box sets the count to 0 and
        // closes, so OnClose destroys the panel.
        if (!forceAd)
        {
            m_animator.SetTrigger("Reveal");
        }
        else
        {
            m_boxCount = 0;
            this.Close();
        }

        // Analytics and log
        Analytics.CustomEvent("OnAd", new Dictionary<string, object>
        {
            { "BotCount",  CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("BotCount", 0).ToString() },
            { "Accepted", false },
            { "Source", forceAd ? "Level_Lootbox" : "Daily_Lootbox" },
            { "Gold", m_player.Charac.CurrentGold },
            { "level", m_player.Charac.GetBestWave() },
            { "ChallengeSwap", string.Empty }
        });

        var fbParams = new Dictionary<string, object>();
        fbParams[AppEventParameterName.ContentID] = "OnAd";
        fbParams[AppEventParameterName.Description] = "Rewarded Ad accepted";
        fbParams[AppEventParameterName.Success] = "false";
        FB.LogAppEvent("ad_accepted", null, fbParams);
    }

    // ------------------------------------------------------------------------
    // Public methods
    // ------------------------------------------------------------------------
    public void RevealEnd()
    {
        // Passes the player to LootboxUI, which rolls and collects the cards.
        this.Lootbox.Reveal(m_player);
    }

    // ------------------------------------------------------------------------
    // Public methods
    // ------------------------------------------------------------------------
    public bool BoxClosed()
    {
        // Clears m_hasWatchAd, so the next click prompts again, and returns the assigned value,
        // false.
        return m_hasWatchAd = false;
    }

    // ------------------------------------------------------------------------
    // Public methods
    // ------------------------------------------------------------------------
    public void SetBoxCount(int boxCount)
    {
        // Initialise sets the count to 1, so this must come after Initialise to take effect.
        m_boxCount = boxCount;
    }
}
