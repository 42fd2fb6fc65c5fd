/*
 * Sends a squad update through UnitRpc and, on success, merges the returned achievement data into
 * the missions helper. Only one request task is tracked at a time; further calls are ignored until
 * Completed clears it. The caller's actions are kept for the success, failure and completion
 * callbacks. Failures are retried or reported through the shared error handler.
 */
using Protos;

public class UpdateSquadService : Service
{
	public delegate bool ReturnsBoolDelegate();

	[Inject]
	private MissionsHelper _missionsHelper;

	private ServiceActions actions;

	private UpdateSquadRequest originalRequest;

	private UnitRpc.UpdateSquadResponseTask requestTask;

	private int retryCount;

	private System.Action<UpdateSquadRequest, UpdateSquadResponse, byte[]> updateDomainHook = delegate
	{
	};

	private ReturnsBoolDelegate useServerHook = () => true;

	public UpdateSquadService()
	{
		updateDomainHook = UpdateDomain;
	}

	~UpdateSquadService()
	{
		updateDomainHook = delegate
		{
		};
	}

	private void UpdateDomain(UpdateSquadRequest request, UpdateSquadResponse response, byte[] resultBytes)
	{
		// The boolean returned by UpdateMissionsFromProto is discarded, so no achievements are
		// unlocked here.
		_missionsHelper.UpdateMissionsFromProto(response.Achievement);
	}

	public void Call(ServiceActions serviceActions, UpdateSquadRequest request)
	{
		Start(serviceActions, request);
	}

	private void Start(ServiceActions serviceActions, UpdateSquadRequest request)
	{
		retryCount = 0;
		if (requestTask != null)
		{
			return;
		}
		actions = serviceActions;
		if (useServerHook())
		{
			// The request is stored only on the server path, because RetrySucceeded replays it.
			originalRequest = request;
			requestTask = UnitRpc.UpdateSquad(request, serviceActions);
			requestTask.Succeeded += Succeeded;
			requestTask.Failed += Failed;
			requestTask.Completed += Completed;
		}
		else
		{
			ImmediatelySucceeded();
		}
	}

	private void Succeeded(UnitRpc.UpdateSquadResponseTask response)
	{
		updateDomainHook(originalRequest, response.Result, response.ResultBytes);
		actions.Succeeded();
	}

	private void Failed(UnitRpc.UpdateSquadResponseTask response)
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

	private void Completed(UnitRpc.UpdateSquadResponseTask response)
	{
		// Completed leaves the actions field set. Only the local path in ImmediatelyCompleted
		// clears it.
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
		// The callback is captured before the actions field is nulled, so it can still run.
		System.Action completed = actions.Completed;
		requestTask = null;
		actions = null;
		completed();
	}
}
