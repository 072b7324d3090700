/*
 * A shop item bought with gold and levelled through the player's Charac data. Each level check
 * reads the current level, the UpgradeInfo list whose entry at currentLevel + 1 supplies the next
 * cost, and a lock level one above the Charac locked level; a next level exists while currentLevel
 * + 1 is below the list count. Refresh caches the level for the progress text and completion bar,
 * Buy spends gold and raises the level, and the panel uses Byable, NeedShowPastille and
 * SetSelected to badge and frame the item. Initialise must run before the level methods, which
 * read m_player.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShopUpgradeButton : MonoBehaviour, ICollectionPastille, IBuyableShopItem
{
    public UpgradeButtonType Type;
    public GameObject Pastille;

    [Header("Completion")]
    public Image CompletionImage;
    public Text ProgressionText;

    [Header("Visual")]
    public Image Visual;
    public Image Icon;
    public GameObject Lock;
    public Sprite DefaultCadre;
    public Sprite LockedCadre;
    public GameObject SelectedItem;

    protected ShopPanel m_panel;
    protected Player m_player;
    protected Vector2 m_defaultSize;
    protected int m_currentLevel;
    protected int m_maxLevel;

    
    public void Initialise(ShopPanel shopPanel, Player player)
    {
        m_panel = shopPanel;
        m_player = player;
        if (CompletionImage != null)
        {
            m_defaultSize = CompletionImage.rectTransform.sizeDelta;
        }
        Refresh();
    }

    public void OnClic()
    {
        OnClic(false);
    }

    /// <summary>
    /// Forced clicks, used by ShopPanel.ForceClicOnId, select the item without the click sound.
    /// </summary>
    public void OnClic(bool forced)
    {
        m_panel.ClicOnButton(this);

        if(!forced)
        {
            FMODUnity.RuntimeManager.PlayOneShot("event:/SD/Shop/SFX_Shop_Item_ClickOn_01");
        }
      
    }

    public virtual string GetTitle()
    {
        return Type.ToString() + "_title";
    }

    public virtual string GetDescription()
    {
        // Level 0 gives the "_desc" key, and any later level gives the "_upgrade" key.
        if(m_currentLevel == 0)
        {
            return Type.ToString() + "_desc";
        }
        return Type.ToString() + "_upgrade";
    }

    public virtual void Refresh()
    {

        m_currentLevel = m_player.Charac.GetUpgradeLevel(Type);
        m_maxLevel = m_player.Charac.GetMaxUpgradeLevel(Type);
        ProgressionText.text = m_currentLevel + "/" + m_maxLevel;

        if (CompletionImage != null)
        {
            CompletionImage.gameObject.SetActive(m_currentLevel > 0);
            // Bar width is the stored full width times the level ratio: a full width of 100 at
            // level 2 of 4 gives 50.
            CompletionImage.rectTransform.sizeDelta = new Vector2(m_defaultSize.x * ((float) m_currentLevel / m_maxLevel) ,m_defaultSize.y);
        }

        if(Lock == null)
        {
            // Returning here also skips CheckAchievment for buttons without a Lock.
            return;
        }

        Lock.SetActive(false);
        Visual.sprite = DefaultCadre;
        int currentLevel = m_player.Charac.GetUpgradeLevel(Type);
        int lockLevel = m_player.Charac.GetLockedUpgradeLevel(Type)+1;
        List<UpgradeInfo> infos = m_player.Charac.GetUpgradesInfo(Type);

       
            // Example: five entries and a Charac locked level of 2 give lockLevel 3; at level 2
            // the next level 3 is not below lockLevel, so the lock shows; at level 4 there is no
            // next level and it stays hidden.
            if (currentLevel+1 < infos.Count )
            {
                if (currentLevel+1 >= lockLevel)
                {
                    Lock.SetActive(true);
                    Visual.sprite = LockedCadre;
                }
            }

        m_panel.CheckAchievment();
      }

    public virtual bool IsPromotion()
    {
        return false;
    }

    public virtual bool NeedShowPastille(bool hasMagnetor)
    {
        // Requires a Button on the same object; its interactability follows hasMagnetor whatever
        // the item's state.
        GetComponent<Button>().interactable = hasMagnetor;
        bool byable = Byable();
        Pastille.SetActive(byable);
        return byable;
    }

    public virtual bool Byable()
    {
        int currentLevel = m_player.Charac.GetUpgradeLevel(Type);
        List<UpgradeInfo> infos = m_player.Charac.GetUpgradesInfo(Type);
        int lockLevel = m_player.Charac.GetLockedUpgradeLevel(Type) + 1;
        if (currentLevel + 1 < infos.Count)
        {
            // Level 0 with LockLevelZero set, or a next level equal to lockLevel, is never
            // buyable; otherwise the player needs at least the next entry's cost in gold.
            if ((currentLevel == 0 && infos[0].LockLevelZero) || currentLevel+1 == lockLevel)
                return false;
            return m_player.Charac.CurrentGold >= infos[currentLevel + 1].Cost;
        }
        return false;
    }

    public string GetProgressText()
    {
        return m_currentLevel + "/" + m_maxLevel;
    }

    public string GetNextProgressText()
    {
        return (m_currentLevel+1) + "/" + m_maxLevel;
    }

    public float GetProgressRatio()
    {
        return ((float)m_currentLevel / m_maxLevel);
    }

    public float GetNextProgressRatio()
    {
        return ((float)(m_currentLevel +1) / m_maxLevel);
    }

    public virtual string GetOwnedText()
    {
        return "MAX";
    }

    public virtual string GetTextButton()
    {
        int currentLevel = m_player.Charac.GetUpgradeLevel(Type);
        int lockLevel = m_player.Charac.GetLockedUpgradeLevel(Type) + 1;
        List<UpgradeInfo> infos = m_player.Charac.GetUpgradesInfo(Type);

        if (currentLevel + 1 < infos.Count )
        {
            if (currentLevel + 1 < lockLevel)
                return PlanetTools.GetReadableInt(infos[currentLevel + 1].Cost);
            return "LOCKED";
        }
        return GetOwnedText();
    }

    public virtual void Buy(System.Action Callback, System.Action CallbackFail)
    {
        int currentLevel = m_player.Charac.GetUpgradeLevel(Type);
        List<UpgradeInfo> infos = m_player.Charac.GetUpgradesInfo(Type);
        int lockLevel = m_player.Charac.GetLockedUpgradeLevel(Type) + 1;

        // Gold is deducted before the level is raised, and the success callback runs only after
        // both.
        if (currentLevel+1 < lockLevel && m_player.Charac.CurrentGold >= infos[currentLevel + 1].Cost)
        {
            m_player.Charac.AddGold(-infos[currentLevel + 1].Cost);
            m_player.Charac.SetLevel(Type, currentLevel + 1);
            Callback();
        }
        else
        {
            CallbackFail();
            // The same failure sound plays whether gold or the lock blocked the purchase.
            FMODUnity.RuntimeManager.PlayOneShot("event:/SD/Shop/SFX_Shop_Item_NoMoney_01");
        }

        // Runs after either outcome so the frame matches the new level and gold.
        SetSelected(true);
    }

    public bool IsMaxLevel()
    {
        if(m_player == null)
        {
            // Reports not maxed before Initialise, which keeps ShopPanel.CheckAchievment from
            // firing early.
            return false;
        }

        int currentLevel = m_player.Charac.GetUpgradeLevel(Type);
        List<UpgradeInfo> infos = m_player.Charac.GetUpgradesInfo(Type);
        if (currentLevel + 1 < infos.Count)
        {
            return false;
        }
        return true;
    }
    public void SetSelected(bool b)
    {
        bool locked = false;
        int currentLevel = m_player.Charac.GetUpgradeLevel(Type);
        List<UpgradeInfo> infos = m_player.Charac.GetUpgradesInfo(Type);
        int lockLevel = m_player.Charac.GetLockedUpgradeLevel(Type) + 1;
        if (currentLevel + 1 < infos.Count)
        {
            if ((currentLevel == 0 && infos[0].LockLevelZero) || currentLevel+1 == lockLevel)
                locked = true;
            else
            locked = m_player.Charac.CurrentGold < infos[currentLevel + 1].Cost;
        }

        // At max level locked stays false, so a maxed item gets the default frame.
        Visual.sprite = locked ? LockedCadre: DefaultCadre;

        SelectedItem.SetActive(b);
    }
}
