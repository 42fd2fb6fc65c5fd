/// <summary>
/// Codes of the summary telemetry events sent when the player's data is first loaded
/// (GetRosterHelper, GetRunesHelper), beside the other game event codes of this block (2385,
/// 2386, ...).
/// </summary>
public static class eSynergyTrackingEvents
{
    public const int RosterSummaryInfo = 2387;
    public const int MaxCritRosterSummaryInfo = 2388;
    public const int SquadSummaryInfo = 2389;
    public const int InitialRunesByRarity = 2390;
}
