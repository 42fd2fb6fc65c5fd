/// <summary>
/// The result of a guild request. GuildHelper.GuildResponseProtoToEnum casts through int, so the
/// values are those of Protos.GuildResponseCode, number for number.
/// </summary>
public enum GuildResponseCode
{
    SUCCESS = 0,
    NOT_IN_GUILD = 1,
    GUILD_NOT_FOUND = 2,
    GUILD_FULL = 3,
    GUILD_APPLICATIONS_FULL = 4,
    GUILD_NAME_NOT_UNIQUE = 5,
    GUILD_NAME_CONTAINS_PROFANITY = 6,
    GUILD_CAN_NOT_CHANGE_STATUS_WITH_PENDING_APPLICATIONS = 7,
    CHAT_MESSAGE_TOO_LONG = 8
}
