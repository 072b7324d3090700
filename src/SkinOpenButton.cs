/*
 * Entry button for the skin panel that shows a badge when a new skin exists, and refreshes that
 * badge whenever the panel closes. When the saved counter is below 2, it also removes its
 * completion text and a target object.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class SkinOpenButton : MonoBehaviour
{
    public GameObject DestroyTarget;

    public SkinPanel Panel;
    public GameObject Visual;
    public GameObject Pastille;

    public Text CompletionText;

    private void Start()
    {
        Pastille.SetActive(false);

        if(ObscuredPrefs.GetInt("BotCount", 0) < 2)
        {
            CompletionText.gameObject.SetActive(false);
            Destroy(DestroyTarget);
        }

        NeedRefresh();
        // This assignment replaces any handler already set on OnClose.
        Panel.OnClose = NeedRefresh;
    }

    public void NeedRefresh()
    {
        Pastille.SetActive(LocalSaveData.instance.HasNewSkin());
    }

    public void OnClic()
    {
        TweenScale.AddTween(Visual, Vector3.one * 0.8f, Vector3.one * 1f, 0.15f).UnscaledTime = true;
        StartCoroutine(OpenRoutine());
    }

    private IEnumerator OpenRoutine()
    {
        // The delay equals the 0.15 second press tween, so the panel opens after the bounce.
        yield return new WaitForSecondsRealtime(0.15f);
        Panel.Open();
    }
}
