// Stand-in for Google Play Games' LeaderboardStart: where a page of scores starts.
namespace GooglePlayGames.BasicApi
{
    public enum LeaderboardStart
    {
        /// <summary>
        /// The real enum also has PlayerCentered.
        /// </summary>
        TopScores
    }
}
