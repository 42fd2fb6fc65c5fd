/*
 * Signs in as a guest over AuthRpc, storing the returned id and token in the domain and sending a
 * telemetry event that carries the new id. Start, the event handlers and the retry path follow the
 * same pattern as the other services: one pending request, stored for retries, with errors routed
 * to a ServiceErrorHandler and the task cleared before the completion callback runs.
 */
using System;

public class AuthGuestService : Service
{
	public delegate bool ReturnsBoolDelegate();

	/// <summary>
	/// Starts as a no-op; the constructor points it at UpdateDomain and the finalizer resets it.
	/// </summary>
	private Action<Protos.AuthGuestRequest, Protos.AuthGuestResponse, byte[]> updateDomainHook = delegate
	{
	};

	private ReturnsBoolDelegate useServerHook = () => true;

	private ServiceActions actions;

	private Protos.AuthGuestRequest originalRequest;

	private AuthRpc.AuthGuestResponseTask requestTask;

	private int retryCount;

	public AuthGuestService()
	{
		this.updateDomainHook = new Action<Protos.AuthGuestRequest, Protos.AuthGuestResponse, byte[]>(UpdateDomain);
	}

	private void UpdateDomain(Protos.AuthGuestRequest request, Protos.AuthGuestResponse response, byte[] resultBytes)
	{
		// AuthId is assigned before the telemetry call so the event reports the id just received
		// rather than an earlier one.
		this._domain.Authentication.AuthId = response.AuthId;
		this._domain.Authentication.AuthToken = response.AuthToken;
		this._synergyProxy.SendGameTelemetryEvent(2385, SynergyTrackingEventKey.Id, this._domain.Authentication.AuthId, SynergyTrackingEventKey.None, string.Empty, SynergyTrackingEventKey.None, string.Empty);
	}

	~AuthGuestService()
	{
		this.updateDomainHook = delegate
		{
		};
	}

	public void Call(ServiceActions serviceActions, Protos.AuthGuestRequest request)
	{
		Start(serviceActions, request);
	}

	private void Start(ServiceActions serviceActions, Protos.AuthGuestRequest request)
	{
		retryCount = 0;
		// Calls made while a request is pending are ignored and their actions never fire.
		if (requestTask != null)
		{
			return;
		}
		actions = serviceActions;
		if (useServerHook())
		{
			originalRequest = request;
			requestTask = AuthRpc.DoAuthGuest(request, serviceActions);
			requestTask.Succeeded += Succeeded;
			requestTask.Failed += Failed;
			requestTask.Completed += Completed;
		}
		else
		{
			ImmediatelySucceeded();
		}
	}

	private void Succeeded(AuthRpc.AuthGuestResponseTask response)
	{
		// The domain changes before the caller's Succeeded runs.
		updateDomainHook(originalRequest, response.Result, response.ResultBytes);
		actions.Succeeded();
	}

	/// <summary>
	/// The handler receives retryCount by reference and either restarts via RetrySucceeded or
	/// reports through RetryFailed.
	/// </summary>
	private void Failed(AuthRpc.AuthGuestResponseTask response)
	{
		(_serviceErrorHandler ?? Injector.Instance.Get<ServiceErrorHandler>()).HandleServiceError<AuthRpc.AuthGuestResponseTask>(ref retryCount, response, RetrySucceeded, RetryFailed);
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

	private void Completed(AuthRpc.AuthGuestResponseTask response)
	{
		// Clearing requestTask before invoking the callback lets that callback issue another Call.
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
		// Unlike Completed, this path also drops the actions reference after capturing its
		// callback.
		Action completed = actions.Completed;
		requestTask = null;
		actions = null;
		completed();
	}
}
