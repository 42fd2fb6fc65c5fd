using System;

/// <summary>
/// Runs one game data request at a time and hands the response, with its raw bytes, to the game
/// data loader.
/// </summary>
public class GetGameDataService : Service {
    public delegate bool ReturnsBoolDelegate();

    [Inject] private GameDataLoader _gameDataLoader;

    private ServiceActions actions;
    private Protos.GameDataRequest originalRequest;
    private GameRpc.GameDataResponseTask requestTask;
    private int retryCount;
    private Action<Protos.GameDataRequest, Protos.GameDataResponse, byte[]> updateDomainHook = (a, b, e) => { };
    private ReturnsBoolDelegate useServerHook = () => true;

    [PostConstruct]
    private void PostConstruct() {
        // Swapped in after injection because the loader field is still null while field
        // initializers and the constructor run.
        updateDomainHook = _gameDataLoader.DataReceived;
    }

    ~GetGameDataService() {
        updateDomainHook = (a, b, e) => { };
    }

    public void Call(ServiceActions serviceActions, Protos.GameDataRequest request) {
        Start(serviceActions, request);
    }

    private void Start(ServiceActions serviceActions, Protos.GameDataRequest request) {
        // The count is reset even when a request is already running, so a second Call during a
        // request also resets it.
        retryCount = 0;
        // While a request is in flight a new call is ignored, and its actions never get Succeeded,
        // Failed or Completed.
        if (requestTask != null) {
            return;
        }
        actions = serviceActions;
        if (useServerHook()) {
            originalRequest = request;
            requestTask = GameRpc.GetGameData(request, serviceActions);
            requestTask.Succeeded += Succeeded;
            requestTask.Failed += Failed;
            requestTask.Completed += Completed;
        }
        else {
            ImmediatelySucceeded();
        }
    }

    private void Succeeded(GameRpc.GameDataResponseTask response) {
        updateDomainHook(originalRequest, response.Result, response.ResultBytes);
        actions.Succeeded();
    }

    private void Failed(GameRpc.GameDataResponseTask response) {
        (_serviceErrorHandler ?? Injector.Instance.Get<ServiceErrorHandler>())
            .HandleServiceError(ref retryCount, response, RetrySucceeded, RetryFailed);
    }

    private void RetrySucceeded() {
        retryCount = 0;
        Start(actions, originalRequest);
    }

    private void RetryFailed(string message) {
        actions.Failed(message);
    }

    private void Completed(GameRpc.GameDataResponseTask response) {
        // The callback is read before the handlers are detached, so it can start a new request and
        // this service will accept it.
        Action methodCompleted = actions.Completed;
        requestTask.Succeeded -= Succeeded;
        requestTask.Failed -= Failed;
        requestTask.Completed -= Completed;
        requestTask = null;
        methodCompleted();
    }

    private void ImmediatelySucceeded() {
        actions.Succeeded();
        ImmediatelyCompleted();
    }

    private void ImmediatelyCompleted() {
        Action methodCompleted = actions.Completed;
        requestTask = null;
        actions = null;
        methodCompleted();
    }
}
