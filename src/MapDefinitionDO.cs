/*
 * Builds a map definition from either a MapStatus or a PveMap proto, keeping the raw proto nodes
 * alongside one MapNodeDefinition per node. The node definitions serve read-only lookups by index.
 * CreateMapNodes turns the raw nodes into fresh MapNodeDO objects on each call, layers optional
 * per-step win and loss counts over the proto values, and attaches a grind or standard rewards
 * object to each node. The unit and rune definition collections are held only to pass into those
 * rewards constructors.
 */
using System.Collections.Generic;
using Protos;
using UnityEngine;

public class MapDefinitionDO : DomainObject, IMapDefinition
{
    private string _prefab;
    private string _id;

    private UnitDefinitionsDO _unitDefs;
    private RuneDefinitionsDO _runeDefs;

    /// <summary>
    /// Neither proto sets this; it stays false until a caller sets IsNexus.
    /// </summary>
    private bool _isNexus = false;

    private List<Protos.Node> _nodes = new List<Node>();

    private List<IMapNodeDefinition> _nodeDefs = new List<IMapNodeDefinition>();

    public MapDefinitionDO(MapStatus status, UnitDefinitionsDO unitDefs, RuneDefinitionsDO runeDefs)
    {
        _prefab = status.Prefab;
        _id = status.Id;
        _unitDefs = unitDefs;
        _runeDefs = runeDefs;
        _nodes = status.Node;

        _nodeDefs.AddRange(CreateNodeDefinitions(_nodes));
    }

    public MapDefinitionDO(PveMap map, UnitDefinitionsDO unitDefs, RuneDefinitionsDO runeDefs)
    {
        _prefab = map.Prefab;
        _id = map.Id;
        _unitDefs = unitDefs;
        _runeDefs = runeDefs;
        _nodes = map.Node;
        _nodeDefs.AddRange(CreateNodeDefinitions(_nodes));
    }

    private IEnumerable<IMapNodeDefinition> CreateNodeDefinitions(IEnumerable<Node> nodes)
    {
        var rtn = new List<IMapNodeDefinition>();
        foreach (var node in nodes)
        {
            rtn.Add(new MapNodeDefinition(node));
        }
        return rtn;
    }

    public string Prefab { get { return _prefab; } }
    public string Id { get { return _id; } }
    public int NodeCount { get { return _nodes.Count; } }
    /// <summary>
    /// Indexes into the node definitions, which hold one entry per proto node in the same order, so
    /// valid indexes run from 0 to NodeCount - 1 and any other index throws.
    /// </summary>
    public IMapNodeDefinition GetNodeAtIndex(int index)
    {
        return _nodeDefs[index];        
    }
    
    public bool IsNexus
    {
        get {return _isNexus;}
        set { _isNexus = value;}
    }
    
    public IEnumerable<IQuestMapNodeDO> CreateMapNodes(IQuestMapDO map)
    {
        return CreateMapNodes(map, null, null, null);
    }

	/// <summary>
	/// Each of the three maps is keyed by node Step and may be null. For a node at Step 3 with
	/// proto Wins 1, a winsMap of {3: 5} gives Wins 5, while a node at Step 4 keeps its proto Wins.
	/// PreviousWins falls back to 0 rather than to a proto value.
	/// </summary>
	public IEnumerable<IQuestMapNodeDO> CreateMapNodes(IQuestMapDO map, Dictionary<int, int> winsMap, Dictionary<int, int> lossesMap, Dictionary<int, int> previousWinsMap)
    {
        var mapNodes = new List<IQuestMapNodeDO>();

        foreach (var node in _nodes)
        {
            var newMapNode = new MapNodeDO(map)
            {
                IsBossNode = node.Boss,
                BattleEnvironment = node.BattleEnvironment,
				Step = node.Step,
				Wins = (winsMap == null || !winsMap.ContainsKey(node.Step))? node.Wins : winsMap[node.Step],
				PreviousWins = (previousWinsMap == null || !previousWinsMap.ContainsKey(node.Step))? 0 : previousWinsMap[node.Step],
				Losses = (lossesMap == null || !lossesMap.ContainsKey(node.Step))? node.Losses : lossesMap[node.Step],
                WinsToMaster = node.WinsToMaster,
                IsGrindNode = node.Grind,
                IsOnEvent = node.OnEvent,
                EventEndTime = node.EventEndTime,
                EnergyCost = node.EnergyCost,
                ChargeOnRetry = node.ChargeOnRetry,
				PotionCost = node.PotionCost
            };

            // The node is created first because the rewards object keeps a reference to it and
            // reads its Wins whenever rewards are queried, so results follow later changes to the
            // node.
            IQuestMapNodeRewardsDO rewards;
            if (node.Grind)
            {
                rewards = new MapNodeGrindRewardsDO(newMapNode, node, _unitDefs, _runeDefs);
            }
            else
            {
                rewards = new MapNodeRewardsDO(newMapNode, node, _unitDefs, _runeDefs);
            }

            newMapNode.Rewards = rewards;

            mapNodes.Add(newMapNode);
        }

        return mapNodes;
    }
}
