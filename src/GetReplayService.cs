/*
 * Fetches a battle replay for the given request and hands both request and response to the battle
 * helper's replay update. Start ignores calls while a request task is pending and subscribes to
 * the RPC task; on success updateDomainHook, bound in the constructor, runs UpdateDomain before
 * the caller's Succeeded. Failures go through the service error handler, which resends via
 * RetrySucceeded or reports via RetryFailed, and Completed unsubscribes and clears the task.
 */
using UnityEngine;
using System;

public class GetReplayService : Service
{
    #region Members

    [Inject] DoBattleHelper _doBattleHelper;

    #endregion

    #region Hookable Methods

    Action<Protos.BattleReplayRequest, Protos.BattleReplayResponse, byte[]> updateDomainHook = (a, b, e) => {return;};
    void UpdateDomain(Protos.BattleReplayRequest request, Protos.BattleReplayResponse response, byte[] resultBytes)
    {
        // The request is passed along with the response, so the helper receives what was asked for
        // as well as what came back.
        _doBattleHelper.UpdateReplayDomain(request, response);
    }

    #endregion
    #region Hook Management

    ~GetReplayService()
    {
        updateDomainHook = (a, b, e) => {return;};
    }

    #endregion
    #region Call

    public delegate bool ReturnsBoolDelegate();

    ReturnsBoolDelegate useServerHook = () => {return true;};

	public GetReplayService()
	{
        updateDomainHook = this.UpdateDomain;
	}

    public void Call(ServiceActions serviceActions, Protos.BattleReplayRequest request)
    {
        Start(serviceActions, request);
    }

    #endregion
    #region Service

    ServiceActions              actions = null;
    Protos.BattleReplayRequest  originalRequest = null;
    BattleRpc.BattleReplayResponseTask requestTask = null;
    int                         retryCount = 0;

    /// <summary>
    /// retryCount is zeroed before the pending check, so a second Call during a pending request
    /// resets it and returns without using the new request.
    /// </summary>
    void Start(ServiceActions serviceActions, Protos.BattleReplayRequest request)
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
            requestTask = BattleRpc.GetReplay(request, serviceActions);
            requestTask.Succeeded += Succeeded;
            requestTask.Failed += Failed;
            requestTask.Completed += Completed;
        }
        else
        {
            ImmediatelySucceeded();
        }
    }

    void Succeeded(BattleRpc.BattleReplayResponseTask response)
    {
        // Domain update runs before the caller is told of success.
        updateDomainHook(originalRequest, response.Result, response.ResultBytes);

        actions.Succeeded();
    }

    void Failed(BattleRpc.BattleReplayResponseTask response)
    {
        var errorHandler = _serviceErrorHandler ?? Injector.Instance.Get<ServiceErrorHandler>();
        
        errorHandler.HandleServiceError(ref retryCount, response, RetrySucceeded, RetryFailed);
    }

    void RetrySucceeded()
    {
        retryCount = 0;

        Start(actions, originalRequest);
    }

    void RetryFailed(string message)
    {
        actions.Failed(message);
    }

    /// <summary>
    /// actions.Completed is read before the task is cleared, then run last so a new Call can start
    /// from inside it.
    /// </summary>
    void Completed(BattleRpc.BattleReplayResponseTask response)
    {
        Action updateUi = actions.Completed;

        requestTask.Succeeded -= Succeeded;
        requestTask.Failed -= Failed;
        requestTask.Completed -= Completed;
        requestTask = null;

        updateUi();
    }

    void ImmediatelySucceeded()
    {
        actions.Succeeded();

        ImmediatelyCompleted();
    }

    void ImmediatelyCompleted()
    {
        Action updateUi = actions.Completed;

        requestTask = null;
        actions = null;

        updateUi();
    }

    #endregion
}
