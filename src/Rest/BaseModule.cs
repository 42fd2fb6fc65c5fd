using System.Collections.Generic;
using UnityEngine;

using SimpleJSON;

namespace Rest
{
    /// <summary>
    /// What a telemetry module shares with the core module it calls: its settings (InitConfig
    /// makes them for a platform, CopyConfig hands them on), the sell and game ids, the device-id
    /// parameters and the lookup of a service host in the director's answer.
    /// </summary>
    public class BaseModule : ILoggable
    {
        protected internal Settings _settings = new Settings();

        protected void InitConfig(string platform)
        {
            _settings = new Settings(platform);
        }

        protected int GetSellId()
        {
            return _settings.SellID;
        }

        protected string GetGameId()
        {
            return Application.identifier;
        }

        /// <summary>
        /// The parameters that name this device to the user service: its native id.
        /// </summary>
        protected Dictionary<string, string> GetNativeDeviceIdParamsForPlatform()
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("serialNo", _settings.getNativeDeviceID());
            return parameters;
        }

        // Returns URL from Direction Server response, or null, if it could not be found
        protected string LookupServerHost(JSONObject direction, string moduleKey)
        {
            JSONArray serverData = direction.GetJSONArray("serverData");

            for(int i = 0; i < serverData.Count; i++) {
                JSONObject serverDataEntry = new JSONObject(serverData[i]);
                if (serverDataEntry.GetString("key").Equals(moduleKey)) {
                    return serverDataEntry.GetString("value");
                }
            }
            this.LogError("Could not find key in Director response:" + moduleKey);
            return null;
        }
    }
}
