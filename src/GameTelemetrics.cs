/// <summary>
/// Telemetry codes of the game's features; a feature's number is sent as the event type, next to
/// the game events that start at 2385 in EASP.Tracking.EventType.
/// </summary>
public class GameTelemetrics
{
	public enum Feature
	{
		NEWSFEED = 2440,
		NEWSFEED_CLAIM,
		NEWSFEED_SUMMONED,
		KEY_CLAIM,
		VOUCHER_REDEEM,
		RUNE,
	}
}
