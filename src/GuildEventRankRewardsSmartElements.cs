/*
 * Fills one rank row of a guild event's reward display. It picks a medal image from the rank
 * index, then chooses a two-row or a centered slot layout from how many distinct rewards there
 * are. Slots are filled in order: currency awards first, then units, runes and gear. Completion is
 * tracked through a Waiter: Initialize registers PopulateRewardsComplete and hands the caller's
 * callback to OnFinished, each icon load registers TextureLoadComplete, and load success, load
 * failure and the end of PopulateRewards report back through Called. Every texture handle taken
 * along the way is kept so that Shutdown can release it.
 */
using System;
using System.Collections.Generic;
using iGUI;
using UnityEngine;

public class GuildEventRankRewardsSmartElements : Elements, ILoggable
{
	[Inject]
	private GuildHelper _guildHelper;

	[HideInInspector]
	public iGUIImage RankMedalBronze;
	[HideInInspector]
	public iGUIImage RankMedalSilver;
	[HideInInspector]
	public iGUIImage RankMedalGold;
	[HideInInspector]
	public iGUIImage RankMedalWarden;
	[HideInInspector]
	public iGUILabel RankLabel;
	[HideInInspector]
	public iGUIImage HorizontalRule;
    
	[SerializeField]
	public GuildEventRankRewardSmartElements[] RewardSmartElements_2Rows;
	[SerializeField]
	public GuildEventRankRewardSmartElements[] RewardSmartElements_Centered;

	/// <summary>
	/// Collects the handles from both icon and frame loads so Shutdown can release them together.
	/// </summary>
	private List<ResourceHandle> _textureHandles = new List<ResourceHandle>();
	private Action _initializedCallback;
	private readonly Waiter _initWaiter = new Waiter();

	/// <summary>
	/// Slot array chosen by PopulateRewards and read by GetRewardElements, so it must be set before
	/// any slot is requested.
	/// </summary>
	private GuildEventRankRewardSmartElements[] _rewardRowToUse;
    
	/// <summary>
	/// Icon scale for unit slots and for currencies that have a pack voucher definition; all other
	/// icons stay at 1.
	/// </summary>
	private const float UNIT_AND_VOUCHER_SCALE = 0.9f;

	public void Initialize(int rankIndex, string rankLabel, GameEventRankAwardDO rankAwardDO, Action initializedCallback)
	{
		// Injection comes first because InitializeRewardElements uses _guildHelper to abbreviate
		// quantities.
		Injector.Instance.Inject(this);
		_initializedCallback = initializedCallback;

		RankLabel.label.text = rankLabel;
		// Exactly one medal is shown: 0 is Warden, 1 Gold, 2 Silver and 3 Bronze. Any other index,
		// such as 4 or -1, hides all four.
		switch (rankIndex)
		{
			case 0:
				RankMedalBronze.enabled = false;
				RankMedalSilver.enabled = false;
				RankMedalGold.enabled = false;
				RankMedalWarden.enabled = true;
				break;
			case 1:
				RankMedalBronze.enabled = false;
				RankMedalSilver.enabled = false;
				RankMedalGold.enabled = true;
				RankMedalWarden.enabled = false;
				break;
			case 2:
				RankMedalBronze.enabled = false;
				RankMedalSilver.enabled = true;
				RankMedalGold.enabled = false;
				RankMedalWarden.enabled = false;
				break;
			case 3:
				RankMedalBronze.enabled = true;
				RankMedalSilver.enabled = false;
				RankMedalGold.enabled = false;
				RankMedalWarden.enabled = false;
				break;
			default:
				RankMedalBronze.enabled = false;
				RankMedalSilver.enabled = false;
				RankMedalGold.enabled = false;
				RankMedalWarden.enabled = false;
				break;
		}

		// PopulateRewardsComplete is registered before PopulateRewards starts any icon load, so
		// that entry is already pending when the first load reports back.
		_initWaiter.Wait(PopulateRewardsComplete).OnFinished(_initializedCallback);
		PopulateRewards(rankAwardDO);
	}

	private void PopulateRewardsComplete()
	{
		// Marks the PopulateRewardsComplete entry registered in Initialize as done.
		_initWaiter.Called(PopulateRewardsComplete);
	}

	private void TextureLoadComplete()
	{
		// Reports one finished icon load; InitializeRewardElements registers one
		// TextureLoadComplete wait for each slot it fills.
		_initWaiter.Called(TextureLoadComplete);
	}

	private void PopulateRewards(GameEventRankAwardDO rankAward)
	{
		//disable all the reward elements
		foreach (var rewardElements in RewardSmartElements_2Rows)
		{
			rewardElements.RewardContainer.enabled = false;
		}
		foreach (var rewardElements in RewardSmartElements_Centered)
		{
			rewardElements.RewardContainer.enabled = false;
		}
		
		// With no award, PopulateRewardsComplete is still called so the initialized callback is
		// reached from this path.
		if (rankAward == null)
		{
			PopulateRewardsComplete();
			return;
		}

		// These sets count distinct definition ids, so repeated awards of the same unit, rune or
		// gear count as one slot.
		var unitDefinitionIds = new HashSet<int>();
		var runeDefinitionIds = new HashSet<string>();
		var gearDefinitionIds = new HashSet<string>();

		foreach (var unitAward in rankAward.UnitAwards)
		{
			unitDefinitionIds.Add(unitAward.UnitDefinitionId);
		}

		foreach (var runeAward in rankAward.RuneAwards)
		{
			runeDefinitionIds.Add(runeAward.DefinitionId);
		}

		foreach (var gearAward in rankAward.GearAwards)
		{
			gearDefinitionIds.Add(gearAward.DefinitionId);
		}
        
		// Currency awards are counted once per entry, not per distinct currency type.
		int numberRewardTypes = unitDefinitionIds.Count + runeDefinitionIds.Count + rankAward.Awards.Count + gearDefinitionIds.Count;
        
		// Layout choice, e.g. if 2Rows held 8 slots and Centered held 4: 10 types logs a warning
		// and uses 2 rows, 6 types uses 2 rows, and 3 types uses the centered row.
		if (numberRewardTypes> RewardSmartElements_2Rows.Length)
		{
			this.LogWarning("Event has more rank rewards(" + numberRewardTypes + ") than reward prefab allows.  Only showing " + RewardSmartElements_2Rows.Length.ToString() + " starting with units and runes");

			_rewardRowToUse = RewardSmartElements_2Rows;
		}
		else if (numberRewardTypes > RewardSmartElements_Centered.Length)
		{
			this.LogInfo("Choosing 2 rows for " + numberRewardTypes + " rewards");
			_rewardRowToUse = RewardSmartElements_2Rows;
		}
		else
		{	
			this.LogInfo("Choosing 1 centered row for " + numberRewardTypes + " rewards");
			_rewardRowToUse = RewardSmartElements_Centered;
		}
		// One running slot index is shared by all four loops, so slots fill with currency, then
		// units, runes and gear. Indexes past the chosen array get null and are skipped.
		int rewardIndex = 0;

		foreach (var reward in rankAward.Awards)
		{
			var rewardElements = GetRewardElements(rewardIndex++);
			if (rewardElements == null)
			{
				continue;
			}
			// A tint is set only for currencies that have a nexus key definition, and it is
			// applied after the icon has loaded.
			Color? element = null;
			// Falls back to the injector's Domain when the inherited field is null; the voucher
			// lookup below does the same.
			var nexusKeyDefinitionDO = (_domain ?? Injector.Instance.Get<Domain>()).NexusKeyDefinitions.GetKeyDefinition(reward.CurrencyType);
			if (nexusKeyDefinitionDO != null)
			{
				element = nexusKeyDefinitionDO.TintColor;
			}
			float iconScale = 1.0f;
			var voucherDefinitionDO = (_domain ?? Injector.Instance.Get<Domain>()).PackVoucherDefinitions.GetVoucherDefinition(reward.CurrencyType);
			
			if (voucherDefinitionDO != null)
			{
				iconScale = UNIT_AND_VOUCHER_SCALE;
			}
			InitializeRewardElements(rewardElements, reward.Quantity, CurrencyEnumHelper.GetIconFromInventoryId(reward.CurrencyType, true), element, iconScale);
		}

		var unitAwardCounts = rankAward.UnitAwardCounts;

		//this is for all units
		foreach (var thumbAndFrame in unitAwardCounts.Keys)
		{
			var rewardElements = GetRewardElements(rewardIndex++);
			if (rewardElements == null)
			{
				continue;
			}

			InitializeRewardElements(rewardElements, unitAwardCounts[thumbAndFrame], thumbAndFrame.Thumb, null, UNIT_AND_VOUCHER_SCALE);
			// The frame goes into composite layer 0, which InitializeRewardElements clears first.
			// This load passes no callbacks and is not registered with the waiter.
			ResourceCacheUtil.LoadTextureIntoIGUICompositeLayer(thumbAndFrame.Frame, rewardElements.RewardIcon, 0, _textureHandles, null, null, true);
		}

		var runeAwardCounts = rankAward.RuneAwardCounts;

		foreach (var runeDefinitionId in runeAwardCounts.Keys)
		{
			var rewardElements = GetRewardElements(rewardIndex++);

			// A null slot is handled inside InitializeRewardElements, which returns early. The
			// rune definition id is used directly as the icon asset name.
			InitializeRewardElements(rewardElements, runeAwardCounts[runeDefinitionId], runeDefinitionId);
		}

		var gearAwardCounts = rankAward.GearAwardCounts;
        
		foreach (var thumbAndFrame in gearAwardCounts.Keys)
		{
			var rewardElements = GetRewardElements(rewardIndex++);
			if (rewardElements == null)
			{
				continue;
			}

			InitializeRewardElements(rewardElements, gearAwardCounts[thumbAndFrame], thumbAndFrame.Thumb);
			ResourceCacheUtil.LoadTextureIntoIGUICompositeLayer(thumbAndFrame.Frame, rewardElements.RewardIcon, 0, _textureHandles, null, null, true);
		}

		// Reports the end of population once every filled slot's icon load has been registered
		// with the waiter.
		PopulateRewardsComplete();
	}

	private void InitializeRewardElements(GuildEventRankRewardSmartElements rewardElements, int quantity, string assetName, Color? tintColor = null, float scaleValue = 1.0f)
	{
		// Null slots, meaning indexes past the chosen array, return before any wait is registered.
		if (rewardElements == null)
		{
			return;
		}
		rewardElements.RewardLabel.label.text = _guildHelper.AbbreviateNumber(quantity);
		// The success path applies any tint and then reports the load. TextureLoadFailed reports
		// the same completion without applying a tint.
		Action successCallback = (() =>
		{
			if (tintColor != null)
			{
				rewardElements.RewardIcon.backgroundColor = (Color)tintColor;
			}
			_initWaiter.Called(TextureLoadComplete);
		});
		
		// The wait is registered before the load starts, so a callback that arrives during
		// LoadTextureIntoIGUIImage has a pending entry to clear.
		_initWaiter.Wait(TextureLoadComplete);
		
		// Clears composite layer 0 before the new icon loads; unit and gear frames are loaded into
		// that layer afterwards.
		rewardElements.RewardIcon.SetLayer(0, null);
		ResourceCacheUtil.LoadTextureIntoIGUIImage(assetName, rewardElements.RewardIcon, _textureHandles, successCallback, TextureLoadFailed, true);
		rewardElements.RewardContainer.enabled = true;
		rewardElements.RewardIcon.scale = new Vector2(scaleValue, scaleValue); 
	}

	/// <summary>
	/// A failed icon still reports TextureLoadComplete, so its registered wait does not stay
	/// pending.
	/// </summary>
	private void TextureLoadFailed(string error)
	{
		_initWaiter.Called(TextureLoadComplete);
	}

	/// <summary>
	/// Returns the slot at index, or null for a negative or out-of-range index; e.g. index 8 in an
	/// 8-slot array returns null.
	/// </summary>
	private GuildEventRankRewardSmartElements GetRewardElements(int index)
	{
		if (index >= 0 && index < _rewardRowToUse.Length)
		{
			return _rewardRowToUse[index];
		}
		return null;
	}

	public override void Shutdown()
	{
		foreach (var textureHandle in _textureHandles)
		{
			textureHandle.Release();
		}
		// Clearing after release keeps a second Shutdown from releasing the same handles again.
		_textureHandles.Clear();
	}
}
