// Stand-in for Google Play Games' PlayGamesScore: a score reported to a leaderboard.
using System;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesScore : IScore
    {
        public PlayGamesScore(DateTime date, string leaderboardId, int rank, string playerId, long value)
        {
            this.date = date;
            leaderboardID = leaderboardId;
            this.rank = rank;
            userID = playerId;
            this.value = value;
        }

        public DateTime date { get; private set; }
        public string leaderboardID { get; private set; }
        public int rank { get; private set; }
        public string userID { get; private set; }
        public long value { get; private set; }

        public string formattedValue
        {
            get { return value.ToString(); }
        }
    }
}
