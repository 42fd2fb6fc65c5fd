/// <summary>
/// A member of a guild. The dates are server times in milliseconds.
/// </summary>
public class GuildMemberDO : DomainObject
{
    /// <summary>
    /// Each setter stores its value and then calls Change, even when the value has not changed.
    /// </summary>
    private string _Id; public string Id { get { return _Id; } set { _Id = value; Change(); } }
    private string _Name; public string Name { get { return _Name; } set { _Name = value; Change(); } }
    private long _JoinDate; public long JoinDate { get { return _JoinDate; } set { _JoinDate = value; Change(); } }
    private long _LastLoginDate; public long LastLoginDate { get { return _LastLoginDate; } set { _LastLoginDate = value; Change(); } }
    private int _PlayerLevel; public int PlayerLevel { get { return _PlayerLevel; } set { _PlayerLevel = value; Change(); } }
    /// <summary>
    /// Defaults to NOT_MEMBER, the first GuildRank value, until it is set, and the dates and
    /// PlayerLevel likewise start at 0.
    /// </summary>
    private GuildRank _Rank; public GuildRank Rank { get { return _Rank; } set { _Rank = value; Change(); } }
}
