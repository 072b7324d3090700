/// <summary>
/// Modes a level runs in: Normal, Tuto, DailyChallenge and Debug.
/// </summary>
public enum LevelState
{
    Normal,
    Tuto,
    DailyChallenge,
    Debug
}
