/*
 * Sends a squad-slot purchase to the store RPC and, once it succeeds, copies the returned
 * inventory into the player's wallet, raises the unlocked squad count by one and sends a telemetry
 * event. Call goes to Start, which creates the request task and subscribes Succeeded, Failed and
 * Completed. Succeeded applies UpdateDomain and then tells the caller. Failed hands the retry
 * count to the error handler, whose RetrySucceeded callback restarts the request. Completed
 * unsubscribes and clears the task so the next Call can run. When useServerHook returns false no
 * request is made and the caller gets success and completion at once.
 */
using System;
using System.Security.Cryptography;
using Protos;

public class BuySquadSlotService : Service
{
	public delegate bool ReturnsBoolDelegate();
	
	private Action<BuySquadSlotRequest, BuySquadSlotResponse, byte[]> updateDomainHook = (a, b, e) => {};
	private ReturnsBoolDelegate useServerHook = () => true;
	
	public BuySquadSlotService()
	{
		updateDomainHook = UpdateDomain;
	}

	void UpdateDomain(BuySquadSlotRequest request, BuySquadSlotResponse response, byte[] resultBytes)
	{
		// Captured before the unlock count is raised below, so the telemetry reports the value as
		// it stood before this purchase was applied.
		int gemsSpent = _domain.Squads.CostOfNextSquadSlot;
		foreach (InventoryItem item in response.Inventory.Item) {
			_domain.Player.Wallet[item.Id] = item.Quantity;
		}
		_domain.Player.WalletChanged();
		_domain.Squads.SetNumberOfUnlockedSquads(
			_domain.Squads.NumberOfUnlockedSquads + 1, 
			SquadCollectionDO.SlotUnlockMethodType.Purchase);
		// The Result field sends the new count minus one, which is the count before this purchase;
		// going from 3 to 4 unlocked squads reports 3.
		_synergyProxy.SendRequiredTelemetryEvent(
			(int)SynergyTrackingEventType.T40018_BuySquadSlot,
			SynergyTrackingEventKey.ValueType,
			gemsSpent.ToString(),
			SynergyTrackingEventKey.Result,
			(_domain.Squads.NumberOfUnlockedSquads - 1).ToString(),
			SynergyTrackingEventKey.Location,
			"SquadSlot"
		);
	}

	~BuySquadSlotService()
	{
		updateDomainHook = (a, b, e) => {};
	}
	
	private ServiceActions actions;
	private BuySquadSlotRequest originalRequest;
	private StoreRpc.BuySquadSlotResponseTask requestTask;
	private int retryCount;
	
	public void Call(ServiceActions serviceActions, BuySquadSlotRequest request)
	{
		Start(serviceActions, request);
	}
	
	private void Start(ServiceActions serviceActions, BuySquadSlotRequest request)
	{
		retryCount = 0;
		// A Call made while a request is still in flight is dropped, though retryCount has already
		// been reset above.
		if (requestTask != null) {
			return;
		}
		actions = serviceActions;
		if (useServerHook()) {
			originalRequest = request;
			requestTask = StoreRpc.BuySquadSlot(request, serviceActions);
			requestTask.Succeeded += Succeeded;
			requestTask.Failed += Failed;
			requestTask.Completed += Completed;
		}
		else {
			ImmediatelySucceeded();
		}
	}
	
	private void Succeeded(StoreRpc.BuySquadSlotResponseTask response)
	{
		updateDomainHook(originalRequest, response.Result, response.ResultBytes);
		actions.Succeeded();
	}
	
	private void Failed(StoreRpc.BuySquadSlotResponseTask response)
	{
		(_serviceErrorHandler ?? Injector.Instance.Get<ServiceErrorHandler>(null, null)).HandleServiceError(ref retryCount, response, RetrySucceeded, RetryFailed);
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
	
	private void Completed(StoreRpc.BuySquadSlotResponseTask response)
	{
		// The caller's Completed callback is read first and invoked last, so a new Call made from
		// inside it finds requestTask null and can start.
		Action serviceActionsCompleted = actions.Completed;
		requestTask.Succeeded -= Succeeded;
		requestTask.Failed -= Failed;
		requestTask.Completed -= Completed;
		requestTask = null;
		serviceActionsCompleted();
	}
	
	private void ImmediatelySucceeded()
	{
		actions.Succeeded();
		ImmediatelyCompleted();
	}
	
	private void ImmediatelyCompleted()
	{
		Action serviceActionsCompleted = actions.Completed;
		requestTask = null;
		actions = null;
		serviceActionsCompleted();
	}
}
