using System.Collections.Generic;

/// <summary>
/// The layout of a quest map from the game data (MapDefinitionDO): its prefab and node
/// definitions, and the playable nodes built from them.
/// </summary>
public interface IMapDefinition
{
    string Id { get; }
    string Prefab { get; }
    int NodeCount { get; }
    IMapNodeDefinition GetNodeAtIndex(int index);
    bool IsNexus { get; set; }
    IEnumerable<IQuestMapNodeDO> CreateMapNodes(IQuestMapDO map);
    IEnumerable<IQuestMapNodeDO> CreateMapNodes(IQuestMapDO map, Dictionary<int, int> winsMap, Dictionary<int, int> lossesMap, Dictionary<int, int> previousWinsMap);
}
