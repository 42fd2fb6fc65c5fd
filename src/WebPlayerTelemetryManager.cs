/*
 * Turns typed event parameters into a LogEvent and passes it to a RiverModule that is created and
 * initialized on the first event; stopping a session does nothing before that.
 */
using Rest;

public class WebPlayerTelemetryManager : ILoggable
{
    private RiverModule _riverModule;

    private const bool _isRiverTelemetryUsed = true;

    /// <summary>
    /// Each parameter pair is included only when its key type is not UNDEFINED: the key becomes the
    /// enum's integer as a string, and a null value becomes an empty string. Skipped pairs stay
    /// null, so CreateEvent leaves them out of the JSON.
    /// </summary>
    public void SendLogEvent(int eventType, SynergyTrackingEventKey param1Type = SynergyTrackingEventKey.UNDEFINED, string param1Value = "", SynergyTrackingEventKey param2Type = SynergyTrackingEventKey.UNDEFINED, string param2Value = "", SynergyTrackingEventKey param3Type = SynergyTrackingEventKey.UNDEFINED, string param3Value = "")
    {
        string param1Type_str = null;
        string param1Value_str = null;

        string param2Type_str = null;
        string param2Value_str = null;

        string param3Type_str = null;
        string param3Value_str = null;

        if (param1Type != SynergyTrackingEventKey.UNDEFINED)
        {
            param1Type_str = ((int)param1Type).ToString();
            param1Value_str = SafeString(param1Value);
        }

        if (param2Type != SynergyTrackingEventKey.UNDEFINED)
        {
            param2Type_str = ((int)param2Type).ToString();
            param2Value_str = SafeString(param2Value);
        }

        if (param3Type != SynergyTrackingEventKey.UNDEFINED)
        {
            param3Type_str = ((int)param3Type).ToString();
            param3Value_str = SafeString(param3Value);
        }

        LogEvent logEvent = new LogEvent(eventType,
            param1Type_str, param1Value_str,
            param2Type_str, param2Value_str,
            param3Type_str, param3Value_str
        );

        // Initialization is asynchronous, so events added now wait in the cache until the post
        // loop starts.
        if (_riverModule == null)
        {
            _riverModule = new RiverModule();
            _riverModule.Initialize();
        }
        _riverModule.AddEventToCache(logEvent);
    }

    private string SafeString(string s)
    {
        return s != null ? s : string.Empty;
    }

    /// <summary>
    /// exitApplication is forwarded as stopGame, which also queues GAME_END and deinitializes the
    /// cache.
    /// </summary>
    public void StopTelemetrySession(bool exitApplication)
    {
        if(_riverModule != null) {
            _riverModule.StopSession(exitApplication);
        }
    }
}
