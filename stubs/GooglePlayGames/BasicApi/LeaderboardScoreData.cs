// Stand-in for Google Play Games' LeaderboardScoreData: a loaded page of a leaderboard.
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
    public class LeaderboardScoreData
    {
        public LeaderboardScoreData(string id, IScore[] scores)
        {
            Id = id;
            Scores = scores;
        }

        public string Id { get; private set; }
        public IScore[] Scores { get; private set; }
    }
}
