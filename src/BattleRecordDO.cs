/// <summary>
/// One battle of the player's PvP history. Timestamp is the battle's Unix time;
/// RevengeAvailableTime is the server time (seconds) from which revenge is possible.
/// </summary>
public class BattleRecordDO : DomainObject
{
    /// <summary>
    /// This is the record's own id, distinct from OpponentId. Each setter in this class stores the
    /// value and then calls Change.
    /// </summary>
    private string _Id; public string Id { get { return _Id; } set { _Id = value; Change(); } }
    private string _OpponentAvatar; public string OpponentAvatar { get { return _OpponentAvatar; } set { _OpponentAvatar = value; Change(); } }
    private string _OpponentId; public string OpponentId { get { return _OpponentId; } set { _OpponentId = value; Change(); } }
    private string _OpponentName; public string OpponentName { get { return _OpponentName; } set { _OpponentName = value; Change(); } }
    private bool _PlayerInitiatedBattle; public bool PlayerInitiatedBattle { get { return _PlayerInitiatedBattle; } set { _PlayerInitiatedBattle = value; Change(); } }
    private bool _PlayerWon; public bool PlayerWon { get { return _PlayerWon; } set { _PlayerWon = value; Change(); } }
    /// <summary>
    /// Stays 0 until a value is stored, like the other numeric fields.
    /// </summary>
    private int _WonXp; public int WonXp { get { return _WonXp; } set { _WonXp = value; Change(); } }
    private long _Timestamp; public long Timestamp { get { return _Timestamp; } set { _Timestamp = value; Change(); } }
    private bool _ReplayAvailable; public bool ReplayAvailable { get { return _ReplayAvailable; } set { _ReplayAvailable = value; Change(); } }
    /// <summary>
    /// This is measured against server time, not against Timestamp. Until it is set, the value is
    /// 0.
    /// </summary>
    private long _RevengeAvailableTime; public long RevengeAvailableTime { get { return _RevengeAvailableTime; } set { _RevengeAvailableTime = value; Change(); } }
    /// <summary>
    /// The record does not create this object when it is built, so it stays null until set, and
    /// readers must check for null before using it.
    /// </summary>
    private ObservedGuildInfoDO _OtherPlayerGuildInfo; public ObservedGuildInfoDO OtherPlayerGuildInfo { get { return _OtherPlayerGuildInfo; } set { _OtherPlayerGuildInfo = value; Change(); } }
}
