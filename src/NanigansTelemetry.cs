/*
 * Turns game events into tracking-pixel URLs and hands them to the hosting web page through a
 * JavaScript call. TryToUseSynergyEvent and PostPurchaseEvent build a parameter dictionary with
 * app id, type, name and user id and pass it to the private PostEvent. Events wait in _eventCache
 * until a user id is known. A coroutine checks every two seconds for the player's SynergyId, then
 * refreshes the ids in each queued event and sends them.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class NanigansTelemetry : ILoggable
{
	public static readonly string ATTR_TYPE_USER = "user";
	public static readonly string ATTR_TYPE_INSTALL = "install";
	public static readonly string ATTR_TYPE_PURCHASE = "purchase";
	public static readonly string ATTR_TYPE_VISIT = "visit";
	public static readonly string ATTR_NAME_TUTORIAL = "tutorial";
	public static readonly string ATTR_NAME_MAIN = "main";
	public static readonly string ATTR_NAME_DAU = "dau";
	public static readonly string ATTR_NAME_PURCHASE_QUANTITY = "qty";
	public static readonly string ATTR_NAME_PURCHASE_VALUE = "value";
	public static readonly string ATTR_NAME_PURCHASE_SKU = "sku";
	public static readonly string ATTR_NAME_PURCHASE_UNIQUE = "unique";
	public static readonly string ATTR_APP_ID = "app_id";
	public static readonly string ATTR_TYPE = "type";
	public static readonly string ATTR_NAME = "name";
	public static readonly string ATTR_USER_ID = "user_id";	
	private static readonly string NANIGANS_API_BASE_URL = "//api.nanigans.com/event.php?";

	[Inject]
	private CoroutineCreator _coroutineCreator;

	[Inject]
	private Domain _domain;

	private bool _visitEventPosted = false;
	private bool _waitingForRequiredParameters = false;

	private string _userId = string.Empty;
	private string _appId = "YOUR_NANIGANS_APP_ID";
	private List<Dictionary<string, string>> _eventCache = new List<Dictionary<string, string>>();
	private static readonly float _timeBetweenWaitsForRequiredInfo = 2.0f;

    public NanigansTelemetry()
    {
    }

	/// <summary>
	/// The first call on this instance also posts the daily-visit event, once. START_SESSION posts
	/// the install event. PLAY_SCENE posts the tutorial event only when param1Value is exactly
	/// "Tutorial Step Complete" and FTUEManager reports the last FTUE step finished. Other event
	/// types and the remaining parameters are ignored.
	/// </summary>
	public void TryToUseSynergyEvent(int eventType, SynergyTrackingEventKey param1Type = 0, string param1Value = "", 
										SynergyTrackingEventKey param2Type = 0, string param2Value = "", 
										SynergyTrackingEventKey param3Type = 0, string param3Value = "")
	{
		if (_visitEventPosted == false)
		{
			PostVisitEvent();
		}

		if (eventType == (int)SynergyLogEventType.START_SESSION)
		{
			PostInstallEvent();
		}
		else if (eventType == (int)SynergyLogEventType.PLAY_SCENE && param1Value == "Tutorial Step Complete" && FTUEManager.Instance.IsLastFTUEStepFinished())
		{
			PostTutorialCompleteEvent();
		}
	}

	public void PostEvent(string type, 
						  string name, 
						  Dictionary<string, string> parameters = null)
	{
		if (string.IsNullOrEmpty(type) || string.IsNullOrEmpty(name))
		{
			this.LogError("NanigansTelemetry.PostEvent failed: bad parameters!");
		}
		// The user id is whatever is known now, possibly empty; queued events get it overwritten
		// in PostEntireCache.
		Dictionary<string, string> coreParams = new Dictionary<string, string>();
		coreParams.Add(ATTR_APP_ID, _appId);
		coreParams.Add(ATTR_TYPE, type);
		coreParams.Add(ATTR_NAME, name);
		coreParams.Add(ATTR_USER_ID, _userId);
		if (parameters != null && parameters.Count > 0)
		{
			coreParams.Merge(parameters);
		}
		PostEvent(coreParams);
	}

	#region Predefined events
	private void PostVisitEvent()
	{
		PostEvent(ATTR_TYPE_VISIT, ATTR_NAME_DAU);
		_visitEventPosted = true;
	}

	private void PostInstallEvent()
	{
		PostEvent(ATTR_TYPE_INSTALL, ATTR_NAME_MAIN);
	}

	private void PostTutorialCompleteEvent()
	{
		PostEvent(ATTR_TYPE_USER, ATTR_NAME_TUTORIAL);
	}

	/// <summary>
	/// Quantity is always "1" and value is the store's price for productId in cents, as a string.
	/// With no unique id given, a fresh GUID is used, so each such call still carries a distinct
	/// unique value.
	/// </summary>
	public void PostPurchaseEvent(string productId, string unique = null)
	{
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add(ATTR_NAME_PURCHASE_QUANTITY, "1");
		parameters.Add(ATTR_NAME_PURCHASE_VALUE, _domain.Store.GetDollarValueInCents(productId).ToString());
		parameters.Add(ATTR_NAME_PURCHASE_SKU, productId);
		if (unique != null)
		{
			this.Log("Nanigans: PostPurchaseEvent: Normal transaction");
			parameters.Add(ATTR_NAME_PURCHASE_UNIQUE, unique);
		}
		else
		{
			this.Log("Nanigans: PostPurchaseEvent: Delayed transaction");
			parameters.Add(ATTR_NAME_PURCHASE_UNIQUE, System.Guid.NewGuid().ToString());
		}
		PostEvent(ATTR_TYPE_PURCHASE, ATTR_NAME_MAIN, parameters);
	}
	#endregion

	#region Helper functions
	/// <summary>
	/// Sends right away when both ids are present; otherwise it queues the dictionary and starts
	/// the polling coroutine unless one is already waiting. Because _userId starts empty and is
	/// filled only in WaitForRequiredParameters, the first events always go to the queue.
	/// </summary>
	private void PostEvent(Dictionary<string, string> parameters)
	{
		if (CanPostEvents())
		{
			string url = ConstuctUrl(parameters);
			ExecuteJSSide(url);	
		}
		else
		{
			_eventCache.Add(parameters);
			if (!_waitingForRequiredParameters)
			{
				_coroutineCreator.StartCoroutine(WaitForRequiredParameters());
			}
		}
	}

	/// <summary>
	/// Each pass waits two seconds, copies the player's SynergyId if it is set, and then either
	/// flushes the queue or starts a fresh pass. The flag stays true across passes, so PostEvent
	/// does not start a second chain.
	/// </summary>
	private IEnumerator WaitForRequiredParameters()
	{
		_waitingForRequiredParameters = true;
		yield return new UnityEngine.WaitForSeconds(_timeBetweenWaitsForRequiredInfo);
		
		if (string.IsNullOrEmpty(_domain.Player.SynergyId) == false)
		{
			_userId = _domain.Player.SynergyId;
		}

		if (CanPostEvents())
		{
			_waitingForRequiredParameters = false;
			PostEntireCache();
		}
		else
		{
			_coroutineCreator.StartCoroutine(WaitForRequiredParameters());
		}
	}

	/// <summary>
	/// Queued events hold the ids known when they were built, so both are overwritten before
	/// sending. CanPostEvents was just true, so PostEvent sends each one instead of adding to the
	/// list being iterated.
	/// </summary>
	private void PostEntireCache()
	{
		foreach(Dictionary<string, string> parameters in _eventCache)
		{
			parameters[ATTR_APP_ID] = _appId;
			parameters[ATTR_USER_ID] = _userId;
			PostEvent(parameters);
		}
		_eventCache.Clear();
	}
	
	private bool CanPostEvents()
	{
		return !string.IsNullOrEmpty(_userId) && !string.IsNullOrEmpty(_appId);
	}

	/// <summary>
	/// Puts '&amp;' before every pair but the first. For example, app_id=A, type=visit, name=dau
	/// and user_id=U give the base URL followed by
	/// app_id=A&amp;type=visit&amp;name=dau&amp;user_id=U.
	/// </summary>
	private string ConstuctUrl(Dictionary<string, string> parameters)
	{
		string url = NANIGANS_API_BASE_URL;
		foreach(KeyValuePair<string,string> entry in parameters)
		{
			if (url != NANIGANS_API_BASE_URL)
			{
				url += "&";
			}
			url = url + entry.Key + "=" + entry.Value;
		}
		return url;
	}

	/// <summary>
	/// Unity's Application.ExternalCall invokes the page's AddImgTagForNanigans JavaScript function
	/// with the URL as its argument.
	/// </summary>
	private void ExecuteJSSide(string url)
	{	
		UnityEngine.Application.ExternalCall("AddImgTagForNanigans", url);
		this.Log("NanigansTelemetry.ExecuteJSSide called: url = " + url);
	}
	#endregion
}
