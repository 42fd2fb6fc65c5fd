/*
 * Holds the reward preview for a standard node. It combines a default award that always applies
 * with a first-win award and a mastery award; whether each is included depends on the linked
 * node's Wins, its WinsToMaster and, for currency totals, its PreviousWins. All three awards feed
 * one shared pair of unit and rune preview lists, so those previews do not vary with progress.
 * Getters read the node's counts at call time.
 */
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Captures the rewards data used to generate a reward preview for a MapNode
/// </summary>
public class MapNodeRewardsDO : QuestMapNodeRewardsDO, IQuestMapNodeRewardsDO
{
    private MapNodeDO _mapNode;

    private int _defaultXpGain;
    private int _firstWinXpGain;
    private int _masteryXpGain;

    private List<CurrencyRewardDO> _defaultRewards = new List<CurrencyRewardDO>();
    private List<CurrencyRewardDO> _firstWinRewards = new List<CurrencyRewardDO>();
    private List<CurrencyRewardDO> _nodeMasteryRewards = new List<CurrencyRewardDO>();

    private List<string> _unitRarityPreviews = new List<string>();
    private List<string> _runeRarityPreviews = new List<string>();

    public MapNodeRewardsDO(MapNodeDO mapNode, Protos.Node node, UnitDefinitionsDO unitDefs, RuneDefinitionsDO runeDefs)
    {
        _mapNode = mapNode;
        
        if(node.FirstWinAward != null)
        {
            // Unit and rune previews from the first-win, default and mastery awards all go into
            // the same two lists.
            AssignValuesFromInventoryDelta(node.FirstWinAward.InventoryDelta, _unitRarityPreviews, _runeRarityPreviews, _firstWinRewards, unitDefs, runeDefs);
            _firstWinXpGain = node.FirstWinAward.XpGain;
        }

        if (node.DefaultAward != null)
        {
            AssignValuesFromInventoryDelta(node.DefaultAward.InventoryDelta, _unitRarityPreviews, _runeRarityPreviews, _defaultRewards, unitDefs, runeDefs);
            _defaultXpGain = node.DefaultAward.XpGain;
        }

        if (node.NodeMasteryAward != null)
        {
            AssignValuesFromInventoryDelta(node.NodeMasteryAward.InventoryDelta, _unitRarityPreviews, _runeRarityPreviews, _nodeMasteryRewards, unitDefs, runeDefs);
            _masteryXpGain = node.NodeMasteryAward.XpGain;
        }
    }

    public IEnumerable<CurrencyRewardDO> FirstWinRewards
    {
        get { return _firstWinRewards; }
    }

    public List<CurrencyRewardDO> NodeMasteryRewards
    {
        get { return _nodeMasteryRewards; }
    }

    /// <summary>
    /// Sums gems from the default and first-win awards whatever the node's current Wins is.
    /// MasteryGemReward does the same with the mastery award.
    /// </summary>
    public int FirstTimeGemReward
    {
        get
        {
            return FindCurrencyRewardsForType(_defaultRewards, CurrencyEnum.Gems) +
                FindCurrencyRewardsForType(_firstWinRewards, CurrencyEnum.Gems);
        }
    }
    
    public int MasteryGemReward
    {
        get
        {
            return FindCurrencyRewardsForType(_defaultRewards, CurrencyEnum.Gems) +
                FindCurrencyRewardsForType(_nodeMasteryRewards, CurrencyEnum.Gems);
        }
    }
    
    public override int XpGain
    {
        get
        {
            var rtn = _defaultXpGain;
            // With WinsToMaster 3, Wins 0 adds first-win XP, Wins 2 adds mastery XP and Wins 1
            // adds neither. When WinsToMaster is 1 the mastery target is also 0, so the first
            // branch takes that case and mastery XP is never added.
            if (_mapNode.Wins == 0)
            {
                rtn += _firstWinXpGain;
            }
            else if (_mapNode.Wins == _mapNode.WinsToMaster - 1)
            {
                rtn += _masteryXpGain;
            }
            return rtn;
        }
    }

    public override IEnumerable<string> UnitRarityPreviews
    {
        get { return _unitRarityPreviews; }
    }

    public override int NumberOfUnitRarityPreviews
    {
        get { return _unitRarityPreviews.Count; }
    }

    public override IEnumerable<string> RuneRarityPreviews
    {
        get { return _runeRarityPreviews; }
    }

    public override int NumberOfRuneRarityPreviews
    {
        get { return _runeRarityPreviews.Count; }
    }

    public override int FindCurrencyRewardsOfType(CurrencyEnum type)
    {
        int rtn = 0;
        rtn += FindCurrencyRewardsForType(_defaultRewards, type);
        // Unlike XpGain and CurrencyRewards, the first-win bonus here also needs PreviousWins to
        // be 0. With Wins 0 and PreviousWins above 0, the check falls through to the mastery test
        // instead.
        if (_mapNode.Wins == 0 && _mapNode.PreviousWins == 0)
        {
            // The player has never beaten the node and has also never challenged it in the past, 
            // so give the 'first anytime' bonus even though it's not their first round with the node.
            rtn += FindCurrencyRewardsForType(_firstWinRewards, type);
        }
        else if (_mapNode.Wins == _mapNode.WinsToMaster - 1)
        {
            rtn += FindCurrencyRewardsForType(_nodeMasteryRewards, type);
        }

        return rtn;
    }

    /// <summary>
    /// Sums Quantity over entries whose CurrencyType equals the enum's integer value; an empty list
    /// gives 0.
    /// </summary>
    private int FindCurrencyRewardsForType(IEnumerable<CurrencyRewardDO> currencyRewards, CurrencyEnum type)
    {
        int rtn = 0;
        foreach (var item in currencyRewards)
        {
            if (item.CurrencyType == (int)type)
            {
                rtn += item.Quantity;
            }
        }
        return rtn;
    }

    public override IEnumerable<CurrencyRewardDO> CurrencyRewards
    {
        get
        {
            // Starts from a new copy of the default rewards and appends at most one of the
            // first-win or mastery lists, using the same Wins tests as XpGain.
            var currencyRewards = new List<CurrencyRewardDO>(_defaultRewards);
            if(_mapNode.Wins == 0)
            {
                currencyRewards.AddRange(_firstWinRewards);
            }
            else if (_mapNode.Wins == (_mapNode.WinsToMaster - 1)) 
            {
                currencyRewards.AddRange(_nodeMasteryRewards);
            }

            return currencyRewards;
        }
    }
}
