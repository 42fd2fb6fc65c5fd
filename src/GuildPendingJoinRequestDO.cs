/// <summary>
/// A player's application to join a guild. RequestDate is a server time in milliseconds.
/// </summary>
public class GuildPendingJoinRequestDO : DomainObject
{
    private string _Id; public string Id { get { return _Id; } set { _Id = value; Change(); } }
    private string _Name; public string Name { get { return _Name; } set { _Name = value; Change(); } }
    private int _PlayerLevel; public int PlayerLevel { get { return _PlayerLevel; } set { _PlayerLevel = value; Change(); } }
    private long _RequestDate; public long RequestDate { get { return _RequestDate; } set { _RequestDate = value; Change(); } }
    private string _ApplicationText; public string ApplicationText { get { return _ApplicationText; } set { _ApplicationText = value; Change(); } }
}
