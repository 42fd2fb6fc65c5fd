/*
 * Sends a Game Center auth request through AuthRpc.DoAuthGameCenter and, on success, logs the
 * reply and stores its credentials and conflicting players in the domain's authentication state.
 * Call goes through Start, which subscribes Succeeded, Failed and Completed on the request task,
 * and the domain is written before the caller's success handler runs. Failed lets the service
 * error handler retry via RetrySucceeded, which resends the stored request, or give up via
 * RetryFailed. Completed unsubscribes and clears requestTask so the next Call is not dropped.
 */
using System;
using UnityEngine;

public class AuthGameCenterService : Service
{
    public delegate Boolean ReturnsBoolDelegate ();

    private ServiceActions actions;
    private Protos.AuthGameCenterRequest originalRequest;
    private AuthRpc.AuthGameCenterResponseTask requestTask;
    private int retryCount;

    private System.Action<Protos.AuthGameCenterRequest,Protos.AuthGameCenterResponse,byte[]> updateDomainHook = new System.Action<Protos.AuthGameCenterRequest,Protos.AuthGameCenterResponse,byte[]>((Protos.AuthGameCenterRequest a, Protos.AuthGameCenterResponse b, byte[] e) => {});
    /// <summary>
    /// Defaults to true, so Start takes the server path unless this delegate is replaced.
    /// </summary>
    private ReturnsBoolDelegate useServerHook = new ReturnsBoolDelegate(() => { return true;});

    public AuthGameCenterService() {
        this.updateDomainHook = UpdateDomain;
    }

    private void UpdateDomain(Protos.AuthGameCenterRequest request, Protos.AuthGameCenterResponse response, byte[] resultBytes)
    {
        // The log prints the auth ID, bind challenge and conflict count, but not the token.
        this.Log("AuthGameCenterResponse:\n" +
                "\t response.AuthId = " + response.AuthId +
                "\n\t response.AuthToken\t = <redacted>" +
                "\n\t response.BindChallenge = " + response.BindChallenge +
                "\n\t response.ConflictingPlayer.Count = " + response.ConflictingPlayer.Count
                );
        _domain.Authentication.AuthId = response.AuthId;
        _domain.Authentication.AuthToken = response.AuthToken;
        _domain.Authentication.BindChallenge = response.BindChallenge;
        _domain.Authentication.IsGuest = false;
        _domain.Authentication.ConflictingPlayers = response.ConflictingPlayer;
        // Reads the same IsFirstFacebookLogin flag as the Facebook service and, when it is set,
        // sends the same onboarding event with empty values.
        if (response.IsFirstFacebookLogin)
        {
            Injector.Instance.Get<PrototypeSynergyService>().SendGameTelemetryEvent(
                SynergyTrackingEventId.ONBOARDING_DATA_GATHERING_SETUP_CONFIRM_DATA_GATHERING_COMPLETION,
                SynergyTrackingEventKey.NONE,
                string.Empty,
                SynergyTrackingEventKey.NONE,
                string.Empty,
                SynergyTrackingEventKey.NONE,
                string.Empty);
        }
    }

    ~AuthGameCenterService() 
    {
        this.updateDomainHook = ((Protos.AuthGameCenterRequest a, Protos.AuthGameCenterResponse b, byte[] e) => {});
    }

    public void Call(ServiceActions serviceActions, Protos.AuthGameCenterRequest request)
    {
        Start(serviceActions, request);
    }

    private void Start(ServiceActions serviceActions, Protos.AuthGameCenterRequest request)
    {
        retryCount = 0;
        // A non-null requestTask means a request is in flight; this call is dropped without
        // notifying its ServiceActions.
        if (requestTask != null)
        {
            return;
        }

        actions = serviceActions;

        if (useServerHook()) {
            originalRequest = request;
            requestTask = AuthRpc.DoAuthGameCenter(request, serviceActions);
            requestTask.Succeeded += Succeeded;
            requestTask.Failed += Failed;
            requestTask.Completed += Completed;
        } else {
            this.ImmediatelySucceeded();
        }
    }

    private void Succeeded(AuthRpc.AuthGameCenterResponseTask response)
    {
        updateDomainHook(originalRequest, response.Result, response.ResultBytes);
        actions.Succeeded();
    }

    /// <summary>
    /// retryCount goes by reference so the handler can raise it across attempts.
    /// </summary>
    private void Failed(AuthRpc.AuthGameCenterResponseTask response)
    {
        (this._serviceErrorHandler ?? Injector.Instance.Get<ServiceErrorHandler>() ).HandleServiceError(ref retryCount, response, RetrySucceeded, RetryFailed);
    }

    private void RetrySucceeded()
    {
        retryCount = 0;
        Start(actions, originalRequest);
    }

    private void RetryFailed(String message)
    {
        actions.Failed(message);
    }

    private void Completed(AuthRpc.AuthGameCenterResponseTask response)
    {
        var resultHandler = actions.Completed;

        // All three handlers are removed so the finished task no longer calls back into this
        // service.
        requestTask.Succeeded -= Succeeded;
        requestTask.Failed -= Failed;
        requestTask.Completed -= Completed;
        requestTask = null;

        resultHandler();
    }

    private void ImmediatelySucceeded() {
        actions.Succeeded();
        ImmediatelyCompleted();
    }

    private void ImmediatelyCompleted() {
        // The handler is read before actions is cleared, since reading Completed through a null
        // field would throw.
        var resultHandler = actions.Completed;

        requestTask = null;
        actions = null;


        resultHandler();
    }
}
