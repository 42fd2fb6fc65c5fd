using System;

/// <summary>
/// What a caller hands to a service call: the callbacks for the outcome (Succeeded or Failed,
/// then Completed in both cases) and how the call behaves when it goes wrong.
/// </summary>
public class ServiceActions
{
    // A callback set to null (callers write "Completed = null") is one that does nothing.
    private Action _succeeded = delegate { };
    private Action<string> _failed = delegate { };
    private Action _completed = delegate { };

    public Action Succeeded { get { return _succeeded; } set { _succeeded = value ?? delegate { }; } }
    public Action<string> Failed { get { return _failed; } set { _failed = value ?? delegate { }; } }
    public Action Completed { get { return _completed; } set { _completed = value ?? delegate { }; } }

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
        Succeeded = succeeded;
        Failed = failed;
        Completed = completed;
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
