/*
 * Shows one row of event rank rewards in two modes: a preview of a rank bracket's rewards through
 * SetData(GameEventRankAwardDO), or an expired event's earned reward with a claim button through
 * SetData(GameEventDO, EventHistoryType). Both modes call PopulateRewards, which fills the fixed
 * RewardSmartElements slots in the order units, runes, gear, then currency. Every texture it loads
 * goes into the shared _textureHandles list, which OnDestroy releases. Pressing claim runs
 * OnClaim, which shows a busy overlay, holds the top bar's currency animations and calls the
 * service for the event type. Success runs OnClaimSucceeded's flash and a delayed
 * UpdateClaimStatus; success and failure both end in EndClaimSequence, which releases the holds
 * and hides the overlay.
 */
using iGUI;
using System.Collections.Generic;
using System;
using UnityEngine;
using Protos;

public class PVPEventRankHistorySmartElements : Elements 
{
	/// <summary>
	/// Fixed pool of reward slots; its length caps how many rewards can be shown, and rewards
	/// beyond it are dropped by PopulateRewards.
	/// </summary>
	[SerializeField]
	public PVPEventRankRewardSmartElements[] RewardSmartElements;

	/// <summary>
	/// Both claim services may be injected; OnClaim falls back to Injector when either is still
	/// null.
	/// </summary>
	[Inject]
	private ClaimGuildEventRewardService _claimGuildEventRewardService;

	[Inject]
	private ClaimProvingGroundsRewardService _claimProvingGroundsRewardService;

	[HideInInspector]
	public iGUILabel PVPEventRankHistory_TitleLabel;
	[HideInInspector]
	public iGUILabel PVPEventRankHistory_RankLabel;
	[HideInInspector]
	public iGUIButton PVPEventRankHistory_ClaimButton;
	[HideInInspector]
	public iGUIImage PVPEventRankHistory_FlashImage;
	[HideInInspector]
	public iGUILabel PVPEventRankHistory_TierLabel;
	[HideInInspector]
	public iGUILabel PVPEventRankHistory_QualifyingRanksLabel;

	
	public enum EventHistoryType
	{
		PVPEvent,
		GuildPVPEvent,
		ProvingGrounds,
	}

	// Data that comes in
	private GameEventDO _gameEvent = null;
	/// <summary>
	/// Set in SetData(GameEventDO, ...); GuildPVPEvent selects the guild rank, guild award and
	/// guild claim flags, while the other two types share the player rank and rank award fields.
	/// </summary>
	private EventHistoryType _eventType;
	/// <summary>
	/// Slots holding the gem and coin rewards, recorded by PopulateRewards and handed to the top
	/// bar when EndClaimSequence releases the held currency animations.
	/// </summary>
	private iGUIImage _gemRewardImage;
	private iGUIImage _goldRewardImage;
	private GameEventRankAwardDO _rankAward;
	
	// misc
	private float FLASH_IN_DURATION = 0.3f;
	private float FLASH_OUT_DURATION = 0.3f;
	/// <summary>
	/// Every texture load in this class adds its handle here; the list is only released in
	/// OnDestroy.
	/// </summary>
	private List<ResourceHandle> _textureHandles = new List<ResourceHandle>();
	/// <summary>
	/// Darkened-screen overlay shown while a claim request is in flight; hidden by EndClaimSequence
	/// or on disable.
	/// </summary>
	private BusyOverlay _claimRequestBO = new BusyOverlay();
	
	
	public GameEventRankAwardDO RankAward
	{
		get { return _rankAward; }
	}
	
	
	/// <summary>
	/// Preview mode: shows the bracket and tier instead of the title, rank and claim button. Ranks
	/// are zero-based, so HighestRank 0 and LowestRank 9 display as 1 and 10.
	/// </summary>
	public void SetData(GameEventRankAwardDO rankAward)
	{	
		//Display the Qualifying Ranks
		
		PVPEventRankHistory_QualifyingRanksLabel.label.text = Injector.Instance.Get<LocalizationManager>().LocalizeAndFormat("PVP_EVENT_RANK_BRACKET", rankAward.HighestRank+1, rankAward.LowestRank+1);
		
		// Update control state
		SetControlEnablement(false);

		PVPEventRankHistory_TierLabel.label.text = Injector.Instance.Get<LocalizationManager>().Localize(rankAward.TitleKey);
		// Runs after SetControlEnablement(false) so that an empty TitleKey hides the tier label
		// that call just enabled.
		PVPEventRankHistory_TierLabel.enabled = !string.IsNullOrEmpty(rankAward.TitleKey);

		// hide flashing/claimed image
		foreach (PVPEventRankRewardSmartElements rewardElement in RewardSmartElements)
		{
			// Preview rows never show claimed marks, even if these slots showed a claimed event
			// before.
			rewardElement.PVPEventRankReward_ClaimedImage.enabled = false;
		}

		// Clear out the reward and set up the rewards
		PopulateRewards(rankAward);	
	}

	/// <summary>
	/// Returns null for an index past the pool so callers can skip rewards that don't fit.
	/// </summary>
	private PVPEventRankRewardSmartElements GetRewardElements(int index)
	{
		if (index >= 0 && index < RewardSmartElements.Length)
		{
			return RewardSmartElements[index];
		}
		return null;
	}

	/// <summary>
	/// Hides every slot first so slots a smaller award leaves unused don't keep old rewards. A null
	/// award leaves all slots hidden and keeps the previous _rankAward.
	/// </summary>
	private void PopulateRewards(GameEventRankAwardDO rankAward)
	{
		// Make sure we have no rewards showing initially
		foreach (PVPEventRankRewardSmartElements rewardElement in RewardSmartElements)
		{
			rewardElement.PVPEventRankReward_Container.enabled = false;
		}

		if (rankAward == null)
		{
			return;
		}

		_rankAward = rankAward;
		// Counts distinct unit, rune and gear definitions plus each currency entry, only to warn
		// when the total exceeds the slot count; the display loops below use the grouped count
		// dictionaries instead.
		HashSet<int> uniqueUnitRewards = new HashSet<int>();
		foreach (UnitDO unit in rankAward.UnitAwards)
		{
			uniqueUnitRewards.Add(unit.UnitDefinitionId);
		}
		
		HashSet<string> uniqueRuneRewards = new HashSet<string>();
		foreach (RuneDO rune in rankAward.RuneAwards)
		{
			uniqueRuneRewards.Add(rune.DefinitionId);
		}

		HashSet<string> uniqueGearRewards = new HashSet<string>();
		foreach (GearDO gear in rankAward.GearAwards)
		{
			uniqueGearRewards.Add(gear.DefinitionId);
		}

		int totalReward = uniqueUnitRewards.Count + uniqueRuneRewards.Count + rankAward.Awards.Count + uniqueGearRewards.Count;
		if (totalReward > RewardSmartElements.Length)
		{
			Log.Warning("Event has more rank rewards than reward prefab allows.  Only showing " + RewardSmartElements.Length + " starting with units and runes");
		}
		// count is the next slot index and advances even when no slot exists. With 3 slots, two
		// unit groups, one rune group and one currency: units take slots 0 and 1, the rune takes
		// slot 2, and the currency gets null and is skipped.
		int count = 0;
		IDictionary<GameEventRankAwardDO.ThumbAndFrame, int> unitAwards = rankAward.UnitAwardCounts;
		foreach (GameEventRankAwardDO.ThumbAndFrame thumbAndFrame in unitAwards.Keys)
		{
			// show units
			PVPEventRankRewardSmartElements elements = GetRewardElements(count++);
			if (elements == null)
			{
				continue;
			}
			InitializeRewardElements(elements, unitAwards[thumbAndFrame], thumbAndFrame.Thumb);
			// The frame goes into composite layer 0 after InitializeRewardElements has cleared
			// that layer and loaded the thumb.
			ResourceCacheUtil.LoadTextureIntoIGUICompositeLayer(thumbAndFrame.Frame, elements.PVPEventRankReward_Image, 0, _textureHandles);
		}
		IDictionary<string, int> runeAwards = rankAward.RuneAwardCounts;
		foreach (string icon in runeAwards.Keys)
		{
			// show runes
			PVPEventRankRewardSmartElements elements = GetRewardElements(count++);
			// A null slot needs no check here because InitializeRewardElements returns early on
			// it.
			InitializeRewardElements(elements, runeAwards[icon], icon);
		}

		IDictionary<GameEventRankAwardDO.ThumbAndFrame, int> gearAwards = rankAward.GearAwardCounts;
		foreach (GameEventRankAwardDO.ThumbAndFrame thumbAndFrame in gearAwards.Keys)
		{
			// show gear
			PVPEventRankRewardSmartElements elements = GetRewardElements(count++);
			if (elements == null)
			{
				continue;
			}
			InitializeRewardElements(elements, gearAwards[thumbAndFrame], thumbAndFrame.Thumb);
			ResourceCacheUtil.LoadTextureIntoIGUICompositeLayer(thumbAndFrame.Frame, elements.PVPEventRankReward_Image, 0, _textureHandles);
		}

		foreach (CurrencyRewardDO currency in rankAward.Awards)
		{
			// show currency
			PVPEventRankRewardSmartElements elements = GetRewardElements(count++);
			if (elements == null)
			{
				continue;
			}

			Color? tintColor = null;
			// Uses _domain when set, otherwise the injected Domain; when no key definition is
			// found the icon stays untinted.
			var keyDef = (_domain ?? Injector.Instance.Get<Domain>()).NexusKeyDefinitions.GetKeyDefinition(currency.CurrencyType);
			if (keyDef != null)
			{
				tintColor = keyDef.TintColor;
			}

			InitializeRewardElements(elements, currency.Quantity, CurrencyEnumHelper.GetIconFromInventoryId(currency.CurrencyType, true), tintColor);
			// Only gems and coins are remembered, for the currency animation release in
			// EndClaimSequence.
			if (currency.CurrencyType == DataEnums.CURRENCY_TYPE_GEMS)
			{
				_gemRewardImage = elements.PVPEventRankReward_Image;
			}
			else if (currency.CurrencyType == DataEnums.CURRENCY_TYPE_COINS)
			{
				_goldRewardImage = elements.PVPEventRankReward_Image;
			}
		}
	}
	
	/// <summary>
	/// true shows the expired-event layout (title, rank, claim button), false the preview layout
	/// (tier, qualifying ranks).
	/// </summary>
	private void SetControlEnablement(bool isEventConcluded)
	{
		PVPEventRankHistory_TierLabel.enabled = !isEventConcluded;
		PVPEventRankHistory_QualifyingRanksLabel.enabled = !isEventConcluded;
		
		PVPEventRankHistory_TitleLabel.enabled = isEventConcluded;
		PVPEventRankHistory_RankLabel.enabled = isEventConcluded;
		PVPEventRankHistory_ClaimButton.enabled = isEventConcluded;
	}
	
	/// <summary>
	/// Claim mode for an expired event. Any other status logs an error and returns before any field
	/// or label changes, so the row keeps its prior content.
	/// </summary>
	public void SetData(GameEventDO gameEvent, EventHistoryType eventType)
	{
		if (gameEvent.Status != GameEventDO.EventStatus.EXPIRED)
		{
			Log.Error("Attempting to populate PVPEventRankHistorySmartElements with an event that has not expired");
			return;
		}
		_gameEvent = gameEvent;
		_eventType = eventType;

		// Title
		if (_eventType == EventHistoryType.ProvingGrounds)
		{
			// Proving grounds uses one fixed title key rather than the event's own.
			PVPEventRankHistory_TitleLabel.label.text = Injector.Instance.Get<LocalizationManager>().Localize("PROVING_GROUNDS_EVENT_REWARD_TITLE");
		}
		else
		{
			PVPEventRankHistory_TitleLabel.label.text = Injector.Instance.Get<LocalizationManager>().Localize(gameEvent.TitleKey);
		}
		
		// Rank
		string rankString;
		if (_eventType == EventHistoryType.GuildPVPEvent)
		{
			// Ranks are zero-based, so GuildRank 0 displays as 1; the same holds for PlayerRank
			// below.
			rankString = Injector.Instance.Get<LocalizationManager>().LocalizeAndFormat("GUILD_EVENT_RANKING", gameEvent.GuildRank + 1);
		}
		else
		{
			rankString = Injector.Instance.Get<LocalizationManager>().LocalizeAndFormat("PVP_EVENT_RANKING", gameEvent.PlayerRank + 1);
		}
		PVPEventRankHistory_RankLabel.label.text = rankString;
		
		// Configure Claim Button
		PVPEventRankHistory_ClaimButton.label.text = Injector.Instance.Get<LocalizationManager>().Localize("LEADERBOARD_MISSIONS_CLAIM");
		// Assignment replaces any earlier handler, so repeated SetData calls don't stack claims.
		PVPEventRankHistory_ClaimButton.clickUpCallback = OnClaim;
		
		// Update control state
		SetControlEnablement(true);
		
		GameEventRankAwardDO earnedRankAward;
		if (_eventType == EventHistoryType.GuildPVPEvent)
		{
			earnedRankAward = gameEvent.EarnedGuildAward;
		}
		else
		{
			earnedRankAward = gameEvent.EarnedRankAward;
		}
		// Create and set rewards (Could re-use rankAwardElements, but I think its too obtuse of a design to be as efficient).
		PopulateRewards(earnedRankAward);

		// Runs last so the claim button ends up enabled only while the award is available,
		// overriding SetControlEnablement(true), and claimed marks match the slots just populated.
		UpdateClaimStatus();
	}
	
	/// <summary>
	/// Shows the overlay and holds both top-bar currency animations before sending the request;
	/// EndClaimSequence later releases them with the gem and coin reward images. Success goes to
	/// OnClaimSucceeded, failure straight to EndClaimSequence.
	/// </summary>
	private void OnClaim(iGUIElement element)
	{
		AudioPoolSystem.Instance.PlayUIButtonClick();
		_claimRequestBO.Show(BusyOverlay.BusyOverlayMode.darkenedScreen);
		// hold this till we've completed our upgrade (fixing this bug, even though it's not related): TF-1932
		GlobalUi.Instance.Top.HoldPremiumCurrencyAnimation();
		GlobalUi.Instance.Top.HoldSoftCurrencyAnimation();
		switch(_eventType)
		{
			case EventHistoryType.GuildPVPEvent:
				if (_claimGuildEventRewardService == null)
				{
					_claimGuildEventRewardService = Injector.Instance.Get<ClaimGuildEventRewardService>();
				}
				_claimGuildEventRewardService.Call(new ServiceActions(null, null, null, true, true, true)
				                                   {
														Completed = null, Succeeded = OnClaimSucceeded, Failed = EndClaimSequence
					}, new ClaimGuildEventRewardRequest{ EventId = _gameEvent.Id } );
				break;
			case EventHistoryType.PVPEvent:
				Services.ClaimGameEventReward(new ServiceActions(null, null, null, true, true, true)
				                              {
													Completed = null, Succeeded = OnClaimSucceeded, Failed = EndClaimSequence
				}, new ClaimGameEventRewardRequest{ EventId = _gameEvent.Id } );
				break;
			case EventHistoryType.ProvingGrounds:
				if (_claimProvingGroundsRewardService == null)
				{
					_claimProvingGroundsRewardService = Injector.Instance.Get<ClaimProvingGroundsRewardService>();
				}
				_claimProvingGroundsRewardService.Call(new ServiceActions(null, null, null, true, true, true)
				                                       {
														Completed = null, Succeeded = OnClaimSucceeded, Failed = EndClaimSequence
					}, new ClaimProvingGroundsRewardRequest{ EventId = _gameEvent.Id });
				break;
		}
	}
	
	/// <summary>
	/// Marks the award claimed on the event object before UpdateClaimStatus reads its availability.
	/// The flash fades in over FLASH_IN_DURATION; UpdateClaimStatus is delayed by that same 0.3 s
	/// and EndClaimSequence by the combined 0.6 s.
	/// </summary>
	private void OnClaimSucceeded()
	{
		AudioPoolSystem.Instance.PlayMissionClaimedSound();

		if (_eventType == EventHistoryType.GuildPVPEvent)
		{
			_gameEvent.ClaimedGuildReward = true;
		}
		else
		{
			_gameEvent.IsRankAwardClaimed = true;
		}
		PVPEventRankHistory_FlashImage.setEnabled(true);
		PVPEventRankHistory_FlashImage.setOpacity(0.0f);
		PVPEventRankHistory_FlashImage.fadeTo(1.0f, 0f, FLASH_IN_DURATION, iTweeniGUI.EaseType.easeInQuad);
		PVPEventRankHistory_FlashImage.fadeTo(0f, FLASH_IN_DURATION, FLASH_OUT_DURATION, iTweeniGUI.EaseType.easeOutQuad);
		Injector.Instance.Get<CoroutineCreator>().DelayAction(() => EndClaimSequence(), FLASH_IN_DURATION + FLASH_OUT_DURATION);
		Injector.Instance.Get<CoroutineCreator>().DelayAction(UpdateClaimStatus, FLASH_IN_DURATION);
	}

	/// <summary>
	/// Guild events read the guild availability flag, the others the player one. Every slot's
	/// claimed mark is the inverse of availability, so an unavailable award shows as claimed.
	/// </summary>
	private void UpdateClaimStatus()
	{
		bool available;
		if (_eventType == EventHistoryType.GuildPVPEvent)
		{
			available = _gameEvent.IsGuildRankAwardAvailable;
		}
		else
		{
			available = _gameEvent.IsRankAwardAvailable;
		}
		PVPEventRankHistory_ClaimButton.enabled = available;
		foreach (PVPEventRankRewardSmartElements rewardElement in RewardSmartElements)
		{
			rewardElement.PVPEventRankReward_ClaimedImage.enabled = !available;
		}
	}

	/// <summary>
	/// Sets the label (quantity 5 shows "+5"), clears layer 0 so a frame from earlier data doesn't
	/// linger over a rune or currency icon, then loads the icon and shows the slot. A tint, if
	/// given, is applied only once the texture has loaded. A null slot is ignored.
	/// </summary>
	private void InitializeRewardElements(PVPEventRankRewardSmartElements rewardElements, int quantity, string assetName, Color? tintColor = null)
	{
		if (rewardElements == null)
		{
			return;
		}

		rewardElements.PVPEventRankReward_Label.label.text = "+" + quantity;

		Action onTextureLoaded = null;
		if (tintColor.HasValue)
		{
			onTextureLoaded = () =>
			{
				rewardElements.PVPEventRankReward_Image.backgroundColor = tintColor.Value;
			};
		}

		rewardElements.PVPEventRankReward_Image.SetLayer(0, (Texture)null);
		ResourceCacheUtil.LoadTextureIntoIGUIImage(assetName, rewardElements.PVPEventRankReward_Image, _textureHandles, onTextureLoaded);
		rewardElements.PVPEventRankReward_Container.enabled = true;
	}

	/// <summary>
	/// Shared end of both claim outcomes; the error parameter lets it serve as the service's Failed
	/// callback and is not read.
	/// </summary>
	private void EndClaimSequence(string error = null)
	{
		GlobalUi.Instance.Top.ReleasePremiumCurrencyAnimation(_gemRewardImage, false);
		GlobalUi.Instance.Top.ReleaseSoftCurrencyAnimation(_goldRewardImage, false);
		PVPEventRankHistory_FlashImage.setEnabled(false); // So button isn't covered by flashing at top of list
		_claimRequestBO.Hide();
	}
	
	void OnDisable()
	{
		// Hides an overlay still up when the row is disabled mid-claim, so it doesn't outlive the
		// row.
		if (_claimRequestBO.IsShowing())
		{
			_claimRequestBO.Hide();
		}
	}

	void OnDestroy()
	{
		// Releases every texture handle gathered by all SetData calls on this row.
		ResourceCacheUtil.ReleaseAndClearResourceHandles(_textureHandles);
    }


}
