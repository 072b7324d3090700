// Stand-in for iOS Native's GK_Leaderboard: a Game Center leaderboard and its loaded scores.
public class GK_Leaderboard
{
    public GK_LeaderboardInfo Info = new GK_LeaderboardInfo();
    public GK_ScoreCollection SocsialCollection = new GK_ScoreCollection();
    public GK_ScoreCollection GlobalCollection = new GK_ScoreCollection();
}
