/*
 * Content entries are plain data. GetDefaultContent and GetRareDefaultContent return the first
 * non-rare or rare GOLD entry, or null if there is none. CollectContent applies an entry to the
 * player according to its Type.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

//Table of a lootbox: the weighted contents drawn for its cards
[System.Serializable]
public class LootboxLevel
{
    public List<LootboxContent> Content;
    public int ForcedItemCount;
    public int RandomITemCount;

    public LootboxContent GetDefaultContent()
    {
        return Content.Find(c => c.Type == Lootbox_lootType.GOLD && !c.RareItem);
    }

    public LootboxContent GetRareDefaultContent()
    {
        return Content.Find(c => c.Type == Lootbox_lootType.GOLD && c.RareItem);
    }

    public int GetValue(LootboxContent content)
    {
        // The cast truncates toward zero, so a Data of 2.9 gives 2.
        return (int)content.Data;
    }

    public void CollectContent(Player player, LootboxContent content)
    {
        int value = GetValue(content);
        switch (content.Type)
        {
            case Lootbox_lootType.GOLD: player.Charac.AddGold(value); break;
            case Lootbox_lootType.FUEL: player.Charac.AddFuelBonus(value); break;
            case Lootbox_lootType.DRINK: player.Charac.AddEnergyDrink(value); break;
            case Lootbox_lootType.SHIELD: player.Charac.AddShield(value); break;
            case Lootbox_lootType.CASH_MACHINE: player.Charac.AddCashMachin(value); break;
            // D3 pads to three digits, so 7 unlocks "LootSkin007".
            case Lootbox_lootType.SKIN: PurchaseSaver.UnlockSkin(string.Format("LootSkin{0:D3}", value)); break;
            // NONE matches no case, so it gives nothing.
            case Lootbox_lootType.EYE: ObscuredPrefs.SetBool(string.Format("Eyes_{0:D3}", value), true); break;
        }
    }
}
