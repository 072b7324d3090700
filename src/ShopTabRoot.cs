/*
 * Manages a set of child tab buttons, collected once in hierarchy order, and keeps exactly the
 * last-clicked tab's panel enabled and highlighted. Its index-based queries go through the tabs in
 * that same order, so a returned tab index can be passed straight back to ForceClicOnId.
 * Initialise must run before any other call.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

public class ShopTabRoot : MonoBehaviour, ICollectionPastille
{
    public Text Title;

    private ShopTabButton m_lastButtonPressed;

    private List<ShopTabButton> m_buttons;

    public void Initialise()
    {
        // The list order fixes the tab indices used by ForceClicOnId, SetFirstByableSelected and
        // GetProduct.
        m_buttons = GetComponentsInChildren<ShopTabButton>().ToList();

        foreach(var t in m_buttons)
        {
            t.Initialise(this);
        }
    }

    public void ClicOnTab(ShopTabButton shopTabButton)
    {
        m_lastButtonPressed = shopTabButton;
        ChangeTabAction();
    }


    public void ChangeTabAction()
    {
        // Every tab is cleared first, and then only the pressed tab is re-enabled, so one panel is
        // active at a time.
        foreach (ShopTabButton b in m_buttons)
        {
            b.PanelToActivate.SetEnable(false);
            // Unselected tabs hide their visual by setting its alpha to 0.
            b.Visual.color = new Color(1, 1, 1, 0);
        }

        // The title label is optional.
        if (Title != null)
        {
            Title.text = m_lastButtonPressed.Title;
        }

        m_lastButtonPressed.Visual.color = Color.white;
        m_lastButtonPressed.PanelToActivate.SetEnable(true);
    }

    public bool NeedShowPastille(bool hasMagnetor)
    {
        bool need = false;
        foreach (ShopTabButton p in m_buttons)
        {
            // Every tab is queried, with no early exit, so each one refreshes its own badge.
            need |= p.NeedShowPastille(hasMagnetor);
        }
        return need;
    }

    public int SetFirstByableSelected(out int buttonID)
    {
        buttonID = -1;
        for (int i = 0; i < m_buttons.Count; i++)
        {
            ShopTabButton tab = m_buttons[i];
            // A negative panel result means that panel has nothing buyable, and the search moves
            // to the next tab.
            int panelToSelect = tab.PanelToActivate.GetFirstByable();
            if(panelToSelect >= 0)
            {
                buttonID = panelToSelect;
                return i;
            }
        }

        return -1;
    }

    public int GetProduct(string product, out int buttonID)
    {
        buttonID = -1;
        for (int i = 0; i < m_buttons.Count; i++)
        {
            ShopTabButton tab = m_buttons[i];
            int select = tab.PanelToActivate.GetProduct(product);
            if (select >= 0)
            {
                buttonID = select;
                return i;
            }
        }

        return -1;
    }

    public void ForceClicOnId(int id, int btnId = 0)
    {
        // id indexes the collected tabs, and btnId is passed on as the button to select within
        // that tab's panel.
        m_buttons[id].OnClic(btnId);
    }
}
