/// <summary>
/// A node of a quest map (MapNodeDO): its place, progress, costs and rewards.
/// </summary>
public interface IQuestMapNodeDO
{
    MapNodeStatus CurrentStatus { get; }
    bool IsSelected { get; }
    string NodeName { get; }
    string NodeDescription { get; }
    string NodeCTA { get; }
    IQuestMapNodeRewardsDO Rewards { get; }
    string MapId { get; }
    int Step { get; }
    string BattleEnvironment { get; }
    int Wins { get; set; }
    int PreviousWins { get; set; }
    int Losses { get; set; }
    int WinsToMaster { get; }
    int WinsToComplete { get; }
    bool IsGrindNode { get; }
    bool IsBossNode { get; }
    bool IsOnEvent { get; }
    long EventEndTime { get; }
    int EnergyCost { get; }
    int CurrentEnergyCost { get; }
    bool ChargeOnRetry { get; }
    int PotionCost { get; }
}
