/*
 * Each setter stores its value and then calls Change, so observers learn of edits to the single
 * fields. Targets and GlobalStatusAilments have no setter, so their lists are filled in place, and
 * adding to them calls no Change.
 */
using System.Collections.Generic;

/// <summary>
/// One step of a battle's timeline: the acting unit, its ability and the units it hit.
/// </summary>
public class BattleActionDO : DomainObject
{
    private string _ActionId; public string ActionId { get { return _ActionId; } set { _ActionId = value; Change(); } }
    private string _AbilityId; public string AbilityId { get { return _AbilityId; } set { _AbilityId = value; Change(); } }
    private string _UnitId; public string UnitId { get { return _UnitId; } set { _UnitId = value; Change(); } }
    private bool _Crit; public bool Crit { get { return _Crit; } set { _Crit = value; Change(); } }
    private bool _ReplayAttackAnimation; public bool ReplayAttackAnimation { get { return _ReplayAttackAnimation; } set { _ReplayAttackAnimation = value; Change(); } }
    /// <summary>
    /// One entry per unit hit. The list exists from construction, so it is never null.
    /// </summary>
    private List<BattleTargetDO> _Targets = new List<BattleTargetDO>(); public List<BattleTargetDO> Targets { get { return _Targets; } }
    private List<StatusAilments> _GlobalStatusAilments = new List<StatusAilments>(); public List<StatusAilments> GlobalStatusAilments { get { return _GlobalStatusAilments; } }
}
