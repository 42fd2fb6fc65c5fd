using UnityEngine;

/// <summary>
/// Marks a class that logs through the extension methods of LogExtensions (this.Log(...),
/// this.LogError(...)), each line prefixed with the class's name.
/// </summary>
public interface ILoggable
{
}

/// <summary>
/// The informational levels of the ILoggable extensions, logged as plain log lines.
/// </summary>
public static class Loggable
{
    public static void LogInfo(this ILoggable caller, object message)
    {
        caller.Log(message);
    }

    public static void LogOutput(this ILoggable caller, object message)
    {
        caller.Log(message);
    }
}

/// <summary>
/// A logger for a caller that is not ILoggable itself: each line is prefixed with the caller's
/// type, as the ILoggable extensions do.
/// </summary>
public class CommonLogger
{
    private static string Prefix(object caller)
    {
        return (caller == null ? "Null" : caller.GetType().ToString()) + ": ";
    }

    public void Log(object caller, object message)
    {
        Debug.Log(Prefix(caller) + message);
    }

    public void LogWarning(object caller, object message)
    {
        Debug.LogWarning(Prefix(caller) + message);
    }

    public void LogError(object caller, object message)
    {
        Debug.LogError(Prefix(caller) + message);
    }
}

/// <summary>
/// The last log lines, kept for sending to the server with a report.
/// </summary>
public class LogHistory
{
    public class LogElement
    {
        public LogType logLevel;
        public string message;
        public string stackTrace;
    }
}
