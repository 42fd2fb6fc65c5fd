/// <summary>
/// A map of nodes the player battles through: a PvE map (MapStatusDO) or a nexus event map
/// (NexusMapDO). Steps are 1-based, node indexes 0-based.
/// </summary>
public interface IQuestMapDO
{
    string Id { get; }
    int NodeCount { get; }
    IQuestMapNodeDO GetNodeAtIndex(int index);
    int CurrentNodeStep { get; set; }
    int SelectedStep { get; set; }
    IQuestMapNodeDO SelectedNode { get; }
    IQuestMapNodeDO GrindNode { get; }
    IQuestMapNodeDO BossNode { get; }
}
