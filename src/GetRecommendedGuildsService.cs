/*
 * Fetches the recommended guild list and stores it, with a cache stamp, on the domain's guild list
 * object. Call always sends a new empty request; Start ignores calls while a request task is
 * pending, subscribes to the RPC task, and on success updateDomainHook runs UpdateDomain before
 * the caller's Succeeded. Failures go through the service error handler, which resends via
 * RetrySucceeded or reports via RetryFailed, and Completed unsubscribes and clears the task so the
 * next Call can send.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GetRecommendedGuildsService : Service
{
    #region Hookable Methods

    Action<Protos.GetRecommendedGuildsRequest, Protos.GetGuildSearchResponse, byte[]> updateDomainHook = (a, b, e) => {return;};
    /// <summary>
    /// The response code is stored even when no guilds come back.
    /// </summary>
    void UpdateDomain(Protos.GetRecommendedGuildsRequest request, Protos.GetGuildSearchResponse response, byte[] resultBytes)
    {
        _domain.LastGuildResponseCode = GuildHelper.GuildResponseProtoToEnum(response.ResponseCode);

        // A new list replaces RecommendedGuilds rather than appending to it; an empty response
        // leaves an empty list.
        List<GuildDO> guilds = new List<GuildDO>();

        foreach (Protos.GuildData data in response.GuildData)
        {
            GuildDO guild = GuildHelper.GuildDataToGuildDO(data);
            guilds.Add(guild);
            if (Debug.isDebugBuild)
            {
                this.Log("Recommended Guild: " + guild.ToString());
            }

        }

        _domain.GuildListDO.RecommendedGuilds = guilds;
        // Stamped only after the new list is assigned.
        _domain.GuildListDO.CacheTimestamp.Cache();
    }

    #endregion
    #region Hook Management

    ~GetRecommendedGuildsService()
    {
        updateDomainHook = (a, b, e) => {return;};
    }

    #endregion
    #region Call

    public delegate bool ReturnsBoolDelegate();

    ReturnsBoolDelegate useServerHook = () => {return true;};

	public GetRecommendedGuildsService()
	{
        updateDomainHook = this.UpdateDomain;
	}

    public void Call(ServiceActions serviceActions)
    {
        // No parameters are taken, so each call sends a fresh default request.
        Start(serviceActions, new Protos.GetRecommendedGuildsRequest());
    }

    #endregion
    #region Service

    ServiceActions                  actions = null;
    Protos.GetRecommendedGuildsRequest originalRequest = null;
    GuildRpc.GetGuildSearchResponseTask requestTask = null;
    int                             retryCount = 0;

    void Start(ServiceActions serviceActions, Protos.GetRecommendedGuildsRequest request)
    {  
        // Reset before the pending check, so a call during a pending request zeroes the count and
        // returns without replacing actions.
        retryCount = 0;
        if (requestTask != null)
        {
            return;
        }

        actions = serviceActions;

        if (useServerHook())
        {
            originalRequest = request;
            requestTask = GuildRpc.GetRecommendedGuilds(request, serviceActions);
            requestTask.Succeeded += Succeeded;
            requestTask.Failed += Failed;
            requestTask.Completed += Completed;
        }
        else
        {
            ImmediatelySucceeded();
        }
    }

    void Succeeded(GuildRpc.GetGuildSearchResponseTask response)
    {
        updateDomainHook(originalRequest, response.Result, response.ResultBytes);

        actions.Succeeded();
    }

    void Failed(GuildRpc.GetGuildSearchResponseTask response)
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

    void Completed(GuildRpc.GetGuildSearchResponseTask response)
    {
        // Captured before the task is cleared; the callback runs once a new Call can start.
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
