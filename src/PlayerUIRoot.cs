/*
 * In-run HUD that hooks itself to a Player's reactor, run-information and meteor callbacks, then
 * shows gold, reactor charges, fuel, daily collectibles, a meter counter, a meteor warning and a
 * countdown. Initialise must come first: it stores the player that later methods use, hides the
 * HUD by setting its CanvasGroup alpha to zero and fills the gold label. OnGameStart fades the HUD
 * in. OnJumpCancel fades the HUD out, and OnJumpConfirm fades out the cancel button; both make the
 * HUD non-interactive. Coroutines on this object drive the warning and countdown panels.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using static WorldGeneratorSettings;

public class PlayerUIRoot : MonoBehaviour
{
    [Header("Reactor")]
    public ReactorUIRoot ReactorRoot;

    [Header("Coin")]
    public Text MoneyLabel;

    
    [Header("Fuel")]
    public FuelCollectRoot FuelCollectRoot;

    [Header("DailyChallenge")]
    public DailyCollectibleRoot DailyCollectibleRoot;

    [Header("Warning")]
    public GameObject WarningRoot;

    [Header("meter")] 
    public MeterCounterUI MeterRoot;

    [Header("Lootbox")]
    public Image Lootbox;
    public ItemConsumeUI ConsumeUi;

    [Header("Perfect")]
    public ParticleSystem[] PerfectParticleSystem;

    [SerializeField]
    [Header("Chrono")]
    private GameObject m_chronoRoot = null;

    [SerializeField]
    private Text m_chronoText = null;

    [Header("Cancel")]
    public GameObject CancelRoot;

    private bool m_blinking = false;

    private CanvasGroup m_canvasFader = null;

    private Player m_player = null;

    private Coroutine m_meteorRoutine = null;

    public void Initialise(Player player, LevelState state)
    {
        Lootbox.gameObject.SetActive(false);
        WarningRoot.SetActive(false);

        ReactorRoot.Initialise(player);
        m_player = player;
    
        m_canvasFader = GetComponent<CanvasGroup>();
        m_canvasFader.alpha = 0;

        FuelCollectRoot.Initialise(player);

        // In a daily challenge the fuel panel is hidden; the daily collectible panel is set to the
        // opposite state a few lines below.
        if(state == LevelState.DailyChallenge)
        {
            FuelCollectRoot.gameObject.SetActive(false);
        }

        DailyCollectibleRoot.Initialise(player);

        // These are plain assignments, not additions, so any callbacks already set on the reactor,
        // run information or player are replaced by this HUD's handlers.
        m_player.Reactor.OnFillChange = FillAmoutChange;
        m_player.Reactor.OnConsumeItem = ReactorRoot.OnConsumeItem;
        m_player.RunInformation.OnGoldChange = GoldChange;
        m_player.RunInformation.OnCollectLootbox = CollectLootbox;
        m_player.OnMeteorEnter = OnMeteorEnter;
        DailyCollectibleRoot.gameObject.SetActive(state == LevelState.DailyChallenge);
        player.OnConsumeItem = ConsumeUi.ConsumeItem;
        // The meter counter is shown only when the stored BotCount preference is above zero.
        MeterRoot.gameObject.SetActive(ObscuredPrefs.GetInt("BotCount", 0) > 0);
       
        // Fills the money label now instead of waiting for the first gold change.
        GoldChange();
        BuildUI();
    }

    public void OnEnterShip()
    {
        ReactorRoot.EnterShip();
    }

    public void OnSwapMode(LevelState mode)
    {
        DailyCollectibleRoot.gameObject.SetActive(mode == LevelState.DailyChallenge);
        FuelCollectRoot.gameObject.SetActive(mode != LevelState.DailyChallenge);
        MeterRoot.MeterTExt.gameObject.SetActive(mode != LevelState.DailyChallenge);
    }

    public void OnSafeArea()
    {
        ReactorRoot.OnSafeArea();
    }

    public void BuildUI()
    {
        ReactorRoot.BuildUI();
        FuelCollectRoot.BuildUI();
    }

    public void OnGameStart()
    {
        FuelCollectRoot.SetData(m_player);

        CanvasGroup _canvasGroup = GetComponent<CanvasGroup>();
        _canvasGroup.interactable = true;
        _canvasGroup.blocksRaycasts = true;
        // m_canvasFader is the same CanvasGroup fetched in Initialise, so this fades the whole HUD
        // from 0 to 1 over half a second.
        TweenAlpha.AddTween(m_canvasFader.gameObject, 0, 1, 0.5f).UnscaledTime = true;

        // A start jump value below 0.75 only zeroes the cancel button's alpha; the object still
        // exists, so OnJumpConfirm can fade and destroy it.
        if(m_player.Charac.GetStartJumpData() < 0.75f)
        {
            CancelRoot.GetComponent<CanvasGroup>().alpha = 0;
        }
    }

    public void OnJumpCancel()
    {
        CanvasGroup _canvasGroup = GetComponent<CanvasGroup>();
        _canvasGroup.interactable = false;
        _canvasGroup.blocksRaycasts = false;
        TweenAlpha.AddTween(m_canvasFader.gameObject, 1, 0, 0.5f).UnscaledTime = true;
    }

    public void OnJumpConfirm()
    {
        CanvasGroup _canvasGroup = GetComponent<CanvasGroup>();
        _canvasGroup.interactable = false;
        _canvasGroup.blocksRaycasts = false;

        // The fade starts from the button's current alpha, so a button already hidden in
        // OnGameStart stays at zero; the object is destroyed once the 0.5 second fade ends.
        TweenAlpha.AddTween(CancelRoot, CancelRoot.GetComponent<CanvasGroup>().alpha, 0, 0.5f).UnscaledTime = true;
        Destroy(CancelRoot, 0.5f);
    }

    public void OnCancelJump()
    {
        m_player.OnCancelJump();
    }

    /// <summary>
    /// Also serves as the OnGoldChange callback set in Initialise; PlanetTools.GetReadableInt
    /// formats the run's gold.
    /// </summary>
    public void GoldChange()
    {
        string _running = string.Empty;
        _running += PlanetTools.GetReadableInt(m_player.RunInformation.GetRunGold());
        MoneyLabel.text = _running;
    }

    public void FillAmoutChange(int currentAmout, int maxAmount)
    {
        ReactorRoot.FillAmoutChange(currentAmout, maxAmount);
    }

    public void CharacChanged()
    {
        m_player.LoadCharac();
        BuildUI();
    }

    public void SetProgressionInformation(int wave, int resolvePattern,float yposition, float currentYPattern, int collectibleCount)
    {
        MeterRoot.SetProgressionInformation(wave, resolvePattern, yposition, currentYPattern, collectibleCount);
    }

    /// <summary>
    /// Each meteor restarts the warning: the panel fades in over 0.1 seconds, and any hide routine
    /// still waiting is stopped, so the 1.5 second display counts from the latest meteor.
    /// </summary>
    private void OnMeteorEnter()
    {
        WarningRoot.SetActive(true);
        WarningRoot.GetComponent<CanvasGroup>().alpha = 0;
        TweenAlpha.AddTween(WarningRoot, 0, 1, 0.1f).UnscaledTime = true;
        if (m_meteorRoutine != null)
        {
            StopCoroutine(m_meteorRoutine);
        }
        m_meteorRoutine = StartCoroutine(MeteorEnterRoutine());
    }

    /// <summary>
    /// Deactivation waits 0.15 seconds so that the 0.1 second fade-out can finish first.
    /// </summary>
    private IEnumerator MeteorEnterRoutine()
    {
        yield return new WaitForSecondsRealtime(1.5f);
        TweenAlpha.AddTween(WarningRoot, 1, 0, 0.1f).UnscaledTime = true;
        yield return new WaitForSecondsRealtime(0.15f);
        WarningRoot.SetActive(false);
    }

    private void CollectLootbox()
    {
        Lootbox.gameObject.SetActive(true);
    }

    public void PlayPerfect()
    {
        FMODUnity.RuntimeManager.PlayOneShot("event:/SD/Bot/SFX_Bot_Perfect_01", Vector3.zero);
        // Play(false) starts each listed system without its child systems.
        for (int i = 0; i < PerfectParticleSystem.Length; i++)
        {
            PerfectParticleSystem[i].Play(false);
        }
    }

    /// <summary>
    /// Clearing m_blinking ends a running blink loop at its next check. Setting the root's active
    /// state here also undoes whatever visibility the blinking left.
    /// </summary>
    public void EnableChrono(bool enable)
    {
        m_blinking = false;
        m_chronoRoot.SetActive(enable);
    }

    /// <summary>
    /// Shows seconds as seconds:hundredths. For example, 7.456 rounds to 7.46 and shows 07:46. At
    /// zero or below, the value displays as 00:00 and blinking starts only once, guarded by
    /// m_blinking.
    /// </summary>
    public void UpdateChrono(float value)
    {
        if(value <= 0 && !m_blinking)
        {
            m_blinking = true;
            StartCoroutine(ChronoBlinkCoroutine());
        }

        value = Mathf.Max(0, value);

        value = Mathf.Round(value * 100.0f) / 100.0f;

        string _firstDigits = Mathf.Floor(value).ToString("00");
        // The fractional part times 100 gives the hundredths; ToString("00") rounds, so float
        // error such as 45.99998 still prints 46.
        string _secondDigits = ((value % 1) * 100).ToString("00");

        m_chronoText.text = string.Format("{0}:{1}", _firstDigits, _secondDigits);
    }

    /// <summary>
    /// Toggles the chrono root every 0.15 seconds until EnableChrono clears m_blinking. Unlike the
    /// other waits in this class, WaitForSeconds uses scaled time.
    /// </summary>
    private IEnumerator ChronoBlinkCoroutine()
    {
        WaitForSeconds wait = new WaitForSeconds(0.15f);

        while (m_blinking)
        {
            m_chronoRoot.SetActive(!m_chronoRoot.activeSelf);
            yield return wait;
        }
    }
}
