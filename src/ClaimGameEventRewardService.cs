/*
 * Claims a game event reward through PlayerRpc. On success it updates missions and gallery entries
 * and applies the award deltas to the player. It then sends telemetry for each awarded rune and
 * unit, for two item ids, and for the whole days between the event's end and the claim. Call,
 * Start and the task event handlers follow the same one-request-at-a-time lifecycle as the other
 * claim services. Failures are routed to the shared error handler, which either restarts the
 * request or reports a message.
 */
using System;
using Protos;

public class ClaimGameEventRewardService : Service
{
    public delegate bool ReturnsBoolDelegate();

    [Inject]
    private MissionsHelper _missionsHelper;

    [Inject]
    private TimeInfo _timeInfo;

    private ServiceActions actions;
    private ClaimGameEventRewardRequest originalRequest;
    private PlayerRpc.ClaimGameEventRewardResponseTask requestTask;
    private int retryCount;
    private Action<ClaimGameEventRewardRequest, ClaimGameEventRewardResponse, byte[]> updateDomainHook = delegate { };

    private ReturnsBoolDelegate useServerHook = () => true;

    public ClaimGameEventRewardService()
    {
        updateDomainHook = UpdateDomain;
    }

    private void UpdateDomain(ClaimGameEventRewardRequest request, ClaimGameEventRewardResponse response,
        byte[] resultBytes)
    {
        _missionsHelper.UpdateMissionsFromProto(response.Achievement);
        foreach (GalleryEntry galleryEntryProto in response.GalleryEntry)
        {
            UnitDefinitionDO unitDO = _domain.UnitDefinitions.UnitDefinitions[int.Parse(galleryEntryProto.Id)];
            unitDO.ProcessGalleryEntry(galleryEntryProto, false);
        }
        // Award is a collection of deltas; it is passed to the player update as a whole before any
        // telemetry is sent.
        _domain.Player.UpdateFromInventoryDelta(response.Award);

        //Synergy telemetry
        foreach (InventoryDelta delta in response.Award)
        {
            foreach (Rune rune in delta.Rune)
            {
                // Sends one event per awarded rune, and below one per awarded unit, each tagged
                // "PVP_Payout" and valued "Awarded".
                _synergyProxy.SendGameTelemetryEvent(2386, SynergyTrackingEventKey.DefinitionId, rune.RuneDefId,
                    SynergyTrackingEventKey.Tag, "PVP_Payout", SynergyTrackingEventKey.Value, "Awarded");
            }
            foreach (Unit unit in delta.Unit)
            {
                _synergyProxy.SendGameTelemetryEvent(2386, SynergyTrackingEventKey.DefinitionId,
                    unit.DefinitionId.ToString(), SynergyTrackingEventKey.Tag, "PVP_Payout",
                    SynergyTrackingEventKey.Value, "Awarded");
            }
            foreach (InventoryItem item in delta.Item)
            {
                // Only items with id 4 or id 1 send a required event, with the quantity as the
                // value; other ids send nothing.
                if (item.Id == 4)
                {
                    _synergyProxy.SendRequiredTelemetryEvent(40011, SynergyTrackingEventKey.Value,
                        item.Quantity.ToString(), SynergyTrackingEventKey.Tag, "PvE Payout",
                        SynergyTrackingEventKey.UnitId, string.Empty);
                }

                if (item.Id == 1)
                {
                    _synergyProxy.SendRequiredTelemetryEvent(40012, SynergyTrackingEventKey.Value,
                        item.Quantity.ToString(), SynergyTrackingEventKey.Tag, "PvE Payout",
                        SynergyTrackingEventKey.UnitId, string.Empty);
                }
            }
        }
        //Log how long it took the player to claim their rewards
        GameEventDO gameEvent = _domain.GameEvents.GetGameEventUsingId(request.EventId);
        // If the event id is not found in the domain, no timing event is sent.
        if (gameEvent != null)
        {
            // Rounds down to whole days: a difference of 200000 gives 200000 / 86400 = 2.31, so
            // "2", while a claim 3600 before EndTime gives -0.04, floored to "-1".
            String daysToClaim = Math.Floor((_domain.DeviceInfo.ServerAdjustedCurrentTime - gameEvent.EndTime) / 86400d).ToString();
            // The Tag key is sent twice, first with the day count and then with the player level.
            _synergyProxy.SendGameTelemetryEvent(2594, SynergyTrackingEventKey.DefinitionId, request.EventId,
               SynergyTrackingEventKey.Tag, daysToClaim, SynergyTrackingEventKey.Tag, _domain.Player.Level.ToString());
        }
    }

    ~ClaimGameEventRewardService()
    {
        updateDomainHook = delegate { };
    }

    public void Call(ServiceActions serviceActions, ClaimGameEventRewardRequest request)
    {
        Start(serviceActions, request);
    }

    private void Start(ServiceActions serviceActions, ClaimGameEventRewardRequest request)
    {
        retryCount = 0;
        // A call made while a request is waiting returns early, and its actions and request are
        // dropped.
        if (requestTask != null)
        {
            return;
        }

        actions = serviceActions;
        if (useServerHook())
        {
            originalRequest = request;
            requestTask = PlayerRpc.ClaimGameEventReward(request, serviceActions);
            requestTask.Succeeded += Succeeded;
            requestTask.Failed += Failed;
            requestTask.Completed += Completed;
        }
        else
        {
            ImmediatelySucceeded();
        }
    }

    private void Succeeded(PlayerRpc.ClaimGameEventRewardResponseTask response)
    {
        updateDomainHook(originalRequest, response.Result, response.ResultBytes);
        actions.Succeeded();
    }

    private void Failed(PlayerRpc.ClaimGameEventRewardResponseTask response)
    {
        _serviceErrorHandler.HandleServiceError(ref retryCount, response, RetrySucceeded, RetryFailed);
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

    private void Completed(PlayerRpc.ClaimGameEventRewardResponseTask response)
    {
        // Read before clearing and invoked last, so a new Call made from the callback finds no
        // request in flight.
        Action completion = actions.Completed;

        requestTask.Succeeded -= Succeeded;
        requestTask.Failed -= Failed;
        requestTask.Completed -= Completed;

        requestTask = null;
        completion();
    }

    private void ImmediatelySucceeded()
    {
        actions.Succeeded();
        ImmediatelyCompleted();
    }

    private void ImmediatelyCompleted()
    {
        Action completion = actions.Completed;
        requestTask = null;
        actions = null;
        completion();
    }
}
