using System;
using System.Collections.Generic;
using iGUI;
using UnityEngine;

/// <summary>
/// Smart elements for PVP Rank Reward cells.
/// The cell typically contains the rank image, then a column per reward.
/// For each reward column, an icon and quantity (both coded into structure to
/// support effective number abbreviation).
/// </summary>
public class ProvingGroundsRankRewardsSmartElements : Elements, ILoggable
{
    [SerializeField]
    public GuildEventRankRewardSmartElements RewardSmartElements;

    [HideInInspector]
    public iGUILabel RankLabel;

    /// <summary>
    /// Load the place labels and prepare for reward portion population
    /// </summary>
    /// <param name="rankLabel">Rank description of this rank reward (such as '1st' or '5th')</param>
    /// <param name="rankAwardDO">Reward DO for this rank</param>
    /// <param name="initializedCallback">Callback to be called when rewards have been populated</param>
    public void Initialize(string rankLabel, GameEventRankAwardDO rankAwardDO, Action initializedCallback)
    {
        Injector.Instance.Inject(this);

        _initializedCallback = initializedCallback;
        RankLabel.label.text = rankLabel;

        // Wait for all the rewards to be populated
        _initWaiter.Wait(PopulateRewardsComplete).OnFinished(_initializedCallback);

        PopulateRewards(rankAwardDO);
    }

    private void PopulateRewardsComplete()
    {
        _initWaiter.Called(PopulateRewardsComplete);
    }

    private void TextureLoadComplete()
    {
        _initWaiter.Called(TextureLoadComplete);
    }

    /// <summary>
    /// Set content of labels and icons from GameEventRankAwardData.
    /// </summary>
    /// <param name="rankAward"></param>
    private void PopulateRewards(GameEventRankAwardDO rankAward)
    {
        // No awards to populate
        if (rankAward == null)
        {
            PopulateRewardsComplete();
            return;
        }

        // Unit Reward Awards
        var unitRewards = rankAward.UnitAwardCounts;
        foreach (var rewardDef in unitRewards.Keys)
        {
            var rewardElements = GetRewardElements();
            InitializeRewardElements(rewardElements, unitRewards[rewardDef], rewardDef.Thumb);
            // Frame goes into layer 0 while the thumb loads separately into the same icon.
            ResourceCacheUtil.LoadTextureIntoIGUICompositeLayer(rewardDef.Frame, rewardElements.RewardIcon, 
                0, _textureHandles);
        }

        // Rune Reward Awards
        var runeRewards = rankAward.RuneAwardCounts;
        foreach (var runeDefId in runeRewards.Keys)
        {
            InitializeRewardElements(GetRewardElements(), runeRewards[runeDefId], runeDefId);
        }

        // Gear slot Reward Awards
        var gearRewards = rankAward.GearAwardCounts;
        foreach (var rewardDef in gearRewards.Keys)
        {
            var rewardElements = GetRewardElements();
            InitializeRewardElements(rewardElements, gearRewards[rewardDef], rewardDef.Thumb);
            ResourceCacheUtil.LoadTextureIntoIGUICompositeLayer(rewardDef.Frame, rewardElements.RewardIcon,
                0, _textureHandles);
        }

        // Misc awards
        foreach (var reward in rankAward.Awards)
        {
            var rewardElements = GetRewardElements();
            // GetRewardElements always returns the one serialized element, so every reward writes
            // into the same cell and the last one shown wins.
            if (rewardElements == null)
            {
                // No reward elements to show this reward in, skip it
                continue;
            }

            Color? tintColor = null;
            // Falls back to the injector when _domain has not been set.
            NexusKeyDefinitionDO nexusKeyDefinition = (_domain ?? Injector.Instance.Get<Domain>()).NexusKeyDefinitions.GetKeyDefinition(reward.CurrencyType);
            if(nexusKeyDefinition != null)
            {
                tintColor = nexusKeyDefinition.TintColor;
            }

            InitializeRewardElements(rewardElements, reward.Quantity, 
                CurrencyEnumHelper.GetIconFromInventoryId(reward.CurrencyType), tintColor);
        }

        // Reports the population pass only after every texture wait has been registered.
        PopulateRewardsComplete();
    }

    private void InitializeRewardElements(GuildEventRankRewardSmartElements rewardElements, int quantity, 
        string assetName, Color? tintColor = null)
    {
        if (rewardElements == null)
        {
            return;
        }

        // Prepare reward columns
        rewardElements.RewardLabel.label.text = _guildHelper.AbbreviateNumber(quantity);

        // Kick off async texture load
        Action onLoadComplete = () =>
        {
            if (tintColor != null)
            {
                rewardElements.RewardIcon.backgroundColor = tintColor.GetValueOrDefault(Color.white);
            }
            _initWaiter.Called(TextureLoadComplete);
        };
        // Each load adds a pending wait that onLoadComplete clears.
        _initWaiter.Wait(TextureLoadComplete);
        // Clears the old image so a reused cell doesn't show a stale icon while the new one loads.
        rewardElements.RewardIcon.SetLayer(0, null);// clear old image
        ResourceCacheUtil.LoadTextureIntoIGUIImage(
            assetName,
            rewardElements.RewardIcon,
            _textureHandles,
            onLoadComplete,
            TextureLoadFailed);
        
        // Finally show the reward
        rewardElements.RewardContainer.enabled = true;
    }

    private void TextureLoadFailed(string error)
    {
        _initWaiter.Called(TextureLoadComplete);
    }

    private GuildEventRankRewardSmartElements GetRewardElements()
    {
        return RewardSmartElements;
    }

    /// <summary>
    /// Handle releasing all requested resources.
    /// </summary>
    public override void Shutdown()
    {
        // Releases every handle this cell requested; clearing lets a second Shutdown do nothing.
        foreach (var texture in _textureHandles)
        {
            texture.Release();
        }
        _textureHandles.Clear();
    }

    private System.Action _initializedCallback = null;
    private List<ResourceHandle> _textureHandles = new List<ResourceHandle>();
    [Inject]
    private GuildHelper _guildHelper;
    private readonly Waiter _initWaiter = new Waiter();
}
