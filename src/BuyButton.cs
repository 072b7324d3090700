/*
 * Drives the buy button on the shop's detail panel: SetUpgrade shows the selected item's price and
 * a buyable or locked sprite, and a click asks that item to buy itself, passing a success and a
 * failure callback. Success plays effects and sound, redraws the button, passes the item to
 * ConsumUI.ConsumeItem, refreshes the item, notifies OnBuySomething and sends an analytics event;
 * failure flashes the gold display red.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;

public class BuyButton : MonoBehaviour
{
    public Text             PriceLabel;
    public ParticleController BuyFX;
    public ParticleController Hologram;
    public Button           Button;

    [Header("Sprite")]
    public Image Visual;
    public Sprite BuyableSprite;
    public Sprite LockedSprite;
    public Action           OnBuySomething;

    public GameObject GoldView;
    public ItemConsumeUI ConsumUI;

    ShopUpgradeButton       m_upgradeButton;
    Player                  m_player;

    /// <summary>
    /// Must run before any purchase succeeds, because OnBuyCallback reads gold and best wave from
    /// m_player.
    /// </summary>
    public void Initialise(Player player)
    {
        m_player = player;
        PriceLabel.text = string.Empty;
    }

    public void SetUpgrade(ShopUpgradeButton upgradeButton)
    {
        Visual.sprite = upgradeButton.Byable() ? BuyableSprite : LockedSprite;
        m_upgradeButton = upgradeButton;
        PriceLabel.text = upgradeButton.GetTextButton();
    }

    public void OnClic()
    {
        // SetUpgrade must have been called first, since m_upgradeButton is only assigned there.
        m_upgradeButton.Buy(OnBuyCallback, OnBuyFailCallback);
        TweenScale.AddTween(gameObject, Vector3.one * 1.2f, Vector3.one * 1.5f, 0.15f).UnscaledTime = true;
    }

    public void OnBuyFailCallback()
    {
        TweenColor.AddTween(GoldView, Color.red, Color.white, 0.3f).UnscaledTime = true;
        TweenScale.AddTween(GoldView, Vector3.one * 1.2f, Vector3.one, 0.3f).UnscaledTime = true;
    }

    public void OnBuyCallback()
    {
        BuyFX.Play();
        Hologram.Play();
        FMODUnity.RuntimeManager.PlayOneShot("event:/SD/Shop/SFX_Shop_Item_Buy_01");
        // Re-applies the same item so the price label and sprite reflect the new level and the
        // remaining gold.
        SetUpgrade(m_upgradeButton);
        ConsumUI.ConsumeItem(m_upgradeButton, "event:/SD/Bot/SFX_Bot_Bonus_Coins_01");
        m_upgradeButton.Refresh();
        OnBuySomething();
        string analyticEvent = "OnBuy";


        Dictionary<string, object> analytic = new Dictionary<string, object>();
        analytic.Add("BotCount", CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("BotCount", 0).ToString());
        analytic.Add("upgradeType", m_upgradeButton.Type.ToString());
        analytic.Add("gold", m_player.Charac.CurrentGold);
        analytic.Add("level", m_player.Charac.GetBestWave());
        analytic.Add("upgrade_cost", m_player.Charac.GetBestWave());

        Analytics.CustomEvent(analyticEvent, analytic);
    }
}
