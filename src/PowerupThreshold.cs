//A power-up given once the player has finished `level` patterns
[System.Serializable]
public class PowerupThreshold
{
    public int level;
    public PowerUpType type;
}
