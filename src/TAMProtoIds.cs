/// <summary>
/// Code of the King of the Hill battle start telemetry event. No code is shown for it: the number
/// is made up, clear of every code the game names.
/// </summary>
public enum TAMProtoIds
{
	KOTH_EVENT = 2514,
}
