/*
 * Shows the post-battle PvP event rewards popup: a scrolling list of the event's reward tiers with
 * reached tiers checked, a centre panel describing the selected tier, and an optional event
 * currency bonus. UIC_LoadUIResources loads the two list prefabs and reports readiness through a
 * waiter. UIC_OnReadyToShow then reads the event from the battle transition info, builds the list,
 * sets the labels and wires the buttons. UpdateCenterTicker fills the centre panel and is called
 * from the list build, from the row selection callback and from the per-frame snapping in
 * UIC_Update. UIC_Destroy releases the rows, the prefabs and the texture handles gathered along
 * the way.
 */
using UnityEngine;
using iGUI;
using System;
using System.Collections.Generic;

public class PVPEventRewardsPopupView : PopupView 
{
	/// <summary>
	/// Transition-info key holding the BattleTransitionInfo. UIC_OnReadyToShow reads its PvpEvent,
	/// so the item must be present before the popup shows.
	/// </summary>
	public static readonly string BATTLE_TRANSITION_INFO = "BATTLE_TRANSITION_INFO";

	/// <summary>
	/// If this key is present in the transition info when the popup shows, it is removed.
	/// </summary>
	public const string PVPEVENT_REWARD_POPUP_LAST_STATE = "PVPEventReward-LastState";
	public const string PVPEVENT_REWARD_POPUP_LAST_STATE_LEVELUP = "PVPEventReward-LastState-LevelUp";
	private const string PVP_EVENT_REWARD_LIST_SMART = "ui.PVPEventRewardsListSmart";
	private const string PVP_EVENT_CURRENCY_REWARD_LIST_SMART = "ui.EventBannerRewardSmart";

	private const int HIGHLIGHT_BLINK_COUNT = 3;
	private const float HIGHLIGHT_BLINK_FADE_TIME = 0.25f;
	/// <summary>
	/// Delay in seconds before the list scrolls from the highest achieved tier to the lowest
	/// unachieved one.
	/// </summary>
	private const float SCROLL_TIME = 1f;

	/// <summary>
	/// Tier currently shown in the centre panel. Its row height is the step used by the scroll
	/// arrow buttons, and while it is null that step is 0.
	/// </summary>
	private PVPEventRewardsListSmartElements _currentlySelectedReward;

	/// <summary>
	/// Rows created by GenerateRewardsList in the event's award order. UIC_Update scans them in
	/// that order, and UIC_Destroy detaches and shuts each one down.
	/// </summary>
	private List<PVPEventRewardsListSmartElements> rewardsList = new List<PVPEventRewardsListSmartElements>();
	
	/// <summary>
	/// Both prefab names are requested in one load. GenerateRewardsList takes the first loaded
	/// object of each, so loading must finish before the list is built.
	/// </summary>
	public static string[] resNames = new string[] {
		PVP_EVENT_REWARD_LIST_SMART,
		PVP_EVENT_CURRENCY_REWARD_LIST_SMART,
	};
	private ResourceCollection _smartObjects;

	/// <summary>
	/// Each UpdateCenterTicker call appends the handles of its icon and frame loads here. They are
	/// released only in UIC_Destroy.
	/// </summary>
	protected readonly List<ResourceHandle> _textureHandles = new List<ResourceHandle>();

	private GameEventDO _currentGameEvent;
	private EventBannerRewardSmartElements _eventRewardRewardsSmartElement;

	/// <summary>
	/// Gates completion of UIC_LoadUIResources until the prefab load callback fires.
	/// </summary>
	private readonly Waiter _loadUIResourcesWaiter = new Waiter();

	private const int defaultDepth = 20;

	/// <summary>
	/// Number of tiers newly crossed in this battle, meaning a threshold above PreviousMaxBanners
	/// and at most MaxBanners. It picks which currency bonus is shown, and UIC_Destroy resets it.
	/// </summary>
	private int _animateRewardCount = 0;

	private PVPEventRewardsPopupElements Elements
	{
		get { return (PVPEventRewardsPopupElements)_elements; }
	}

	public override bool UIC_Initialize(UIC_Callback callback) 
	{
		SetPrefab("PVPEventRewardsPopupV");
		_currentGameEvent = null;
		return base.UIC_Initialize(callback);
	}

	/// <summary>
	/// Rows are detached from the list box before Shutdown. Prefabs and textures are then released,
	/// and the counter is reset for the next showing.
	/// </summary>
	public override bool UIC_Destroy(UIC_Callback callback) 
	{
		foreach (var ele in rewardsList)
		{
			Elements.EventRewardsListBox.removeElementSilent(ele.PVPEventRewardsContainer);
			ele.Shutdown();
		}
		rewardsList.Clear();

		if(_smartObjects != null)
		{
			_smartObjects.ReleaseAll();
			_smartObjects = null;
		}
		
		foreach (var ele in _textureHandles)
		{
			ele.Release();
			Elements.RewardTitle.label.text = _localizationManager.Localize("PVP_EVENT_EARNED_ACHIEVEMENT");
			Elements.OkButton.label.text = _localizationManager.Localize("ENTER_NAME_OK_BUTTON");
			Elements.EventDescriptionLabel.label.text = _localizationManager.Localize("PVP_EVENT_REWARD_DESCRIPTION");
			Elements.PVPEventRewardsPopup_RewardLabel.label.text = _localizationManager.Localize("PVP_EVENT_NEXT");
			Elements.PVPEventRewardsPopup_AchievementsLabel.label.text = _localizationManager.Localize("PVP_EVENT_ACHIEVEMENTS");
			Elements.PVPEventRewardsPopup_BannerRankLabel.label.text = _localizationManager.LocalizeAndFormat("PVP_EVENT_RANK", _currentGameEvent.PlayerRank + 1);
		}
		_textureHandles.Clear();
		_animateRewardCount = 0;
		return base.UIC_Destroy(callback);
	}

	public override bool UIC_LoadState(UIC_Callback callback) 
	{
		return base.UIC_LoadState(callback);
	}

	public override void UIC_OnReadyToShow() 
	{
		base.UIC_OnReadyToShow();
		BattleTransitionInfo transitionInfo = GetTransitionInfoItem(BATTLE_TRANSITION_INFO) as BattleTransitionInfo;
		_currentGameEvent = transitionInfo.PvpEvent;

		if (HasTransitionInfoItem(PVPEVENT_REWARD_POPUP_LAST_STATE))
		{
			RemoveTransitionInfoItem(PVPEVENT_REWARD_POPUP_LAST_STATE);
		}
		// Builds the list before the labels and callbacks are set, so it needs _smartObjects
		// loaded and _currentGameEvent assigned just above.
		GenerateRewardsList();

		Elements.RewardTitle.label.text = Injector.Instance.Get<LocalizationManager>().Localize("PVP_EVENT_EARNED_ACHIEVEMENT");
		Elements.OkButton.label.text = Injector.Instance.Get<LocalizationManager>().Localize("ENTER_NAME_OK_BUTTON");
		Elements.EventDescriptionLabel.label.text = Injector.Instance.Get<LocalizationManager>().Localize("PVP_EVENT_REWARD_DESCRIPTION");
		Elements.PVPEventRewardsPopup_RewardLabel.label.text = Injector.Instance.Get<LocalizationManager>().Localize("PVP_EVENT_NEXT");
		Elements.PVPEventRewardsPopup_AchievementsLabel.label.text = Injector.Instance.Get<LocalizationManager>().Localize("PVP_EVENT_ACHIEVEMENTS");
		// PlayerRank is zero-based, so a rank of 0 is displayed as 1.
		Elements.PVPEventRewardsPopup_BannerRankLabel.label.text = Injector.Instance.Get<LocalizationManager>().LocalizeAndFormat("PVP_EVENT_RANK", _currentGameEvent.PlayerRank + 1);

		Elements.OkButton.clickUpCallback = OnOkButton;
		Elements.TopScrollButton.clickUpCallback = OnTopScrollButtonUp;
		Elements.BottomScrollButton.clickUpCallback = OnBottomScrollButtonUp;

		// Pressing a scroll button turns it yellow. Releasing it restores white and scrolls, and
		// the mouse-out and enable actions cover a press that never releases over the button.
		Elements.TopScrollButton.clickDownCallback = OnScrollButtonDown;
		Elements.BottomScrollButton.clickDownCallback = OnScrollButtonDown;
		Elements.TopScrollButton.addAction<SetElementToWhiteOnMouseOutAction>("onMouseOut");
		Elements.BottomScrollButton.addAction<SetElementToWhiteOnMouseOutAction>("onMouseOut");
		Elements.TopScrollButton.addAction<SetElementToWhiteOnMouseOutAction>("onEnable");
		Elements.BottomScrollButton.addAction<SetElementToWhiteOnMouseOutAction>("onEnable");
	}

	/// <summary>
	/// Creates one row per award tier and classifies it. Tiers at or below PreviousMaxBanners were
	/// already reached, tiers up to MaxBanners are newly reached, and the rest are unreached. For
	/// example, with previous 10, max 25 and tiers 5, 15, 25, 40: tier 5 is pre-checked, 15 and 25
	/// are counted (2) and checked, and 40 stays open. The list centres on 25 at once, then on 40
	/// after SCROLL_TIME.
	/// </summary>
	private void GenerateRewardsList()
	{
		int i = 0;
		bool matchingRewardFound = false;
		PVPEventRewardsListSmartElements highestBanners = null;
		PVPEventRewardsListSmartElements lowestUnachievedReward = null;
		foreach (var currentRewardTier in _currentGameEvent.EventAwards)
		{
			bool achieved = currentRewardTier.Banners <= _currentGameEvent.MaxBanners;

			PVPEventRewardsListSmartElements currentElement =
				SmartObjectUtil.PushListItemSilent<PVPEventRewardsListSmartElements>(
					Elements.EventRewardsListBox, (GameObject)_smartObjects.GetFirst(PVP_EVENT_REWARD_LIST_SMART).Get());
			// The row is given an empty callback because selection is handled through
			// RewardSelectedCallback below.
			currentElement.Initialize(() => { });
			currentElement.gameObject.SetActive(true);
			currentElement.SetData(currentRewardTier);

			if (currentRewardTier.Banners <= _currentGameEvent.PreviousMaxBanners)
			{
				currentElement.CheckImage.setEnabled(true);
			}
			else if (currentRewardTier.Banners > _currentGameEvent.PreviousMaxBanners
						&& currentRewardTier.Banners <= _currentGameEvent.MaxBanners)
			{
				_animateRewardCount++;
				if (!matchingRewardFound)
				{
					matchingRewardFound = true;
				}
			}

			// Previously reached tiers were checked above; this check adds the newly reached ones.
			if (achieved)
			{
				currentElement.CheckImage.setEnabled(true);
			}

			if (achieved)
			{
				// Keeps the achieved row with the most Banners. On a tie the earlier row wins,
				// because the comparison is strict.
				highestBanners = highestBanners == null ?
					currentElement :
					currentElement.Banners > highestBanners.Banners ?
						currentElement : highestBanners;
			}

			if (!achieved)
			{
				// Keeps the unachieved row with the fewest Banners, which is the next goal.
				lowestUnachievedReward = lowestUnachievedReward == null ?
						currentElement :
						currentElement.Banners < lowestUnachievedReward.Banners ?
							currentElement : lowestUnachievedReward;
			}

			rewardsList.Add(currentElement);
			i++;
			currentElement.RewardSelectedCallback = UpdateCenterTicker;
		}

		var container = Elements.EventRewardsListBox;
		// Refreshes layout so the row rects read below hold their final positions.
		container.refreshRect();

		if (highestBanners != null)
		{
			var rect = highestBanners.PVPEventRewardsContainer.rect;
			// Centres the row in the viewport using row.y - viewport/2 + row.height/2. With y 300,
			// height 100 and viewport 400, the result is 300 - 200 + 50 = 150.
			Elements.EventRewardsListBox.setScrollPosition(new Vector2(0, rect.y - Elements.EventRewardsListBox.rect.height / 2 + rect.height / 2));

			UpdateCenterTicker(highestBanners);
			highestBanners.CheckMarkAnimation();
		}

		if (lowestUnachievedReward != null)
		{
			// Runs after SCROLL_TIME and uses an animated scrollTo, so the view glides from the
			// highest achieved tier to the next goal.
			Elements.EventRewardsListBox.Invoke(() =>
			{
				UpdateCenterTicker(lowestUnachievedReward);

				var rewardRect = lowestUnachievedReward.PVPEventRewardsContainer.rect;
				var scrollPosition = rewardRect.y - Elements.EventRewardsListBox.rect.height / 2 + rewardRect.height / 2;
				Elements.EventRewardsListBox.scrollTo(new Vector2(0, scrollPosition));
			}, SCROLL_TIME);
		}

		//event currency bonus
		if (!_domain.BattleResult.EventBannerAchievementAwards.IsNullOrEmpty())
		{
			var rewardSmartObject = (GameObject)_smartObjects.GetFirst(PVP_EVENT_CURRENCY_REWARD_LIST_SMART).Get();
			_eventRewardRewardsSmartElement = SmartObjectUtil.PushListItemWithAllocatedElement<EventBannerRewardSmartElements>(Elements.PVPEventRewardsPopup_rewardsContainer, rewardSmartObject);
			// Shows the award at Count - _animateRewardCount. With 3 awards and 2 newly crossed
			// tiers that is index 1. A negative or out-of-range index only logs an error in
			// ShowRewardInContainer.
			ShowRewardInContainer(_domain.BattleResult.EventBannerAchievementAwards.Count - _animateRewardCount);
		}
	}

	public override void UIC_OnFadeInComplete()
	{
	}

	public override bool UIC_Hide(UIC_Callback callback)
	{
		AudioPoolSystem.Instance.PlayPopupCloseSound();
		return base.UIC_Hide(callback);
	}

	/// <summary>
	/// Each frame, finds the first row whose span (y, y + height] contains the viewport centre. It
	/// snaps the scroll so that row is centred and makes it the centre-panel tier, so free
	/// scrolling settles on whole rows.
	/// </summary>
	public override void UIC_Update()
	{
		foreach (var reward in rewardsList)
		{
			var scrollPosition = Elements.EventRewardsListBox.getVerticalScrollPosition() + Elements.EventRewardsListBox.rect.height / 2;
			var rect = reward.PVPEventRewardsContainer.rect;
			if (scrollPosition <= rect.y + rect.height && scrollPosition > rect.y)
			{
				UpdateCenterTicker(reward);
				var newScrollPosition = rect.y - Elements.EventRewardsListBox.rect.height / 2 + rect.height / 2;
				Elements.EventRewardsListBox.setVerticalScrollPosition(newScrollPosition);
				break;
			}
		}
	}

	private void OnTopScrollButtonUp(iGUIElement caller = null)
	{
		var button = (iGUIButton)caller;
		button.backgroundColor = Color.white;
		// The top button adds one selected-row height to the scroll position, and the bottom
		// button subtracts it.
		Elements.EventRewardsListBox.setVerticalScrollPosition(Elements.EventRewardsListBox.getVerticalScrollPosition() + GetScrollAmount());
	}

	private void OnBottomScrollButtonUp(iGUIElement caller = null)
	{
		var button = (iGUIButton)caller;
		button.backgroundColor = Color.white;
		Elements.EventRewardsListBox.setVerticalScrollPosition(Elements.EventRewardsListBox.getVerticalScrollPosition() - GetScrollAmount());
	}

	private void OnScrollButtonDown(iGUIElement caller = null)
	{
		var button = (iGUIButton)caller;
		button.backgroundColor = new Color( 1, 1, 0, 1 );
	}

	private float GetScrollAmount()
	{
		return _currentlySelectedReward != null ? _currentlySelectedReward.PVPEventRewardsContainer.rect.height : 0;
	}

	private void OnOkButton(iGUIElement element = null)
	{
		AudioPoolSystem.Instance.PlayPopupCloseSound();

		Hide();

		// Hides this popup, then enters the battle results state with the same transition info, so
		// that state still finds BATTLE_TRANSITION_INFO.
		StateController.Instance.EnterState<BattleResultsPopupState>(TransitionInfo, BusyOverlay.BusyOverlayMode.disabled, 0.0f, "CLICKCATCHER_WAIT");
	}

	/// <summary>
	/// Describes a single award using the first non-empty category in a fixed order: unit, rune,
	/// gear, key, voucher, currency award, then the trophy and XP bonuses. Units, runes and gear
	/// count as 1. Only units and gear set a frame, and only keys set isCurrency. When nothing
	/// matches, an error is logged and the element is left unchanged.
	/// </summary>
	private void ShowRewardInContainer(int index)
	{
		if (index < 0 || index >= _domain.BattleResult.EventBannerAchievementAwards.Count)
		{
			Log.Error("Trying to show an event reward that is out of bounds!");
			return;
		}

		var rewarData = _domain.BattleResult.EventBannerAchievementAwards[index];

		string iconName = string.Empty;
		string frameName = string.Empty;
		int quantity = 0;
		bool isCurrency = false;
		if (rewarData.UnitAwards.Count > 0)
		{
			iconName = rewarData.UnitAwards[0].UnitDef.ThumbImage;
			frameName = rewarData.UnitAwards[0].UnitDef.FrameImage;
			quantity = 1;
		}
		else if (rewarData.RuneAwards.Count > 0)
		{
			iconName = rewarData.RuneAwards[0].Icon;
			quantity = 1;
		}
		else if (rewarData.GearAwards.Count > 0)
		{
			iconName = rewarData.GearAwards[0].Icon;
			frameName = RarityUtils.GetGearRarityFrame(rewarData.GearAwards[0].Rarity);
			quantity = 1;
		}
		else if (rewarData.GetListOfKeys().Count > 0)
		{
			iconName = CurrencyEnumHelper.GetIconFromInventoryId(rewarData.GetListOfKeys()[0].Key);
			quantity = rewarData.GetListOfKeys()[0].Value;
			isCurrency = true;
		}
		else if (rewarData.GetListOfVouchers().Count > 0)
		{
			iconName = CurrencyEnumHelper.GetIconFromInventoryId(rewarData.Awards[0].CurrencyType);
			quantity = rewarData.Awards[0].Quantity;
		}
		else if (rewarData.Awards.Count > 0)
		{
			iconName = CurrencyEnumHelper.GetIconFromInventoryId(rewarData.Awards[0].CurrencyType);
			quantity = rewarData.Awards[0].Quantity;
		}
		else if (_domain.BattleResult.TrophyBannerAwardBonus > 0)
		{
			iconName = CurrencyEnumHelper.GetIconFromEnum(CurrencyEnum.Trophy);
			quantity = _domain.BattleResult.TrophyBannerAwardBonus;
		}
		else if (_domain.BattleResult.XpBannerAwardBonus > 0)
		{
			iconName = CurrencyEnumHelper.GetIconFromEnum(CurrencyEnum.Xp);
			quantity = _domain.BattleResult.XpBannerAwardBonus;
		}
		else
		{
			Log.Error("Trying to show an event reward that seems to be invalid.");
			return;
		}

		// The reward sound plays only for a positive quantity.
		if (quantity > 0)
		{
			AudioPoolSystem.Instance.PlayPVPEventRewardSound();
		}

		_eventRewardRewardsSmartElement.SetData(quantity, iconName, frameName, false, 1f, isCurrency, rewarData);
	}

	private void UpdateCenterTicker(PVPEventRewardsListSmartElements element)
	{
		// Banners still needed for the tier. For example, tier 40 with 25 banners leaves 15, and a
		// result of zero or less shows the done text instead.
		var bannersNext = element.Banners - _currentGameEvent.Banners;

		Elements.PVPEventRewardsPopup_BannersEarnedLabel.label.text = string.Format(_localizationManager.Localize("PVP_EVENT_BANNERS_EARNED"), _currentGameEvent.Banners);
		Elements.PVPEventRewardsPopup_RemainingBannersLabel.label.text = bannersNext > 0 ? string.Format(_localizationManager.Localize("PVP_EVENT_BANNERS_LEFT"), bannersNext) : _localizationManager.Localize("PVP_EVENT_DONE");

		Elements.PVPEventRewardsPopup_RewardQuantityLabel.label.text = element.Quantity.ToString();

		_currentlySelectedReward = element;

		Action iconLoadedCallback = null;

		// Key awards get their icon tinted from the key definition once the texture has loaded.
		if (element.Award.GetListOfKeys().Count > 0)
		{
			iconLoadedCallback = () =>
			{
				Elements.PVPEventRewardsPopup_RewardIcon.backgroundColor = _domain.NexusKeyDefinitions.GetKeyDefinition(element.Award.GetListOfKeys()[0].Key).TintColor;
			};
		}

		// Both loads append to _textureHandles, so every selection change adds handles that are
		// kept until destroy.
		ResourceCacheUtil.LoadTextureIntoIGUIImage(element.IconName, Elements.PVPEventRewardsPopup_RewardIcon, _textureHandles, iconLoadedCallback);
		ResourceCacheUtil.LoadTextureIntoIGUICompositeLayer(element.FrameName, Elements.PVPEventRewardsPopup_RewardIcon, 0, _textureHandles);
	}

	private void SmartObjectsReady()
	{
		// Signals the waiter that the step registered in UIC_LoadUIResources has finished.
		_loadUIResourcesWaiter.Called(SmartObjectsReady);
	}

	/// <summary>
	/// Registers the waiter step before starting the load, so the load callback's SmartObjectsReady
	/// finds it. The caller's callback gets true only after the prefabs arrive. A false return
	/// means the base load failed and nothing was requested.
	/// </summary>
	public override bool UIC_LoadUIResources(UIC_Callback callback = null)
	{
		if (!base.UIC_LoadUIResources())
		{
			return false;
		}

		_loadUIResourcesWaiter
			.Wait(SmartObjectsReady)
			.OnFinished(() => callback(this, true));

		_smartObjects = ResourceCache.Instance.GetResources(new List<string>(resNames),
			(ResourceCollection resCollection, List<object> payload) =>
			{
				_smartObjects = resCollection;
				SmartObjectsReady();
			},
		  	null,
			(ResourceError resError, List<object> payload) => this.LogError("Could not load smart objects for FortifyScreenView!"),
			null,
			false, true);
		return true;
	}

	public override bool OnBackPressed()
	{
		// On Android or in the editor, Back behaves like OK: it closes the popup and enters the
		// results state.
		if (Application.platform == RuntimePlatform.Android || Application.isEditor)
		{
			OnOkButton();
			return true;

		}
		return base.OnBackPressed();
	}
}
