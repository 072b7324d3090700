/// <summary>
/// Says which of the two audio switches is meant: music or sounds.
/// </summary>
public enum AudioButtonType
{
    MUSIC,
    SOUNDS
}
