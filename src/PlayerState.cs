/// <summary>
/// Player states; Skin shows idle, flying or death sprites for them.
/// </summary>
public enum PlayerState
{
    OnStart,
    StartJump,
    Flying,
    Grappin,
    Turning,
    BumperWait,
    JustBump,
    OnShip,
    HyperJump,
    HyperJumpAthmosphere,
    MegaMeteor,
    Dead
}
