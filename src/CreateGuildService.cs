/*
 * Sends a create-guild request through GuildRpc. On a SUCCESS code it stores the new guild on the
 * player and sets the gold balance the server reports. The response code is recorded on the domain
 * as an enum whatever its value. Call and Start send the request and wire up the task, Succeeded
 * applies UpdateDomain before the caller's Succeeded, Failed goes to the ServiceErrorHandler, and
 * Completed detaches the handlers.
 */
using System;
using UnityEngine;

public class CreateGuildService : Service
{
    // state vars
    private ServiceActions actions = null;
    private Protos.CreateGuildRequest originalRequest;
    GuildRpc.CreateGuildResponseTask requestTask;
    int retryCount;
    public delegate bool ReturnsBoolDelegate();
    private System.Action<Protos.CreateGuildRequest, Protos.CreateGuildResponse, byte[]>
        updateDomainHook = delegate (Protos.CreateGuildRequest request, Protos.CreateGuildResponse response, byte[] resultBytes)
        {
        };

    private ReturnsBoolDelegate useServerHook = delegate ()
    {
        return true;
    };

    public CreateGuildService() : base()
    {
        updateDomainHook = UpdateDomain;
    }

    private void UpdateDomain(Protos.CreateGuildRequest request, Protos.CreateGuildResponse response, byte[] resultBytes)
    {
        // The code is converted through GuildHelper and stored before the success check, so
        // failures are recorded too.
        _domain.LastGuildResponseCode = GuildHelper.GuildResponseProtoToEnum(response.ResponseCode);

        if (response.ResponseCode == Protos.GuildResponseCode.SUCCESS)
        {
            _domain.Player.Guild = GuildHelper.GuildDataToGuildDO(response.GuildData);

            var wallet = _domain.Player.Wallet;
            // Gold is set to the server's remaining balance rather than reduced locally, so no
            // local cost figure is needed.
            wallet[CurrencyType.GOLD] = response.PlayerRemainingGold;
            // Called after the direct wallet edit to signal the change.
            _domain.Player.WalletChanged();
        }
    }

    ~CreateGuildService()
    {
        updateDomainHook = delegate (Protos.CreateGuildRequest request, Protos.CreateGuildResponse response, byte[] resultBytes)
	    {
	    };
    }

    public void Call(ServiceActions serviceActions, Protos.CreateGuildRequest request)
    {
        Start(serviceActions, request);
    }

    void Start(ServiceActions serviceActions, Protos.CreateGuildRequest request)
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
            requestTask = GuildRpc.CreateGuild(request, serviceActions);
            requestTask.Succeeded += Succeeded;
            requestTask.Failed += Failed;
            requestTask.Completed += Completed;
        }
        else
        {
            ImmediatelySucceeded();
        }
    }

    void Succeeded(GuildRpc.CreateGuildResponseTask response)
    {
        updateDomainHook(originalRequest, response.Result, response.ResultBytes);
        actions.Succeeded();
    }

    void Failed(GuildRpc.CreateGuildResponseTask response)
    {
       (_serviceErrorHandler ?? Injector.Instance.Get<ServiceErrorHandler>()).HandleServiceError(ref retryCount,
                                                 response, RetrySucceeded,
                                                 RetryFailed);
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

    void Completed(GuildRpc.CreateGuildResponseTask response)
    {
        System.Action action = actions.Completed;

        // The handlers are removed before the task reference is dropped, so a later event from
        // this task no longer reaches this service.
        requestTask.Succeeded -= Succeeded;
        requestTask.Failed -= Failed;
        requestTask.Completed -= Completed;
        requestTask = null;
        action();
    }

    void ImmediatelySucceeded()
    {
        actions.Succeeded();
        ImmediatelyCompleted();
    }

    void ImmediatelyCompleted()
    {
        System.Action action = actions.Completed;
        requestTask = null;
        actions = null;
        action();
    }
}
