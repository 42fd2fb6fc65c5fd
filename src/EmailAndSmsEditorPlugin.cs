/*
 * Stands in for the device plugin inside the Unity editor. SMS is faked by firing the sent event
 * at once, while email opens a mailto: link in the desktop mail client. The _isWaitingForRequest
 * flag links PresentEmailMessageDialog to OnApplicationFocus, which fires the email sent event
 * once when focus comes back. No cancelled, saved or failed event is ever raised here.
 */
using System;
using UnityEngine;

public class EmailAndSmsEditorPlugin : EmailAndSmsPluginBase, IEmailAndSmsPlugin, ILifecycleAware
{
	private const string MAILTO_URL = "mailto:?subject={0}&body={1}";
	
	/// <summary>
	/// Set when a mailto link is opened and cleared once the focus return has fired the sent event,
	/// so later focus changes do nothing.
	/// </summary>
	private bool _isWaitingForRequest;

	public void PresentTextMessageDialog(string message)
	{
		this.Log("Fake editor plugin is pretending that an SMS message was actually sent...");
		_textMessageSentEvent();
	}
	
	public void PresentEmailMessageDialog(string subject, string message)
	{
		_isWaitingForRequest = true;
		// EscapeUriString percent-encodes characters such as spaces, so a subject of "Hi there"
		// becomes subject=Hi%20there in the URL.
		var mailToUrl = String.Format (MAILTO_URL, Uri.EscapeUriString(subject), Uri.EscapeUriString(message));
		this.Log("url: " + mailToUrl);
		Application.OpenURL(mailToUrl);
	}

	/// <summary>
	/// Unity calls this with true when the app regains focus; while a mailto request is pending,
	/// the first such call reports the email as sent, whatever the user did in the mail client.
	/// </summary>
	public void OnApplicationFocus(bool focused)
	{
		if(focused && _isWaitingForRequest)
		{
			this.Log("Fake editor plugin is pretending that the email came back OK!!");
			_emailSentEvent();
			_isWaitingForRequest = false;
		}   
	}

	#region -=-=-=-=-=-=-=-=-=-=-=-=- EXPLICIT INTERFACE IMPLEMENTATION -=-=-=-=-=-=-=-=-=-=-=-=- 
	
	/// <summary>
	/// Explicit interface members forward to the public base methods.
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
