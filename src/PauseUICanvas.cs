/*
 * Runs the in-game pause screen and the visibility of its own canvas. Open sets a zero time scale
 * and pause through TimeManager, refreshes the bot counter and challenge cards, then fades in a
 * dark overlay and pops the panel in. Close reverses the tweens and unpauses after a real-time
 * delay. Restart asks for confirmation through a Popup and, if accepted, stops audio, restores
 * time and reloads the first loaded scene. OnGameStart and OnJumpCancel fade the whole canvas in
 * or out and switch its input on or off.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.SceneManagement;
using UnityEngine.Analytics;
using UnityEngine.UI;

public class PauseUICanvas : MonoBehaviour 
{
    public CanvasGroup Fader;
    public GameObject Panel;
    public ChallengeUIRoot ChallengeRoot;
    public Popup PopupPrefab;
    public Text BotCountText;

    Player m_player;
    CanvasGroup m_canvasFader;

    public void Initialise(Player player)
    {
        m_player = player;
        ChallengeRoot.Initialise(m_player);
        // Challenges stay hidden until StoryProgression reaches 3; stored values 0, 1 and 2 hide
        // them.
        if(ObscuredPrefs.GetInt("StoryProgression", 0) < 3)
        {
            ChallengeRoot.gameObject.SetActive(false);
        }
        ChallengeRoot.blazonL.gameObject.SetActive(false);
        ChallengeRoot.blazonR.gameObject.SetActive(false);
    }

    public void Awake()
    {
        m_canvasFader = GetComponent<CanvasGroup>();
        m_canvasFader.alpha = 0;
        m_canvasFader.interactable = false;
        m_canvasFader.blocksRaycasts = false;

        Fader.alpha = 0;
        Fader.gameObject.SetActive(false);
        Panel.transform.localScale = Vector3.zero;
    }

    public void Open() 
    {
        // Open does nothing while the time scale is zero, which includes a repeated Open while
        // already paused.
        if (Time.timeScale == 0)
            return;

        // D4 pads to at least four digits: 7 shows as "bot :0007", 12345 as "bot :12345".
        BotCountText.text = string.Format("bot :{0:D4}", ObscuredPrefs.GetInt("BotCount", 0));

        // MODE DEFI
        ChallengeRoot.RebuildCards(false);

        TimeManager.instance.SetTimeScale(0, float.MaxValue);
        TimeManager.instance.SetPause(true);

        Fader.gameObject.SetActive(true);   

        TweenAlpha.AddTween(Fader.gameObject, 0, 1, 0.2f).UnscaledTime = true;

        float scale = 1f;
        if (PlanetTools.IsIphoneX())
        {
            scale = 0.9f;
        }

        TweenScale.AddTween(Panel, Vector3.zero, Vector3.one * scale, 0.2f, TweenTools.GetBumpFrames()).UnscaledTime = true;
    }

    public void Close()
    {
        TweenScale.AddTween(Panel, Panel.transform.localScale, Vector3.zero, 0.2f, TweenTools.GetBumpFrames()).UnscaledTime = true;
        TweenAlpha.AddTween(Fader.gameObject, 1, 0, 0.2f).UnscaledTime = true;

        StartCoroutine(CloseRoutine());
    }

    IEnumerator CloseRoutine()
    {
        // WaitForSecondsRealtime ignores Time.timeScale, and 0.4 seconds outlasts the 0.2-second
        // closing tweens before the overlay is switched off.
        yield return new WaitForSecondsRealtime(0.4f);
        Fader.gameObject.SetActive(false);
        TimeManager.instance.SetPause(false);
    }

    public void Restart()
    {
        Popup popup = Instantiate(PopupPrefab);
        popup.MessageLabel.text = TranslationBase.Instance.GetTranslationFor("PAUSE_RESTART");
        popup.ValidateAction = RestartConfirmed;
        // With no cancel action, cancelling only closes the popup.
        popup.CancelAction = null;
        popup.Open();
    }

    public void RestartConfirmed()
    {
        AudioControler.instance.StopMusic();
        TimeManager.instance.SetPause(false);
        m_player.StopAllSounds();
        TimeManager.instance.SetTimeScale(1.0f, float.MaxValue);
        LoadingScene.instance.LoadScene(SceneManager.GetSceneAt(0).name, "UI_LOADING");
    }

    public void OnGameStart()
    {
        TweenAlpha.AddTween(m_canvasFader.gameObject, 0, 1, 0.5f).UnscaledTime = true;
        m_canvasFader.interactable = true;
        m_canvasFader.blocksRaycasts = true;
    }

    public void OnJumpCancel()
    {
        TweenAlpha.AddTween(m_canvasFader.gameObject, 1, 0, 0.5f).UnscaledTime = true;
        m_canvasFader.interactable = false;
        m_canvasFader.blocksRaycasts = false;
    }
}
