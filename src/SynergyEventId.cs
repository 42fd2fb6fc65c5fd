/// <summary>
/// Codes of the account telemetry events the login popup sends. No code is shown for them: the
/// numbers are made up, clear of every code the game names.
/// </summary>
public enum SynergyEventId
{
	GAME_EULA_FIRSTVIEW = 2510,
	GAME_NAMECHANGE = 2511,
	GAME_ACCOUNT_LINKED = 2512,
	GAME_ACCOUNT_ORPHANED = 2513,
}
