/*
 * Builds once the set of product IDs the store knows, each in a full-price and a "promo" form, and
 * answers price and availability queries from it. Buying and restoring both go through
 * RecordPurchase, which maps a promo ID to its base ID before PurchaseSaver stores ownership and
 * grants pack contents. OnPurchaseCompleteAction is a one-shot callback consumed by the next
 * BuyProductID.
 */
using System;
using System.Collections.Generic;
using Billing;
using UnityEngine;

//Store client of the game: gets its products' prices from the app store, buys and restores them
public class Purchaser
{
    public const string s_starterPack = "com.pelnerix.cosmobot.starterpack";
    public const string s_KrosPack = "com.pelnerix.cosmobot.krosmozpack";
    public const string s_adCleaner = "com.pelnerix.cosmobot.adcleaner";
    public const string s_skinAstrobot = "com.pelnerix.cosmobot.astrobot";
    public const string s_skinLicornobot = "com.pelnerix.cosmobot.licornobot";
    public const string s_skinXelobot = "com.pelnerix.cosmobot.xelobot";
    public const string s_skinIopBot = "com.pelnerix.cosmobot.iopbot";
    public const string s_noxineBot = "com.pelnerix.cosmobot.noxinebot";
    private const string PromoSuffix = "promo";

    /// <summary>
    /// Ten IDs the constructor checks with the store; the gold and turbo IDs match the constants in
    /// PurchaseSaver.
    /// </summary>
    private static readonly string[] s_productIds =
    {
        s_starterPack, s_KrosPack, s_adCleaner, "com.pelnerix.cosmobot.goldmultiplier", "com.pelnerix.cosmobot.turbolootbox",
        s_skinAstrobot, s_skinLicornobot, s_skinXelobot, s_skinIopBot, s_noxineBot
    };

    static Purchaser m_instance;

    public Action OnPurchaseCompleteAction;

    private HashSet<string> m_products = new HashSet<string>();

    public static Purchaser instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new Purchaser();
            }
            return m_instance;
        }
    }

    //Each product is sold at full price and, during its promotion, as "<product>promo"
    private Purchaser()
    {
        foreach (string id in s_productIds)
        {
            AddProduct(id);
            AddProduct(id + PromoSuffix);
        }
    }

    private void AddProduct(string productId)
    {
        // IDs the store does not report are left out, so their price reads "-" or 0 and buying
        // them fails.
        if (StoreStandIn.HasProduct(productId))
        {
            m_products.Add(productId);
        }
    }

    public bool IsReady()
    {
        // True once the store reports at least one of the products.
        return m_products.Count > 0;
    }

    public bool IsBuyableItem(string productId)
    {
        // An owned product reads as not buyable; HasSkin serves any ID, as it checks the same
        // ownership flag.
        return m_products.Contains(productId) && !PurchaseSaver.HasSkin(productId);
    }

    public string GetPricefor(string productId)
    {
        return m_products.Contains(productId) ? StoreStandIn.PriceText(productId) : "-";
    }

    public float GetfloatPricefor(string productId)
    {
        return m_products.Contains(productId) ? (float)StoreStandIn.Price(productId) : 0f;
    }

    //The completion callback, set by the caller right before, is for this purchase only
    public void BuyProductID(string productId)
    {
        // Taken and cleared before the attempt, so a failed purchase also drops the callback and
        // it never fires for a later one.
        Action onComplete = OnPurchaseCompleteAction;
        OnPurchaseCompleteAction = null;
        if (!m_products.Contains(productId) || !StoreStandIn.Purchase(productId))
        {
            Debug.Log("Purchase failed: " + productId);
            return;
        }

        RecordPurchase(productId);
        if (onComplete != null)
        {
            onComplete();
        }
    }

    public void CallRestorePurchases()
    {
        foreach (string productId in StoreStandIn.Restore())
        {
            RecordPurchase(productId);
        }
    }

    //A promo product gives the same item as its full-price product
    private void RecordPurchase(string productId)
    {
        if (productId.EndsWith(PromoSuffix))
        {
            // An ID ending in "promo" loses those five characters, so ownership is stored under
            // the base ID.
            productId = productId.Substring(0, productId.Length - PromoSuffix.Length);
        }
        PurchaseSaver.SavePurchase(productId);
    }
}
