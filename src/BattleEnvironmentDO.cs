/// <summary>
/// A PvP battle environment of the game data: its resource name, how often it is picked, and the
/// PvE map step from which it can be picked.
/// </summary>
public class BattleEnvironmentDO : DomainObject
{
    private string _Name; public string Name { get { return _Name; } set { _Name = value; Change(); } }
    private int _Weight; public int Weight { get { return _Weight; } set { _Weight = value; Change(); } }
    private int _MinPveStep; public int MinPveStep { get { return _MinPveStep; } set { _MinPveStep = value; Change(); } }
}
