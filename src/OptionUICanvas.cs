/*
 * Controls the options screen. Awake shows the app version, makes the root CanvasGroup
 * interactive, hides the fader, shrinks the panel and hooks up a hidden level field. Open plays a
 * click sound, sets time scale to 0 and tweens the fader and panel in. Close tweens them out, then
 * after 0.4 realtime seconds hides the fader and unpauses through TimeManager. OnGameStart and
 * OnJumpCancel fade the whole canvas out or in and switch its input blocking, and each of these
 * tweens uses unscaled time.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class OptionUICanvas : MonoBehaviour
{
    /// <summary>
    /// Although public, this is overwritten in Awake with this object's own CanvasGroup.
    /// </summary>
    public CanvasGroup m_canvasFader;
    public CanvasGroup Fader;
    public GameObject Panel;
    public Text VersionLabel;
    public InputField LevelDebugField;


    [Header("Flags")]
    public GameObject FlagRoot;

    public void Initialise(Player mPlayer)
    {
        foreach (ChangeLangBtn btn in this.FlagRoot.GetComponentsInChildren<ChangeLangBtn>())
        {
            // A case-insensitive match with the current language code turns on that flag's check
            // mark.
            btn.CheckMark.SetActive(string.Compare(TranslationBase.LanguageCode(), btn.Lang, true) == 0);
        }
    }

    public void OnGameStart()
    {
        TweenAlpha.AddTween(this.m_canvasFader.gameObject, 1.0f, 0.0f, 0.5f).UnscaledTime = true;
        this.m_canvasFader.interactable = false;
        this.m_canvasFader.blocksRaycasts = false;
    }

    public void OnJumpCancel()
    {
        TweenAlpha.AddTween(this.m_canvasFader.gameObject, 0.0f, 1.0f, 0.5f).UnscaledTime = true;
        this.m_canvasFader.interactable = true;
        this.m_canvasFader.blocksRaycasts = true;
    }

    public void OnJumpConfirm()
    {
        // The 0.6 s delay is longer than the 0.5 s canvas fades.
        Destroy(this.gameObject, 0.6f);
    }

    public void Awake()
    {
        VersionLabel.text = Application.version;

        this.m_canvasFader = this.GetComponent<CanvasGroup>();
        this.m_canvasFader.alpha = 1.0f;
        this.m_canvasFader.interactable = true;
        this.m_canvasFader.blocksRaycasts = true;

        this.Fader.alpha = 0.0f;
        this.Fader.gameObject.SetActive(false);
        this.Panel.transform.localScale = Vector3.zero;

        LevelDebugField.onValueChanged.RemoveAllListeners();
        LevelDebugField.onValueChanged.AddListener(OnLevelDebugChange);
        // The debug field starts hidden; nothing here shows it.
        LevelDebugField.gameObject.SetActive(false);
    }

    private void OnLevelDebugChange(string text)
    {
        int wave;
        // Non-numeric text is ignored; a number sets LevelControler.GoToSpecificWorld, which needs
        // a LevelControler in the scene.
        if (int.TryParse(text, out wave))
        {
            FindObjectOfType<LevelControler>().GoToSpecificWorld = wave;
        }
    }

    public void Open()
    {
        FMODUnity.RuntimeManager.PlayOneShot("event:/SD/Shop/SFX_Shop_Tab_ClickOn_01");
        TimeManager.instance.SetTimeScale(0.0f, float.MaxValue);

        this.Fader.gameObject.SetActive(true);
        TweenAlpha.AddTween(this.Fader.gameObject, 0.0f, 1.0f, 0.2f).UnscaledTime = true;
        float finalScale = 1;
        // The panel ends at 0.9 scale on devices where IsIphoneX is true, and at full size
        // otherwise.
        if (PlanetTools.IsIphoneX())
        {
            finalScale = 0.9f;
        }

        TweenScale.AddTween(this.Panel, Vector3.zero, Vector3.one * finalScale, 0.2f, TweenTools.GetBumpFrames()).UnscaledTime = true;
    }

    public void Close()
    {
        // Starting from the current scale avoids a jump when Close interrupts the opening tween.
        TweenScale.AddTween(this.Panel, this.Panel.transform.localScale, Vector3.zero, 0.2f, TweenTools.GetBumpFrames()).UnscaledTime = true;
        TweenAlpha.AddTween(this.Fader.gameObject, 1.0f, 0.0f, 0.2f).UnscaledTime = true;
        StartCoroutine(CloseRoutine());
    }

    private IEnumerator CloseRoutine()
    {
        // The 0.4 s wait outlasts the 0.2 s closing tweens before the fader is hidden and the
        // pause lifted.
        yield return new WaitForSecondsRealtime(0.4f);
        this.Fader.gameObject.SetActive(false);
        TimeManager.instance.SetPause(false);
    }
}
