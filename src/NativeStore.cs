/*
 * Opens the app's rating page through the platform support plugin. The URL is one of four
 * configured ones, chosen by platform and region: NA or rest of world, for iOS and for Android.
 * Any other platform falls back to the iOS NA URL.
 */
using UnityEngine;

public class NativeStore
{
	public static void Open()
	{
		var platformSupportPlugin = Injector.Instance.Get<IPlatformSupportPlugin>();
		platformSupportPlugin.OpenURL(GetRateThisAppUrl());
	}

    public static string GetRateThisAppUrl()
    {
        Region region = Client.Instance.GetRegion();
        Platform platform = Client.Instance.GetPlatform();

        if (platform == Platform.iOS)
        {
            return region == Region.NA ? Config.Instance.GetRateThisAppIosNaUrl() : Config.Instance.GetRateThisAppIosRowUrl();
        }
        else if (platform == Platform.Android)
        {
            return region == Region.NA ? Config.Instance.GetRateThisAppGoogleNaUrl() : Config.Instance.GetRateThisAppGoogleRowUrl();
        }
        return Config.Instance.GetRateThisAppIosNaUrl();
    }
}
