using System;

/// <summary>
/// The first start-up step: points the game at its server (ServerSettings) before anything talks
/// to it.
/// </summary>
public class BootStrapLoader : IInitializable, ILoggable
{
    public static BootStrapLoader Instance
    {
        get { return Injector.Instance.Get<BootStrapLoader>(); }
    }

    public void Initialize(Action initializedCallback = null)
    {
        Domain domain = Injector.Instance.Get<Domain>();
        domain.Settings.Endpoint = ServerSettings.Endpoint;
        this.Log("Game server: " + domain.Settings.Endpoint);
        if (initializedCallback != null)
        {
            initializedCallback();
        }
    }
}
