/*
 * Shows the celebration popup after a nexus map is completed. It turns the map's delayed rewards,
 * taken from TransitionInfo, into currency counters and a grid of reveal cards. UIC_Initialize
 * collects the rewards and awards the loot. UIC_Show loads the detail-panel prefabs and icons and
 * fetches the reveal pool, then waits for both before building the UI, sending telemetry and
 * starting a coroutine that reveals cards one at a time. Unit, rune and gear cards can open a
 * details panel, which pauses the reveal sequence until it is dismissed. The navigation buttons
 * appear after the last reveal finishes, or after the currency animations when there are no cards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using iGUI;
using UnityEngine;

/// <summary>
/// Popup that drives the nexus reward reveal; TransitionInfo must hold a NexusMapDO under
/// NEXUS_MAPDO_KEY, because several methods cast that entry without checking it.
/// </summary>
public class NexusRewardCelebrationPopupView: PopupView
{
	/// <summary>
	/// Each currency counter's animation starts this many units after the previous one; the same
	/// value is also the animation duration.
	/// </summary>
	private const float CURRENCY_REWARD_ANIMATION_SPEED		= 1.0f;
	
	/// <summary>
	/// Duration passed to scrollToVertical when centering a newly revealed card.
	/// </summary>
	private const float TIME_TO_SCROLL_TO_REWARD			= 0.1f;
	/// <summary>
	/// Cards per row in the reveal grid; five or fewer rewards are laid out on a single row and
	/// never scroll.
	/// </summary>
	private const int REVEAL_REWARDS_PER_LINE				= 5;
	/// <summary>
	/// Pause in seconds between consecutive card reveals in the fanfare coroutine.
	/// </summary>
	private const float TIME_BETWEEN_REWARD_REVEALS			= 0.5f;
	
	private const string BATTLE_RESULTS_REWARD_SMART		= "NexusRewardRevealSmartObject";
	
	public const string NEXUS_MAPDO_KEY						= "NexusMapDOKey";
	public const string SHOWN_OFF_OF_MAP_SCREEN				= "ShownOffOfMapScreen";
	
	/// <summary>
	/// Pool that supplies the reveal card GameObjects; it is set asynchronously in UIC_Show before
	/// SetupRevealObjects uses it.
	/// </summary>
	private SmartObjectPool _rewardRevealPool;
	/// <summary>
	/// Holds every prefab and texture loaded in UIC_Show; it is released in UIC_Destroy.
	/// </summary>
	private ResourceCollection _loadedObjects;
	
	private RewardReveals _rewards;
	/// <summary>
	/// Reveal elements kept in the same order as _rewards.Rewards; the fanfare coroutine walks this
	/// list, and its count decides when the navigation buttons show.
	/// </summary>
	private List<NexusRewardRevealSmartElements> _rewardRevealElements = new List<NexusRewardRevealSmartElements>();
	/// <summary>
	/// Pooled objects taken for reveal cards, kept so UIC_Destroy can destroy them.
	/// </summary>
	private List<GameObject> _generatedRevealObjects = new List<GameObject>();
	
	/// <summary>
	/// Counts reveal animations that have completed; when it equals the number of reveal elements,
	/// the navigation buttons appear.
	/// </summary>
	private int _totalNumberOfRewardsRevealed;

	private System.Action _onWindowDismissed;
	
	/// <summary>
	/// True while a details card is up, or is about to come up; the fanfare coroutine spins on it
	/// and OnBackPressed uses it to dismiss the card.
	/// </summary>
	private bool _waitingForUserToDismissRewardCard;
	private UnitDetailsSmartElements _unitDetails;
	/// <summary>
	/// IDs whose details card has already been shown, so a duplicate reward does not open the same
	/// card again; the rune and gear lists below do the same for their types.
	/// </summary>
	private List<int> _shownUnitCardIds;

	private RuneDetailsSmartElements _runeDetails;
	private List<string> _shownRuneCardIds;

	private GearDetailsSmartElements _gearDetails;
	private List<string> _shownGearCardIds;

	/// <summary>
	/// Tracks the two asynchronous readiness steps in UIC_Show, the smart object pool and the
	/// resource load, before the UI is built.
	/// </summary>
	private Waiter _showWaiter = new Waiter();
	
	private const string NEXUS_REWARD_WINDOW_TITLE_LOC_STRING = "NEXUS_REWARD_WINDOW_TITLE";
	private const string NEXUS_REWARD_WINDOW_DEFAULT_INSTRUCTIONS_LOC_STRING = "NEXUS_REWARD_WINDOW_INSTRUCTIONS";
	private const string NEXUS_REWARD_REPLAY_MAP_LOC_STRING = "NEXUS_REWARD_REPLAY_MAP";
	private const string NEXUS_REWARD_BACK_TO_PVE_HUB_LOC_STRING = "NEXUS_BUTTON_LOC_STRING";

	[Inject]
	private AudioPoolSystem _audioSystem;
	
	[Inject]
	private PrototypeSynergyService _synergyProxy;

	[Inject]
	private ConsumeScreenHelper _consumeScreenHelper;

	/// <summary>
	/// Typed view of the base class's _elements for this popup's prefab.
	/// </summary>
	private NexusRewardCelebrationPopupElements Elements
	{
		get {return (NexusRewardCelebrationPopupElements)_elements;}
	}
	
	// Called when the device's back button is pressed.
	// This method should be overridden by any class that requires this functionality.
	// Returns whether or not the back button press consumed somehow.
	public override bool OnBackPressed ()
	{
		// Navigation takes priority; if neither button is enabled and no card is up, the press is
		// still consumed by the return below.
		if (Elements.ReturnToPVEHubButton.enabled || Elements.ReturnToPVEHubButtonWithChaser.enabled)
		{
			OnReturnToPVEHubTouched();
		}
		else if (_waitingForUserToDismissRewardCard)
		{
			OnRewardDetailsTouched();
		}
			
		return true;
	}
	
	// Prepares the Popup View for showing.
	public override bool UIC_Initialize(UIC_Callback callback)
	{
		// Currency HUD animations are held here and released in UIC_Destroy, so the top bar does
		// not animate while the popup shows its own counters.
		SetPrefab("NexusRewardCelebrationPopupV");
		GlobalUi.Instance.Top.HoldSoftCurrencyAnimation();
		GlobalUi.Instance.Top.HoldPremiumCurrencyAnimation();
		// Runs before base initialization so _rewards is already filled when UIC_Show lists the
		// icons to load.
		FindAllNexusRewards();
		
		_shownUnitCardIds = new List<int>();
		_shownRuneCardIds = new List<string>();
		_shownGearCardIds = new List<string>();
		
		return base.UIC_Initialize(callback);
	}
	
	// Destroys any allocated objects owned by the popup view.
	public override bool UIC_Destroy(UIC_Callback callback)
	{
		// Clears _waitingForUserToDismissRewardCard so a running reveal coroutine is no longer
		// blocked on a card.
		HideRewardDetails();

		if (_unitDetails != null) _unitDetails.Shutdown();
		if (_runeDetails != null) _runeDetails.Shutdown();
		if (_gearDetails != null) _gearDetails.Shutdown();

		if(_loadedObjects != null)
		{
			_loadedObjects.ReleaseAll();
			_loadedObjects = null;
		}

		// Reveal objects came from the smart object pool but are destroyed here rather than
		// returned to it.
		foreach (GameObject generatedObject in _generatedRevealObjects)
		{
			UnityEngine.Object.Destroy(generatedObject);
		}

		// The dismissal callback set by Configure runs before the map reset below.
		if (_onWindowDismissed != null)
		{
			_onWindowDismissed();
		}
		
		Elements.AllowCurrencyAnimationsToPlay();
		
		if (TransitionInfo.ContainsKey(SHOWN_OFF_OF_MAP_SCREEN) &&
		    (bool) TransitionInfo[SHOWN_OFF_OF_MAP_SCREEN])
		{
			// When leaving, if we showed this off of the map screen, we must reset the nexus we just completed on
			// the map screen. This is done this way so that in case the user exits the app while this is showing,
			// the map screen will be in the state it was in before they entered the replay.
			NexusMapDO completedNexus = (NexusMapDO)TransitionInfo[NEXUS_MAPDO_KEY];
			completedNexus.ResetProgressAndCompleteNexus();
		}
		
		return base.UIC_Destroy(callback);
	}
	
	// Loads data and ensures that the popup view is viewable.
	public override void UIC_OnReadyToShow()
	{
		base.UIC_OnReadyToShow();
		
		// BlockInput wraps the navigation handlers; the dismiss button is left unwrapped so a
		// details card can always be closed.
		Elements.ReplayMapButton.clickUpCallback = BlockInput(OnReplayMapTouched);
		Elements.ReturnToPVEHubButton.clickUpCallback = BlockInput(OnReturnToPVEHubTouched);
		Elements.ReplayMapButtonWithChaser.clickUpCallback = BlockInput(OnReplayMapTouched);
		Elements.ReturnToPVEHubButtonWithChaser.clickUpCallback = BlockInput(OnReturnToPVEHubTouched);
		Elements.DismissRewardDetailsButton.clickUpCallback = OnRewardDetailsTouched;

		Elements.TitleLabel.label.text = _localizationManager.Localize(NEXUS_REWARD_WINDOW_TITLE_LOC_STRING);

		// The instruction text depends on whether a chaser unit was won, which needs _rewards to
		// be filled already.
		Elements.InstructionsLabel.label.text = _localizationManager.Localize(GetChaserFlavorText());
		
		var replayMapButtonLabel = Elements.ReplayMapButton.label;
		string replayMapButtonContent = _localizationManager.Localize(NEXUS_REWARD_REPLAY_MAP_LOC_STRING);
		Elements.ReplayMapButtonWithChaser.label.text = replayMapButtonContent;
		replayMapButtonLabel.text = replayMapButtonContent;
		
		
		var returnToPVEButtonLabel = Elements.ReturnToPVEHubButton.label;
		string returnToPVEButtonContent = _localizationManager.Localize(NEXUS_REWARD_BACK_TO_PVE_HUB_LOC_STRING);
		Elements.ReturnToPVEHubButtonWithChaser.label.text = returnToPVEButtonContent;
		returnToPVEButtonLabel.text = returnToPVEButtonContent;
		
		// Buttons start hidden and are shown by ShowNavigationButtons once the reveals or currency
		// animations end.
		Elements.HideNavigationButtonsAndFlavorText();
		HideRewardDetails();
	}
	
	// Loads up some objects to be displayed, then calls asynchronous callbacks which will finish the process.
	public override bool UIC_Show(UIC_Callback callback)
	{
		// _showWaiter makes sure that stuffs are actually ready before we call show
		_showWaiter.Wait(SmartObjectsReady).OnFinished(() => 
			{
				SetupRewardCurrencies();
				SetupRevealObjects();
				RewardTelemetry();
				PlayRevealFanfare();

				callback(this, true);
			}
		);
		
		List<string> resourcesToLoad = new List<string>();
		resourcesToLoad.Add("ui.UnitDetailsSmart");
		resourcesToLoad.Add("ui.RuneDetailsSmart");
		resourcesToLoad.Add("ui.GearDetailsSmart");
		// Builds a list of distinct resource names: the frame icon only when a reward has one,
		// plus each reward's reveal and hidden icons, so a texture shared by several rewards is
		// requested once.
		foreach(RewardReveal reward in _rewards.Rewards)
		{
			if (!string.IsNullOrEmpty(reward.FrameIcon) && !resourcesToLoad.Contains(reward.FrameIcon))
			{
				resourcesToLoad.Add(reward.FrameIcon);
			}
			
			if(!resourcesToLoad.Contains(reward.RevealIcon))
			{
				resourcesToLoad.Add(reward.RevealIcon);
			}
			
			if(!resourcesToLoad.Contains(reward.HiddenIcon))
			{
				resourcesToLoad.Add(reward.HiddenIcon);
			}
		}
		if(resourcesToLoad.Count > 0)
		{
			_showWaiter.Wait(ResourcesLoaded);
			ResourceCache.Instance.GetResources(resourcesToLoad, 
				(ResourceCollection resCollection, List<object> payload) => 
				{
					_loadedObjects = resCollection;
					ResourcesLoaded();
				},
				null,
				(ResourceError resError, List<object> payload) => 
				{
					this.LogError("Could not load smart objects for NexusRewardCelebrationPopupView!");
					// go out of here
					Injector.Instance.Get<StateController>().EnterState<MainScreenState>(null, BusyOverlay.BusyOverlayMode.rotatingTips);
				}
			);
		}
		
		// The pool is fetched in parallel with the resource load; either may finish first.
		SmartObjectPool.GetOrCreateSmartObjectPool(BATTLE_RESULTS_REWARD_SMART, 
			(SmartObjectPool pool) =>
			{
				_rewardRevealPool = pool;
				SmartObjectsReady();
			});
		
		// The base show is given no callback; the real callback is invoked later from the waiter
		// block above.
		return base.UIC_Show(null);
	}

	private void AwardDelayedLoot(NexusMapDO mapDO)
	{
		mapDO.AwardDelayedLootIfExists();
	}
	
	/// <summary>
	/// Stores an action to run when the popup is destroyed; a later call replaces the earlier one.
	/// </summary>
	public void Configure(Action dismissedAction)
	{
		_onWindowDismissed = dismissedAction;
	}
	
	private void SmartObjectsReady()
	{
		_showWaiter.Called(SmartObjectsReady);
	}
	
	private void ResourcesLoaded()
	{
		// If the container already holds a details panel, that panel is reused; otherwise the
		// loaded prefab is added. The same pattern follows for rune and gear.
		if (Elements.UnitDetailsPositioningContainer.itemCount == 0)
		{
			UnityEngine.Object unitDetailsObject = _loadedObjects.GetFirst("ui.UnitDetailsSmart").Get();
			_unitDetails = Elements.UnitDetailsPositioningContainer.PushListItemWithAllocatedElement<UnitDetailsSmartElements>((UnityEngine.GameObject)unitDetailsObject);
		}
		else
		{
			_unitDetails = Elements.UnitDetailsPositioningContainer.items[0].gameObject.GetComponent<UnitDetailsSmartElements>();
		}
		_unitDetails.Initialize(() => {});

		if (Elements.RuneDetailsPositioningContainer.itemCount == 0)
		{
			UnityEngine.Object runeDetailsObject = _loadedObjects.GetFirst("ui.RuneDetailsSmart").Get();
			_runeDetails = Elements.RuneDetailsPositioningContainer.PushListItemWithAllocatedElement<RuneDetailsSmartElements>((UnityEngine.GameObject)runeDetailsObject);
		}
		else
		{
			_runeDetails = Elements.RuneDetailsPositioningContainer.items[0].gameObject.GetComponent<RuneDetailsSmartElements>();
		}
		_runeDetails.Initialize(() => {});
		
		if (Elements.GearDetailsPositioningContainer.itemCount == 0)
		{
			UnityEngine.Object gearDetailsObject = _loadedObjects.GetFirst("ui.GearDetailsSmart").Get();
			_gearDetails = Elements.GearDetailsPositioningContainer.PushListItemWithAllocatedElement<GearDetailsSmartElements>((UnityEngine.GameObject)gearDetailsObject);
		}
		else
		{
			_gearDetails = Elements.GearDetailsPositioningContainer.items[0].gameObject.GetComponent<GearDetailsSmartElements>();
		}
		_gearDetails.Initialize(() => {});
		
		// Reports this step to the waiter only after all three panels exist, because the
		// Show*Details methods rely on them.
		_showWaiter.Called(ResourcesLoaded);
	}
	
	/// <summary>
	/// Returns true and raises the waiting flag only for a valid unit that has not been shown yet.
	/// A repeat ID or an unknown definition returns false, with an error logged for the unknown
	/// case.
	/// </summary>
	private bool AboutToShowUnitDetails(int id)
	{
		if (_shownUnitCardIds.Contains(id))
		{
			return false;
		}
		
		if (_domain.UnitDefinitions.FindUnitDefinition(id) == null)
		{
			this.LogError("Attempted to show an invalid Unit ID on the Nexus celebration details panel: " + id);
			return false;
		}
		
		_waitingForUserToDismissRewardCard = true;
		return true;
	}
	
	/// <summary>
	/// Records the ID, fills the unit panel, clears the unit's newly-owned flag and enables the
	/// details containers; HideRewardDetails undoes the enabling.
	/// </summary>
	private void ShowUnitDetails(int id)
	{
		_waitingForUserToDismissRewardCard = true;
		if (!_shownUnitCardIds.Contains(id))
		{
			_shownUnitCardIds.Add(id);
		}
		UnitDefinitionDO unitDef = _domain.UnitDefinitions.FindUnitDefinition(id);
		_unitDetails.ShowBaseUnit(unitDef);
		unitDef.ClearNewlyOwnedFlag();
		Elements.RewardDetailsContainer.enabled = true;
		Elements.UnitDetailsPositioningContainer.enabled = true;
	}
	
	/// <summary>
	/// Same gate as AboutToShowUnitDetails, for rune IDs.
	/// </summary>
	private bool AboutToShowRuneDetails(string id)
	{
		if (_shownRuneCardIds.Contains(id))
		{
			return false;
		}
		
		if (_domain.RuneDefinitions.FindRuneDefinition(id) == null)
		{
			this.LogError("Attempted to show an invalid Rune ID on the Nexus Celebration details panel: " + id);
			return false;
		}
		
		_waitingForUserToDismissRewardCard = true;
		return true;
	}
	
	/// <summary>
	/// Shows a rune card once and marks the rune definition as no longer newly owned.
	/// </summary>
	private void ShowRuneDetails(string id)
	{
		_waitingForUserToDismissRewardCard = true;

		if (!_shownRuneCardIds.Contains(id))
		{
			_shownRuneCardIds.Add(id);
		}
		RuneDefinitionDO runeDef = _domain.RuneDefinitions.FindRuneDefinition(id);
		_runeDetails.ShowRune(runeDef);
		runeDef.NewlyOwned = false;
		Elements.RewardDetailsContainer.enabled = true;
		Elements.RuneDetailsPositioningContainer.enabled = true;
	}
	
	/// <summary>
	/// Same gate as the unit and rune versions, using the gear definition lookup.
	/// </summary>
	private bool AboutToShowGearDetails(string id)
	{
		if (_shownGearCardIds.Contains(id))
		{
			return false;
		}
		
		if(_domain.GearDefinitions.GetGearDefinition(id) == null)
		{
			this.LogError("Attempted to show an invalid Gear ID on the Nexus Celebration details panel: " + id);
			return false;
		}
		
		_waitingForUserToDismissRewardCard = true;
		
		return true;
	}
	
	/// <summary>
	/// Shows a gear card once; unlike units and runes, no newly-owned flag is changed.
	/// </summary>
	private void ShowGearDetails(string id)
	{
		_waitingForUserToDismissRewardCard = true;

		if(!_shownGearCardIds.Contains(id))
		{
			_shownGearCardIds.Add(id);
		}
		GearDefinitionDO gearDef = _domain.GearDefinitions.GetGearDefinition(id);
		_gearDetails.ShowGear(gearDef);
		Elements.RewardDetailsContainer.enabled = true;
		Elements.GearDetailsPositioningContainer.enabled = true;
	}
	
	private void OnRewardDetailsTouched(iGUIElement caller = null)
	{
		HideRewardDetails();
	}
	
	/// <summary>
	/// Turns off every details container and clears the waiting flag, which lets the fanfare
	/// coroutine continue to the next reveal.
	/// </summary>
	private void HideRewardDetails()
	{
		Elements.RewardDetailsContainer.enabled = false;
		Elements.UnitDetailsPositioningContainer.enabled = false;
		Elements.RuneDetailsPositioningContainer.enabled = false;
		Elements.GearDetailsPositioningContainer.enabled = false;
		_waitingForUserToDismissRewardCard = false;
	}

	private void SetupRevealObjects()
	{
		// With five or fewer rewards every card sits on one row at vertical position 0.5; with
		// more, rows stack downward.
		bool offsetRows = _rewards.Rewards.Count <= REVEAL_REWARDS_PER_LINE;
		
		float yOrigin = DEFAULT_POPUP_FADE_DURATION * (Elements.UnitAndRuneRewardsScrollArea.rect.width - Elements.UnitAndRuneRewardsScrollArea.root.guiSkin.horizontalScrollbar.fixedHeight - 1);
		
		for(int i = 0; i < _rewards.Rewards.Count; ++i)
		{
			GameObject rewardRevealObject = _rewardRevealPool.GetElement();
			rewardRevealObject.SetActive(true);
			NexusRewardRevealSmartElements rewardRevealElements = Elements.UnitAndRuneAspectContainer.PushListItemWithAllocatedElement<NexusRewardRevealSmartElements>(rewardRevealObject);
			
			_generatedRevealObjects.Add(rewardRevealObject);
			_rewardRevealElements.Add(rewardRevealElements);
			
			// Column is i mod 5 at 0.25 steps, row is i div 5 at twice the card height. For
			// example, with seven rewards, card 6 lands at x = 0.25 and y = 2 × height.
			rewardRevealElements.NexusRevealObjectContainer.setPosition(new Vector2((float)(i%REVEAL_REWARDS_PER_LINE) * 0.25f, offsetRows ? 0.5f : ((float)(i/REVEAL_REWARDS_PER_LINE) * (rewardRevealElements.NexusRevealObjectContainer.positionAndSize.height * 2))));
			RewardReveal reward = _rewards.Rewards[i];
			
			// Textures are looked up by the same names requested in UIC_Show; the reveal and
			// animation-complete callbacks are wired to this popup for every card.
			rewardRevealElements.CommonConfiguration(new NexusRewardRevealSmartElements.OnRewardsRevealing(OnRewardRevealed), reward.IsUnit || reward.IsGear, (Texture)_loadedObjects.GetFirst(reward.HiddenIcon).Get(), (Texture)_loadedObjects.GetFirst(reward.RevealIcon).Get(), reward.RevealFanfare, OnRewardRevealedAnimationComplete);
			
			if (reward.IsUnit)
			{
				rewardRevealElements.ConfigureForUnits(reward.UnitDef.Id, ShowUnitDetails);
			}
			else if (reward.IsRune)
			{
				rewardRevealElements.ConfigureForRunes(reward.RuneDef.Id, ShowRuneDetails);
			}

			else if(reward.IsGear)
			{
				rewardRevealElements.ConfigureForGear(reward.GearDef.Id, (Texture)_loadedObjects.GetFirst(reward.FrameIcon).Get(), ShowGearDetails);
			}
			
			rewardRevealElements.NexusRevealObjectContainer.refreshRect();

			// Only after the last card is placed can the scroll area's content height be computed
			// from that card's y position.
			if (i == _rewards.Rewards.Count - 1)
			{
				// The containing area needs to know its actual dimensions so we can adjust the scrollbars appropriately. To do this, we need to set the width 
				// of the Unit Reveal Objects with proper amount of vertical scrolling so that the area can update its calculated size and show the proper scrollbar
				// amounts
				Elements.UnitAndRuneRewardsScrollArea.refreshRect();
				float maxY = rewardRevealElements.NexusRevealObjectContainer.rect.y + yOrigin;
				float desiredAreaHeight = maxY + Elements.UnitAndRuneRewardsScrollArea.root.guiSkin.horizontalScrollbar.fixedHeight - 1;
				float desiredHeightAsPercent = desiredAreaHeight/Elements.UnitAndRuneRewardsScrollArea.rect.height;
				// Height is given as a fraction of the visible height and never below 1, so a
				// short grid still fills the area.
				Elements.UnitAndRuneRewardsScrollArea.setAreaHeight(true, Mathf.Max(1, desiredHeightAsPercent));
			}
		}

		// Content width leaves room for the vertical scrollbar plus one pixel.
		Elements.UnitAndRuneRewardsScrollArea.setAreaWidth(false, Elements.UnitAndRuneRewardsScrollArea.rect.width - Elements.UnitAndRuneRewardsScrollArea.root.guiSkin.verticalScrollbar.fixedWidth - 1);
		
		// Ensures that we're scrolled to the top
		Elements.UnitAndRuneRewardsScrollArea.setVerticalScrollPosition(0);
	}
	
	private void SetupRewardCurrencies()
	{
		// Every currency element starts disabled; only those configured with a positive amount, or
		// a non-empty list, are re-enabled below.
		for (int i = 0; i < Elements.rewardElementsList.Count; ++i)
		{
			Elements.rewardElementsList[i].MainContainer.setEnabled(false);
		}
		
		int numRewardElements = 0;
		if (ConfigureCurrencyRewardElement(_rewards.Coins, CurrencyEnum.Gold))
		{
			++numRewardElements;
		}
		if (ConfigureCurrencyRewardElement(_rewards.Gems, CurrencyEnum.Gems))
		{
			++numRewardElements;
		}
		if (ConfigureCurrencyRewardElement(_rewards.Revive_Potions, CurrencyEnum.Revive_Potion))
		{
			++numRewardElements;
		}
		// Keys carry per-icon tints and white amount tints; vouchers below pass no tints.
		if (ConfigureRewardElementWithImageCycling(Elements.keyRewardElement, _rewards.Keys.icons, _rewards.Keys.amounts, _rewards.Keys.iconTints, _rewards.Keys.amountTints))
		{
			++numRewardElements;
		}
		if (ConfigureRewardElementWithImageCycling(Elements.voucherRewardElement, _rewards.Vouchers.icons, _rewards.Vouchers.amounts))
		{
			++numRewardElements;
		}
		
		// Elements that aren't in use are disabled. Elements that are in use are centered
		NexusRewardCelebrationPopupElements.RewardPositionHelper positionHelper = Elements.GetRewardPositionHelper(numRewardElements);
		int elementUsageIndex = 0;
		// Enabled elements are placed in list order at the helper's slots and start one after
		// another. For example, three rewards start at 0, 1 and 2 units, and only the third gets
		// the completion callback.
		for(int i = 0; i < Elements.rewardElementsList.Count; ++i)
		{
			if (elementUsageIndex >= numRewardElements)
			{
				break;
			}
			if (Elements.rewardElementsList[i].MainContainer.enabled)
			{
				Elements.rewardElementsList[i].MainContainer.positionAndSize.x = positionHelper.GetRewardPosition(elementUsageIndex);
				Action onComplete = null;
				if (elementUsageIndex == numRewardElements - 1)
				{
					onComplete = CurrencyAnimationsCompleted;
				}
				Elements.rewardElementsList[i].AnimateOnScreen(CURRENCY_REWARD_ANIMATION_SPEED * elementUsageIndex, CURRENCY_REWARD_ANIMATION_SPEED, onComplete);
				++elementUsageIndex;
			}
		}
		
		// With no currency element there is no animation to call CurrencyAnimationsCompleted, so
		// it is called directly.
		if (numRewardElements == 0)
		{
			// If there array was empty, then we won't get a callback to complete
			CurrencyAnimationsCompleted();
			// If there are no rewards, show navigation buttons right away.
			ShowNavigationButtonsIfNoRewards();
		}
	}

	private void PlayRevealFanfare()
	{
		// The coroutine runs on the popup's shape container, so it stops if that object is
		// disabled or destroyed.
		Elements.PopupShapeContainer.StartCoroutine(PlayRevealFanfareCoroutine());
	}
	
	private IEnumerator PlayRevealFanfareCoroutine()
	{
		HideRewardDetails();
		// Scrolling is locked during the sequence so the user cannot scroll away while
		// ScrollToReward positions each card.
		Elements.UnitAndRuneRewardsScrollArea.isLocked = true;
		
		foreach (var revealElements in _rewardRevealElements)
		{
			revealElements.Reveal();
			// OnRewardRevealed may raise the waiting flag for a new card; the loop resumes once
			// the card is dismissed through HideRewardDetails.
			while (_waitingForUserToDismissRewardCard)
			{
				yield return null;
			}
			yield return new WaitForSeconds(TIME_BETWEEN_REWARD_REVEALS);
		}
		
		Elements.UnitAndRuneRewardsScrollArea.isLocked = false;
	}
	
	/// <summary>
	/// Returns whether the element is shown. A missing element logs an error, and an amount of zero
	/// or less hides it; both return false.
	/// </summary>
	private bool ConfigureCurrencyRewardElement(int amount, CurrencyEnum currency)
	{
		NexusCurrencyRewardElements element = Elements.GetRewardElement(currency);
		if(element == null)
		{
			this.LogError("Cannot find container to display nexus reward to player: " + amount + " " + currency.ToString());
			return false;
		}
		if (amount <= 0)
		{
			element.MainContainer.setEnabled(false);
			return false;
		}
		element.Configure(amount);
		element.MainContainer.setEnabled(true);
		return true;
	}
	
	/// <summary>
	/// Shown only when there is at least one amount; the cycler on the container steps through the
	/// parallel icon and amount lists, with optional tints.
	/// </summary>
	private bool ConfigureRewardElementWithImageCycling(NexusCurrencyRewardElements element, List<string> icons, List<string> amounts, List<Color> iconTints = null, List<Color> amountTints = null)
	{
		if(amounts.Count <= 0)
		{
			element.MainContainer.setEnabled(false);
			return false;
		}
		
		element.MainContainer.setEnabled(true);

		var cycler = element.MainContainer.GetComponent<UIImageAndLabelCycler>();
		cycler.Animate(icons, amounts, element.CurrencyIcon, element.CurrencyAmount, iconTints, amountTints);

		return true;
	}

	/// <summary>
	/// Called once the last currency counter finishes animating, or directly when there are none.
	/// </summary>
	private void CurrencyAnimationsCompleted()
	{
		Elements.PlayHUDAnims();
		ShowNavigationButtonsIfNoRewards();
	}
	
	private void ShowNavigationButtons()
	{
		Elements.ShowNavigationButtonsAndFlavorText(RewardsIncludeChaserUnit());
	}
	
	/// <summary>
	/// Navigation is shown here only when there are no reveal cards; otherwise
	/// OnRewardRevealedAnimationComplete shows it after the last card.
	/// </summary>
	private void ShowNavigationButtonsIfNoRewards()
	{
		if (_rewardRevealElements.Count == 0)
		{
			ShowNavigationButtons();
		}
	}
	
	private void OnReturnToPVEHubTouched(iGUIElement caller = null)
	{
		_audioSystem.PlayUIButtonClick();
			
		// Main screen state is entered with a popup key so the PvE hub opens on arrival.
		Hashtable stateInfo = new Hashtable();
		stateInfo.Add("initMainScreenPopup", "SHOW_PVE_HUB_KEY");
		_stateController.EnterState<MainScreenState>(stateInfo, BusyOverlay.BusyOverlayMode.rotatingTips);
	}
	
	private void OnReplayMapTouched(iGUIElement caller = null)
	{
		_audioSystem.PlayUIButtonClick();
		
		NexusMapDO mapDO = (NexusMapDO)TransitionInfo[NEXUS_MAPDO_KEY];
		
		// If the roster check for one more entry reports the limit would be exceeded, the
		// roster-full message is shown and the popup stays open instead of replaying.
		if (_domain.Roster.PutsOverMaxRosterSizeLimit(1))
		{
			_consumeScreenHelper.RosterFullMessage();
			return;
		}
		
		_stateController.EnterState<NexusScreenState>(new Hashtable {{ NexusScreenView.SELECTED_NEXUS_MAP, mapDO }});
	}
	
	private void RewardTelemetry()
	{
		// Key and voucher events report the first definition's inventory ID and the number of
		// definitions in the domain.
		if (HasTransitionInfoItem(NEXUS_MAPDO_KEY))
		{
			if (_domain.NexusKeyDefinitions.NexusKeyDefinitions.Count > 0)
			{
				_synergyProxy.SendGameTelemetryEvent(40033, SynergyTrackingEventKey.Event_ID, _domain.NexusKeyDefinitions.NexusKeyDefinitions[0].InventoryId.ToString(), SynergyTrackingEventKey.Placement, NEXUS_MAPDO_KEY, SynergyTrackingEventKey.Total, _domain.NexusKeyDefinitions.NexusKeyDefinitions.Count.ToString());
			}
			if (_domain.PackVoucherDefinitions.PackVoucherDefinitions.Count > 0)
			{
				_synergyProxy.SendGameTelemetryEvent(40034, SynergyTrackingEventKey.Event_ID, _domain.PackVoucherDefinitions.PackVoucherDefinitions[0].InventoryId.ToString(), SynergyTrackingEventKey.Placement, NEXUS_MAPDO_KEY, SynergyTrackingEventKey.Total, _domain.PackVoucherDefinitions.PackVoucherDefinitions.Count.ToString());
			}
		}
		
		// Coin and gem earnings, then one "Awarded" event per unit and per rune, are read from the
		// map's delayed rewards.
		NexusMapDO mapDO = (NexusMapDO)GetTransitionInfoItem(NEXUS_MAPDO_KEY);
		if (mapDO.DelayedRewards.Items.ContainsKey(DataEnums.CURRENCY_TYPE_COINS))
		{
			_synergyProxy.SendRequiredTelemetryEvent((int)SynergyTrackingEventType.EVT_IGE_FREE_CREDITS_EARNED, SynergyTrackingEventKey.Total_Coins, mapDO.DelayedRewards.Items[DataEnums.CURRENCY_TYPE_COINS].ToString(), SynergyTrackingEventKey.Placement, "Nexus_Event", SynergyTrackingEventKey.Transaction_Type, string.Empty);
		}
		if (mapDO.DelayedRewards.Items.ContainsKey(DataEnums.CURRENCY_TYPE_GEMS))
		{
			_synergyProxy.SendRequiredTelemetryEvent((int)SynergyTrackingEventType.EVT_IGE_PAID_CREDITS_EARNED, SynergyTrackingEventKey.Total_Gems, mapDO.DelayedRewards.Items[DataEnums.CURRENCY_TYPE_GEMS].ToString(), SynergyTrackingEventKey.Placement, "Nexus_Event", SynergyTrackingEventKey.Transaction_Type, string.Empty);
		}
		foreach(UnitDO unit in mapDO.DelayedRewards.Units)
		{
			_synergyProxy.SendGameTelemetryEvent(2386, SynergyTrackingEventKey.Character_ID, unit.UnitDef.Id.ToString(), SynergyTrackingEventKey.Placement, "Nexus_Event", SynergyTrackingEventKey.Result, "Awarded");
		}
		foreach(RuneDO rune in mapDO.DelayedRewards.Runes)
		{
			_synergyProxy.SendGameTelemetryEvent(2386, SynergyTrackingEventKey.Character_ID, rune.RuneDef.Id, SynergyTrackingEventKey.Placement, "Nexus_Event", SynergyTrackingEventKey.Result, "Awarded");
		}
	}
	
	private void FindAllNexusRewards()
	{
		// A fresh RewardReveals is made first, so a missing or null map leaves the popup with no
		// rewards rather than a null reference.
		_rewards = new RewardReveals();
		
		if (HasTransitionInfoItem(NEXUS_MAPDO_KEY))
		{
			NexusMapDO mapDO = (NexusMapDO)GetTransitionInfoItem(NEXUS_MAPDO_KEY);
			
			if (mapDO == null)
			{
				this.LogError("TransitionInfo contained something at key NexusMapDOKey but it wasn't a NexusMapDO");
				return;
			}
			
			// Currencies are filled from a map. If the keys are missing, just fill in 0
			_rewards.Coins = mapDO.DelayedRewards.Items.ContainsKey(DataEnums.CURRENCY_TYPE_COINS) ? mapDO.DelayedRewards.Items[DataEnums.CURRENCY_TYPE_COINS] : 0;
			_rewards.Gems = mapDO.DelayedRewards.Items.ContainsKey(DataEnums.CURRENCY_TYPE_GEMS) ? mapDO.DelayedRewards.Items[DataEnums.CURRENCY_TYPE_GEMS] : 0;
			_rewards.Revive_Potions = mapDO.DelayedRewards.Items.ContainsKey((int)CurrencyEnum.Revive_Potion) ? mapDO.DelayedRewards.Items[(int)CurrencyEnum.Revive_Potion] : 0;
			
			// Keys are collected in domain definition order and only for inventory IDs present in
			// the delayed rewards, keeping the icon, amount and tint lists index-aligned.
			for (int i = 0; i < _domain.NexusKeyDefinitions.NexusKeyDefinitions.Count; ++i)
			{
				NexusKeyDefinitionDO nexusKeyDefinition = _domain.NexusKeyDefinitions.NexusKeyDefinitions[i];
				if (mapDO.DelayedRewards.Items.ContainsKey(nexusKeyDefinition.InventoryId))
				{
					_rewards.Keys.amounts.Add(mapDO.DelayedRewards.Items[nexusKeyDefinition.InventoryId].ToString());
					_rewards.Keys.icons.Add(nexusKeyDefinition.LargeIcon);
					_rewards.Keys.iconTints.Add(nexusKeyDefinition.TintColor);
					_rewards.Keys.amountTints.Add(Color.white);
				}
			}
			
			for (int i = 0; i< _domain.PackVoucherDefinitions.PackVoucherDefinitions.Count; ++i)
			{
				PackVoucherDefinitionDO packVoucher = _domain.PackVoucherDefinitions.PackVoucherDefinitions[i];
				if (mapDO.DelayedRewards.Items.ContainsKey(packVoucher.InventoryId))
				{
					_rewards.Vouchers.amounts.Add(mapDO.DelayedRewards.Items[packVoucher.InventoryId].ToString());
					_rewards.Vouchers.icons.Add(packVoucher.LargeIcon);
				}
			}
			
			// Bunch of rewards
			foreach(UnitDO unit in mapDO.DelayedRewards.Units)
			{
				// A unit is flagged as the chaser only when the map defines a chaser ID and the
				// unit's definition ID matches it.
				bool chaser = false;
				if (mapDO.ChaserUnitId.HasValue)
				{
					chaser = unit.UnitDefinitionId == mapDO.ChaserUnitId.Value;
				}
				
				_rewards.Rewards.Add(new RewardReveal(unit.UnitDef, chaser));
			}
			foreach(RuneDO rune in mapDO.DelayedRewards.Runes)
			{
				_rewards.Rewards.Add(new RewardReveal(rune.RuneDef));
			}

			foreach(GearDO gear in mapDO.DelayedRewards.Gear)
			{
				_rewards.Rewards.Add(new RewardReveal(gear.GearDefintion, true));
			}

			// Each tome becomes its own reveal card built from the same placeholder gear
			// definition. For example, a tome count of 3 adds three identical gear reveals.
			if (mapDO.DelayedRewards.Items.ContainsKey((int)CurrencyEnum.Tome))
			{
				GearDefinitionDO fakeTomeGearDefinition = GearUtil.GetFakeTomeGearDefintion();
				int gearTomesRewarded = mapDO.DelayedRewards.Items[(int)CurrencyEnum.Tome];
				for (int i = 0; i < gearTomesRewarded; i++)
				{
					_rewards.Rewards.Add(new RewardReveal(fakeTomeGearDefinition, true));
				}
			}

			// Sorting here fixes the reveal order, and with it the grid layout and the fanfare
			// sequence.
			_rewards.Rewards.Sort();
			
			// Loot is awarded during initialization, after the reveal data has been copied out of
			// DelayedRewards.
			AwardDelayedLoot(mapDO);
		}
		else
		{
			this.LogError("TransitionInfo did not contain key NexusMapDOKey");
		}
	}
	
	/// <summary>
	/// Runs when a card starts revealing: it centers the card and, for an unseen unit, rune or
	/// gear, raises the waiting flag early so the coroutine holds before the details card actually
	/// opens.
	/// </summary>
	private void OnRewardRevealed(NexusRewardRevealSmartElements rewardElements)
	{
		ScrollToReward(rewardElements);

		if (rewardElements.RevealUnitCardID != null)
		{
			if (_rewards.Rewards.Exists(reward => reward.UnitStatCardDefinitionID != null && reward.UnitStatCardDefinitionID.Value == rewardElements.RevealUnitCardID.Value))
			{
				AboutToShowUnitDetails(rewardElements.RevealUnitCardID.Value);
			}
		}
		else if (!string.IsNullOrEmpty(rewardElements.RevealRuneCardID))
		{
			if (_rewards.Rewards.Exists(reward => reward.RuneStatCardDefinitionID == rewardElements.RevealRuneCardID))
			{
				AboutToShowRuneDetails(rewardElements.RevealRuneCardID);
			}
		}
		else if(!string.IsNullOrEmpty(rewardElements.RevealGearCardId))
		{
			if(_rewards.Rewards.Exists(reward => reward.GearStatCardDefinitionId == rewardElements.RevealGearCardId))
			{
				AboutToShowGearDetails(rewardElements.RevealGearCardId);
			}
		}
	}
	
	/// <summary>
	/// Runs when a card's reveal animation ends: it opens the details card if the gate still allows
	/// it, then counts the reveal and shows navigation after the last one.
	/// </summary>
	private void OnRewardRevealedAnimationComplete(NexusRewardRevealSmartElements rewardElements)
	{
		if (rewardElements.RevealUnitCardID != null)
		{
			if (_rewards.Rewards.Exists(reward => reward.UnitStatCardDefinitionID != null && reward.UnitStatCardDefinitionID.Value == rewardElements.RevealUnitCardID.Value))
			{
				// The first check in OnRewardRevealed did not record the ID, so this second check
				// passes for a first-time card; ShowUnitDetails then records it.
				if (AboutToShowUnitDetails(rewardElements.RevealUnitCardID.Value))
				{
					ShowUnitDetails(rewardElements.RevealUnitCardID.Value);
				}
			}
		}
		else if (!string.IsNullOrEmpty(rewardElements.RevealRuneCardID))
		{
			if (_rewards.Rewards.Exists(reward => reward.RuneStatCardDefinitionID == rewardElements.RevealRuneCardID))
			{
				if (AboutToShowRuneDetails(rewardElements.RevealRuneCardID))
				{
					ShowRuneDetails(rewardElements.RevealRuneCardID);
				}
			}
		}
		else if(!string.IsNullOrEmpty(rewardElements.RevealGearCardId))
		{
			if(_rewards.Rewards.Exists(reward => reward.GearStatCardDefinitionId == rewardElements.RevealGearCardId))
			{
				if(AboutToShowGearDetails(rewardElements.RevealGearCardId))
				{
					ShowGearDetails(rewardElements.RevealGearCardId);
				}
			}
		}
		_totalNumberOfRewardsRevealed++;
		if (_totalNumberOfRewardsRevealed == _rewardRevealElements.Count)
		{
			ShowNavigationButtons();
		}
	}
	
	/// <summary>
	/// With one row there is nothing to scroll. Otherwise the target centers the card: y −
	/// areaHeight/2 + cardHeight/2. For example, y = 600, area 400 and card 100 give 450.
	/// </summary>
	private void ScrollToReward(NexusRewardRevealSmartElements rewardElements)
	{
		if (_rewardRevealElements.Count <= REVEAL_REWARDS_PER_LINE)
		{
			return;
		}
		float scrollAmountInAreaHeight = rewardElements.NexusRevealObjectContainer.rect.y - Elements.UnitAndRuneRewardsScrollArea.rect.height / 2 + rewardElements.NexusRevealObjectContainer.rect.height / 2;
		Elements.UnitAndRuneRewardsScrollArea.scrollToVertical(scrollAmountInAreaHeight, TIME_TO_SCROLL_TO_REWARD);
	}
	
	/// <summary>
	/// True if any reward carries the chaser fanfare; this drives both the instruction text and the
	/// navigation button variant.
	/// </summary>
	private bool RewardsIncludeChaserUnit()
	{
		foreach (RewardReveal reveal in _rewards.Rewards)
		{
			if (reveal.RevealFanfare.Equals(RewardReveal.Fanfare.Chaser))
			{
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Picks the map's acquired or not-acquired localization key. If that key is empty, it logs a
	/// warning and falls back to the default instructions key; the caller localizes the result.
	/// </summary>
	private string GetChaserFlavorText()
	{
		NexusMapDO completedMap = (NexusMapDO)TransitionInfo[NEXUS_MAPDO_KEY];
		string key = null;
		bool chaserWasGiven = RewardsIncludeChaserUnit();
		if (!chaserWasGiven)
		{
			key = completedMap.ChaserNotAcquiredKey;
		}
		else
		{
			key = completedMap.ChaserAcquiredKey;
		}
		
		if (string.IsNullOrEmpty(key))
		{
			if (chaserWasGiven)
			{
				this.LogWarning("We acquired the chaser unit on map " + completedMap.Id + " but there is no flavor text defined!");
			}
			else
			{
				this.LogWarning("We did not acquire the chaser unit on map " + completedMap.Id + " but there is no flavor text defined!");
			}
			return NEXUS_REWARD_WINDOW_DEFAULT_INSTRUCTIONS_LOC_STRING;
		}
		
		return key;
	}
	
	
}
