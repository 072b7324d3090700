/*
 * Shows one eye choice as locked, owned or selected, using saved preferences, and reports clicks
 * to the recap view. Initialise must run first, since both the click handler and the ownership
 * check depend on the values it stores.
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class EyeUIView : MonoBehaviour, IBuyableShopItem
{
    public int ID;

    public Image Head;
    public Sprite UnlockedHead;
    public Sprite LockedHead;

    public Image Visual;
    public Image Lock;

    [Header("Selected")]
    public GameObject SelectedItem;
    public Image Cadre;
    public Sprite SelectedCadre;
    public Sprite DefaultCadre;
    public Sprite LockedCadre;


    private int m_randomID;

    private SkinRecapView m_recapView;

    public void Initialise(SkinRecapView recap, int randomID)
    {
        m_randomID = randomID;
        m_recapView = recap;
        CheckOwn();
    }

    public void CheckOwn()
    {
        bool owned = IsOwned();

        // The selection is keyed by ID. When nothing is saved, the stored value is 100.
        bool isSelected = ObscuredPrefs.GetInt("EyeID", 100) == ID;

        Head.sprite = owned ? UnlockedHead : LockedHead;

        // The selected frame wins over the owned frame. The highlight object is hidden here and
        // shown again only by OnClic.
        if (isSelected)
        {
            Cadre.sprite = SelectedCadre;
        }
        else if(owned)
        {
            Cadre.sprite = DefaultCadre;
        }
        else
        {
            Cadre.sprite = LockedCadre;
        }
        SelectedItem.SetActive(false);
    }

    public bool Byable()
    {
        return false;
    }

    public void OnClic(bool forced)
    {
        // A forced click changes the selection silently, without the sound.
        if (!forced)
        {
            FMODUnity.RuntimeManager.PlayOneShot("event:/SD/Shop/SFX_Shop_Item_ClickOn_01", Vector3.zero);
        }

        m_recapView.OnEyeChange(gameObject);

        SelectedItem.SetActive(true);
    }

    public bool IsOwned()
    {
        // ID 0 and the index passed to Initialise are always owned. Any other ID is looked up
        // under a three-digit key, so ID 7 reads "Eyes_007".
        return ID == 0 || ID == m_randomID || ObscuredPrefs.GetBool("Eyes_" + string.Format("{0:D3}", ID));
    }
}
