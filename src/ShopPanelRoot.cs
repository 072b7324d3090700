/*
 * Top of the shop: it initialises every ShopPanel found beneath it, leaving only the first one
 * enabled, and routes item clicks to the PurchaseRoot detail view.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ShopPanelRoot : MonoBehaviour, ICollectionPastille
{
    public PurchaseRoot PurchaseRoot;

    ShopUpgradeButton       m_lastClickedUpgrade;
    List<ShopPanel>         m_panel;
    Player                  m_player;


    public void Initialise(Player player)
    {
        m_panel = GetComponentsInChildren<ShopPanel>().ToList();

        for (int i = 0; i< m_panel.Count;i++)
        {
            ShopPanel panel = m_panel[i];
            panel.Initialise(this, player);
            if (i > 0)
            {
                panel.SetEnable(false);
            }
        }
    }

    public void ClicOnButton(ShopUpgradeButton shopUpgradeButton)
    {

        // Refreshing first makes the detail panel show the item's current level.
        shopUpgradeButton.Refresh();
        PurchaseRoot.SetUpgradeSelected(shopUpgradeButton);

        m_lastClickedUpgrade = shopUpgradeButton;
    }

    public bool NeedShowPastille(bool hasMagnetor)
    {
        bool need = false;
        foreach (ShopPanel panel in m_panel)
        {
            need |= panel.NeedShowPastille(hasMagnetor);
        }
        // Re-selecting the remembered item redraws the detail view so it reflects the current
        // state.
        if (m_lastClickedUpgrade != null)
        {
            ClicOnButton(m_lastClickedUpgrade);
        }
        return need;
    }
}
