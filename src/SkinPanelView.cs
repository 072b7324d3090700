/*
 * Panel listing every configured skin. Each list entry is paired with a sprite at the same index
 * and cloned from a template view. It maps saved skin IDs to list positions, scrolls to a given
 * position and counts owned skins. The ScrollRect it fetches in Initialise is needed by both
 * SetEnable and ForceScroll, so those calls must come after it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;

public class SkinPanelView : ShopPanel
{
    public List<Skin> Skins;
    public List<Sprite> SkinVisuals;
    public SkinUIView ViewPrefab;
    private SkinRecapView m_recapView;
    private ScrollRect m_srollingRect;

    public void Awake()
    {
    }

    public void Initialise(SkinRecapView recap)
    {
        m_recapView = recap;
        for(int i = 0; i < Skins.Count; i++)
        {
            Skin skin = Skins[i];
            SkinUIView skinUIView = Instantiate(ViewPrefab, ViewPrefab.transform.parent);
            skinUIView.Skin = skin;
            // SkinVisuals is read with the same index as Skins, so it must have at least as many
            // entries.
            skinUIView.Build(m_recapView, SkinVisuals[i]);
        }

        StartCoroutine(ResizeContent());

        ViewPrefab.gameObject.SetActive(false);
        m_srollingRect = GetComponent<ScrollRect>();
    }

    /// <summary>
    /// This waits 0.5 seconds in real time, then lays out once. Switching the fitter to
    /// Unconstrained keeps the 60 extra width units from being overwritten.
    /// </summary>
    private IEnumerator ResizeContent()
    {
        yield return new WaitForSecondsRealtime(.5f);

        ContentSizeFitter Fitter = GetComponentInChildren<ContentSizeFitter>();
        Fitter.SetLayoutHorizontal();
        Fitter.horizontalFit = ContentSizeFitter.FitMode.Unconstrained;

        var rt = Fitter.GetComponent<RectTransform>();
        var size = rt.sizeDelta;
        size.x += 60;
        rt.sizeDelta = size;
    }

    public int GetID(int skinID)
    {

        // This returns the list position of the first skin whose ID matches, or 0 when none
        // matches, so an unknown saved ID selects the first skin.
        for (int i = 0; i <Skins.Count; i++)
        {
            Skin skin = Skins[i];
            if(skin.ID == skinID)
            {
                return i;
            }
        }

        return 0;
    }

    public override void SetEnable(bool b)
    {
        base.SetEnable(b);
        // The scroll rect is switched together with the panel, so a hidden panel does not keep
        // scrolling.
        m_srollingRect.enabled = b;
    }

    public void ForceScroll(int skinId)
    {
        m_srollingRect.enabled = false;
        // Position i maps to child i + 1, clamped to the last child. The content is then moved by
        // minus that child's x.
        int childID = Mathf.Min(skinId + 1, m_srollingRect.content.transform.childCount - 1);
        Vector3 targetPos = new Vector3(-m_srollingRect.content.transform.GetChild(childID).localPosition.x, 0, 0);
        m_srollingRect.content.transform.localPosition = targetPos;
        m_srollingRect.enabled = true;
    }

    public void Refresh()
    {
        SkinUIView[] skinView = GetComponentsInChildren<SkinUIView>();

        for(int i = 0; i < skinView.Length; i++)
        {
            skinView[i].CheckOwn();
            skinView[i].CheckColor();
        }
    }

    public int GetCompletion(ref int totalCount)
    {
        int owned = 0;
        // Ownership is taken from purchase records for every configured skin, not from the built
        // views, so the count does not depend on which views are active.
        for (int i = 0; i < Skins.Count; i++)
        {
            totalCount++;
            if (PurchaseSaver.HasSkin(Skins[i].ProductName))
                owned++;
        }

        return owned;
    }
}
