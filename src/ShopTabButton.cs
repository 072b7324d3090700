/*
 * A tab button that tells its ShopTabRoot it was chosen and selects a button inside its linked
 * panel. It also mirrors the panel's notification badge and is clickable only once the first
 * upgrade is owned. Initialise must set the root before any click.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopTabButton : MonoBehaviour, ICollectionPastille
{
    public ShopPanel PanelToActivate;
    public GameObject Pastille;
    public string Title;

    [Header("Visual")]
    public Image Visual;
    public GameObject UnselectVisual;

    private ShopTabRoot m_root;

    public void Initialise(ShopTabRoot root)
    {
        m_root = root;
    }

    public void OnClic()
    {
        OnClic(0);
    }

    /// <summary>
    /// This switches tabs without forcing a button selection inside the panel.
    /// </summary>
    public void ClicNoID()
    {
        m_root.ClicOnTab(this);
        FMODUnity.RuntimeManager.PlayOneShot("event:/SD/Shop/SFX_Shop_Tab_ClickOn_01", Vector3.zero);
    }


    public void OnClic(int id)
    {
        // The root switches panels first, so ForceClicOnId acts on the panel that has just been
        // enabled.
        m_root.ClicOnTab(this);
        PanelToActivate.ForceClicOnId(id);
        FMODUnity.RuntimeManager.PlayOneShot("event:/SD/Shop/SFX_Shop_Tab_ClickOn_01", Vector3.zero);
    }

    public bool NeedShowPastille(bool hasMagnetor)
    {
        // The button stays non-interactable until the first upgrade is owned.
        GetComponent<Button>().interactable = hasMagnetor;
        bool need = PanelToActivate.NeedShowPastille(hasMagnetor);
        Pastille.SetActive(need);
        return need;
    }
}
