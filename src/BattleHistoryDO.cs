using System.Collections.Generic;

/// <summary>
/// The player's PvP battle history, most recent first (GetHistoryService).
/// </summary>
public class BattleHistoryDO : DomainObject
{
    private List<BattleRecordDO> _Records = new List<BattleRecordDO>(); public List<BattleRecordDO> Records { get { return _Records; } }
}
