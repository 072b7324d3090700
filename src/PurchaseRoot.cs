/*
 * Fills the shop's detail panel for the selected item: title, description, icon, progress text, a
 * fill bar and the buy button. Initialise must run first, since it stores the bar's full size that
 * SetUpgradeSelected scales.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
public class PurchaseRoot : MonoBehaviour
{
    public Text TitleItem;
    public Text DescriptionItem;
    public Image Visual;
    public BuyButton BuyButton;
    public GameObject CoinSprite;


    [Header("Progression")]
    public Text ProgressTect;
    public RectTransform FillImage;
    Vector2 m_defaultSizeDelta;

    public void Initialise(Player player)
    {
        string lang = TranslationBase.LanguageCode();

        //fixe resize text for font with little letter
        if (String.Equals(lang, "JP", StringComparison.OrdinalIgnoreCase) ||
            String.Equals(lang, "ZH-CN", StringComparison.OrdinalIgnoreCase) ||
            String.Equals(lang, "ZH-TW", StringComparison.OrdinalIgnoreCase) ||
            String.Equals(lang, "RU", StringComparison.OrdinalIgnoreCase) ||
            String.Equals(lang, "KO", StringComparison.OrdinalIgnoreCase) ||
            String.Equals(lang, "AR", StringComparison.OrdinalIgnoreCase))
        {
            // For these language codes, matched case-insensitively, the description's auto-size
            // range is set to 30 to 40.
            DescriptionItem.resizeTextMinSize = 30;
            DescriptionItem.resizeTextMaxSize = 40;
        }

        BuyButton.Initialise(player);
        m_defaultSizeDelta = FillImage.sizeDelta;
    }

    public void SetUpgradeSelected(ShopUpgradeButton upgradeButton)
    {

        TitleItem.text = upgradeButton.GetTitle();
        DescriptionItem.text = upgradeButton.GetDescription();
        Visual.sprite = upgradeButton.Icon.sprite;
        // The coin icon appears only for gold-priced items, not for real-currency ones.
        CoinSprite.SetActive(!(upgradeButton is ShopUpgradeButtonReal));

        ProgressTect.text = upgradeButton.GetProgressText();
        float fill = upgradeButton.GetProgressRatio();
        FillImage.gameObject.SetActive(fill > 0);
        // Width scales with the ratio: a 200-wide bar at level 3 of 5 becomes 120 wide; at ratio 0
        // the bar is hidden instead.
        FillImage.sizeDelta = new Vector3(m_defaultSizeDelta.x * fill, m_defaultSizeDelta.y);

        BuyButton.SetUpgrade(upgradeButton);
    }

    public void EnbaleDesc(bool e)
    {
        TitleItem.gameObject.SetActive(e);
        DescriptionItem.gameObject.SetActive(e);
    }
}
