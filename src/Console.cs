/*
 * Collects Unity log messages into a list capped at MAX_LINES and drops the oldest line when the
 * cap is passed. Initialize creates the single instance once, and Instance stays null until
 * Initialize runs.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The in-game log console of development builds: keeps the latest log lines.
/// </summary>
public class Console : MonoBehaviour
{
    private const int MAX_LINES = 200;

    private static Console _instance;

    private readonly List<string> _lines = new List<string>();

    public static Console Instance
    {
        get { return _instance; }
    }

    public IList<string> Lines
    {
        get { return _lines; }
    }

    public static void Initialize()
    {
        if (_instance == null)
        {
            _instance = Singletonify.Instance<Console>(null);
        }
    }

    /// <summary>
    /// The type, message and any stack trace are joined into one string. Adding a 201st line
    /// removes the first, so the list holds at most 200 lines.
    /// </summary>
    public void UnityLogResponse(string logString, string stackTrace, LogType type)
    {
        _lines.Add(type + ": " + logString + (string.IsNullOrEmpty(stackTrace) ? string.Empty : " " + stackTrace));
        if (_lines.Count > MAX_LINES)
        {
            _lines.RemoveAt(0);
        }
    }
}
