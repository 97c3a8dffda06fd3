// Stand-in for Android.App.NotificationManager and Android.App.Notification (Mono.Android):
// posted notifications are kept by id (a repeated id replaces the earlier one, as on a device)
// and shown on the console.
using System;
using System.Collections.Generic;

namespace Android.App
{
    public class Notification
    {
        internal Notification(string contentTitle, string contentText, int number, int smallIcon, bool autoCancel)
        {
            ContentTitle = contentTitle;
            ContentText = contentText;
            Number = number;
            SmallIcon = smallIcon;
            AutoCancel = autoCancel;
        }

        public string ContentTitle { get; }
        public string ContentText { get; }
        public int Number { get; }
        public int SmallIcon { get; }
        public bool AutoCancel { get; }
    }

    public class NotificationManager
    {
        private readonly Dictionary<int, Notification> _notifications = new Dictionary<int, Notification>();

        internal NotificationManager()
        {
        }

        /// <summary>The notifications posted so far, by id.</summary>
        public IReadOnlyDictionary<int, Notification> Notifications
        {
            get { lock (_notifications) return new Dictionary<int, Notification>(_notifications); }
        }

        public void Notify(int id, Notification notification)
        {
            if (notification == null) throw new ArgumentNullException(nameof(notification));
            lock (_notifications) _notifications[id] = notification;
            Console.WriteLine($"[Notification {id}] {notification.ContentTitle}: {notification.ContentText}" +
                              (notification.Number > 0 ? $" ({notification.Number})" : ""));
        }
    }
}
