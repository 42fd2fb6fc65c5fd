using System;
using UnityEngine;

namespace Rest
{
    /// <summary>
    /// Fixed app settings used when building backend requests.
    /// </summary>
    public class Settings
    {
        private readonly string _platform;

        public Settings()
        {
        }

        /// <summary>
        /// The settings of a module for one platform ("google"), which it reports as its device type.
        /// </summary>
        public Settings(string platform)
        {
            _platform = platform;
        }

        public string AppLanguage
        {
             get { return "en"; }
        }

        public int SellID
        {
             get { return 869371;}
        }

        // What a module reports of the app and the device. The device SDK's own values (advertising,
        // vendor, carrier and hardware ids) are not available on this machine: empty.
        public string getApiVersion() { return "1.0.0"; }
        public string getAppVersion() { return Application.version; }
        public string getAppName() { return Application.productName; }
        public string getAppLanguage() { return AppLanguage; }
        public string getLanguage() { return AppLanguage; }
        public string getCountryCode() { return DeviceUtil.GetDeviceCountryCode(); }
        public string getDeviceString() { return SystemInfo.deviceModel; }
        public string getDeviceBrand() { return SystemInfo.deviceModel; }
        public string getDeviceType() { return _platform; }
        public string getNativeDeviceID() { return DeviceUtil.GetDeviceId(); }
        public string getSystemName() { return SystemInfo.operatingSystem; }
        public string getSystemVersion() { return Environment.OSVersion.Version.ToString(); }
        public string getTimezone() { return TimeZoneInfo.Local.Id; }
        public int getGMTOffset() { return (int)TimeZoneInfo.Local.GetUtcOffset(DateTime.UtcNow).TotalSeconds; }
        public string getFacebookAppID() { return Injector.Instance.Get<Domain>().Settings.FacebookAppId; }
        public string getJailbreakFlag() { return "0"; }
        public string getAdvertiserID() { return string.Empty; }
        public string getAndroidID() { return string.Empty; }
        public string getCarrierName() { return string.Empty; }
        public string getFacebookAttributionID() { return string.Empty; }
        public string getIMEI() { return string.Empty; }
        public string getMacAddress() { return string.Empty; }
        public string getVendorID() { return string.Empty; }

        /// <summary>
        /// Host (with a path prefix) of the director service, which names the user and tracking
        /// hosts: the local telemetry collector beside the game server stand-in (&lt;game server&gt;telemetry).
        /// The environment variable TELEMETRY_URL overrides it.
        /// </summary>
        public static string DirectorHost
        {
             get { return (System.Environment.GetEnvironmentVariable("TELEMETRY_URL") ?? global::ServerSettings.BaseUrl + "telemetry").TrimEnd('/'); }
        }
    }
}
