/*
 * Sends an unlock request for a nexus event and, once the server succeeds, applies the result to
 * local state. Start ignores calls while a task is pending. It stores the caller's actions and the
 * request, and wires the task's events so that success updates the domain before notifying the
 * caller. Errors pass through the shared error handler, which can replay the stored request.
 * Completed detaches the handlers so the service can be reused.
 */
using Protos;

public class UnlockNexusEventService : Service
{
	public delegate bool ReturnsBoolDelegate();

	private ServiceActions actions;

	private UnlockNexusEventRequest originalRequest;

	private PlayerRpc.UnlockNexusEventResponseTask requestTask;

	private int retryCount;

	private System.Action<UnlockNexusEventRequest, UnlockNexusEventResponse, byte[]> updateDomainHook = delegate
	{
	};

	private ReturnsBoolDelegate useServerHook = () => true;

	public UnlockNexusEventService()
	{
		updateDomainHook = UpdateDomain;
	}

	~UnlockNexusEventService()
	{
		updateDomainHook = delegate
		{
		};
	}

	private void UpdateDomain(UnlockNexusEventRequest request, UnlockNexusEventResponse response, byte[] resultBytes)
	{
		// The event is found by the id the server returns, not by anything in the request.
		NexusMapEventDO nexusMapEventDO = _domain.NexusMapEventCollection.FindNexusMapEvent(response.NexusEventId);
		nexusMapEventDO.MostRecentUnlockedTime = response.TimeUnlockedUnixTime;
		// The run count is reset to the event's after-unlock value, not added to what remains.
		nexusMapEventDO.RemainingRuns = nexusMapEventDO.AvailableRunsAfterUnlock;
		// The wallet takes the server's quantity as an absolute value. For example, a response
		// quantity of 3 leaves 3 whatever the wallet held before.
		_domain.Player.Wallet[response.InvItemId] = response.InvItemQty;
		// Progress is reset on every map belonging to the unlocked event.
		foreach (NexusMapDO map in nexusMapEventDO.Maps)
		{
			map.ResetProgressNexus();
		}
		// The telemetry reports the unlocking item and quantity configured on the event, as
		// strings, along with the event id.
		_synergyProxy.SendGameTelemetryEvent(40034, SynergyTrackingEventKey.EventUnlock, nexusMapEventDO.UnlockedByItemId.ToString(), SynergyTrackingEventKey.EventAtsId, nexusMapEventDO.Id, SynergyTrackingEventKey.EventUnlockedByItemQuantity, nexusMapEventDO.UnlockedByItemQuantity.ToString());
	}

	public void Call(ServiceActions serviceActions, UnlockNexusEventRequest request)
	{
		Start(serviceActions, request);
	}

	private void Start(ServiceActions serviceActions, UnlockNexusEventRequest request)
	{
		// The counter is reset even when the guard below returns early. That ignored call never
		// gets a callback.
		retryCount = 0;
		if (requestTask != null)
		{
			return;
		}
		actions = serviceActions;
		if (useServerHook())
		{
			originalRequest = request;
			requestTask = PlayerRpc.UnlockNexusEvent(request, serviceActions);
			requestTask.Succeeded += Succeeded;
			requestTask.Failed += Failed;
			requestTask.Completed += Completed;
		}
		else
		{
			ImmediatelySucceeded();
		}
	}

	private void Succeeded(PlayerRpc.UnlockNexusEventResponseTask response)
	{
		updateDomainHook(originalRequest, response.Result, response.ResultBytes);
		actions.Succeeded();
	}

	private void Failed(PlayerRpc.UnlockNexusEventResponseTask response)
	{
		(_serviceErrorHandler ?? Injector.Instance.Get<ServiceErrorHandler>()).HandleServiceError(ref retryCount, response, RetrySucceeded, RetryFailed);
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

	private void Completed(PlayerRpc.UnlockNexusEventResponseTask response)
	{
		System.Action completed = actions.Completed;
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
		System.Action completed = actions.Completed;
		requestTask = null;
		actions = null;
		completed();
	}
}
