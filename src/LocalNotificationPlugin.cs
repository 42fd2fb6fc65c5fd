/*
 * Abstract MonoBehaviour for queuing, clearing and reading local notifications; badgeNumber
 * defaults to 1 when omitted.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class LocalNotificationPlugin : MonoBehaviour
{
	public abstract void QueueNotification(DateTime fireDate, string reason, string alertBody, string alertAction, int badgeNumber = 1);
	public abstract void ClearAllNotifications();
	public abstract List<string> GetReceivedNotificationReasons();
}
