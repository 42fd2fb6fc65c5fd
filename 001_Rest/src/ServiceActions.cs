using System;

/// <summary>
/// What a caller hands to a service call: the callbacks for the outcome (Succeeded or Failed,
/// then Completed in both cases) and how the call behaves when it goes wrong.
/// </summary>
public class ServiceActions
{
    public Action Succeeded;
    public Action<string> Failed;
    public Action Completed;

    /// <summary>Resend the request by itself when no reply came back.</summary>
    public bool RetryOperationOnTimeout;
    /// <summary>Same as RetryOperationOnTimeout, used by the calls that save state.</summary>
    public bool ResubmitOnTimeout;
    /// <summary>Kept for the callers that set it; there is no reply cache to clear.</summary>
    public bool ClearServiceCacheOnTimeout;
    /// <summary>The caller blocks input itself while the call is out.</summary>
    public bool CustomBlocking;
    /// <summary>Show the player a message when the call fails for good.</summary>
    public bool ShowMessageToUserOnError;
    /// <summary>Set by the calls that bring the player back into a map after a defeat.</summary>
    public bool Revived;

    public bool ForceEvenIfOffline;
    public bool ForceEvenIfAvailable;
    public bool ForceEvenIfBusy;

    public bool WithLoadingScreen;
    public bool ShowNoInternetMessage;
    public bool CanCancel;

    /// <summary>Automatic resends made so far for this call; see ServiceErrorHandler.</summary>
    internal int Resends;

    public ServiceActions(Action succeeded = null, Action<string> failed = null, Action completed = null, bool forceEvenIfOffline = false, bool forceEvenIfAvailable = false, bool forceEvenIfBusy = false)
    {
        Succeeded = succeeded ?? delegate { };
        Failed = failed ?? delegate { };
        Completed = completed ?? delegate { };
        ForceEvenIfOffline = forceEvenIfOffline;
        ForceEvenIfAvailable = forceEvenIfAvailable;
        ForceEvenIfBusy = forceEvenIfBusy;
    }

    public ServiceActions(bool withLoadingScreen, bool showNoInternetMessage, bool canCancel) : this()
    {
        WithLoadingScreen = withLoadingScreen;
        ShowNoInternetMessage = showNoInternetMessage;
        CanCancel = canCancel;
    }
}
