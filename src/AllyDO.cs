/// <summary>
/// Another player on the player's ally list, allied or with a request pending either way.
/// </summary>
public class AllyDO : DomainObject
{
    private string _AllyId; public string AllyId { get { return _AllyId; } set { _AllyId = value; Change(); } }
    private string _AllyName; public string AllyName { get { return _AllyName; } set { _AllyName = value; Change(); } }
    private long _AllyCode; public long AllyCode { get { return _AllyCode; } set { _AllyCode = value; Change(); } }
    private int _TrophyCount; public int TrophyCount { get { return _TrophyCount; } set { _TrophyCount = value; Change(); } }
    private AllyStatus _AllyStatus; public AllyStatus AllyStatus { get { return _AllyStatus; } set { _AllyStatus = value; Change(); } }
}
