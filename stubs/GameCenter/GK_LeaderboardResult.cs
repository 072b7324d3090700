// Stand-in for iOS Native's GK_LeaderboardResult: the answer to a leaderboard load.
public class GK_LeaderboardResult
{
    public bool IsSucceeded;
    public GK_Leaderboard Leaderboard;
    public ISN_Error Error;
}
