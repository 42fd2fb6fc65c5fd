using System.Collections.Generic;
using Protos;

/// <summary>
/// Everything one battle replay needs: both squads, lookups from a unit id to its unit and to its
/// battle data, the recorded actions, the outcome, and the runes and event effects in play.
/// </summary>
public class BattleSystemData
{
    public delegate UnitDO UnitCellLookup(string uuid);
    public delegate UnitBattleDataDO UnitBattleDataLookup(string uuid);

    public string Id;
    public OpponentsDO Opponent;

    public UnitBattleDataLookup unitBattleDataLookup;

    public List<SquadCellDO> playerSquadCells = new List<SquadCellDO>();
    public UnitDO playerGiantUnit;
    public UnitCellLookup playerUnitLookup;
    public UnitBattleDataLookup playerUnitBattleDataLookup;

    public List<SquadCellDO> enemySquadCells = new List<SquadCellDO>();
    public UnitDO enemyGiantUnit;
    public UnitCellLookup enemyUnitLookup;
    public UnitBattleDataLookup enemyUnitBattleDataLookup;

    public List<BattleActionDO> BattleActions = new List<BattleActionDO>();
    public Outcome Result;
    public OutcomeReason ResultReason;

    public List<RuneDO> PlayerRunes = new List<RuneDO>();
    public List<UnitRuneDO> PlayerUnitRunes = new List<UnitRuneDO>();
    public List<RuneDO> OpponentRunes = new List<RuneDO>();
    public List<UnitRuneDO> OpponentUnitRunes = new List<UnitRuneDO>();

    public List<BattleResultGameChangerDO> GameChangerEffects = new List<BattleResultGameChangerDO>();
}
