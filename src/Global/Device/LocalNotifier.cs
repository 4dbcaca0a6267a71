using System;
using UnityEngine.iOS;

namespace CIG
{
    /// <summary>
    /// The device's local notifications
    /// </summary>
    public class LocalNotifier : INotifier
    {
        public void RegisterForNotifications()
        {
            NotificationServices.RegisterForNotifications(NotificationType.Alert | NotificationType.Badge | NotificationType.Sound);
        }

        public void ScheduleNotification(NativeNotification notification)
        {
            NotificationServices.ScheduleLocalNotification(new LocalNotification
            {
                fireDate = DateTime.Now.AddSeconds(notification.Seconds),
                alertAction = notification.Title,
                alertBody = notification.Text,
                soundName = notification.Sound ? "default" : null,
                applicationIconBadgeNumber = notification.Badge
            });
        }

        public void CancelAllNotifications()
        {
            NotificationServices.CancelAllLocalNotifications();
        }
    }
}
