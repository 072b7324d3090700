/*
 * Stores the day's daily challenge score and stars under a day key taken from the UTC-7 date.
 * Initialize reloads them only when the stored key equals today's. Save writes the key, score and
 * stars through SaveManager, then reports the score to a Google Play Games leaderboard.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using GooglePlayGames;
using UnityEngine;

public class DailyChallengeManager
{
    private const string LeaderboardId = "YOUR_DAILY_LEADERBOARD_ID";

    public DailyChallengeData CurrentDailyChallengeData;

    // The daily challenge changes at midnight in UTC-7.
    public static DateTime GetUTC7Date()
    {
        // Example: at 05:00 UTC this gives 22:00 of the previous day, so the day key is still
        // yesterday's.
        return DateTime.UtcNow.AddHours(-7);
    }

    private static string GetDayKey()
    {
        // The date is compared as text, so keys only match for the same year, month and day.
        return GetUTC7Date().ToString("yyyyMMdd");
    }

    // Loads today's result; a new day starts blank.
    public void Initialize(Player player)
    {
        CurrentDailyChallengeData = new DailyChallengeData();
        // On a different day the fresh data keeps a score and star count of 0.
        if (ObscuredPrefs.GetString("DailyDay", string.Empty) == GetDayKey())
        {
            CurrentDailyChallengeData.Score = ObscuredPrefs.GetInt("DailyScore", 0);
            CurrentDailyChallengeData.StarCount = ObscuredPrefs.GetInt("DailyStars", 0);
        }
    }

    public void Save()
    {
        SaveManager.SetString("DailyDay", GetDayKey());
        SaveManager.SetInt("DailyScore", CurrentDailyChallengeData.Score);
        SaveManager.SetInt("DailyStars", CurrentDailyChallengeData.StarCount);

        // The report runs asynchronously. A failure only logs a warning, and the local save above
        // is already written.
        PlayGamesPlatform.Instance.ReportScore(CurrentDailyChallengeData.Score, LeaderboardId, success =>
        {
            if (!success)
            {
                Debug.LogWarning("Daily score not reported");
            }
        });
    }
}
