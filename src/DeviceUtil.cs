using System.Globalization;
using UnityEngine;

/// <summary>
/// What the device says about itself: its id and the language and country it is set to.
/// </summary>
public static class DeviceUtil
{
	public static string GetDeviceId()
	{
		return SystemInfo.deviceUniqueIdentifier;
	}

	public static string GetDeviceLanguageCode()
	{
		return CultureInfo.CurrentCulture.TwoLetterISOLanguageName;
	}

	public static string GetDeviceCountryCode()
	{
		return RegionInfo.CurrentRegion.TwoLetterISORegionName;
	}
}
