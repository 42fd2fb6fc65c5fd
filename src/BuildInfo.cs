/// <summary>
/// The build's identity for development builds: logged at start-up and shown or hidden from the
/// debug options.
/// </summary>
public class BuildInfo : ILoggable
{
    [Inject]
    private Client _client;

    public static BuildInfo Instance
    {
        get { return Injector.Instance.Get<BuildInfo>(); }
    }

    public bool Visible { get; private set; }

    public string Text
    {
        get { return _client.GetExternalVersion() + " (" + _client.GetInternalVersion() + ") build " + _client.GetBuildNumber(); }
    }

    public void Initialize()
    {
        this.Log(Text);
    }

    public void Toggle()
    {
        Visible = !Visible;
        this.Log(Visible ? Text : "hidden");
    }
}
