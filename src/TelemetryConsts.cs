/// <summary>
/// Codes of the battle screen's telemetry events. No code is shown for them: the numbers are made
/// up, clear of every code the game names.
/// </summary>
public static class TelemetryConsts
{
	public static class EventName
	{
		public const int HIT_STATS = 2508;
		public const int NODE_EVENT = 2509;
	}
}
