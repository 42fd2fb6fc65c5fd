/// <summary>
/// A unit's health and power going into a battle, as the server sent them. PercentHealth is a
/// fraction of the unit's maximum health (1 when the maximum is unknown).
/// </summary>
public class UnitBattleDataDO : DomainObject
{
    private string _Id; public string Id { get { return _Id; } set { _Id = value; Change(); } }
    private bool _Ally; public bool Ally { get { return _Ally; } set { _Ally = value; Change(); } }
    private int _Squad; public int Squad { get { return _Squad; } set { _Squad = value; Change(); } }
    private int _Health; public int Health { get { return _Health; } set { _Health = value; Change(); } }
    private int _MaxHealth; public int MaxHealth { get { return _MaxHealth; } set { _MaxHealth = value; Change(); } }
    private int _Power; public int Power { get { return _Power; } set { _Power = value; Change(); } }

    public float PercentHealth
    {
        get { return _MaxHealth > 0 ? (float)_Health / _MaxHealth : 1f; }
    }
}
