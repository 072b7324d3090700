/// <summary>
/// Five kinds of shop page, numbered 0 to 4 in order.
/// </summary>
public enum ShopPageType
{
    ATELIER,
    POWERUP,
    MYSTERYBOX,
    SKIN,
    EXPRESSION
}
