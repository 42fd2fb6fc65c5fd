/*
 * Implements IFacebookPlugin for Android by forwarding each call to the FacebookAndroid plugin or
 * the Prime31.Facebook instance, keeping no state of its own besides an init flag. The listener
 * methods attach to and detach from static FacebookManager events. A listener therefore stays
 * attached, whatever happens to this instance, until the same delegate is removed.
 */
using System;
using System.Collections.Generic;
using HTTPVerb = Prime31.HTTPVerb;

public class FacebookAndroidPluginImpl : IFacebookPlugin
{
	private const string APP_REQUESTS_DIALOG_TYPE = "apprequests";
	private const string APP_REQUEST_TITLE_KEY = "title";
	private const string APP_REQUEST_MESSAGE_KEY = "message";
	
	/// <summary>
	/// Only records that Init has been called; it is set after FacebookAndroid.init returns and
	/// never cleared.
	/// </summary>
	private bool isInitialized;
	
	public bool IsPluginInitialized()
	{
		return isInitialized;
	}
	
	public void Init()
	{
		FacebookAndroid.init(true);
		isInitialized = true;
	}
	
	public bool IsSessionValid()
	{
		return FacebookAndroid.isSessionValid();
	}

	public string GetAccessToken()
	{
		return FacebookAndroid.getAccessToken();
	}
	
	public void Login(string[] requestedPermissions)
	{
		FacebookAndroid.loginWithReadPermissions(requestedPermissions);
	}

	public void Logout()
	{
		FacebookAndroid.logout();
	}
	
	public void RefreshSystemCredentials()
	{}

	/// <summary>
	/// Adding the same delegate twice makes it fire twice, and removal must pass the same delegate
	/// that was added.
	/// </summary>
	public void ListenForLoginSucceededEvent(Action loginSucceeded)
	{
		FacebookManager.sessionOpenedEvent += loginSucceeded;
	}

	public void ListenForLoginFailedEvent(Action<string> loginFailed)
	{
		FacebookManager.loginFailedEvent += loginFailed;
	}

	public void ListenForDialogCompletedEvent(Action<string> dialogCompleted)
	{
		FacebookManager.dialogCompletedWithUrlEvent += dialogCompleted;
	}

	public void ListenForDialogFailedEvent(Action<string> dialogFailed)
	{
		FacebookManager.dialogFailedEvent += dialogFailed;
	}

	public void RemoveListenerForLoginSucceededEvent(Action loginSucceeded)
	{
		FacebookManager.sessionOpenedEvent -= loginSucceeded;
	}
	
	public void RemoveListenerForLoginFailedEvent(Action<string> loginFailedEvent)
	{
		FacebookManager.loginFailedEvent -= loginFailedEvent;
	}

	public void RemoveListenerForDialogCompletedEvent(Action<string> dialogCompleted)
	{
		FacebookManager.dialogCompletedWithUrlEvent -= dialogCompleted;
	}

	public void RemoveListenerForDialogFailedEvent(Action<string> dialogFailed)
	{
		FacebookManager.dialogFailedEvent -= dialogFailed;
	}

	/// <summary>
	/// The three overloads differ only in how many arguments they pass on to graphRequest.
	/// </summary>
	public void GraphRequest(string path, Action<string, object> completionHandler)
	{
		Prime31.Facebook.instance.graphRequest(path, completionHandler);
	}

	public void GraphRequest(string path, HTTPVerb verb, Action<string, object> completionHandler)
	{
		Prime31.Facebook.instance.graphRequest(path, verb, completionHandler);
	}

	public void GraphRequest(string path, HTTPVerb verb, Dictionary<string, object> parameters, Action<string, object> completionHandler)
	{
		Prime31.Facebook.instance.graphRequest(path, verb, parameters, completionHandler);
	}

	public void PostMessage(string message, Action<string, object> completionHandler)
	{
		Prime31.Facebook.instance.postMessage(message, completionHandler);
	}
	
	/// <summary>
	/// The apprequests dialog receives the message and title under the keys "message" and "title";
	/// the two constant keys differ, so neither Add collides.
	/// </summary>
	public void ShowAppRequestsDialog(string title, string message)
	{
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		
		parameters.Add(APP_REQUEST_MESSAGE_KEY, message);
		parameters.Add(APP_REQUEST_TITLE_KEY, title);
		
		FacebookAndroid.showDialog(APP_REQUESTS_DIALOG_TYPE, parameters);
	}
}
