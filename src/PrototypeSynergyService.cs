using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The game's front to the platform's tracking and store SDK: telemetry events, ids, and the
/// premium purchase that a store implementation moves through PurchaseState, one purchase at a
/// time. While a purchase is in a state other than NONE, TickInProgressTransaction runs once a
/// frame.
/// </summary>
public abstract class PrototypeSynergyService : ILoggable, IInitializable
{
	public enum PurchaseState
	{
		NONE,
		PURCHASING,
		PURCHASED,
		WAITING_TO_CREDIT,
		CREDITING,
		CREDITED,
		DONE
	}

	public enum PurchaseResult
	{
		UNDEFINED,
		SUCCESS,
		FAILURE_UNKNOWN,
		FAILURE_PURCHASE_CANCELLED,
		FAILURE_PURCHASE_IN_PROGRESS,
		FAILURE_ALREADY_OWNED,
		FAILURE_NOMTX,
		FAILURE_NOSTORE,
		FAILURE_PAYMENT_NOT_ALLOWED,
		DELAYED_TRANSACTION_PENDING
	}

	public delegate void UserLoadMTXCatalogCallback();

	[Inject] protected Domain _domain;

	protected PurchaseState _purchaseState = PurchaseState.NONE;
	protected PurchaseResult _purchaseResult = PurchaseResult.UNDEFINED;

	private bool _purchaseActionPending;
	private bool _ticking;
	private readonly List<Action<bool>> _mtxBusyNotifications = new List<Action<bool>>();

	/// <summary>
	/// Called once with the result of the purchase that PurchaseItem started.
	/// </summary>
	public Action<PurchaseResult> UserPurchaseItemCallback { get; set; }

	/// <summary>
	/// While true, receipts are not credited on the game server.
	/// </summary>
	public bool BlockMTXReceiptCrediting { get; set; }

	public abstract void Initialize(InstanceInitializedCallback initializedCallback = null);

	// IInitializable's form of Initialize, for whoever starts the service through that interface.
	void IInitializable.Initialize(Action initializedCallback) { Initialize(delegate { if (initializedCallback != null) initializedCallback(); }); }
	public abstract void Reset();

	public abstract string GetSellID();
	public abstract string GetSynergyID();
	public abstract string GetEADeviceID();
	public abstract bool IsSetup();
	public abstract bool IsSynergyAvail();

	public abstract bool IsMTXCatalogLoaded();
	public abstract void LoadMTXCatalog(UserLoadMTXCatalogCallback userLoadMTXCatalogCallback);
	public abstract string GetFormattedItemPrice(string sku);
	public abstract void OnApplicationFocus(bool focus);
	public abstract int CheckForRecoveredTransactions();
	public abstract bool ProcessNextRecoveredTransaction();
	protected abstract bool ProcessNextPendingTransaction();
	public abstract bool PurchaseItem(string sellID);
	public abstract void SetMTXNotificationCallback(Action<string> value);
	public abstract Action<string> GetMTXNotificationCallback();
	protected abstract void TickInProgressTransaction();
	public abstract bool ReceiptQueueIsEmpty();

	public abstract bool IsOptionalTelemetryEnabled();
	public abstract void SetOptionalTelemetryEnabled(bool enabled);

	public abstract void SendGameTelemetryEvent(
		int eventType,
		SynergyTrackingEventKey param1Type = SynergyTrackingEventKey.UNDEFINED,
		string param1Value = "",
		SynergyTrackingEventKey param2Type = SynergyTrackingEventKey.UNDEFINED,
		string param2Value = "",
		SynergyTrackingEventKey param3Type = SynergyTrackingEventKey.UNDEFINED,
		string param3Value = "");

	public abstract void SendRequiredTelemetryEvent(
		int eventType,
		SynergyTrackingEventKey param1Type = SynergyTrackingEventKey.UNDEFINED,
		string param1Value = "",
		SynergyTrackingEventKey param2Type = SynergyTrackingEventKey.UNDEFINED,
		string param2Value = "",
		SynergyTrackingEventKey param3Type = SynergyTrackingEventKey.UNDEFINED,
		string param3Value = "");

	public bool IsTransactionInProgress()
	{
		return _purchaseState != PurchaseState.NONE;
	}

	public bool IsPurchaseActionPending()
	{
		return _purchaseActionPending;
	}

	protected void SetPurchaseActionPending(bool pending)
	{
		_purchaseActionPending = pending;
	}

	protected void SetPurchaseResult(PurchaseResult result)
	{
		_purchaseResult = result;
	}

	/// <summary>
	/// Leaving NONE starts the per-frame tick and tells the busy listeners; returning to NONE stops
	/// it and tells them again.
	/// </summary>
	protected void SetPurchaseState(PurchaseState state)
	{
		bool wasBusy = IsTransactionInProgress();
		_purchaseState = state;
		bool busy = IsTransactionInProgress();
		if (busy && !_ticking)
		{
			_ticking = true;
			Injector.Instance.Get<CoroutineCreator>().StartCoroutine(TickWhileInProgress());
		}
		if (busy != wasBusy)
		{
			foreach (Action<bool> notification in _mtxBusyNotifications.ToArray())
			{
				notification(busy);
			}
		}
	}

	private IEnumerator TickWhileInProgress()
	{
		while (IsTransactionInProgress())
		{
			yield return null;
			TickInProgressTransaction();
		}
		_ticking = false;
	}

	/// <summary>
	/// Hands the result to the user callback once and clears it; returns whether one was set.
	/// </summary>
	protected bool FireAndForgetUserPurchaseItemCallback(PurchaseResult result)
	{
		Action<PurchaseResult> callback = UserPurchaseItemCallback;
		UserPurchaseItemCallback = null;
		if (callback == null)
		{
			return false;
		}
		callback(result);
		return true;
	}

	/// <summary>
	/// Blocks crediting; the callback is for receipts queued by a native store, which the web
	/// store never queues, so it is not kept.
	/// </summary>
	public void SetBlockedMTXReceiptCallbackAndBlockReceiptProcessing(Action<string> callback)
	{
		BlockMTXReceiptCrediting = true;
	}

	/// <summary>
	/// Asks the store for purchases made earlier; the store stand-in has none, so only the pending
	/// flag is cleared.
	/// </summary>
	public void RestorePurchases()
	{
		this.Log("RestorePurchases()");
		SetPurchaseActionPending(false);
	}

	public void AddMTXBusyNotification(Action<bool> callback)
	{
		_mtxBusyNotifications.Add(callback);
	}

	public void RemoveMTXBusyNotification(Action<bool> callback)
	{
		_mtxBusyNotifications.Remove(callback);
	}
}
