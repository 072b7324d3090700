/*
 * Schedules in-app purchase promotions and feeds them to the popup and the countdown button. Awake
 * first runs a gift-skin check. When a stored count is at least 2 and the purchaser is ready, it
 * either keeps the starter pack active for its window from the first recorded launch or rotates
 * through PromotionOrder. The rotation uses end and next-start dates persisted in PlayerPrefs. A
 * pending-popup flag can open the popup after a delay, and RemoveLocker reveals the button one
 * second in. The static instance is only assigned in Awake.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine.UI;


public class PromoManager : MonoBehaviour
{
    static PromoManager m_instance;
    public CosmoPromoPopup Popup;
    public CosmoPromoViewButton PromoButton;
    public GameObject ClicLocker;
    public int StarterPackID;

    [Header("Gift")]
    public string GiftProduct;
    /// <summary>
    /// Whatever the inspector holds is replaced in Awake before the gift check runs.
    /// </summary>
    public DateTime LimitGiftDate;

    private DateTime m_firstTimeDate;
    private DateTime m_promotionEndDate;
    /// <summary>
    /// An index into PromotionOrder, not a promotion ID, and -1 when no rotating promotion is
    /// active. During the starter window it holds StarterPackID instead.
    /// </summary>
    public int m_curentPromotionID; //Don't Serialize use PlayerPrefs;

    public List<Promotion> Promotions;
    /// <summary>
    /// Promotion IDs in rotation order, resolved through GetPromoById.
    /// </summary>
    public List<int> PromotionOrder;

    public static PromoManager instance
    {
        get
        {
            return m_instance;
        }
    }
    
    public void Awake()
    {
        LimitGiftDate = new DateTime(2018, 10, 1);
        CheckGiftSkin();

        m_instance = this;

        Popup.SetDefault();
        PromoButton.SetEnable(false);

        StartCoroutine(RemoveLocker());

        if (CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("BotCount", 0) >= 2 && Purchaser.instance != null && Purchaser.instance.IsReady())
        {
            // Dates are written with DateTime.ToString and read with DateTime.Parse in the current
            // culture. A missing key parses to MinValue, which marks the first qualifying launch.
            m_firstTimeDate = DateTime.Parse("" + PlayerPrefs.GetString("firstTimeDate", "" + DateTime.MinValue));
            if (m_firstTimeDate == DateTime.MinValue)
            {
                //show If first time within X Hours.
                m_firstTimeDate = DateTime.Now;
                PlayerPrefs.SetString("firstTimeDate", m_firstTimeDate.ToString());

                // On the first launch, the starter pack runs for its Duration hours and the next
                // promotion waits that long plus its StartDelay. For example, Duration 48 and
                // StartDelay 24 put it 72 hours out.
                DateTime nextPromo = DateTime.Now.AddHours(Promotions[StarterPackID].Duration + Promotions[PromotionOrder[0]].StartDelay);
                DateTime promoEnd = DateTime.Now.AddHours(Promotions[StarterPackID].Duration);

                PlayerPrefs.SetString("NextPromotionDate", nextPromo.ToString());
                PlayerPrefs.SetString("PromotionEndDate", promoEnd.ToString());
            }
            if (DateTime.Now < m_firstTimeDate.AddHours(Promotions[StarterPackID].Duration))
            {
                //show Starter pack
                m_curentPromotionID = PlayerPrefs.GetInt("CurentPromotion", -1);
                m_promotionEndDate = DateTime.Parse("" + PlayerPrefs.GetString("PromotionEndDate", "" + DateTime.MinValue));

                // The stored rotation index read just above is overridden by the starter pack's
                // index.
                m_curentPromotionID = StarterPackID;

                this.FillInformation(Promotions[StarterPackID], m_promotionEndDate);

                // The flag is cleared whether or not the popup opened, so one request shows the
                // popup at most once.
                if (LocalSaveData.instance.NeedPromoPopup && PurchaseSaver.HasStarterPack() == false)
                {
                    StartCoroutine(OpenPopup());
                }
                LocalSaveData.instance.NeedPromoPopup = false;
            }
            else
            {
                CheckPromotion();

                if (HasPromotion())
                {
                    FillInformation(GetCurentPromotion(), m_promotionEndDate);
                }

                if (LocalSaveData.instance.NeedPromoPopup)
                {
                    StartCoroutine(CheckOpenPopup());
                }
                LocalSaveData.instance.NeedPromoPopup = false;
            }
        }
    }

    public void CheckGiftSkin()
    {
        if (DateTime.Now < LimitGiftDate && !PurchaseSaver.HasSkin(GiftProduct))
        {
            PurchaseSaver.UnlockSkin(GiftProduct);
        }
    }

    void FillInformation(Promotion promo, DateTime endDate)
    {
        Popup.FillInformation(promo);
        PromoButton.FillInformation(promo, endDate);
    }

    /// <summary>
    /// Restores the rotation state from PlayerPrefs and advances to the next promotion once its
    /// start time has passed.
    /// </summary>
    void CheckPromotion()
    {
        m_curentPromotionID = PlayerPrefs.GetInt("CurentPromotion", -1);
        m_promotionEndDate = DateTime.Parse("" + PlayerPrefs.GetString("PromotionEndDate", "" + DateTime.MinValue));

        DateTime nextPromo = DateTime.Parse("" + PlayerPrefs.GetString("NextPromotionDate", "" + DateTime.MinValue));

        // If no end date is stored yet, the end and the next start are both scheduled for Duration
        // hours from now.
        if (m_promotionEndDate == DateTime.MinValue)
        {
            nextPromo = DateTime.Now.AddHours(Promotions[m_curentPromotionID].Duration);
            PlayerPrefs.SetString("NextPromotionDate", nextPromo.ToString());
            PlayerPrefs.SetString("PromotionEndDate", nextPromo.ToString());
        }

        if (nextPromo < DateTime.Now)
        {
            // Advances with wraparound, so with 3 entries index 2 becomes 0. The new promotion
            // ends after its Duration, and the next start is StartDelay hours from now, not from
            // the end date.
            m_curentPromotionID = (m_curentPromotionID+1) % PromotionOrder.Count;
            PlayerPrefs.SetInt("CurentPromotion", m_curentPromotionID);

            m_promotionEndDate = DateTime.Now.AddHours(GetPromoById(PromotionOrder[m_curentPromotionID]).Duration);
            PlayerPrefs.SetString("PromotionEndDate", m_promotionEndDate.ToString());

            nextPromo = DateTime.Now.AddHours(GetPromoById(PromotionOrder[(m_curentPromotionID + 1) % PromotionOrder.Count]).StartDelay);
            PlayerPrefs.SetString("NextPromotionDate", nextPromo.ToString());
        }
        else
        {
            TimeSpan dateValue = nextPromo - DateTime.Now;
            Debug.Log("Promo delta: " + dateValue.Hours + ":" + dateValue.Minutes);

            // The current promotion has ended and the next has not started yet, so none is active.
            if (m_promotionEndDate < DateTime.Now)
            {
                m_curentPromotionID = -1;
            }
        }
    }

    /// <summary>
    /// Skips the popup when nothing is active or the item is already owned; otherwise it refreshes
    /// both views and then waits on OpenPopup.
    /// </summary>
    public IEnumerator CheckOpenPopup()
    {
        if (HasPromotion())
        {
            if (OwnItem() == true)
            {
                yield break;
            }
            FillInformation(GetCurentPromotion(), m_promotionEndDate);

            yield return OpenPopup();
        }
    }

    /// <summary>
    /// Lifts the click blocker after one second, and shows the button only when the stored count is
    /// at least 2 and an unowned promotion is active.
    /// </summary>
    public IEnumerator RemoveLocker()
    {
        yield return new WaitForSeconds(1);
        ClicLocker.SetActive(false);

        if (CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("BotCount", 0) >= 2 && HasPromotion() && OwnItem() == false)
        {
            PromoButton.SetEnable(true);
        }
    } 

    /// <summary>
    /// Known bundle and boost product IDs map to their own ownership checks, and any other product
    /// ID is checked as a skin.
    /// </summary>
    bool OwnItem()
    {
        string itemKey = GetCurentPromotion().Product;

        switch(itemKey)
        {
            case "com.pelnerix.cosmobot.starterpack":
                return PurchaseSaver.HasStarterPack();
            case "com.pelnerix.cosmobot.goldmultiplier":
                return PurchaseSaver.HasGoldBoot();
            case "com.pelnerix.cosmobot.turbolootbox":
                return PurchaseSaver.HasTurboLoot();
            case "com.pelnerix.cosmobot.adcleaner":
                return PurchaseSaver.HasAdCleaner();
            case "com.pelnerix.cosmobot.krosmozpack":
                return PurchaseSaver.HasKrospack();
            default:
                return PurchaseSaver.HasSkin(itemKey);
        }
    }

    /// <summary>
    /// The popup object is activated first, then opened one second later.
    /// </summary>
    IEnumerator OpenPopup()
    {
        Popup.gameObject.SetActive(true);
        yield return new WaitForSeconds(1);
        Popup.Open();
    }


    /// <summary>
    /// A linear search by ID that logs an error and returns null when nothing matches.
    /// </summary>
    public Promotion GetPromoById(int id)
    {
        foreach(Promotion promo in Promotions)
        {
            if(promo.ID == id)
            {
                return promo;
            }
        }
        Debug.LogError("no promo for Id: " + id);
        return null;
    }

    /// <summary>
    /// This check also writes state: once the end date passes it resets the index to -1, so every
    /// later call reports no promotion until CheckPromotion runs again.
    /// </summary>
    public bool HasPromotion()
    {
        if(m_promotionEndDate < DateTime.Now)
        {
            m_curentPromotionID = -1;
        }
        return m_curentPromotionID >= 0 && m_curentPromotionID < PromotionOrder.Count;
    }

    /// <summary>
    /// The starter pack wins while its window is open. If Awake recorded no first date,
    /// m_firstTimeDate stays MinValue and that window is closed. Otherwise the rotating promotion
    /// is returned, or null when none is active.
    /// </summary>
    public Promotion GetCurentPromotion()
    {
        if (DateTime.Now < m_firstTimeDate.AddHours(Promotions[StarterPackID].Duration))
        {
            return Promotions[StarterPackID];
        }

        if (HasPromotion())
        {
            return GetPromoById(PromotionOrder[m_curentPromotionID]);
        }
        return null;
    }


    /// <summary>
    /// Only hides the button; the promotion schedule stays as it is.
    /// </summary>
    public void OnBuy()
    {
        PromoButton.SetEnable(false);
    }
}

/// <summary>
/// Inspector data for one promotion. Duration and StartDelay are hours, Product is a store product
/// ID, and Title and Desc are translation keys.
/// </summary>
[System.Serializable]
public class Promotion
{
    public int ID;
    public float Duration;
    public float StartDelay;

    public string Product;
    public int GoldBonus;

    public Sprite Visual;
    public string Title;
    public string Desc;
}
