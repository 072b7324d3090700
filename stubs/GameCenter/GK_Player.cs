// Stand-in for iOS Native's GK_Player: a Game Center player.
public class GK_Player
{
    public string DisplayName;
}
