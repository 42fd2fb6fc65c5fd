/*
 * Builds one Nexus map from a server status message: progress, flags and text keys come from the
 * message, and nodes come from the matching map definition with per-step win, loss and
 * previous-win counts. The map tracks the current and selected steps, the summed energy cost and a
 * completion count, and can reset progress with or without counting a completion. Rewards held
 * back while committed are granted once by AwardDelayedLootIfExists, which moves escrowed currency
 * and copies runes, units and gear into the shared domain. Its committed, expired and revive
 * states combine its own flags with the parent event's activity.
 */
using System;
using System.Collections.Generic;
using Protos;
using UnityEngine;

public class NexusMapDO : DomainObject, IQuestMapDO, ILoggable
{
    NexusMapEventDO _parentEvent;
    List<IQuestMapNodeDO> _nodes;
    int _currentNodeStep;
	int _selectedNodeStep;
	int _totalEnergyCost;
	int _numberOfTimesCompleted;
    int _sortOrder;
    string _id;
    string _descriptionKey;
    string _titleKey;
    IMapDefinition _mapDefinition;
    bool _committed;
    bool _reset;
    int? _chaserUnitId;
    string _gameChangerDescKey;
    string _gameChangerTextureKey;
    string _chaserNotAcquiredKey;
    string _chaserAcquiredKey;
    bool _copiedDelayedRewards = false;
    RewardsBundle _delayedRewards = new RewardsBundle();

    public NexusMapDO(NexusMapEventDO parentEvent, NexusMapStatus map, MapDefinitionCollectionDO maps)
    {
        _parentEvent = parentEvent;
        _currentNodeStep = map.MapStep;
        _selectedNodeStep = map.MapStep;
        _id = map.MapId;
        _descriptionKey = map.MapDescKey;
        _titleKey = map.MapTitleKey;
        _sortOrder = map.SortOrder;
        _numberOfTimesCompleted = map.Completions;
        _committed = map.Committed;
        _reset = map.Reset;
        // An empty chaser unit string becomes null; any other value must parse as an int, or the
        // constructor throws.
        _chaserUnitId = string.IsNullOrEmpty(map.ChaserUnit) ? (int?)null : int.Parse(map.ChaserUnit);
        // Empty text keys are stored as null, so callers only have to test for null.
        _gameChangerDescKey = string.IsNullOrEmpty(map.GameChangerDescKey) ? null : map.GameChangerDescKey;
        _gameChangerTextureKey = string.IsNullOrEmpty(map.GameChangerTextureKey) ? null : map.GameChangerTextureKey;
        _chaserNotAcquiredKey = string.IsNullOrEmpty(map.ChaserUnitNotAcquired) ? null : map.ChaserUnitNotAcquired;
        _chaserAcquiredKey = string.IsNullOrEmpty(map.ChaserUnitAcquired) ? null : map.ChaserUnitAcquired;

        _mapDefinition = maps.FindMapDefinition(map.MapId);
        // A missing definition is logged and leaves the map without nodes.
        if (_mapDefinition == null)
            this.LogError("Not able to find the Nexus map definition for map ID " + map.MapId);
        else
            _mapDefinition.IsNexus = true;

        Dictionary<int, int> nodeStepToWinsMapping = new Dictionary<int, int>();
        Dictionary<int, int> nodeStepToLossesMapping = new Dictionary<int, int>();
        Dictionary<int, int> nodeStepToPreviousWinsMapping = new Dictionary<int, int>();
        // If two statuses share a step, the later one overwrites the earlier counts.
        foreach (NexusNodeStatus nodeStatus in map.NexusNodeStatus)
        {
            nodeStepToWinsMapping[nodeStatus.NodeStep] = nodeStatus.Wins;
            nodeStepToLossesMapping[nodeStatus.NodeStep] = nodeStatus.Losses;
            nodeStepToPreviousWinsMapping[nodeStatus.NodeStep] = nodeStatus.PreviousWins;
        }
        _nodes = new List<IQuestMapNodeDO>();
        if (_mapDefinition != null)
        foreach (IQuestMapNodeDO node in _mapDefinition.CreateMapNodes(this, nodeStepToWinsMapping, nodeStepToLossesMapping, nodeStepToPreviousWinsMapping))
        {
            _nodes.Add(node);
            // Energy cost is summed once here and is not recomputed if nodes change later.
            _totalEnergyCost += node.EnergyCost;
        }

        if (map.DelayedRewards != null)
        {
            _delayedRewards.AddRewards(map.DelayedRewards);
        }
    }

    public void ResetProgressAndCompleteNexus()
    {
        _numberOfTimesCompleted++;
        ResetProgressNexus();
    }

    public void ResetProgressNexus()
    {
        // Steps are 1-based, so step 1 is the node at index 0.
        _selectedNodeStep = 1;
        _currentNodeStep = 1;
        _committed = false;
        _reset = false;
        _delayedRewards.Clear();
        _copiedDelayedRewards = false;
        foreach (IQuestMapNodeDO nodeDO in _nodes)
        {
            // PreviousWins keeps the best win count across runs: previous 2 and current 5 give 5.
            // Wins and Losses then restart at 0.
            nodeDO.PreviousWins = Mathf.Max(nodeDO.PreviousWins, nodeDO.Wins);
            nodeDO.Wins = 0;
            nodeDO.Losses = 0;
        }
    }

    public IMapDefinition MapDefinition { get { return _mapDefinition; } }

    public NexusMapEventDO NexusEvent {get{ return _parentEvent; }}

    public int FindIndexForNode(IQuestMapNodeDO node)
    {
        return _nodes.IndexOf(node);
    }

    public IQuestMapNodeDO GetNodeAtIndex(int index)
    {
        return _nodes[index];
    }

    public int NodeCount
    {
        get{ return _nodes.Count; }
    }

    public int CurrentNodeStep
    {
        get { return _currentNodeStep; }

        set
        {
            _currentNodeStep = value;
            Change();
        }
    }

    public int SelectedStep
    {
        get { return _selectedNodeStep; }

        set
        {
            // Unlike the other setters, this one calls Change() before the new value is stored.
            Change();
            _selectedNodeStep = value;
        }
    }

    public int TotalEnergyCost
    {
        get{ return _totalEnergyCost; }
    }

    public int NumberOfCompletedSteps
    {
        get
        {
            // With 5 nodes, current step 5 gives 4 completed steps until the last node has at
            // least one win, and then 5.
            if (CurrentNodeStep == NodeCount && GetNodeAtIndex(CurrentNodeStep - 1).Wins > 0)
                return NodeCount;
            return CurrentNodeStep - 1;
        }
    }

    public bool HasCompletedMap
    {
        get { return _numberOfTimesCompleted > 0; }
    }

    public int NumberOfTimesCompleted
    {
        get { return _numberOfTimesCompleted; }
    }

    public IQuestMapNodeDO SelectedNode
    {
        // SelectedStep is 1-based, so a value outside 1..NodeCount, or a map without nodes, makes
        // the list indexer throw.
        get { return GetNodeAtIndex(SelectedStep - 1); }
    }

    public string Id
    {
        get { return _id; }
    }

    public string TitleKey
    {
        get { return _titleKey; }
    }

    public string DescriptionKey
    {
        get { return _descriptionKey; }
    }

    public int? ChaserUnitId
    {
        get { return _chaserUnitId; }
    }

    public string GameChangerDescKey
    {
        get { return _gameChangerDescKey; }
    }

    public string GameChangerTextureKey
    {
        get { return _gameChangerTextureKey; }
    }

    public string ChaserNotAcquiredKey
    {
        get 
        {
            return _chaserNotAcquiredKey; 
        }
    }

    public string ChaserAcquiredKey
    {
        get { return _chaserAcquiredKey; }
    }

    public int SortOrder
    {
        get { return _sortOrder; }
    }

    public bool Committed
    {
        get { return _committed; }

        set
        {
            _committed = value;
            Change();
        }
    }

    public bool Reset
    {
        get { return _reset; }

        set
        {
            _reset = value;
            Change();
        }
    }

    public RewardsBundle DelayedRewards
    {
        get { return _delayedRewards; }

        set
        {
            _delayedRewards = value;
            Change();
        }
    }

    public static bool IsOnLastNodeOfNexusMap(BattleTransitionInfo battleTransitionInfo)
    {
        if (battleTransitionInfo != null
            && battleTransitionInfo.BattleMode == BattleMode.PVE_NEXUS
            && battleTransitionInfo.Map != null
            && battleTransitionInfo.Map is NexusMapDO)
        {
            NexusMapDO nexusMapDO = (NexusMapDO)battleTransitionInfo.Map;
            // True once every node counts as done according to NumberOfCompletedSteps.
            return nexusMapDO.NodeCount == nexusMapDO.NumberOfCompletedSteps;
        }

        return false;
    }

    void CopyDelayedLootToDomain()
    {
        // The domain is fetched from the injector only if it has not been set yet.
        if (_domain == null)
            _domain = Injector.Instance.Get<Domain>();

        //currency, trinkets and consumables were copied automatically
        foreach (RuneDO rune in DelayedRewards.Runes)
        {
            _domain.Runes.AddRune(rune);
        }

        foreach (UnitDO unit in DelayedRewards.Units)
        {
            _domain.Roster.AddUnit(unit);
        }

        foreach (GearDO gear in DelayedRewards.Gear)
        {
            _domain.GearList.AddGear(gear);
        }
    }

    public void AwardDelayedLootIfExists()
    {
        // Only a committed map whose rewards have not been copied goes on, so repeat calls after a
        // success do nothing.
        if (!_committed || _copiedDelayedRewards)
        {
            return;
        }

        if (_domain == null)
            _domain = Injector.Instance.Get<Domain>();

        _domain.Player.CopyEscrowWalletToRealWallet();
        CopyDelayedLootToDomain();

        // The flag is set only after both copies finish, so an exception partway through leaves
        // the rewards to be granted on a later call.
        _copiedDelayedRewards = true;
    }

    public IQuestMapNodeDO GrindNode { get { return null; } }
    public IQuestMapNodeDO BossNode { get { return null; } }

    public bool ShouldAppearAsCommitted()
    {
        // A map counts as committed while its event is active and unlocked and it has not been
        // reset, or whenever it should be revived.
        return (Committed && NexusEvent.IsActiveAndUnlocked && !Reset) || ShouldBeRevived();
    }

    public bool ShouldAppearAsExpired()
    {
        return Committed && !NexusEvent.IsActiveAndUnlocked;
    }
    public bool ShouldBeRevived()
    {
        // Revive applies only to a committed, reset map in a currently active event whose selected
        // node has a nonzero potion cost.
        return Committed && Reset && NexusEvent.CurrentlyActive && SelectedNode.PotionCost != 0;
    }
}
