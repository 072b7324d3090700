/*
 * Drives the end-of-run screen in two layouts: the regular panel, with distance, coins and
 * challenge and loot reports, and the daily-challenge panel, with coins, collectibles, stars and a
 * skin card. Initialise must run first: it stores the player, the gauge size, the loot panel and
 * the challenge panel copy that the later steps use. A PlayGameOverAnimation method fills the
 * starting texts, sets button interactability and starts a coroutine. The coroutine runs its
 * stages in sequence and ends by revealing the buttons. Update sets the shared m_skiped flag on a
 * click; each stage reads it to cut its waits short, and some stages clear it again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameOverView : MonoBehaviour
{
    public GameObject RestartBtn;
    public ToShopButton ShopButton;
    public GameObject AdButton;

    public GameObject BestRun;
    public GameObject PanelRoot;
    public ParticleSystem FXBestDistance;

    [Header("Ttitle")]
    public Text BotCount;

    [Header("Coin")]
    public Text coinRunText;
    public Text CoinTotalText;

    public GoldMultiplierFeedback multiplierFeedback;

    [Header("Meters")]
    public Text MeterProgression;
    public Text BestMeterText;
    public Text BestFixText;

    [Header("Death")]
    public Text DeathReason;
    public GameObject DeathRoot;
    public GameObject TutoFuel;

    [Header("Loot")]
    public LootboxPanel LootPanelPrefab;

    [Header("Challenge")]
    public ChallengeViewPanel Challenge;

    [Header("DailyChallenge")] 
    public CanvasGroup SuccesGroup;
    public Text coinRunText_Daily;
    public Text boulonText_Daily;
    public Text CoinTotalText_Daily;
    public RectTransform ProgressGauge;

    public List<GameObject> Stars;

    public Text MidText;
    public Text FullText;

    public GameObject RestartBtn_daily;
    public GameObject AdButton_daily;

    public Text DeathReason_Daily;
    public GameObject DeathRoot_Daily;
    public GameObject PanelRoot_Daily;

    [Header("Card")]
    public GameObject CardRoot;
    public LootboxCard Card;
    public Text CardTitle;
    public Image SkinVisual;
    public Image EyeSkinCard;
    public Image CardLocker;
    public CalendarController Calendar;

    /// <summary>
    /// Set only by Initialise; ContinueAccepted relies on it, so Initialise must have run first.
    /// </summary>
    private Player m_player;
    /// <summary>
    /// Raised by Update on a click while m_inAnimation is true. Count loops break early and
    /// optional waits are dropped while it is set; the report stages and the daily routine clear it
    /// so that later stages animate again.
    /// </summary>
    private bool m_skiped;
    private bool m_inAnimation;
    /// <summary>
    /// Best distance read from prefs in Initialise; AnimationRoutine compares the run against it to
    /// decide whether to show the new-best effect.
    /// </summary>
    private float m_bestRun;

    private System.Collections.Generic.List<Vector3> m_waveToPos;
    private LootboxPanel m_lootPanel;

    private int m_runMeter;

    /// <summary>
    /// Full gauge size, saved in Initialise before any resizing, so the daily fill can be scaled as
    /// a fraction of it.
    /// </summary>
    private Vector2 m_defaultProgressGauge;

    public void Awake()
    {
        // Hides every star at load; the daily routine turns them on one by one.
        for (int i = 0; i < Stars.Count; ++i)
        {
            GameObject star = Stars[i];
            star.SetActive(false);
        }
    }

    public void Restart()
    {
        // An interstitial is shown only without the ad-removal purchase and when the ad manager
        // exists and allows one; RestartValidate is passed as the callback, so the reload happens
        // after the ad. Otherwise it reloads right away.
        if(!PurchaseSaver.HasAdCleaner() && AdManager.Instance != null && AdManager.Instance.CanHaveInterstitial())
        {
            AdManager.Instance.ShowInterstitial(RestartValidate);
        }
        else
        {
            RestartValidate();
        }
        
    }

    public void RestartValidate()
    {
        // Reloads whatever scene sits at index 0, so the same world is replayed. The tutorial
        // scene is the one exception and is sent to the endless scene instead.
        var world = SceneManager.GetSceneAt(0).name;

        if (world == "Tuto")
            world = "Endless";

        AudioControler.instance.StopMusic();
        LoadingScene.instance.LoadScene(world, "UI_LOADING");
        FMODUnity.RuntimeManager.PlayOneShot("event:/SD/UI/SFX_UI_Button_ClickOn_01");
    }

    public void Continue()
    {
        // With the ad-removal purchase the continue is granted at once; otherwise ContinueAccepted
        // runs only as the rewarded-video success callback.
        if (PurchaseSaver.HasAdCleaner())
        {
            ContinueAccepted();
        }
        else
        {
            AdManager.Instance.ShowRewardedVideo(ContinueAccepted, null, null);
        }
    }

    public void ContinueAccepted()
    {
        // Hides this view and resumes the run. A fresh loot panel is created because the player
        // can die again and need a new report.
        gameObject.SetActive(false);
        m_player.OnContinue();
        m_lootPanel = (LootboxPanel)LevelControler.Instantiate(LootPanelPrefab);
        m_lootPanel.Initialise(m_player);
        m_lootPanel.forceAd = true;
        AudioControler.instance.PlayMusic("event:/MUSIC/MUS_Cosmobot_01", 0);
        // Music progression is one above the wave computed from the distance stored in m_runMeter
        // by PlayGameOverAnimation.
        AudioControler.instance.SetProgression(PlanetTools.WaveFromMeter(m_runMeter) + 1);
		
		// Sends an analytics event and a social app event that record the accepted rewarded ad
		// with the bot count, gold and best wave.
		Dictionary<string, object> dictionary = new Dictionary<string, object>();
        dictionary.Add("BotCount", ObscuredPrefs.GetInt("BotCount", 0).ToString());
        dictionary.Add("Accepted", true);
        dictionary.Add("Source", "Continue Level");
        dictionary.Add("Gold", m_player.Charac.CurrentGold);
        dictionary.Add("level", m_player.Charac.GetBestWave());
        dictionary.Add("ChallengeSwap", string.Empty);
        UnityEngine.Analytics.Analytics.CustomEvent("OnAd", dictionary);
        var parameters = new Dictionary<string, object>();
        parameters["fb_content_id"] = "OnAd";
        parameters["fb_success"] = "true";
        parameters["fb_description"] = "Rewarded Ad accepted";
        Facebook.Unity.FB.LogAppEvent("ad_accepted", parameters: parameters);
    }

    public void Initialise(Player player)
    {
        m_player = player;
        // Must be saved before any daily animation changes the gauge size; AnimationRoutine_daily
        // scales from this value.
        m_defaultProgressGauge = ProgressGauge.sizeDelta;
        
        var lang = TranslationBase.LanguageCode();
        // For these six language codes, compared without case, the death text uses a fixed
        // auto-size range of 45 to 50.
        if (string.Equals(lang, "JP", System.StringComparison.CurrentCultureIgnoreCase) 
            || string.Equals(lang, "ZH-CN", System.StringComparison.CurrentCultureIgnoreCase)
            || string.Equals(lang, "ZH-TW", System.StringComparison.CurrentCultureIgnoreCase)
            || string.Equals(lang, "RU", System.StringComparison.CurrentCultureIgnoreCase)
            || string.Equals(lang, "KO", System.StringComparison.CurrentCultureIgnoreCase)
            || string.Equals(lang, "AR", System.StringComparison.CurrentCultureIgnoreCase))
        {
            DeathReason.resizeTextMinSize = 45;
            DeathReason.resizeTextMaxSize = 50;
        }
		
        int botCount = ObscuredPrefs.GetInt("BotCount", 0);
        // The bot counter is padded to four digits, for example 7 becomes "bot: 0007".
        BotCount.text = string.Format("bot: {0:D4}", botCount);
        // Both panels start at zero scale and the whole view starts transparent; the animation
        // routines tween them in.
        PanelRoot.transform.localScale = Vector3.zero;
        PanelRoot_Daily.transform.localScale = Vector3.zero;
        GetComponent<CanvasGroup>().alpha = 0.0f;

        m_bestRun = ObscuredPrefs.GetFloat("BestRun", 0);
        // With no bot count yet there is no best to show, so a dash stands in the text.
        if (botCount == 0)
        {
            BestMeterText.text = "-";
        }
        else
        {
            BestMeterText.text = m_bestRun + " m";
        }
        
        // All buttons start hidden; ShowButtonRoutine reveals them at the end of the animation.
        RestartBtn.SetActive(false);
        AdButton.SetActive(false);

        RestartBtn_daily.SetActive(false);
        AdButton_daily.SetActive(false);
        
        ShopButton.gameObject.SetActive(false);
        BestRun.SetActive(false);

        ShopButton.Initialise(player);
        DeathReason.text = string.Empty;


        // The loot panel is created here so the regular flow can open it later in PlayLootReport.
        m_lootPanel = (LootboxPanel)LevelControler.Instantiate(LootPanelPrefab);
        m_lootPanel.Initialise(player);
        m_lootPanel.forceAd = true;

        // The field that held the prefab now holds the instantiated copy, so every later use
        // drives the copy. Calling Initialise again would clone the copy.
        Challenge = (ChallengeViewPanel)LevelControler.Instantiate(Challenge);
        Challenge.Initialise(player);
        CardRoot.SetActive(false);
        // Needs at least three entries in Stars. Each star starts enlarged four times and fully
        // transparent.
        Stars[0].transform.localScale =  4 * Vector3.one;
        Stars[1].transform.localScale =  4 * Vector3.one;
        Stars[2].transform.localScale =  4 * Vector3.one;
        Stars[0].GetComponent<Image>().color = new Color(1, 1, 1, 0);
        Stars[1].GetComponent<Image>().color = new Color(1, 1, 1, 0);
        Stars[2].GetComponent<Image>().color = new Color(1, 1, 1, 0);
        
        for (int i = 0; i < Stars.Count; ++i)
        {
            GameObject star = Stars[i];
            star.SetActive(false);
        }
    }

    public void PlayGameOverAnimation(LevelControler world, int run, int goldRun, int totalgold, string deathreason, Player player)
    {
        // Only the regular panel is shown; the daily panel stays off.
        PanelRoot.SetActive(true);
        PanelRoot_Daily.SetActive(false);
        
        m_runMeter = run;
        m_inAnimation = true;
        coinRunText.text = "0";
        // The total starts at the value before this run, so the later count-up ends on the real
        // total. For example, total 500 with 120 earned starts at 380.
        CoinTotalText.text = (totalgold - goldRun).ToString();

        // A null death reason shows an ellipsis.
        if (deathreason == null)
            DeathReason.text = ". . .";
        else
        {
            DeathReason.text = deathreason;
        }
		StartCoroutine(AnimationRoutine(player, run, goldRun, totalgold));

        ShopButton.Initialise(player);

        int botCount = ObscuredPrefs.GetInt("BotCount", 0);

        // The thresholds stack: at 50 bots the first three achievements are reported again with
        // full progress.
        if (botCount >= 15)
            SocialManager.Instance.ReportAchievement("CgkIgdv5raUeEAIQEw", 100.0);
        if (botCount >= 30)
            SocialManager.Instance.ReportAchievement("CgkIgdv5raUeEAIQFA", 100.0);
        if (botCount >= 50)
            SocialManager.Instance.ReportAchievement("CgkIgdv5raUeEAIQFQ", 100.0);
        if (botCount >= 100)
            SocialManager.Instance.ReportAchievement("CgkIgdv5raUeEAIQFg", 100.0);

        // Continuing is possible when an ad can be shown, or when ads are removed and more than
        // two bots were used. It also needs the run to allow continuing.
        var canContinueAnAd = false;
        if ((AdManager.Instance != null && AdManager.Instance.IsAdAvailable()) ||  
            (PurchaseSaver.HasAdCleaner() && botCount > 2))
        {
            canContinueAnAd = true;
        }
        
        AdButton.GetComponent<Button>().interactable = player.RunInformation.CanContinue && canContinueAnAd;
        AdButton_daily.GetComponent<Button>().interactable = player.RunInformation.CanContinue && canContinueAnAd;

        if (LocalSaveData.instance.GameMode != LevelState.DailyChallenge)
        {
            bool hasFirstUpgrade = player.Charac.HasFirstUpgrade();
            // Reads the cost at index 1 of the fuel upgrade list.
            int fuelCost = player.Charac.GetUpgradesInfo(UpgradeButtonType.FUEL_TANKER)[1].Cost; //Yep stick to first upgrade
            // Restart is disabled when the player lacks the first upgrade and has more gold than
            // that cost. It is also disabled when a start jump is needed and the gold at least
            // covers its cost. Either case leaves only the shop and continue buttons usable.
            // Nothing in this method turns Restart back on.
            if(!hasFirstUpgrade && totalgold > fuelCost)
            {
                RestartBtn.GetComponent<Button>().interactable = false;
            }
            bool needStartJump = player.Charac.NeedStartJump();
            int jumpCost = player.Charac.GetUpgradesInfo(UpgradeButtonType.STARTJUMP)[1].Cost; //Get StartBoost upgrade levels list
            if(needStartJump && totalgold >= jumpCost)
            {
                RestartBtn.GetComponent<Button>().interactable = false;
            }
        }
        else
        {
            // In the daily challenge the shop button cannot be pressed.
            ShopButton.GetComponent<Button>().interactable = false;
        }
    }

    IEnumerator AnimationRoutine(Player player, int run, int goldRun, int totalgold)
    {
        
        // Story progression is read before this routine updates it, so the challenge report below
        // gets the value from before the run.
        int previousProgression = ObscuredPrefs.GetInt("StoryProgression", 0);
        int botCount = ObscuredPrefs.GetInt("BotCount", 0);

        // On the first bot the death text becomes a tutorial key.
        if (botCount == 1)
            DeathReason.text = "TUTO_UPGRADE";
        
        ShopButton.transform.parent.gameObject.SetActive(true);
        // Tutorial stage: at story progression 1 the fuel tip is shown and the progression moves
        // to 2, so this block runs once.
        if (previousProgression == 1)
        {
            TweenAlpha.AddTween(gameObject, 0, 1, 0.2f);
            TutoCanvas tuto = null;
            if (GameObject.FindGameObjectWithTag("TutoCanvas") != null)
            {
                tuto = GameObject.FindGameObjectWithTag("TutoCanvas").GetComponent<TutoCanvas>();
                tuto.Tips.text = "TUTO_FIN_ASTEROID";
                tuto.Appears(true, true);
            }
            yield return new WaitForSecondsRealtime(0.3f);
            
            SaveManager.SetInt("StoryProgression", 2);

            // The loop ends on a click, or at once when no tutorial canvas was found. While the
            // button is held after a frame, the canvas is hidden.
            while (!Input.GetMouseButtonDown(0) && tuto != null)
            {
                yield return new WaitForEndOfFrame();
                if (Input.GetMouseButton(0))
                {
                    if (tuto.gameObject != null)
                        tuto.gameObject.SetActive(false);
                    break;
                }
            }

            // Clears the click used to close the tip so it does not skip the stages that follow.
            m_skiped = false;
            TweenScale.AddTween(TutoFuel, Vector3.one, Vector3.zero, 0.2f, TweenTools.GetBumpOutFrames());
            yield return new WaitForSecondsRealtime(0.3f);
        }
        // The daily challenge has no challenge or loot reports. Both run here, before the panel
        // appears.
        if (LocalSaveData.instance.GameMode != LevelState.DailyChallenge)
        {
            yield return PlayChallengeReport(previousProgression);
            yield return PlayLootReport(player);
        }
        float maxScale = 1;
        // The panel grows to 0.9 instead of full size on that device type.
        if (PlanetTools.IsIphoneX())
        {
            maxScale = 0.9f;
        }
        TweenScale.AddTween(PanelRoot, Vector3.zero, Vector3.one * maxScale, 0.2f, TweenTools.GetBumpFrames());
        TweenAlpha.AddTween(gameObject, 0, 1, 0.2f);
        MeterProgression.text = string.Empty;
        DeathRoot.transform.localScale = Vector3.zero;
        DeathRoot.GetComponent<CanvasGroup>().alpha = 0.0f;
        DeathReason.color = new Color(1, 1, 1, 1);


        if (botCount > 1)
        {
            FMOD.Studio.EventInstance xpSound = FMODUnity.RuntimeManager.CreateInstance("event:/SD/UI/SFX_UI_Count_Lp_01");
            xpSound.start();

            // Counts the distance up in 30 steps at about 60 frames per second, with integer
            // division. A 1000 m run shows 0, 33, 66 up to 966, and the line after the loop sets
            // the exact 1000. A skip breaks out and jumps to that final value.
            for (int i = 0; i < 30; ++i)
            {
                MeterProgression.text = PlanetTools.GetReadableInt((i * run / 30)) + " m";
                if (m_skiped)
                    break;

                yield return new WaitForSeconds(1 / 60.0f);
            }
            xpSound.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
            xpSound.release();
            MeterProgression.text = PlanetTools.GetReadableInt((run)) + " m";
        }
        else
        {
            // One bot or fewer shows dashes instead of distances.
            MeterProgression.text = "-";
            BestMeterText.text = "-";
        }

        yield return new WaitForSecondsRealtime(0.2f);

        // Compares against the best stored at Initialise. The new best text copies the final
        // distance text.
        if (run > m_bestRun)
        {
            BestRun.SetActive(true);
            FXBestDistance.Play();
            BestMeterText.text = MeterProgression.text;
            BestFixText.text = "new Best";
            FMODUnity.RuntimeManager.PlayOneShot("event:/SD/UI/SFX_UI_NewBestScore_01");
            if (!m_skiped)
                yield return new WaitForSecondsRealtime(0.5f);
        }

        if (goldRun > 0)
        {
            FMOD.Studio.EventInstance coinSound = FMODUnity.RuntimeManager.CreateInstance("event:/SD/UI/SFX_UI_Count_Lp_01");
            coinSound.start();

            // Same 30-step count for the run's gold. For example, 90 gold shows 0, 3, 6 up to 87,
            // then exactly 90.
            for (int i = 0; i < 30; ++i)
            {
                coinRunText.text = PlanetTools.GetReadableInt((i * goldRun / 30));
                if (m_skiped)
                    break;

                yield return new WaitForSeconds(1 / 60.0f);
            }

            coinSound.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
            coinSound.release();
            coinRunText.text = PlanetTools.GetReadableInt((goldRun));
            
            // With the gold multiplier purchase the run gold is taken back out of the current
            // gold, so the total shown excludes the bonus until the next block adds it.
            int localTotalGold = player.Charac.CurrentGold - (PurchaseSaver.HasGoldBoot() ? goldRun : 0);
            CoinTotalText.text = PlanetTools.GetReadableInt(localTotalGold);
            if (!m_skiped)
                yield return new WaitForSeconds(0.25f);
        }

        // The multiplier animation runs first, then the run gold counts from goldRun to double.
        // For 90 it shows 90, 93 up to 177, then 180, and the total jumps to totalgold.
        if(PurchaseSaver.HasGoldBoot())
        {
            FMODUnity.RuntimeManager.PlayOneShot("event:/SD/UI/SFX_UI_CosmoPoule_01");
            yield return multiplierFeedback.PlayAnimation();

            FMOD.Studio.EventInstance coinSound = FMODUnity.RuntimeManager.CreateInstance("event:/SD/UI/SFX_UI_Count_Lp_01");
            coinSound.start();
            for (int i = 0; i < 30; ++i)
            {
                coinRunText.text = PlanetTools.GetReadableInt((goldRun + i * goldRun / 30));
                if (m_skiped)
                    break;
    
                yield return new WaitForSeconds(1 / 60.0f);
            }

            coinSound.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
            coinSound.release();
            coinRunText.text = PlanetTools.GetReadableInt(goldRun * 2);

            CoinTotalText.text = PlanetTools.GetReadableInt(totalgold);
        }

        yield return DeathTipsRoutine();


        // Waits for the rating popup, if it opens, before the buttons appear.
        yield return RatePopup();

        yield return ShowButtonRoutine();
    }
    
    public void PlayGameOverAnimation_Daily(LevelControler world, int goldRun, int totalgold, string deathreason, Player player, int collectibleCount, bool win)
    {
        SuccesGroup.alpha = 0f;
        // The half target uses integer division: 7 collectibles give a mid mark of 3.
        MidText.text = (collectibleCount / 2).ToString();
        FullText.text = (collectibleCount).ToString();

        PanelRoot.SetActive(false);
        PanelRoot_Daily.SetActive(true);

        m_inAnimation = true;

        coinRunText_Daily.text = "0";
        // As in the regular flow, the total starts at the value before this run.
        CoinTotalText_Daily.text = (totalgold - goldRun).ToString();

        if (deathreason == null)
            DeathReason_Daily.text = ". . .";
        else
        {
            DeathReason_Daily.text = deathreason;
        }

        StartCoroutine(AnimationRoutine_daily(player, goldRun, totalgold, collectibleCount, win));

        int botCount = ObscuredPrefs.GetInt("BotCount", 0);

        var canContinueAnAd = false;
        if ((AdManager.Instance != null && AdManager.Instance.IsAdAvailable()) ||
            (PurchaseSaver.HasAdCleaner() && botCount > 2))
        {
            canContinueAnAd = true;
        }

        // Only the daily ad button is set here; the Restart checks of the regular flow do not
        // apply.
        AdButton_daily.GetComponent<Button>().interactable = player.RunInformation.CanContinue && canContinueAnAd;
    }
    
    IEnumerator AnimationRoutine_daily(Player player, int goldRun, int totalgold, int collectibleCount, bool win)
    {
        int botCount = ObscuredPrefs.GetInt("BotCount", 0);
        // On the first bot the daily death text becomes a tutorial key.
        if (botCount == 1)
            DeathReason_Daily.text = "TUTO_UPGRADE";

        float maxScale = 1;
        if (PlanetTools.IsIphoneX())
        {
            maxScale = 0.9f;
        }

        TweenScale.AddTween(PanelRoot_Daily, Vector3.zero, Vector3.one * maxScale, 0.2f,
            TweenTools.GetBumpFrames());
        TweenAlpha.AddTween(gameObject, 0, 1, 0.2f);
        DeathRoot_Daily.transform.localScale = Vector3.zero;
        DeathRoot_Daily.GetComponent<CanvasGroup>().alpha = 0.0f;
        DeathReason_Daily.color = new Color(1, 1, 1, 1);

        if (goldRun > 0)
        {
            FMOD.Studio.EventInstance coinSound =
                FMODUnity.RuntimeManager.CreateInstance("event:/SD/UI/SFX_UI_Count_Lp_01");
            coinSound.start();

            for (int i = 0; i < 30; ++i)
            {
                coinRunText_Daily.text = PlanetTools.GetReadableInt((i * goldRun / 30));
                if (m_skiped)
                    break;

                yield return new WaitForSeconds(1 / 60.0f);
            }

            coinSound.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
            coinSound.release();
            coinRunText_Daily.text = PlanetTools.GetReadableInt((goldRun));

            // The daily total jumps straight to totalgold, with no multiplier stage.
            CoinTotalText_Daily.text = PlanetTools.GetReadableInt((totalgold));
            
            if (!m_skiped)
                yield return new WaitForSeconds(0.25f);
                
        }

        // Clears the skip so a click during the coin count does not skip the collectible stage.
        m_skiped = false;

        // A win shows the first star and the collectible gauge. A loss only shows the death tips.
        if (win)
        {
           
            yield return new WaitForSeconds(0.5f);
            Stars[0].SetActive(true);
            //Animation
            TweenAlpha.AddTween(SuccesGroup.gameObject, 0, 1, 0.2f);
            
            FMOD.Studio.EventInstance coinSound =
                FMODUnity.RuntimeManager.CreateInstance("event:/SD/UI/SFX_UI_Count_Lp_01");
            coinSound.start();

            // Fraction of collectibles gathered, used to scale the gauge width.
            var collectibleRatio = (float)player.DailyCollectibleCount / collectibleCount;
            for (int i = 0; i < 30; ++i)
            {
                // Each step shows a share of the collected count and widens the gauge toward its
                // final fraction. The second star turns on when the shown share reaches the mid
                // mark. With 10 of 10 collected and a mid mark of 5, step 15 gives 5 and lights
                // it.
                boulonText_Daily.text = PlanetTools.GetReadableInt((i * player.DailyCollectibleCount / 30));
                ProgressGauge.sizeDelta = new Vector2(collectibleRatio * m_defaultProgressGauge.x * i / 30.0f, m_defaultProgressGauge.y);

                if ((int) ((i / 30.0f) * player.DailyCollectibleCount) >= (collectibleCount / 2))
                {
                    Stars[1].SetActive(true);
                }

                if (m_skiped)
                    break;

                yield return new WaitForSeconds(1 / 60.0f);
            }
            coinSound.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
            coinSound.release();

            // After the loop the stars are set from the exact count, so a skip still lights the
            // earned stars. The third star needs all collectibles.
            if (player.DailyCollectibleCount >= (collectibleCount / 2))
            {
                Stars[1].SetActive(true);
            }

            if (player.DailyCollectibleCount >= collectibleCount)
            {
                Stars[2].SetActive(true);
            }

            boulonText_Daily.text = PlanetTools.GetReadableInt(player.DailyCollectibleCount);
            ProgressGauge.sizeDelta =
                new Vector2(m_defaultProgressGauge.x * ((float)player.DailyCollectibleCount / collectibleCount),
                    m_defaultProgressGauge.y);
            yield return new WaitForSeconds(0.5f);

            // A skin unlocked by the calendar is granted and shown on the card. The card locker
            // stops input for the first half second, then lets it through.
            var UnlockedSkin = Calendar.GetUnlockedSkin();
            if (UnlockedSkin != null)
            {
                PurchaseSaver.UnlockSkin(UnlockedSkin.ProductName);
                CardLocker.raycastTarget = false;
                yield return new WaitForSecondsRealtime(0.3f);
                SkinVisual.sprite = UnlockedSkin.IdlePSprite[0];
                EyeSkinCard.color = UnlockedSkin.EyeColor;
                Card.Initialise(0);
                CardRoot.SetActive(true);
                CardTitle.text = TranslationBase.Instance.GetTranslationFor("NEW_SKIN");
                Card.Reveal(true);
                yield return new WaitForSecondsRealtime(0.5f);
                CardLocker.raycastTarget = true;
                // Waits until the card is closed. OnCloseCard destroys it, and a destroyed Unity
                // object compares equal to null, which ends the loop.
                while (Card != null && Card.gameObject.activeInHierarchy)
                {
                    yield return new WaitForEndOfFrame();
                }
                Destroy(CardLocker.gameObject);
            }
        }
        else
        {
            yield return DeathTipsRoutine();
        }
        yield return ShowButtonRoutine();
    }

    public void OnCloseCard()
    {
        // Resets the card and destroys it after 0.3 seconds, which ends the wait in
        // AnimationRoutine_daily.
        Card.Reset();
        Destroy(Card.gameObject, 0.3f);
    }

    IEnumerator PlayLootReport(Player player)
    {
        // Opens the loot panel only when the run earned boxes, passing their count.
        if (player.RunInformation.HasLootbox() > 0)
        {
            m_lootPanel.SetBoxCount(player.RunInformation.HasLootbox());
            m_lootPanel.Open(true);
        }
        // Waits while the panel is active and clears the skip each frame, so clicks inside the
        // panel do not skip the stages that follow.
        while (m_lootPanel != null && m_lootPanel.isActiveAndEnabled)
        {
            yield return new WaitForEndOfFrame();
            m_skiped = false;
        }
    }

    IEnumerator PlayChallengeReport(int previousProgression)
    {
        Challenge.ChallengeRoot.RebuildCards(true);
        // From story progression 3 on, the challenge panel opens without a close button and
        // collects on its own after 0.35 seconds.
        if (previousProgression > 2)
        {
            Challenge.CloseBtn.SetActive(false);
            Challenge.Open(false);
            yield return new WaitForSecondsRealtime(0.35f);
            Challenge.OnChallengeCollect();
        }
        // Holds the flow until the challenge panel is closed, inactive or gone, then clears any
        // click made meanwhile.
        while (Challenge != null && Challenge.isActiveAndEnabled && !Challenge.IsClosed)
        {
            yield return new WaitForEndOfFrame();
        }
        m_skiped = false;
    }

    IEnumerator RatePopup()
    {
        // The rating scene is loaded on top once the story reaches 3 and no rating is saved. The
        // routine then waits every frame until a rating is recorded.
        if (!SaveManager.HasRated() && ObscuredPrefs.GetInt("StoryProgression") >= 3)
        {
            SceneManager.LoadScene("RateUS", LoadSceneMode.Additive);
            var wait = new WaitForEndOfFrame();
            while (!SaveManager.HasRated())
            {
                yield return wait;
            }
        }
    }

    public void Update()
    {
        // Clicks only count as skips while an end-screen animation is running.
        if (!m_inAnimation)
            return;

        //Skip anything is any input is detected
        if (Input.GetMouseButtonDown(0))
        {
            m_skiped = true;
        }
    }

    IEnumerator ShowButtonRoutine()
    {
        // Two keyframes from 0 to 1 for the button tweens; each button shrinks from three times
        // its size to normal.
        var frames = new List<Keyframe>();
        frames.Add(new Keyframe(0, 0, 0, 1));
        frames.Add(new Keyframe(1, 1, 0, 1));

        // The daily layout reveals Restart and then the ad button. The regular layout reveals
        // Shop, Restart, then the ad button. The quarter-second gaps are dropped when skipped.
        if (LocalSaveData.instance.GameMode == LevelState.DailyChallenge)
        {
            FMODUnity.RuntimeManager.PlayOneShot("event:/SD/UI/SFX_UI_Button_Apparition_01");
            TweenScale.AddTween(RestartBtn_daily.gameObject, Vector3.one * 3f, Vector3.one, 0.2f, frames.ToArray());
            RestartBtn_daily.gameObject.SetActive(true);

            if (!m_skiped)
                yield return new WaitForSecondsRealtime(0.25f);

            AdButton_daily.gameObject.SetActive(true);
            TweenScale.AddTween(AdButton_daily.gameObject, Vector3.one * 3f, Vector3.one, 0.2f, frames.ToArray());
            FMODUnity.RuntimeManager.PlayOneShot("event:/SD/UI/SFX_UI_Button_Apparition_01");
        }
        else
        {
            FMODUnity.RuntimeManager.PlayOneShot("event:/SD/UI/SFX_UI_Button_Apparition_01");
            ShopButton.gameObject.SetActive(true);
            TweenScale.AddTween(ShopButton.gameObject, Vector3.one * 3f, Vector3.one, 0.2f, frames.ToArray());

            if (!m_skiped)
                yield return new WaitForSecondsRealtime(0.25f);

            FMODUnity.RuntimeManager.PlayOneShot("event:/SD/UI/SFX_UI_Button_Apparition_01");
            TweenScale.AddTween(RestartBtn.gameObject, Vector3.one * 3f, Vector3.one, 0.2f, frames.ToArray());
            RestartBtn.gameObject.SetActive(true);

            if (!m_skiped)
                yield return new WaitForSecondsRealtime(0.25f);

            AdButton.gameObject.SetActive(true);
            TweenScale.AddTween(AdButton.gameObject, Vector3.one * 3f, Vector3.one, 0.2f, frames.ToArray());
            FMODUnity.RuntimeManager.PlayOneShot("event:/SD/UI/SFX_UI_Button_Apparition_01");
        }
    }
    
    /// <summary>
    /// Shows the death tips box for the current mode. The daily box is activated first, since it
    /// may be inactive.
    /// </summary>
    IEnumerator DeathTipsRoutine()
    {
        if (!m_skiped)
            yield return new WaitForSecondsRealtime(0.3f);

        FMODUnity.RuntimeManager.PlayOneShot("event:/SD/UI/SFX_UI_TutoBox_On_01");

        if (LocalSaveData.instance.GameMode != LevelState.DailyChallenge)
        {
            TweenScale.AddTween(DeathRoot, Vector3.one * 0.0f, Vector3.one, 0.2f, TweenTools.GetBumpFrames());

            TweenAlpha.AddTween(DeathRoot.gameObject, 0, 1, 0.2f);
        }
        else
        {
            DeathRoot_Daily.SetActive(true);
            TweenScale.AddTween(DeathRoot_Daily, Vector3.one * 0.0f, Vector3.one, 0.2f, TweenTools.GetBumpFrames());

            TweenAlpha.AddTween(DeathRoot_Daily.gameObject, 0, 1, 0.2f);
        }

        // A 0.75 second pause lets the tip be read unless the screen was skipped.
        if (!m_skiped)
            yield return new WaitForSeconds(0.75f);
    }
}
