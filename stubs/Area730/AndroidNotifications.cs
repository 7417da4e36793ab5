// Stand-in for Area730's Android local notifications (Area730.Notifications.AndroidNotifications,
// NotificationBuilder): nothing reaches the device. Scheduled notifications wait in
// AndroidNotifications.Scheduled until cancelled by id; cancelled ids and clearAll calls are
// recorded too, for a test to read. PlayerLoop.Reset clears it all.
using System.Collections.Generic;
using UnityEngine;

namespace Area730.Notifications
{
    // A notification as NotificationBuilder.build() makes it.
    public sealed class Notification
    {
        public int Id { get; internal set; }
        public string Title { get; internal set; }
        public string Body { get; internal set; }
        public string Ticker { get; internal set; }
        public int Defaults { get; internal set; }
        public bool AlertOnlyOnce { get; internal set; }
        public long DelayMilliseconds { get; internal set; }
        public bool Repeating { get; internal set; }
        public bool AutoCancel { get; internal set; }
        public string SmallIcon { get; internal set; }
        public string LargeIcon { get; internal set; }
    }

    public sealed class NotificationBuilder
    {
        private readonly Notification m_Notification = new Notification();

        public NotificationBuilder(int id, string title, string body)
        {
            m_Notification.Id = id;
            m_Notification.Title = title;
            m_Notification.Body = body;
        }

        public NotificationBuilder setTicker(string ticker)
        {
            m_Notification.Ticker = ticker;
            return this;
        }

        public NotificationBuilder setDefaults(int defaults)
        {
            m_Notification.Defaults = defaults;
            return this;
        }

        public NotificationBuilder setAlertOnlyOnce(bool alertOnlyOnce)
        {
            m_Notification.AlertOnlyOnce = alertOnlyOnce;
            return this;
        }

        // The delay is in milliseconds.
        public NotificationBuilder setDelay(long delay)
        {
            m_Notification.DelayMilliseconds = delay;
            return this;
        }

        public NotificationBuilder setRepeating(bool repeating)
        {
            m_Notification.Repeating = repeating;
            return this;
        }

        public NotificationBuilder setAutoCancel(bool autoCancel)
        {
            m_Notification.AutoCancel = autoCancel;
            return this;
        }

        public NotificationBuilder setSmallIcon(string icon)
        {
            m_Notification.SmallIcon = icon;
            return this;
        }

        public NotificationBuilder setLargeIcon(string icon)
        {
            m_Notification.LargeIcon = icon;
            return this;
        }

        public Notification build()
        {
            return m_Notification;
        }
    }

    public static class AndroidNotifications
    {
        static AndroidNotifications()
        {
            PlayerLoop.Cleared += Clear;
        }

        // Recorded calls.
        public static readonly List<Notification> Scheduled = new List<Notification>();
        public static readonly List<int> CancelledIds = new List<int>();
        public static int ClearAllCount { get; private set; }

        public static void scheduleNotification(Notification notification)
        {
            Scheduled.Add(notification);
        }

        public static void cancelNotification(int id)
        {
            CancelledIds.Add(id);
            Scheduled.RemoveAll(n => n.Id == id);
        }

        // Clears the notifications shown in the tray; none is ever shown here.
        public static void clearAll()
        {
            ClearAllCount++;
        }

        private static void Clear()
        {
            Scheduled.Clear();
            CancelledIds.Clear();
            ClearAllCount = 0;
        }
    }
}
