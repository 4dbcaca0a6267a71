/*
 * Contract for registering, scheduling and cancelling native device notifications.
 */
namespace CIG
{
    public interface INotifier
    {
        void RegisterForNotifications();
        void ScheduleNotification( NativeNotification notification );
        void CancelAllNotifications();
    }
}
