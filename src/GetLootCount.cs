/*
 * Displays how many of one bonus kind a player holds, picked by UpgradeType from the player's
 * Charac counters.
 */
using UnityEngine;
using UnityEngine.UI;

public class GetLootCount : MonoBehaviour {

    public UpgradeButtonType UpgradeType;
    public Text CountLabel;
    public void LoadInfo(Player player)
    {
        int count = 0;
        // Upgrade types without a case leave the count at zero, so the label reads 0.
        switch (UpgradeType)
        {
            case UpgradeButtonType.BONUS_CASH: count = player.Charac.CurrentCashMachin; break;
            case UpgradeButtonType.BONUS_DRINK: count = player.Charac.CurrentEnergyDrink; break;
            case UpgradeButtonType.BONUS_REVIVE: count = player.Charac.CurrentRevive; break;
            case UpgradeButtonType.BONUS_SHIELD: count = player.Charac.CurrenShield; break;
            case UpgradeButtonType.BONUS_FUEL: count = player.Charac.CurrentFuelBonus; break;
        }
        CountLabel.text = count.ToString();
    }
}
