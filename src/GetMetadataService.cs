using System;
using UnityEngine;

/// <summary>
/// Startup request that stores server time, content versions, asset paths, device info and remote
/// config, then configures plugins from that config.
/// </summary>
public class GetMetadataService : Service, ILoggable
{
    public delegate bool ReturnsBoolDelegate();

    private Action<Protos.MetadataRequest, Protos.MetadataResponse, byte[]> updateDomainHook = (a, b, c) => { };

    [Inject]
    private Client _client;

    [Inject]
    private IEmailAndSmsPlugin _emailSmsPlugin;

    public GetMetadataService()
    {
        updateDomainHook = UpdateDomain;
    }

    /// <summary>
    /// This method takes the response received from the server and uses it to update the domain.
    /// </summary>
    /// <param name="request">
    /// A <see cref="Protos.MetadataRequest"/>
    /// </param>
    /// <param name="response">
    /// A <see cref="Protos.MetadataResponse"/>
    /// </param>
    private void UpdateDomain(Protos.MetadataRequest request, Protos.MetadataResponse response, byte[] resultBytes)
    {
        // The client's startup timestamp comes from server time, not the device clock.
        _lifecycleController.SetClientStartupTimestamp(response.ServerTimestamp);
        _domain.Version.AssetVersion = response.AssetVersion;
        _domain.Version.StoreVersion = response.LatestStoreCatalogVersion;
        _domain.Version.UnitsVersion = response.LatestUnitDefinitionVersion;
        // The localization service reads this version when it writes bundles to disk, so this
        // reply has to arrive before those bundles.
        _domain.Localization.LatestLocalizationBundleVersion = response.LatestLocalizationBundleVersion;

        // Combines the locally configured asset path with the subpath sent by the server.
        _domain.Settings.FullAssetPath = AssetInfo.GetFullAssetPath(_domain.Settings.AssetPath, response.AssetSubpath); //NOLINT
        this.Log("FullAssetPath: " + _domain.Settings.FullAssetPath); //NOLINT

        // A texture format that cannot be parsed becomes UNKNOWN instead of throwing.
        _domain.DeviceInfo.TexFormat = TexFormatUtil.ParseToTexFormat(response.TexFormat, TexFormat.UNKNOWN); //NOLINT
        _domain.DeviceInfo.SystemPlatform = _client.GetPlatform();

        // Config has to be initialized before ConfigurePlugins, which reads its viral flags and
        // blacklists.
        _config.Initialize(response.Config, response.DebugMode);
        ConfigurePlugins();
    }

    /// <summary>
    /// Passes the SMS and email enable flags and the blocked-country lists from config to the
    /// plugin.
    /// </summary>
    private void ConfigurePlugins()
    {
        _emailSmsPlugin.Configure(_config.GetViralSmsEnabled(), _config.GetViralEmailEnabled(), //NOLINT
                                  _config.GetViralSmsBlacklistedCountries(), //NOLINT
                                  _config.GetViralEmailBlacklistedCountries(), null); //NOLINT
    }

    ~GetMetadataService()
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
    public void Call(ServiceActions serviceActions, Protos.MetadataRequest request)
    {
        Start(serviceActions, request);
    }

    /// <summary>
    /// Associates a protocol request, the action associated with its issuance,
    /// and the actions to be performed upon the resultant's receipt.
    /// </summary>
    private void Start(ServiceActions serviceActions, Protos.MetadataRequest request)
    {
        _retryCount = 0;
        // A second Call made while a request is pending is dropped, and none of its callbacks
        // fire.
        if (_requestTask != null)
        {
            return;
        }

        _actions = serviceActions;

        if (useServerHook())
        {
            _originalRequest = request;
            _requestTask = ContentRpc.GetMetadata(request, serviceActions);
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
    private void Succeeded(ContentRpc.MetadataResponseTask response)
    {
        // The domain is updated before the caller hears of success, so success handlers see the
        // new config.
        updateDomainHook(_originalRequest, response.Result, response.ResultBytes);
        _actions.Succeeded();
    }

    /// <summary>
    /// Invokes our delegate for desired behavior if there is an error.
    /// Invokes our failure callback.
    /// </summary>
    private void Failed(ContentRpc.MetadataResponseTask response)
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
    private void Completed(ContentRpc.MetadataResponseTask response)
    {
        // The callback is read before the task is released, so a Completed handler can call Call
        // again.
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
    private Protos.MetadataRequest _originalRequest;

    /// <summary>
    /// The service request that stores our issued Protocol.
    /// </summary>
    private ContentRpc.MetadataResponseTask _requestTask;

    private int _retryCount;
    #endregion

} //end class GetMetadataService
