// Stand-in for the Unity engine: UnityEngine.iOS's local notifications, as the device keeps them: it lists what is
// scheduled and forgets what is cancelled. The permissions asked for are kept as data.
using System;
using System.Collections.Generic;

namespace UnityEngine.iOS
{
    [Flags]
    public enum NotificationType
    {
        None = 0,
        Badge = 1,
        Sound = 2,
        Alert = 4
    }

    public sealed class LocalNotification
    {
        public DateTime fireDate;
        public string alertAction;
        public string alertBody;
        public string soundName;
        public int applicationIconBadgeNumber;
    }

    public static class NotificationServices
    {
        static readonly List<LocalNotification> scheduled = new List<LocalNotification>();

        public static NotificationType enabledNotificationTypes { get; private set; }

        public static LocalNotification[] scheduledLocalNotifications
        {
            get { return scheduled.ToArray(); }
        }

        public static void RegisterForNotifications(NotificationType notificationTypes)
        {
            enabledNotificationTypes = notificationTypes;
        }

        public static void ScheduleLocalNotification(LocalNotification notification)
        {
            scheduled.Add(notification);
        }

        public static void CancelAllLocalNotifications()
        {
            scheduled.Clear();
        }

        internal static void Reset()
        {
            scheduled.Clear();
            enabledNotificationTypes = NotificationType.None;
        }
    }
}
