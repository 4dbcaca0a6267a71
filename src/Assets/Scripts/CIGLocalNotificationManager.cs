using UnityEngine;
using System;
using System.Collections.Generic;
using CIG;

/// <summary>
/// The CIGLocalNotificationManager is a singleton objects that handles all push notifications requests
/// </summary>
public sealed class CIGLocalNotificationManager : IXBERO.Core.SingletonMonobehaviour<CIGLocalNotificationManager>
{
	
	/// <summary>
	/// A list of things that have notifications
	/// </summary>
	private List<IHasNotification> _hasNotifications = new List<IHasNotification>();
	
	/// <summary>
	/// the list of notifications that are actually scheduled
	/// </summary>
	private List<PlannedNotification> _plannedNotifications = new List<PlannedNotification>();
	
	/// <summary>
	/// Registers something as having notificatiosn
	/// </summary>
	public void HasNotification(IHasNotification hasNotification)
	{
		// Duplicates are rejected so that one object's notifications are not collected and
		// scheduled twice by SetNotifications.
		if(!_hasNotifications.Contains(hasNotification))
		{
			_hasNotifications.Add(hasNotification);			
		}
		else
		{
			Debug.LogWarning("HasNotifications already contains this IHasNotification!");
		}
	}
	
	
	/// <summary>
	/// Unregister something as no longer recieving notifications
	/// </summary>
	public void NoLongerHasNotification(IHasNotification hasNoNotifiaction)
	{
		
		if(_hasNotifications.Contains(hasNoNotifiaction))
		{
			_hasNotifications.Remove(hasNoNotifiaction);			
		}	
		else
		{
			Debug.LogWarning("HasNotifications doesn't contain this IHasNotification!");
		}
	}
	
	/// <summary>
	/// Registers the app with Apple to display notifications
	/// </summary>
	public void RequestPermissions()
	{
		Notifier.RequestPermissions();
	}
	
	/// <summary>
	/// Sends commands to the notification center to figure out a schedule for notifications and schedules them
	/// </summary>
	public List<PlannedNotification> SetNotifications()
	{
		// Cancelling first makes each call replace the whole previous schedule. With notifications
		// disabled, this leaves nothing scheduled and returns an empty list.
		CancelAllNotifications();
		
		if(!CIGSettings.Instance.NotificationsEnabled)
			return new List<PlannedNotification>();
		
		List<PlannedNotification> validNotifications = new List<PlannedNotification>();
		
		foreach (IHasNotification hasNotification in _hasNotifications) {
			
			PlannedNotification[] notifications = hasNotification.GetNotifications();
			
			foreach (PlannedNotification notification in notifications) {
				
				if(notification.IsValid)
					validNotifications.Add(notification);
			}
		}
			
		if(CIGWebService.Instance.UseBadge)
		{
			// Sorting by delay makes each badge equal the number of notifications delivered so
			// far. For delays of 60, 30 and 90 seconds, the badges are 2, 1 and 3.
			validNotifications.Sort((a,b) => {return a.Seconds.CompareTo(b.Seconds); });
			
			for (int i = 0; i < validNotifications.Count; i++)
			{
				var validNotification = validNotifications[i];
				_plannedNotifications.Add(validNotification);
				var badgCount = i + 1;
				Notifier.ScheduleNotification(new NativeNotification(validNotification.Seconds, 
							"Village City: Island Sim 2", 
							validNotification.Description, 
							validNotification.Sound, 
							badgCount));
			}
		}
		else
		{
			foreach (var validNotification in validNotifications) {
				_plannedNotifications.Add(validNotification);	
				// A badge count of 0 is passed when badges are not used.
				Notifier.ScheduleNotification(new NativeNotification(validNotification.Seconds, 
			                                              "Village City: Island Sim 2", 
			                                              validNotification.Description, 
			                                              validNotification.Sound, 0));
			}
		}
		
		// This is the internal list, not a copy, and the next cancel or reschedule clears it.
		return _plannedNotifications;
	}
	
	/// <summary>
	/// Cancel all notifications
	/// </summary>
	public void CancelAllNotifications()
	{
		_plannedNotifications.Clear();	
		Notifier.CancelAllNotifications();
	}	
}
