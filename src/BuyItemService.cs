/*
 * Sends a store purchase through StoreRpc.BuyItem and, on success, applies the whole transaction
 * result to the shared domain. UpdateDomain overwrites wallet balances, rebuilds the PackContents
 * summary (tomes, potions, keys, vouchers, units, runes, gear, repeat-purchase flag), adds the new
 * units, runes and gear to their collections, and refreshes gallery data, VIP end times, stamina
 * and energy timers, badges and store items. Start keeps one request pending and stores it for
 * retries; failures go to a ServiceErrorHandler, and Completed clears the task before the caller's
 * completion callback runs.
 */
using System;
using System.Collections.Generic;

public class BuyItemService : Service
{
	public delegate bool ReturnsBoolDelegate();

	/// <summary>
	/// Injected helpers used only by UpdateDomain for missions, store, time and timer updates.
	/// </summary>
	[Inject]
	private MissionsHelper _missionsHelper;

	[Inject]
	private GetStoreHelper _getStoreHelper;

	[Inject]
	private TimeInfo _timeInfo;

	[Inject]
	private StaminaUpdater _staminaUpdater;

	[Inject]
	private EnergyUpdater _energyUpdater;

	/// <summary>
	/// Starts as a no-op; the constructor sets it to UpdateDomain and the finalizer resets it.
	/// </summary>
	private Action<Protos.StoreTransactionRequest, Protos.StoreTransactionResponse, byte[]> updateDomainHook = delegate
	{
	};

	private ReturnsBoolDelegate useServerHook = () => true;

	private ServiceActions actions;

	private Protos.StoreTransactionRequest originalRequest;

	private StoreRpc.StoreTransactionResponseTask requestTask;

	private int retryCount;

	public BuyItemService()
	{
		this.updateDomainHook = new Action<Protos.StoreTransactionRequest, Protos.StoreTransactionResponse, byte[]>(UpdateDomain);
	}

	private void UpdateDomain(Protos.StoreTransactionRequest request, Protos.StoreTransactionResponse response, byte[] resultBytes)
	{
		Dictionary<int, int> wallet = this._domain.Player.Wallet;
		// Quantities are absolute totals, not deltas: an existing entry is overwritten and a new
		// id is added, so a balance of 50 with a reported quantity of 40 becomes 40.
		foreach (Protos.InventoryItem walletItem in response.Inventory.Item)
		{
			int value;
			if (wallet.TryGetValue(walletItem.Id, out value))
			{
				wallet[walletItem.Id] = walletItem.Quantity;
			}
			else
			{
				wallet.Add(walletItem.Id, walletItem.Quantity);
			}
		}
		// Counts are zeroed so they describe only this purchase; several entries with id 29 of
		// quantities 2 and 3 give a TomeCount of 5.
		this._domain.PackContents.TomeCount = 0;
		this._domain.PackContents.PotionCount = 0;
		List<PackContentsDO.Item> keys = new List<PackContentsDO.Item>();
		List<PackContentsDO.Item> vouchers = new List<PackContentsDO.Item>();
		foreach (Protos.InventoryItem purchasedItem in response.PurchasedResult.Item)
		{
			// This check is separate from the chain below, so an item with id 1 sends the
			// telemetry event and is still tested by the following branches.
			if (purchasedItem.Id == 1)
			{
				this._synergyProxy.SendRequiredTelemetryEvent(40012, SynergyTrackingEventKey.Value, purchasedItem.Quantity.ToString(), SynergyTrackingEventKey.Id, "MTX", SynergyTrackingEventKey.None, string.Empty);
			}
			if (purchasedItem.Id == 29)
			{
				this._domain.PackContents.TomeCount += purchasedItem.Quantity;
			}
			else if (purchasedItem.Id == 13)
			{
				this._domain.PackContents.PotionCount += purchasedItem.Quantity;
			}
			else if (this._domain.NexusKeyDefinitions.IsKeyDefinition(purchasedItem.Id))
			{
				keys.Add(new PackContentsDO.Item(purchasedItem.Id, purchasedItem.Quantity));
			}
			else if (this._domain.PackVoucherDefinitions.IsVoucherDefinition(purchasedItem.Id))
			{
				vouchers.Add(new PackContentsDO.Item(purchasedItem.Id, purchasedItem.Quantity));
			}
		}
		this._domain.PackContents.Keys = keys;
		this._domain.PackContents.Vouchers = vouchers;
		// Raised once after the wallet loop so listeners see all balances updated together.
		this._domain.Player.WalletChanged();
		this._domain.Player.AmountSpent = response.AmountSpent;
		this._missionsHelper.UpdateMissionsFromProto(response.Achievement);
		string itemId = this._domain.PurchasingItem.ItemId;
		// Without a loaded store list, repeat purchase is reported as unavailable.
		if (this._domain.Store.StoreItems == null)
		{
			this._domain.PackContents.CanPurchaseAgain = false;
		}
		else if (itemId != null && this._domain.Store.StoreItems.ContainsKey(itemId) && this._domain.Store.StoreItems[itemId].PurchaseLimit > 0)
		{
			this._domain.Player.IncrementPurchases(itemId);
			this._domain.PackContents.CanPurchaseAgain = this._domain.Store.StoreItems[itemId].PurchaseLimit > this._domain.Player.GetPurchaseCount(itemId);
		}
		else
		{
			this._domain.PackContents.CanPurchaseAgain = true;
		}
		// Messages for the bought pack are removed only once it can no longer be bought; they are
		// collected first and removed in a second loop so the collection is not modified while
		// being enumerated.
		List<InterstitialMessageDO> messagesToRemove = new List<InterstitialMessageDO>();
		foreach (InterstitialMessageDO interstitialMessage in this._domain.InterstitialMessages.InterstitialMessages)
		{
			if (interstitialMessage.PackID == itemId && !this._domain.PackContents.CanPurchaseAgain)
			{
				messagesToRemove.Add(interstitialMessage);
			}
		}
		foreach (InterstitialMessageDO message in messagesToRemove)
		{
			this._domain.InterstitialMessages.InterstitialMessages.Remove(message);
		}
		List<UnitDO> units = new List<UnitDO>();
		foreach (Protos.Unit protoUnit in response.PurchasedResult.Unit)
		{
			UnitDO unitDO = UnitUtil.CreateUnitDO(protoUnit);
			units.Add(unitDO);
			this._synergyProxy.SendGameTelemetryEvent(2386, SynergyTrackingEventKey.Id, protoUnit.DefinitionId.ToString(), SynergyTrackingEventKey.Id, request.ItemId, SynergyTrackingEventKey.Value, request.PaymentCurrency.ToString());
		}
		// The grouped, sorted list is reversed; PackContents.Units and the roster additions below
		// both use this reversed order.
		units = UnitUtil.GroupSortHelper(units);
		units.Reverse();
		this._domain.PackContents.Units = units;
		List<RuneDO> runes = new List<RuneDO>();
		foreach (Protos.Rune protoRune in response.PurchasedResult.Rune)
		{
			RuneDO runeDO = RuneUtil.CreateRuneDO(protoRune);
			runes.Add(runeDO);
			this._synergyProxy.SendGameTelemetryEvent(2386, SynergyTrackingEventKey.Id, protoRune.RuneDefId, SynergyTrackingEventKey.Id, request.ItemId, SynergyTrackingEventKey.Value, request.PaymentCurrency.ToString());
		}
		this._domain.PackContents.Runes = runes;
		List<GearDO> gear = new List<GearDO>();
		foreach (Protos.Gear protoGear in response.PurchasedResult.Gear)
		{
			GearDO gearDO = GearUtil.CreateGearDO(protoGear);
			gear.Add(gearDO);
			this._synergyProxy.SendGameTelemetryEvent(2386, SynergyTrackingEventKey.Id, protoGear.GearDefId, SynergyTrackingEventKey.Id, request.ItemId, SynergyTrackingEventKey.Value, request.PaymentCurrency.ToString());
		}
		this._domain.PackContents.Gear = gear;
		foreach (UnitDO newUnit in units)
		{
			this._domain.Roster.AddUnit(newUnit, true);
		}
		// Change events are suspended for the batch of runes and turned back on after it, and the
		// same is done for gear.
		this._domain.Runes.SuspendChangeEvents = true;
		foreach (RuneDO newRune in runes)
		{
			this._domain.Runes.AddRune(newRune);
		}
		this._domain.Runes.SuspendChangeEvents = false;
		this._domain.GearList.SuspendChangeEvents = true;
		foreach (GearDO newGear in gear)
		{
			this._domain.GearList.AddGear(newGear);
		}
		this._domain.GearList.SuspendChangeEvents = false;
		foreach (Protos.GalleryEntry galleryEntry in response.GalleryEntry)
		{
			// Gallery ids arrive as strings; int.Parse throws a FormatException on a non-numeric
			// id.
			UnitDefinitionDO unitDefinitionDO = this._domain.UnitDefinitions.UnitDefinitions[int.Parse(galleryEntry.Id)];
			unitDefinitionDO.ProcessGalleryEntry(galleryEntry, false);
		}
		this._domain.Player.VIPBronzeEndTime = response.Inventory.VipBronzeEnd;
		this._domain.Player.VIPSilverEndTime = response.Inventory.VipSilverEnd;
		this._domain.Player.VIPGoldEndTime = response.Inventory.VipGoldEnd;
		// Timers are touched only when at least one of the three values is nonzero; a response
		// with all three at zero leaves the current timers and server timestamp as they were.
		if (response.StaminaFullTime != 0L || response.EnergyFullTime != 0L || response.CurrentServerTime != 0L)
		{
			this._staminaUpdater.ServerUpdatedValue(response.CurrentServerTime, response.StaminaFullTime);
			this._energyUpdater.ServerUpdatedValue(response.CurrentServerTime, response.EnergyFullTime);
			this._timeInfo.UpdateServerTimestamp(response.CurrentServerTime);
		}
		// Badges refresh only if the main screen view is returned.
		MainScreenView view = UIC.GetView<MainScreenView>(true, false);
		if (view != null)
		{
			view.UpdateBadges();
		}
		// The store is refreshed only when the response includes one.
		if (response.Store != null)
		{
			this._getStoreHelper.UpdateDomain(response.Store.StoreItem, response.Store.StoreVersion);
		}
		this._domain.InterstitialMessages.ForceRefreshFromServerOnNextAttempt();
	}

	~BuyItemService()
	{
		this.updateDomainHook = delegate
		{
		};
	}

	public void Call(ServiceActions serviceActions, Protos.StoreTransactionRequest request)
	{
		Start(serviceActions, request);
	}

	private void Start(ServiceActions serviceActions, Protos.StoreTransactionRequest request)
	{
		retryCount = 0;
		// A call made while a purchase is pending is ignored and its actions receive no callbacks.
		if (requestTask != null)
		{
			return;
		}
		actions = serviceActions;
		if (useServerHook())
		{
			originalRequest = request;
			requestTask = StoreRpc.BuyItem(request, serviceActions);
			requestTask.Succeeded += Succeeded;
			requestTask.Failed += Failed;
			requestTask.Completed += Completed;
		}
		else
		{
			ImmediatelySucceeded();
		}
	}

	private void Succeeded(StoreRpc.StoreTransactionResponseTask response)
	{
		// UpdateDomain finishes before actions.Succeeded, so the caller can read PackContents at
		// once.
		updateDomainHook(originalRequest, response.Result, response.ResultBytes);
		actions.Succeeded();
	}

	/// <summary>
	/// retryCount is shared with the error handler by reference; RetrySucceeded resends
	/// originalRequest and RetryFailed reports the message.
	/// </summary>
	private void Failed(StoreRpc.StoreTransactionResponseTask response)
	{
		(_serviceErrorHandler ?? Injector.Instance.Get<ServiceErrorHandler>()).HandleServiceError<StoreRpc.StoreTransactionResponseTask>(ref retryCount, response, RetrySucceeded, RetryFailed);
	}

	private void RetrySucceeded()
	{
		retryCount = 0;
		Start(actions, originalRequest);
	}

	private void RetryFailed(string message)
	{
		actions.Failed(message);
	}

	private void Completed(StoreRpc.StoreTransactionResponseTask response)
	{
		// Capturing the callback and clearing requestTask first lets the callback start another
		// purchase.
		Action completed = actions.Completed;
		requestTask.Succeeded -= Succeeded;
		requestTask.Failed -= Failed;
		requestTask.Completed -= Completed;
		requestTask = null;
		completed();
	}

	private void ImmediatelySucceeded()
	{
		actions.Succeeded();
		ImmediatelyCompleted();
	}

	private void ImmediatelyCompleted()
	{
		Action completed = actions.Completed;
		requestTask = null;
		actions = null;
		completed();
	}
}
