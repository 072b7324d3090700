/*
 * Skin and eye customisation overlay. It wires the recap view's change callbacks to the player,
 * builds both item lists and shows the percentage of items owned. Opening freezes time, pops the
 * panel in, then scrolls both lists to the saved skin and eye. Closing applies the choices,
 * animates the panel out, recomputes completion and raises OnClose. Initialise must run before
 * Open, because opening relies on the views it builds.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class SkinPanel : MonoBehaviour
{

    //Visual
    public CanvasGroup m_canvasFader;
    public CanvasGroup       Fader;
    public GameObject        Panel;

    public SkinRecapView RecapView;
    public ShopTabRoot TabRoot;
    public ShopPanelRoot PanelRoot;


    public SkinPanelView SkinPanelView;
    public ExpressionPanelView EyePanelView;

    //StartCanvas
    public GameObject StartCanvas;

    [Header("Completion")]
    public Text CompletionText;
    public Image CompletionImg;

    //Action
    public Action OnClose;

    private bool m_isOpen = false;

    private Vector2 m_defaultSize;
    public void Awake()
    {
        m_canvasFader = GetComponent<CanvasGroup>();
        m_canvasFader.alpha = 1;
        m_canvasFader.interactable = true;
        m_canvasFader.blocksRaycasts = true;

        // The fader starts hidden and the panel starts at scale zero, so the first Open animates
        // from nothing.
        Fader.alpha = 0;

        Fader.gameObject.SetActive(false);
        Panel.transform.localScale = Vector3.zero;

        m_defaultSize = CompletionImg.GetComponent<RectTransform>().sizeDelta;
    }

    public void Initialise(Player player)
    {
        // These callbacks are invoked again on Close, so the choices made in the panel are applied
        // to the player.
        RecapView.OnSkinChangeAction = player.ReloadSkin;
        RecapView.OnEyeChangeAction = player.ChangeEyes;

        SkinPanelView.Initialise(RecapView);
        EyePanelView.Initialise(RecapView, player);

        PanelRoot.Initialise(null);


        TabRoot.Initialise();

        // Completion is computed only after both views are built, because the eye count comes from
        // their child views.
        ComputeCompletion();

        RecapView.SkinPanel = SkinPanelView;
        RecapView.EyePanelView = EyePanelView;
    }

    private void ComputeCompletion()
    {
        int totalItems = 0;
        int owned = SkinPanelView.GetCompletion(ref totalItems);
        owned += EyePanelView.GetCompletion(ref totalItems);
        // This is integer division, so the value truncates. For example, 7 owned out of 20 gives
        // 700 / 20 = 35, and 2 out of 3 gives 66.
        int completion = (100 * owned) / totalItems;
        CompletionText.text = completion + "%";

    }

    //Visual Open/Close by a button
    public void Open()
    {
        StartCanvas.SetActive(false);
        m_isOpen = true;

        gameObject.SetActive(true);
        TimeManager.instance.SetTimeScale(0, float.MaxValue);
        TimeManager.instance.SetPause(true);
        Fader.gameObject.SetActive(true);
        TweenAlpha.AddTween(Fader.gameObject, 0, 1, 0.2f).UnscaledTime = true;
        float stratScale = 1;
        if (PlanetTools.IsIphoneX())
        {
            stratScale = 0.9f;
        }
        TweenScale.AddTween(Panel, Vector3.zero, Vector3.one*stratScale, 0.2f, TweenTools.GetBumpFrames()).UnscaledTime = true;

        //start 
        int eyeId = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("EyeID", 100);
        // The saved skin ID is turned into a list index, and an unknown ID becomes 0. The eye ID
        // is used directly.
        int skinID = SkinPanelView.GetID(CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("SkinID", 0));

        TabRoot.ForceClicOnId(0, skinID);
        // The skin list stays transparent until OpenRoutine has scrolled it, so the jump is not
        // visible.
        SkinPanelView.GetComponent<CanvasGroup>().alpha = 0;
        StartCoroutine(OpenRoutine(skinID));

        EyePanelView.ForceScroll(eyeId);
    }

    private IEnumerator OpenRoutine(int skinID)
    {
        // The wait equals the 0.2 second open tween.
        yield return new WaitForSecondsRealtime(0.2f);
        SkinPanelView.ForceScroll(skinID);
        TweenAlpha.AddTween(SkinPanelView.gameObject, 0, 1, 0.2f).UnscaledTime = true;
    }

    public void Close()
    {
        // The guard stops a repeated Close from running the callbacks and animations twice.
        if(!m_isOpen)
        {
            return;
        }
        m_isOpen = false;

        StartCanvas.SetActive(true);
        SkinPanelView.SetEnable(false);
        RecapView.OnSkinChangeAction();
        RecapView.OnEyeChangeAction();

        TweenScale.AddTween(Panel, Panel.transform.localScale, Vector3.zero, 0.2f, TweenTools.GetBumpFrames()).UnscaledTime = true;
        TweenAlpha.AddTween(Fader.gameObject, 1, 0, 0.2f).UnscaledTime = true;
        StartCoroutine(CloseRoutine());
        ComputeCompletion();

        if (OnClose != null)
        {
            OnClose();
        }
    }


    private IEnumerator CloseRoutine()
    {
        // The pause is lifted only after 0.4 seconds of real time, once the 0.2 second close
        // tweens have finished.
        yield return new WaitForSecondsRealtime(0.4f);
        Fader.gameObject.SetActive(false);
        TimeManager.instance.SetPause(false);
    }
    
    public void GoToProduct(string productName)
    {
        
    }

    public void Refresh()
    {
        // OnClose listeners, such as the skin button's badge, are notified even when nothing
        // closes.
        ComputeCompletion();
        if (OnClose != null)
        {
            OnClose();
        }
    }
}
