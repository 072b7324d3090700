/*
 * Declares a shop-item contract and the store tile for one bot body. Build stores the recap panel
 * and sprite, then calls CheckOwn, which reads ownership and the saved SkinID to pick the frame
 * sprite and the lock icon. CheckColor tints the tile using the same checks. OnClic marks the skin
 * as seen, passes the tile to SkinRecapView.OnSkinChange and shows the selection marker. Skin must
 * be assigned before Build, because Build, both checks and OnClic all read it.
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;
using FMODUnity;

public interface IBuyableShopItem
{
	bool Byable();
	void OnClic(bool forced);
}

//Ui View class of the bot bodies in the store
public class SkinUIView : MonoBehaviour,IBuyableShopItem {

	public Image Visual;

	[HideInInspector]
	public Skin Skin;
	public Image Lock;
	public Image Cadre;
	public Sprite EquipedCadre;
	public Sprite DefaultCadre;
	public Sprite GoldCadre;
	public Sprite LockedCadre;
	public GameObject Pastille;

	[Header("Colors")]
	public Color EnableColor;
	public Color DisableColor;
	public Color DisableBotColor;

	public Image Eye;
	[Header("Selected")]
	public GameObject SelectedItem;

	SkinRecapView m_recapView;


	public void Build(SkinRecapView recap,Sprite spriteVisual)
	{
		m_recapView = recap;
		Visual.sprite = spriteVisual;
		CheckOwn ();

		Eye.color = Skin.EyeColor;
	}

	public void CheckOwn()
	{

		// The badge shows while the save data flags this product as new; OnClic hides it.
		Pastille.SetActive(LocalSaveData.instance.IsNewSkin(Skin.ProductName));
		bool isOwned = string.IsNullOrEmpty(Skin.ProductName) || ObscuredPrefs.GetBool(Skin.ProductName);

		// SkinID defaults to 0, so the skin with ID 0 counts as equipped when nothing is saved.
		int skinID = ObscuredPrefs.GetInt("SkinID",0);
		bool isEquiped = skinID == Skin.ID; 
		Lock.gameObject.SetActive(!isOwned);

		// Frame priority is equipped first, then store-buyable (gold, even if owned), then owned,
		// then locked.
		if (isEquiped)
		{
			Cadre.sprite = EquipedCadre;
		}
		else
		{
			if(Purchaser.instance != null && Purchaser.instance.IsBuyableItem(Skin.ProductName))
			{
				Cadre.sprite = GoldCadre;
			}
			else if(isOwned)
			{
				Cadre.sprite = DefaultCadre;
			}
			else
			{
				Cadre.sprite = LockedCadre;
			}
		}
	}

	public void CheckColor()
	{
		SelectedItem.SetActive(false);
		if(Purchaser.instance != null && Purchaser.instance.IsBuyableItem(Skin.ProductName))
		{
			Visual.color = Color.white;
			return;
		}

		bool isOwned = string.IsNullOrEmpty(Skin.ProductName) || ObscuredPrefs.GetBool(Skin.ProductName);

		int skinID = ObscuredPrefs.GetInt("SkinID",0);
		bool isEquiped = skinID == Skin.ID; 

		if(isEquiped)
		{
			Visual.color = Color.white;
		}
		else
		{
			if(isOwned)
			{
				// Only the owned, unequipped case sets Cadre.color; other cases leave the frame
				// color as it was.
				Cadre.color = EnableColor;
				Visual.color = Color.white;
			}
			else
			{
				Visual.color = DisableBotColor;
			}
		}

	}

	public bool Byable()
	{
		return false;
	}

	public void OnClic(bool forced)
	{
		Pastille.SetActive(false);
		// A forced click selects the tile silently, without the click sound.
		if(!forced)
		{
			RuntimeManager.PlayOneShot("event:/SD/Shop/SFX_Shop_Item_ClickOn_01");
		}
		LocalSaveData.instance.OnSkinView(Skin.ProductName);
		m_recapView.OnSkinChange(gameObject);
		SelectedItem.SetActive(true);
	}
}
