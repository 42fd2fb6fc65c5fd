/// <summary>
/// Base of the game's services: the objects every service reads or reports through, set by the
/// injector.
/// </summary>
public class Service : ILoggable
{
    [Inject]
    protected Domain _domain;

    [Inject]
    protected Config _config;

    [Inject]
    protected PrototypeSynergyService _synergyProxy;

    [Inject]
    protected ServiceErrorHandler _serviceErrorHandler;

    [Inject]
    protected LifecycleController _lifecycleController;

    [Inject]
    protected MessageManager _messageManager;
}
