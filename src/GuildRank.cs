/// <summary>
/// The player's rank in a guild. GuildHelper.GetPendingGuildEvent compares ranks by their order,
/// so a higher rank is declared after a lower one.
/// </summary>
public enum GuildRank
{
    NOT_MEMBER,
    RECRUIT,
    MEMBER,
    OFFICER,
    LEADER
}
