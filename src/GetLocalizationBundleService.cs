using System;
using UnityEngine;

/// <summary>
/// Downloads localization bundles and unpacks them to disk, but only when enough storage is free.
/// </summary>
public class GetLocalizationBundleService : Service
{
    public delegate bool ReturnsBoolDelegate();

    private Action<Protos.LocalizationBundleRequest, Protos.LocalizationBundleResponse, byte[]> updateDomainHook
        = (a, b, c) => { };

    /// <summary>
    /// Filled in by the injector; UpdateDomain needs it to be set before any reply arrives.
    /// </summary>
    [Inject]
    private StorageInfo _storageInfo;

    public GetLocalizationBundleService()
    {
        updateDomainHook = UpdateDomain;
    }

    /// <summary>
    /// This method takes the response received from the server and uses it to update the domain.
    /// </summary>
    /// <param name="request">
    /// A <see cref="Protos.LocalizationBundleRequest"/>
    /// </param>
    /// <param name="response">
    /// A <see cref="Protos.LocalizationBundleResponse"/>
    /// </param>
    private void UpdateDomain(Protos.LocalizationBundleRequest request, Protos.LocalizationBundleResponse response, byte[] resultBytes)
    {
        // When space is short, the bundle is skipped with only a warning, and the call still
        // reports success to the caller.
        if (_storageInfo.IsMinimumStorageAvailable()) {
            _domain.Localization.WriteLocalizationBundlesToDisk(
                response.LocalizationBundle, _domain.Localization.LatestLocalizationBundleVersion);
        } else {
            this.LogWarning("Insufficient storage space to unpack localization bundles");
        }
    }

    ~GetLocalizationBundleService()
    {
        updateDomainHook = (a, b, c) => { };
    }


    #region Boilerplate
    /// <summary>
    /// Backing field for whether the original request should be send to the server
    /// or simply ignored.
    /// </summary>
    private ReturnsBoolDelegate useServerHook = () => true;

    /// <summary>
    /// Allows the caller to supply the actions they wish to be performed upon
    /// completion.
    /// </summary>
    /// <param name="serviceActions">
    /// A strongly-typed object that contains the actions to be performed
    /// upon completion of the service.
    /// </param>
    public void Call(ServiceActions serviceActions, Protos.LocalizationBundleRequest request)
    {
        Start(serviceActions, request);
    }

    /// <summary>
    /// Associates a protocol request, the action associated with its issuance,
    /// and the actions to be performed upon the resultant's receipt.
    /// </summary>
    private void Start(ServiceActions serviceActions, Protos.LocalizationBundleRequest request)
    {
        _retryCount = 0;
        // A Call made while a download is pending is ignored, and its callbacks never run.
        if (_requestTask != null)
        {
            return;
        }

        _actions = serviceActions;

        if (useServerHook())
        {
            _originalRequest = request;
            _requestTask = GameRpc.GetLocalizationBundle(request, serviceActions);
            _requestTask.Succeeded += Succeeded;
            _requestTask.Failed += Failed;
            _requestTask.Completed += Completed;
        }
        else
        {
            ImmediatelySucceeded();
        }
    }

    /// <summary>
    /// Execute our delegate then call our callback.
    /// </summary>
    private void Succeeded(GameRpc.LocalizationBundleResponseTask response)
    {
        updateDomainHook(_originalRequest, response.Result, response.ResultBytes);
        _actions.Succeeded();
    }

    /// <summary>
    /// Invokes our delegate for desired behavior if there is an error.
    /// Invokes our failure callback.
    /// </summary>
    private void Failed(GameRpc.LocalizationBundleResponseTask response)
    {
        (_serviceErrorHandler ?? Injector.Instance.Get<ServiceErrorHandler>()).HandleServiceError(
            ref _retryCount, response,
            RetrySucceeded,
            RetryFailed);
    }

    private void RetrySucceeded()
    {
        _retryCount = 0;
        Start(_actions, _originalRequest);
    }

    private void RetryFailed(string message)
    {
        _actions.Failed(message);
    }

    /// <summary>
    /// Clear our mess up, and call our callback.
    /// </summary>
    private void Completed(GameRpc.LocalizationBundleResponseTask response)
    {
        // The callback is read first so the task can be released before caller code runs, which
        // may start a new request.
        var callback = _actions.Completed;

        _requestTask.Succeeded -= Succeeded;
        _requestTask.Failed -= Failed;

        _requestTask.Completed -= Completed;

        _requestTask = null;

        callback();
    }

    private void ImmediatelySucceeded()
    {
        _actions.Succeeded();
        ImmediatelyCompleted();
    }

    private void ImmediatelyCompleted()
    {
        var callback = _actions.Completed;

        // The skipped-request path also drops the stored actions, so the service holds no
        // references afterwards.
        _requestTask = null;
        _actions = null;
        
        callback();
    }

    /// <summary>
    /// The class containing what to do on completion.
    /// </summary>
    private ServiceActions _actions;

    /// <summary>
    /// The original request that generated this call
    /// </summary>
    private Protos.LocalizationBundleRequest _originalRequest;

    /// <summary>
    /// The service request that stores our issued Protocol.
    /// </summary>
    private GameRpc.LocalizationBundleResponseTask _requestTask;

    private int _retryCount;
    #endregion

} //end class GetLocalizationBundleService
