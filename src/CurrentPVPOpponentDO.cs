/// <summary>
/// The PvP opponent the player picked, by id and by index in the matchmaking opponents.
/// </summary>
public class CurrentPVPOpponentDO : DomainObject
{
    private string _PlayerId; public string PlayerId { get { return _PlayerId; } set { _PlayerId = value; Change(); } }
    private string _PlayerName; public string PlayerName { get { return _PlayerName; } set { _PlayerName = value; Change(); } }
    private int _MatchmakingOpponentsIndex; public int MatchmakingOpponentsIndex { get { return _MatchmakingOpponentsIndex; } set { _MatchmakingOpponentsIndex = value; Change(); } }
}
