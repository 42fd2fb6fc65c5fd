using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Marks a class that logs through the extension methods of <see cref="Loggable"/>; each line is
/// prefixed with the class's name.
/// </summary>
public interface ILoggable
{
}

public static class Loggable
{
    static string Prefix(ILoggable source)
    {
        return "[" + source.GetType().Name + "] ";
    }

    public static void Log(this ILoggable source, object message)
    {
        Debug.Log(Prefix(source) + message);
    }

    public static void LogInfo(this ILoggable source, object message)
    {
        Debug.Log(Prefix(source) + message);
    }

    public static void LogOutput(this ILoggable source, object message)
    {
        Debug.Log(Prefix(source) + message);
    }

    public static void LogWarning(this ILoggable source, object message)
    {
        Debug.LogWarning(Prefix(source) + message);
    }

    public static void LogError(this ILoggable source, object message)
    {
        Debug.LogError(Prefix(source) + message);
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
