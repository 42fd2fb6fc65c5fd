using System;

/// <summary>
/// Where the game server is: http://127.0.0.1:8090/ unless the environment variable
/// GAME_SERVER_URL names another base address. RPC calls go to &lt;base&gt;rpc/&lt;service&gt;/&lt;method&gt;.
/// </summary>
public static class ServerSettings
{
    public const string DEFAULT_BASE_URL = "http://127.0.0.1:8090/";

    private static string _baseUrl;

    public static string BaseUrl
    {
        get
        {
            if (_baseUrl == null)
            {
                string fromEnvironment = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
                BaseUrl = string.IsNullOrEmpty(fromEnvironment) ? DEFAULT_BASE_URL : fromEnvironment;
            }
            return _baseUrl;
        }
        set { _baseUrl = value.EndsWith("/") ? value : value + "/"; }
    }

    /// <summary>The RPC endpoint, e.g. http://127.0.0.1:8090/rpc</summary>
    public static string Endpoint
    {
        get { return BaseUrl + "rpc"; }
    }

    public static string RpcUrl(string serviceName, string methodName)
    {
        return Endpoint + "/" + serviceName + "/" + methodName;
    }
}
