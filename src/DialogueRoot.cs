/*
 * Runs the per-wave dialogue overlay. OnNewWave opens the panel with fade and bump-scale tweens
 * and starts PassDialogue. Each OnPassDialogue call fades out the current line and shows the next
 * one. When the wave's line count is used up, Close fades everything out and Disable hides the
 * root 0.4 s later. All tweens and waits use unscaled time, so the overlay still animates while
 * game time is paused. Awake starts the overlay hidden and links the canvas to the UI camera.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DialogueRoot : MonoBehaviour
{
    /// <summary>
    /// Number of dialogue lines for each wave, indexed by wave ID minus one; a wave past the end of
    /// the list makes the indexer in PassDialogue throw.
    /// </summary>
    public List<int> m_dialogueCountPerWave;
    public Image Fader;
    public Image MechIllu;
    public Text Dialogue;
    public GameObject Root;
    public GameObject Panel;
    public GameObject ButtonObj;
    public Canvas Canvas;
    private int m_curentWaveID;
    private int m_curentDialogueID;
    private CanvasGroup m_group;
    private bool m_closing;
    private bool m_passing;

    public void Awake()
    {
        Root.SetActive(false);
        Fader.color = new Color(0, 0, 0, 0);
        Panel.transform.localScale = Vector3.zero;
        m_group = Panel.GetComponent<CanvasGroup>();
        m_group.alpha = 0;
        Canvas.worldCamera = FindObjectOfType<CameraRoot>().uiCamera;

        // Translation
        string languageCodeUp = TranslationBase.LanguageCode();
        // For these language codes the auto-size text range is fixed at 45 to 50.
        if (string.Equals(languageCodeUp, "JP", StringComparison.OrdinalIgnoreCase) || // Handles "jp" and "JP"
            string.Equals(languageCodeUp, "ZH-CN", StringComparison.OrdinalIgnoreCase) ||
            string.Equals(languageCodeUp, "ZH-TW", StringComparison.OrdinalIgnoreCase) ||
            string.Equals(languageCodeUp, "RU", StringComparison.OrdinalIgnoreCase) ||  
            string.Equals(languageCodeUp, "KO", StringComparison.OrdinalIgnoreCase) ||
            string.Equals(languageCodeUp, "AR", StringComparison.OrdinalIgnoreCase))
        {
            Dialogue.resizeTextMinSize = 45;
            Dialogue.resizeTextMaxSize = 50;
        }
    }

    public void OnNewWave(int waveID)
    {
        m_curentWaveID = waveID - 1;
        m_curentDialogueID = -1;
        Dialogue.text = string.Empty;
        m_closing = false;
        Open();
        StartCoroutine(PassDialogue());
    }

    private void Open()
    {
        Root.SetActive(true);
        TweenAlpha.AddTween(MechIllu.gameObject, 0, 1, 0.1f).UnscaledTime = true;
        TweenAlpha.AddTween(Fader.gameObject, 0, 0.75f, 0.1f).UnscaledTime = true;
        TweenAlpha.AddTween(Panel.gameObject, 0, 1, 0.1f).UnscaledTime = true;
        TweenScale.AddTween(Panel, Vector3.zero, Vector3.one, 0.1f, TweenTools.GetBumpFrames()).UnscaledTime = true;
    }

    public void OnPassDialogue()
    {
        // Taps are ignored during the 0.3 s fade-out, so one tap cannot skip two lines.
        if (m_passing)
            return;
        StartCoroutine(PassDialogue());
        TweenScale.AddTween(ButtonObj, Vector3.one * 0.75f, Vector3.one, 0.2f).UnscaledTime = true;
    }

    private IEnumerator PassDialogue()
    {
        if (m_curentDialogueID >= 0)
        {
            // alpha out
            m_passing = true;
            TweenAlpha.AddTween(Dialogue.gameObject, 1, 0, 0.3f).UnscaledTime = true;
            yield return new WaitForSecondsRealtime(0.3f);
            m_passing = false;
        }
        m_curentDialogueID++;
        if (m_curentDialogueID < m_dialogueCountPerWave[m_curentWaveID])
        {
            // alpha in
            string code = "W" + m_curentWaveID + "_DIAL_" + string.Format("{0:D3}", m_curentDialogueID);
            Dialogue.text = code;
            TweenAlpha.AddTween(Dialogue.gameObject, 0, 1, 0.3f).UnscaledTime = true;
        }
        else
        {
            Close();
        }
    }

    private void Close()
    {
        if (m_closing)
            return;
        m_closing = true;
        TweenAlpha.AddTween(Fader.gameObject, 0.5f, 0, 0.1f).UnscaledTime = true;
        TweenAlpha.AddTween(Panel.gameObject, 1, 0, 0.1f).UnscaledTime = true;
        TweenScale.AddTween(Panel, Vector3.one, Vector3.zero, 0.1f).UnscaledTime = true;
        TweenAlpha.AddTween(MechIllu.gameObject, 1, 0, 0.1f).UnscaledTime = true;
        StartCoroutine(Disable());
    }

    private IEnumerator Disable()
    {
        yield return new WaitForSecondsRealtime(0.4f);
        Root.SetActive(false);
    }
}
