/*
 * Sends client diagnostics to a debug server and wraps Unity's logging. Unity log events reach
 * LogServer through UnityLogResponse, which passes only exceptions, only when reporting is enabled
 * and only within a rate limit. LogSilent and the periodic profile report skip those checks. Both
 * paths build a text block with player, device and memory details and post it from a coroutine.
 * LogExtensions prefixes messages with the caller's type, and Log forwards errors and exceptions
 * to Unity while its lower levels compile away.
 */
using UnityEngine;
using UnityEngine.Profiling;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Text;

//dump unity exceptions to the server when not running in the editor
public class LogToServer : MonoBehaviour {
    // The game state code reads the domain as Domain.X; this is the injector's one.
    private static Domain Domain { get { return Injector.Instance.Get<Domain>(); } }

    /// <summary>
    /// Together these cap server reports at 5 per window; ShouldSendMessage applies them.
    /// </summary>
    private const long MAX_MESSAGES_TIME_SPAN_SECONDS = 60;
    private const long MAX_MESSAGES_SENT_IN_TIME_SPAN = 5;
    /// <summary>
    /// Time of the most recent allowed send; it starts at zero, so the first check sees a large gap
    /// and starts a new window.
    /// </summary>
    private long _lastMessageSent = 0;
    private long _messagesSentInTimeSpanCount = 0;

 
    #region instance 
    private static LogToServer instance = null;
    #endregion
    #region public properties
    public static LogToServer Instance
    {
        get
        {
            // Finds or creates the component on the _Systems object on first read; Systems
            // defaults dontDestroy to true, so it survives scene loads.
            return instance ?? (instance = Singletonify.Systems(instance));
        }
    }
    #endregion
    #region public methods
    public void Start()
    {
        if (Config.Instance.GetClientProfileReportingEnabled())
        {
            // Unity calls the method by its name, first after 60 seconds and then every 300
            // seconds; renaming SendProfileToServer silently stops it.
            InvokeRepeating ("SendProfileToServer", 60f, 30f * 10f);
        }
    }
    
    public void UnityLogResponse(string logString, string stackTrace, LogType type)
    {
        // Editor sessions never report; only player builds reach LogServer.
        if (!Application.isEditor)
        {
            LogServer(logString, stackTrace, type);
        }
    }

    public void SendProfileToServer()
    {
        // Profile results are read, sent without the exception filter or rate limit, then reset,
        // in that order.
        Instance.LogSilent(Profile.GetResults().ToString(),
                           string.Empty,
                           LogType.Log);
        Profile.Reset();
    }
    #endregion
    #region private functions
    
    public void LogServer(string condition, string stacktrace, LogType type)
    {    


        // Order matters: ShouldSendMessage runs last, so the rate counter advances only for
        // exceptions while reporting is enabled. Errors and warnings never reach the server
        // through this path.
        if (type != UnityEngine.LogType.Exception ||
            !Config.Instance.GetClientExceptionReportingEnabled() ||
            !ShouldSendMessage())
        {
            return;
        }
        // The header reads "Exception 12.5", then "Player: Name (Id)", or "[not available]" when
        // the player or either field is missing.
        string formattedMessage = type.ToString() + " " + Time.realtimeSinceStartup + "\r\nPlayer: ";
        formattedMessage += (Domain.Player == null || Domain.Player.Name == null || Domain.Player.Id == null) ? 
            "[not available]" : (Domain.Player.Name + " (" + Domain.Player.Id + ")");
        formattedMessage += GetClientDetails();
        formattedMessage += "\r\n" + condition + "\r\n" + stacktrace;

        // The post runs as a coroutine on this component, so it stops if the component's object is
        // destroyed.
        StartCoroutine(SendDebugToServer(formattedMessage));
    }

    private bool ShouldSendMessage()
    {
        bool shouldSendMessage = true;
        long timeFromLastMessage = TimeUtil.CurrentTimestamp() - _lastMessageSent;

        // The window slides from the latest send, not the first. With sends at 0, 10, 20, 30 and
        // 40 the count reaches 5 and a call at 50 is refused. Refused calls do not move
        // _lastMessageSent, so the first call after 100 resets the count to 1 and sends.
        if (MAX_MESSAGES_TIME_SPAN_SECONDS < timeFromLastMessage)
        {
            _messagesSentInTimeSpanCount = 1;
            _lastMessageSent = TimeUtil.CurrentTimestamp();
        }
        //if we haven't exceeded the sent message count for the current time window
        //then send another message
        else if (_messagesSentInTimeSpanCount < MAX_MESSAGES_SENT_IN_TIME_SPAN)
        {
            ++_messagesSentInTimeSpanCount;
            _lastMessageSent = TimeUtil.CurrentTimestamp();
        }
        else
        {
            shouldSendMessage = false;
        }

        return shouldSendMessage;
    }

    //This functions is like the log server above with logging used for debugging functions
    //that need data but are not crashes (ie profiling data used in store)
    public void LogSilent(string message, string stacktrace = "", LogType type = LogType.Log)
    {   
        // stacktrace must be non-null because Equals is called on it; an empty one adds no
        // trailing line.
        string formattedMessage = type.ToString() + " " + Time.realtimeSinceStartup + "\r\nPlayer: ";
        formattedMessage += (Domain.Player == null || Domain.Player.Name == null || Domain.Player.Id == null) ? 
            "[not available]" : (Domain.Player.Name + " (" + Domain.Player.Id + ")");
        formattedMessage += GetClientDetails();
        formattedMessage += "\r\n" + message +  (stacktrace.Equals(string.Empty) ? string.Empty : ("\r\n" + stacktrace));

        StartCoroutine(SendDebugToServer(formattedMessage));

    }
    private string GetClientDetails()
    {
        // Produces CRLF-led lines: the loader line, then device details, then memory figures, all
        // appended after the player text.
        StringBuilder builder = new StringBuilder();
        builder.Append("\r\nAssetLoader:");
        // GetLoader must return non-null, or building any report throws here.
        builder.Append(AssetLoaderFactory.GetLoader().GetType().Name);
        builder.Append("\r\nDeviceModel:");
        builder.Append(SystemInfo.deviceModel);
        builder.Append(",OperatingSystem:");
        builder.Append(SystemInfo.operatingSystem);
        builder.Append(",SystemMemorySize:");
        builder.Append(SystemInfo.systemMemorySize);
        builder.Append(",GraphicsDeviceName:");
        builder.Append(SystemInfo.graphicsDeviceName);
        builder.Append(",GraphicsMemorySize:");
        builder.Append(SystemInfo.graphicsMemorySize);
        builder.Append("\r\n");
        builder.Append("TotalMemory:");
        // false takes the figure without forcing a garbage collection first.
        builder.Append(GC.GetTotalMemory(false));
        builder.Append(",UsedHeapSize:");
        builder.Append(Profiler.usedHeapSize);
        builder.Append(",MonoUsedSize:");
        builder.Append(Profiler.GetMonoUsedSize());
        builder.Append(",MonoHeapSize:");
        builder.Append(Profiler.GetMonoHeapSize());
        return builder.ToString();
    }

    private IEnumerator<WWW> SendDebugToServer(string debugText)
    {
        //should adapt to debug server
        if (Domain.Settings == null || string.IsNullOrEmpty(Domain.Settings.Endpoint))
        {
            // Without settings or an endpoint the text is dropped with this warning; nothing is
            // kept for later.
            Debug.LogWarning("Not able to send log, RPC endpoint not set");
            yield break;
        }
        // Replace swaps every "rpc" in the endpoint, so "host/rpc" becomes "host/debug".
        string url = Domain.Settings.Endpoint.Replace("rpc", "debug");
        // Passing a body makes WWW send a POST; ASCII encoding turns any non-ASCII character, such
        // as one in a player name, into '?'.
        WWW www = new WWW(url, Encoding.ASCII.GetBytes(debugText));
        // The coroutine ends once the request completes; the response is not read.
        yield return www;        
    }
    private void OnApplicationQuit()
    {
    }
    #endregion
}

#region ILoggable interface
/// <summary>
/// Lets any ILoggable call this.Log(...) and have its runtime type name added as a prefix.
/// </summary>
public static class LogExtensions
{
    public static void Log(this ILoggable caller, object message, UnityEngine.Object context)
    {
        Debug.Log(BuildMessage(message, caller), context);
    }
    public static void Log(this ILoggable caller, object message)
    {
        Debug.Log(BuildMessage(message, caller), null);
    }

    public static void LogError(this ILoggable caller, object message, UnityEngine.Object context)
    {
        Debug.LogError(BuildMessage(message, caller), context);
    }

    public static void LogError(this ILoggable caller, object message)
    {
        Debug.LogError(BuildMessage(message, caller), null);
    }

    public static void LogException(this ILoggable caller, Exception exception, UnityEngine.Object context)
    {
        Debug.LogException(exception, context);
    }
    public static void LogException(this ILoggable caller, Exception exception)
    {
        Debug.LogException(exception, null);
    }

    public static void LogWarning(this ILoggable caller, object message, UnityEngine.Object context)
    {
        Debug.LogWarning(BuildMessage(message, caller), context);
    }
    public static void LogWarning(this ILoggable caller, object message)
    {
        Debug.LogWarning(BuildMessage(message, caller), null);
    }

    /// <summary>
    /// A caller of type MyLoader with message "done" gives "MyLoader: done"; a null caller or
    /// message becomes "Null".
    /// </summary>
    private static string BuildMessage(object message, ILoggable caller)
    {
        return (caller == null ? "Null" : caller.GetType().ToString()) + ": " + (message == null ? "Null" : message.ToString());
    }
}
#endregion
/// <summary>
/// This used to be more complicated and have tracing support and remote logging but since
/// those things are not supported in the client build it's becoming more of a littler helper class,
/// LOGGING CENTRALIZED code should only access the Log class and not directly access Debug to get the advantage
/// of centralized logging
/// </summary>
public static class Log
{
    #region public static functions
    /// <summary>
    /// Conditional: calls to this method, along with evaluation of their arguments, are removed at
    /// compile time unless COMPILE_WITH_UNSUPPORTED_CODE is defined where the call is compiled. The
    /// same holds for every Debug, Info and Warning overload.
    /// </summary>
    [System.Diagnostics.Conditional("COMPILE_WITH_UNSUPPORTED_CODE")]
    public static void Debug(object message, UnityEngine.Object context)
    {

    }
    [System.Diagnostics.Conditional("COMPILE_WITH_UNSUPPORTED_CODE")]
    public static void Debug(object message)
    {

    }

    [System.Diagnostics.Conditional("COMPILE_WITH_UNSUPPORTED_CODE")]
    public static void Info(object message, UnityEngine.Object context)
    {

    }
    [System.Diagnostics.Conditional("COMPILE_WITH_UNSUPPORTED_CODE")]
    public static void Info(object message)
    {

    }

    /// <summary>
    /// This is method logs non-critical warning data [i.e. null dictionary key]
    /// </summary>
    /// <param name="message"></param>
    /// <param name="context"></param>
    [System.Diagnostics.Conditional("COMPILE_WITH_UNSUPPORTED_CODE")]
    public static void Warning(object message, UnityEngine.Object context)
    {

    }
    [System.Diagnostics.Conditional("COMPILE_WITH_UNSUPPORTED_CODE")]
    public static void Warning(object message)
    {

    }

    /// <summary>
    /// This is method logs non-critical error data [file not found port already in use]
    /// </summary>
    /// <param name="message"></param>
    /// <param name="context"></param>
    public static void Error(object message, UnityEngine.Object context)
    {
        // Error and Exception carry no Conditional attribute, so they reach Unity's log in every
        // build.
        UnityEngine.Debug.LogError(message, context);
    }

    public static void Error(object message)
    {
        UnityEngine.Debug.LogError(message);
    }

    public static void Exception(Exception exception, UnityEngine.Object context)
    {
        UnityEngine.Debug.LogException(exception, context);
    }

    public static void Exception(Exception exception)
    {
        UnityEngine.Debug.LogException(exception);
    }
    #endregion
}
