/// <summary>
/// Which leaderboard places a player of a King of the Hill event may attack, for the places from
/// StartInclusive to EndInclusive (0 for no end): an absolute number of places above, or a
/// percentage of them (GameEventDO.GetLeaderboardAttackRange).
/// </summary>
public class AttackRangeDO : DomainObject
{
    private int _StartInclusive; public int StartInclusive { get { return _StartInclusive; } set { _StartInclusive = value; Change(); } }
    private int _EndInclusive; public int EndInclusive { get { return _EndInclusive; } set { _EndInclusive = value; Change(); } }
    private int _AbsoluteRange; public int AbsoluteRange { get { return _AbsoluteRange; } set { _AbsoluteRange = value; Change(); } }
    private int _RelativeRange; public int RelativeRange { get { return _RelativeRange; } set { _RelativeRange = value; Change(); } }
}
