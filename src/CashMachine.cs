/*
 * Gives a run a gain multiplier. LoadCharac resets it to 1. FirstJump, when the character has a
 * cash machine left, spends one, sets the multiplier from the character's current cash level and
 * attaches a visual to the player. DestroyVisual later removes that visual.
 */
using UnityEngine;

[System.Serializable]
public class CashMachine
{
    public GameObject VisualPrefab;

    [HideInInspector]
    public float Multiplicator = 1;

    private GameObject m_visual;

    public void LoadCharac(Player player, LevelState state)
    {
        Multiplicator = 1;
    }

    public bool FirstJump(Player player)
    {
        // With no cash machine left nothing is spent, and Multiplicator keeps the 1 set by
        // LoadCharac.
        if (player.Charac.CurrentCashMachin <= 0)
        {
            return false;
        }

        Multiplicator = player.Charac.GetCurrentCash();
        player.Charac.AddCashMachin(-1);
        m_visual = Object.Instantiate(VisualPrefab, player.VisualRoot);
        return true;
    }

    public void DestroyVisual()
    {
        Object.Destroy(m_visual);
    }
}
