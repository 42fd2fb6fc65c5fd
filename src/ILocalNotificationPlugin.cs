using System.Collections.Generic;

/// <summary>
/// The device's local notifications as NotificationManager uses them: notifications are queued
/// with a reason, and the reasons of those the player received come back on the next start.
/// </summary>
public interface ILocalNotificationPlugin
{
	void QueueNotification(Notification notification);
	void ClearAllNotifications();
	List<string> GetReceivedNotificationReasons();
}
