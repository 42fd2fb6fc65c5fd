/*
 * Holds one fetched PvP replay as observable data. Each scalar and side setter stores its value
 * and then calls Change(). The timeline, the rune lists and the battle-data collection are created
 * with the object and filled in place.
 */
using System.Collections.Generic;
using Protos;

/// <summary>
/// A PvP battle fetched for replay (DoBattleHelper.UpdateReplayDomain fills it): both sides,
/// their runes and the timeline. AllowSkipBattle lets the battle screen offer skipping.
/// </summary>
public class BattleReplayDO : DomainObject
{
    /// <summary>
    /// Each setter assigns the backing field before calling Change(), so code reached from Change()
    /// reads the new value.
    /// </summary>
    private string _Id; public string Id { get { return _Id; } set { _Id = value; Change(); } }
    private Outcome _Result; public Outcome Result { get { return _Result; } set { _Result = value; Change(); } }
    private OutcomeReason _ResultReason; public OutcomeReason ResultReason { get { return _ResultReason; } set { _ResultReason = value; Change(); } }
    private OpponentsDO _AllySide; public OpponentsDO AllySide { get { return _AllySide; } set { _AllySide = value; Change(); } }
    private OpponentsDO _EnemySide; public OpponentsDO EnemySide { get { return _EnemySide; } set { _EnemySide = value; Change(); } }
    private bool _AllowSkipBattle; public bool AllowSkipBattle { get { return _AllowSkipBattle; } set { _AllowSkipBattle = value; Change(); } }
    /// <summary>
    /// Getter-only, so callers add to this list rather than replace it. Adding items goes through
    /// no setter, so it does not call Change().
    /// </summary>
    private List<BattleActionDO> _BattleTimeline = new List<BattleActionDO>(); public List<BattleActionDO> BattleTimeline { get { return _BattleTimeline; } }
    private List<RuneDO> _Runes = new List<RuneDO>(); public List<RuneDO> Runes { get { return _Runes; } }
    /// <summary>
    /// Nothing ties a rune to a side except which list holds it. The per-unit rune lists below are
    /// split the same way.
    /// </summary>
    private List<RuneDO> _EnemyRunes = new List<RuneDO>(); public List<RuneDO> EnemyRunes { get { return _EnemyRunes; } }
    private List<UnitRuneDO> _UnitRunes = new List<UnitRuneDO>(); public List<UnitRuneDO> UnitRunes { get { return _UnitRunes; } }
    private List<UnitRuneDO> _EnemyUnitRunes = new List<UnitRuneDO>(); public List<UnitRuneDO> EnemyUnitRunes { get { return _EnemyUnitRunes; } }
    /// <summary>
    /// Created with the object and with no setter, so it is never null and can be read without a
    /// check.
    /// </summary>
    private UnitBattleDataCollectionDO _UnitBattleDataCollection = new UnitBattleDataCollectionDO(); public UnitBattleDataCollectionDO UnitBattleDataCollection { get { return _UnitBattleDataCollection; } }
}
