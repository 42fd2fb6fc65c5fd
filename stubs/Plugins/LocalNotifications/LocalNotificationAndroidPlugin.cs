// Stand-in for the device's local notification plug-in: it holds (and logs) the notifications the
// game schedules (Scheduled) instead of handing them to the device; one whose fire time has passed
// counts as received.
using System;
using System.Collections.Generic;

public class LocalNotificationAndroidPlugin : LocalNotificationPlugin, ILocalNotificationPlugin
{
	private readonly List<Notification> _scheduled = new List<Notification>();

	/// <summary>
	/// The notifications scheduled and not cleared, in the order they were queued.
	/// </summary>
	public List<Notification> Scheduled
	{
		get { return new List<Notification>(_scheduled); }
	}

	public void QueueNotification(Notification notification)
	{
		UnityEngine.Debug.Log("LocalNotificationPlugin: holds " + notification.Reason + " at " + notification.FireDate.ToString("u") + ": " + notification.Message);
		_scheduled.Add(notification);
	}

	public override void QueueNotification(DateTime fireDate, string reason, string alertBody, string alertAction, int badgeNumber = 1)
	{
		QueueNotification(new Notification { FireDate = fireDate, Reason = reason, Title = alertAction, Message = alertBody, BadgeNumber = badgeNumber });
	}

	public override void ClearAllNotifications()
	{
		_scheduled.Clear();
	}

	public override List<string> GetReceivedNotificationReasons()
	{
		List<string> reasons = new List<string>();
		foreach (Notification notification in _scheduled)
		{
			if (notification.FireDate <= DateTime.Now)
			{
				reasons.Add(notification.Reason);
			}
		}
		return reasons;
	}
}
