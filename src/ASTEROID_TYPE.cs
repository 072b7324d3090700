//Saved as ints by HyperJumpAsteroidSquare.ToSave, read back by HyperJumpAsteroidManager (0 = destroyed, 1 = normal, 2 = gold)
public enum ASTEROID_TYPE
{
    NORMAL = 1,
    GOLD = 2
}
