/*
 * Drives the shop's side summary panel for the selected skin or eye. A skin tile calls
 * OnSkinChange and an eye tile calls OnEyeChange; each one shows the picked item and sets the buy
 * button to an enabled or disabled look with a price, EQUIP or LOOTSKIN label. OnSkinSelected and
 * OnEyeSelect set m_onSkinUI, and OnBuy reads it to choose what to act on. OnBuy saves the
 * equipped eye or skin ID to ObscuredPrefs and refreshes that panel; for an unowned skin that can
 * be bought, it instead hands OnBuyCallback to Purchaser and starts the purchase. On the skin tab,
 * OnSkinChange must run before OnBuy so m_curentSkin is set.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.UI;
using System;
using FMODUnity;

//Main class of the recap panel on the side of the shop
public class SkinRecapView : MonoBehaviour {

    public Image Skin;
	public Image Eyes;
	public Text BotName;

	[Header("Purchase")]
	public Button BuyButton;
	public TweenScale BuyAnimation;
	public Text PriceLabel;
	public Sprite ButtonEnableSprite;
	public Sprite ButtonDisableSprite;

	public Action OnSkinChangeAction;
	public Action OnEyeChangeAction;

	[HideInInspector]
	public SkinPanelView SkinPanel;
	[HideInInspector]
	public ExpressionPanelView EyePanelView;

	public ParticleController BuyFX;

	private int m_curentSkinId;
	private Skin m_curentSkin;
	private int m_curentEye;
	/// <summary>
	/// Starts true, so the skin tab counts as active until OnEyeSelect runs.
	/// </summary>
	private bool m_onSkinUI = true;

	public void Awake()
	{
	}

	public void OnSkinChange(GameObject skinObj)
    {
        SkinPanel.Refresh();
		BuyButton.gameObject.SetActive(true);
		PriceLabel.gameObject.SetActive(true);

        Skin skin = skinObj.GetComponent<SkinUIView>().Skin;

		Skin.sprite = skin.IdlePSprite[0];
		m_curentSkinId = skin.ID;
		m_curentSkin = skin;
		// The ID is zero-padded to three digits, so ID 7 shows SKIN007.
		BotName.text = "SKIN" + string.Format("{0:D3}",skin.ID);
		Eyes.color = skin.EyeColor;

		// A skin with no product name counts as owned; any other skin is owned only when the bool
		// stored under its product name is true.
		bool isOwned = string.IsNullOrEmpty(skin.ProductName) || ObscuredPrefs.GetBool(skin.ProductName);
		if(isOwned)
		{
			BuyButton.interactable = true;
			BuyAnimation.enabled = true;
			BuyButton.transform.localScale = Vector3.one;
			BuyButton.GetComponent<Image>().sprite = ButtonEnableSprite;
			PriceLabel.text = TranslationBase.Instance.GetTranslationFor("EQUIP");
		}
		else if(Purchaser.instance == null)
		{
			// With no Purchaser there is no price to show, so the button is shown disabled and the
			// label is a dash.
			PriceLabel.text = "-";
			BuyButton.gameObject.SetActive(true);
			BuyButton.interactable = false;
			BuyAnimation.enabled = false;
			BuyButton.transform.localScale = Vector3.one;
			BuyButton.GetComponent<Image>().sprite = ButtonDisableSprite;
		}
		else
		{
			// An unowned skin sold in the store shows its price, looked up through GetProductID so
			// a running promotion on this skin gets the promo price. Any other unowned skin can
			// only come from loot and gets a disabled button.
			if(Purchaser.instance.IsBuyableItem(skin.ProductName))
			{
				PriceLabel.text = Purchaser.instance.GetPricefor(GetProductID(skin));
				BuyButton.interactable = true;
				BuyAnimation.enabled = true;
				BuyButton.transform.localScale = Vector3.one;
				BuyButton.GetComponent<Image>().sprite = ButtonEnableSprite;

			}
			else
			{
				PriceLabel.text = TranslationBase.Instance.GetTranslationFor("LOOTSKIN");
				BuyButton.interactable = false;
				BuyAnimation.enabled = false;
				BuyButton.transform.localScale = Vector3.one;
				BuyButton.GetComponent<Image>().sprite = ButtonDisableSprite;
			}

			BuyButton.gameObject.SetActive(true);
		}

    }

	/// <summary>
	/// True only when a promotion is running and its product string matches the skin's product name
	/// under String.Compare, which is case-sensitive.
	/// </summary>
	public bool IsPromotion(Skin skin)
	{
		if(!PromoManager.instance.HasPromotion())
		{
			return false;
		}
		Promotion promo = PromoManager.instance.GetCurentPromotion();
		return String.Compare(promo.Product,skin.ProductName) == 0;
	}

	/// <summary>
	/// A skin with product name bot1 maps to bot1promo while its promotion runs, and to bot1
	/// otherwise.
	/// </summary>
	public string GetProductID(Skin skin)
	{
		if(IsPromotion(skin))
		{
			return skin.ProductName + "promo";
		}
		else
		{
			return skin.ProductName;
		}
	}

	public void OnEyeChange(GameObject eyeObj)
	{
		BuyButton.gameObject.SetActive(true);
		BuyAnimation.enabled = true;
		BuyButton.transform.localScale = Vector3.one;
		PriceLabel.gameObject.SetActive(true);
		EyeUIView eyeView = eyeObj.GetComponent<EyeUIView>();
		Sprite eyeSprite = eyeView.Visual.sprite;
		Eyes.sprite = eyeSprite;
		m_curentEye = eyeView.ID;

		// An eye ID of exactly 100 hides the eye image entirely.
		Eyes.gameObject.SetActive(!(m_curentEye == 100));

		bool isOwned = eyeView.IsOwned();
		if(isOwned)
		{
			BuyButton.interactable = true;
			BuyAnimation.enabled = true;
			BuyButton.transform.localScale = Vector3.one;
			BuyButton.GetComponent<Image>().sprite = ButtonEnableSprite;
			PriceLabel.text = TranslationBase.Instance.GetTranslationFor("EQUIP");
		}
		else
		{
			BuyButton.interactable = false;
			BuyAnimation.enabled = false;
			BuyButton.transform.localScale = Vector3.one;
			BuyButton.GetComponent<Image>().sprite = ButtonDisableSprite;
			// Both branches show the EQUIP label, so only the button sprite and interactable state
			// mark an eye as not owned.
			PriceLabel.text = TranslationBase.Instance.GetTranslationFor("EQUIP");
		}
		EyePanelView.Refresh();
	}

	public void OnBuy()
	{
		// Both pops scale from 70% to full size over 0.15 s in unscaled time, so they still play
		// when the game's time scale is lowered.
		TweenScale.AddTween(BuyButton.gameObject,Vector3.one*0.7f,Vector3.one,0.15f).UnscaledTime = true;
		TweenScale.AddTween(PriceLabel.gameObject,Vector3.one*0.7f,Vector3.one,0.15f).UnscaledTime = true;

		RuntimeManager.PlayOneShot("event:/SD/Bot/SFX_Bot_Item_LootBox_PickUp_01");
		// On the eye tab nothing is bought: the chosen eye ID is saved as equipped at once.
		if(!m_onSkinUI)
		{
		
			ObscuredPrefs.SetInt("EyeID",m_curentEye);
			EyePanelView.Refresh();
			BuyFX.Play();
			return;
		}
		bool isOwned = string.IsNullOrEmpty(m_curentSkin.ProductName) || ObscuredPrefs.GetBool(m_curentSkin.ProductName);
		if(isOwned)
		{
			ObscuredPrefs.SetInt("SkinID",m_curentSkin.ID);
			SkinPanel.Refresh();
			BuyFX.Play();
		}
		else if(Purchaser.instance != null && Purchaser.instance.IsBuyableItem(m_curentSkin.ProductName))
		{
			// The callback is assigned before the purchase starts so it is in place when Purchaser
			// reports completion. It equips m_curentSkinId, the ID from the latest OnSkinChange.
			Purchaser.instance.OnPurchaseCompleteAction = OnBuyCallback;
			Purchaser.instance.BuyProductID(m_curentSkin.ProductName);
		}
	}

	public void OnBuyCallback()
	{
		ObscuredPrefs.SetInt("SkinID",m_curentSkinId);
		SkinPanel.Refresh();
	}

	/// <summary>
	/// Both tab handlers reset the button and label to visible at full scale, and record the tab
	/// for OnBuy.
	/// </summary>
	public void OnEyeSelect()
	{
		m_onSkinUI = false;
		BuyButton.gameObject.SetActive(true);
		BuyAnimation.enabled = true;
		BuyButton.transform.localScale = Vector3.one;
		PriceLabel.gameObject.SetActive(true);
		
	}

	public void OnSkinSelected()
	{
		m_onSkinUI = true;
		BuyButton.gameObject.SetActive(true);
		BuyAnimation.enabled = true;
		BuyButton.transform.localScale = Vector3.one;
		PriceLabel.gameObject.SetActive(true);
	}
}
