/// <summary>
/// A unit's place on a squad's grid.
/// </summary>
public class SquadCellDO : DomainObject
{
    private string _UUID; public string UUID { get { return _UUID; } set { _UUID = value; Change(); } }
    private int _x; public int x { get { return _x; } set { _x = value; Change(); } }
    private int _y; public int y { get { return _y; } set { _y = value; Change(); } }
}
