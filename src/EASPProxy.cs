/*
 * Bridges the game to the EASP client library through one hidden, persistent component that
 * creates itself on first use, forwards pause and resume, and runs a startup chain of SDK events:
 * server URLs, then sell ID, then an anonymous user ID, which marks Synergy as available. Store
 * calls return a request ID that is stored in a callback table and answered when HandleSPEvent
 * gets the matching event, so PurchaseItem can chain an availability check, a catalog fetch and a
 * native purchase. Receipts read from the store go to a monitoring callback or into a static queue
 * kept in local prefs, which Update sends to the game server one at a time on a retry interval.
 * Telemetry helpers split events into optional ones, gated by a stored opt-in flag, and required
 * ones that are always logged while an instance exists.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Protos;
using UnityEngine;
using ProtoBuf;
using ProtoBuf.Meta;

/// <summary>
/// Both base types are used here: the EASP.Client base supplies Init, Update, OnDestroy, push,
/// tracking and handler, and the EASPClient interface is satisfied by the explicit GetSynergyID and
/// GetEADeviceID members.
/// </summary>
public class EASPProxy : global::EASP.Client , global::EASPClient
{
	/// <summary>
	/// LocalPrefs key under which the unsubmitted receipt queue is stored as a base64 string; it is
	/// deleted once the queue empties.
	/// </summary>
	private const string UNSUBMITTED_RECEIPTS_KEY = "ReceiptQueue";
	/// <summary>
	/// LocalPrefs key for the optional-telemetry opt-in flag read by Setup_Telemetry and written by
	/// SetOptionalTelemetryEnabled.
	/// </summary>
	private const string TELEMETRY_ENABLED_KEY = "TelemetryEnabled";

	/// <summary>
	/// Telemetry event for indicating player going through process of reading a Privacy Policy.
	/// </summary>
	public const string PARAM_PRIVACY_STEP = "StepNum";

	/// <summary>
	/// Telemetry event value indicating viewing screen for the part of the process of reading a Privacy Policy.
	/// </summary>
	public const int VALUE_RESHOW_PRIVACY = 1;

	/// <summary>
	/// Telemetry event value indicating user accepting Privacy Policy.
	/// </summary>
	public const int VALUE_AGREE_PRIVACY = 10;

	/// <summary>
	/// Telemetry event value indicating user declining Privacy Policy.
	/// </summary>
	public const int VALUE_DECLINE_PRIVACY = 11;

	/// <summary>
	/// Telemetry event value indicating user processing the Privacy Policy happened in game.
	/// </summary>
	public const string VALUE_LOCATION_PRIVACY_GAME_LOCATION = "GameMenu";

	/// <summary>
	/// Telemetry event value indicating user viewing the Privacy Policy happened on the welcome screen.
	/// </summary>
	public const string VALUE_LOCATION_PRIVACY_WELCOME_LOCATION = "Welcome";

	/// <summary>
	/// One pending store request, stored in _callbacks under its requestID until NotifyCallback
	/// invokes it.
	/// </summary>
	public class EASPCallbackInfo
	{
		public int requestID;
		public EaspFunctionCallback callback;
		public object userData;
	}

	public enum EaspCallResult
	{
		/// <summary>
		/// Never set by NotifyCallback, which passes SUCCESS to every handler; handlers must look
		/// at responseData to spot an error.
		/// </summary>
		FAILURE = 0,
		SUCCESS = 1,
	}

	public delegate void EaspFunctionCallback(EaspCallResult result, int requestID, object userData, object responseData);

	public enum EaspPurchaseItemResult
	{
		/// <summary>
		/// Negative values are failures mapped from the native error codes in
		/// PurchaseItem_OnNativePurchase; FAILURE_NOSTORE and FAILURE_NOMTX come from the
		/// availability and catalog steps instead.
		/// </summary>
		FAILURE_PAYMENT_NOT_ALLOWED = -8,
		FAILURE_PAYMENT_INVALID = -7,
		FAILURE_PAYMENT_CANCELLED = -6,
		FAILURE_INVALID_CLIENT = -5,
		FAILURE_NOMTX = -4,
		FAILURE_NOSTORE = -3,
		FAILURE_PURCHASE_CANCELLED = -2,
		FAILURE_UNKNOWN = -1,
		UNDEFINED = 0,
		SUCCESS = 1,
	}

	/// <summary>
	/// requestID is 0 when the result comes from receipt monitoring rather than from the registered
	/// purchase request.
	/// </summary>
	public delegate void EaspPurchaseItemCallback(int requestID, EaspPurchaseItemResult result, string receipt = "", string signature = "");

	public delegate void EaspPurchaseReceiptMonitoringCallback(string receipt, string signature = "");

	public delegate void easpSynergyAvailCallback(bool avail);
	public delegate void easpSynergyIDReadyCallback();

	// PUBLIC METHODS *****************************************************************

	string global::EASPClient.GetSynergyID()
	{
		// Yields "0" until GetAnonEAMobileIdDone has stored the anonymous user ID.
		return Convert.ToString(_uID);
	}

	public static EASPProxy Instance()
	{
		// The cast to UnityEngine.Object uses Unity's overloaded null check, so an instance whose
		// GameObject was destroyed also counts as missing and is rebuilt.
		if (null == (UnityEngine.Object)_EASPInstance)
		{
			_EASPHostGO = new GameObject("__EASP__");
			_EASPInstance = _EASPHostGO.AddComponent<EASPProxy>();
			// Keeps the host alive across scene loads, so callbacks and the receipt queue outlive
			// scene changes.
			GameObject.DontDestroyOnLoad(_EASPHostGO);
		}

		return _EASPInstance;
	}

	public static bool IsSetup()
	{
		return EASPProxy._readyForUpdates;
	}

	void OnApplicationPause(bool paused)
	{
		// Pause and resume are forwarded only after Setup has succeeded; before that the SDK is
		// not started.
		if (IsSetup() == true)
		{
			if (paused == true)
			{
				Debug.Log("Calling EASP OnLifeCyclePause()");
				EASP.ServiceRepository.OnLifeCyclePause();
			}
			else
			{
				Debug.Log("Calling EASP OnLifeCycleResume()");
				EASP.ServiceRepository.OnLifeCycleResume();
			}
		}
	}

	public static bool Setup(easpSynergyIDReadyCallback onSynergyUserIDReadyCallback = null)
	{
		// Repeat calls return early, so only the first caller's user-ID-ready callback is kept.
		if (IsSetup() == true)
			return true;

		EASPProxy._onSynergyUserIDReadyCallback = onSynergyUserIDReadyCallback;

		// first get an instance of the proxy, which sets up the basics
		EASPProxy.Instance();

		// _readyForUpdates gates Update; if creating the host or component failed, Update does
		// nothing and IsSetup stays false.
		if (null != (UnityEngine.Object)_EASPHostGO && null != (UnityEngine.Object)_EASPInstance)
			_readyForUpdates = true;
		else
			_readyForUpdates = false;

		if (_EASPInstance)
		{
			// Loads the stored telemetry opt-in before any event can be sent through
			// SendGameTelemetryEvent.
			Setup_Telemetry();
		}

		return IsSetup();
	}

	public void OnApplicationQuit()
	{
		if (null != (UnityEngine.Object)_EASPHostGO)
		{
			// Nulling the static references lets a later Instance call build a fresh host instead
			// of returning the destroyed one.
			UnityEngine.Object.Destroy(_EASPHostGO);
			_EASPHostGO = null;
			_EASPInstance = null;
			EASPProxy._downloads = null;
		}
	}

	public override void OnDestroy()
	{
		if(_mtx != null)
		{
			// Drops the MTX wrapper so no store work continues after destruction; a new one is
			// only made on the next ServersURLsReceived event.
			_mtx.Destroy();
			_mtx = null;
		}
		// Clears the receipt monitoring callback so CheckForPurchaseReceipt stops forwarding
		// receipts.
		MonitorForPurchaseReceipts(null);
		base.OnDestroy();
	}

	public override void Update()
	{
		if (_readyForUpdates == false)
			return;

		// Core SDK work is throttled to _updateInterval seconds of Time.time; with an interval of
		// 0.1 and frames 0.016 s apart, base.Update runs about every seventh frame.
		float now = Time.time;
		float elapsedSinceLastCoreUpdate = now - s_lastCoreUpdateTime_sec;
		if(elapsedSinceLastCoreUpdate >= _updateInterval)
		{
			s_lastCoreUpdateTime_sec = now;
			// Receipts are polled before base.Update, inside the same throttle, so polling costs
			// at most one native call per interval.
			CheckForPurchaseReceipt();
			base.Update();
		}

		// Runs every frame outside the throttle because it applies its own retry interval.
		Update_SubmitQueuedReceipt();		// submit loose receipts periodically
	}

	public string GetSellID()
	{
		return Convert.ToString(_sellID);
	}

	public override bool HandleSPEvent(EASP.EventID eventID, EASP.RequestID requestID, object eventData)
	{
		Debug.Log("HandleSPEvent(" + eventID + ", " + requestID + ", ...)");

		// if this is true we won't call our callbacks from here
		bool skipCallbacks = false;

		// Each case updates the proxy's fields before the shared NotifyCallback below, so a
		// registered handler already sees new values such as _products or _storeAvailable.
		switch (eventID)
		{
			case EASP.EventID.ServersURLsReceived:
			{
				Debug.Log("SERVER URLS!!");
				// The MTX wrapper is created only once server URLs arrive; until then _mtx is null
				// and PurchaseItem returns false.
				_mtx = new EASP.MTX(handler);
				_mtx.SetStoreType(EASP.MTX.StoreType.STORE_ANDROID);

				string languageCode = GetOSLanguageCode();
				push.SetLanguageCode(languageCode);
				Debug.Log("Setting PN lang to [" + languageCode + "]");

				// Starts the ID chain: the sell ID reply triggers the anonymous ID request, whose
				// reply marks Synergy as available.
				EASP.ServiceRepository.GetAppSellID(handler);

				break;
			}
			case EASP.EventID.GetAppSellIdDone:
			{
				_sellID = (int)(eventData as EASP.IntegerData);
				Debug.Log("App Sell ID: " + _sellID);
				EASP.ServiceRepository.GetAnonEAMobileUId(false, handler);
				break;
			}
			case EASP.EventID.GetAppSellIdError:
			{
				Debug.Log("FAILED to get App Sell ID!");
				break;
			}
			case EASP.EventID.GetAnonEAMobileIdDone:
			{
				_uID = (int)(eventData as EASP.IntegerData);
				_uIDIsAnonymous = true;
				// The ready callback runs before availability listeners are told, and on each
				// GetAnonEAMobileIdDone event.
				if (_onSynergyUserIDReadyCallback != null)
					_onSynergyUserIDReadyCallback();

				SetSynergyAvail(true);
				Debug.Log("EAUID: " + _uID + " (anonymous)");
				break;
			}
			case EASP.EventID.GetAnonEAMobileIdError:
			{
				Debug.Log("FAILED to get anonymous EAUID!");
				break;
			}
			case EASP.EventID.StoreAvailabilityCheckError:
			{
				Debug.Log("STORE ERROR!");
				// this call came from the user so we don't want to call back
				skipCallbacks = true;
				break;
			}
			case EASP.EventID.StoreAvailabilityCheckDone:
			{
				_storeAvailable = (bool)(eventData as EASP.BoolData);

				if (_storeAvailable == true)
				{
					Debug.Log("STORE AVAILABLE!");
					// The item request started here has no registered handler; its reply only
					// fills _products through GetAvailableItemsDone.
					_mtx.GetAllItems(true);
					_waitingForItems = true;
				}
				else
				{
					Debug.Log("STORE UNAVAILABLE!");
				}
				// this call came from the user so we don't want to call back
				skipCallbacks = true;
				break;
			}
			case EASP.EventID.GetAvailableItemsDone:
			{
				// The as-cast leaves _products null if the payload is not a Product array, which
				// PurchaseItem_OnGetStoreMTXCatalog treats like an empty catalog.
				_products = eventData as EASP.MTX.Product[];
				_productIndex = 0;
				_waitingForItems = false;
				// this call came from the user so we don't want to call back
				skipCallbacks = true;
				break;
			}
			case EASP.EventID.GetAvailableItemsError:
			{
				EASP.ErrorData e = eventData as EASP.ErrorData;
				Debug.Log("ERROR: Retrieving available items failed, error " + e.Code + " (" + e.Description + ")");

				_waitingForItems = false;
				// this call came from the user so we don't want to call back
				skipCallbacks = true;
				break;
			}
			case EASP.EventID.PurchaseItemBegin:
			{
				Debug.Log("Purchase started...");
				// Returns before NotifyCallback so the handler registered for this purchase stays
				// in _callbacks for the later Done or Error event.
				return true;
			}
			case EASP.EventID.PurchaseItemDone:
			{
				break;
			}
			case EASP.EventID.PurchaseItemError:
			{
				EASP.ErrorData e = eventData as EASP.ErrorData;
				Debug.Log("Purchase Error: " + e.Code);
				break;
			}
			case EASP.EventID.RegisterTokenDone:
			{
				// A completed token registration is logged as acceptance of push notifications,
				// and only if optional telemetry is enabled.
				SendGameTelemetryEvent(EASP.Tracking.EventType.EVT_ACCEPT_PUSH_NOTE,
					EASP.Tracking.EventKeyType.EVT_KEYTYPE_ENUMERATION, "yes",
					EASP.Tracking.EventKeyType.EVT_KEYTYPE_NONE, string.Empty,
					EASP.Tracking.EventKeyType.EVT_KEYTYPE_NONE, string.Empty);

				break;
			}

			default:
				break;
		}
		// Runs for every event except PurchaseItemBegin; if no handler is registered for this
		// request ID, nothing happens.
		NotifyCallback((int)requestID, EASPProxy.EaspCallResult.SUCCESS, eventData);
		// The returned flag goes back to the base class, which decides what to do with it.
		return skipCallbacks;
	}

	public static bool IsSynergyAvail()
	{
		return _synergyAvail;
	}

	public static void AddSynergyAvailNotification(EASPProxy.easpSynergyAvailCallback callback)
	{
		// The list is static, so listeners stay registered across instances until removed
		// explicitly.
		_onSynergyAvail.Add(callback);
	}

	public static void RemoveSynergyAvailNotification(EASPProxy.easpSynergyAvailCallback callback)
	{
		_onSynergyAvail.Remove(callback);
	}

	public static void SetSynergyAvail(bool avail)
	{
		_synergyAvail = avail;
		// A listener must not add or remove listeners from inside its callback, because changing
		// the list during foreach throws InvalidOperationException.
		foreach (EASPProxy.easpSynergyAvailCallback callback in _onSynergyAvail)
			callback(avail);
	}

	// PRIVATE METHODS *****************************************************************

	/// <summary>
	/// Register the request ID with our EASP callback function.
	/// </summary>
	/// <returns>Returns TRUE when the request ID is valid and false otherwise.</returns>
	/// <param name="requestID">Unique callback request ID.</param>
	/// <param name="callback">Function to invoke after servicing the request.</param>
	/// <param name="userData">Extra data to pass to the callback function.</param>
	private bool RegisterForCallback(int requestID, EaspFunctionCallback callback, object userData = null)
	{
		// A request ID of 0 is what the MTX calls return on failure, so it is never registered.
		if (requestID == 0) return false;

		EASPProxy.EASPCallbackInfo cbInfo = new EASPProxy.EASPCallbackInfo();
		cbInfo.requestID = requestID;
		cbInfo.callback = callback;
		cbInfo.userData = userData;
		// Dictionary.Add throws if the same request ID is still pending, so each ID must be
		// answered before it is reused.
		_callbacks.Add(requestID, cbInfo);

		return true;
	}

	private void NotifyCallback(int requestID, EaspCallResult result, object responseData)
	{
		// Unknown request IDs are ignored, so SDK events nobody asked for pass through harmlessly.
		if (_callbacks.ContainsKey(requestID))
		{
			EASPProxy.EASPCallbackInfo cbInfo = _callbacks[requestID];
			if (cbInfo != null && cbInfo.callback != null)
			{
				// The result argument is not forwarded; SUCCESS is always passed, and failures
				// reach the handler only as an ErrorData in responseData.
				cbInfo.callback(EaspCallResult.SUCCESS, cbInfo.requestID, cbInfo.userData, responseData);
				// Removed after the call, so a handler that registers a new request under a
				// different ID does not clash with this entry.
				_callbacks.Remove(requestID);
			}
		}
	}

	/// <summary>
	/// Start or stop monitoring for store receipts.
	/// </summary>
	public void MonitorForPurchaseReceipts(EaspPurchaseReceiptMonitoringCallback callback)
	{
		// A null callback means stop monitoring.
		bool isMonitoring = (null != callback);
		Debug.Log((isMonitoring ? "Start" : "Stop") + " monitoring for store receipts (In or out of game store UX)");
		_receiptMonitoringCallback = callback;

		// Starting to monitor reloads the stored receipt queue and, if any was found, schedules an
		// immediate submission; the debug suspend flag skips this reload.
		if (isMonitoring && !devSuspendPurchaseProcessing)
			RestoreReceiptQueue();
	}

	private void CheckForPurchaseReceipt()
	{
		if ((_mtx == null) || (_receiptMonitoringCallback == null))
			return;

		// An empty string means no new receipt is waiting.
		string productJsonRecord = _mtx.GetPurchaseReceipt();
		if (productJsonRecord.Length == 0) return;

		// the structure of productJsonRecord is 'receipt json' + ' signature:' + 'signed/encrypted receipt (base64)'
		string[] listLicensedContent = productJsonRecord.Split(new string[] { " signature:" }, StringSplitOptions.RemoveEmptyEntries);
		if (listLicensedContent.Length != 2)
		{
			Debug.Log("Invalid Android GetPurchaseReceipt return value. [" + productJsonRecord + "]");
			return;
		}

		string json = listLicensedContent[0];
		string signature = listLicensedContent[1];

		if ((null != json) && (json.Length > 0) &&
			(null != signature) && (signature.Length > 0))
		{
			NotifyProperCallback(json, signature);
		}
	}

	public static string PrepReceiptForGameServer(string receipt)
	{
		// Identity transform; every receipt passed to a callback goes through here, so any
		// server-specific change belongs in this one place.
		return receipt;
	}

	private void NotifyProperCallback(string receipt, string signature = "")
	{
		if (_receiptMonitoringCallback != null)
		{
			string serverReceipt = PrepReceiptForGameServer(receipt);
			_receiptMonitoringCallback(serverReceipt, signature);
		}
		else
		{
		}

		// When the in-game store has a purchase pending, the same receipt also completes the
		// waiting PurchaseItem callback with SUCCESS and request ID 0.
		if (StoreTabsScreenGS.IsStorePurchaseInProgress())
		{
			FireAndForgetPurchaseItemCallback(0, EaspPurchaseItemResult.SUCCESS, receipt, signature);
		}
	}

	public bool PurchaseItem(string sellID, string gameStoreTransactionID, EaspPurchaseItemCallback callback)
	{
		Debug.Log("PurchaseItem(" + sellID + ", ...)");

		// _mtx exists only after ServersURLsReceived, so purchases before the SDK has started fail
		// immediately.
		if (_mtx == null)
		{
			return false;
		}

		//First, get current store availability.
		if (!IsStoreAvailable(PurchaseItem_OnStoreAvail, gameStoreTransactionID))
		{
			return false;
		}

		// These are stored after the availability request is sent; the later steps read them when
		// the SDK events arrive through HandleSPEvent.
		_pendingPurchaseSellID = sellID;
		_purchaseItemCallback = callback;

		return true;
	}

	private bool FireAndForgetPurchaseItemCallback(int requestID, EaspPurchaseItemResult result, string receipt = "", string signature = "")
	{
		if (_purchaseItemCallback != null)
		{
			// The callback is cleared after one call, so of all the paths that report a result
			// only the first one reaches the caller.
			_purchaseItemCallback(requestID, result, PrepReceiptForGameServer(receipt), signature);
			_purchaseItemCallback = null;

			return true;
		}

		return false;
	}

	private void PurchaseItem_OnStoreAvail(EaspCallResult result, int requestID, object userData, object responseData)
	{
		Debug.Log("PurchaseItem - Store availability checked");
		// The cast to bool relies on the payload being the BoolData from
		// StoreAvailabilityCheckDone.
		bool storeAvail = (bool)(responseData as EASP.BoolData);

		if (storeAvail)
		{
			if (!GetStoreMTXCatalog(PurchaseItem_OnGetStoreMTXCatalog, userData))
			{
				FireAndForgetPurchaseItemCallback(requestID, EaspPurchaseItemResult.FAILURE_UNKNOWN);
			}
		}
		else
		{
			FireAndForgetPurchaseItemCallback(requestID, EaspPurchaseItemResult.FAILURE_NOSTORE);
		}

	}

	private void PurchaseItem_OnGetStoreMTXCatalog(EaspCallResult result, int requestID, object userData, object responseData)
	{
		Debug.Log("PurchaseItem - Item catalog retrieved");

		// _products was filled by GetAvailableItemsDone before this handler ran, since
		// HandleSPEvent updates fields before notifying.
		if (result == EaspCallResult.SUCCESS && _products != null && _products.Length > 0)
		{
			if (!DoNativePurchase(_pendingPurchaseSellID, PurchaseItem_OnNativePurchase, userData))
			{
				FireAndForgetPurchaseItemCallback(requestID, EaspPurchaseItemResult.FAILURE_UNKNOWN);
			}
		}
		else
		{
			FireAndForgetPurchaseItemCallback(requestID, EaspPurchaseItemResult.FAILURE_NOMTX);
		}
	}

	private void PurchaseItem_OnNativePurchase(EaspCallResult result, int requestID, object userData, object responseData)
	{
		Debug.Log("PurchaseItem - Native store purchase made or cancelled. responseData: " + responseData.ToString());

		if (result == EaspCallResult.SUCCESS)
		{
			// If the purchase callback was already used, for example by a receipt seen through
			// NotifyProperCallback, nothing more is reported.
			if (_purchaseItemCallback != null)
			{
				try
				{
					EASP.ErrorData error = responseData as EASP.ErrorData;
					if (error != null)
					{
						// Each known native error code maps to its own EaspPurchaseItemResult; any
						// other code is reported as FAILURE_UNKNOWN.
						if (error.Code == -44444)
						{
							Debug.Log("Purchase failed - Payment not allowed.");
							FireAndForgetPurchaseItemCallback(requestID, EaspPurchaseItemResult.FAILURE_PAYMENT_NOT_ALLOWED);
						}
						else if (error.Code == -44443)
						{
							Debug.Log("Purchase failed - Payment invalid.");
							FireAndForgetPurchaseItemCallback(requestID, EaspPurchaseItemResult.FAILURE_PAYMENT_INVALID);
						}
						else if (error.Code == -44442)
						{
							Debug.Log("Purchase failed - Payment cancelled.");
							FireAndForgetPurchaseItemCallback(requestID, EaspPurchaseItemResult.FAILURE_PAYMENT_CANCELLED);
						}
						else if (error.Code == -44441)
						{
							Debug.Log("Purchase failed - Invalid client.");
							FireAndForgetPurchaseItemCallback(requestID, EaspPurchaseItemResult.FAILURE_INVALID_CLIENT);
						}
						else if (error.Code == -3333)
						{
							Debug.Log("Purchase cancelled.");
							FireAndForgetPurchaseItemCallback(requestID, EaspPurchaseItemResult.FAILURE_PURCHASE_CANCELLED);
						}
						else
						{
							Debug.Log("Purchase failed with error: " + error.Code);
							FireAndForgetPurchaseItemCallback(requestID, EaspPurchaseItemResult.FAILURE_UNKNOWN);
						}

						return;
					}
					else
					{
						try
						{
							// A successful purchase carries an ItemInfo payload, which reports
							// SUCCESS without a receipt; the receipt itself arrives separately
							// through CheckForPurchaseReceipt.
							EASP.MTX.ItemInfo item = responseData as EASP.MTX.ItemInfo;
							if (item != null)
							{
								// we are done
								FireAndForgetPurchaseItemCallback(requestID, EaspPurchaseItemResult.SUCCESS);
								return;
							}
						}
						catch
						{
							// Do nothing
						}
					}
				}
				catch
				{
					// Do nothing
				}

				// Reached when the payload is neither ErrorData nor ItemInfo, or when an exception
				// was swallowed above.
				Debug.Log("Purchase failed with unknown error");
				FireAndForgetPurchaseItemCallback(requestID, EaspPurchaseItemResult.FAILURE_UNKNOWN);
			}
		}
	}

	public bool IsStoreAvailable(EaspFunctionCallback callback, object userData = null)
	{
		int requestID = 0;
		// Dereferences _mtx without a check, so callers must make sure the SDK has created it, as
		// PurchaseItem does.
		requestID = (int)_mtx.IsStoreAvailable();
		if (requestID == 0)
		{
			Debug.Log("MTX Store Availability call failed");
			return false;
		}
		return RegisterForCallback(requestID, callback, userData);
	}

	public bool GetStoreMTXCatalog(EaspFunctionCallback callback, object userData = null)
	{
		int requestID = 0;
		// Passing false here differs from the true used when the store turned out available; both
		// replies update _products through GetAvailableItemsDone.
		requestID = (int)_mtx.GetAllItems(false);
		if (requestID == 0)
		{
			Debug.Log("MTX purchase call failed");
			return false;
		}
		return RegisterForCallback(requestID, callback, userData);
	}

	public bool DoNativePurchase(string sellID, EaspFunctionCallback callback, object userData = null)
	{
		// A null sellID converts to 0 and is rejected below; a non-numeric string makes
		// Convert.ToInt32 throw FormatException.
		int sid = Convert.ToInt32(sellID);
		if (sid == 0)
		{
			return false;
		}

		int requestID = 0;
		requestID = (int)_mtx.PurchaseItem(sid);
		if (requestID == 0)
		{
			Debug.Log("MTX purchase call failed");
			return false;
		}
		return RegisterForCallback(requestID, callback, userData);
	}

	public void SetReceiptMonitoringEnabled(bool enabled)
	{
		// Register purchase-completion callback.
		Debug.Log("Receipt monitoring from game to native side " + (enabled ? "enabled" : "disabled"));
		if (enabled)
			MonitorForPurchaseReceipts(OnStoreReceiptMonitorCallback);
		else
			MonitorForPurchaseReceipts(null);
	}

	/// <summary>
	/// Static, so it keeps working across instances; it is the callback installed by
	/// SetReceiptMonitoringEnabled(true).
	/// </summary>
	private static void OnStoreReceiptMonitorCallback(string receiptData, string receiptSignature = "")
	{
		// If no in-game purchase is waiting for this receipt, the receipt is queued for the game
		// server with empty transaction ID and store version.
		if (!StoreTabsScreenGS.ConcludeCurrentPendingPurchase(receiptData, receiptSignature))
		{
			// async response (out-of-game purchase) to a native purchase. Treat as forward-CC purchase with no PN to Helix.
			EnqueueReceiptForGameServer(string.Empty, receiptData, receiptSignature, string.Empty);
		}
	}

	private static void PersistReceiptQueue()
	{
		// An empty queue deletes the stored key instead of writing an empty blob, so
		// RestoreReceiptQueue finds nothing to load.
		if (_receiptQueue.Receipts.Count > 0)
		{
			MemoryStream memoirzation = new MemoryStream();
			GameSerializer gameSerializer = new GameSerializer();
			gameSerializer.Serialize(memoirzation, _receiptQueue);
			byte[] asBinaryFormat = memoirzation.ToArray();
			memoirzation.Close();
			// The serialized bytes are stored as base64 because the prefs store strings, and Save
			// is called at once so the queue survives a crash.
			LocalPrefs.SetSharedString(UNSUBMITTED_RECEIPTS_KEY, Convert.ToBase64String(asBinaryFormat));
			LocalPrefs.Save();
		}
		else if (LocalPrefs.HasSharedKey(UNSUBMITTED_RECEIPTS_KEY))
		{
			LocalPrefs.DeleteSharedKey(UNSUBMITTED_RECEIPTS_KEY);
			LocalPrefs.Save();
		}
	}

	private static void RestoreReceiptQueue()
	{
		// Clears the in-memory list first; with no stored key the queue ends up empty, which
		// matches the stored state since every change is persisted.
		_receiptQueue.Receipts.Clear();

		if (LocalPrefs.HasSharedKey(UNSUBMITTED_RECEIPTS_KEY))
		{
			string asBinaryFormatAs64BaseString = LocalPrefs.GetSharedString(UNSUBMITTED_RECEIPTS_KEY);
			if (asBinaryFormatAs64BaseString != null && asBinaryFormatAs64BaseString.Length > 0)
			{
				byte[] asBinaryFormat = Convert.FromBase64String(asBinaryFormatAs64BaseString);
				MemoryStream memoirzation = new MemoryStream(asBinaryFormat);
				GameSerializer gameSerializer = new GameSerializer();
				// Replaces the queue object rather than its list, so references to the old
				// StoreReceiptQueue are not updated.
				_receiptQueue = (Protos.StoreReceiptQueue)gameSerializer.Deserialize(memoirzation, null, typeof(Protos.StoreReceiptQueue));
				// Restored receipts are sent on the next frame instead of waiting a full retry
				// interval.
				ForceNextSubmissionRetry();
			}
		}
	}

	/// <summary>
	/// The content of the standard Android Purchase Receipt Json must be stuffed in the 'data' parameter.
	/// 'signature' must contain the string supplied by iGap.
	/// </summary>
	public static void EnqueueReceiptForGameServer(string transactionID, string receiptData, string receiptSignature, string storeVersion = "")
	{
		StoreReceipt receipt = new StoreReceipt();
		receipt.TransactionId = transactionID;
		receipt.Receipt = receiptData;
		receipt.Signature = receiptSignature;
		receipt.StoreVersion = storeVersion;

		// Adding the first receipt to an empty queue schedules an immediate submission; later
		// receipts wait their turn behind the head.
		if (_receiptQueue.Receipts.Count == 0)
			ForceNextSubmissionRetry();

		_receiptQueue.Receipts.Add(receipt);
		PersistReceiptQueue();
	}

	/// <summary>
	/// To clear items from the receipt queue you must match the receipt data string.
	/// This allows you to remove items from queue that is not FIFO.
	/// Should preseve receipt queue order during manipulation.
	/// </summary>
	private static bool RemoveReceiptFromQueue(string receiptToRemove)
	{
		for (int i = 0; i < _receiptQueue.Receipts.Count; i++)
		{
			// Matches on the receipt string only and removes the first match, so a duplicate
			// receipt stays queued once.
			if (receiptToRemove == _receiptQueue.Receipts[i].Receipt)
			{
				_receiptQueue.Receipts.RemoveAt(i);
				PersistReceiptQueue();
				return true;
			}
		}
		return false;
	}

	public void ClearLooseReceiptQueue()
	{
		_receiptQueue.Receipts.Clear();
		PersistReceiptQueue();
	}

	private static void ForceNextSubmissionRetry()
	{
		// Setting the last attempt to minus the interval makes now minus last at least the
		// interval for any Time.time of 0 or more; with a 30 s interval at time 5, elapsed is 35
		// and the next Update submits.
		_lastReceiptSubmissionAttemptTime = -Config.Instance.GetClientStoreReceiptRetryInterval();
	}

	private void Update_SubmitQueuedReceipt()
	{
		// bail out if no loose receipts
		if (_receiptQueue.Receipts.Count == 0)
			return;

		// bail out if not yet time for next submission retry
		float now = Time.time;
		float elapsed = now - _lastReceiptSubmissionAttemptTime;
		if (elapsed < Config.Instance.GetClientStoreReceiptRetryInterval())
			return;
		// The attempt time advances before the debug check, so a suspended submission also waits a
		// full interval.
		_lastReceiptSubmissionAttemptTime = now;

		if (devSuspendPurchaseProcessing)
		{
			Debug.Log("ALERT: Debug Options dialog option enabled. Receipt NOT submitted");
			return;
		}

		// Only the head of the queue is sent per attempt; HandlePremiumPurchaseCompleted decides
		// whether it leaves or moves.
		StoreReceipt receipt = _receiptQueue.Receipts[0];

		if (null != receipt)
		{
			Debug.Log("Receipt received from Google Play Store.\n    Receipt: [" + receipt.Receipt + "]"
					+ "\n   Transaction Id [" + receipt.TransactionId + "]    Signature: [" + receipt.Signature + "]");

			CreditPremiumPurchaseOnGameServer(
				6,
				receipt.Receipt,
				receipt.Signature,
				receipt.StoreVersion);

		}
	}

	public static void CreditPremiumPurchaseOnGameServer(int paymentCurrency, string receipt, string signature, string version = "")
	{
		Profile.StartProfile("PremiumPurchase-CreditPurchase");
		// The Completed closure captures this receipt string so the matching queue entry can be
		// removed once the server answers.
		Services.BuyItem(new ServiceActions { Completed = () => { HandlePremiumPurchaseCompleted(receipt); }, Succeeded = HandlePremiumPurchaseSuccess, Failed = HandlePremiumPurchaseFailed }
							, new StoreTransactionRequest { Receipt = receipt, PaymentCurrency = paymentCurrency, Signature = signature, StorePlatform = Client.Instance.GetStorePlatform(), StoreVersion = version });
	}

	private static void HandlePremiumPurchaseSuccess()
	{
		// Sales
		SendRequiredTelemetryEvent(EASP.Tracking.EventType.EVT_MTXVIEW_ITEM_PURCHASED,
						EASP.Tracking.EventKeyType.EVT_KEYTYPE_SCORE, Domain.CurrentPremiumCurrencyTransaction.ProductId,
						EASP.Tracking.EventKeyType.EVT_KEYTYPE_ENUMERATION, "StoreTabsScreen",
						EASP.Tracking.EventKeyType.EVT_KEYTYPE_NONE, string.Empty);
		SendRequiredTelemetryEvent(EASP.Tracking.EventType.EVT_MTX_PURCHASE,
						EASP.Tracking.EventKeyType.EVT_KEYTYPE_SCORE, Domain.CurrentPremiumCurrencyTransaction.PaymentAmountInCents.ToString(),
						EASP.Tracking.EventKeyType.EVT_KEYTYPE_ENUMERATION, Client.Instance.GetStorePlatform().ToString(),
						EASP.Tracking.EventKeyType.EVT_KEYTYPE_SCORE, Domain.CurrentPremiumCurrencyTransaction.ProductId);
		// These flags are read by HandlePremiumPurchaseCompleted, so the success or failure
		// handler must have run before Completed for the right branch to be taken.
		_CompletedCreditTransactionSucceeded = true;
		_CompletedCreditTransactionError = string.Empty;
		StoreTabsScreenGS.HandlePremiumPurchaseSuccess();
	}

	/// <summary>
	/// Shared between the success, failure and completion handlers of the latest server request.
	/// </summary>
	private static bool _CompletedCreditTransactionSucceeded = false;
	private static string _CompletedCreditTransactionError;

	private static void HandlePremiumPurchaseCompleted(string receiptData)
	{
		StoreTabsScreenGS.HandlePremiumPurchaseCompleted();

		if (_CompletedCreditTransactionSucceeded)
		{
			Debug.Log("Receipt submitted successfully");
			RemoveReceiptFromQueue(receiptData);
		}
		else
		{
			Debug.Log("Receipt submission failed. Error: " + _CompletedCreditTransactionError);

			// A receipt the server rejects as invalid is dropped for good, since retrying it
			// cannot succeed.
			if (_CompletedCreditTransactionError.Contains("INVALIDRECEIPT"))
			{
				Debug.Log("Game server rejected receipt: \r\t" + receiptData);
				RemoveReceiptFromQueue(receiptData);
			}
			else if (_receiptQueue.Receipts.Count > 1)  // more than 1, resubmitAsFirst the most resent
			{
				// Any other failure with several receipts queued moves the newest to the front:
				// [A, B, C] with A failing becomes [C, A, B], so the next attempt tries C and A is
				// not retried at once.
				int last = _receiptQueue.Receipts.Count - 1;
				StoreReceipt lastReceipt = _receiptQueue.Receipts[last];
				_receiptQueue.Receipts.RemoveAt(last);
				_receiptQueue.Receipts.Insert(0, lastReceipt);
				PersistReceiptQueue();
			}
		}

		// Any receipts left are sent on the next frame instead of after the retry interval.
		if (_receiptQueue.Receipts.Count > 0)
			ForceNextSubmissionRetry();

		Profile.EndProfile("PremiumPurchase-CreditPurchase");
	}

	private static void HandlePremiumPurchaseFailed(string error)
	{
		_CompletedCreditTransactionSucceeded = false;
		_CompletedCreditTransactionError = error;
		StoreTabsScreenGS.HandlePremiumPurchaseFailed(error);
	}

	// PUSH NOTIFICATIONS *****************************************************************

	public static bool WasLaunchedByNotification()
	{
		// The same guard in all three push helpers returns a neutral value until Setup has run and
		// the push service exists.
		if (IsSetup() == false || Instance().push == null)
			return false;

		return !String.IsNullOrEmpty(Instance().push.GetLaunchNotification());
	}

	public static string GetLaunchNotificationMessage()
	{
		if (IsSetup() == false || Instance().push == null)
			return string.Empty;

		return Instance().push.GetLaunchNotification();
	}

	public static int GetLaunchNotificationBadgeCount()
	{
		if (IsSetup() == false || Instance().push == null)
			return 0;

		return Instance().push.GetLaunchNotificationBadgeCount();
	}

	// TELEMETRY *****************************************************************

	public static void Setup_Telemetry()
	{
		// The current value, true by default, is used when no flag has been stored yet.
		EASPProxy._optionalTelemetryEnabled = LocalPrefs.GetSharedBool(TELEMETRY_ENABLED_KEY, EASPProxy._optionalTelemetryEnabled);
	}

	public bool IsOptionalTelemetryEnabled()
	{
		// NOTE: Game-specific implementation
		return EASPProxy._optionalTelemetryEnabled;
	}

	public void SetOptionalTelemetryEnabled(bool enabled)
	{
		// NOTE: Game-specific implementation
		EASPProxy._optionalTelemetryEnabled = enabled;

		// Saved right away so the choice holds after a restart.
		LocalPrefs.SetSharedBool(TELEMETRY_ENABLED_KEY, EASPProxy._optionalTelemetryEnabled, true);

		if (!enabled)
		{
			Debug.Log("SendRequiredTelemetryEvent EVT_USER_TRACKING_OPTOUT");
			// Sent through the required path because the optional path is already blocked once the
			// flag is false.
			SendRequiredTelemetryEvent(EASP.Tracking.EventType.EVT_USER_TRACKING_OPTOUT, EASP.Tracking.EventKeyType.EVT_KEYTYPE_NONE, string.Empty,
				EASP.Tracking.EventKeyType.EVT_KEYTYPE_NONE, string.Empty,
				EASP.Tracking.EventKeyType.EVT_KEYTYPE_NONE, string.Empty);
		}
	}

	public static void SetTelemetryUserLevel(Int32 level)
	{
		if (Instance())
		{
			Instance().tracking.SetUserLevel(level);
		}
	}

	public static void SendGameTelemetryEvent(EASP.Tracking.EventType eventType,
													EASP.Tracking.EventKeyType param1Type = EASP.Tracking.EventKeyType.EVT_KEYTYPE_NONE, string param1Value = "",
													EASP.Tracking.EventKeyType param2Type = EASP.Tracking.EventKeyType.EVT_KEYTYPE_NONE, string param2Value = "",
													EASP.Tracking.EventKeyType param3Type = EASP.Tracking.EventKeyType.EVT_KEYTYPE_NONE, string param3Value = "")
	{
		// Optional events are dropped entirely while the user has opted out; Instance() also
		// creates the proxy if it does not exist yet.
		if (Instance() && _optionalTelemetryEnabled)
		{
			// Null values are turned into empty strings before the call to LogEAServer.
			if (param1Value == null) param1Value = string.Empty;
			if (param2Value == null) param2Value = string.Empty;
			if (param3Value == null) param3Value = string.Empty;

			Instance().tracking.LogEAServer(eventType, param1Type, param1Value, param2Type, param2Value, param3Type, param3Value);
		}
	}

	public static void SendRequiredTelemetryEvent(EASP.Tracking.EventType eventType,
												EASP.Tracking.EventKeyType param1Type = EASP.Tracking.EventKeyType.EVT_KEYTYPE_NONE, string param1Value = "",
												EASP.Tracking.EventKeyType param2Type = EASP.Tracking.EventKeyType.EVT_KEYTYPE_NONE, string param2Value = "",
												EASP.Tracking.EventKeyType param3Type = EASP.Tracking.EventKeyType.EVT_KEYTYPE_NONE, string param3Value = "")
	{
		// Required events ignore the opt-in flag and are sent whenever the instance can be
		// obtained.
		if (Instance())
		{
			if (param1Value == null) param1Value = string.Empty;
			if (param2Value == null) param2Value = string.Empty;
			if (param3Value == null) param3Value = string.Empty;

			Instance().tracking.LogEAServer(eventType, param1Type, param1Value, param2Type, param2Value, param3Type, param3Value);
		}
	}

	string global::EASPClient.GetEADeviceID()
	{
		return GetEADeviceID();
	}

	// PRIVATE/PROTECTED MEMBERS (FIELDS AND CLASSES) ****************************************

	private static Domain Domain { get { return Injector.Instance.Get<Domain>(); } }
	private static LocalPrefs LocalPrefs { get { return Injector.Instance.Get<LocalPrefs>(); } }
	private string _pendingPurchaseSellID;
	private EaspPurchaseReceiptMonitoringCallback _receiptMonitoringCallback;
	private EaspPurchaseItemCallback _purchaseItemCallback;

	private EASP.MTX _mtx;
	private bool _storeAvailable = false;
	private int _sellID = 0;
	private int _uID = 0;
	private static bool _synergyAvail = false;
	private static float _lastReceiptSubmissionAttemptTime = 0.0f;
	private static bool _optionalTelemetryEnabled = true;

	private bool _waitingForItems = false;
	private bool _uIDIsAnonymous = false;
	private int _productIndex = 0;

	private static Dictionary<EASP.RequestID, EASP.MTX.Product> _downloads;

	/// <summary>
	/// Pending store requests keyed by SDK request ID, filled by RegisterForCallback and emptied by
	/// NotifyCallback.
	/// </summary>
	private Dictionary<int, EASPProxy.EASPCallbackInfo> _callbacks = new Dictionary<int, EASPProxy.EASPCallbackInfo>();
	private EASP.MTX.Product[] _products;
	private float _updateInterval = 0.1f;
	private static easpSynergyIDReadyCallback _onSynergyUserIDReadyCallback;
	private static List<easpSynergyAvailCallback> _onSynergyAvail = new List<easpSynergyAvailCallback>();
	private static GameObject _EASPHostGO;
	private static EASPProxy _EASPInstance;
	private static bool _readyForUpdates = false;

	/// <summary>
	/// Instance field, so a rebuilt proxy starts its throttle from zero and runs base.Update on its
	/// first frame.
	/// </summary>
	private float s_lastCoreUpdateTime_sec = 0.0f;
	public static bool devSuspendPurchaseProcessing = false;
	public static bool devSimulateLooseReceipts = false;

	/// <summary>
	/// Static, so queued receipts outlive any single proxy instance; every change to it is
	/// persisted through PersistReceiptQueue.
	/// </summary>
	private static StoreReceiptQueue _receiptQueue = new StoreReceiptQueue();
	private char[] receiptStorageSep = new char[] { ',' };

	/// <summary>
	/// Private, yet run by AddComponent in Instance; it reads update and retry intervals from
	/// Config before starting the SDK.
	/// </summary>
	private EASPProxy()
	{
		Debug.Log("EASPProxy()");
		_updateInterval = Config.Instance.GetClientEaspUpdateInterval();
		// Starts with the retry interval already passed, so a queue restored later is sent on the
		// first frame it is allowed.
		_lastReceiptSubmissionAttemptTime = -Config.Instance.GetClientStoreReceiptRetryInterval();
		EASPProxy._downloads = new Dictionary<EASP.RequestID, EASP.MTX.Product>();

		// setup call callbacks
		Init(Client.Instance.GetBundleId(),
			"0.0.1",
			Config.Instance.GetClientSynergyEnvironment(),
			Config.Instance.GetClientGcmSenderId());
	}
}
