/*
 * Hooks Unity's log stream and fans out each message. Errors and exceptions are counted, and the
 * first one goes to telemetry. Every message goes to LogToServer, and debug builds also feed the
 * console and the message manager.
 */
using UnityEngine;
using static EASP.Tracking;

//used to redirect unity logs to hook console and tidbit
public class UnityLogCallback : MonoBehaviour, ILoggable
{
    /// <summary>
    /// Only the first error or exception in this component's lifetime reaches telemetry; the
    /// counter keeps growing and is never reset.
    /// </summary>
    private const int MAX_ERRORS_REPORTED_TO_TELEMETRY = 1;
    private int _errorCount;
    #region instance
    private static UnityLogCallback instance;
    #endregion

    #region public properties
    public static UnityLogCallback Instance
    {
        get
        {
            return instance ?? (instance = Singletonify.Systems(instance));
        }
    }
    #endregion
    #region public methods

    private void Start()
    {
        this.Log("Registering unity log callback");
        Application.RegisterLogCallback(UnityLogHook);
    }

    private void Update()
    {
    }
    #endregion
    #region private methods

    // For Release Builds, only send errors. For dev build send all Logs to Console.cs and trace output.
    private void UnityLogHook(string logString, string stackTrace, LogType type)
    {        
        if (type == LogType.Exception || type == LogType.Error)
        {
            _errorCount++;
            if(_errorCount <= MAX_ERRORS_REPORTED_TO_TELEMETRY)
            {
                // Sends at most the first 20 characters: a 50-character message sends 20, and a
                // 7-character one is sent whole.
                EASPProxy.SendRequiredTelemetryEvent(EASP.Tracking.EventType.EVT_TYPE_UNITY_ERROR, EventKeyType.EVT_KEYTYPE_ENUMERATION, logString.Substring(0, System.Math.Min(20, logString.Length)),
                                                EventKeyType.EVT_KEYTYPE_NONE, string.Empty, EventKeyType.EVT_KEYTYPE_NONE, string.Empty);
            }
        }


        // Reading Instance creates LogToServer on _Systems if it does not exist yet.
        if (LogToServer.Instance)
        {
            LogToServer.Instance.UnityLogResponse(logString, stackTrace, type);
        }

        if (Debug.isDebugBuild)
        {
            if (Console.Instance)
            {
                // The console gets only the second non-empty stack line plus " ..."; with fewer
                // than two lines it gets an empty trace.
                string[] splitStackTrace = stackTrace.Split(new string[] { "\r\n", "\n" }, System.StringSplitOptions.RemoveEmptyEntries);

                if (splitStackTrace.Length > 1)
                {
                    Console.Instance.UnityLogResponse(logString, splitStackTrace[1] + " ...", type);
                }
                else
                {
                    Console.Instance.UnityLogResponse(logString, string.Empty, type);
                }


            }
            if (MessageManager.Instance)
            {
                MessageManager.Instance.UnityLogResponse(logString, stackTrace, type);
            }


        }
    }
    #endregion
}
