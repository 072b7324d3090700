/// <summary>
/// Kinds of kill reason: MOB, MOBMOVE, BIGMOB, LASER, ASTEROID and SPACE.
/// </summary>
public enum KillReason
{
    MOB,
    MOBMOVE,
    BIGMOB,
    LASER,
    ASTEROID,
    SPACE
}
