/*
 * Converts buffered log entries into a protocol log request, one ClientLog per entry in list
 * order.
 */
using Protos;

public class LogHistoryHelper
{
    public static Protos.ClientLog Build_ClientEmailRequest(UnityEngine.LogType level, string message, string stacktrace)
    {
        ClientLog log = new ClientLog();
        // Level is sent as the LogType member's name, such as "Error".
        log.Level = level.ToString();
        log.Message = message;
        log.StackTrace = stacktrace;

        return log;
    }

    /// <summary>
    /// An empty list produces a request with no entries.
    /// </summary>
    public static Protos.ClientLogRequest Build_ClientEmailRequest(System.Collections.Generic.LinkedList<LogHistory.LogElement> logElements)
    {
        ClientLogRequest request = new ClientLogRequest();

        foreach(var le in logElements)
        {
            var log = Build_ClientEmailRequest(le.logLevel, le.message, le.stackTrace);
            request.Log.Add(log);
        }

        return request;
    }
}
