/*
 * Claims the reward for linking a Facebook account through AuthRpc. On success it adds the award
 * as an inbox message, puts its units on the roster and processes gallery entries. The request
 * lifecycle matches the other claim services: Call starts at most one request, the task's events
 * call Succeeded, Failed and Completed, and the error handler chooses between a restart through
 * RetrySucceeded and a failure message through RetryFailed. Completed clears requestTask, which
 * lets a later Call reach the server again.
 */
using System;
using Protos;

public class ClaimFacebookLinkIncentiveService : Service
{
    public delegate bool ReturnsBoolDelegate();

    private ServiceActions actions;
    private ClaimFacebookLinkIncentiveRequest originalRequest;
    private AuthRpc.ClaimFacebookLinkIncentiveResponseTask requestTask;
    private int retryCount;
    private Action<ClaimFacebookLinkIncentiveRequest, ClaimFacebookLinkIncentiveResponse, byte[]> updateDomainHook =
        delegate { };

    private ReturnsBoolDelegate useServerHook = () => true;

    public ClaimFacebookLinkIncentiveService()
    {
        updateDomainHook = UpdateDomain;
    }

    private void UpdateDomain(ClaimFacebookLinkIncentiveRequest request, ClaimFacebookLinkIncentiveResponse response,
        byte[] resultBytes)
    {
        // The whole award becomes one inbox message, and its units are also added to the roster
        // directly below.
        _domain.InboxMessages.InboxMessages.Add(new InboxMessageDO(response.Award));

        foreach (Unit unitProto in response.Award.Unit)
        {
            UnitDO unit = UnitUtil.CreateUnitDO(unitProto);
            _domain.Roster.AddUnit(unit, true);
        }

        // Gallery entries are skipped when the list is null or empty.
        if (response.GalleryEntry != null && response.GalleryEntry.Count > 0)
        {
            foreach (GalleryEntry galleryEntryProto in response.GalleryEntry)
            {
                // A non-numeric id throws here, after the inbox and roster changes above have
                // already been applied.
                UnitDefinitionDO unitDO = _domain.UnitDefinitions.UnitDefinitions[int.Parse(galleryEntryProto.Id)];
                unitDO.ProcessGalleryEntry(galleryEntryProto, false);
            }
        }
    }

    ~ClaimFacebookLinkIncentiveService()
    {
        updateDomainHook = delegate { };
    }

    public void Call(ServiceActions serviceActions, ClaimFacebookLinkIncentiveRequest request)
    {
        Start(serviceActions, request);
    }

    private void Start(ServiceActions serviceActions, ClaimFacebookLinkIncentiveRequest request)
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
            requestTask = AuthRpc.ClaimFacebookLinkIncentive(request, serviceActions);
            requestTask.Succeeded += Succeeded;
            requestTask.Failed += Failed;
            requestTask.Completed += Completed;
        }
        else
        {
            ImmediatelySucceeded();
        }
    }

    private void Succeeded(AuthRpc.ClaimFacebookLinkIncentiveResponseTask response)
    {
        updateDomainHook(originalRequest, response.Result, response.ResultBytes);
        actions.Succeeded();
    }

    private void Failed(AuthRpc.ClaimFacebookLinkIncentiveResponseTask response)
    {
        _serviceErrorHandler.HandleServiceError(ref retryCount, response, RetrySucceeded, RetryFailed);
    }

    private void RetrySucceeded()
    {
        retryCount = 0;
        // Start begins with the in-flight check, so the restart sends a request only if
        // requestTask has already been cleared.
        Start(actions, originalRequest);
    }

    private void RetryFailed(string message)
    {
        actions.Failed(message);
    }

    private void Completed(AuthRpc.ClaimFacebookLinkIncentiveResponseTask response)
    {
        // Captured before the handlers are removed and invoked only after requestTask is cleared.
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
