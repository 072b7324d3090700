/// <summary>
/// Kind of a LootboxContent entry; NONE, value 0, is its default.
/// </summary>
public enum Lootbox_lootType
{
    NONE,
    GOLD,
    FUEL,
    DRINK,
    SHIELD,
    CASH_MACHINE,
    EYE,
    SKIN
}
