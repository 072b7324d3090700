// Stands in for the device's local-notification service (Unity Mobile Notifications): keeps what is scheduled.
using System;
using System.Collections.Generic;

namespace Unity.Notifications.Android
{
    public struct AndroidNotification
    {
        public string Title;
        public string Text;
        public DateTime FireTime;

        public AndroidNotification(string title, string text, DateTime fireTime)
        {
            Title = title;
            Text = text;
            FireTime = fireTime;
        }
    }

    public static class AndroidNotificationCenter
    {
        public static readonly List<AndroidNotification> Scheduled = new List<AndroidNotification>();

        // The device's log tells what it schedules and cancels.
        public static int SendNotification(AndroidNotification notification, string channelId)
        {
            Scheduled.Add(notification);
            UnityEngine.Debug.Log("Notification scheduled for " + notification.FireTime.ToString("yyyy-MM-dd HH:mm") + ": " + notification.Text);
            // The id is the list's count, so ids start again from 1 after CancelAllNotifications;
            // the package returns an id of its own for each notification.
            return Scheduled.Count;
        }

        public static void CancelAllNotifications()
        {
            if (Scheduled.Count > 0)
            {
                UnityEngine.Debug.Log("Notifications cancelled: " + Scheduled.Count);
            }
            Scheduled.Clear();
        }
    }
}
