namespace CIG
{
    /// <summary>
    /// The game's way to the device's notifications
    /// </summary>
    public static class Notifier
    {
        private static readonly INotifier device = new LocalNotifier();

        public static void RequestPermissions()
        {
            device.RegisterForNotifications();
        }

        public static void ScheduleNotification(NativeNotification notification)
        {
            device.ScheduleNotification(notification);
        }

        public static void CancelAllNotifications()
        {
            device.CancelAllNotifications();
        }
    }
}
