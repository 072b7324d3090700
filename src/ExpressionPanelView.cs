/*
 * Builds one selectable eye entry per sprite in the player's eye list by cloning a template view,
 * then widens the scroll content once layout has settled. Later calls reuse the same child views:
 * Refresh re-reads ownership, GetCompletion counts owned entries into a shared total, and
 * ForceScroll jumps the list to an entry. Initialise must run before ForceScroll, because it is
 * what fetches the ScrollRect.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class ExpressionPanelView : ShopPanel
{
    public EyeUIView ViewPrefab;
    private SkinRecapView m_recapView;
    private ScrollRect m_srollingRect;


    public void Initialise(SkinRecapView recap, Player player)
    {
        for (int i = 0; i < player.Eyes.Eyes.Count; i++)
        {
            Sprite s = player.Eyes.Eyes[i];
            EyeUIView skinUIView = Instantiate(ViewPrefab, ViewPrefab.transform.parent);
            skinUIView.Visual.sprite = s;
            skinUIView.ID = i;
            // The second argument is the index of the last eye, so every entry treats that index
            // as owned.
            skinUIView.Initialise(recap, player.Eyes.Eyes.Count - 1);
        }

        StartCoroutine(ResizeContent());

        // The template is deactivated only after cloning, so the clones stay active and later
        // child searches skip the template.
        ViewPrefab.gameObject.SetActive(false);
        m_srollingRect = GetComponent<ScrollRect>();
    }


    private IEnumerator ResizeContent()
    {
        // The wait uses real time, so it still elapses while the shop has the time scale at 0.
        yield return new WaitForSecondsRealtime(.5f);

        ContentSizeFitter Fitter = GetComponentInChildren<ContentSizeFitter>();
        Fitter.SetLayoutHorizontal();
        // The fitter is switched to Unconstrained after one forced pass, so it stops overwriting
        // sizeDelta and the extra 60 units added below are kept.
        Fitter.horizontalFit = ContentSizeFitter.FitMode.Unconstrained;

        var rt = Fitter.GetComponent<RectTransform>();
        var size = rt.sizeDelta;
        size.x += 60;
        rt.sizeDelta = size;
    }

    public override void SetEnable(bool b)
    {
        base.SetEnable(b);
    }

    public void ForceScroll(int skinId)
    {
        m_srollingRect.enabled = false;
        // Item i maps to child i + 1, clamped to the last child. For example, the stored default
        // eye ID of 100 with 6 children becomes child 5.
        int childID = Mathf.Min(skinId + 1, m_srollingRect.content.transform.childCount -1);
        // Shifting the content by minus the child's x places that child at the content's origin.
        Vector3 targetPos = new Vector3(-m_srollingRect.content.transform.GetChild(childID).localPosition.x, 0, 0);
        Debug.Log(targetPos);
        m_srollingRect.content.transform.localPosition = targetPos;
        m_srollingRect.enabled = true;
    }

    public void Refresh()
    {
        EyeUIView[] skinView = GetComponentsInChildren<EyeUIView>();

        for (int i = 0; i < skinView.Length; i++)
        {
            skinView[i].CheckOwn();
        }
    }

    public int GetCompletion(ref int totalItems)
    {
        int owned = 0;
        EyeUIView[] skinView = GetComponentsInChildren<EyeUIView>();

        for (int i = 0; i < skinView.Length; i++)
        {
            totalItems++;
            if (skinView[i].IsOwned())
                owned++;
        }

        return owned;
    }
}
