/// <summary>
/// Whether the game runs in a web page (the web player), where a few texts and flows differ
/// (click instead of tap, no native sign-in). This build is the desktop player, never the web one.
/// </summary>
public static class WebPlayerSettings
{
    public static bool IsWebPlayerMode
    {
        get { return false; }
    }
}
