/*
 * A shop item bought with real currency through Purchaser. Its level is 1 when the PurchaseSaver
 * flag for its RealType is set and 0 otherwise, with a maximum of 1. Titles, descriptions, prices
 * and product ids come from RealType, ItemPackage and the current promotion. Unlike the gold
 * version it never shows a badge, and a purchase hands the success callback to the purchaser
 * instead of changing levels itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopUpgradeButtonReal : ShopUpgradeButton
{
    [Header("RealCurrency")]
    public string ItemPackage;
    public UpgradeButtonRealCurrencyType RealType;

    public override void Refresh()
    {
        // Each RealType maps to one ownership flag, and any other type stays at level 0. The base
        // Refresh's lock handling and achievement check are not done here.
        m_currentLevel = 0;
        if(RealType == UpgradeButtonRealCurrencyType.AD )
        {
            m_currentLevel = PurchaseSaver.HasAdCleaner() ? 1 : 0;
        }
        if (RealType == UpgradeButtonRealCurrencyType.GOLD_MULTIPLIER)
        {
            m_currentLevel = PurchaseSaver.HasGoldBoot() ? 1 : 0;
        }
        if (RealType == UpgradeButtonRealCurrencyType.MEGA_LOOTBOX)
        {
            m_currentLevel = PurchaseSaver.HasTurboLoot() ? 1 : 0;
        }
        if (RealType == UpgradeButtonRealCurrencyType.STARTER_PACK)
        {
            m_currentLevel = PurchaseSaver.HasStarterPack() ? 1 : 0;
        }
        m_maxLevel = 1;
        ProgressionText.text = m_currentLevel + "/" + m_maxLevel;
        if (CompletionImage != null)
        {
            CompletionImage.gameObject.SetActive(m_currentLevel > 0);
            CompletionImage.rectTransform.sizeDelta = new Vector2(m_defaultSize.x * ((float)m_currentLevel / m_maxLevel), m_defaultSize.y);
        }
    }

    public override string GetTitle()
    {
        return RealType.ToString() + "_title";
    }

    public override string GetDescription()
    {
        return RealType.ToString() + "_desc";
    }

    public override bool NeedShowPastille(bool hasMagnetor)
    {
        Pastille.SetActive(false);
        // The badge is always hidden; ShopPanel drops the returned promotion flag because it
        // excludes real-currency items.
        return IsPromotion();
    }

    public override bool Byable()
    {
        if (RealType == UpgradeButtonRealCurrencyType.AD)
        {
            return !PurchaseSaver.HasAdCleaner();
        }
        if (RealType == UpgradeButtonRealCurrencyType.GOLD_MULTIPLIER)
        {
            return !PurchaseSaver.HasGoldBoot();
        }
        if (RealType == UpgradeButtonRealCurrencyType.MEGA_LOOTBOX)
        {
            return !PurchaseSaver.HasTurboLoot();
        }

        if (RealType == UpgradeButtonRealCurrencyType.STARTER_PACK)
        {
            return !PurchaseSaver.HasStarterPack();
        }

        // Types without an ownership flag are never buyable.
        return false;
    }

    public override string GetOwnedText()
    {
        return TranslationBase.Instance.GetTranslationFor("SHOP_OWNED");
    }

    public override bool IsPromotion()
    {
        if(!PromoManager.instance.HasPromotion())
        {
            return false;
        }

        Promotion promo = PromoManager.instance.GetCurentPromotion();

        // True only when a promotion is active and its product equals this item's package.
        return ItemPackage.Equals(promo.Product);
    }

    public string GetProductID()
    {
        if (IsPromotion() && RealType != UpgradeButtonRealCurrencyType.STARTER_PACK)
        {
            // Promoted items other than the starter pack use the package id with "promo" appended,
            // so both their price and their purchase use that product.
            return ItemPackage + "promo";
        }
        return ItemPackage;
    }

    public override void Buy(System.Action Callback, System.Action CallbackFail)
    {
        if (Byable())
        {
            // The callback is stored as the purchaser's completion action rather than called here;
            // CallbackFail is never used, and an item that is already owned does nothing.
            Purchaser.instance.OnPurchaseCompleteAction = Callback;
            Purchaser.instance.BuyProductID(GetProductID());
        }
    }

    public override string GetTextButton()
    {
        bool have = false;
        if (RealType == UpgradeButtonRealCurrencyType.AD)
        {
            have = PurchaseSaver.HasAdCleaner();
        }
        if (RealType == UpgradeButtonRealCurrencyType.GOLD_MULTIPLIER)
        {
            have = PurchaseSaver.HasGoldBoot();
        }
        if (RealType == UpgradeButtonRealCurrencyType.MEGA_LOOTBOX)
        {
            have = PurchaseSaver.HasTurboLoot();
        }

        if (RealType == UpgradeButtonRealCurrencyType.STARTER_PACK)
        {
            have = PurchaseSaver.HasStarterPack();
        }

        if (!have)
        {
            // Without a Purchaser instance the label shows "-".
            if (Purchaser.instance == null)
                return "-";
            return Purchaser.instance.GetPricefor(GetProductID());
        }

        return GetOwnedText();
    }

}
