/// <summary>
/// Popup layouts; NORMAL, value 0, is what a new field holds.
/// </summary>
public enum PopupStyle
{
    NORMAL,
    AD,
    SINGLE_BUTTON
}
