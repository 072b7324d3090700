/*
 * Shows the current promotion as a modal popup. On open, it fills the art, translated text and
 * prices from PromoManager's current promotion, fades in a half-opacity fader and bump-scales the
 * panel in. On validation, it starts a store purchase whose completion callback notifies
 * PromoManager and closes the popup. Tweens use unscaled time and the final disable waits in real
 * time, so opening and closing do not depend on Time.timeScale. Awake leaves the panel at zero
 * scale and zero alpha, which is the state the open tweens start from.
 */
using UnityEngine;
using UnityEngine.UI;

public class CosmoPromoPopup : MonoBehaviour
{
    public Image Fader;
    public GameObject Panel;
    [Header("PanelReference")]
    public ShopRoot ShopPanel;
    public SkinPanel SkinPanel;

    [Header("referenceRoot")]
    public GameObject PromoRoot;
    public Image ItemVisual;
    public Text promoChrono;
    public Text OldPrice;
    public Text NewPrice;
    public Text Title;
    public Text Desc;

    private float m_jamerTimer = 0;

    private CanvasGroup m_group;

    /// <summary>
    /// Placeholder prices. They stay visible when no purchaser instance exists, because
    /// FillInformation then leaves both price texts untouched.
    /// </summary>
    public void SetDefault()
    {
        OldPrice.text = "-";
        NewPrice.text = "-";
    }

    public void Awake()
    {
        Fader.gameObject.SetActive(false);
        Fader.color = new Color(0, 0, 0, 0);
        Panel.transform.localScale = Vector3.zero;

        m_group = Panel.GetComponent<CanvasGroup>();
        m_group.alpha = 0;

        // Looks up the scene's CameraRoot so this canvas renders through its UI camera.
        GetComponent<Canvas>().worldCamera = GameObject.FindObjectOfType<CameraRoot>().uiCamera;

        string lang = TranslationBase.LanguageCode();
        // For these language codes the auto-size ranges become 30–40 for the title and 20–25 for
        // the description; other languages keep the sizes set on the Text components.
        if (string.Equals(lang, "JP", System.StringComparison.OrdinalIgnoreCase) || string.Equals(lang, "ZH-CN", System.StringComparison.OrdinalIgnoreCase) || string.Equals(lang, "ZH-TW", System.StringComparison.OrdinalIgnoreCase) || string.Equals(lang, "RU", System.StringComparison.OrdinalIgnoreCase) || string.Equals(lang, "KO", System.StringComparison.OrdinalIgnoreCase) || string.Equals(lang, "AR", System.StringComparison.OrdinalIgnoreCase))
        {
            this.Title.resizeTextMinSize = 30;
            this.Title.resizeTextMaxSize = 40;

            this.Desc.resizeTextMinSize = 20;
            this.Desc.resizeTextMaxSize = 25;
        }
    }

    private bool AdMode = false;
    private bool m_isOpen;

    public void Open()
    {
        // Content is refreshed on every open, so a promotion that changed since the last fill is
        // shown.
        this.FillInformation(PromoManager.instance.GetCurentPromotion());

        gameObject.SetActive(true);
        m_isOpen = true;

        Fader.gameObject.SetActive(true);
        // Fader goes to half opacity and the panel to full over 0.1 s, independent of
        // Time.timeScale.
        TweenAlpha.AddTween(Fader.gameObject, 0, 0.5f, 0.1f).UnscaledTime = true;
        TweenAlpha.AddTween(Panel.gameObject, 0, 1f, 0.1f).UnscaledTime = true;

        TweenScale.AddTween(Panel, Vector3.zero, Vector3.one, 0.1f, TweenTools.GetBumpFrames()).UnscaledTime = true;
    }

    public void FillInformation(Promotion promo)
    {
        Debug.Log(promo.Visual.name);
        ItemVisual.sprite = promo.Visual;

        Title.text = TranslationBase.Instance.GetTranslationFor(promo.Title, new string[0]);
        if (!string.IsNullOrEmpty(promo.Desc))
        {
            Desc.text = TranslationBase.Instance.GetTranslationFor(promo.Desc, new string[0]);
        }
        else
        {
            Desc.text = string.Empty;
        }

        if (Purchaser.instance != null)
        {
            
            // Bundles have no separate discounted product, so the old price is built as the sum of
            // the bundled items' own prices.
            if (string.Equals(promo.Product, Purchaser.s_starterPack))
            {
                NewPrice.text = Purchaser.instance.GetPricefor(promo.Product);

                float adPrice = 0f;
                adPrice += Purchaser.instance.GetfloatPricefor(Purchaser.s_adCleaner);
                adPrice += Purchaser.instance.GetfloatPricefor(Purchaser.s_skinAstrobot);
                adPrice += Purchaser.instance.GetfloatPricefor(Purchaser.s_skinLicornobot);

                // The product's numeric price is the part of the localized string to swap out, and
                // its decimal separator is matched to the one the string uses. For example,
                // NewPrice "$4.99" gives "4.99", and a bundle sum of 9.97 makes OldPrice "$9.97".
                string currencySybole = Purchaser.instance.GetfloatPricefor(promo.Product).ToString();
                if (NewPrice.text.Contains("."))
                {
                    currencySybole = currencySybole.Replace(",", ".");
                }
                else
                {
                    currencySybole = currencySybole.Replace(".", ",");
                }
                string newS = NewPrice.text.Replace(currencySybole, adPrice.ToString());
                // If the numeric text was not found in the localized string, the replace changes
                // nothing, so the bare sum is shown without a currency symbol.
                if (newS.Equals(NewPrice.text))
                {
                    newS = adPrice.ToString();
                }
                OldPrice.text = newS;
            }else if (string.Equals(promo.Product, Purchaser.s_KrosPack))
            {
                NewPrice.text = Purchaser.instance.GetPricefor(promo.Product);

                float adPrice = 0f;
                adPrice += Purchaser.instance.GetfloatPricefor(Purchaser.s_skinXelobot);
                adPrice += Purchaser.instance.GetfloatPricefor(Purchaser.s_skinIopBot);
                adPrice += Purchaser.instance.GetfloatPricefor(Purchaser.s_noxineBot);

                string currencySybole = Purchaser.instance.GetfloatPricefor(promo.Product).ToString();
                if (NewPrice.text.Contains("."))
                {
                    currencySybole = currencySybole.Replace(",", ".");
                }
                else
                {
                    currencySybole = currencySybole.Replace(".", ",");
                }
                string newS = NewPrice.text.Replace(currencySybole, adPrice.ToString());
                if (newS.Equals(NewPrice.text))
                {
                    newS = adPrice.ToString();
                }
                OldPrice.text = newS;
            }
            else
            {

                // Other promotions sell a separate store product named with the suffix "promo";
                // the regular product's price becomes the old price.
                OldPrice.text = Purchaser.instance.GetPricefor(promo.Product);
                NewPrice.text = Purchaser.instance.GetPricefor(promo.Product + "promo");
            }



        }
    }


    /// <summary>
    /// Reverses the open tweens (plain scale, no bump) and deactivates after 0.2 s, once the 0.1 s
    /// tweens are done.
    /// </summary>
    public void Close()
    {
        TweenAlpha.AddTween(Fader.gameObject, .5f, 0, 0.1f).UnscaledTime = true;
        TweenAlpha.AddTween(Panel.gameObject, 1, 0, 0.1f).UnscaledTime = true;

        TweenScale.AddTween(Panel, Vector3.one, Vector3.zero, 0.1f).UnscaledTime = true;

        StartCoroutine(DisableDelay(0.2f));
    }

    /// <summary>
    /// A realtime wait, so the popup still deactivates when Time.timeScale is zero.
    /// </summary>
    private System.Collections.IEnumerator DisableDelay(float f)
    {
        yield return new WaitForSecondsRealtime(f);
        gameObject.SetActive(false);
    }


    public void OnPopupValidate()
    {
        string itemProduct = PromoManager.instance.GetCurentPromotion().Product;

        string itemKey = PromoManager.instance.GetCurentPromotion().Product;
        // Bundles are bought under their own product ID, while other promotions buy the "promo"
        // variant whose price FillInformation showed as NewPrice.
        if (!string.Equals(itemKey, Purchaser.s_starterPack) && !string.Equals(itemKey, Purchaser.s_KrosPack))
        {
            itemKey += "promo";
        }

        // The callback is set before buying, so a completed purchase hides the promo button and
        // closes this popup. It replaces any callback previously assigned on the purchaser.
        Purchaser.instance.OnPurchaseCompleteAction = OnBuyCallback;
        Purchaser.instance.BuyProductID(itemKey);
    }

    void OnBuyCallback()
    {
        PromoManager.instance.OnBuy();
        Close();
    }

    public void OnCancel()
    {
        Close();
    }
}
