/*
 * Static wrapper that forwards initialization and event tracking to native functions in
 * NanigansUnityPlugin. The public methods add nothing of their own. The four-argument TrackEvent
 * overload calls a separate native entry point that takes an extra value string.
 */
using System.Runtime.InteropServices;

class Nanigans
{
    [DllImport("NanigansUnityPlugin")]
    private static extern void NanigansInitialize(string appId);

    [DllImport("NanigansUnityPlugin")]
    private static extern void NanigansTrackEvent(string uid, string type, string name);

    [DllImport("NanigansUnityPlugin")]
    private static extern void NanigansTrackEventValue(string uid, string type, string name, string val);
    
    public static void Initialize(string appId)
    {
        NanigansInitialize(appId);
    }

    public static void TrackEvent(string uid, string type, string name)
    {
        NanigansTrackEvent(uid, type, name);
    }

    public static void TrackEvent(string uid, string type, string name, string val)
    {
        NanigansTrackEventValue(uid, type, name, val);
    }

}
