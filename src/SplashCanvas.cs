/*
 * Runs the start-screen overlay. Initialise connects the gold, daily-challenge, shop, daily
 * lootbox, gift and challenge widgets to the player. In daily challenge mode it hides the shop and
 * lootbox and skips the challenge panel, so m_challengePanel stays null and OpenChallenge needs
 * the normal mode. The other methods fade the whole canvas through its CanvasGroup: OnGameStart
 * hides it, OnJumpCancel shows it again outside daily mode, and Activated sets either state.
 * SwitchModeDaily loads the other mode's scene.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SplashCanvas : MonoBehaviour
{
	public GoldUIView GoldView;
	public ToShopButton ShopButton;
	public LootboxDailyRoot DailyBox;
	public ChallengeOpenButton ChallengeButton;
	public LootGiftPanel GiftPanel;
    public GameObject InvisibleButton;
    public GameObject JumpText;
    public SkinPanel Skins;
    public DailyChallengeUIBtn DailyBtn;

	[Header("Prefab")]
	public ChallengeViewPanel ChallengePanelPrefab;

	private ChallengeViewPanel m_challengePanel;
	private Player m_player;
	private LevelState _state;
    private bool _invisble = false;

    public void Initialise(Player player, LevelState state)
    {
        // The jump hint is removed once the saved BotCount is 1 or more.
        if(ObscuredPrefs.GetInt("BotCount", 0) >= 1)
        {
            Destroy(JumpText);
        }
		m_player = player;
		GoldView.Initialise(player);
		_state = state;
		DailyBtn.Initialise(player);

        if (state == LevelState.DailyChallenge)
		{
			ShopButton.gameObject.SetActive(false);
			DailyBox.gameObject.SetActive(false);
		}
		else
		{
			ShopButton.Initialise(player);
			DailyBox.Initialise(player);
			// Opening the daily lootbox calls RefreshAfterLoot, which updates the gift count and
			// the skin panel.
			DailyBox.OnOpenLootbox = RefreshAfterLoot;
			GiftPanel.RefreshLootCount(player);

			m_challengePanel = Instantiate(ChallengePanelPrefab);
			m_challengePanel.Initialise(m_player);
			ChallengeButton.Initialise(player,m_challengePanel);
		}
        InvisibleButton.SetActive(false);
	}

	public void RefreshAfterLoot(Player player)
	{
		GiftPanel.RefreshLootCount(player);
        Skins.Refresh();

	}

    public void InvisibleButtonClick()
    {
        _invisble = !_invisble;
        // Each click flips the flag. Turning invisible fades alpha from 1 to 0, and turning
        // visible fades it from 0 to 1, over 0.25 s. Input handling is left unchanged.
        TweenAlpha.AddTween(gameObject, (_invisble ? 1 : 0), (_invisble ? 0 : 1), 0.25f).UnscaledTime = true;
    }

	public void OpenChallenge()
	{
		m_challengePanel.ChallengeRoot.RebuildCards(false);
		m_challengePanel.Open(true);
	}

	public void SwitchModeDaily()
	{
		SceneManager.LoadScene(_state == LevelState.DailyChallenge ? "Endless" : "DailyChallenge");
	}

    public void OnJumpCancel()
    {
        var cv = GetComponent<CanvasGroup>();
        // The overlay comes back only if it is currently hidden and the saved mode is not daily
        // challenge.
        if (LocalSaveData.instance.GameMode != LevelState.DailyChallenge && !cv.interactable)
        {
            cv.interactable = true;
            cv.blocksRaycasts = true;
            TweenAlpha.AddTween(gameObject, 0, 1, 0.25f).UnscaledTime = true;
        }
    }

    public void OnGameStart()
    {
        var cv = GetComponent<CanvasGroup>();
        // Checking interactable first makes repeat calls do nothing, so the fade-out runs only
        // once.
        if (cv.interactable)
        {
            cv.interactable = false;
            cv.blocksRaycasts = false;
            TweenAlpha.AddTween(gameObject, 1, 0, 0.25f).UnscaledTime = true;
        }
    }

    public void OnJumpConfirm()
    {
        Destroy(gameObject,0.3f);
    }

	public void Activated(bool activated)
	{
		var cv = GetComponent<CanvasGroup>();
		cv.interactable = activated;
		cv.blocksRaycasts = activated;
		// true fades in from 0 to 1 and false fades out from 1 to 0. Interactivity changes at
		// once, before the fade finishes.
		TweenAlpha.AddTween(gameObject, (activated ? 0 : 1), (activated ? 1 : 0), 0.25f).UnscaledTime = true;
	}
}
