/*
 * Satisfies IEmailAndSmsPlugin without doing anything: both present methods return at once and
 * this class never raises an event. Listener registration still flows through the explicit
 * interface members to EmailAndSmsPluginBase, so listeners are stored and can be removed, but
 * nothing here invokes them. Availability checks come unchanged from the base class.
 */
using System;
using UnityEngine;

public class EmailAndSmsNoOpPlugin : EmailAndSmsPluginBase, IEmailAndSmsPlugin
{	
	/// <summary>
	/// Raises no text-message event, so a caller waiting for sent, cancelled or failed gets no
	/// answer.
	/// </summary>
	public void PresentTextMessageDialog(string message)
	{
		//No-op
	}
	
	/// <summary>
	/// Like the SMS case, shows nothing and raises no email event.
	/// </summary>
	public void PresentEmailMessageDialog(string subject, string message)
	{
		//No-op
	}

	#region -=-=-=-=-=-=-=-=-=-=-=-=- EXPLICIT INTERFACE IMPLEMENTATION -=-=-=-=-=-=-=-=-=-=-=-=- 
	
	/// <summary>
	/// Each explicit member forwards to the base method of the same name.
	/// </summary>
	void IEmailAndSmsPlugin.RegisterTextMessageSentEventListener(Action listener)
	{
		base.RegisterTextMessageSentEventListener(listener);
	}
	
	void IEmailAndSmsPlugin.RegisterTextMessageCancelledEventListener(Action listener)
	{
		base.RegisterTextMessageCancelledEventListener(listener);
	}
	
	void IEmailAndSmsPlugin.RegisterTextMessageFailedEventListener(Action listener)
	{
		base.RegisterTextMessageFailedEventListener(listener);
	}
	
	void IEmailAndSmsPlugin.RegisterEmailSentEventListener(Action listener)
	{
		base.RegisterEmailSentEventListener(listener);
	}
	
	void IEmailAndSmsPlugin.RegisterEmailSavedEventListener(Action listener)
	{
		base.RegisterEmailSavedEventListener(listener);
	}
	
	void IEmailAndSmsPlugin.RegisterEmailCancelledEventListener(Action listener)
	{
		base.RegisterEmailCancelledEventListener(listener);
	}
	
	void IEmailAndSmsPlugin.RegisterEmailFailedEventListener(Action listener)
	{
		base.RegisterEmailFailedEventListener(listener);
	}
	
	void IEmailAndSmsPlugin.DeregisterTextMessageSentEventListener(Action listener)
	{
		base.DeregisterTextMessageSentEventListener(listener);
	}
	
	void IEmailAndSmsPlugin.DeregisterTextMessageCancelledEventListener(Action listener)
	{
		base.DeregisterTextMessageCancelledEventListener(listener);
	}
	
	void IEmailAndSmsPlugin.DeregisterTextMessageFailedEventListener(Action listener)
	{
		base.DeregisterTextMessageFailedEventListener(listener);
	}
	
	void IEmailAndSmsPlugin.DeregisterEmailSentEventListener(Action listener)
	{
		base.DeregisterEmailSentEventListener(listener);
	}
	
	void IEmailAndSmsPlugin.DeregisterEmailSavedEventListener(Action listener)
	{
		base.DeregisterEmailSavedEventListener(listener);
	}
	
	void IEmailAndSmsPlugin.DeregisterEmailCancelledEventListener(Action listener)
	{
		base.DeregisterEmailCancelledEventListener(listener);
	}
	
	void IEmailAndSmsPlugin.DeregisterEmailFailedEventListener(Action listener)
	{
		base.DeregisterEmailFailedEventListener(listener);
	}
	
	#endregion // -=-=-=-=-=-=-=-=-=-=-=-=- EXPLICIT INTERFACE IMPLEMENTATION -=-=-=-=-=-=-=-=-=-=-=-=- 

}
