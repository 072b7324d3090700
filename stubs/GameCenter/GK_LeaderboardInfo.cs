// Stand-in for iOS Native's GK_LeaderboardInfo: which leaderboard it is.
public class GK_LeaderboardInfo
{
    public string Identifier;
}
