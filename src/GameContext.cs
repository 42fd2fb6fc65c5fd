/// <summary>
/// Choices the player makes during a session that screens share: the fortify screen's unit
/// filter, the "don't warn me again" boxes and which telemetry was already sent.
/// </summary>
public interface IGameContext
{
    UnitCategories GetCurrentFortifyFilter(UnitCategories defaultFilter);
    void SetCurrentFortifyFilter(UnitCategories filter);
    bool GetHasSentNewsfeedItemTappedTelemetry();
    void SetHasSentNewsfeedItemTappedTelemetry(bool sent);
    bool GetShouldShowWarningWhenSlottingFortifiedUnits();
    void SetShouldShowWarningWhenSlottingFortifiedUnits(bool show);
    bool GetShowWarningWhenSlottingGearedUnits();
    void SetShowWarningWhenSlottingGearedUnits(bool show);
}

public class GameContext : IGameContext
{
    private bool _hasFortifyFilter;
    private UnitCategories _fortifyFilter;
    private bool _hasSentNewsfeedItemTappedTelemetry;
    private bool _showWarningWhenSlottingFortifiedUnits = true;
    private bool _showWarningWhenSlottingGearedUnits = true;

    /// <summary>
    /// The filter last set, or defaultFilter before any.
    /// </summary>
    public UnitCategories GetCurrentFortifyFilter(UnitCategories defaultFilter)
    {
        return _hasFortifyFilter ? _fortifyFilter : defaultFilter;
    }

    public void SetCurrentFortifyFilter(UnitCategories filter)
    {
        _fortifyFilter = filter;
        _hasFortifyFilter = true;
    }

    public bool GetHasSentNewsfeedItemTappedTelemetry() { return _hasSentNewsfeedItemTappedTelemetry; }
    public void SetHasSentNewsfeedItemTappedTelemetry(bool sent) { _hasSentNewsfeedItemTappedTelemetry = sent; }
    public bool GetShouldShowWarningWhenSlottingFortifiedUnits() { return _showWarningWhenSlottingFortifiedUnits; }
    public void SetShouldShowWarningWhenSlottingFortifiedUnits(bool show) { _showWarningWhenSlottingFortifiedUnits = show; }
    public bool GetShowWarningWhenSlottingGearedUnits() { return _showWarningWhenSlottingGearedUnits; }
    public void SetShowWarningWhenSlottingGearedUnits(bool show) { _showWarningWhenSlottingGearedUnits = show; }
}
