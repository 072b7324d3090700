/*
 * Runs the free daily lootbox button. It counts down to the next allowed opening and switches to a
 * ready sprite and animation when a box is due. On a click it runs a forced time-cheat check
 * before opening a LootboxPanel. The next-opening time is loaded in Initialise and, after a box is
 * opened, pushed 30 minutes ahead and saved. Update reflects three states each frame: collecting,
 * waiting or ready.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.Detectors;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class LootboxDailyRoot : MonoBehaviour
{
    public GameObject Root;

    [Header("Loot")]
    public LootboxPanel     LootPanelPrefab;
    public Text             Chrono;
    public Transform        ChronoPosition;
    public Action<Player>   OnOpenLootbox;
    public Popup popupPrefab;
    public ToShopButton     ShopButton;

    public GameObject       StartPanel;
    public GameObject       Cartouche;
    public TweenScale       Animation;

    [Header("Sprite")]
    public Sprite           DefaultSprite;
    public Sprite           ReadySprite;
    public Image            Visual;

    private bool            m_ready;
    private Player          m_player;

    /// <summary>
    /// Moment after which a box may be opened; parsed from the saved lootDaily string.
    /// </summary>
    private DateTime        m_nextdaily;
    /// <summary>
    /// True while the time check runs; Update blanks the chrono and shows the default sprite
    /// meanwhile.
    /// </summary>
    private bool            m_collecting;

    private LootboxPanel    m_lootPanel;

    public void Initialise( Player player)
    {
        Chrono.text = string.Empty;

		// Remove that panel till the progress is done.
		// It'll simplify our task
		if (ObscuredPrefs.GetInt("StoryProgression", 0) < 1)    
			Root.SetActive( false );
        m_player = player;

        // With no saved value the default is the current time, so a first box is available right
        // away.
        string date = ObscuredPrefs.GetString("lootDaily", DateTime.Now.ToString() );
        m_nextdaily = DateTime.Parse( date );
        Animation.enabled = false;
    }
	
    public void OnClic()
    {

        // Check if we are not already doing a time check
        if (TimeCheatingDetector.Instance.IsCheckingForCheat)
        {
            return;
        }
        
        m_collecting = true;
        // The chrono fades in repeatedly while waiting; the callback destroys this tween and
        // restores full opacity.
        TweenAlpha ta = TweenAlpha.AddTween(Chrono.gameObject, 0, 1, 0.75f );
        ta.DestroyOnFinish = false;
        ta.Loop = true;
        TimeCheatingDetector.Instance.ForceCheck(TimeCheatingCallBack, delegate(){TimeCheatingCallBack(true);} );
    }

    private void TimeCheatingCallBack(bool cheating)
    {
        m_collecting = false;
        Destroy(Chrono.GetComponent<TweenAlpha>());
        Chrono.color = new Color( 1, 1, 1, 1);
        if (cheating)
        {
            Popup t = Instantiate<Popup>(popupPrefab);
            t.MessageLabel.text = TranslationBase.Instance.GetTranslationFor("NO_LOOT_AVAILABLE");
            t.Open();
            t.SetAdMode(PopupStyle.SINGLE_BUTTON);
        }
        else
        {
            GetLootBox();
        }
    }

    private void GetLootBox()
    {
        // A box opens only once the stored time has passed; otherwise the click does nothing more.
        if (m_nextdaily < DateTime.Now )
        {
            m_lootPanel = Instantiate<LootboxPanel>(LootPanelPrefab);
            m_lootPanel.Initialise(m_player);
            m_lootPanel.Open(true);
            // The coroutine runs on the player, which must stay active until it ends.
            m_player.StartCoroutine(OpenRoutine() );
        }
    }

    IEnumerator OpenRoutine()
    { 
        TweenAlpha.AddTween(StartPanel, 1, 0, 0.2f).UnscaledTime = true;
        yield return new WaitForSecondsRealtime(0.2f);
        StartPanel.SetActive(false);
        // The cooldown starts only once the box is opened, not when the panel appears.
        while (m_lootPanel.BoxClosed())
            yield return new WaitForEndOfFrame();

        m_nextdaily = DateTime.Now.AddMinutes(30);
        SaveManager.SetString("lootDaily", m_nextdaily.ToString());

        while (m_lootPanel != null && m_lootPanel.isActiveAndEnabled)
            yield return new WaitForEndOfFrame();
        
        StartPanel.SetActive(true);
        TweenAlpha.AddTween(StartPanel, 0, 1, 0.2f).UnscaledTime = true;

        ShopButton.NeedShowPastille(m_player.Charac.HasFirstUpgrade());
        m_player.LoadCharac();
        // OnOpenLootbox is invoked without a null check, so it must be assigned beforehand.
        OnOpenLootbox( m_player);
    }

    public void Update()
    {
        Cartouche.SetActive(m_nextdaily > DateTime.Now);
        if (m_collecting)
        {
            Chrono.text = string.Empty; 
            // SetReady only runs on a change of state, so Animation is toggled once per
            // transition.
            if (m_ready)
                SetReady(false);
            Visual.transform.localScale = Vector3.one;
            Visual.sprite = DefaultSprite;
        }
        else if (m_nextdaily > DateTime.Now)
        {
            TimeSpan ts = m_nextdaily - DateTime.Now;
            // Example: 12 minutes 5 seconds left reads 12:05; hours are not shown.
            Chrono.text = string.Format("{0:d2}:{1:d2}", ts.Minutes, ts.Seconds);
            Visual.sprite = DefaultSprite;
            Visual.transform.localScale = Vector3.one;
            if (m_ready)
                SetReady(false);
        }
        else
        {
            if (!m_ready)
                SetReady(true);

            Chrono.text = string.Empty;
            Visual.sprite = ReadySprite;
        }
    }

    public void SetReady(bool ready)
    {
        
        m_ready = ready;
        Animation.enabled = ready;
 
    }
}
