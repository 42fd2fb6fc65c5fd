/*
 * Sends the full-codex unlock request to the server through PlayerRpc and, on success, shows a
 * message whose button exits the game. Call runs Start, which ignores the call while a request
 * task exists, subscribes to the task's Succeeded, Failed and Completed events, and stores the
 * request and caller actions for retries. Failures go to the shared error handler, which either
 * replays Start or reports failure to the caller.
 */
using Protos;

public class UnlockFullCodexService : Service
{
	public delegate bool ReturnsBoolDelegate();

	private ServiceActions actions;

	private UnlockFullCodexRequest originalRequest;

	private PlayerRpc.UnlockFullCodexResponseTask requestTask;

	private int retryCount;

	private System.Action<UnlockFullCodexRequest, UnlockFullCodexResponse, byte[]> updateDomainHook = delegate
	{
	};

	private ReturnsBoolDelegate useServerHook = () => true;

	public UnlockFullCodexService()
	{
		updateDomainHook = UpdateDomain;
	}

	~UnlockFullCodexService()
	{
		updateDomainHook = delegate
		{
		};
	}

	private void UpdateDomain(UnlockFullCodexRequest request, UnlockFullCodexResponse response, byte[] resultBytes)
	{
		(_messageManager ?? Injector.Instance.Get<MessageManager>()).ShowMessage("Bye Bye", "You have unlocked the full codex library.\nPlease restart the game.", _lifecycleController.Exit);
	}

	public void Call(ServiceActions serviceActions, UnlockFullCodexRequest request)
	{
		Start(serviceActions, request);
	}

	private void Start(ServiceActions serviceActions, UnlockFullCodexRequest request)
	{
		retryCount = 0;
		if (requestTask != null)
		{
			return;
		}
		actions = serviceActions;
		if (useServerHook())
		{
			originalRequest = request;
			requestTask = PlayerRpc.UnlockFullCodex(request, serviceActions);
			// Each handler is detached again in Completed, so a later request task never calls
			// back into this one.
			requestTask.Succeeded += Succeeded;
			requestTask.Failed += Failed;
			requestTask.Completed += Completed;
		}
		else
		{
			ImmediatelySucceeded();
		}
	}

	private void Succeeded(PlayerRpc.UnlockFullCodexResponseTask response)
	{
		updateDomainHook(originalRequest, response.Result, response.ResultBytes);
		actions.Succeeded();
	}

	private void Failed(PlayerRpc.UnlockFullCodexResponseTask response)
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

	private void Completed(PlayerRpc.UnlockFullCodexResponseTask response)
	{
		System.Action completed = actions.Completed;
		requestTask.Succeeded -= Succeeded;
		requestTask.Failed -= Failed;
		requestTask.Completed -= Completed;
		// The task is cleared before the caller's callback runs, so that callback can issue a new
		// Call without Start ignoring it.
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
