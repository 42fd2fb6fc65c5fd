using System.Collections.Generic;

/// <summary>
/// An award waiting for the player to claim it (from an ally code or a Facebook link incentive).
/// </summary>
public class InboxMessageDO : DomainObject
{
    List<UnitDO> _units = new List<UnitDO>();

    public InboxMessageDO(Protos.InventoryDelta award)
    {
        foreach (Protos.Unit unit in award.Unit)
        {
            _units.Add(UnitUtil.CreateUnitDO(unit));
        }
    }

    public List<UnitDO> Units
    {
        get { return _units; }
    }
}
