/*
 * Data for one scheduled local notification: fire time, reason tag, texts plus stacked variants,
 * and a badge count that defaults to 1. ToString prints the main fields.
 */
using System;

public class Notification {
	public const string REASON_KEY = "NOTIFICATION_REASON_KEY";

	public DateTime FireDate;
	public string Reason;
	public string Title;
	public string Message;
	public string StackedTitle;
	public string StackedMessage;
	public int BadgeNumber = 1;

	public Notification() {
	}

	public override string ToString() {
		return string.Format("fireDate = {0}, reason = {1}, title = {2}, message = {3}, badgeNumber = {4}", FireDate, Reason, Title, Message, BadgeNumber);
	}
}
