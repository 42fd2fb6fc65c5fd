using System.Collections.Generic;

/// <summary>
/// The battle data of every unit of a battle (the player's units once per squad, and the
/// enemy's). Lookups give null for a unit with no data.
/// </summary>
public class UnitBattleDataCollectionDO : DomainObject
{
    List<UnitBattleDataDO> _unitBattleData = new List<UnitBattleDataDO>();
    int _playerSquadIndex;

    /// <summary>
    /// Replaces the data with the server's.
    /// </summary>
    public void Populate(List<Protos.UnitBattleData> unitBattleData)
    {
        _unitBattleData.Clear();
        foreach (Protos.UnitBattleData data in unitBattleData)
        {
            _unitBattleData.Add(new UnitBattleDataDO
            {
                Id = data.Id,
                Ally = !data.Enemy,
                Squad = data.Squad,
                Health = data.Health,
                MaxHealth = data.MaxHealth,
                Power = data.Power
            });
        }
        Change();
    }

    public void Clear()
    {
        _unitBattleData.Clear();
        Change();
    }

    /// <summary>
    /// The squad whose data LookUpUnitBattleHealthForPlayer reads.
    /// </summary>
    public void SetPlayerSquadIndex(int squadIndex)
    {
        _playerSquadIndex = squadIndex;
    }

    public UnitBattleDataDO LookUpUnitBattleHealthForUnit(string unitId)
    {
        return _unitBattleData.Find(data => data.Id == unitId);
    }

    public UnitBattleDataDO LookUpUnitBattleHealthForEnemy(string unitId)
    {
        return _unitBattleData.Find(data => !data.Ally && data.Id == unitId);
    }

    /// <summary>
    /// The player's unit in the squad set by SetPlayerSquadIndex; with no data for that squad, the
    /// unit's data from any squad.
    /// </summary>
    public UnitBattleDataDO LookUpUnitBattleHealthForPlayer(string unitId)
    {
        return _unitBattleData.Find(data => data.Ally && data.Id == unitId && data.Squad == _playerSquadIndex)
            ?? _unitBattleData.Find(data => data.Ally && data.Id == unitId);
    }
}
