/*
 * One page of the shop, holding the purchasable items found under it. It initialises the upgrade
 * buttons and forwards each click to ShopPanelRoot while moving the selection highlight to the
 * clicked button. It also aggregates the buttons' notification badges, finds items by
 * affordability or product id, and reports a page achievement once every item is at max level.
 * SetEnable shows or hides the page through its CanvasGroup.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ShopPanel : MonoBehaviour, ICollectionPastille
{
    public ShopPageType PageType;
    [HideInInspector]
    public CanvasGroup Group;
    ShopPanelRoot m_panelRoot;
    List<IBuyableShopItem> m_buttons;
 
    public void Initialise(ShopPanelRoot shopPanelRoot, Player player)
    {
        Group = GetComponent<CanvasGroup>();
        m_panelRoot = shopPanelRoot;
        // The list is filled before the buttons are initialised, so CheckAchievment called from
        // their Refresh sees all of them; uninitialised ones answer false to IsMaxLevel, which
        // holds back the achievement until all are ready.
        m_buttons = GetComponentsInChildren<IBuyableShopItem>().ToList();
        foreach (IBuyableShopItem butt in m_buttons)
        {
            ShopUpgradeButton upgradeButt = butt as ShopUpgradeButton;
            if(upgradeButt != null)
            {
                upgradeButt.Initialise(this, player);
            }
        }

    }

    public void ClicOnButton(ShopUpgradeButton shopUpgradeButton)
    {
        m_panelRoot.ClicOnButton(shopUpgradeButton);
        // The root is updated first; buttons without a Visual skip the highlight change.
        if(shopUpgradeButton.Visual == null)
        {
            return;
        }

        foreach (ShopUpgradeButton button in m_buttons)
        {
            button.SetSelected(false);
        }

        shopUpgradeButton.SetSelected(true);
    }

    public bool NeedShowPastille(bool hasMagnetor)
    {
        bool need = false;
        foreach (ShopUpgradeButton item in m_buttons)
        {
 
            // The button's check runs before the type test and |= never short-circuits, so every
            // badge is updated; only real-currency items are left out of the result.
            need |= item.NeedShowPastille(hasMagnetor) && !(item is ShopUpgradeButtonReal );
        }
        return need;
    }

    public void ForceClicOnId(int i)
    {
        m_buttons[i].OnClic(true);
    }

    public int GetFirstByable()
    {
        for (int i =0; i<m_buttons.Count;i++ )
        {
            if (m_buttons[i].Byable())
                return i;
        }

        // Returns -1 when no item can be bought; GetProduct uses the same convention.
        return -1;
    }

    public int GetProduct(string product)
    {
        for (int i = 0; i < m_buttons.Count; i++)
        {
            ShopUpgradeButtonReal buttonReal = m_buttons[i] as ShopUpgradeButtonReal;
            if (buttonReal != null && buttonReal.ItemPackage==product)
                return i;
        }
        return -1;
    }

    public virtual void SetEnable(bool b)
    {
        Group.alpha = b ? 1: 0;
        Group.blocksRaycasts = b;
        Group.interactable = b;
    }

    public void CheckAchievment()
    {
        foreach (ShopUpgradeButton item in m_buttons)
        {
            if (!item.IsMaxLevel()) return;
        }

        switch(PageType)
        {
            case ShopPageType.ATELIER :
                SocialManager.Instance.ReportAchievement("YOUR_ACHIEVEMENT_ID_FORGE_MASTER", 100);
                break;
            case ShopPageType.POWERUP:
                SocialManager.Instance.ReportAchievement("YOUR_ACHIEVEMENT_ID_POWER_MASTER", 100);
                break;
            case ShopPageType.MYSTERYBOX:
                SocialManager.Instance.ReportAchievement("YOUR_ACHIEVEMENT_ID_LOOTSTER_MASTER", 100);
                break;
            case ShopPageType.SKIN:
                SocialManager.Instance.ReportAchievement("YOUR_ACHIEVEMENT_ID_STYLISTE_MASTER", 100);
                break;
            case ShopPageType.EXPRESSION:
                SocialManager.Instance.ReportAchievement("YOUR_ACHIEVEMENT_ID_DROLE_MASTER", 100);
                break;

        }

    }
 
}
