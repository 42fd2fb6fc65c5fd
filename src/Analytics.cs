/// <summary>
/// The groups of the game's analytics events.
/// </summary>
public enum AnalyticsEventCategory
{
    FTUE
}

/// <summary>
/// The steps the analytics events report.
/// </summary>
public enum AnalyticsEventAction
{
    FTUE_EULA_PROGRESS,
    FTUE_ENTER_NAME
}

public enum AnalyticsEventType
{
    EVENT
}

/// <summary>
/// Reports the sign-up screens' steps (licence choices, name entry). This build has no analytics
/// service to send them to, so each event is logged.
/// </summary>
public class Analytics : ILoggable
{
    public void Send(AnalyticsEventCategory category, AnalyticsEventAction action, string label, string value)
    {
        this.Log(category + "/" + action + ": " + label + " " + value);
    }

    public void Send(AnalyticsEventCategory category, AnalyticsEventAction action, int value, string label, AnalyticsEventType type)
    {
        this.Log(type + " " + category + "/" + action + ": " + label + " " + value);
    }
}
