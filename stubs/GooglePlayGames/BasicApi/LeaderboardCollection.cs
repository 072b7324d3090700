// Stand-in for Google Play Games' LeaderboardCollection: everybody's scores or the player's circle's.
namespace GooglePlayGames.BasicApi
{
    public enum LeaderboardCollection
    {
        Public,
        Social
    }
}
