/*
 * Signs in with Google over AuthRpc and, on success, copies the returned credentials into the
 * shared domain's Authentication record before notifying the caller. Call forwards to Start, which
 * keeps at most one request pending, stores the request for retries and hooks the task's
 * Succeeded, Failed and Completed events. Failures go to a ServiceErrorHandler, which either
 * restarts with the stored request or reports a message. Completed unhooks the task and clears it
 * before running the caller's completion callback.
 */
using System;

public class AuthGoogleService : Service
{
	public delegate bool ReturnsBoolDelegate();

	/// <summary>
	/// Runs on success; the constructor points it at UpdateDomain and the finalizer swaps it back
	/// to a no-op.
	/// </summary>
	private Action<Protos.AuthGoogleRequest, Protos.AuthGoogleResponse, byte[]> updateDomainHook = delegate
	{
	};

	/// <summary>
	/// Nothing in this class reassigns this hook; if it returned false, Start would report success
	/// and completion at once without contacting the server.
	/// </summary>
	private ReturnsBoolDelegate useServerHook = () => true;

	private ServiceActions actions;

	private Protos.AuthGoogleRequest originalRequest;

	private AuthRpc.AuthGoogleResponseTask requestTask;

	private int retryCount;

	public AuthGoogleService()
	{
		this.updateDomainHook = new Action<Protos.AuthGoogleRequest, Protos.AuthGoogleResponse, byte[]>(UpdateDomain);
	}

	private void UpdateDomain(Protos.AuthGoogleRequest request, Protos.AuthGoogleResponse response, byte[] resultBytes)
	{
		this._domain.Authentication.AuthId = response.AuthId;
		this._domain.Authentication.AuthToken = response.AuthToken;
		this._domain.Authentication.BindChallenge = response.BindChallenge;
		// A Google login always leaves the guest state, whatever IsGuest held before.
		this._domain.Authentication.IsGuest = false;
		this._domain.Authentication.ConflictingPlayers = response.ConflictingPlayer;
		// The telemetry event goes out only when the response sets IsFirstFacebookLogin.
		if (response.IsFirstFacebookLogin)
		{
			Injector.Instance.Get<PrototypeSynergyService>().SendGameTelemetryEvent(2404, SynergyTrackingEventKey.None, string.Empty, SynergyTrackingEventKey.None, string.Empty, SynergyTrackingEventKey.None, string.Empty);
		}
	}

	~AuthGoogleService()
	{
		this.updateDomainHook = delegate
		{
		};
	}

	public void Call(ServiceActions serviceActions, Protos.AuthGoogleRequest request)
	{
		Start(serviceActions, request);
	}

	private void Start(ServiceActions serviceActions, Protos.AuthGoogleRequest request)
	{
		retryCount = 0;
		// A call made while a request is pending returns here, and the actions passed with it get
		// no callbacks.
		if (requestTask != null)
		{
			return;
		}
		actions = serviceActions;
		if (useServerHook())
		{
			originalRequest = request;
			requestTask = AuthRpc.DoAuthGoogle(request, serviceActions);
			requestTask.Succeeded += Succeeded;
			requestTask.Failed += Failed;
			requestTask.Completed += Completed;
		}
		else
		{
			ImmediatelySucceeded();
		}
	}

	private void Succeeded(AuthRpc.AuthGoogleResponseTask response)
	{
		// The domain is updated before actions.Succeeded, so the caller's handler already sees the
		// new token.
		updateDomainHook(originalRequest, response.Result, response.ResultBytes);
		actions.Succeeded();
	}

	/// <summary>
	/// retryCount is passed by reference so the handler can count attempts; it calls RetrySucceeded
	/// to resend originalRequest or RetryFailed to report the message.
	/// </summary>
	private void Failed(AuthRpc.AuthGoogleResponseTask response)
	{
		(_serviceErrorHandler ?? Injector.Instance.Get<ServiceErrorHandler>()).HandleServiceError<AuthRpc.AuthGoogleResponseTask>(ref retryCount, response, RetrySucceeded, RetryFailed);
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

	private void Completed(AuthRpc.AuthGoogleResponseTask response)
	{
		// The callback is captured and requestTask cleared first, so the callback can start a new
		// Call without Start's pending check dropping it.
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
