/// <summary>
/// Takes, in OnPowerUpCollid, the power-up that touched this object.
/// </summary>
public interface IPowerUpCllider
{
    void OnPowerUpCollid(BasePowerUP powerup);
}
