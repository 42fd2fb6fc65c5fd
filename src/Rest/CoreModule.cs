/*
 * Builds requests for the director and user services and sends each one through a new
 * SynergyIntegrator, passing the caller's callback straight on. Each public method fills a
 * SynergyRequest with host, path, sell id and a null uid, plus a parameter dictionary that always
 * carries apiVer. The synergy environment reported by the Client sets the serverEnvironment
 * parameter. Settings belong to each module and can be replaced by CopyConfig.
 */
using System;
using System.Collections.Generic;

namespace Rest
{
    public class CoreModule : ILoggable
    {
        // Every environment's director host is the setting Rest.Settings.DirectorHost, which
        // points at the local telemetry collector.
        private static string HOST_DIRECTOR_INT { get { return Rest.Settings.DirectorHost; } }
        private static string HOST_DIRECTOR_STAGE { get { return Rest.Settings.DirectorHost; } }
        private static string HOST_DIRECTOR_LIVE { get { return Rest.Settings.DirectorHost; } }

        private static readonly string SERVER_ENVIRONMENT_LIVE = "live";
        private static readonly string SERVER_ENVIRONMENT_STAGE = "stage";
        private static readonly string SERVER_ENVIRONMENT_INT = "int";

        private static readonly string PATH_DIRECTOR_GET_DIRECTION_BY_SELL_ID = "/director/api/core/getDirectionBySellId";
        private static readonly string PATH_USER_GET_DEVICE_ID = "/user/api/android/getDeviceID";
        private static readonly string PATH_USER_GET_ANON_UID = "/user/api/android/getAnonUid";

        private static readonly string WEB_PLAYER_DEVICE_STRING = "FacebookWeb";
        private static readonly string API_VERSION = "1.0.0";

	    [Inject]
	    private Client _client;

        private Settings _settings = new Settings();
	
        /// <summary>
        /// If _client is still null here, it is fetched from the Injector, so the request methods
        /// have a client to ask for the environment.
        /// </summary>
        public CoreModule()
        {
		    if (_client == null)
		    {
			    _client = Injector.Instance.Get<Client>();
		    }
        }

        public Rest.Settings Settings
        {
            get { return _settings; }
        }

        private string GetSynergyClientEnvironment() 
        {
			return _client.GetSynergyEnvironment();
        }

        /// <summary>
        /// Any environment other than "live" or "stage", including "int", takes the last branch.
        /// All three branches return Settings.DirectorHost, so the host does not depend on the
        /// environment.
        /// </summary>
        private string GetHostDirector() 
        {
        	string synergyEnv = GetSynergyClientEnvironment();
        	if (synergyEnv.Equals("live"))
        	{
        		return HOST_DIRECTOR_LIVE;
        	}
        	else if (synergyEnv.Equals("stage"))
        	{
        		return HOST_DIRECTOR_STAGE;
        	}
        	return HOST_DIRECTOR_INT;
        }

        /// <summary>
        /// Maps the client environment onto the serverEnvironment value sent to the director:
        /// "live" and "stage" pass through and anything else becomes "int", so "dev" gives "int".
        /// </summary>
        private string GetServerEnvironment() 
        {
        	string synergyEnv = GetSynergyClientEnvironment();
        	if (synergyEnv.Equals("live"))
        	{
        		return SERVER_ENVIRONMENT_LIVE;
        	}
        	else if (synergyEnv.Equals("stage"))
        	{
        		return SERVER_ENVIRONMENT_STAGE;
        	}
        	return SERVER_ENVIRONMENT_INT;
        }
        
        /// <summary>
        /// The director call identifies the app by sell id, language, the fixed FacebookWeb device
        /// string and the SDK version. The reply goes only to callback; nothing is stored here.
        /// </summary>
        public void GetDirectionBySellID(SynergyIntegratorCallback callback)
        {
            this.Log("Calling getDirectionBySellID:");
            SynergyRequest req = new SynergyRequest();
            req.Host = GetHostDirector() ;
            req.Path = PATH_DIRECTOR_GET_DIRECTION_BY_SELL_ID;
            req.SellId = this.Settings.SellID;
            req.Uid = null;

            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("serverEnvironment", GetServerEnvironment());
            parameters.Add("sellId", this.Settings.SellID.ToString());
            parameters.Add("apiVer", API_VERSION);
            parameters.Add("appLang", this.Settings.AppLanguage);
            parameters.Add("deviceString", WEB_PLAYER_DEVICE_STRING);
            parameters.Add("sdkVersion", Rest.Constants.SDK_VERSION);

            req.Parameters = parameters;
            
            SynergyIntegrator synergyIntegrator = new SynergyIntegrator();
            synergyIntegrator.SendHttpRequest(req, callback, false);
        }
        
        /// <summary>
        /// The local machine's id from DeviceUtil is sent as serialNo.
        /// </summary>
        public void GetDeviceId(string userHost, int hwid, SynergyIntegratorCallback callback)
        {
            Dictionary<string, string> deviceIdParams = new Dictionary<string, string>();
            deviceIdParams.Add("serialNo", DeviceUtil.GetDeviceId());
            GetDeviceId(userHost, hwid, deviceIdParams, callback);
        }

        /// <summary>
        /// The device id for the device named by deviceIdParams (its platform's native ids).
        /// </summary>
        public void GetDeviceId(string userHost, int hwid, Dictionary<string, string> deviceIdParams, SynergyIntegratorCallback callback)
        {
            this.Log("Calling getDeviceID:");
            SynergyRequest req = new SynergyRequest();
            req.Host = userHost;
            req.Path = PATH_USER_GET_DEVICE_ID;
            req.SellId = this.Settings.SellID;
            req.Uid = null;
            
            // Copies the caller's dictionary so that adding hwId and apiVer leaves it untouched.
            // If it already holds either key, Dictionary.Add throws ArgumentException.
            Dictionary<string, string> parameters = new Dictionary<string, string>(deviceIdParams);
            parameters.Add("hwId", hwid.ToString());
            parameters.Add("apiVer", API_VERSION);

            req.Parameters = parameters;
            
            SynergyIntegrator synergyIntegrator = new SynergyIntegrator();
            synergyIntegrator.SendHttpRequest(req, callback, false);
        }

        /// <summary>
        /// The anonymous user id ("uid") the user service keeps for this device id.
        /// </summary>
        public void GetAnonymousSynergyUid(string userHost, string deviceId, int hwid, SynergyIntegratorCallback callback)
        {
            this.Log("Calling getAnonUid:");
            SynergyRequest req = new SynergyRequest();
            req.Host = userHost;
            req.Path = PATH_USER_GET_ANON_UID;
            req.SellId = this.Settings.SellID;
            req.Uid = null;

            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("hwId", hwid.ToString());
            parameters.Add("apiVer", API_VERSION);
            parameters.Add("eadeviceId", deviceId);

            req.Parameters = parameters;

            new SynergyIntegrator().SendHttpRequest(req, callback, false);
        }

        /// <summary>
        /// Takes the settings of the module it serves.
        /// </summary>
        public void CopyConfig(BaseModule module)
        {
            // Assigns the other module's Settings reference, so both modules share one Settings
            // object from then on.
            _settings = module._settings;
        }
    }
}
