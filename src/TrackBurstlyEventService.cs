/*
 * Sends one TrackBurstlyEvent request at a time and reports its outcome through the caller's
 * ServiceActions. Success runs the domain hook and then Succeeded. Failure goes to
 * ServiceErrorHandler, which either restarts the original request or reports the message through
 * Failed. Completed detaches the task handlers and clears requestTask so the next Call can start.
 */
using System;
using BurstlyResponseTask = BurstlyRpc.BurstlyResponseTask;
using Protos;

public class TrackBurstlyEventService
{
    public delegate bool ReturnsBoolDelegate();

    /// <summary>
    /// Both hooks start as no-ops. The constructor points the domain hook at UpdateDomain, and
    /// useServerHook keeps returning true.
    /// </summary>
    private System.Action<BurstlyRequest, BurstlyResponse, byte[]> updateDomainHook = (a, b, c) => {};
    private TrackBurstlyEventService.ReturnsBoolDelegate useServerHook = () => { return true; };

    public TrackBurstlyEventService()
    {
        updateDomainHook = UpdateDomain;
    }

    private ServiceActions actions;
    private BurstlyRequest originalRequest;
    private BurstlyResponseTask requestTask;
    private int retryCount;

    void UpdateDomain(BurstlyRequest request, BurstlyResponse response, byte[] resultBytes)
    {
    }

    ~TrackBurstlyEventService()
    {
        updateDomainHook = (a, b, c) => { };
    }

    public void Call(ServiceActions serviceActions, BurstlyRequest request)
    {
        Start(serviceActions, request);
    }

    private void Start(ServiceActions serviceActions, BurstlyRequest request)
    {
        // Reset before the busy check, so a Call made while a request is in flight still zeroes
        // the retry count but is otherwise dropped, and its actions are never invoked.
        retryCount = 0;

        if (requestTask != null)
        {
            return;
        }

        actions = serviceActions;

        if (useServerHook.Invoke())
        {
            originalRequest = request;
            requestTask = BurstlyRpc.TrackBurstlyEvent(request);
            requestTask.Succeeded += Succeeded;
            requestTask.Failed += Failed;
            requestTask.Completed += Completed;
        }
        else
        {
            ImmediatelySucceeded();
        }
    }

    private void Succeeded(BurstlyResponseTask response)
    {
        updateDomainHook.Invoke(originalRequest, response.Result, response.ResultBytes);
        actions.Succeeded.Invoke();
    }

    private void Failed(BurstlyResponseTask response)
    {
        Injector.Instance.Get<ServiceErrorHandler>().HandleServiceError(ref retryCount, response, RetrySucceeded, RetryFailed);
    }

    private void RetrySucceeded()
    {
        retryCount = 0;
        Start(actions, originalRequest);
    }

    private void RetryFailed(string message)
    {
        actions.Failed.Invoke(message);
    }

    private void Completed(BurstlyResponseTask response)
    {
        // Read before the task is cleared, so the callback may start a new Call without being
        // turned away.
        Action completedAction = actions.Completed;

        requestTask.Succeeded -= Succeeded;
        requestTask.Failed -= Failed;
        requestTask.Completed -= Completed;

        requestTask = null;

        completedAction();
    }

    private void ImmediatelySucceeded()
    {
        actions.Succeeded.Invoke();
        ImmediatelyCompleted();
    }

    private void ImmediatelyCompleted()
    {
        Action completedAction = actions.Completed;
        requestTask = null;
        actions = null;
        completedAction();
    }
}
