using UnityEngine;

/// <summary>
/// Something that can be scheduled via the NotificationManager
/// </summary>
public interface IHasNotification
{
    /// <summary>
    /// Get a collection of notifications that should be scheduled
    /// </summary>
    /// <remarks>
    /// Please be aware that you will also be used to unschedule those notifications.
    /// If this object returns nothing the algorithm assumes you don't want any notifications
    /// scheduled for this object at all.
    /// In other words, please make sure this method returns the entire collection of notifications
    /// that needs to be scheduled. It's a one-shot thing.
    /// </remarks>
    PlannedNotification[] GetNotifications();
}
