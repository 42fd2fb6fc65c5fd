/*
 * Claims a proving-grounds event reward through PlayerRpc and applies the server's answer to the
 * local domain. Call hands the request to Start, which keeps the request and the caller's
 * ServiceActions and subscribes to the task's Succeeded, Failed and Completed events. On success
 * UpdateDomain refreshes missions, gallery entries and the player inventory and sends telemetry,
 * and only then is the caller told. Failures go to the ServiceErrorHandler, which may send the
 * request again through RetrySucceeded. Completed unsubscribes and clears requestTask before the
 * caller's completion callback runs.
 */
using System;
using System.Text;
using UnityEngine;

public class ClaimProvingGroundsRewardService : Service
{
	[Inject]
	private MissionsHelper _missionsHelper;
	[Inject]
	private TimeInfo _timeInfo;

    // state vars
    private ServiceActions actions = null;
    private Protos.ClaimProvingGroundsRewardRequest originalRequest;
    /// <summary>
    /// Non-null while a call is in flight; Start returns without sending while it is set.
    /// </summary>
    PlayerRpc.ClaimProvingGroundsRewardResponseTask requestTask;
    int retryCount;
    public delegate bool ReturnsBoolDelegate();
    /// <summary>
    /// Starts as a no-op; the constructor points it at UpdateDomain, so Succeeded runs the domain
    /// update through this field.
    /// </summary>
    private System.Action<Protos.ClaimProvingGroundsRewardRequest, Protos.ClaimProvingGroundsRewardResponse, byte[]>
        updateDomainHook = delegate (Protos.ClaimProvingGroundsRewardRequest request, Protos.ClaimProvingGroundsRewardResponse response, byte[] resultBytes)
        {
        };

    /// <summary>
    /// Always true here, so Start takes the RPC path and the ImmediatelySucceeded branch is not
    /// reached.
    /// </summary>
    private ReturnsBoolDelegate useServerHook = delegate ()
    {
        return true;
    };

    public ClaimProvingGroundsRewardService() : base()
    {
        updateDomainHook = UpdateDomain;
    }

    private void UpdateDomain(Protos.ClaimProvingGroundsRewardRequest request, Protos.ClaimProvingGroundsRewardResponse response, byte[] resultBytes)
    {
		_missionsHelper.UpdateMissionsFromProto(response.Achievement);

		foreach (Protos.GalleryEntry entry in response.GalleryEntry)
        {
            // Gallery ids arrive as strings; a non-numeric id makes Int32.Parse throw before the
            // rest of the update runs.
            UnitDefinitionDO unitDef = _domain.UnitDefinitions.UnitDefinitions[Int32.Parse(entry.Id)];
            unitDef.ProcessGalleryEntry(entry, false);
        }
        // The whole award list is applied to the inventory before any telemetry is sent.
        _domain.Player.UpdateFromInventoryDelta(response.Award);
        foreach(var increment in response.Award)
        {
            foreach(var rune in increment.Rune)
            {
                _synergyProxy.SendGameTelemetryEvent(2386, SynergyTrackingEventKey.KEY_1, rune.RuneDefId, SynergyTrackingEventKey.KEY_2,"PVP_Payout", SynergyTrackingEventKey.KEY_3, "Awarded");
            }
            foreach(var unit in increment.Unit)
            {
                _synergyProxy.SendGameTelemetryEvent(2386, SynergyTrackingEventKey.KEY_1,"" + unit.DefinitionId, SynergyTrackingEventKey.KEY_2,"PVP_Payout", SynergyTrackingEventKey.KEY_3, "Awarded");
            }
            foreach(var item in increment.Item)
            {
                // Only item ids 4 and 1 produce a required event, each carrying the quantity as
                // text; other items send nothing.
                if(item.Id == 4)
                {
                    _synergyProxy.SendRequiredTelemetryEvent(40011, SynergyTrackingEventKey.KEY_3,"" + item.Quantity,SynergyTrackingEventKey.KEY_2,"PvE Payout", SynergyTrackingEventKey.KEY_1,"");
                }
                if(item.Id == 1)
                {
                    _synergyProxy.SendRequiredTelemetryEvent(40012, SynergyTrackingEventKey.KEY_3,"" + item.Quantity,SynergyTrackingEventKey.KEY_2,"PvE Payout", SynergyTrackingEventKey.KEY_1,"");
                }
            }
        }
        //synergy
        GameEventDO gameEventDO = _domain.GameEvents.GetGameEventUsingId(request.EventId);
		// Event telemetry is skipped when the request's event id is not found.
		if(gameEventDO != null)
		{
			// Seconds since the event ended, divided by 86400 and floored: 200000 seconds after
			// the end gives 2.31, sent as "2", while a current time 3600 seconds before the end
			// gives -0.04, sent as "-1".
			string numberOfDaysSinceEvent = Math.Floor((_domain.DeviceInfo.ServerAdjustedCurrentTime - gameEventDO.EndTime) / 86400d).ToString();
			_synergyProxy.SendGameTelemetryEvent(2594, SynergyTrackingEventKey.KEY_1, request.EventId, SynergyTrackingEventKey.KEY_2, numberOfDaysSinceEvent, SynergyTrackingEventKey.KEY_3, _domain.Player.Level.ToString());
		}
    }

    ~ClaimProvingGroundsRewardService()
    {
        updateDomainHook = delegate (Protos.ClaimProvingGroundsRewardRequest request, Protos.ClaimProvingGroundsRewardResponse response, byte[] resultBytes)
	    {
	    };
    }

    public void Call(ServiceActions serviceActions, Protos.ClaimProvingGroundsRewardRequest request)
    {
        Start(serviceActions, request);
    }

    void Start(ServiceActions serviceActions, Protos.ClaimProvingGroundsRewardRequest request)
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
            requestTask = PlayerRpc.ClaimProvingGroundsReward(request, serviceActions);
            requestTask.Succeeded += Succeeded;
            requestTask.Failed += Failed;
            requestTask.Completed += Completed;
        }
        else
        {
            ImmediatelySucceeded();
        }
    }

    void Succeeded(PlayerRpc.ClaimProvingGroundsRewardResponseTask response)
    {
        // The domain is updated before the caller's Succeeded runs, so its handler already sees
        // the new state.
        updateDomainHook(originalRequest, response.Result, response.ResultBytes);
        actions.Succeeded();
    }

    /// <summary>
    /// The handler gets the retry counter by reference and calls RetrySucceeded to send again or
    /// RetryFailed to report the message.
    /// </summary>
    void Failed(PlayerRpc.ClaimProvingGroundsRewardResponseTask response)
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

    void Completed(PlayerRpc.ClaimProvingGroundsRewardResponseTask response)
    {
        // The caller's callback is captured first; requestTask is cleared before it runs, so the
        // callback can start a new call without hitting Start's guard.
        System.Action action = actions.Completed;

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
