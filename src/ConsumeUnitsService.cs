/*
 * Sends a consume-units request through UnitRpc and, on success, rebuilds the roster from the
 * result. The target unit and every seed unit listed in the request are removed, and the server's
 * updated unit is added in their place. Telemetry reports the updated unit, each consumed seed,
 * the XP gained and any promotion change. Start, Succeeded, Failed and Completed follow the same
 * call-and-retry pattern as the other services, and UpdateDomain runs through updateDomainHook
 * before the caller's Succeeded.
 */
using System;
using System.Text;
using UnityEngine;

public class ConsumeUnitsService : Service
{
    [Inject]
    private MissionsHelper _missionsHelper;
    // state vars
    private ServiceActions actions = null;
    private Protos.ConsumeUnitsRequest originalRequest;
    UnitRpc.ConsumeUnitsResponseTask requestTask;
    int retryCount;
    public delegate bool ReturnsBoolDelegate();
    private System.Action<Protos.ConsumeUnitsRequest, Protos.ConsumeUnitsResponse, byte[]>
        updateDomainHook = delegate (Protos.ConsumeUnitsRequest request, Protos.ConsumeUnitsResponse response, byte[] resultBytes)
        {
        };

    private ReturnsBoolDelegate useServerHook = delegate ()
    {
        return true;
    };

    public ConsumeUnitsService() : base()
    {
        updateDomainHook = UpdateDomain;
    }

    private void UpdateDomain(Protos.ConsumeUnitsRequest request, Protos.ConsumeUnitsResponse response, byte[] resultBytes)
    {
        // The updated unit is built from the response alone, so its XP, level and definition are
        // the post-consume values.
        UnitDO updatedUnit = UnitUtil.CreateUnitDO(response.Unit);
        //synergy
        _synergyProxy.SendGameTelemetryEvent(2399, SynergyTrackingEventKey.KEY_1, updatedUnit.UnitDefinitionId.ToString(), SynergyTrackingEventKey.KEY_2, updatedUnit.Level.ToString(), SynergyTrackingEventKey.KEY_3, updatedUnit.CritChance.ToString());
        // The original target is looked up before it is deleted, so its pre-consume XP and
        // promotion level stay available for the comparisons below.
        UnitDO originalUnit = _domain.Roster.GetUnitByUuid(request.TargetId);
        int originalXP = originalUnit.Xp;
        // Roster change events are suspended across the deletes and the add, and re-enabled once
        // the updated unit is in.
        _domain.Roster.SuspendChangeEvents = true;
        _domain.Roster.DeleteUnitByUuid(request.TargetId);
        //at this building heroes unit Ids to send to synergy
        StringBuilder allUnitsConsumedDefinationId = new StringBuilder();
        bool isSep = false;
        // Builds a comma-joined list of seed definition ids: seeds with ids 101 and 205 give
        // "101,205".
        foreach (string seedId in request.SeedId)
        {
            // Each seed is fetched before its delete so its definition id and rarity can still be
            // reported.
            UnitDO seedUnit = _domain.Roster.GetUnitByUuid(seedId);
            _domain.Roster.DeleteUnitByUuid(seedId);
            if(isSep)
            allUnitsConsumedDefinationId.Append(",");
        
            allUnitsConsumedDefinationId.Append(seedUnit.UnitDefinitionId);
            isSep = true;
            //synergy gathering
            _synergyProxy.SendGameTelemetryEvent(2395, SynergyTrackingEventKey.KEY_1, seedUnit.UnitDefinitionId.ToString(), SynergyTrackingEventKey.KEY_2, seedUnit.UnitDef.Rarity.ToString(), SynergyTrackingEventKey.KEY_3, _domain.Player.Level.ToString());
        }

        _domain.Roster.AddUnit(updatedUnit, true);
        int currentXP = updatedUnit.Xp;
        _domain.Roster.SuspendChangeEvents = false;

        _missionsHelper.UpdateMissionsFromProto(response.Achievement);
        //synergy
        int diffXp = currentXP - originalXP;
        // XP gained is the new XP minus the target's XP before consuming: 1200 before and 1500
        // after sends "300".
        _synergyProxy.SendGameTelemetryEvent(2678, SynergyTrackingEventKey.KEY_1, diffXp.ToString(), SynergyTrackingEventKey.KEY_2, allUnitsConsumedDefinationId.ToString(), SynergyTrackingEventKey.KEY_3, _domain.Player.Level.ToString());
        //send this event also when someone just promoted a unit
        if (originalUnit.UnitDef.PromotionLevel != updatedUnit.UnitDef.PromotionLevel)
        {
            // Fires only when the definition's promotion level differs between the target before
            // and the updated unit.
            _synergyProxy.SendGameTelemetryEvent(2396, SynergyTrackingEventKey.KEY_1, updatedUnit.UnitDefinitionId.ToString(), SynergyTrackingEventKey.KEY_2, updatedUnit.Level.ToString(), SynergyTrackingEventKey.KEY_3, updatedUnit.UnitDef.PromotionLevel.ToString());
        }

        // Gallery entries are processed last, after roster events are re-enabled and missions are
        // updated.
        foreach (Protos.GalleryEntry entry in response.GalleryEntry)
        {
            UnitDefinitionDO unitDef = _domain.UnitDefinitions.UnitDefinitions[Int32.Parse(entry.Id)];
            unitDef.ProcessGalleryEntry(entry, false);
        }
    }

    ~ConsumeUnitsService()
    {
        updateDomainHook = delegate (Protos.ConsumeUnitsRequest request, Protos.ConsumeUnitsResponse response, byte[] resultBytes)
	    {
	    };
    }

    public void Call(ServiceActions serviceActions, Protos.ConsumeUnitsRequest request)
    {
        Start(serviceActions, request);
    }

    void Start(ServiceActions serviceActions, Protos.ConsumeUnitsRequest request)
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
            requestTask = UnitRpc.ConsumeUnits(request, serviceActions);
            requestTask.Succeeded += Succeeded;
            requestTask.Failed += Failed;
            requestTask.Completed += Completed;
        }
        else
        {
            ImmediatelySucceeded();
        }
    }

    void Succeeded(UnitRpc.ConsumeUnitsResponseTask response)
    {
        updateDomainHook(originalRequest, response.Result, response.ResultBytes);
        actions.Succeeded();
    }

    /// <summary>
    /// Retries are decided by the ServiceErrorHandler; this service only supplies the counter and
    /// the two continuations.
    /// </summary>
    void Failed(UnitRpc.ConsumeUnitsResponseTask response)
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

    /// <summary>
    /// The callback is captured before the task is detached and cleared.
    /// </summary>
    void Completed(UnitRpc.ConsumeUnitsResponseTask response)
    {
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
