/*
 * Opens and closes the upgrade shop overlay with unscaled tweens while game time is frozen, and
 * chooses the tab and panel to show on opening. The tab, panel and purchase roots are set up in
 * Initialise and then driven through index-based selection. NeedShowPastille stores whether the
 * player has the first upgrade, and that flag decides both which tab opens and whether the play
 * button can close the shop. Closing goes through the replaceable PlayAction delegate, which
 * defaults to reversing the open animation and, after a delay, hiding the overlay.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Timers;
using System.Collections.Generic;
using UnityEngine.Advertisements;
using CodeStage.AntiCheat.ObscuredTypes;

public class ShopRoot : MonoBehaviour, ICollectionPastille {

    //canvas
	[Header ("Canvas")]
	public CanvasGroup CanvaFader;
	public Image       Fader;
    public GameObject  Root;

    //Tabs
    [Header ("Tabs")]
    public ShopTabRoot TabRoot;

    //Upgrade
    [Header ("Upgrade")]
    public ShopPanelRoot PanelRoot;

    //Purchase
    [Header("Purchase")]
    public PurchaseRoot PurchaseRoot;
    public GameObject Hand;
    public BuyButton BuyButton;
    public GoldUIView GoldView;


    //Other
    [Header ("Other")]
    public GameObject   CloseBtn;
    public CanvasGroup  LootCount;
    public Text         Title;

    //IphoneX
    [Header ("IphoeX")]
    public GameObject BackPrice;

    public Action PlayAction;

    /// <summary>
    /// Set only by NeedShowPastille. It gates OnPlayClic and the tab chosen in OpenShop.
    /// </summary>
    private bool m_hasMagnetor = false;
    private bool m_isOpen = false;

    private Player m_player;

    public void Initialise(Player player)
    {
        GoldView.Initialise(player);
        TabRoot.Initialise();
        PanelRoot.Initialise(player);
        PurchaseRoot.Initialise(player);

        Fader.color = new Color(0, 0, 0, 0);
        Root.SetActive(false);
		Fader.gameObject.SetActive (false);
        // The root starts at scale zero so the opening scale tween grows it from nothing.
        Root.transform.localScale = Vector3.zero;

        PlayAction = DefaultPlayAction;

        LootCount.alpha = 0;

        m_player = player;
    }

	public void OpenShop () 
	{
        BackPrice.SetActive(false);
        Fader.gameObject.SetActive(true);
        
        // Game time is frozen while the shop is open, so every tween below is marked as unscaled.
        TimeManager.instance.SetTimeScale(0, float.MaxValue);
        TweenAlpha fader = TweenAlpha.AddTween(Fader.gameObject, 0, 0.5f, 0.2f);
        TweenAlpha.AddTween(LootCount.gameObject, 0, 1, 0.2f).UnscaledTime = true;
        fader.UnscaledTime = true;
        Root.SetActive (true);

        float stratScale = 1;
        // On iPhone X the panel opens at 90% size.
        if(PlanetTools.IsIphoneX())
        {
            stratScale = 0.9f;
        }

        TweenScale scale = TweenScale.AddTween(Root, Vector3.zero, Vector3.one * stratScale, 0.2f, TweenTools.GetStampKeys());
        scale.UnscaledTime = true;

        {
            //CHeck first uable
            int panelSelected;
            // This returns the index of the first tab whose panel has a buyable item and passes
            // back that panel's button index, or -1 if none is found.
            int  tabsel = TabRoot.SetFirstByableSelected(out panelSelected);
            if (tabsel >= 0)
            {
                // Without the first upgrade, the shop ignores the search result and forces tab 0,
                // button 3.
                if (!m_hasMagnetor)
                {
                    tabsel = 0;
                    panelSelected = 3;
                }

                TabRoot.ForceClicOnId(tabsel, panelSelected); 
            }
            else
            {
                TabRoot.ForceClicOnId(0); //Default  
            }

            //Check Jump
            if (m_player.Charac.NeedStartJump())
            {
                // Element [1] of the start-jump upgrade info provides the cost compared with the
                // gold.
                int startJump = m_player.Charac.GetUpgradesInfo(UpgradeButtonType.STARTJUMP)[1].Cost;
                if (m_player.Charac.CurrentGold >= startJump)
                {
                    // This path hides the pastilles and the description and shows the hand, and it
                    // overrides the selection made above with tab 0, button 2.
                    TabRoot.NeedShowPastille(false);
                    PanelRoot.NeedShowPastille(false);
                    tabsel = 0;
                    panelSelected = 2;
                    TabRoot.ForceClicOnId(tabsel, panelSelected);
                    PurchaseRoot.EnbaleDesc(false);
                    //Activate Hand
                    Hand.SetActive(true);
                }
            }
         }


        m_isOpen = true;
    }

    public void ClicOnProduct(string productName)
    {
        int panelId;
        // A negative result means no tab lists the product, and the selection is then left
        // unchanged.
        int SelectTabID = TabRoot.GetProduct(productName, out panelId);
        if(SelectTabID >= 0)
        {
            TabRoot.ForceClicOnId(SelectTabID, panelId);
        }
    }

    public void OnPlayClic()
    {
        // Ignored until the first upgrade is owned, and when the shop is not open, so repeated
        // clicks do not replay the closing.
        if (m_hasMagnetor && m_isOpen)
        {
            PlayAction();
        }
    }

    private void DefaultPlayAction()
    {
        BackPrice.SetActive(true);
        // The open flag is cleared at once, while the visual teardown waits in OnPlayClicRoutine.
        m_isOpen = false;
        TweenAlpha fader = TweenAlpha.AddTween(Fader.gameObject, 0.5f, 0, 0.2f);
        TweenAlpha.AddTween(LootCount.gameObject, 1, 0, 0.2f).UnscaledTime = true;
        fader.UnscaledTime = true;
        // The root stays active during the shrink tween and is only deactivated by the coroutine.
        Root.SetActive(true);
        TweenScale scale = TweenScale.AddTween(Root, Vector3.one, Vector3.zero, 0.2f, TweenTools.GetStampKeys());
        scale.UnscaledTime = true;
        StartCoroutine(OnPlayClicRoutine());
        TimeManager.instance.SetTimeScale(1, float.MaxValue);

    }
    private IEnumerator OnPlayClicRoutine()
    {
        // 0.5 seconds of real time is longer than the 0.2 second tweens, so they finish before the
        // objects are hidden.
        yield return new WaitForSecondsRealtime(0.5f);
        Fader.color = new Color(0, 0, 0, 0);
        Root.SetActive(false);
        Fader.gameObject.SetActive(false);
    }

    public bool NeedShowPastille(bool hasMagnetor)
    {
        bool need = false;

        m_hasMagnetor = hasMagnetor;
        if(!hasMagnetor)
        {
            PurchaseRoot.EnbaleDesc(false);
        }
        else
        {
            PurchaseRoot.EnbaleDesc(true);
        }
        // Without the first upgrade, the hand shows and the close button is hidden, and the
        // opposite holds once it is owned.
        Hand.SetActive(!hasMagnetor);
        CloseBtn.SetActive(hasMagnetor);

        // The |= operator always calls both roots, so each one updates its own pastilles even
        // after need is already true.
        need |= TabRoot.NeedShowPastille(hasMagnetor);
        need |= PanelRoot.NeedShowPastille(hasMagnetor);

        return need;
    }
}
