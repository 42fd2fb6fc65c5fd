/*
 * Forwards log messages to the native EATraceLog function in EASPUnityPlugin. Each public method
 * passes its category and message along with one fixed level from the private enum, cast to int,
 * so callers can use only those three levels.
 */
using System.Runtime.InteropServices;

class EATrace
{
    [DllImport("EASPUnityPlugin")]
    private static extern void EATraceLog(string cateogry, int level, string message);

    private enum Level
    {
        Undefined = 0,
        All = 1,
        Min = 2,
        Private = 10,
        Debug = 25,
        Info = 50,
        Warn = 100,
        Error = 150,
        Fatal = 200,
        Max = 250,
        None = 251
    }

    public static void LOG_INFO(string category, string s)
    {
        EATraceLog(category, (int)Level.Info, s);
    }

    public static void LOG_ERROR(string category, string s)
    {
        EATraceLog(category, (int)Level.Error, s);
    }

    public static void LOG_MAX(string category, string s)
    {
        EATraceLog(category, (int)Level.Max, s);
    }
}
