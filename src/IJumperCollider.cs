/// <summary>
/// Something in a pattern the player touches: barrels, collectibles and lootboxes act in OnCollid.
/// </summary>
public interface IJumperCollider
{
    void OnCollid(Player player);
}
