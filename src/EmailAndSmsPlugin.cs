/*
 * Abstract MonoBehaviour base for a platform plugin that checks whether text messages and email
 * can be sent and opens their compose dialogs. It keeps seven Action delegates, one per outcome
 * (text sent, cancelled or failed; email sent, saved, cancelled or failed). Listeners join and
 * leave them through the virtual Register and Deregister methods. The fields are protected so
 * subclasses can invoke them.
 */
using System;
using UnityEngine;

public abstract class EmailAndSmsPlugin : MonoBehaviour
{
	public abstract bool CanSendTextMessages();
	public abstract bool CanSendEmail();
	public abstract void PresentTextMessageDialog(string message);
	public abstract void PresentEmailMessageDialog(string subject, string message);

	/// <summary>
	/// Each starts as an empty delegate, so invoking it with no listeners does nothing instead of
	/// throwing. Deregistering every listener still leaves the empty one in place.
	/// </summary>
	protected Action _textMessageSentEvent = delegate {};
	protected Action _textMessageCancelledEvent = delegate {};
	protected Action _textMessageFailedEvent = delegate {};
	protected Action _emailSentEvent = delegate {};
	protected Action _emailSavedEvent = delegate {};
	protected Action _emailCancelledEvent = delegate {};
	protected Action _emailFailedEvent = delegate {};

	/// <summary>
	/// Registering the same listener twice makes it run twice per event, and each Deregister
	/// removes one registration.
	/// </summary>
	public virtual void RegisterTextMessageSentEventListener(Action listener) 
	{
		_textMessageSentEvent += listener;
	}
	public virtual void RegisterTextMessageCancelledEventListener(Action listener) 
	{
		_textMessageCancelledEvent += listener;
	}
	public virtual void RegisterTextMessageFailedEventListener(Action listener) 
	{ 
		_textMessageFailedEvent += listener; 
	}
	public virtual void RegisterEmailSentEventListener(Action listener) 
	{
		_emailSentEvent += listener;
	}
	public virtual void RegisterEmailSavedEventListener(Action listener) 
	{
		_emailSavedEvent += listener;
	}
	public virtual void RegisterEmailCancelledEventListener(Action listener) 
	{
		_emailCancelledEvent += listener;
	}
	public virtual void RegisterEmailFailedEventListener(Action listener) 
	{
		_emailFailedEvent += listener;
	}

	public virtual void DeregisterTextMessageSentEventListener(Action listener) 
	{
		_textMessageSentEvent -= listener;
	}
	public virtual void DeregisterTextMessageCancelledEventListener(Action listener) 
	{
		_textMessageCancelledEvent -= listener;
	}
	public virtual void DeregisterTextMessageFailedEventListener(Action listener)
	{ 
		_textMessageFailedEvent -= listener; 
	}
	public virtual void DeregisterEmailSentEventListener(Action listener) 
	{
		_emailSentEvent -= listener;
	}
	public virtual void DeregisterEmailSavedEventListener(Action listener) 
	{
		_emailSavedEvent -= listener;
	}
	public virtual void DeregisterEmailCancelledEventListener(Action listener) 
	{
		_emailCancelledEvent -= listener;
	}
	public virtual void DeregisterEmailFailedEventListener(Action listener) 
	{
		_emailFailedEvent -= listener;
	}

}
