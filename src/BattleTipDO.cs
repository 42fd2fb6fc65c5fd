/// <summary>
/// A tip the server picked for the battle screen, by its localization key.
/// </summary>
public class BattleTipDO : DomainObject
{
    private string _Key; public string Key { get { return _Key; } set { _Key = value; Change(); } }
}
