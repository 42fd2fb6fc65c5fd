/// <summary>
/// Builds one Android Facebook plugin in the static constructor; GetPlugin always returns that
/// instance.
/// </summary>
public class FacebookPluginFactory
{
    private static readonly IFacebookPlugin Plugin;

    static FacebookPluginFactory()
    {
        Plugin = new FacebookAndroidPluginImpl();
    }

    public static IFacebookPlugin GetPlugin()
    {
        return Plugin;
    }
}
