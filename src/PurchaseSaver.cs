using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

//What the player owns: each bought product or unlocked skin is a true flag named after its product ID
public static class PurchaseSaver
{
    private const string GoldBoost = "com.pelnerix.cosmobot.goldmultiplier";
    private const string TurboLoot = "com.pelnerix.cosmobot.turbolootbox";

    public static bool HasAdCleaner() { return Owns(Purchaser.s_adCleaner); }
    public static bool HasGoldBoot() { return Owns(GoldBoost); }
    public static bool HasKrospack() { return Owns(Purchaser.s_KrosPack); }
    public static bool HasStarterPack() { return Owns(Purchaser.s_starterPack); }
    public static bool HasTurboLoot() { return Owns(TurboLoot); }

    //The default skin has no product: always owned
    public static bool HasSkin(string productId)
    {
        return string.IsNullOrEmpty(productId) || Owns(productId);
    }

    //A skin won in game (lootbox, calendar, gift): owned and shown as new
    public static void UnlockSkin(string productId)
    {
        Record(productId);
        LocalSaveData.instance.AddNewSkin(productId);
    }

    //Called by the store client for each completed or restored purchase; a pack gives its items
    public static void SavePurchase(string productId)
    {
        Record(productId);
        if (productId == Purchaser.s_starterPack)
        {
            Record(Purchaser.s_adCleaner);
            UnlockSkin(Purchaser.s_skinAstrobot);
            UnlockSkin(Purchaser.s_skinLicornobot);
        }
        else if (productId == Purchaser.s_KrosPack)
        {
            UnlockSkin(Purchaser.s_skinXelobot);
            UnlockSkin(Purchaser.s_skinIopBot);
            UnlockSkin(Purchaser.s_noxineBot);
        }
    }

    private static bool Owns(string productId)
    {
        return ObscuredPrefs.GetBool(productId, false);
    }

    private static void Record(string productId)
    {
        ObscuredPrefs.SetBool(productId, true);
        PlayerPrefs.Save();
    }
}
