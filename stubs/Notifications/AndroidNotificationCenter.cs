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

        public static int SendNotification(AndroidNotification notification, string channelId)
        {
            Scheduled.Add(notification);
            return Scheduled.Count;
        }

        public static void CancelAllNotifications()
        {
            Scheduled.Clear();
        }
    }
}
