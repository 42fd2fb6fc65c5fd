/*
 * Sends a Facebook auth request through AuthRpc.DoAuthFacebook and, on success, stores the
 * returned credentials and conflicting players in the domain's authentication state. Call goes
 * through Start, which subscribes Succeeded, Failed and Completed to the request task. Succeeded
 * writes the domain first and then notifies the caller, so its handlers see the new credentials.
 * Failed hands retry decisions to the service error handler, and Completed unsubscribes and clears
 * requestTask, which Start checks to drop calls while one is in flight.
 */
using System;
using UnityEngine;

public class AuthFacebookService : Service
{
    public delegate Boolean ReturnsBoolDelegate ();
    
    private ServiceActions actions;
    private Protos.AuthFacebookRequest originalRequest;
    private AuthRpc.AuthFacebookResponseTask requestTask;
    private int retryCount;
    
    private System.Action<Protos.AuthFacebookRequest,Protos.AuthFacebookResponse,byte[]> updateDomainHook = new System.Action<Protos.AuthFacebookRequest,Protos.AuthFacebookResponse,byte[]>((Protos.AuthFacebookRequest a, Protos.AuthFacebookResponse b, byte[] e) => {});
    private ReturnsBoolDelegate useServerHook = new ReturnsBoolDelegate(() => { return true;});
    
    public AuthFacebookService()
    {
        this.updateDomainHook = UpdateDomain;
    }
    
    private void UpdateDomain(Protos.AuthFacebookRequest request, Protos.AuthFacebookResponse response, byte[] resultBytes)
    {
        _domain.Authentication.AuthId  = response.AuthId;
        _domain.Authentication.AuthToken = response.AuthToken;
        _domain.Authentication.BindChallenge = response.BindChallenge;
        // Every reply that reaches here marks the player as no longer a guest.
        _domain.Authentication.IsGuest = false;
        _domain.Authentication.ConflictingPlayers = response.ConflictingPlayer;
        // Only a reply flagged as the first Facebook login sends this onboarding telemetry event,
        // with no keys and empty values.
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
    
    ~AuthFacebookService()
    {
        this.updateDomainHook = ((Protos.AuthFacebookRequest a, Protos.AuthFacebookResponse b, byte[] e) => {});
    }
    
    public void Call(ServiceActions serviceActions, Protos.AuthFacebookRequest request)
    {
        Start(serviceActions, request);
    }
    
    private void Start(ServiceActions serviceActions, Protos.AuthFacebookRequest request)
    {
        // The retry count is reset on every Start, including the restart from RetrySucceeded, even
        // when the in-flight check below returns early.
        retryCount = 0;
        if (requestTask != null)
        {
            return;
        }
        
        actions = serviceActions;
        
        if (useServerHook())
        {
            originalRequest = request;
            requestTask = AuthRpc.DoAuthFacebook(request, serviceActions);
            requestTask.Succeeded += Succeeded;
            requestTask.Failed += Failed;
            requestTask.Completed += Completed;
        }
        else
        {
            this.ImmediatelySucceeded();
        }
    }
    
    private void Succeeded(AuthRpc.AuthFacebookResponseTask response)
    {
        updateDomainHook(originalRequest, response.Result, response.ResultBytes);
        actions.Succeeded();
    }
    
    /// <summary>
    /// Uses the injected handler when set, otherwise one from the Injector.
    /// </summary>
    private void Failed(AuthRpc.AuthFacebookResponseTask response)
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
    
    private void Completed(AuthRpc.AuthFacebookResponseTask response)
    {
        // Captured before the task is unhooked; actions itself is kept so a later retry can reuse
        // it.
        var resultHandler = actions.Completed;
        
        requestTask.Succeeded -= Succeeded;
        requestTask.Failed -= Failed;
        requestTask.Completed -= Completed;
        requestTask = null;
        
        resultHandler();
    }
    
    private void ImmediatelySucceeded()
    {
        actions.Succeeded();
        ImmediatelyCompleted();
    }
    
    /// <summary>
    /// Unlike Completed, this path also clears actions; the handler was read first, so it still
    /// runs.
    /// </summary>
    private void ImmediatelyCompleted()
    {
        var resultHandler = actions.Completed;
        
        requestTask = null;
        actions = null;
        
        
        resultHandler();
    }
}
