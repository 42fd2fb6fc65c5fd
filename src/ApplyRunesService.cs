/*
 * Sends a rune-apply request through UnitRpc.ApplyRunes and, on success, rebuilds the player's
 * rune list from the reply, updates squad runes, sends telemetry and updates missions. Call hands
 * off to Start, which wires Succeeded, Failed and Completed onto the request task. A failure goes
 * to the service error handler, whose retry path calls Start again with the stored request and
 * actions. Completed unhooks and clears requestTask, which is the gate that makes Start drop calls
 * while one is in flight.
 */
using System;
using System.Collections.Generic;

public class ApplyRunesService : Service
{
    [Inject] private MissionsHelper _missionsHelper;
    //Points to this when the squad feature isn't being used. The server expects to be sent 
    //a squad index. 
    private const int SYNERGY_UNIVERSAL_SQUAD = -1; 
    
    public delegate Boolean ReturnsBoolDelegate ();

    private ServiceActions actions;
    private Protos.ApplyRunesRequest originalRequest;
    private UnitRpc.ApplyRunesResponseTask requestTask;
    private int retryCount;

    private System.Action<Protos.ApplyRunesRequest,Protos.ApplyRunesResponse,byte[]> updateDomainHook = new System.Action<Protos.ApplyRunesRequest,Protos.ApplyRunesResponse,byte[]>((Protos.ApplyRunesRequest a, Protos.ApplyRunesResponse b, byte[] e) => {});
    private ReturnsBoolDelegate useServerHook = new ReturnsBoolDelegate(() => { return true;});

    public ApplyRunesService() {
        this.updateDomainHook = UpdateDomain;
    }

    private void UpdateDomain(Protos.ApplyRunesRequest request, Protos.ApplyRunesResponse response, byte[] resultBytes)
    {
        // Holds the IDs of runes this request applies; a rune in the reply is reported as
        // activated only if it is activated and its UUID is in this set.
        HashSet<string> runesJustActivated = new HashSet<string>();
        foreach (Protos.Rune rune in request.Rune)
        {
            runesJustActivated.Add(rune.Id);
        }

        _domain.Runes.SuspendChangeEvents = true;
        // We're gonna get some of these runes back from the server when we update our rune list with the response. We want
        // to make sure we don't double trigger our telemetry events for runes expiring. We do this by keeping track of what
        // runes we currently own and removing everything the server gives us so what's left should be runes that just
        // disappered.
        Dictionary<string, RuneDO> removedRunesTemp = new Dictionary<string, RuneDO>();
        long lastReportedExpireTime = RuneUtil.GetLastReportedRuneExpireTime();
        // Candidates are unactivated runes expiring after the last reported expire time. Example:
        // with a last reported time of 100, unactivated rune A expiring at 500 is a candidate,
        // while rune B expiring at 50 is not. Dictionary.Add throws if two owned runes share a
        // UUID.
        foreach(RuneDO rune in _domain.Runes.Runes)
        {
            if (!rune.HasBeenActivated && rune.InventoryExpireTime > lastReportedExpireTime)
            {
                removedRunesTemp.Add(rune.UUID, rune);
            }
        }

        if (_config.GetSquadBasedRunesFeatureEnabled())
        {
            //Synergy: we need to delete runes from the squad that were overridden, 
            //and add the ones we are applying.
            SquadDO squad = _domain.Squads.GetSquadAtIndex(request.SquadIndex);
            // Squad edits run before the rune list is rebuilt: deletions first, then additions,
            // both by rune ID against the squad at the request's index.
            foreach (Protos.Rune protoRune in request.RuneToDelete)
            {
               squad.RemoveRuneFromSquad(protoRune.Id);
            }
            foreach (Protos.Rune protoRune in request.Rune)
            {
               squad.AddRuneToSquad(protoRune.Id);
            }
        }

        // The list is replaced wholesale by the reply, and each UUID the server returns is struck
        // from the candidates. If A comes back, nothing is reported for it; if A is missing, it is
        // reported as expired below.
        _domain.Runes.ClearRunes();
        foreach (Protos.Rune newRune in response.Rune)
        {
            var runeDO = RuneUtil.CreateRuneDO(newRune);
            _domain.Runes.AddRune(runeDO);
            removedRunesTemp.Remove(runeDO.UUID);

            if (runeDO.HasBeenActivated && runesJustActivated.Contains(runeDO.UUID))
            {
                // The squad value is the request's squad index when squad runes are enabled, and
                // the universal -1 otherwise.
                _synergyProxy.SendGameTelemetryEvent(
                    SynergyTrackingEventId.RUNE_ACTIVATE,
                    SynergyTrackingEventKey.RARITY,
                    runeDO.DefinitionId,
                    SynergyTrackingEventKey.RARITY,
                    runeDO.Rarity.ToString(),
                    SynergyTrackingEventKey.RARITY,
                    (_config.GetSquadBasedRunesFeatureEnabled() ? request.SquadIndex : SYNERGY_UNIVERSAL_SQUAD).ToString());
            }
        }
        // Change events are suspended only around the clear-and-rebuild; the expiration reports
        // and mission updates below run after they resume.
        _domain.Runes.SuspendChangeEvents = false;

        foreach(RuneDO rune in removedRunesTemp.Values)
        {
            RuneUtil.ReportRuneExpiration(rune);
        }

        _missionsHelper.UpdateMissionsFromProto(response.Achievement);
    }

    ~ApplyRunesService() 
    {
        this.updateDomainHook = ((Protos.ApplyRunesRequest a, Protos.ApplyRunesResponse b, byte[] e) => {});
    }

    public void Call(ServiceActions serviceActions, Protos.ApplyRunesRequest request)
    {
        Start(serviceActions, request);
    }

    private void Start(ServiceActions serviceActions, Protos.ApplyRunesRequest request)
    {
        retryCount = 0;
        if (requestTask != null)
        {
            return;
        }

        actions = serviceActions;

        if (useServerHook()) {
            originalRequest = request;
            requestTask = UnitRpc.ApplyRunes(request, serviceActions);
            requestTask.Succeeded +=Succeeded;
            requestTask.Failed += Failed;
            requestTask.Completed += Completed;
        } else {
            this.ImmediatelySucceeded();
        }
    }

    private void Succeeded(UnitRpc.ApplyRunesResponseTask response)
    {
        updateDomainHook(originalRequest, response.Result, response.ResultBytes);
        actions.Succeeded();
    }

    /// <summary>
    /// retryCount is passed by reference so the handler can count attempts across retries;
    /// RetrySucceeded resets it to zero before sending again.
    /// </summary>
    private void Failed(UnitRpc.ApplyRunesResponseTask response)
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

    private void Completed(UnitRpc.ApplyRunesResponseTask response)
    {
        var resultHandler = actions.Completed;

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
        var resultHandler = actions.Completed;

        requestTask = null;
        actions = null;


        resultHandler();
    }
}
