// Stand-in for the tracking SDK's native plug-in (EASPUnityPlugin) behind EASP's Client, Tracking
// and ServiceRepository: the SDK is not available on this machine. Handles are plain tokens,
// requests are not issued (request id 0), no id or language is known (null), events are not
// logged, and no SDK event ever comes back.
using System;

public static class EASPUnityPlugin
{
    private static readonly IntPtr HANDLE = new IntPtr(1);
    private static bool _loggingDisabled;

    public static void EASPInit(string appId, string appVersion, string appEnvironment, string dataPath, bool inEditor) { }
    public static IntPtr EASPHandlerProxyCreate() { return HANDLE; }
    public static void EASPHandlerProxyDestroy(IntPtr handler) { }
    public static void EASPShutdown() { }
    public static void EASPHandlerUpdate(IntPtr handler) { }
    public static void EASPUpdate() { }
    public static IntPtr EASPGetOSLanguageCode() { return IntPtr.Zero; }
    public static IntPtr EASPGetOSCountryCode() { return IntPtr.Zero; }
    public static IntPtr EASPGetEADeviceID() { return IntPtr.Zero; }

    public static IntPtr EASPTrackingCreate(IntPtr handler) { return HANDLE; }
    public static void EASPTrackingDestroy(IntPtr p) { }
    public static bool EASPTrackingLogEAServer2(IntPtr p, int eventType, int eventKeyType01, string eventValue01, int eventKeyType02, string eventValue02, long timestamp) { return false; }
    public static bool EASPTrackingLogEAServer3(IntPtr p, int eventType, int eventKeyType01, string eventValue01, int eventKeyType02, string eventValue02, int eventKeyType03, string eventValue03, long timestamp) { return false; }
    public static void EASPSetLoggingConfig(IntPtr p, uint postPeriodSeconds, uint memoryCacheSize) { }
    public static void EASPSetLoggingDisable(IntPtr p, bool disable) { _loggingDisabled = disable; }
    public static bool EASPIsLoggingDisabled(IntPtr p) { return _loggingDisabled; }
    public static void EASPForcePostEvents(IntPtr p, uint count) { }
    public static int EASPDidInstallApp(IntPtr p, int sellID) { return 0; }
    public static void EASPSetChannelID(IntPtr p, int channelID) { }
    public static void EASPTrackingSetLanguageCode(IntPtr p, string langCode) { }
    public static void EASPSetUserLevel(IntPtr p, int userLevel) { }

    public static int EASPServiceRepositoryGetEAMobileUId(IntPtr handler) { return 0; }
    public static int EASPServiceRepositorySetEAMobileUId(int eaMobileUId) { return 0; }
    public static int EASPServiceRepositoryGetAnonEAMobileUId(bool updatePriority, IntPtr handlerProxy) { return 0; }
    public static int EASPServiceRepositoryGetAppSellID(IntPtr handler) { return 0; }
    public static void EASPServiceRepositoryOnLifeCycleFocusLost() { }
    public static void EASPServiceRepositoryOnLifeCyclePause() { }
    public static void EASPServiceRepositoryOnLifeCycleResume() { }
    public static void EASPServiceRepositoryOnLifeCycleFocusGained() { }
}
