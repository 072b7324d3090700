/// <summary>
/// Kinds of bonus; NONE comes first and is the default value 0.
/// </summary>
public enum BonusType
{
    NONE,
    FUEL,
    POWERUP,
    LOOTBOX
}
