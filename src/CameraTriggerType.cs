/// <summary>
/// Three kinds of camera trigger: Fix, Target and Player.
/// </summary>
public enum CameraTriggerType
{
    Fix,
    Target,
    Player
}
