/*
 * Records one unit hit by a battle action: its id, a separate int change for health, power,
 * initiative and faction health, and the runes involved.
 */
using System.Collections.Generic;

/// <summary>
/// One unit a battle action hit, and what it did to the unit.
/// </summary>
public class BattleTargetDO : DomainObject
{
    private string _UnitId; public string UnitId { get { return _UnitId; } set { _UnitId = value; Change(); } }
    /// <summary>
    /// The deltas are independent ints, so one target entry can change several stats at once.
    /// </summary>
    private int _HealthDelta; public int HealthDelta { get { return _HealthDelta; } set { _HealthDelta = value; Change(); } }
    private int _PowerDelta; public int PowerDelta { get { return _PowerDelta; } set { _PowerDelta = value; Change(); } }
    private int _InitiativeDelta; public int InitiativeDelta { get { return _InitiativeDelta; } set { _InitiativeDelta = value; Change(); } }
    private int _HealthFactionDelta; public int HealthFactionDelta { get { return _HealthFactionDelta; } set { _HealthFactionDelta = value; Change(); } }
    /// <summary>
    /// Getter-only and created with the object, so it is filled in place and never null.
    /// </summary>
    private List<RuneDO> _Runes = new List<RuneDO>(); public List<RuneDO> Runes { get { return _Runes; } }
}
