/*
 * Lazy singleton that forwards achievement progress to the Play Games platform and logs a warning
 * when a report fails.
 */
using GooglePlayGames;
using UnityEngine;

// Reports achievements to Play Games.
public class SocialManager
{
    private static SocialManager s_instance;

    public static SocialManager Instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = new SocialManager();
            }
            return s_instance;
        }
    }

    public void ReportAchievement(string achievementId, double progress)
    {
        // The outcome arrives only through this callback; ReportAchievement returns nothing either
        // way.
        PlayGamesPlatform.Instance.ReportProgress(achievementId, progress, success =>
        {
            if (!success)
            {
                Debug.LogWarning("Achievement not reported: " + achievementId);
            }
        });
    }
}
