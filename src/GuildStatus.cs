/// <summary>
/// Who may join a guild (GuildHelper converts it to and from Protos.GuildStatus).
/// </summary>
public enum GuildStatus
{
    OPEN,
    APPLICATION_ONLY,
    CLOSED
}
