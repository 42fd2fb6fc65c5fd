/*
 * Holds the reward preview for a grind node. It splits the node's awards into a default part that
 * always applies and two alternatives chosen by the linked node's current Wins: challenge rewards
 * while Wins is 0 and grind rewards after that. The constructor reads the proto awards once, and
 * every getter checks Wins again on each call, so the preview follows updates to the node.
 */
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Captures the rewards data used to generate a reward preview for a MapNode
/// </summary>
public class MapNodeGrindRewardsDO : QuestMapNodeRewardsDO, IQuestMapNodeRewardsDO
{
    private MapNodeDO _mapNode;
    
    private int _defaultXpGain;

    private int _challengeRewardXpGain;
    private int _grindRewardXpGain;

    private List<CurrencyRewardDO> _defaultRewards = new List<CurrencyRewardDO>();

    private List<CurrencyRewardDO> _challengeRewards = new List<CurrencyRewardDO>();
    private List<CurrencyRewardDO> _grindRewards = new List<CurrencyRewardDO>();
    
    private List<string> _grindUnitRewardPreviews = new List<string>();
    private List<string> _grindRuneRewardPreviews = new List<string>();

    private List<string> _challengeUnitRewardPreviews = new List<string>();
    private List<string> _challengeRuneRewardPreviews = new List<string>();
    
    public MapNodeGrindRewardsDO(MapNodeDO mapNode, Protos.Node node, UnitDefinitionsDO unitDefs, RuneDefinitionsDO runeDefs)
    {
        _mapNode = mapNode;
        
        // The default award's items go straight into the currency rewards without passing through
        // AssignValuesFromInventoryDelta, so the default award adds no unit or rune previews. A
        // missing award leaves its list empty and its XP at 0.
        if (node.DefaultAward != null)
        {
            foreach (var item in node.DefaultAward.InventoryDelta.Item)
            {
                _defaultRewards.Add(new CurrencyRewardDO
                {
                    CurrencyType = item.Id,
                    Quantity = item.Quantity
                });
            }

            _defaultXpGain = node.DefaultAward.XpGain;
        }

        if (node.ChallengeAward != null)
        {
            AssignValuesFromInventoryDelta(node.ChallengeAward.InventoryDelta, _challengeUnitRewardPreviews, _challengeRuneRewardPreviews, _challengeRewards, unitDefs, runeDefs);
            
            _challengeRewardXpGain = node.ChallengeAward.XpGain;
        }

        if (node.GrindAward != null)
        {
            AssignValuesFromInventoryDelta(node.GrindAward.InventoryDelta, _grindUnitRewardPreviews, _grindRuneRewardPreviews, _grindRewards, unitDefs, runeDefs);
            
            _grindRewardXpGain = node.GrindAward.XpGain;    
        }
    }

    public override int XpGain
    {
        get
        {
            // With challenge XP 50, grind XP 10 and default XP 5, a node on 0 wins yields 55 and a
            // node on 3 wins yields 15.
            return (_mapNode.Wins == 0 ? _challengeRewardXpGain : _grindRewardXpGain) + _defaultXpGain;
        }
    }
    
    public override IEnumerable<string> UnitRarityPreviews
    {
        get { return FindUnitRarityPreview(); }
    }

    public override int NumberOfUnitRarityPreviews
    {
        // Makes the list choice again on each call, so the count matches UnitRarityPreviews for
        // the same Wins value.
        get { return FindUnitRarityPreview().Count; }
    }

    public override IEnumerable<string> RuneRarityPreviews
    {
        get { return FindRuneRarityPreview(); }
    }

    public override int NumberOfRuneRarityPreviews
    {
        get { return FindRuneRarityPreview().Count; }
    }
    
    private List<string> FindUnitRarityPreview()
    {
        return _mapNode.Wins == 0 ? _challengeUnitRewardPreviews : _grindUnitRewardPreviews;
    }
    
    private List<string> FindRuneRarityPreview()
    {
        return _mapNode.Wins == 0 ? _challengeRuneRewardPreviews : _grindRuneRewardPreviews;
    }

    /// <summary>
    /// Builds a new list from the default rewards plus the list chosen by Wins, leaving the stored
    /// lists unchanged. It then sums Quantity over entries whose CurrencyType equals the enum's
    /// integer value. Entries of one currency found in both lists add up, and no match gives 0.
    /// </summary>
    public override int FindCurrencyRewardsOfType(CurrencyEnum type)
    {
        var currencyRewards = new List<CurrencyRewardDO>(_defaultRewards);
        if (_mapNode.Wins == 0)
        {
            currencyRewards.AddRange(_challengeRewards);
        }
        else
        {
            currencyRewards.AddRange(_grindRewards);
        }

        var rtn = 0;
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
            // Builds a new list on each call, so adding to it or removing from it leaves the
            // stored lists unchanged.
            var currencyRewards = new List<CurrencyRewardDO>(_defaultRewards);
            if (_mapNode.Wins == 0)
            {
                currencyRewards.AddRange(_challengeRewards);
            }
            else
            {
                currencyRewards.AddRange(_grindRewards);
            }
            return currencyRewards;
        }
    }
}
