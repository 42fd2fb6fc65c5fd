/*
 * Presents Android SMS and email composers through Unity's JNI bridge. Each present method builds
 * an Intent, wraps it in a system chooser and starts it from the current Unity activity, using
 * NewIntent, CreateIntentChooser and GetCurrentActivity as shared helpers. Every Java wrapper a
 * helper hands back is disposed by its caller in a using block. Enable and country rules come from
 * EmailAndSmsPluginBase, and this class adds a SIM-state check for SMS. Listener registration
 * through the interface is forwarded to the base class.
 */
using System;
using UnityEngine;

public class EmailAndSmsAndroidPlugin : EmailAndSmsPluginBase, IEmailAndSmsPlugin
{

	const string CONTEXT_CLASS_NAME = "android.content.Context";
	const string INTENT_CLASS_NAME = "android.content.Intent";

	/// <summary>
	/// 200 tags email and 201 tags SMS; both go to startActivityForResult through
	/// CreateIntentChooser, so the two values must differ to tell the requests apart.
	/// </summary>
	const int EMAIL_UNIQUE_REQUEST_ID = 200; // This just needs to be a unique number for our app.
	const int SMS_UNIQUE_REQUEST_ID = 201; // This just needs to be a unique number for our app.

	/// <summary>
	/// Reads the static UnityPlayer.currentActivity field. The class wrapper is disposed here, but
	/// the returned activity object belongs to the caller, which must dispose it.
	/// </summary>
	private AndroidJavaObject GetCurrentActivity()
	{
		using (AndroidJavaClass UnityPlayerClass = new AndroidJavaClass ("com.unity3d.player.UnityPlayer"))
		{
			return UnityPlayerClass.GetStatic<AndroidJavaObject> ("currentActivity");
		}
	}

	/// <summary>
	/// Reads the action string from the Intent static field with this name, so "ACTION_VIEW" yields
	/// Intent.ACTION_VIEW, and passes it to the Intent(String) constructor; the caller owns the
	/// result.
	/// </summary>
	private AndroidJavaObject NewIntent(String actionConstName)
	{
		using (AndroidJavaClass IntentClass = new AndroidJavaClass (INTENT_CLASS_NAME))
		{
			return new AndroidJavaObject (INTENT_CLASS_NAME, IntentClass.GetStatic<String> (actionConstName));
		}
	}

	/// <summary>
	/// Wraps intent in Intent.createChooser with title as the heading and starts it for result;
	/// this returns once the activity is started, not when the user finishes.
	/// </summary>
	private void CreateIntentChooser(AndroidJavaObject intent, String title, int requestId)
	{
		using (AndroidJavaObject currentActivity = GetCurrentActivity())
		{
			using (AndroidJavaClass IntentClass = new AndroidJavaClass (INTENT_CLASS_NAME))
			{
				using (AndroidJavaObject chooser = IntentClass.CallStatic<AndroidJavaObject>("createChooser", intent, title))
				{
					currentActivity.Call ("startActivityForResult", chooser, requestId);
				}
			}
		}
	}

	public override bool IsSimReady()
	{
		using (AndroidJavaObject currentActivity = GetCurrentActivity())
		{
			using (AndroidJavaClass ContextClass = new AndroidJavaClass (CONTEXT_CLASS_NAME))
			{
				using (AndroidJavaObject telephonyManager = currentActivity.Call<AndroidJavaObject> ("getSystemService", ContextClass.GetStatic<String> ("TELEPHONY_SERVICE")))
				{
					// SIM_STATE_READY is read as a static through the TelephonyManager instance;
					// any other SIM state gives false.
					return telephonyManager.Call<int> ("getSimState") == telephonyManager.GetStatic<int> ("SIM_STATE_READY");
				}
			}
		}
	}

	public override bool CanSendTextMessages()
	{
		// Short-circuits, so the JNI SIM query runs only when the base class allows SMS for the
		// configured country.
		return base.CanSendTextMessages() && IsSimReady();
	}

	public void PresentTextMessageDialog(string message)
	{
		try 
		{
			using(AndroidJavaObject intent = NewIntent("ACTION_VIEW"))
			{
				intent.Call<AndroidJavaObject>("setType", "vnd.android-dir/mms-sms");
				intent.Call<AndroidJavaObject>("putExtra", "sms_body", message);
				CreateIntentChooser(intent, "SMS...", SMS_UNIQUE_REQUEST_ID);
			}
		}
		catch(Exception e)
		{
			this.LogError(e.ToString());
		}
		// Runs after the try block whether or not it threw, so listeners get the sent event as
		// soon as the chooser is launched or an error is logged.
		_textMessageSentEvent();
	}

	public void PresentEmailMessageDialog(string subject, string message)
	{
		try 
		{
			using(AndroidJavaObject intent = NewIntent("ACTION_SEND"))
			{
				using(AndroidJavaClass IntentClass = new AndroidJavaClass (INTENT_CLASS_NAME))
				{
					using(AndroidJavaClass TextClass = new AndroidJavaClass ("android.text.Html"))
					{
						// Html.fromHtml parses message as HTML, so the body carries formatting
						// instead of raw tags.
						using(AndroidJavaObject textHtml = TextClass.CallStatic<AndroidJavaObject>("fromHtml", message)) 
						{
							// message/rfc822 limits the chooser to apps that handle mail.
							intent.Call<AndroidJavaObject> ("setType", "message/rfc822");
							intent.Call<AndroidJavaObject> ("putExtra", IntentClass.GetStatic<String>("EXTRA_SUBJECT"), subject);
							intent.Call<AndroidJavaObject> ("putExtra", IntentClass.GetStatic<String>("EXTRA_TEXT"), textHtml);
							CreateIntentChooser (intent, "EMAIL...", EMAIL_UNIQUE_REQUEST_ID);
						}
					}
				}
			}
		}
		catch(Exception e)
		{
			this.LogError(e.ToString());
		}
		_emailSentEvent();
	}

	#region -=-=-=-=-=-=-=-=-=-=-=-=- EXPLICIT INTERFACE IMPLEMENTATION -=-=-=-=-=-=-=-=-=-=-=-=- 
	
	/// <summary>
	/// Each explicit interface member just forwards to the public base method of the same name.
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
