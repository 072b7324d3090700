/*
 * A modal confirmation dialog with a half-dark backdrop and a panel that scales in and out on
 * unscaled time. Callers set MessageLabel, ValidateAction and CancelAction, optionally pick a
 * style with SetAdMode, then call Open. Each button handler runs its action and closes the dialog,
 * which deactivates itself once the close tweens have had time to finish. In ad mode the validate
 * action is routed through a rewarded video instead of being run directly.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.Analytics;
using Facebook.Unity;

public class Popup : MonoBehaviour 
{
#region Variables
    [Header("References")]
    public Text MessageLabel;
    public Image Fader;
    public GameObject Panel;

    public Action ValidateAction;
    public Action CancelAction;

    [Header("Button")]
    public GameObject ValidateButton;
    public GameObject ValidateAddButton;

    public GameObject CancelButton;

    CanvasGroup m_group;
    bool AdMode;

    #endregion

    #region Unity API

    public void Awake()
    {
        Fader.color = new Color(0, 0, 0, 0);
        Panel.transform.localScale = Vector3.zero;
        m_group = Panel.GetComponent<CanvasGroup>();
        m_group.alpha = 0;
        // Requires a CameraRoot in the scene; its UI camera renders this canvas.
        GetComponent<Canvas>().worldCamera = FindObjectOfType<CameraRoot>().uiCamera;
        // Awake resets the style to NORMAL, so a caller wanting another style must call SetAdMode
        // after instantiation.
        SetAdMode(PopupStyle.NORMAL);
    }

    public void Open()
    {
        gameObject.SetActive(true);
        TweenAlpha.AddTween(Fader.gameObject, 0, 0.5f, 0.1f).UnscaledTime = true;
        TweenAlpha.AddTween(Panel.gameObject, 0, 1, 0.1f).UnscaledTime = true;
        TweenScale.AddTween(Panel, Vector3.zero, Vector3.one, 0.1f, TweenTools.GetBumpFrames()).UnscaledTime = true;

    }

    public void Close()
    {
        TweenAlpha.AddTween(Fader.gameObject, 0.5f, 0, 0.1f).UnscaledTime = true;
        TweenAlpha.AddTween(Panel.gameObject, 1, 0, 0.1f).UnscaledTime = true;
        TweenScale.AddTween(Panel, Vector3.one, Vector3.zero, 0.1f).UnscaledTime = true;

        StartCoroutine(DisableDelay(0.2f));
    }

    #endregion

    #region Setter
    public void SetAdMode(PopupStyle style)
    {
        // Ad mode needs both the AD style and PurchaseSaver.HasAdCleaner() to be false; otherwise
        // the plain validate button is shown.
        AdMode = (style == PopupStyle.AD && !PurchaseSaver.HasAdCleaner());

        ValidateButton.SetActive(!AdMode);
        ValidateAddButton.SetActive(AdMode);

        CancelButton.SetActive(style!=PopupStyle.SINGLE_BUTTON);

        if (style == PopupStyle.SINGLE_BUTTON)
        {
            ValidateButton.transform.localPosition = Vector3.zero;
        }

        // The ad button's state is set even when it is hidden; with no ad available it is dimmed
        // to a quarter alpha and cannot be pressed. The true argument lets the search reach
        // inactive children.
        if(!AdManager.Instance.IsAdAvailable())
        {
            ValidateAddButton.GetComponentInChildren<Button>(true).interactable = false;
            ValidateAddButton.GetComponentInChildren<CanvasGroup>(true).alpha = 0.25f;  
        }
        else
        {
            ValidateAddButton.GetComponentInChildren<Button>(true).interactable = true;
            ValidateAddButton.GetComponentInChildren<CanvasGroup>(true).alpha = 1;
        }
    }


    #endregion

    #region Inner Mechanism

    IEnumerator DisableDelay(float f)
    {
        yield return new WaitForSecondsRealtime(f);
        gameObject.SetActive(false);
    }

    #endregion

    #region Public API

    public void OnPopupValidate()
    {
        TweenScale.AddTween(ValidateButton, Vector3.one * 0.7f, Vector3.one, 0.15f).UnscaledTime = true;

        if ( ValidateAction != null)
        {
            ValidateAction();
        }
        Close();
    }

    public void OnPopupAdValidate()
    {
        if (AdMode)
        {
             // Both actions go to the ad manager, and Close below runs at once without waiting for
             // the video.
             AdManager.Instance.ShowRewardedVideo(ValidateAction, CancelAction, null);
        }
        else if (ValidateAction != null)
        {
            ValidateAction();
        }
        Close();
    }
    
    public void OnCancel()
    {
        TweenScale.AddTween(CancelButton, Vector3.one * 0.7f, Vector3.one, 0.15f).UnscaledTime = true;

        if (CancelAction!=null)
        {
            CancelAction();
        }
        Close();
    }

    #endregion

}
