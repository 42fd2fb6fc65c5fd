/*
 * Buys a prestige slot for a single unit through StoreRpc and, when the server answers SUCCESS,
 * replaces that unit in the roster with the upgraded unit returned by the server and deducts the
 * gem cost. The latest response code stays readable through LastResponseCode because a declined
 * purchase still reaches the caller as success. One request is pending at a time; failures go to a
 * ServiceErrorHandler and Completed clears the task before the caller's completion callback.
 */
using System;

public class BuyPrestigeSlotService : Service
{
	public delegate bool ReturnsBoolDelegate();

	private Action<Protos.BuyPrestigeSlotRequest, Protos.BuyPrestigeSlotResponse, byte[]> updateDomainHook = delegate
	{
	};

	private ReturnsBoolDelegate useServerHook = () => true;

	/// <summary>
	/// Holds the code from the most recent successful response, including non-success codes.
	/// </summary>
	private Protos.PrestigeSlotCode m_lastResponseCode;

	private ServiceActions actions;

	private Protos.BuyPrestigeSlotRequest originalRequest;

	private StoreRpc.BuyPrestigeSlotResponseTask requestTask;

	private int retryCount;

	public Protos.PrestigeSlotCode LastResponseCode
	{
		get
		{
			return m_lastResponseCode;
		}
	}

	public BuyPrestigeSlotService()
	{
		this.updateDomainHook = new Action<Protos.BuyPrestigeSlotRequest, Protos.BuyPrestigeSlotResponse, byte[]>(UpdateDomain);
	}

	private void UpdateDomain(Protos.BuyPrestigeSlotRequest request, Protos.BuyPrestigeSlotResponse response, byte[] resultBytes)
	{
		// Stored before the check so callers can tell a declined purchase from a completed one; on
		// any other code the roster and wallet are not changed.
		m_lastResponseCode = response.ResponseCode;
		if (m_lastResponseCode == Protos.PrestigeSlotCode.SUCCESS)
		{
			// The roster receives a unit built from the server's copy rather than altering the
			// local unit, keyed by the request's unit id.
			_domain.Roster.UnitUnlockedPrestigeSlot(request.UnitId, UnitUtil.CreateUnitDO(response.Unit));
			// Wallet entry 1 is reduced by the returned cost, for example 300 minus 50 gives 250,
			// then listeners are notified.
			_domain.Player.Wallet[1] -= response.GemCost;
			_domain.Player.WalletChanged();
		}
	}

	~BuyPrestigeSlotService()
	{
		this.updateDomainHook = delegate
		{
		};
	}

	public void Call(ServiceActions serviceActions, Protos.BuyPrestigeSlotRequest request)
	{
		Start(serviceActions, request);
	}

	private void Start(ServiceActions serviceActions, Protos.BuyPrestigeSlotRequest request)
	{
		retryCount = 0;
		// Calls made while a purchase is pending return here without notifying their actions.
		if (requestTask != null)
		{
			return;
		}
		actions = serviceActions;
		if (useServerHook())
		{
			originalRequest = request;
			requestTask = StoreRpc.BuyPrestigeSlot(request, serviceActions);
			requestTask.Succeeded += Succeeded;
			requestTask.Failed += Failed;
			requestTask.Completed += Completed;
		}
		else
		{
			ImmediatelySucceeded();
		}
	}

	private void Succeeded(StoreRpc.BuyPrestigeSlotResponseTask response)
	{
		// The roster and wallet are updated before the caller's Succeeded runs.
		updateDomainHook(originalRequest, response.Result, response.ResultBytes);
		actions.Succeeded();
	}

	/// <summary>
	/// retryCount is passed by reference; the handler restarts through RetrySucceeded or reports
	/// through RetryFailed.
	/// </summary>
	private void Failed(StoreRpc.BuyPrestigeSlotResponseTask response)
	{
		(_serviceErrorHandler ?? Injector.Instance.Get<ServiceErrorHandler>()).HandleServiceError<StoreRpc.BuyPrestigeSlotResponseTask>(ref retryCount, response, RetrySucceeded, RetryFailed);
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

	private void Completed(StoreRpc.BuyPrestigeSlotResponseTask response)
	{
		// Clearing requestTask before the callback lets it issue a new Call.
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

	/// <summary>
	/// Also drops the actions reference after capturing its completion callback.
	/// </summary>
	private void ImmediatelyCompleted()
	{
		Action completed = actions.Completed;
		requestTask = null;
		actions = null;
		completed();
	}
}
