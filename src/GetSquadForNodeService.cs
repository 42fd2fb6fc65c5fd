/*
 * Sends a PvE squad request for a map node through BattleRpc.GetSquadForNode and, on success,
 * gives the reply's matchmaking part to FindPlayerService so the squad becomes the opponent. Call
 * starts the request. The task's Succeeded, Failed and Completed events come back to this object:
 * success updates the domain before the caller is told, failures go to the ServiceErrorHandler
 * with retry and give-up callbacks, and completion unhooks the task so a later Call can start.
 * While a task is pending, a further Call sends nothing and keeps the earlier callbacks.
 */
using System;

/// <summary>
/// Asks for the enemy squad of a PvE map node (the PvE counterpart of FindPlayerService).
/// </summary>
public class GetSquadForNodeService : Service
{
    /// <summary>
    /// Shape of useServerHook: takes nothing and answers whether to go to the server.
    /// </summary>
    public delegate Boolean ReturnsBoolDelegate ();

    private ServiceActions actions;
    private Protos.PVESquadRequest originalRequest;
    private BattleRpc.PVESquadResponseTask requestTask;
    private int retryCount;

    /// <summary>
    /// Writes a reply into the domain and is the only way Succeeded touches it; the constructor
    /// points it at UpdateDomain.
    /// </summary>
    private System.Action<Protos.PVESquadRequest,Protos.PVESquadResponse,byte[]> updateDomainHook = new System.Action<Protos.PVESquadRequest,Protos.PVESquadResponse,byte[]>((Protos.PVESquadRequest a, Protos.PVESquadResponse b, byte[] e) => {});
    /// <summary>
    /// This default always answers true, so by default Start always calls the server and never
    /// takes the immediate-success branch.
    /// </summary>
    private ReturnsBoolDelegate useServerHook = new ReturnsBoolDelegate(() => { return true;});

    public GetSquadForNodeService() {
        this.updateDomainHook = UpdateDomain;
    }

    private void UpdateDomain(Protos.PVESquadRequest request, Protos.PVESquadResponse response, byte[] resultBytes)
    {
        // The node's squad comes as a matchmaking reply: it becomes the opponent, as matchmaking's does.
        Injector.Instance.Get<FindPlayerService>().PopulateOpponent(null, response.MatchMaking);
    }

    ~GetSquadForNodeService() 
    {
        this.updateDomainHook = ((Protos.PVESquadRequest a, Protos.PVESquadResponse b, byte[] e) => {});
    }

    public void Call(ServiceActions serviceActions, Protos.PVESquadRequest request)
    {
        Start(serviceActions, request);
    }

    private void Start(ServiceActions serviceActions, Protos.PVESquadRequest request)
    {
        retryCount = 0;
        // A pending task means a request is in flight, so the new request is dropped and actions
        // is left as it was.
        if (requestTask != null)
        {
            return;
        }

        actions = serviceActions;

        if (useServerHook()) {
            originalRequest = request;
            requestTask = BattleRpc.GetSquadForNode(request, serviceActions);
            requestTask.Succeeded += Succeeded;
            requestTask.Failed += Failed;
            requestTask.Completed += Completed;
        } else {
            this.ImmediatelySucceeded();
        }
    }

    private void Succeeded(BattleRpc.PVESquadResponseTask response)
    {
        // The domain is updated first, so the caller's Succeeded already sees the new opponent.
        updateDomainHook(originalRequest, response.Result, response.ResultBytes);
        actions.Succeeded();
    }

    private void Failed(BattleRpc.PVESquadResponseTask response)
    {
        (this._serviceErrorHandler ?? Injector.Instance.Get<ServiceErrorHandler>()).HandleServiceError(ref retryCount, response, RetrySucceeded, RetryFailed);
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

    private void Completed(BattleRpc.PVESquadResponseTask response)
    {
        // Taken before cleanup so a new Call from the handler is not dropped.
        var resultHandler = actions.Completed;

        requestTask.Succeeded -= Succeeded;
        requestTask.Failed -= Failed;
        requestTask.Completed -= Completed;
        // Clearing the task is what lets the next Start through; unlike ImmediatelyCompleted,
        // actions is kept here.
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
