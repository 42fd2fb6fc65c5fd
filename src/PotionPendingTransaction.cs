using System.Collections.Generic;

public class MapNodeDO : DomainObject, IQuestMapNodeDO
{
	/// <summary>
	/// The owning map: it decides this node's lock state through CurrentNodeStep, its selection
	/// through SelectedNode, and the map id inside its localization keys.
	/// </summary>
	private IQuestMapDO _map;

	private IQuestMapNodeRewardsDO _rewards;

	private int _Step;

	private string _BattleEnvironment;

	private int _Wins;

	private int _PreviousWins;

	private int _Losses;

	private int _WinsToMaster;

	private bool _IsGrindNode;

	private bool _IsBossNode;

	private bool _IsOnEvent;

	private long _EventEndTime;

	public int _EnergyCost;

	public bool _ChargeOnRetry;

	public int _PotionCost;

	public MapNodeStatus CurrentStatus
	{
		get
		{
			// The lock check runs before any win count is read. With map CurrentNodeStep 2 and
			// Step 3 the node is Locked. At Step 2 it is Unlocked with 0 wins, Defeated with 1 of
			// 3 WinsToMaster, and Mastered with 3. A node with 0 wins stays Unlocked even when
			// WinsToMaster is 0.
			if (_map.CurrentNodeStep < Step)
			{
				return MapNodeStatus.Locked;
			}
			if (Wins == 0)
			{
				return MapNodeStatus.Unlocked;
			}
			if (Wins < WinsToMaster)
			{
				return MapNodeStatus.Defeated;
			}
			return MapNodeStatus.Mastered;
		}
	}

	public bool IsSelected
	{
		get
		{
			// This is a reference comparison against the node the map finds at index SelectedStep
			// - 1, so it is false when the map has nothing selected.
			return _map.SelectedNode == this;
		}
	}

	public string NodeName
	{
		get
		{
			// The map id is upper-cased and "EVENT_" is inserted only while IsOnEvent is true. For
			// example, map "forest", step 3 and an event give "MAP_FOREST_NODE_3_EVENT_NAME".
			// NodeDescription and NodeCTA build their keys the same way with a different suffix.
			return LocalizationManager.Instance.Localize($"MAP_{_map.Id.ToUpper()}_NODE_{_Step}_{(_IsOnEvent ? "EVENT_" : string.Empty)}NAME");
		}
	}

	public string NodeDescription
	{
		get
		{
			return LocalizationManager.Instance.Localize($"MAP_{_map.Id.ToUpper()}_NODE_{_Step}_{(_IsOnEvent ? "EVENT_" : string.Empty)}DESCRIPTION");
		}
	}

	public string NodeCTA
	{
		get
		{
			return LocalizationManager.Instance.Localize($"MAP_{_map.Id.ToUpper()}_NODE_{_Step}_{(_IsOnEvent ? "EVENT_" : string.Empty)}CTA");
		}
	}

	/// <summary>
	/// What the first win of a (non-grind) node gives; nothing for a grind node.
	/// </summary>
	public IEnumerable<CurrencyRewardDO> FirstWinRewards
	{
		get
		{
			// The as-cast gives null both when no rewards are set and when they are another
			// IQuestMapNodeRewardsDO type. In either case a fresh empty list comes back instead of
			// null.
			MapNodeRewardsDO rewards = _rewards as MapNodeRewardsDO;
			return rewards != null ? rewards.FirstWinRewards : new List<CurrencyRewardDO>();
		}
	}

	public IQuestMapNodeRewardsDO Rewards
	{
		get
		{
			return _rewards;
		}
		set
		{
			_rewards = value;
			// Each setter stores the value and then calls Change(). Writing the public backing
			// fields such as _EnergyCost directly bypasses that call.
			Change();
		}
	}

	public string MapId
	{
		get
		{
			return _map.Id;
		}
	}

	public int Step
	{
		get
		{
			return _Step;
		}
		set
		{
			_Step = value;
			Change();
		}
	}

	public string BattleEnvironment
	{
		get
		{
			return _BattleEnvironment;
		}
		set
		{
			_BattleEnvironment = value;
			Change();
		}
	}

	public int Wins
	{
		get
		{
			return _Wins;
		}
		set
		{
			_Wins = value;
			Change();
		}
	}

	public int PreviousWins
	{
		get
		{
			return _PreviousWins;
		}
		set
		{
			_PreviousWins = value;
			Change();
		}
	}

	public int Losses
	{
		get
		{
			return _Losses;
		}
		set
		{
			_Losses = value;
			Change();
		}
	}

	public int WinsToMaster
	{
		get
		{
			return _WinsToMaster;
		}
		set
		{
			_WinsToMaster = value;
			Change();
		}
	}

	/// <summary>
	/// WinsToMaster under the name the node completion and battle results game states read.
	/// </summary>
	public int WinsToComplete
	{
		get
		{
			return _WinsToMaster;
		}
	}

	/// <summary>
	/// What mastering the node gives (none for a node without MapNodeRewardsDO).
	/// </summary>
	public List<CurrencyRewardDO> NodeCompletionRewards
	{
		get
		{
			MapNodeRewardsDO rewards = _rewards as MapNodeRewardsDO;
			return rewards != null ? rewards.NodeMasteryRewards : new List<CurrencyRewardDO>();
		}
	}

	public bool IsGrindNode
	{
		get
		{
			return _IsGrindNode;
		}
		set
		{
			_IsGrindNode = value;
			Change();
		}
	}

	public bool IsBossNode
	{
		get
		{
			return _IsBossNode;
		}
		set
		{
			_IsBossNode = value;
			Change();
		}
	}

	public bool IsOnEvent
	{
		get
		{
			return _IsOnEvent;
		}
		set
		{
			_IsOnEvent = value;
			Change();
		}
	}

	public long EventEndTime
	{
		get
		{
			return _EventEndTime;
		}
		set
		{
			_EventEndTime = value;
			Change();
		}
	}

	public int EnergyCost
	{
		get
		{
			return _EnergyCost;
		}
		set
		{
			_EnergyCost = value;
			Change();
		}
	}

	public bool ChargeOnRetry
	{
		get
		{
			return _ChargeOnRetry;
		}
		set
		{
			_ChargeOnRetry = value;
			Change();
		}
	}

	public int PotionCost
	{
		get
		{
			return _PotionCost;
		}
		set
		{
			_PotionCost = value;
			Change();
		}
	}

	public int CurrentEnergyCost
	{
		get
		{
			// A retry after any loss is free unless ChargeOnRetry is set. With EnergyCost 5, the
			// cost is 5 while Losses is 0, and 0 once Losses is 1 or more with ChargeOnRetry
			// false.
			if (!ChargeOnRetry && Losses != 0)
			{
				return 0;
			}
			return EnergyCost;
		}
	}

	/// <summary>
	/// Only the map is set here. Every other value stays at its default (0, false or null) until a
	/// setter runs, and with null rewards both reward lists come back empty.
	/// </summary>
	public MapNodeDO(IQuestMapDO map)
	{
		_map = map;
	}
}
public class MapStatusDO : DomainObject, IQuestMapDO
{
	private MapDefinitionDO _mapDefinitionDO;

	/// <summary>
	/// Node at index i is step i + 1, which is why CurrentNode and SelectedNode subtract one from
	/// their step.
	/// </summary>
	private List<IQuestMapNodeDO> _nodes;

	private string _Id;

	private int _Step;

	private int _CurrentNodeStep;

	private int _SelectedStep;

	private int _TotalSteps;

	private bool _Completed;

	public MapDefinitionDO MapDefinition
	{
		get
		{
			return _mapDefinitionDO;
		}
	}

	/// <summary>
	/// The map's nodes as the map screen state reads them (a new list on each read).
	/// </summary>
	public List<MapNodeDO> Nodes
	{
		get
		{
			return _nodes.ConvertAll(node => (MapNodeDO)node);
		}
	}

	public string Prefab
	{
		get
		{
			return _mapDefinitionDO.Prefab;
		}
	}

	public string Id
	{
		get
		{
			return _Id;
		}
		set
		{
			_Id = value;
			Change();
		}
	}

	public int Step
	{
		get
		{
			return _Step;
		}
		set
		{
			_Step = value;
			Change();
		}
	}

	public int HighestUnlockedNodeStep
	{
		get
		{
			// The result is the index of the first node with no wins, or the last index when every
			// node has wins. Wins [2, 1, 0, 0] give 2, and an empty list gives -1.
			for (int i = 0; i < _nodes.Count; i++)
			{
				if (_nodes[i].Wins == 0)
				{
					return i;
				}
			}
			return _nodes.Count - 1;
		}
	}

	public int CurrentNodeStep
	{
		get
		{
			return _CurrentNodeStep;
		}
		set
		{
			_CurrentNodeStep = value;
			Change();
		}
	}

	public int SelectedStep
	{
		get
		{
			return _SelectedStep;
		}
		set
		{
			_SelectedStep = value;
			Change();
		}
	}

	public int TotalSteps
	{
		get
		{
			return _TotalSteps;
		}
		set
		{
			_TotalSteps = value;
			Change();
		}
	}

	public bool Completed
	{
		get
		{
			return _Completed;
		}
		set
		{
			_Completed = value;
			Change();
		}
	}

	public IQuestMapNodeDO GetNodeAtIndex(int index)
	{
		return _nodes[index];
	}

	public int NodeCount
	{
		get
		{
			return _nodes.Count;
		}
	}

	public IQuestMapNodeDO GrindNode
	{
		get
		{
			if (NodeCount >= 1)
			{
				// Only the final node can be the grind node, and only when it is flagged
				// IsGrindNode.
				return GetNodeAtIndex(NodeCount - 1).IsGrindNode ? GetNodeAtIndex(NodeCount - 1) : null;
			}
			return null;
		}
	}

	public int BossNodeOffset
	{
		get
		{
			// The boss is the last node, or the second to last when a grind node takes the end.
			// Five nodes ending in a grind node put the boss at index 3.
			return (GrindNode != null) ? 2 : 1;
		}
	}

	public IQuestMapNodeDO BossNode
	{
		get
		{
			if (NodeCount >= BossNodeOffset)
			{
				return GetNodeAtIndex(NodeCount - BossNodeOffset);
			}
			return null;
		}
	}

	public int BossNodeIndex
	{
		get
		{
			// When there are fewer nodes than the offset, this falls back to 0 while BossNode
			// returns null.
			return (NodeCount >= BossNodeOffset) ? (NodeCount - BossNodeOffset) : 0;
		}
	}

	public IQuestMapNodeDO CurrentNode
	{
		get
		{
			// Steps are 1-based, so 0 or anything above NodeCount gives null.
			if (_CurrentNodeStep > 0 && _CurrentNodeStep <= NodeCount)
			{
				return GetNodeAtIndex(_CurrentNodeStep - 1);
			}
			return null;
		}
	}

	public IQuestMapNodeDO SelectedNode
	{
		get
		{
			if (_SelectedStep > 0 && _SelectedStep <= NodeCount)
			{
				return GetNodeAtIndex(_SelectedStep - 1);
			}
			return null;
		}
	}

	public MapStatusDO(MapDefinitionDO mapDef)
	{
		// The nodes receive this map before _mapDefinitionDO is assigned, so MapDefinition is
		// still null and Prefab would fail while CreateMapNodes runs.
		_nodes = new List<IQuestMapNodeDO>(mapDef.CreateMapNodes(this));
		_mapDefinitionDO = mapDef;
	}
}
