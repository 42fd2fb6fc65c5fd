using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Decides what a service does after its task failed. A call that got no reply and asked to be
/// resent (RetryOperationOnTimeout or ResubmitOnTimeout) is resent through retry, a little later
/// and after the task has completed, up to MAX_RESENDS times; any other failure is reported
/// through failed with the task's error, after a message to the player if the call asked for one
/// (when no reply came: ShowNoInternetMessage, else ShowMessageToUserOnError; a server's refusal
/// is left to the caller, which reads its text).
/// </summary>
public class ServiceErrorHandler : ILoggable
{
    public const int MAX_RESENDS = 3;
    public const float RESEND_DELAY_SECONDS = 1f;

    [Inject]
    private MessageManager _messageManager;

    [Inject]
    private CoroutineCreator _coroutineCreator;

    public void HandleServiceError<T>(ref int retryCount, T task, Action retry, Action<string> failed) where T : TaskBase
    {
        retryCount++;
        ServiceActions actions = task.ServiceActions;
        string message = task.Error ?? "failed";

        if (task.TimedOut && actions != null && (actions.RetryOperationOnTimeout || actions.ResubmitOnTimeout) && actions.Resends < MAX_RESENDS)
        {
            actions.Resends++;
            this.LogWarning(task.ServiceName + "." + task.MethodName + ": no reply, resending (" + actions.Resends + ")");
            (_coroutineCreator ?? CoroutineCreator.Instance).StartCoroutine(ResendLater(retry));
            return;
        }

        if (actions != null)
        {
            actions.Resends = 0;
            if (task.TimedOut && actions.ShowNoInternetMessage)
            {
                (_messageManager ?? Injector.Instance.Get<MessageManager>()).ShowConnectionErrorMessage();
            }
            else if (task.TimedOut && actions.ShowMessageToUserOnError)
            {
                (_messageManager ?? Injector.Instance.Get<MessageManager>()).ShowServiceFailedMessage();
            }
        }
        failed(message);
    }

    private IEnumerator ResendLater(Action retry)
    {
        yield return new WaitForSeconds(RESEND_DELAY_SECONDS);
        retry();
    }
}
