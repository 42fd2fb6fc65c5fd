using System.Collections.Generic;

/// <summary>
/// The unit the unit details popup shows (the roster screens put it here before opening it).
/// </summary>
public class CurrentUnitDetailDO : DomainObject
{
    List<UnitDO> _units = new List<UnitDO>();

    public List<UnitDO> Units
    {
        get { return _units; }
    }
}
