/*
 * Cancels every scheduled Android notification, then schedules up to two. A lootbox reminder goes
 * at the stored lootDaily time when it is still ahead and StoryProgression is at least 1. A daily
 * challenge reminder goes at the next UTC-7 midnight once BestWave is at least 2.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using Unity.Notifications.Android;

// Local notifications for what will be ready while the game is away.
public static class NotificationManager
{
    private const string ChannelId = "cosmobot";

    public static void CalculateAndPushNotifications()
    {
        // Cancelling first means repeated calls replace the reminders rather than stacking them.
        CancelNotifications();

        // With no saved time, the default is now, which is not in the future, so no lootbox
        // reminder is sent.
        DateTime nextLoot = DateTime.Parse(ObscuredPrefs.GetString("lootDaily", DateTime.Now.ToString()));
        if (nextLoot > DateTime.Now && ObscuredPrefs.GetInt("StoryProgression", 0) >= 1)
        {
            Push("NOTIF_LOOTBOX", nextLoot);
        }

        if (ObscuredPrefs.GetInt("BestWave", 0) >= 2)
        {
            DateTime utc7 = DailyChallengeManager.GetUTC7Date();
            // Example: at 21:30 in UTC-7 midnight is 2 h 30 away, so the reminder fires 2 h 30
            // from local now.
            Push("NOTIF_DAILY_CHALLENGE", DateTime.Now + (utc7.Date.AddDays(1) - utc7));
        }
    }

    public static void CancelNotifications()
    {
        AndroidNotificationCenter.CancelAllNotifications();
    }

    private static void Push(string key, DateTime fireTime)
    {
        string text = TranslationBase.Instance.GetTranslationFor(key);
        AndroidNotificationCenter.SendNotification(new AndroidNotification("Cosmobot", text, fireTime), ChannelId);
    }
}
