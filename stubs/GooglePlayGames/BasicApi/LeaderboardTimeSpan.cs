// Stand-in for Google Play Games' LeaderboardTimeSpan: the period a leaderboard covers.
namespace GooglePlayGames.BasicApi
{
    public enum LeaderboardTimeSpan
    {
        /// <summary>
        /// The real enum also has Weekly and AllTime.
        /// </summary>
        Daily
    }
}
