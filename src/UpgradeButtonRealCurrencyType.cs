/// <summary>
/// Four kinds of real-currency upgrade button, numbered 0 to 3.
/// </summary>
public enum UpgradeButtonRealCurrencyType
{
    AD,
    GOLD_MULTIPLIER,
    MEGA_LOOTBOX,
    STARTER_PACK
}
