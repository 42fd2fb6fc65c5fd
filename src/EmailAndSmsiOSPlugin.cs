using System;
using UnityEngine;
using System.Runtime.InteropServices;

public class EmailAndSmsiOSPlugin : EmailAndSmsPluginBase, IEmailAndSmsPlugin
{
	#region -=-=-=-=-=-=-=-=-=-=-=-=- C INTERFACE (iOS) -=-=-=-=-=-=-=-=-=-=-=-=- 

#if UNITY_IPHONE && !UNITY_EDITOR
	[DllImport("__Internal")]
	private static extern bool DACanSendTextMessages();
	
	[DllImport("__Internal")]
	private static extern bool DACanSendEmail();

	[DllImport("__Internal")]
	private static extern void DAPresentTextMessageDialog(string message);
	
	[DllImport("__Internal")]
	private static extern void DAPresentEmailDialog(string subject, string message);
#else
	private bool DACanSendTextMessages()
	{
		return false;
	}

	private bool DACanSendEmail()
	{
		return false;
	}

	private void DAPresentTextMessageDialog(string message)
	{
	}

	private void DAPresentEmailDialog(string subject, string message)
	{
	}
#endif
	
	#endregion // -=-=-=-=-=-=-=-=-=-=-=-=- C INTERFACE (iOS) -=-=-=-=-=-=-=-=-=-=-=-=- 
	
	public override bool IsSimReady()
	{
		return DACanSendTextMessages();
	}

	public override bool CanSendTextMessages()
	{
		return base.CanSendTextMessages() && DACanSendTextMessages();
	}

	public override bool CanSendEmail()
	{
		return base.CanSendEmail() && DACanSendEmail();
	}

	public void PresentTextMessageDialog(string message)
	{
		DAPresentTextMessageDialog(message);
	}

	public void PresentEmailMessageDialog(string subject, string message)
	{
		DAPresentEmailDialog(subject, message);
	}

	public void SmsRequestSent(string result)
	{
		this.Log("SmsRequestSent " + result);
		_textMessageSentEvent();
	}

	public void SmsRequestCancelled(string result)
	{
		this.Log("SmsRequestCancelled " + result);
		_textMessageCancelledEvent();
	}

	public void SmsRequestFailed(string result)
	{
		this.Log("SmsRequestFailed " + result);
		_textMessageFailedEvent();
	}

	public void EmailRequestSent(string result)
	{
		this.Log("EmailRequestSent " + result);
		_emailSentEvent();
	}
	
	public void EmailRequestCancelled(string result)
	{
		this.Log("EmailRequestCancelled " + result);
		_emailCancelledEvent();
	}
	
	public void EmailRequestSaved(string result)
	{
		this.Log("EmailRequestSaved " + result);
		_emailSavedEvent();
	}

	public void EmailRequestFailed(string result)
	{
		this.Log("EmailRequestFailed " + result);
		_emailFailedEvent();
	}

	#region -=-=-=-=-=-=-=-=-=-=-=-=- EVENT REGISTRATION -=-=-=-=-=-=-=-=-=-=-=-=- 
	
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
	
	#endregion // -=-=-=-=-=-=-=-=-=-=-=-=- EVENT REGISTRATION -=-=-=-=-=-=-=-=-=-=-=-=- 

}
