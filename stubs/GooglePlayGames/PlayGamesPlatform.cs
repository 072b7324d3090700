// Stand-in for Google Play Games' PlayGamesPlatform: keeps in memory the scores and achievement progress
// reported by the local player and gives them back; no network.
using System;
using System.Collections.Generic;
using System.Linq;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        public const string LocalUserId = "local";
        private static PlayGamesPlatform s_instance;
        private readonly IUserProfile m_localUser = new PlayGamesUserProfile("Player", LocalUserId);

        public readonly List<PlayGamesScore> Scores = new List<PlayGamesScore>();
        public readonly Dictionary<string, double> Achievements = new Dictionary<string, double>();

        public static PlayGamesPlatform Instance
        {
            get { return s_instance ?? (s_instance = new PlayGamesPlatform()); }
        }

        // A player keeps one score a day on a board: the best one.
        public void ReportScore(long score, string board, Action<bool> callback)
        {
            PlayGamesScore today = Scores.Find(s => s.leaderboardID == board && s.userID == LocalUserId && s.date.Date == DateTime.UtcNow.Date);
            if (today == null || today.value < score)
            {
                Scores.Remove(today);
                Scores.Add(new PlayGamesScore(DateTime.UtcNow, board, 0, LocalUserId, score));
            }
            if (callback != null)
            {
                callback(true);
            }
        }

        // Progress never goes back, as on the service.
        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            double current;
            if (!Achievements.TryGetValue(achievementID, out current) || progress > current)
            {
                Achievements[achievementID] = progress;
                UnityEngine.Debug.Log("Achievement " + achievementID + ": " + progress + "%");
            }
            if (callback != null)
            {
                callback(true);
            }
        }

        // Top scores of today; the social collection holds the local player's only (no friends here).
        public void LoadScores(string leaderboardId, LeaderboardStart start, int rowCount, LeaderboardCollection collection,
            LeaderboardTimeSpan timeSpan, Action<LeaderboardScoreData> callback)
        {
            IScore[] scores = Scores
                .Where(s => s.leaderboardID == leaderboardId && s.date.Date == DateTime.UtcNow.Date
                    && (collection == LeaderboardCollection.Public || s.userID == LocalUserId))
                .OrderByDescending(s => s.value)
                .Take(rowCount)
                .Select((s, i) => (IScore)new PlayGamesScore(s.date, s.leaderboardID, i + 1, s.userID, s.value))
                .ToArray();
            callback(new LeaderboardScoreData(leaderboardId, scores));
        }

        public void LoadUsers(string[] userIds, Action<IUserProfile[]> callback)
        {
            callback(userIds.Contains(LocalUserId) ? new[] { m_localUser } : new IUserProfile[0]);
        }
    }
}
