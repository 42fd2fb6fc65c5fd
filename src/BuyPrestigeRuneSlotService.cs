/*
 * Buys the prestige rune slot of one squad through StoreRpc and, when the server answers SUCCESS,
 * unlocks it on the squad at the request's index and deducts the returned gem cost. The response
 * code is kept in LastResponseCode so callers can see why a purchase was declined even though the
 * call itself reported success. Start, retries and completion follow the same pattern as the other
 * services: one pending request, errors sent to a ServiceErrorHandler, task cleared before the
 * completion callback.
 */
using System;

public class BuyPrestigeRuneSlotService : Service
{
	public delegate bool ReturnsBoolDelegate();

	private Action<Protos.BuySquadPrestigeRuneRequest, Protos.BuySquadPrestigeRuneResponse, byte[]> updateDomainHook = delegate
	{
	};

	private ReturnsBoolDelegate useServerHook = () => true;

	/// <summary>
	/// Exposed through LastResponseCode; set from each successful server response.
	/// </summary>
	private Protos.PrestigeSlotCode m_lastResponseCode;

	private ServiceActions actions;

	private Protos.BuySquadPrestigeRuneRequest originalRequest;

	private StoreRpc.BuySquadPrestigeRuneResponseTask requestTask;

	private int retryCount;

	/// <summary>
	/// Read this from the Succeeded callback: UpdateDomain has already stored the code by then.
	/// </summary>
	public Protos.PrestigeSlotCode LastResponseCode
	{
		get
		{
			return m_lastResponseCode;
		}
	}

	public BuyPrestigeRuneSlotService()
	{
		this.updateDomainHook = new Action<Protos.BuySquadPrestigeRuneRequest, Protos.BuySquadPrestigeRuneResponse, byte[]>(UpdateDomain);
	}

	private void UpdateDomain(Protos.BuySquadPrestigeRuneRequest request, Protos.BuySquadPrestigeRuneResponse response, byte[] resultBytes)
	{
		// The code is stored before the check, so non-success codes are also kept and the domain
		// is left unchanged for them.
		m_lastResponseCode = response.ResponseCode;
		if (m_lastResponseCode == Protos.PrestigeSlotCode.SUCCESS)
		{
			_domain.Squads.GetSquadAtIndex(request.SquadIndex).PrestigeRuneUnlocked = true;
			// The gem cost is subtracted on the client from wallet entry 1; a balance of 500 and a
			// cost of 100 leaves 400, and the Dictionary indexer throws KeyNotFoundException if
			// that entry is missing.
			_domain.Player.Wallet[1] -= response.GemCost;
			_domain.Player.WalletChanged();
		}
	}

	~BuyPrestigeRuneSlotService()
	{
		this.updateDomainHook = delegate
		{
		};
	}

	public void Call(ServiceActions serviceActions, Protos.BuySquadPrestigeRuneRequest request)
	{
		Start(serviceActions, request);
	}

	private void Start(ServiceActions serviceActions, Protos.BuySquadPrestigeRuneRequest request)
	{
		retryCount = 0;
		// A second call while one is pending is ignored.
		if (requestTask != null)
		{
			return;
		}
		actions = serviceActions;
		if (useServerHook())
		{
			originalRequest = request;
			requestTask = StoreRpc.BuySquadPrestigeRune(request, serviceActions);
			requestTask.Succeeded += Succeeded;
			requestTask.Failed += Failed;
			requestTask.Completed += Completed;
		}
		else
		{
			ImmediatelySucceeded();
		}
	}

	private void Succeeded(StoreRpc.BuySquadPrestigeRuneResponseTask response)
	{
		// UpdateDomain runs before actions.Succeeded, so the response code is current when the
		// caller checks it.
		updateDomainHook(originalRequest, response.Result, response.ResultBytes);
		actions.Succeeded();
	}

	/// <summary>
	/// The handler sees retryCount by reference and either restarts via RetrySucceeded or reports
	/// via RetryFailed.
	/// </summary>
	private void Failed(StoreRpc.BuySquadPrestigeRuneResponseTask response)
	{
		(_serviceErrorHandler ?? Injector.Instance.Get<ServiceErrorHandler>()).HandleServiceError<StoreRpc.BuySquadPrestigeRuneResponseTask>(ref retryCount, response, RetrySucceeded, RetryFailed);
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

	private void Completed(StoreRpc.BuySquadPrestigeRuneResponseTask response)
	{
		// requestTask is cleared before the callback so the callback can call again.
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
