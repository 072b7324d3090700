/// <summary>
/// States of a CollectibleFollower: still, thrown outward, or homing on the player.
/// </summary>
public enum CollectibleFollowerState
{
    Passive,
    Repulsed,
    Attracted
}
