/*
 * Drives the squad-formation screen: the player drags units between a roster tray and 3D markers
 * on a combat grid, and browses, equips and sells gear for one selected unit. Lifecycle overrides
 * load VFX, pools and UI resources, bind events on show and unbind them on hide. Every squad edit
 * sets _changeOccurred; the pending change is sent through Services.UpdateSquad when the screen is
 * occluded or hidden, or before it moves to another state. If that save fails, the backup taken in
 * UIC_OnReadyToShow is restored. Placing a unit queues row-bonus and faction-bonus messages.
 * UIC_Update plays these one at a time through coroutines that reset _currentUnitMessage when they
 * finish.
 */
using System;
using System.Collections; 
using System.Collections.Generic;
using Protos;
using UnityEngine;
/// <summary>
/// Gives its drag-panel base class the release, data-update and panel-toggle handlers through
/// fields set in UIC_LoadState. It overrides the base hooks for prefab requests, portrait data and
/// the unit details panel.
/// </summary>
public class EditFormationScreenView : BaseUnitDragPanelScreenView
{
	/// <summary>
	/// Chosen in MoveRosterToSquadUnitLoadedCallback: squad positions 0 and 1 get the front-row
	/// type and every other position gets the back-row type. Giants are queued with
	/// INITIATIVE_NONE, so they get no row message, only a faction message when one applies.
	/// </summary>
	public enum UnitMessageType
	{
		INITIATIVE_NONE,
		INITIATIVE_MESSAGE_FRONT_ROW_BONUS,
		INITIATIVE_MESSAGE_BACK_ROW_BONUS,
		FACTION_BONUS_MESSAGE
	}

	/// <summary>
	/// One entry of _unitMessageQueue. UnitVfxCallback is invoked once, when UpdateUnitMessageQueue
	/// makes the entry current; the coroutine it starts must null _currentUnitMessage, or the queue
	/// stalls.
	/// </summary>
	private class UnitMessage
	{
		public UnitMessageType MessageType;
		public List<string> Messages = new List<string>(2);
		public List<Texture2D> MessageImages = new List<Texture2D>(2);
		public UnitFaction Faction;
		public Action UnitVfxCallback;
	}
	
	/// <summary>
	/// Pairs a gear domain object with its pooled list element. The position of an item in
	/// _gearInList equals the SlotIndex given to its element, which is how OnGearClicked maps a
	/// click back to the item.
	/// </summary>
	private class GearItem
	{
		public GearDO gearDomain;
		public GearSlotSmartElements gearElements;
	}

	/// <summary>
	/// Fraction of the incremental faction label's height added as a vertical offset in
	/// PlayScrollingMessage; a 30-unit-high container is offset by 19.8.
	/// </summary>
	private const float INITIATIVE_INCREMENT_OFFSET_MULTIPLIER = 0.66f;
	/// <summary>
	/// TransitionInfo key; its value is cast to an int and used as the squad slot index to scroll
	/// to and highlight.
	/// </summary>
	public const string SQUAD_SLOT_UNLOCKED = "SQUAD_SLOT_UNLOCKED";

	/// <summary>
	/// Injected dependencies, left null until injection fills them; the gear, tome and prestige
	/// service calls go through these instances.
	/// </summary>
	[Inject] private MissionsHelper _missionsHelper = null;
	[Inject] private AssignGearService _assignGearService = null;
	[Inject] private SellGearService _sellGearService = null;
	[Inject] private EvoUpgradeUnitService _evoUpgradeUnitService = null;
	[Inject] private BuyPrestigeSlotService _buyPrestigeSlotService = null;

	// bonus VFX names
	private const string FRONT_ROW_BONUS_VFX_NAME = "vfx.fx_heal_pre";
	private const string BACK_ROW_BONUS_VFX_NAME = "vfx.fx_crit_pre";

	private const string PLUS_HEALTH_ICO_TEX_NAME = "tex.rowbonus_front_health";
	private const string CRIT_CHANCE_ICO_TEX_NAME = "tex.rowbonus_back_critchance";

	// localized strings
	private const string SQUAD_ROW_BONUS_LOC_STRING = "SQUAD_ROW_BONUS";
	private const string SQUAD_FACTION_BONUS_LOC_STRING = "SQUAD_FACTION_BONUS";
	private const string BATTLE_BUTTON_LOC_STRING = "BUTTON_MAINSCREEN_BATTLE";
	private const string QUEST_BUTTON_LOC_STRING = "NEXUS_BUTTON_LOC_STRING";

	// bonus amounts
	const float FRONT_ROW_BONUS_HEALTH_AMOUNT = 50;
	const float BACK_ROW_BONUS_CRIT_AMOUNT = 50;
	
	/// <summary>
	/// N0 formats with no decimal places, so a faction total of 15f shows as "+15%".
	/// </summary>
	private const string PERCENT_AMOUNT_FORMAT = "+{0:N0}%";

	/// <summary>
	/// Keyed by resource handle name. Instances are taken out by GetVFXFromPool and put back by
	/// CleanupVFX; a name with an empty list makes GetVFXFromPool return null.
	/// </summary>
	private Dictionary<string, List<GameObject>> _auraVfxPool = new Dictionary<string, List<GameObject>>();

	/// <summary>
	/// Set by EffectLoaded and released in CleanupResources. QueueInitiativeAndFactionMessages
	/// indexes it for the row VFX, so row messages need this collection to be loaded.
	/// </summary>
	ResourceCollection _vfxResCollection;
	
	/// <summary>
	/// Dirty flag for the squad layout. It is set by every move, swap, deploy and withdraw, and
	/// cleared when a save is sent, when a save fails, on fade-in and in GotoState.
	/// </summary>
	bool _changeOccurred = false;

	/// <summary>
	/// Row bonus icons taken from the loaded resources in EffectLoaded and cleared in
	/// CleanupResources.
	/// </summary>
	Texture2D _plusHealthIcon = null;
	Texture2D _critChanceIcon = null;

	/// <summary>
	/// For a row bonus, the message slides and fades in over 0.5s, holds until 2s after it starts,
	/// then fades out over 0.375s. Each faction cell takes 0.5s + 0.625s = 1.125s.
	/// </summary>
	private const float STATIONARY_MESSAGE_TRANSITION_TIME = 0.375f;
	private const float MOVING_MESSAGE_TRANSITION_TIME = 0.5f;
	private const float MESSAGE_DISPLAY_TIME = 2f;
	private const float FACTION_INCREMENTAL_MESSAGE_DISPLAY_TIME = 0.625f;

	// messages in the unit message queue are displayed one at a time	 
	List<UnitMessage> _unitMessageQueue = new List<UnitMessage>();
	
	CombatGridComponent _combatGrid;
	
	List<string> _updatedMissionIds = null;
	
	UnitMessage _currentUnitMessage = null; // the currently displayed unit message, if any

	ResourceCollection _smartObjects;
	
	/// <summary>
	/// Number of squad units ShowPlayerSquad expects. OnUnitResourceLoaded compares
	/// unitPrefabs.Count against it to decide when to unblock input.
	/// </summary>
	int _squadUnitCount = 0;
	
	/// <summary>
	/// Gear slot of _unit that is being filled. OnGearInventory and GearEquipSucceeded set it to
	/// -1, meaning no target slot; ShowGearDetails then hides the equip button and shows the
	/// no-hero hint.
	/// </summary>
	int _currentSlotIndex;
	/// <summary>
	/// Index in the filtered gear list of the first item on the visible page; kept a multiple of
	/// MAX_GEAR_PER_PAGE by the page buttons, and clamped by RefreshGearDisplay.
	/// </summary>
	int _currentGearListStartIndex;
	private const int MAX_GEAR_PER_PAGE = 40;

	private SmartObjectPool _gearObjectPool;
	/// <summary>
	/// Rebuilt on every page refresh by CreateGearItems, and emptied by ClearGearItems when its
	/// elements go back to _gearObjectPool.
	/// </summary>
	List<GearItem> _gearInList = new List<GearItem>();
	/// <summary>
	/// Highlighted gear item whose details are open; null whenever ClearGearDetails has run.
	/// </summary>
	GearItem _selectedGear;
	
	UnitDetailsSmartElements _unitDetails;
	/// <summary>
	/// Unit shown in the details panel, set by ShowUnitDetails and cleared on close. Equip checks,
	/// the tome and prestige actions, and OnCheckCanEquip all read it.
	/// </summary>
	UnitDO _unit;
	
	/// <summary>
	/// Set when the gear list changes while the store popup is visible, so OnStoreHidden refreshes
	/// once the popup closes.
	/// </summary>
	bool _gearListDirty;
	/// <summary>
	/// Gear grid yMin and yMax captured in UIC_OnReadyToShow; RestoreGearListSizeAndPosition puts
	/// the grid back to these bounds after the details panel shrank it.
	/// </summary>
	float _gearList_DetailsPanelTop;
	float _gearList_DetailsPanelHeight;
	
	/// <summary>
	/// Gathers the three readiness signals (unit pool, drag roster, gear pool) before
	/// UIC_LoadUIResources reports completion.
	/// </summary>
	private readonly Waiter _loadUIResourcesWaiter = new Waiter();
	#region Views/States methods

	/// <summary>
	/// Casts the base _elements to this screen's element set; every Elements access relies on the
	/// prefab set in UIC_Initialize providing this type.
	/// </summary>
	private EditFormationScreenElements Elements
	{
		get
		{
			return (EditFormationScreenElements) _elements;
		}
	}

	/// <summary>
	/// Takes the shared nav bar and routes its buttons through AsyncBlockAction wrappers. The
	/// gallery button uses a disabled busy overlay, because OnGallery unblocks input itself in its
	/// completion callbacks.
	/// </summary>
	private void PrepareNavBar()
	{
		_navBar = GlobalUi.Instance.Top.GetNavBar();
		_navBar.SetSquadScreenActive();
		_navBar.FortifyButtonClickedCallback = AsyncBlockAction(OnFortify);
		_navBar.ConsumeButtonClickedCallback = AsyncBlockAction(OnConsumeSelect);
		_navBar.RunesButtonClickedCallback = AsyncBlockAction(OnRunes);
		_navBar.GalleryButtonClickedCallback = AsyncBlockAction(OnGallery, BusyOverlay.BusyOverlayMode.disabled);
		_navBar.InteractionEnabled = true;
	}

	/// <summary>
	/// Sets the prefab and nav bar before calling the base class, so base initialization works with
	/// this screen's prefab.
	/// </summary>
	public override bool UIC_Initialize(UIC_Callback callback)
	{
		SetPrefab("EditFormationScreenV");
		PrepareNavBar();
		return base.UIC_Initialize(callback);
	}

	/// <summary>
	/// Returns pooled gear elements and detaches the unit-details slot handler before the base
	/// class destroys the view, then drops the nav bar reference.
	/// </summary>
	public override bool UIC_Destroy(UIC_Callback callback)
	{
		ClearGearItems();
		_navBar.ShowHeroScreenNavBar(false);
		_unitDetails.Shutdown();
		_unitDetails.OnSlotClicked -= OnSlotClicked;
		_selectedGear = null;

		if(_smartObjects != null)
		{
			_smartObjects.ReleaseAll();
			_smartObjects = null;
		}
		
		_navBar = null;

		return base.UIC_Destroy(callback);
	}
	
	/// <summary>
	/// Takes the roster grid from the world scene as the drop target, starts the VFX and icon load,
	/// and registers this screen's drag handlers with the base class.
	/// </summary>
	public override bool UIC_LoadState(UIC_Callback callback)
	{
		_combatGrid = WorldSceneSystem.Instance.RosterGrid;
		gridPositionComponent = _combatGrid;

		List<string> loadResources = new List<string>();
		// Each aura prefab name is requested five times. EffectLoaded pools every non-null
		// instance returned under a name, so several units can show the same aura at once.
		for (int i = 0; i < 5; ++i)
		{
			loadResources.Add(UnitVFXController.FACTION_AURA_PREFAB);
			loadResources.Add(UnitVFXController.BLACK_FACTION_AURA_PREFAB);
			loadResources.Add(UnitVFXController.BLUE_FACTION_AURA_PREFAB);
			loadResources.Add(UnitVFXController.RED_FACTION_AURA_PREFAB);
			loadResources.Add(UnitVFXController.GENERIC_AURA_PREFAB);
		}
		
		// load the bonus name effects
		for (int i = 0; i < 2; ++i)
		{
			loadResources.Add(FRONT_ROW_BONUS_VFX_NAME);
			loadResources.Add(BACK_ROW_BONUS_VFX_NAME);
		}

		loadResources.Add(PLUS_HEALTH_ICO_TEX_NAME);
		loadResources.Add(CRIT_CHANCE_ICO_TEX_NAME);
		
		// EffectLoaded fills the aura pool, _vfxResCollection and the icons when the resources
		// arrive.
		ResourceCache.Instance.GetResources(loadResources, EffectLoaded);

		// The base drag logic calls these when a dragged unit is dropped in the world or the
		// roster, when unit data changes, and when the roster panel is toggled.
		releaseUnitInWorldCallback = HandleReleaseUnitInWorld;
		releaseUnitInRosterCallback = HandleReleaseUnitInRoster;
		updateUnitDataCallback = HandleUnitDataUpdate;
		panelToggledCallback = HandlePanelToggled;

		return base.UIC_LoadState(callback);
	}

	/// <summary>
	/// Returns false at once if the base load fails. Otherwise it lays out and localizes the static
	/// elements, then builds the roster and the current squad. The caller's callback is not invoked
	/// here but by the waiter, after both pools and the drag roster report ready.
	/// </summary>
	public override bool UIC_LoadUIResources(UIC_Callback callback = null)
	{
		if (!base.UIC_LoadUIResources())
		{
			return false;
		}

		// OnFinished fires only after SmartObjectPoolReady, DragRosterReady and GearPoolReady have
		// each reported through Called; each of them is reached from an asynchronous pool or
		// roster callback.
		_loadUIResourcesWaiter.Wait(SmartObjectPoolReady)
				.Wait(DragRosterReady)
				.Wait(GearPoolReady)
				.OnFinished(()=>{callback(this, true);});
		
		// Pushes the root content below the global top bar by that bar's height.
		Root.padding.top = (int)GlobalUi.Instance.Top.AbsoluteHeight;
		
		// store roster elements
		rosterContainer = Elements.RosterSide;
		rosterTrayScrollView = Elements.EditFormationRosterGridView;
	
		Elements.SquadCollectionView.BindTo(_domain.Squads);
		Elements.SquadCollectionView.SquadButtonClicked += OnSquadButtonClicked;
		Elements.SquadCollectionView.SquadButtonLockedClicked += OnSquadButtonLockedClicked;

		// info button
		Elements.InfoButton.clickUpCallback = AsyncBlockInput(OnInfo);
		 
		// A drag must travel 95% of the roster width, for example 380 for a 400-wide roster.
		DRAG_THRESHOLD = rosterContainer.rect.width * 0.95f;

		//initialize the state of faction bonus elements		
		Elements.FactionBonusContainer.enabled = false;
		
		// initialize the state of row bonus elements
		Elements.RowBonusContainer.enabled = false;
		
		// initialize the state of the incremental faction bonus
		Elements.FactionIncrementalBonusContainer.enabled = false;
		
		// show the instructions message at the start
		Elements.InstructionsContainer.enabled = true;
		FadeInInstructionsBox();
		
		//initialize button labels
		Elements.EditFormationQuestButton.label.text = _localizationManager.Localize(QUEST_BUTTON_LOC_STRING);
		Elements.EditFormationBattleButton.label.text = _localizationManager.Localize(BATTLE_BUTTON_LOC_STRING);
		
		// initialize the state of the faction and row bonus desc labels
		Elements.FactionBonusDescLabel.label.text = _localizationManager.Localize(SQUAD_FACTION_BONUS_LOC_STRING);
		Elements.RowBonusDescLabel.label.text = _localizationManager.Localize(SQUAD_ROW_BONUS_LOC_STRING);

		Elements.EditFormation_SellButton.label.text = _localizationManager.Localize("GEAR_SELL_BUTTON_TEXT");
		Elements.EditFormation_EquipButton.label.text = _localizationManager.Localize("GEAR_EQUIP_BUTTON_TEXT");
		
		Elements.EditFormation_UnitDetailsCloseButton.clickUpCallback = OnCloseUnitDetails;
		Elements.EditFormation_UnitDetailsCloseButton.enabled = false;
		Elements.EditFormation_UnitDetailsContainer.enabled = false;
		
		// Both pools report asynchronously; their callbacks store the pool and signal the waiter.
		SmartObjectPool.GetOrCreateSmartObjectPool("UnitSmart", SmartObjectPoolInitialized);
		SmartObjectPool.GetOrCreateSmartObjectPool("GearSlotSmart", GearPoolInitialized);
		
		InitializeDragRoster();
		
		List<string> resourcesToLoad = new List<string> { "ui.UnitDetailsSmart"};
		
		// The success callback stores the collection it receives and builds the unit details panel
		// from the first handle; a load failure is only logged.
		_smartObjects = ResourceCache.Instance.GetResources(resourcesToLoad, delegate(ResourceCollection resCollection, List<object> payload)
		{ 
			_smartObjects = resCollection;
			SmartObjectPrefabsObtained(_smartObjects.GetFirst("ui.UnitDetailsSmart").Get());
			
		}, null, delegate(ResourceError resError, List<object> payload){
			
			this.LogError("Could not load smart objects for " + GetType().Name + "!");
		});

		// Fills the roster and sets the grid plugs from the current squad before the screen is
		// shown.
		GetRosterSucceeded();

		
		// A screen that unlocked a squad slot passes the slot index under SQUAD_SLOT_UNLOCKED so
		// it is scrolled to and highlighted.
		if (TransitionInfo != null && TransitionInfo.ContainsKey(SQUAD_SLOT_UNLOCKED))
		{
			HighlightUnlockedSquadSlot((int)TransitionInfo[SQUAD_SLOT_UNLOCKED]);
		}

		return true;

	}

	/// <summary>
	/// Rebuilds the roster from the current squad, then updates the grid plug visibility from the
	/// new deployed count.
	/// </summary>
	private void GetRosterSucceeded()
	{
		SetRoster();
		HandleUnitDataUpdate();
	}

	/// <summary>
	/// Subscribes to squad, mission and gear events and wires the remaining buttons. UIC_Hide
	/// removes these subscriptions.
	/// </summary>
	public override void UIC_OnReadyToShow()
	{
		base.UIC_OnReadyToShow();
		_domain.Squads.SelectedSquadChanged += UpdateCurrentlyDisplayedSquad;
		_domain.Squads.NumberOfSlotsChanged += HandleNumberOfSlotsChanged;
		_domain.MissionStatus.MissionStatusUpdatedEvent += HandleMissionsUpdated;

		//initialize button callbacks
		Elements.EditFormationQuestButton.clickUpCallback = AsyncBlockInput(OnQuest, BusyOverlay.BusyOverlayMode.rotatingTips);
		Elements.EditFormationBattleButton.clickUpCallback = AsyncBlockInput(OnBattle);

		Elements.EditFormation_GearNextPageButton.clickUpCallback = OnShowNextGearPage;
		Elements.EditFormation_GearPrevPageButton.clickUpCallback = OnShowPrevGearPage;
		Elements.EditFormation_SellButton.clickUpCallback = OnSellGear;
		Elements.EditFormation_EquipButton.clickUpCallback = OnEquipGear;
		Elements.EditFormation_GearInventoryButton.clickUpCallback = OnGearInventory;
		Elements.EditFormation_GearInventorySortButton.clickUpCallback = OnReverseSort;
		Elements.EditFormation_GearStoreButton.clickUpCallback = AsyncBlockInput(OnGearStore);
		Elements.EditFormation_GearHeroButton.clickUpCallback = OnHeroInventory;
		Elements.EditFormation_GearDetailsClose.clickUpCallback = OnCloseUnitDetails;

		Elements.EditFormation_UnitCategoryFilter.HidingCategoryList = HandleHidingCategoryList;
		Elements.EditFormation_UnitCategoryFilter.DisplayingCategoryList = HandleDisplayingCategoryList;

		//initialize static gear text
		Elements.EditFormation_GearInfoText.label.text = _localizationManager.Localize("GEAR_INVENTORY_FOOTER_TEXT");
		Elements.EditFormation_NoGearText.label.text = _localizationManager.Localize("gear_empty_inventory_message");
		Elements.EditFormation_NoHeroText.label.text = _localizationManager.Localize("GEAR_SELECT_HERO_HELP");

		// initialize filter elements
		_domain.GearList.OnChange += OnGearListChanged;
		// The domain filter asks this screen whether each gear item can be equipped on _unit in
		// the current slot.
		_domain.GearList.FilterSorter.OnCheckCanEquip += OnCheckCanEquip;
		Elements.EditFormation_GearCategoryFilter.OnCategoryChanged += OnGearCategoryChanged;
		Elements.EditFormation_GearCategoryFilter.OnShowingList += OnGearCategoryShown;
		Elements.EditFormation_GearCategoryFilter.OnHidingList += OnGearCategoryHidden;
		// Each showing of the screen starts the gear filter at the all-gear category.
		Elements.EditFormation_GearCategoryFilter.CurrentCategory = GearCategories.ALL_GEAR;
		Elements.EditFormation_GearCategoryFilter.UpdateCategoryButtonLayout();

		// Captures the grid's default vertical bounds before any details panel changes them.
		Rect pos = Elements.EditFormation_GearGridView.positionAndSize;
		_gearList_DetailsPanelTop = pos.yMin;
		_gearList_DetailsPanelHeight = pos.yMax;
		
		// save this in case we don't pick all of the units we want to save
		_domain.Squads.BackupSquads();
	}
	
	/// <summary>
	/// Starts the UI music, removes the loading screen, sets up the nav bar badges, loads the
	/// current squad's 3D units, and opens with the roster panel instead of the gear panel.
	/// </summary>
	public override bool UIC_Show(UIC_Callback callback)
	{
		if (!base.UIC_Show(null))
		{
			return false;
		}
		
		// play edit formation theme
		AudioPoolSystem.Instance.StartUIMusic();

		_navBar.LocalizeStrings();

		UIC.DestroyView<LoadingScreenView>();
		
		_navBar.ShowHeroScreenNavBar(true);

		_navBar.ShowRuneBadge(_domain.Runes.GetNumberOfRunesToShowOnBadgeString());
		_navBar.ShowGalleryBadge(_domain.UnitDefinitions.GetNumberOfNewUnitsToShowOnBadgeString());

		_navBar.ShowHeroScreenNavBar(true);

		// Loads the squad's unit prefabs; OnUnitResourceLoaded unblocks input when the last one
		// arrives.
		ShowPlayerSquad(_domain.Squads.CurrentSquad);

		ShowGearPanel(false);

		ShowRosterPanel(true);

		Profile.EndProfile(this.GetType().Name);

		if (callback != null)
		{
			callback(this, true);
		}

		// Tooltips are filtered by this screen's own rule in IsTooltipShouldBeShown.
		Root.IsTooltipShouldBeShown = IsTooltipShouldBeShown;
		
		Elements.SquadCollectionView.ScrollToSlot(_domain.Squads.CurrentSquadIndex);

		return true;
	}

	/// <summary>
	/// Refreshes the grid layout once visible, and clears any change flag raised while the squad
	/// was being restored, so showing the screen by itself never triggers a save.
	/// </summary>
	public override void UIC_OnFadeInComplete() {
		Elements.Grid.UpdateLayout(true);
		Injector.Instance.Get<IPlatformSupportPlugin>().PrepareVerticalScrollbarCommonStyle(this);
		_changeOccurred = false;
	}

	/// <summary>
	/// Restores the roster and category list state saved at occlusion. The nav bar is restored only
	/// when this view is the top-most view.
	/// </summary>
	public override void UIC_OnRevealed()
	{
		base.UIC_OnRevealed();

		if (this == UIController.Instance.TopMostView(ViewType.Any)) {
			_navBar.ShowHeroScreenNavBar(true);
			_navBar.ShowGalleryBadge(_domain.UnitDefinitions.GetNumberOfNewUnitsToShowOnBadgeString());
		}
		
		Elements.RosterScrollView.setEnabled(showingUnitListBeforePopup);
		Elements.UnitCategoryFilter.ToggleCategoryListDisplay(!showingUnitListBeforePopup);
		Elements.TitleLabel.enabled = true;

		// Occlusion removed every unit from its marker, so the squad is rebuilt on the next frame.
		_coroutineCreator.DelayActionOneFrame(UpdateCurrentlyDisplayedSquad);

	}

	/// <summary>
	/// Hides the title and the roster UI, removes all units from the markers, and saves the squad
	/// if it changed while the screen was up.
	/// </summary>
	public override void UIC_OnOccluded(IView occludedBy)
	{
		// make the squad title disappear (if we're blocking it, or -- if it's a popup --
		// then we were already hiding the label so there's nothing to do anyway, but that's fine)
		Elements.TitleLabel.enabled = false;

		base.UIC_OnOccluded(occludedBy);
		
		// our preferences for showing or not showing the roster should not change when other
		//  popups are shown: Save this for later.
		showingUnitListBeforePopup = Elements.RosterScrollView.enabled;

		// hide the roster UI while the screen is hidden
		Elements.UnitCategoryFilter.ToggleCategoryListDisplay(false);
		Elements.RosterScrollView.setEnabled(false);

		// clear squad locations while the screen is hidden
		ClearAllUnitsFromMarkers();
		
		// The flag is cleared before the call; a failed save restores the backup through
		// SaveSquadFailed.
		if (_changeOccurred)
		{
			_changeOccurred = false;
			Services.UpdateSquad(new ServiceActions { Failed = SaveSquadFailed, CustomBlocking = true, ResubmitOnTimeout = true, ClearServiceCacheOnTimeout = true }, GetUpdateSquadRequest());
		}
	}

	/// <summary>
	/// Does nothing when a lifecycle reset is under way. Otherwise it detaches every handler added
	/// in UIC_OnReadyToShow and UIC_LoadUIResources, stops the messages, releases the VFX, resets
	/// the overlay and buttons, and saves a pending change.
	/// </summary>
	public override bool UIC_Hide(UIC_Callback callback)
	{
		if (_lifecycleController.ResetInProgress)
		{
			return true;
		}
		_domain.Squads.SelectedSquadChanged -= UpdateCurrentlyDisplayedSquad;
		_domain.Squads.NumberOfSlotsChanged -= HandleNumberOfSlotsChanged;

		StopAndClearExistingMessages();

		// Units carried to the next screen (the runes path) keep the current squad, even when it
		// is empty.
		if (_domain.Squads.CurrentSquad.IsEmpty && !shouldPassUnitsToNextScreen)
		{
			// if they leave this screen without having selected a squad, default to the main squad
			_domain.Squads.SelectMainSquad();
		}

		// Mission IDs collected by HandleMissionsUpdated while this screen was up are turned into
		// achievement unlocks only on leaving.
		if (_updatedMissionIds != null && _updatedMissionIds.Count > 0) 
		{
			_missionsHelper.UnlockAchievementsForMissionIds(_updatedMissionIds);	
		}

		_domain.MissionStatus.MissionStatusUpdatedEvent -= HandleMissionsUpdated;

		Elements.SquadCollectionView.ClearBoundItem();
		Elements.SquadCollectionView.SquadButtonClicked -= OnSquadButtonClicked;
		Elements.SquadCollectionView.SquadButtonLockedClicked -= OnSquadButtonLockedClicked;

		_domain.GearList.OnChange -= OnGearListChanged;
		_domain.GearList.FilterSorter.OnCheckCanEquip -= OnCheckCanEquip;
		Elements.EditFormation_GearCategoryFilter.OnCategoryChanged -= OnGearCategoryChanged;
		Elements.EditFormation_GearCategoryFilter.OnShowingList -= OnGearCategoryShown;
		Elements.EditFormation_GearCategoryFilter.OnHidingList -= OnGearCategoryHidden;

		RestoreGearListSizeAndPosition();
		
		_updatedMissionIds = null;

		iTweeniGUI.Stop(Camera.main.gameObject);

		CleanupResources();

		_navBar.EnableHeroScreenNavBar(true);
		EnableQuestAndBattleButtons(true);
		Elements.EditFormationScreen_DarkenOverlay.enabled = false;

		// Same deferred save as in UIC_OnOccluded; if occlusion already sent it, the flag is false
		// here.
		if (_changeOccurred)
		{
			_changeOccurred = false;
			Services.UpdateSquad(new ServiceActions { Failed = SaveSquadFailed, CustomBlocking = true, ResubmitOnTimeout = true, ClearServiceCacheOnTimeout = true }, GetUpdateSquadRequest());
		}

		return base.UIC_Hide(callback);
	}
	
	/// <summary>
	/// Rolls the squads back to the copy made in UIC_OnReadyToShow, and drops all drag and world
	/// lookups. It then clears each loaded unit's press handler and releases the unit before
	/// emptying unitPrefabs.
	/// </summary>
	private void SaveSquadFailed(string err) {
		this.LogError("Saving Squad Failed: " + err);
		// handle failure by restoring backup we made
		_changeOccurred = false;
		_domain.Squads.RestoreSquads();
		_dragUnits.Clear();
		_uuidWorldLookup.Clear();
		
		if (unitPrefabs != null) {
			foreach (ResourceHandle unit in unitPrefabs.Values) {
				GameObject unitGO = (GameObject)unit.Get();
				unitGO.GetComponent<UnitActionsController>().interactionHandler.UnitPressed = null;
				unit.Release();
			} 
			unitPrefabs.Clear();
		}
	}


	/// <summary>
	/// Releases the VFX collection and empties the aura pool and icons. Later row or faction VFX
	/// requests find no pooled instances until EffectLoaded runs again.
	/// </summary>
	private void CleanupResources()
	{
		if (_vfxResCollection != null)
		{
			_vfxResCollection.ReleaseAll();
			_vfxResCollection = null;
		}

		// release the pool of aura vfx
		if (_auraVfxPool != null)
		{
			_auraVfxPool.Clear();
		}

		_plusHealthIcon = _critChanceIcon = null;
	}


	/// <summary>
	/// While the unit category list is closed, the roster and the gear inventory and sort buttons
	/// respond again.
	/// </summary>
	private void HandleHidingCategoryList()
	{
		Elements.RosterScrollView.enabled = true;
		
		Elements.EditFormation_GearInventoryButton.enabled = true;
		Elements.EditFormation_GearInventorySortButton.enabled = true;
	}

	/// <summary>
	/// While the unit category list is open, the roster and those two buttons are disabled.
	/// </summary>
	private void HandleDisplayingCategoryList()
	{
		Elements.RosterScrollView.enabled = false;
		
		Elements.EditFormation_GearInventoryButton.enabled = false;
		Elements.EditFormation_GearInventorySortButton.enabled = false;
	}
	

	/// <summary>
	/// Each frame, turns every loaded unit's base toward the Z axis and advances the message queue
	/// before the base update.
	/// </summary>
	public override void UIC_Update()
	{
		foreach (ResourceHandle unit in unitPrefabs.Values)
		{
			GameObject unitPrefab = (GameObject)unit.Get();
			UnitActionsController uac = unitPrefab.GetComponentInChildren<UnitActionsController>();
			if ( uac != null ) {
				uac.unitCharacterBase.OrientBaseToZAxis();
			}
		}

		// update the unit message queue
		UpdateUnitMessageQueue();

		base.UIC_Update();
	}

	#endregion
		
	/// <summary>
	/// Signals the load waiter that the base drag roster is ready.
	/// </summary>
	protected override void DragRosterReady()
	{
		_loadUIResourcesWaiter.Called(DragRosterReady);
	}

	/// <summary>
	/// Reuses an already loaded prefab, otherwise loads it through the base class. In both paths
	/// SetCleanupCallbacks connects the unit's VFX controller to the aura pool before the caller
	/// gets the object.
	/// </summary>
	protected override void RequestNewUnitPrefab(UnitDO unitDO, UnitLoadedCallback completedCallback = null)
	{
		string unitUUID = unitDO.UUID;
		
		// if its prefab is already loaded, don't load it again
		if (unitPrefabs.ContainsKey(unitUUID))
		{
			ResourceHandle handle = unitPrefabs[unitUUID];
			SetCleanupCallbacks((GameObject)handle.Get());
			completedCallback((GameObject)handle.Get(), handle);
		}
		else
		{
			UnitLoadedCallback callOnCompletion = completedCallback;
			base.RequestNewUnitPrefab(unitDO, delegate(GameObject unit, ResourceHandle handle){
				SetCleanupCallbacks(unit);
				try {
					UnitDefinitionDO unitDef = _domain.Roster.GetUnitByUuid(unitUUID).UnitDef;
					// Giant units are doubled in scale once, when first loaded; a reused handle
					// keeps the scale it already has.
					if (unitDef.Giant) {
						unit.transform.localScale *= 2f;
					}
				} catch (Exception e) {
					this.LogError("Error fetching unit DO to check if giant-sized scaling is needed. " + e);
				}
				if (callOnCompletion != null) {
					callOnCompletion(unit, handle);
				}
			});

		}	
		
	}

	/// <summary>
	/// Logs and returns on a null squad. A squad with no units unblocks input at once; otherwise
	/// one prefab request is issued per occupied cell, plus one for the giant.
	/// </summary>
	private void ShowPlayerSquad(SquadDO squad)
	{
		if (squad == null )
		{
			this.LogError(  this.GetType().Name + ".cs : ShowPlayerSquad() : Parameter ( squad ) is null!." );
			return;
		}

		_squadUnitCount = squad.NumberOfUnitsInSquad;
		if (_squadUnitCount == 0) {
			UnblockInput();
			return;
		}
		
		for (int i = 0; i < squad.Cells.Count; ++i)
		{
			// Empty cells carry no UUID; units without a definition or prefab name are skipped as
			// well.
			if (String.IsNullOrEmpty(squad.Cells[i].UUID))
			{
				continue;
			}

			SquadCellDO squadCell = squad.Cells[i];
			
			string unitUUID = squadCell.UUID;
			
			UnitDO playerUnitDO = _domain.Roster.GetUnitByUuid(unitUUID);

			if (playerUnitDO == null)
			{
				this.LogError("Script::" + this.GetType().Name + ".cs - ShowPlayerSquad() - Player Roster data contains a null unit using the ID: " + unitUUID);
				continue;
			}
			if (playerUnitDO.UnitDef == null || String.IsNullOrEmpty(playerUnitDO.UnitDef.UnitPrefab))
			{
				continue;
			}
			// squadCell is captured per iteration, so each callback places its unit at its own
			// cell's marker.
			RequestNewUnitPrefab(playerUnitDO, delegate(GameObject unitPrefab, ResourceHandle handle){OnUnitResourceLoaded(squad, unitPrefab, handle, _combatGrid.GetPlayerPos(squadCell.x, squadCell.y));});
		}
		
		// The giant has no cell and goes to the grid's dedicated giant marker.
		if (!string.IsNullOrEmpty(squad.GiantUnitId))
		{
			UnitDO playerUnitDO = _domain.Roster.GetUnitByUuid(squad.GiantUnitId);
			if (playerUnitDO.UnitDef != null && !String.IsNullOrEmpty(playerUnitDO.UnitDef.UnitPrefab))
			{
				RequestNewUnitPrefab(playerUnitDO, delegate(GameObject unitPrefab, ResourceHandle handle){OnUnitResourceLoaded(squad, unitPrefab, handle, _combatGrid.PlayerGiantPosition.gameObject, true);});
			}
		}
	}

	/// <summary>
	/// Parents a loaded unit under its marker and aligns it to the marker's position and rotation.
	/// A load that finishes after the player switched squads is released and dropped.
	/// </summary>
	private void OnUnitResourceLoaded(SquadDO squad, GameObject unitPrefab, ResourceHandle handle, GameObject marker, bool isGiant=false)
	{
		// if we're loading prerendered unit GOs, check to see that the current squad dictionary matches the passed-in one
		// Right now we load the same unit for both the roster and the squad, so we do this so that they don't get confused
		if (_domain.Squads.CurrentSquad != squad)
		{
			handle.Release();
			return;
		}

		// Parenting happens before the position and rotation copy, so the unit moves with its
		// marker afterwards.
		unitPrefab.transform.parent = marker.transform;
		unitPrefab.transform.position =  marker.transform.position;
		unitPrefab.transform.rotation = marker.transform.rotation;

		if (isGiant) {
			UnitActionsController uac = unitPrefab.GetComponent<UnitActionsController>();
			_coroutineCreator.StartCoroutine(UpdateGiantUnitOffset(unitPrefab, uac));
		}

		// For example, with _squadUnitCount 4, input stays blocked until the fourth prefab is in
		// unitPrefabs.
		bool loadedAllSquadMembers = unitPrefabs.Count == _squadUnitCount;
		if ( loadedAllSquadMembers ) {
			UnblockInput();
		}
	}

	/// <summary>
	/// Sorts the loaded resources: aura instances are deactivated and added to the pool list for
	/// their resource name, and the two icon textures are stored.
	/// </summary>
	private void EffectLoaded(ResourceCollection rc, List<object> payload)
	{
		_vfxResCollection = rc;
		string[] loadAuraVFXPrefabNames = new string[5] { UnitVFXController.FACTION_AURA_PREFAB, UnitVFXController.BLACK_FACTION_AURA_PREFAB, UnitVFXController.GENERIC_AURA_PREFAB, UnitVFXController.BLUE_FACTION_AURA_PREFAB, UnitVFXController.RED_FACTION_AURA_PREFAB };
		foreach (string prefabName in loadAuraVFXPrefabNames)
		{
			List<ResourceHandle> auraVFXHandles = rc.Get(prefabName);

			foreach (ResourceHandle vfxResHandle in auraVFXHandles)
			{
				GameObject auraVFX = (GameObject)vfxResHandle.Get(); 

				if (auraVFX == null)
				{
					continue;
				}
				
				auraVFX.SetActive(false);

				List<GameObject> auraVFXList;
				// The first instance of a name creates its list; later instances are appended to
				// it.
				if (_auraVfxPool.TryGetValue(vfxResHandle.Name, out auraVFXList))
				{
					// we found a list in the pool for this aura type, so add it.
					auraVFXList.Add(auraVFX);
				}
				else
				{
					// this is the first item we've added to this pool, so we need to instantiate the list
					_auraVfxPool.Add(vfxResHandle.Name, new List<GameObject> { auraVFX });
				}
			}
		}

		// Reads the first handle of each icon name; without these, row bonus messages show no
		// image.
		_plusHealthIcon = rc.Get(PLUS_HEALTH_ICO_TEX_NAME)[0].Get() as Texture2D;
		_critChanceIcon = rc.Get(CRIT_CHANCE_ICO_TEX_NAME)[0].Get() as Texture2D;
	}
	
	/// <summary>
	/// Points the unit's VFX controller at the aura pool for both taking and returning effect
	/// objects.
	/// </summary>
	private void SetCleanupCallbacks(GameObject unitGO)
	{
		UnitActionsController cont = unitGO.GetComponent<UnitActionsController>();
		cont.vfxController.SetObjectAllocationMethod(GetVFXFromPool);
		cont.vfxController.SetCleanupCallback(CleanupVFX);
	}

	/// <summary>
	/// Called each frame from UIC_Update. It makes the head of the queue current only when nothing
	/// is playing, fading the instructions out first if they are visible. With an empty queue and
	/// no message playing, it fades the instructions back in once they are disabled.
	/// </summary>
	public void UpdateUnitMessageQueue()
	{
		// check if we have any messages to display
		if (_unitMessageQueue.Count > 0)
		{
			// we have a message or bonus animation to display!
			// if we don't already have a current message, set the next one in the queue as the current one
			if (_currentUnitMessage == null)
			{
				// fade out the instructions if they're there
				if (Elements.InstructionsContainer.opacity > 0)
				{
					Elements.StartCoroutine(FadeOutInstructionsBox());
				}

				_currentUnitMessage = _unitMessageQueue[0];
				// The entry is taken out of the queue before its callback runs, so a callback that
				// clears the queue cannot play it again.
				_unitMessageQueue.Remove(_currentUnitMessage);

				// The callback starts the coroutine that later sets _currentUnitMessage back to
				// null, which frees the queue.
				_currentUnitMessage.UnitVfxCallback.Invoke();		
			}
		}
		else if (_currentUnitMessage == null && !Elements.InstructionsContainer.enabled)
		{
			// no more messages to display or play, so show the instructions text if 
			// we're not displaying the roster right now
			FadeInInstructionsBox();
		}
		
	}

	/// <summary>
	/// Scrolls the squad strip to the slot and places the highlight on that slot's button.
	/// </summary>
	private void HighlightUnlockedSquadSlot(int slotIndex)
	{
		Elements.SquadCollectionView.ScrollToSlot(slotIndex);
		Elements.SquadCollectionHighlightView.HighlightSquadSlot(Elements.SquadCollectionView.GetSquadSlotButtonAtIndex(slotIndex), slotIndex);
	}
	

	/// <summary>
	/// Stops messages for the old squad before switching; the SelectedSquadChanged subscription
	/// then rebuilds the display.
	/// </summary>
	private void OnSquadButtonClicked(int clickedIndex)
	{
		StopAndClearExistingMessages();
		_domain.Squads.SetCurrentSelectedSquad(clickedIndex);
	}

	/// <summary>
	/// Opens the slot purchase popup, except while the first-time flow owns input.
	/// </summary>
	private void OnSquadButtonLockedClicked()
	{
		if (FTUEManager.Instance.IsFtueOverridingInput())
		{
			return;
		}
		
		UIC.ShowView<BuySquadSlotPopupView>(null, true);
	}

	/// <summary>
	/// Adds the unit details element to its container. The slot click handler is attached only once
	/// initialization of that element calls back.
	/// </summary>
	private void SmartObjectPrefabsObtained(UnityEngine.Object unitDetailsPrefab)
	{
		_unitDetails = SmartObjectUtil.PushListItemWithAllocatedElement<UnitDetailsSmartElements>(
				Elements.EditFormation_UnitDetailsContainer, 
				(GameObject)unitDetailsPrefab, 
				iGUI.iGUIPushElementMode.alignByOrderInClipSpace);
		
		_unitDetails.Initialize(delegate {
			
			_unitDetails.OnSlotClicked += OnSlotClicked;
		});
		
		// The 4:3 ratio is 1.333 and 5:4 is 1.25, both at or below 1.34, so they get the shifted
		// position; 16:9 at 1.78 keeps the prefab layout.
		float aspectRatio = ((float)Screen.width / Screen.height);
		
		// There's something about 4:3 and 5:4 aspect ratios that results in the slots being too large. Adjust them slightly here.
		if (aspectRatio <= 1.34f)
		{
			Elements.EditFormation_UnitDetailsContainer.setPosition(new Vector2(0.1f, Elements.EditFormation_UnitDetailsContainer.positionAndSize.y));
		}
		Root.refreshRect();
	}
	
	/// <summary>
	/// The tome slot and a locked prestige slot open their own flows. Any other slot becomes the
	/// target and opens the gear panel.
	/// </summary>
	private void OnSlotClicked(int slotIndex)
	{
		if (slotIndex == UnitDetailsSmartElements.TOME_GEAR_SLOT)
		{
			OnTomeClicked();
			return;
		}
		else if (_unitDetails.IsPrestigeGearSlot(slotIndex) && _unitDetails.PrestigeSlotState == GearSlotSmartElements.State.PRESTIGE_STATE_LOCKED)
		{
			OnPrestigeSlotClicked();
			return;
		}
		
		// Prestige slots accept only Legendary or Mythic gear (see OnCheckCanEquip), so the
		// filtered list must be rebuilt whenever the target moves into or out of a prestige slot.
		bool shouldRefreshGear = _unitDetails.IsPrestigeGearSlot(slotIndex) || _unitDetails.IsPrestigeGearSlot(_currentSlotIndex); 
		
		_currentSlotIndex = slotIndex;
		ShowRosterPanel(false);
		ShowGearPanel(true);
		if (shouldRefreshGear)
		{
			_domain.GearList.FilterSorter.RebuildFilteredGear();
			Elements.EditFormation_GearCategoryFilter.UpdateCategoryButtonLayout();
			// Just in case the user went from a normal slot to the prestige slot or vice-versa
			RefreshGearDisplay(_currentGearListStartIndex, true);
		}
	}

	/// <summary>
	/// The tome slot acts by state: locked shows a notice, unlocked offers to use a tome, and
	/// ascended makes the tome slot the gear target.
	/// </summary>
	private void OnTomeClicked()
	{
		switch (_unitDetails.TomeSlotState)
		{
		case TomeSlotSmartElements.State.TOME_STATE_LOCKED:
			_messageManager.ShowMessage(string.Empty, _localizationManager.Localize("EVO_TOME_SLOT_LOCKED_MESSAGE"), null, string.Empty);
			break;
		case TomeSlotSmartElements.State.TOME_STATE_UNLOCKED:
			// A wallet without the ascension currency key is treated like a zero balance, so no
			// confirmation is offered.
			if (!_domain.Player.Wallet.ContainsKey(PlayerDO.ASCENSION_ITEM_CURRENCY_TYPE) || _domain.Player.Wallet[PlayerDO.ASCENSION_ITEM_CURRENCY_TYPE] == 0)
			{
				_messageManager.ShowMessage(string.Empty, _localizationManager.Localize("EVO_TOME_REQUIRED_MESSAGE"), null, string.Empty);
			}
			else
			{
				_messageManager.ShowAscensionMessage(_localizationManager.Localize("EVO_TOME_USE_CONFIRM"),
					_localizationManager.LocalizeAndFormat("EVO_TOME_COUNT", _domain.Player.Wallet[PlayerDO.ASCENSION_ITEM_CURRENCY_TYPE]),
					_localizationManager.Localize("EVO_TOME_EXPLAIN_DESC"),
					() => { SendUseTome(_unit.UUID); });
			}
			break;
		case TomeSlotSmartElements.State.TOME_STATE_ASCENDED:
			_currentSlotIndex = UnitDetailsSmartElements.TOME_GEAR_SLOT;
			ShowRosterPanel(false);
			ShowGearPanel(true);
			break;
		}
	}

	/// <summary>
	/// The gem cost is looked up by unit rarity minus one, so rarity 1 reads index 0. Rarity must
	/// be at least 1 and within the cost list. Confirming sends the purchase for _unit.
	/// </summary>
	private void OnPrestigeSlotClicked()
	{
		string purchaseSlotString = _domain.PrestigeGearSlotGemCost[_unit.UnitDef.Rarity - 1].ToString();

		_messageManager.ShowConfirmGemSpendMessage(purchaseSlotString, 
		                                           ()=>{SendPurchasePrestigeSlot(_unit.UUID);},
		                                           null, null,
                                    _localizationManager.Localize("GEAR_PRESTIGE_MESSAGE"), _localizationManager.Localize("GEAR_PRESTIGE_UNLOCK"));
	}
	
	
	/// <summary>
	/// Stores the unit element pool and signals the waiter.
	/// </summary>
	private void SmartObjectPoolInitialized(SmartObjectPool pool)
	{
		_smartObjectPool = pool;
		SmartObjectPoolReady();
	}

	private void SmartObjectPoolReady()
	{
		_loadUIResourcesWaiter.Called(SmartObjectPoolReady);
	}
	
	/// <summary>
	/// Stores the gear element pool, which CreateGearItems and ClearGearItems depend on, and
	/// signals the waiter.
	/// </summary>
	private void GearPoolInitialized(SmartObjectPool pool)
	{
		_gearObjectPool = pool;
		GearPoolReady();
	}
	
	private void GearPoolReady()
	{
		_loadUIResourcesWaiter.Called(GearPoolReady);
	}
	
	#region service methods
	
	/// <summary>
	/// The request carries every squad from the domain, not only the one being edited.
	/// </summary>
	private UpdateSquadRequest GetUpdateSquadRequest()
	{
		UpdateSquadRequest request = new UpdateSquadRequest();
		request.Squad.AddRange(_domain.Squads.GetSquadProtos());
		return request;
	}

	#endregion

	/// <summary>
	/// Closes any open details, then saves if needed and goes to the main screen; ignored while the
	/// first-time flow overrides input.
	/// </summary>
	private void OnHome()
	{
		if (FTUEManager.Instance.IsFtueOverridingInput())
		{
			return;
		}

		OnCloseUnitDetails(null);
		SaveAndGotoState<MainScreenState>();
		
	}

	/// <summary>
	/// During the first-time flow, at FTUE state 0 and not suspended, this goes straight to the
	/// battle map. Otherwise it goes to the main screen with a request to open the PVE hub popup.
	/// </summary>
	private void OnQuest(iGUI.iGUIElement element = null)
	{
		AudioPoolSystem.Instance.PlayUIButtonClick();
		
		OnCloseUnitDetails();
		
		if (!_ftueManager.Suspended && _ftueManager.FtueState == 0)
		{
			// Special case here for the first time they go from this screen to quests.
			SaveAndGotoState<BattleMapScreenState>();
		}
		else
		{
			Hashtable data = new Hashtable();
			data.Add(MainScreenView.INIT_MAIN_SCREEN_POPUP_KEY, MainScreenView.SHOW_PVE_HUB_KEY);
			SaveAndGotoState<MainScreenState>(data);
		}
		
	}
	
	/// <summary>
	/// Opens the PVP hub popup over the screen without leaving it, so no save happens here.
	/// </summary>
	private void OnBattle(iGUI.iGUIElement element)
	{
		AudioPoolSystem.Instance.PlayUIButtonClick();
		
		OnCloseUnitDetails();

		UIC.ShowView<PVPHubPopupView>(busyOverlayMode:BusyOverlay.BusyOverlayMode.darkenedScreen);
	}

	private void OnConsumeSelect()
	{
		AudioPoolSystem.Instance.PlayUIBigButtonClick();
				
		OnCloseUnitDetails();

		SaveAndGotoState<ConsumeSelectState>();
	}


	private void OnFortify()
	{
		AudioPoolSystem.Instance.PlayUIBigButtonClick();
				
		OnCloseUnitDetails();
		
		SaveAndGotoState<FortifyScreenState>();
	}
	
	/// <summary>
	/// Only this path sets shouldPassUnitsToNextScreen, so GotoState hands the loaded unit handles
	/// to the runes screen and UIC_Hide keeps an empty current squad.
	/// </summary>
	private void OnRunes()
	{
		AudioPoolSystem.Instance.PlayUIBigButtonClick();
	
		OnCloseUnitDetails();

		shouldPassUnitsToNextScreen = true;
		SaveAndGotoState<RunesScreenState>();
	}

	/// <summary>
	/// Opens the gallery popup and unblocks input once the popup reports back.
	/// </summary>
	void ShowGallery()
	{
		UIC.ShowView<GalleryPopupView>(null, true, 
		                               delegate (IView view, bool result) {
			UnblockInput();
		}, 
		BusyOverlay.BusyOverlayMode.darkenedScreen);
	}
	
	/// <summary>
	/// A pending squad change is saved first, and the gallery opens only if the save succeeds;
	/// Completed unblocks input either way.
	/// </summary>
	private void OnGallery()
	{
		AudioPoolSystem.Instance.PlayUIBigButtonClick();
				
		OnCloseUnitDetails();

		if (_changeOccurred)
		{
			// reset the change flag
			_changeOccurred = false;
			Services.UpdateSquad(new ServiceActions
			                     {
				Succeeded =  ShowGallery,
				Failed = SaveSquadFailed,
				CustomBlocking = true,
				ResubmitOnTimeout = true,
				ClearServiceCacheOnTimeout = true,
				Completed = delegate{
					UnblockInput();
				}
			}, GetUpdateSquadRequest());
		}
		else
		{
			ShowGallery();
		}

	}
	
	/// <summary>
	/// Opens the encyclopedia popup after closing any details; input is unblocked in the popup
	/// callback.
	/// </summary>
	private void OnInfo(iGUI.iGUIElement element)
	{
		AudioPoolSystem.Instance.PlayUIHelpSound();
		
		OnCloseUnitDetails();

		UIC.ShowView<EncyclopediaPopupView>(null, true, 
		                                    delegate (IView view, bool result) {
			UnblockInput();
		}, 
		BusyOverlay.BusyOverlayMode.darkenedScreen);
	}
	
	/// <summary>
	/// Subscribes OnStoreHidden so that gear bought in the store is reflected when the popup
	/// closes.
	/// </summary>
	private void OnStore(iGUI.iGUIElement element)
	{		
		var view = UIC.ShowView<StoreTabsPopupView>();
		view.OnViewHidden += OnStoreHidden;
	}
	
	/// <summary>
	/// Leaves for TState, first saving a pending squad change. With a pending change the transition
	/// happens only in Succeeded; a failure restores the backup and the screen stays. Completed
	/// unblocks input in both cases.
	/// </summary>
	private void SaveAndGotoState<TState>(Hashtable transitionData = null, BusyOverlay.BusyOverlayMode busyOverlayMode = BusyOverlay.BusyOverlayMode.existing) where TState : State, new()
	{
		Hashtable transitionInfoForNewScreen = transitionData == null ? new Hashtable() : transitionData;

		if (_changeOccurred)
		{
			Services.UpdateSquad(new ServiceActions
			{
				Succeeded = delegate { GotoState<TState>(transitionInfoForNewScreen, busyOverlayMode); }, 
				Failed = SaveSquadFailed,
				CustomBlocking = true,
				ResubmitOnTimeout = true,
				ClearServiceCacheOnTimeout = true,
				Completed = delegate{
					UnblockInput();
				}
			}, GetUpdateSquadRequest());
		}
		else
		{
			GotoState<TState>(transitionInfoForNewScreen, busyOverlayMode);
		}
	}
	
	/// <summary>
	/// Clears the change flag and enters the state. When units are passed on, their handles go
	/// under UNIT_RESOURCE_HANDLES_INFO_KEY, so the transition table must not already hold that
	/// key.
	/// </summary>
	private void GotoState<TState>(Hashtable transitionData = null, BusyOverlay.BusyOverlayMode busyOverlayMode = BusyOverlay.BusyOverlayMode.existing) where TState : State, new()
	{
		_changeOccurred = false;
		if (transitionData == null)
		{
			transitionData = new Hashtable();
		}
		
		if (shouldPassUnitsToNextScreen && unitPrefabs.Count > 0)
		{
			List<ResourceHandle> unitResourceHandles = new List<ResourceHandle>();
			unitResourceHandles.AddRange(unitPrefabs.Values);
			transitionData.Add(UNIT_RESOURCE_HANDLES_INFO_KEY, unitResourceHandles);
		}
		
		StateController.Instance.EnterState<TState>(transitionData, busyOverlayMode);
	}

	#region Unit Menu Handlers
	/// <summary>
	/// Marks the current squad's units as deployed in _uuidWorldLookup, then fills the roster with
	/// every owned unit, sorted by UnitUtil.UnitSortHelper. The title shows the number of drag
	/// items.
	/// </summary>
	private void SetRoster(bool forceResetScrollPos = true) 
	{
		foreach ( string uuid in _domain.Squads.CurrentSquad.UnitUUIDs ) {
			_uuidWorldLookup.Add(uuid);
		}

		List<UnitDO> unitsList = new List<UnitDO>(_domain.Roster.Units);
		unitsList.Sort(UnitUtil.UnitSortHelper);

		SetUnitCollection(unitsList, -1, forceResetScrollPos);
		
		this.UpdateDeployedUnitsLabel();
		
		if ( Elements != null ) {
			Elements.TitleLabel.label.text = _localizationManager.LocalizeAndFormat("SQUAD_ROSTER_TITLE", _dragUnits.NumberOfItems);
			Elements.EditFormationRosterGridView.refreshRect();
			Elements.Grid.UpdateLayout(true);
		}
	}
	
	/// <summary>
	/// Marks roster portraits that are in the current squad and shows level and XP progress.
	/// </summary>
	protected override void SetUnitPortraitData(UnitDragObject unit)
	{
		base.SetUnitPortraitData(unit);
		
		UnitSmartElements unitElements = unit.Elements;
		
		unitElements.InSquadImage.enabled = _domain.Squads.CurrentSquad.IsUnitInSquad(unit.Domain);
		unitElements.UnitPromoteIcon.enabled = false;
		
		unitElements.ProgressBarContainer.enabled = true;
		unitElements.LevelContainer.enabled = true;
		unitElements.CritImage.enabled = false;
		
		unitElements.UnitLevelLabel.label.text = unit.Domain.Level.ToString();
		
		unitElements.UseBlueProgressBar();
		// For example, XpStart 100, XpEnd 200 and Xp 150 fill half the bar. A max-level unit gets
		// the values 0, 1 and 1, which read as a full bar.
		unitElements.SetProgressBarValue(
			unit.Domain.IsMaxLevel() ? 0 : unit.Domain.XpStart,
			unit.Domain.IsMaxLevel() ? 1 : unit.Domain.XpEnd,
			unit.Domain.IsMaxLevel() ? 1 : unit.Domain.Xp);
	}

	/// <summary>
	/// Fades the details panel in, disables the nav bar and quest and battle buttons, and keeps the
	/// unit in _unit for the gear and upgrade handlers.
	/// </summary>
	protected override void ShowUnitDetails(UnitDO unit)
	{
		Elements.EditFormation_UnitDetailsCloseButton.enabled = true;
		Elements.EditFormation_UnitDetailsContainer.enabled = true;
		Elements.EditFormationScreen_DarkenOverlay.enabled = true;

		_navBar.EnableHeroScreenNavBar(false);
		EnableQuestAndBattleButtons(false);

		Elements.EditFormation_UnitDetailsContainer.setOpacity(0);

		Elements.EditFormation_UnitDetailsContainer.fadeTo(1, DEFAULT_POPUP_FADE_DURATION, iTweeniGUI.EaseType.spring);

		_unitDetails.ShowSpecificUnit(unit);
		_unitDetails.ReadOnlySlots = false;
		_unit = unit; // Preserved for later events
		
		// The equip filter depends on _unit, so the filtered gear is rebuilt once the unit
		// changes.
		_domain.GearList.FilterSorter.RebuildFilteredGear();
		Elements.EditFormation_GearCategoryFilter.UpdateCategoryButtonLayout();
	}
	
	/// <summary>
	/// Each call closes one layer: first the gear details side panel, then gear details inside the
	/// unit panel, and only then the whole unit panel with its overlay, restoring the roster view.
	/// </summary>
	protected override void OnCloseUnitDetails(iGUI.iGUIElement element = null)
	{
		if (Elements.EditFormation_GearPanel.enabled && _unit == null && CameraRaycaster.Instance.PerformCheck())
		{
			// If in gear mode and it isn't clear who the user clicked on, that means the click is probably for the roster
			return;
		}

		// If we are looking at gear list, close just the gear list.
		if (IsGearDetailsVisible())
		{
			// The close button stays available only while the unit details panel is still open.
			ClearGearDetails();

 			Elements.EditFormation_UnitDetailsCloseButton.enabled = IsUnitDetailsEnabled();
			return;
		}
		// If we are looking at gear details, close just the unit details.
		else if (_unitDetails.GearDetailsVisible)
		{
			_unitDetails.CloseGearDetails();
			return;
		}

		// If we are not in gear view at all, close the unit details controls
		Elements.EditFormation_UnitDetailsCloseButton.enabled = false;
		Elements.EditFormation_UnitDetailsContainer.enabled = false;
		Elements.EditFormationScreen_DarkenOverlay.enabled = false;

		_navBar.EnableHeroScreenNavBar(true);
		EnableQuestAndBattleButtons(true);

		// Always show the roster panel after changing screens from the gear panel
		ShowRosterPanel(true);
		ShowGearPanel(false);
		
		OnClearUnitDetails();
		_unit = null;
		
		_domain.GearList.FilterSorter.RebuildFilteredGear();
		Elements.EditFormation_GearCategoryFilter.UpdateCategoryButtonLayout();
	}
	
	protected override bool IsUnitDetailsEnabled()
	{
		return Elements.EditFormation_UnitDetailsCloseButton.enabled;
	}

	/// <summary>
	/// Grid plugs are shown only when the squad is full and the drop did not come from the board.
	/// For example, with a full squad the plugs show; with one free slot they hide.
	/// </summary>
	public void HandleUnitDataUpdate(bool unitFromBoard = false)
	{
		if (_uuidWorldLookup.Count < SquadDO.MAXIMUM_SQUAD_SIZE || unitFromBoard) 	{
			_combatGrid.HideAllPlugs();
		} else {
			_combatGrid.ShowAllPlugs();
		}
	}

	/// <summary>
	/// Switches the camera between the framing used with the roster panel shown and the one used
	/// with it hidden.
	/// </summary>
	private void HandlePanelToggled(bool visible)
	{
		if (!visible) {
			CameraTransitionManager.Instance.BeginTransition("EditFormationScreenViewAll", Camera.main);
		} else {
			CameraTransitionManager.Instance.BeginTransition(typeof(EditFormationScreenView).ToString(), Camera.main);
		}
	}
	
	private delegate void Move(UnitDragObject unit, int position);

	#endregion
	
	#region unit-management methods have to do with (1) moving between roster and the squad and (2) moving units around within the squad

	/// <summary>
	/// Marks the squad as changed and places the unit, loading its prefab first if needed; the
	/// actual placement runs in MoveRosterToSquadUnitLoadedCallback.
	/// </summary>
	private void MoveRosterToSquad(UnitDragObject rosterUnit, int squadPosition)
	{
		_changeOccurred = true;

		// need to cache these parameters to access them within callback functions
		UnitDragObject rosterUnitLocal = rosterUnit;
		int squadPositionLocal = squadPosition; 
		
		string readString = rosterUnit.Domain.UUID; 
		if (!unitPrefabs.ContainsKey(readString))
		{
			RequestNewUnitPrefab(rosterUnit.Domain, delegate(GameObject unit, ResourceHandle handle){MoveRosterToSquadUnitLoadedCallback(unit, rosterUnitLocal, squadPositionLocal);});
		}
		else
		{
			MoveRosterToSquadUnitLoadedCallback((GameObject)unitPrefabs[readString].Get(), rosterUnit, squadPosition);
		}
	}
	
	/// <summary>
	/// Adds the squad cell, updates the drag object and roster badge, snaps the 3D unit to its grid
	/// marker, and queues the bonus messages for the new position.
	/// </summary>
	private void MoveRosterToSquadUnitLoadedCallback(GameObject unitPrefab, UnitDragObject rosterUnit, int squadPosition)
	{
		// Note: need to set slot number before popping model in
		_domain.Squads.CurrentSquad.AddCell(new SquadCellDO
		                                    {
			UUID = rosterUnit.Domain.UUID,
			x = SquadDO.ToX(squadPosition), 
			y = SquadDO.ToY(squadPosition)
		});

		// Update local 
		rosterUnit.position = squadPosition;
		
		// Update squad cell
		rosterUnit.squadCellDO = _domain.Squads.CurrentSquad.GetSquadCellForUnitUuid(rosterUnit.Domain.UUID);

		// show whether the unit is in the squad
		if (rosterUnit.Elements != null)
		{
			rosterUnit.Elements.InSquadImage.enabled = _domain.Squads.CurrentSquad.IsUnitInSquad(rosterUnit.Domain);
		}

		// 3d unit go to marker, show the sparkle animation
		SnapUnitToMarker(rosterUnit, _combatGrid.GetPlayerPos(SquadDO.ToX(squadPosition), SquadDO.ToY(squadPosition)));
		UnitMessageType type;
		
		// Positions 0 and 1 are the front row; for example, dropping on position 3 gives the
		// back-row crit message.
		if ((squadPosition == 1) || (squadPosition == 0))
		{
			type = UnitMessageType.INITIATIVE_MESSAGE_FRONT_ROW_BONUS;
		}
		else
		{
			type = UnitMessageType.INITIATIVE_MESSAGE_BACK_ROW_BONUS;
		}
		
		// Looks the unit up again in unitPrefabs, so the prefab must be registered there by the
		// time this callback runs.
		UnitActionsController controller = ((GameObject)unitPrefabs[rosterUnit.Domain.UUID].Get()).GetComponent<UnitActionsController>();
		controller.vfxController.SetObjectAllocationMethod(GetVFXFromPool);
		controller.vfxController.SetCleanupCallback(CleanupVFX);
		
		QueueInitiativeAndFactionMessages(rosterUnit, unitPrefab, type);
		

	}
	
	/// <summary>
	/// Hands out the last pooled instance for the name and activates it. It returns null, with a
	/// log entry, when the name was never pooled or its list is empty.
	/// </summary>
	public GameObject GetVFXFromPool(string name)
	{
		
		// check if pool contains a vfx with the given name
		if ( ! _auraVfxPool.ContainsKey(name) )
		{
			this.Log("GET VFX failed because pool doesn't contain: " + name);
			return null;
		}
			
		// check how many vfx we have in the pool by the given name
		int auraVfxCount = _auraVfxPool[name].Count;
		if (auraVfxCount > 0)
		{
			//remove the aura by the end -> pop from a list in unity doesn't work.
		 	GameObject auraVfx = _auraVfxPool[name][auraVfxCount - 1];
			
			//remove it from the pool, will return this vfx when needed
			_auraVfxPool[name].Remove(auraVfx);
			auraVfx.SetActive(true);
			
			return auraVfx;
		}
		else
		{
			this.LogWarning("No pool objects remaing for: " + name);
			return null;
		}
	}
	
	/// <summary>
	/// Returns an effect to the pool: it deactivates it, parents it under the resource cache,
	/// clears particles and mesh vertices, and resets its position. Null is ignored.
	/// </summary>
	private void CleanupVFX(GameObject vfxGO)
	{
		
		if (vfxGO == null)
		{
			return;
		}
		
		// Clear any dangling particles
		vfxGO.SetActive(false);
		// Moving it under the resource cache detaches it from the unit, so a unit that is later
		// moved or released does not carry it.
		vfxGO.transform.parent = ResourceCache.Instance.transform;
		
		ParticleSystem[] particles = vfxGO.GetComponentsInChildren<ParticleSystem>();
		foreach ( ParticleSystem p in particles ) {
			p.Clear();
		}

		// Clear any dangling meshes
		MeshFilter[] meshes = vfxGO.GetComponentsInChildren<MeshFilter>();
		
		// Every mesh under the effect gets an empty vertex array, which leaves nothing left over
		// to draw when it is reused.
		if ( meshes.Length > 0 ) {
			Vector3[] newMeshVerts = new Vector3[0];
			for (int i = 0; i < meshes.Length; i++)  {
				meshes[i].mesh.vertices = newMeshVerts;
			}
		}

		// reset the position of the vfx
		vfxGO.transform.position = new Vector3(0, 0, 0);
		
		// return it to the pool
		_auraVfxPool[vfxGO.name].Add(vfxGO);
	}

	
	/// <summary>
	/// Empties the queue, stops all coroutines on Elements, hides the bonus and instructions
	/// containers, and clears active VFX on every squad unit whose prefab is loaded. This leaves no
	/// message current, so the queue can start fresh.
	/// </summary>
	private void StopAndClearExistingMessages()
	{
		// stop any existing initiative messages
		_unitMessageQueue.Clear();
		_currentUnitMessage = null;
		
		// this will kill any vfx animations that are pending
		Elements.StopAllCoroutines();
		
		// clean up faction bonus message
		Elements.FactionBonusContainer.enabled = false;
		
		// clean up row bonus message
		Elements.RowBonusContainer.enabled = false;
		
		// clean up incremental faction bonus vfx
		Elements.FactionIncrementalBonusContainer.enabled = false;

		// clear messages container
		Elements.InstructionsContainer.enabled = false;
		
		// clear active vfx
		foreach (SquadCellDO squadCell in _domain.Squads.CurrentSquad.Cells)
		{	
			// Cells whose prefab is not in unitPrefabs only produce a warning.
			if(unitPrefabs.ContainsKey(squadCell.UUID))
			{
				GameObject unitGO = (GameObject)unitPrefabs[squadCell.UUID].Get();
				unitGO.GetComponent<UnitVFXController>().Cleanup();
			}
			else
			{
				Debug.LogWarning("Not able to clear the VFX for unit " + squadCell.UUID);
			}
		}
	}
	
	/// <summary>
	/// Replaces anything queued with the new placement's messages: first the row bonus, if the type
	/// has one, then the faction bonus, if the group faction result reports a positive percent.
	/// Each later move clears the queue again, so after a swap only the last placement's messages
	/// play.
	/// </summary>
	private void QueueInitiativeAndFactionMessages(UnitDragObject rosterUnit, GameObject unitPrefab, UnitMessageType initiativeMessageType = UnitMessageType.INITIATIVE_NONE)
	{			
		StopAndClearExistingMessages();

		// build up the queue
		// by waiting for the click to charge, we are guaranteeing that no messages are present
		// and the first message in the queue is the first one to play
		if ((initiativeMessageType == UnitMessageType.INITIATIVE_MESSAGE_FRONT_ROW_BONUS) || 
			(initiativeMessageType == UnitMessageType.INITIATIVE_MESSAGE_BACK_ROW_BONUS))
		    {
				List<ResourceHandle> vfxCollection;
				UnitMessage rowBonusMessage = new UnitMessage();
				rowBonusMessage.MessageType = initiativeMessageType;
				
				if (initiativeMessageType == UnitMessageType.INITIATIVE_MESSAGE_FRONT_ROW_BONUS)
				{
					vfxCollection = _vfxResCollection[FRONT_ROW_BONUS_VFX_NAME];
					rowBonusMessage.Messages.Add(string.Format(PERCENT_AMOUNT_FORMAT, FRONT_ROW_BONUS_HEALTH_AMOUNT));
					rowBonusMessage.MessageImages.Add(_plusHealthIcon);
				}
				else
				{
					vfxCollection = _vfxResCollection[BACK_ROW_BONUS_VFX_NAME];
					rowBonusMessage.Messages.Add(string.Format(PERCENT_AMOUNT_FORMAT, BACK_ROW_BONUS_CRIT_AMOUNT));
					rowBonusMessage.MessageImages.Add(_critChanceIcon);
				}
		
				// The cell is resolved now, so the callback places the VFX at the marker the unit
				// had when it was queued.
				SquadCellDO squadCell = _domain.Squads.CurrentSquad.GetSquadCellForUnitUuid(rosterUnit.Domain.UUID);
				rowBonusMessage.UnitVfxCallback = delegate {
					// position the vfx at the location of the character. The character always has a scale 1
					GameObject characterPosition = _combatGrid.GetPlayerPos(squadCell.x, squadCell.y);
					
					// The first handle of the row VFX collection is used as one shared instance;
					// it is toggled off, moved to the unit, then toggled on.
					GameObject vfx = vfxCollection[0].Get() as GameObject;

					// need to position the vfx before we turn it on so that it doesn't have the lerping movement effect only when its first spawned
					vfx.SetActive(false);
					vfx.transform.position = characterPosition.transform.position;

					// spawn the vfx object
					vfx.SetActive(true);
					
					Elements.StartCoroutine(PlayRowBonusMessage(rowBonusMessage));
					};
					
				_unitMessageQueue.Add(rowBonusMessage);		
		    }
		
		// check if there is any faction bonus and push it in the queue too
		UnitFactionUtil.Result result = UnitFactionUtil.GetGroupFaction();
		// A positive group bonus queues a message carrying the group faction;
		// PlayFactionBonusMessages plays that faction's effect on each unit.
		if (result.factionBonusPercent > 0)
		{
			UnitMessage factionMessage = new UnitMessage();
			factionMessage.MessageType = UnitMessageType.FACTION_BONUS_MESSAGE;
			factionMessage.Faction = result.groupFaction;
			factionMessage.UnitVfxCallback = delegate {
					Elements.StartCoroutine(PlayFactionBonusMessages(factionMessage));
				};
			_unitMessageQueue.Add(factionMessage);
		}
   }
	
	/// <summary>
	/// Shows the total faction bonus from +0% and, cell by cell, scrolls in each unit's share, adds
	/// it to the total and plays the faction effect on that unit. For example, three units at 0.05
	/// each step the total to +5%, +10% and +15%.
	/// </summary>
	private IEnumerator PlayFactionBonusMessages(UnitMessage factionMessage)
	{
		// setup the initial state of the faction bonus pct message
		Elements.FactionBonusContainer.setEnabled(false);
		Elements.FactionBonusAmountLabel.label.text = String.Format(PERCENT_AMOUNT_FORMAT, 0);
		Elements.FactionBonusContainer.setOpacity(0);
		Elements.FactionBonusContainer.setEnabled(true);

		// fade in the faction bonus pct message
		Elements.FactionBonusContainer.fadeTo(1, STATIONARY_MESSAGE_TRANSITION_TIME);
		
		// update the incremental faction bonus pct message
		float totalBonus = 0;
		// for each unit in the squad our current loop is on, go through and bring all of the units causing the effect to the screen in order from left to right.
		foreach (SquadCellDO squadCellDO in _domain.Squads.CurrentSquad.Cells)
		{	
			// The unit prefab is read straight from unitPrefabs for every cell, so all squad
			// prefabs must be loaded before this runs.
			GameObject unitGO = (GameObject)unitPrefabs[squadCellDO.UUID].Get();
			UnitDO unitDO = _domain.Roster.GetUnitByUuid(squadCellDO.UUID);
			// FactionFormationBonus is a fraction; multiplying by 100 gives the percent shown, so
			// 0.05 becomes +5%.
			float incrementalBonusAmount = unitDO.UnitDef.FactionFormationBonus*100;
			Elements.FactionIncrementalBonusLabel.label.text = String.Format(PERCENT_AMOUNT_FORMAT, incrementalBonusAmount);
			Elements.StartCoroutine(PlayScrollingMessage(Elements.FactionIncrementalBonusContainer,Elements.FactionIncrementalBonusContainer.positionAndSize.height*INITIATIVE_INCREMENT_OFFSET_MULTIPLIER, false));
			// The total label updates only after the incremental label has had time to slide in.
			yield return new WaitForSeconds(MOVING_MESSAGE_TRANSITION_TIME);
			totalBonus += incrementalBonusAmount;
			
			Elements.FactionBonusAmountLabel.label.text = String.Format(PERCENT_AMOUNT_FORMAT, totalBonus);

			// play the vfx on the actual unit gameobject in the squad
			// at some point the StartCoroutine can be part of the PlayFactionEffect(FACTION) not sure if that will work w/ the vfxCallback delegate
			UnitVFXController uvfxc = unitGO.GetComponent<UnitVFXController>();
			uvfxc.PlayFactionEffect(factionMessage.Faction);
			yield return new WaitForSeconds(FACTION_INCREMENTAL_MESSAGE_DISPLAY_TIME);
		}
		
		// fade out the message when done animating
		Elements.FactionIncrementalBonusContainer.fadeTo(0, STATIONARY_MESSAGE_TRANSITION_TIME);
		Elements.FactionBonusContainer.fadeTo(0, STATIONARY_MESSAGE_TRANSITION_TIME);
		
		// The faction message ends here, which lets UpdateUnitMessageQueue take the next entry.
		_currentUnitMessage = null;
	}
	
	/// <summary>
	/// Not an iterator: the image and text are set as soon as this method is called, and the caller
	/// gets PlayScrollingMessage's enumerator to run.
	/// </summary>
	private IEnumerator PlayRowBonusMessage(UnitMessage initiativeMessage)
	{
		// setup the image and text
		Elements.RowBonusBgImage.image = initiativeMessage.MessageImages[0];
		Elements.RowBonusAmountLabel.label.text = initiativeMessage.Messages[0]; 
		return PlayScrollingMessage(Elements.RowBonusContainer);
	}
	
	/// <summary>
	/// Slides and fades a container up into the instructions box area, holds it, then fades it out
	/// and ends the current message unless clearMessageOnFinish is false.
	/// </summary>
	private IEnumerator PlayScrollingMessage(iGUI.iGUIContainer messageContainer, float yOffset = 0f, bool clearMessageOnFinish = true)
	{	
		// For example, with the instructions box from y 100 to 140, a 30-high message and no
		// offset, the message starts at y 170 and moves to y 100.
		Rect start = new Rect(Elements.InstructionsContainer.positionAndSize.xMin, 
				Elements.InstructionsContainer.positionAndSize.yMax + messageContainer.positionAndSize.height + yOffset,
				messageContainer.positionAndSize.width, messageContainer.positionAndSize.height);
	   Rect target = new Rect(Elements.InstructionsContainer.positionAndSize.xMin, 
				Elements.InstructionsContainer.positionAndSize.yMin + yOffset,
				messageContainer.positionAndSize.width, messageContainer.positionAndSize.height);
		
		// Stops any tween still running on this container so the new start rectangle is not
		// overwritten.
		iTweeniGUI.Stop(messageContainer.gameObject);
		
		// position and show the message
		messageContainer.setEnabled(false);
		messageContainer.setPositionAndSize(start);
		messageContainer.setOpacity(0);
		messageContainer.setEnabled(true);
		
		// scroll the message onto the top to match the message about quest health that may or may not be there
		messageContainer.moveTo(target, MOVING_MESSAGE_TRANSITION_TIME);
		
		// move and fade in simultaneously
		messageContainer.fadeTo(1, MOVING_MESSAGE_TRANSITION_TIME);
		
	   	// initiative message - let the underlying queue manage when to start the next message I guess
		yield return new WaitForSeconds(MESSAGE_DISPLAY_TIME);
		
		// Picked an arbitrary transition time here for the initiative texts - any other animation can come after that 
		if (clearMessageOnFinish){
			messageContainer.fadeTo(0, STATIONARY_MESSAGE_TRANSITION_TIME);

			// Cleared when the fade-out starts, not when it ends, so the next queued message can
			// begin during the fade.
			_currentUnitMessage = null;
		}
	}
	
	/// <summary>
	/// Restarts the instructions fade-in from fully transparent, cancelling any fade that is
	/// running.
	/// </summary>
	private void FadeInInstructionsBox()
	{
		iTweeniGUI.Stop(Elements.InstructionsContainer.gameObject);
		Elements.InstructionsContainer.setOpacity(0);
		Elements.InstructionsContainer.setEnabled(true);
		Elements.InstructionsContainer.fadeTo(1, STATIONARY_MESSAGE_TRANSITION_TIME);
	}	


	/// <summary>
	/// Fades the instructions from fully opaque to zero and disables them once the fade has had
	/// time to finish.
	/// </summary>
	private IEnumerator FadeOutInstructionsBox()
	{
		iTweeniGUI.Stop(Elements.InstructionsContainer.gameObject);
		
		Elements.InstructionsContainer.setOpacity(1);
		Elements.InstructionsContainer.setEnabled(true);
		
		Elements.InstructionsContainer.fadeTo(0, STATIONARY_MESSAGE_TRANSITION_TIME);
		yield return new WaitForSeconds(STATIONARY_MESSAGE_TRANSITION_TIME);
		
		Elements.InstructionsContainer.setEnabled(false);
	}

	/// <summary>
	/// Stops messages, removes the unit's cell from the current squad, clears its roster badge and
	/// detaches the 3D unit. A failed removal is only logged.
	/// </summary>
	private void MoveSquadToRoster(UnitDragObject squadUnit)
	{
		StopAndClearExistingMessages();

		_changeOccurred = true;
		
		// Remove squad positioning data
		bool retValue = _domain.Squads.CurrentSquad.RemoveCell(squadUnit.squadCellDO);

		if ( retValue == false ) {
			this.LogError("Failed to remove unit from squad");
		}

		if (squadUnit.Elements != null)
		{
			squadUnit.Elements.InSquadImage.enabled = false;
		}
		// Detach the unit
		RemoveUnitFromMarker(squadUnit);
	}

	/// <summary>
	/// A move within the squad is a removal followed by a fresh placement, so the unit gets new
	/// bonus messages for its new position.
	/// </summary>
	private void MoveSquadToSquad(UnitDragObject squadUnit, int squadPosition)
	{
		_changeOccurred = true;
		
		// First, remove from squad to roster
		MoveSquadToRoster(squadUnit);
		
		// Get roster unit object from dictionary (newly created in the previous step)
		UnitDragObject rosterUnit = FindUnit(squadUnit.Domain.UUID, false);
		
		// Finally, move the roster unit to the squad
		MoveRosterToSquad(rosterUnit, squadPosition);
	}

	/// <summary>
	/// Positions are read before either removal. For example, A at 0 and B at 3 end with B at 0 and
	/// A at 3; both units are out of the squad before either is placed again.
	/// </summary>
	private void SwapSquadToSquad(UnitDragObject squadUnit1, UnitDragObject squadUnit2) 
	{
		_changeOccurred = true;
		int unit1Position = squadUnit1.position;
		int unit2Position = squadUnit2.position;

		// Move both to roster
		MoveSquadToRoster(squadUnit1);
		UnitDragObject rosterUnit1 = FindUnit(squadUnit1.Domain.UUID, false);
		
		MoveSquadToRoster(squadUnit2);
		UnitDragObject rosterUnit2 = FindUnit(squadUnit2.Domain.UUID, false);

		// Move back to squad
		MoveRosterToSquad(rosterUnit2, unit1Position);
		MoveRosterToSquad(rosterUnit1, unit2Position);
	}
	
	/// <summary>
	/// The incoming roster unit takes the exact position freed by the squad unit, which returns to
	/// the roster.
	/// </summary>
	private void SwapRosterToSquad(UnitDragObject rosterUnit, UnitDragObject squadUnit)
	{
		_changeOccurred = true;

		// First, remove squad unit
		int unitPosition = squadUnit.position;
		MoveSquadToRoster(squadUnit);

		// Move new unit to squad location
		MoveRosterToSquad(rosterUnit, unitPosition);
	}
	
	/// <summary>
	/// Detaches the current giant and deploys the new one into the single giant slot, then records
	/// the new giant in the squad.
	/// </summary>
	private void SwapGiantUnits(UnitDragObject unit, UnitDragObject existingGiant)
	{
		_changeOccurred = true;
		
		// First, remove squad unit
		if (existingGiant.Elements != null)
		{
			existingGiant.Elements.InSquadImage.enabled = false;
		}
		RemoveUnitFromMarker(existingGiant);

		// Move new unit to squad location
		DeployGiantUnit(unit);
		GameObject unitPrefab = (GameObject)unitPrefabs[unit.Domain.UUID].Get();
		// Lifts the unit by its base-to-character offset within the giant marker.
		unitPrefab.transform.localPosition = new Vector3(0, unitPrefab.GetComponent<UnitActionsController>().BaseToCharacterOffset, 0);
		
		// update the squad DO
		_domain.Squads.CurrentSquad.GiantUnitId = unit.Domain.UUID;
	}

	/// <summary>
	/// Snaps the unit to the giant marker, sets it as the squad's giant and queues only a faction
	/// message, since giants get no row type.
	/// </summary>
	private void DeployGiantUnit(UnitDragObject unit)
	{
		_changeOccurred = true;
		// snap the unit GO to the big slot in the squad, make sure it is marked as used
		SnapUnitToMarker(unit, _combatGrid.PlayerGiantPosition.gameObject);
		
		if (unit.Elements != null) {
			unit.Elements.InSquadImage.enabled = true;
		}

		// the player giants were positioned wrong
		GameObject unitPrefab = (GameObject)unitPrefabs[unit.Domain.UUID].Get();
		unitPrefab.transform.localPosition = new Vector3(0, unitPrefab.GetComponent<UnitActionsController>().BaseToCharacterOffset, 0);
		
		// Messages are queued before the VFX controller is pointed at the pool, so the queued
		// callbacks must not run before this method returns; UpdateUnitMessageQueue runs them in a
		// later frame.
		QueueInitiativeAndFactionMessages(unit, unitPrefab);
		UnitActionsController uac = unitPrefab.GetComponent<UnitActionsController>();
		uac.vfxController.SetObjectAllocationMethod(GetVFXFromPool);
        uac.vfxController.SetCleanupCallback(CleanupVFX);
		
		_domain.Squads.CurrentSquad.GiantUnitId = unit.Domain.UUID;
	}

	/// <summary>
	/// Detaches the giant and clears GiantUnitId, leaving the giant slot empty.
	/// </summary>
	private void WithdrawGiantUnit(UnitDragObject unit)
	{
		_changeOccurred = true;
		// make sure the slot is not marked as used.
		if (unit.Elements != null) {
			unit.Elements.InSquadImage.enabled = false;
		}
		
		RemoveUnitFromMarker(unit);
		
		// update the squad DO
		_domain.Squads.CurrentSquad.GiantUnitId = null;
	}

	/// <summary>
	/// Handles a drop on the roster. Removing the last deployed unit from the main or defense squad
	/// is refused: the unit snaps back with a fail sound and a camera shake. Otherwise a squad unit
	/// is withdrawn, and a unit that was not deployed is just released from the drag.
	/// </summary>
	private void HandleReleaseUnitInRoster()
	{
		UnitDragObject unit = GetRelevantDragUnit();
		if (unit == null) {
			return;
		}

		// Was this unit within the squad coming in?
		if ( unit.isInUse ) {
			// A count of 1 means this unit is the only one deployed; these two squads are not
			// allowed to end up empty this way.
			if (_uuidWorldLookup.Count == 1 && (_domain.Squads.CurrentSquad == _domain.Squads.MainSquad || _domain.Squads.CurrentSquad == _domain.Squads.DefenseSquad)) {
				AudioPoolSystem.Instance.PlayUnitPlaceFail();
				iTweeniGUI.ShakePosition(Camera.main.gameObject, SHAKE_VECTOR, DEFAULT_POPUP_POP_DURATION);
				GameObject marker = null;
				// A refused giant goes back to the giant marker, with its height offset applied at
				// the end of the frame.
				if (unit.Definition.Giant) {
					marker = _combatGrid.PlayerGiantPosition.gameObject;
					if (unitPrefabs.ContainsKey(unit.Domain.UUID)) {
						GameObject unitPrefab = (GameObject)unitPrefabs[unit.Domain.UUID].Get();
						UnitActionsController uac = unitPrefab.GetComponent<UnitActionsController>();
						Elements.StartCoroutine(UpdateGiantUnitOffset(unitPrefab, uac));
					}
				} else {
					marker = _combatGrid.GetPlayerPos(SquadDO.ToX(unit.position), SquadDO.ToY(unit.position));
				}
				SnapUnitToMarker(unit, marker);
				if (unit.Elements != null) {
					unit.Elements.InSquadImage.enabled = true;
				}
			} else if ( unit.Definition.Giant ) {
				WithdrawGiantUnit(unit);
			} else {
				MoveSquadToRoster(unit);
			}
			
		} else {
			if (unit.Elements != null) {
				unit.Elements.InSquadImage.enabled = false;
			}
			
			// Wasn't in squad.
			// Release unit from drag handling state
			RemoveUnitFromMarker(unit);
		}

		// Update units count text
		UpdateDeployedUnitsLabel();
	}
	
	/// <summary>
	/// Looks up the unit being dragged and runs the drop logic for it.
	/// </summary>
	private void HandleReleaseUnitInWorld()
	{
		UnitDragObject unit = GetRelevantDragUnit();
		
		HandleReleaseUnitInWorld(unit);
	}
	
	/// <summary>
	/// Overload used by the simulated first-time step to drop a unit found by UUID.
	/// </summary>
	private void HandleReleaseUnitInWorld(String uuid)
	{
		UnitDragObject unit = FindUnit(uuid, false);
		
		HandleReleaseUnitInWorld(unit);
	}
	/// <summary>
	/// Handles a drop in the world. Giants always go to the giant slot. Other units go to the
	/// nearest marker: an occupied marker swaps units, a free one takes the unit if it is already
	/// deployed or the squad has room, and a full squad rejects the drop.
	/// </summary>
	private void HandleReleaseUnitInWorld(UnitDragObject unit)
	{
		if (unit == null)
		{
			return;
		}
		
		// Giants have their own slot
		if (unit.Definition.Giant) {
			// A different giant already deployed is swapped out; dropping the same giant again
			// just redeploys it.
			if (!String.IsNullOrEmpty(_domain.Squads.CurrentSquad.GiantUnitId) && !_domain.Squads.CurrentSquad.GiantUnitId.Equals(unit.Domain.UUID) ) {
				UnitDragObject existingGiant = _dragUnits.FindUnitDragObject(_domain.Squads.CurrentSquad.GiantUnitId);
				SwapGiantUnits(unit, existingGiant);
			} else {
				DeployGiantUnit(unit);
			}
			FTUEManager.Instance.HandleStateEventForFtue(FtueScriptEvents.GiantUnitAddedToSquad);

		} else {

			// No marker near the drop point leaves the unit as it is and sends no first-time
			// event.
			GameObject targetUnitMarker = FindClosestUnitMarker(dragUnitSmartPrefab.transform.position);

			if (targetUnitMarker == null)
			{
				return;
			}
			
			CombatPositionComponent pos = targetUnitMarker.GetComponent<CombatPositionComponent>();
			int xPos = pos.CellX;
			int yPos = pos.CellY;
			
			// Check if some unit already there.
			// Set selected marker as occupied
			string otherUnit = _domain.Squads.CurrentSquad.GetUnitAtLocation(xPos, yPos);
			// Dropping a unit onto its own cell falls through to the move branch and places it
			// again at the same position.
			if ( !string.IsNullOrEmpty(otherUnit) && !unit.Domain.UUID.Equals(otherUnit) ) {

				UnitDragObject unitBeingReplaced = _dragUnits.FindUnitDragObject(otherUnit);
				if ( unit.isInUse ) {
					SwapSquadToSquad(unit, unitBeingReplaced);
				} else {
					SwapRosterToSquad(unit, unitBeingReplaced);
				}
			} else if ( unit.isInUse || _uuidWorldLookup.Count < SquadDO.MAXIMUM_SQUAD_SIZE) {
				// A deployed unit only changes position, so it can move even when the squad is
				// full.
				if ( unit.isInUse ) {
					MoveSquadToSquad(unit, SquadDO.ToPosition(xPos, yPos));
				} else {
					MoveRosterToSquad(unit, SquadDO.ToPosition(xPos, yPos));
				}
			} else {
				RemoveUnitFromMarker(unit);
				AudioPoolSystem.Instance.PlayUnitPlaceFail();
				
				iTweeniGUI.ShakePosition(Camera.main.gameObject, SHAKE_VECTOR, DEFAULT_POPUP_POP_DURATION);
			}
			
			FTUEManager.Instance.HandleStateEventForFtue(FtueScriptEvents.UnitAddedToSquad);
		}
			
		// Update units count text
		UpdateDeployedUnitsLabel();
	}
	#endregion

	#region Square Management
	/// <summary>
	/// Public entry point that rebuilds the displayed squad from the domain.
	/// </summary>
	public void ForceUpdateSquad()
	{
		UpdateCurrentlyDisplayedSquad();
	}
	/// <summary>
	/// Blocks input, removes all units from markers, rebuilds the roster without resetting its
	/// scroll position, and loads the current squad's units. Input is unblocked when
	/// ShowPlayerSquad's loads finish, or at once for an empty squad.
	/// </summary>
	private void UpdateCurrentlyDisplayedSquad()
	{
		this.AsyncBlockInput();
		
		ClearAllUnitsFromMarkers();
		
		SetRoster(false); // update roster wil call update deployed unit label. Only needs to be called when the squad is updated
		ShowPlayerSquad(_domain.Squads.CurrentSquad);

		//if the squad selected is the same with the highlighted squad, hide the highlight
		if (Elements != null && Elements.SquadCollectionHighlightView.HighlightedIndex == _domain.Squads.CurrentSquadIndex)
		{
			Elements.SquadCollectionHighlightView.TurnOffHighlight();
		}
	}

	/// <summary>
	/// Highlights the newest unlocked slot; with 4 unlocked squads that is index 3.
	/// </summary>
	private void HandleNumberOfSlotsChanged(int numberOfSlots, SquadCollectionDO.SlotUnlockMethodType unlockMethod)
	{
		HighlightUnlockedSquadSlot(_domain.Squads.NumberOfUnlockedSquads-1);
	}
	#endregion
	
	#region MMissions Achievements Alert
	
	/// <summary>
	/// Only the latest list of mission IDs is kept; UIC_Hide acts on it.
	/// </summary>
	private void HandleMissionsUpdated(List<string> updatedMissionIds)
	{
		_updatedMissionIds = updatedMissionIds;
	}

	#endregion

	#region Labels
	/// <summary>
	/// The localized instruction string receives the deployed count as argument 0 and the squad
	/// maximum as argument 1.
	/// </summary>
	private void UpdateDeployedUnitsLabel()
	{
		if (Elements == null)
		{
			return;
		}

		string localizedUnitString = _localizationManager.Localize("SQUAD_CTA");
		Elements.InstructionsLabel.label.text = string.Format(localizedUnitString, _uuidWorldLookup.Count, SquadDO.MAXIMUM_SQUAD_SIZE);
	}
	#endregion

	#region UPDATE GIANT UNIT OFFSET METHOD
	/// <summary>
	/// Waits until the end of the frame before setting the giant's height offset, so the offset is
	/// applied after the same frame's placement code.
	/// </summary>
	private IEnumerator UpdateGiantUnitOffset(GameObject unitPrefab, UnitActionsController uac)
	{
		yield return new WaitForEndOfFrame();
		unitPrefab.transform.localPosition = new Vector3(0, uac.BaseToCharacterOffset, 0);
	}
	#endregion
	
	#region back button handling
	/// <summary>
	/// Back closes the details panel layer by layer and consumes the press; with no details open it
	/// is left to the caller.
	/// </summary>
	public override bool OnBackPressed()
	{
		if (IsUnitDetailsEnabled())
		{
			OnCloseUnitDetails();
			return true;
		}
		
		return false;
	}
	#endregion

	#region Gear list management
	/// <summary>
	/// Showing rebuilds the first page only if the panel was hidden, so reopening an already open
	/// panel keeps its page. Hiding also clears gear details and closes the category list.
	/// </summary>
	void ShowGearPanel(bool show)
	{
		if (show)
		{
			if (!Elements.EditFormation_GearPanel.enabled)
			{
				RefreshGearDisplay(0);
			}
			Elements.EditFormation_GearPanel.enabled = true;
		}
		else
		{
			ClearGearDetails();
			Elements.EditFormation_GearPanel.enabled = false;
			Elements.EditFormation_GearCategoryFilter.ShowCategoryList(false);
		}
	}

	/// <summary>
	/// Rebuilds the visible page from the filtered gear list. The start index is clamped: past the
	/// end it moves to one page before the end, and below zero it becomes 0. For example, 50 items
	/// and a start of 60 gives 10.
	/// </summary>
	void RefreshGearDisplay(int startingIndex, bool saveScrollPosition = false)
	{
		List<GearDO> gearList = GetGear();
		_gearListDirty = false;
		if (startingIndex > gearList.Count)
		{
			startingIndex = gearList.Count - MAX_GEAR_PER_PAGE;
		}
		if (startingIndex < 0)
		{
			startingIndex = 0;
		}

		// Only refreshes that keep the list in place read the scroll offset; it is put back after
		// CreateGearItems resets the scroll to zero.
		float prevScrollPosition = saveScrollPosition ? Elements.EditFormation_GearGridView.scrollPosition.y : 0;

		_currentGearListStartIndex = startingIndex;
		
		ToggleGearPageButtons(gearList.Count);
		CreateGearItems(GetGearPage(gearList));
		
		Elements.EditFormation_GearGridView.setScrollPosition(new Vector2(0, prevScrollPosition));
		Elements.EditFormation_NoGearText.enabled = gearList.Count == 0;
	}

	/// <summary>
	/// Size of the page after the current one. With 100 items: a start of 0 gives 40, a start of 40
	/// gives 20, and a start of 80 gives -20, which disables the button.
	/// </summary>
	private int GetNextGearPageSize(int totalGearCount)
	{
		int nextIndex = _currentGearListStartIndex + MAX_GEAR_PER_PAGE;
		if ((nextIndex + MAX_GEAR_PER_PAGE) < totalGearCount)
		{
			return MAX_GEAR_PER_PAGE;
		}
		
		return totalGearCount - nextIndex;
	}

	/// <summary>
	/// Size of the page before the current one: 40 once the start is past 40, otherwise the start
	/// itself, so a start of 0 disables the button.
	/// </summary>
	private int GetPrevGearPageSize(int totalGearCount)
	{
		if (_currentGearListStartIndex > MAX_GEAR_PER_PAGE)
		{
			return MAX_GEAR_PER_PAGE;
		}
		
		return _currentGearListStartIndex;
	}

	/// <summary>
	/// Enables each page button only for a positive page size and writes that size into its label.
	/// </summary>
	private void ToggleGearPageButtons(int totalGearCount)
	{
		int prevSizeCount = GetPrevGearPageSize(totalGearCount); 
		Elements.EditFormation_GearPrevPageButton.setEnabled(prevSizeCount > 0);
		if (prevSizeCount > 0)
		{
			Elements.EditFormation_GearGrid.UpdatePreviousButtonText("SQUAD_ROSTER_PREVIOUS_PAGE", new object[]{prevSizeCount});
		}
		
		int nextSizeCount = GetNextGearPageSize(totalGearCount);
		Elements.EditFormation_GearNextPageButton.setEnabled(nextSizeCount > 0);
		if (nextSizeCount > 0)
		{
			Elements.EditFormation_GearGrid.UpdateNextButtonText("SQUAD_ROSTER_NEXT_PAGE", new object[]{nextSizeCount});
		}
	}
	
	/// <summary>
	/// Copies at most MAX_GEAR_PER_PAGE items starting at the current start index, stopping at the
	/// end of the list.
	/// </summary>
	private List<GearDO> GetGearPage(List<GearDO> gearList)
	{
		List<GearDO> pageList = new List<GearDO>();
		for (int i = _currentGearListStartIndex; i  < gearList.Count && 
		     i < _currentGearListStartIndex + MAX_GEAR_PER_PAGE; ++i)
		{
			pageList.Add(gearList[i]);
		}
		return pageList;
	}

	/// <summary>
	/// Past the end, RefreshGearDisplay clamps the start index.
	/// </summary>
	void OnShowNextGearPage(iGUI.iGUIElement caller = null)
	{
		RefreshGearDisplay(_currentGearListStartIndex + MAX_GEAR_PER_PAGE);
	}

	/// <summary>
	/// A negative start is clamped to 0 by RefreshGearDisplay.
	/// </summary>
	void OnShowPrevGearPage(iGUI.iGUIElement caller = null)
	{
		RefreshGearDisplay(_currentGearListStartIndex - MAX_GEAR_PER_PAGE);
	}

	/// <summary>
	/// Moves the highlight to the clicked item and opens its details; slotIndex is the item's
	/// position in _gearInList.
	/// </summary>
	void OnGearClicked(int slotIndex)
	{
		AudioPoolSystem.Instance.PlayUIButtonClick();
		if (_selectedGear != null)
		{
			_selectedGear.gearElements.Highlighted = false;
		}
		
		_selectedGear = _gearInList[slotIndex];
		_selectedGear.gearElements.Highlighted = true;
		ShowGearDetails(_selectedGear);
	}

	/// <summary>
	/// Shows the appraised sale value and sells on confirmation.
	/// </summary>
	void OnSellGear(iGUI.iGUIElement caller = null)
	{
		AudioPoolSystem.Instance.PlayUIButtonClick();
		if (_selectedGear == null)
		{
			Debug.LogError("Attempting to sell an invalid gear object.");
			return;
		}
		
		// Prepare for service call while we wait on message confirmation.
		string selectedGearId = _selectedGear.gearDomain.DefinitionId;

		// Calculate gear value.
		GearDefinitionDO gearDef = _domain.GearDefinitions.GetGearDefinition(selectedGearId);
		// The definition ID is captured before the confirmation, so the sale targets the gear
		// selected when Sell was pressed.
		int sellValue = GearUtil.AppraiseGearValue(gearDef); 
		
		_messageManager.ShowSellMessage(
			_localizationManager.Localize("GEAR_SELL_MAIN_CONFIRM"), 
			_localizationManager.Localize("GEAR_SELL_RECEIVE_CONFIRM"), 
			sellValue.ToString(), 
			() => 
				{
					SendSellGear(selectedGearId); 
				},
			null);
	}

	/// <summary>
	/// Rejects gear the unit cannot wear or already wears, then asks for confirmation, with an
	/// extra warning when the target slot is occupied.
	/// </summary>
	void OnEquipGear(iGUI.iGUIElement caller = null)
	{
		AudioPoolSystem.Instance.PlayUIButtonClick();
		if (_selectedGear == null)
		{
			Debug.LogError("Attempting to equip an invalid gear object.");
			return;
		}
		
		if (!GearUtil.UnitCanWearGear(_unit.UnitDef, _selectedGear.gearDomain.GearDefintion))
		{
			_messageManager.ShowMessage(string.Empty, _localizationManager.Localize("GEAR_EQUIP_FAIL_CATEGORY_LIMIT_CONFIRM"), null, string.Empty);
			return;
		}
		
		if (GearUtil.UnitIsWearingGear(_unit, _selectedGear.gearDomain.GearDefintion))
		{
			_messageManager.ShowMessage(string.Empty, _localizationManager.Localize("GEAR_EQUIP_FAIL_DUPLICATE_CONFIRM"), null, string.Empty);
			return;
		}

		string warning;
		string text;
		if (_unit.HasGearInSlot(_currentSlotIndex))
		{
			// Give them extra warning before overwriting.
			GearDefinitionDO existingGear = _domain.GearDefinitions.GetGearDefinition(_unit.GearSlots[_currentSlotIndex].DefinitionId);
			text = _localizationManager.LocalizeAndFormat("GEAR_EQUIP_FILLED_CONFIRM", _localizationManager.Localize(existingGear.Title));
			warning = _localizationManager.Localize("WARNING_GEAR_OVERWRITE_TEXT");
		}
		else
		{
			warning = string.Empty;
			text = _localizationManager.Localize("GEAR_EQUIP_EMPTY_CONFIRM");
		}
			
		
		// The lambda reads _unit, _currentSlotIndex and _selectedGear when it runs, so it uses
		// their values at the time of confirmation.
		_messageManager.ShowConfirmMessage(warning, text, () => SendEquipGear(_unit.UUID, _currentSlotIndex, _selectedGear.gearDomain.DefinitionId));
	}


	/// <summary>
	/// Opens the store on the items tab; OnStoreHidden refreshes the gear list when the store
	/// closes.
	/// </summary>
	void OnGearStore(iGUI.iGUIElement caller = null)
	{
		StoreTabsPopupView storeView;

		Hashtable openTab = new Hashtable();
		openTab.Add(StoreTabsPopupView.OPEN_TAB_KEY, StoreTabsPopupView.STORE_CATEGORY_ITEMS);
		storeView = UIC.ShowView<StoreTabsPopupView>(openTab);
		
		storeView.OnViewHidden += OnStoreHidden;
	}

	/// <summary>
	/// Unsubscribes from the store view if it can still be found, and applies a gear refresh
	/// deferred by OnGearListChanged.
	/// </summary>
	private void OnStoreHidden()
	{
		StoreTabsPopupView storeTabsView = UIC.GetView<StoreTabsPopupView>(false, false);
		if (storeTabsView != null)
			storeTabsView.OnViewHidden -= OnStoreHidden;
		
		if (_gearListDirty)
		{
			RefreshGearDisplay(_currentGearListStartIndex, true);
		}
	}

	void OnReverseSort(iGUI.iGUIElement caller = null)
	{
		ToggleReverseFilter();
	}

	/// <summary>
	/// Browses the whole inventory with no target slot (-1); gear can be viewed and sold but not
	/// equipped, and the reverse sort is reset.
	/// </summary>
	void OnGearInventory(iGUI.iGUIElement caller = null)
	{
		Elements.EditFormation_UnitDetailsCloseButton.enabled = true;
		_currentSlotIndex = -1;
		ShowRosterPanel(false);
		ShowGearPanel(true);
		ClearReverseFilter();
	}

	/// <summary>
	/// Returns to the roster panel and resets the reverse sort.
	/// </summary>
	void OnHeroInventory(iGUI.iGUIElement caller = null)
	{
		ClearGearDetails();
		ShowRosterPanel(true);
		ShowGearPanel(false);
		ClearReverseFilter();
	}

	/// <summary>
	/// Fills the details panel for the item and shrinks the list to make room. A missing definition
	/// shows fixed error text and leaves the list size as it is.
	/// </summary>
	void ShowGearDetails(GearItem item)
	{
		Elements.EditFormation_GearDetailsPanel.enabled = true;

		GearDefinitionDO gearDef = item.gearDomain.GearDefintion;
		if (gearDef == null)
		{
			Elements.EditFormation_GearDetailTitle.label.text = "Unknown Gear";
			Elements.EditFormation_GearGroupText.label.text = "Undefined";
			Elements.EditFormation_GearDetailText.label.text = "ERROR: Gear was not located in definition set.";
			return;
		}
		Elements.EditFormation_GearDetailTitle.label.text = _localizationManager.Localize(gearDef.Title);
		Elements.EditFormation_GearRarityText.label.text = GearUtil.BuildRarityString(gearDef, _localizationManager);
		Elements.EditFormation_GearGroupText.label.text = GearUtil.BuildGroupString(gearDef, _localizationManager);
		Elements.EditFormation_GearDetailText.label.text = GearUtil.BuildDescriptionString(gearDef, _localizationManager);
		
		// Only show equip button if a unit is selected, and can wear the gear
		Elements.EditFormation_EquipButton.enabled = _currentSlotIndex >= 0;
		// -1 is the no-target-slot marker set by OnGearInventory and GearEquipSucceeded.
		Elements.EditFormation_NoHeroText.enabled = _currentSlotIndex == -1;
		if (_unit != null)
		{
			// Gear the unit cannot wear or already wears stays clickable but is drawn at half
			// opacity; OnEquipGear explains the refusal.
			Elements.EditFormation_EquipButton.opacity = GearUtil.UnitCanWearGear(_unit.UnitDef, gearDef)
			                                             && !GearUtil.UnitIsWearingGear(_unit, gearDef) ? 1 : 0.5f;
		}
		
		Elements.EditFormation_GearDetailsPanel.refreshRect();

		AdjustGearListSizeAndPosition();
	}

	bool IsGearDetailsVisible()
	{
		return Elements.EditFormation_GearDetailsPanel.enabled;
	}

	void ClearGearDetails()
	{
		if (_selectedGear != null)
		{
			_selectedGear.gearElements.Highlighted = false;
		}
		_selectedGear = null;
		Elements.EditFormation_GearDetailsPanel.enabled = false;
		RestoreGearListSizeAndPosition();
	}

	/// <summary>
	/// Returns every gear element under the grid, inactive ones included, to the pool and removes
	/// its click handler before the item list is emptied.
	/// </summary>
	void ClearGearItems()
	{
		// Had to iterate over all children as there wasn't a great way to ensure that we got the GearSlotSmartElements
		// and cleaned it up properly.
		GearSlotSmartElements[] children = Elements.EditFormation_GearGridView.GetComponentsInChildren<GearSlotSmartElements>(true);
		foreach (GearSlotSmartElements child in children)
		{
			if (child == null)
			{
				continue;
			}

			child.OnSlotClicked -= OnGearClicked;
			_gearObjectPool.CleanElement(child.gameObject);
		}

		_gearInList.Clear();
	}

	/// <summary>
	/// Replaces the grid contents with pooled elements for the given page, resetting the scroll to
	/// the top.
	/// </summary>
	void CreateGearItems(List<GearDO> gearList)
	{
		ClearGearItems();
		
		Elements.EditFormation_GearGridView.setScrollPosition(Vector2.zero);
		int slotCount = 0;
		foreach (GearDO gear in gearList)
		{
			GearItem item = new GearItem();
			item.gearDomain = gear;
			item.gearElements = SmartObjectUtil.PushListItemWithAllocatedElement<GearSlotSmartElements>(
				Elements.EditFormation_GearGridView,
				_gearObjectPool.GetElement(),
				iGUI.iGUIPushElementMode.alignByOrderInClipSpace);

			item.gearElements.Initialize(delegate {});
			item.gearElements.GearId = gear.DefinitionId;
			// Numbered from 0 in the same order as _gearInList, which OnGearClicked relies on.
			item.gearElements.SlotIndex = slotCount++;
			item.gearElements.Highlighted = false;
			item.gearElements.OnSlotClicked += OnGearClicked;
			
			_gearInList.Add(item);
		}

		Elements.EditFormation_GearGridView.refreshRect();
		Elements.EditFormation_GearGrid.UpdateLayout(true);
	}

	/// <summary>
	/// Copies the domain's filtered gear for the selected category, so later domain changes do not
	/// alter this page list.
	/// </summary>
	List<GearDO> GetGear()
	{
		return new List<GearDO>
			(_domain.GearList.FindGearForFilter(Elements.EditFormation_GearCategoryFilter.CurrentCategory));
	}

	/// <summary>
	/// Filter callback: with no selected unit nothing counts as equippable. Otherwise the unit must
	/// be able to wear the gear and not already wear it.
	/// </summary>
	bool OnCheckCanEquip(GearDO gear)
	{
		if (_unit == null)
		{
			return false;
		}
		
		bool canEquip = GearUtil.UnitCanWearGear(_unit.UnitDef, gear.GearDefintion)
			&& !GearUtil.UnitIsWearingGear(_unit, gear.GearDefintion);
		if (_unitDetails.IsPrestigeGearSlot(_currentSlotIndex))
		{
			// A prestige target slot also requires Legendary or Mythic rarity.
			canEquip = canEquip && (gear.Rarity == RarityEnum.Legendary || gear.Rarity == RarityEnum.Mythic);
			
		}
		return canEquip;
	}


	/// <summary>
	/// A new category always restarts at the first page.
	/// </summary>
	void OnGearCategoryChanged(GearCategories newCategory)
	{
		RefreshGearDisplay(0);
	}

	/// <summary>
	/// While the category list is open, the grid is hidden and any gear details are closed.
	/// </summary>
	void OnGearCategoryShown()
	{
		ClearGearDetails();
		Elements.EditFormation_GearGridView.enabled = false;
	}

	void OnGearCategoryHidden()
	{
		Elements.EditFormation_GearGridView.enabled = true;
	}
	#endregion

	#region Backend Methods
	/// <summary>
	/// Asks the server to put the gear into the unit's slot. Succeeded still has to check the
	/// response code, because the server can refuse with a code of its own.
	/// </summary>
	private void SendEquipGear(string unitUuid, int gearSlot, string gearId)
	{
		_assignGearService.Call(
			new ServiceActions
			{
				Succeeded = GearEquipSucceeded, 
				Failed = GearEquipFailed,
				CustomBlocking = true,
				ResubmitOnTimeout = true,
				ClearServiceCacheOnTimeout = true
			}, 
			new AssignGearRequest
			{
				GearId = gearId,
				UnitGearSlot = gearSlot,
				UnitId = unitUuid
			});
	}

	/// <summary>
	/// Maps known gear failure codes to localized text; any other code gives a fixed English
	/// message.
	/// </summary>
	private string LocalizeResponseCode(GearResponseCode code)
	{
		string message = string.Empty;
		
		switch (code)
		{
			case GearResponseCode.RESPONSE_CATEGORY_EXCLUSION:
				message = _localizationManager.Localize("GEAR_EQUIP_FAIL_CATEGORY_LIMIT_CONFIRM");
				break;
			case GearResponseCode.RESPONSE_DUPLICATE_GEAR:
				message = _localizationManager.Localize("GEAR_EQUIP_FAIL_DUPLICATE_CONFIRM");
				break;
			case GearResponseCode.RESPONSE_AURAS_CANNOT_STACK:
				message = _localizationManager.Localize("GEAR_EQUIP_FAIL_DEFENDER_CONFIRM");
				break;
			case GearResponseCode.RESPONSE_INVALID_PRESTIGE_GEAR:
				message = _localizationManager.Localize("GEAR_EQUIP_FAIL_INVALID_PRESTIGE_GEAR");
				break;
			default:
				message = "Unexpected error occurred.";
				break;
		}
		
		return message;
	}
	
	/// <summary>
	/// On success, refreshes the list in place and reloads _unit from the roster, then moves the
	/// target to the first empty slot. For example, with 3 slots and slots 0 and 1 filled it picks
	/// 2; with all filled it stays -1 and nothing is highlighted.
	/// </summary>
	private void GearEquipSucceeded()
	{
		if (_assignGearService.LastResponseCode != GearResponseCode.RESPONSE_SUCCESS)
		{
			_messageManager.ShowMessage(string.Empty, LocalizeResponseCode(_assignGearService.LastResponseCode), null, string.Empty);
			return;
		}

		AudioPoolSystem.Instance.PlaySoundEffect(AudioPoolSystem.Instance.UIEquipGear);

		ClearGearDetails();
		RefreshGearDisplay(_currentGearListStartIndex, true);

		_unit = _domain.Roster.GetUnitByUuid(_unit.UUID);
		_unitDetails.ShowSpecificUnit(_unit);

		_currentSlotIndex = -1;
		for (int i = 0, max = _unit.UnitDef.NumGearSlots; i < max; ++i)
		{
			if (!_unit.HasGearInSlot(i))
			{
				_currentSlotIndex = i;
				break;
			}
		}

		if (_currentSlotIndex != -1)
		{
			_unitDetails.HighlightGearSlot(_currentSlotIndex);
		}

		_domain.GearList.FilterSorter.RebuildFilteredGear();
		Elements.EditFormation_GearCategoryFilter.UpdateCategoryButtonLayout();
	}
	
	/// <summary>
	/// Only closes the gear details; the list and unit are left as they were.
	/// </summary>
	private void GearEquipFailed(string error)
	{
		ClearGearDetails();
	}
	
	/// <summary>
	/// Asks the server to sell the gear; SellGearSucceeded checks the response code before
	/// refreshing.
	/// </summary>
	private void SendSellGear(string gearId)
	{
		_sellGearService.Call(
			new ServiceActions
			{
				Succeeded = SellGearSucceeded, 
				Failed = SellGearFailed,
				CustomBlocking = true,
				ResubmitOnTimeout = true,
				ClearServiceCacheOnTimeout = true
			}, 
			new SellGearRequest
			{
				GearId = gearId,
			});
	}

	/// <summary>
	/// A non-success code shows its message and leaves the list as it is; a success refreshes the
	/// current page in place.
	/// </summary>
	private void SellGearSucceeded()
	{
		if (_sellGearService.LastResponseCode != GearResponseCode.RESPONSE_SUCCESS)
		{
			_messageManager.ShowMessage(string.Empty, LocalizeResponseCode(_sellGearService.LastResponseCode), null, string.Empty);
			return;
		}

		AudioPoolSystem.Instance.PlaySoundEffect(AudioPoolSystem.Instance.UISellGear);

		ClearGearDetails();
		RefreshGearDisplay(_currentGearListStartIndex, true);
	}

	private void SellGearFailed(string error)
	{
		ClearGearDetails();
	}

	/// <summary>
	/// Sends the tome use for the unit; on success the roster, squad and unit details are rebuilt.
	/// </summary>
	private void SendUseTome(string unitUuid)
	{
		_evoUpgradeUnitService.Call(
				new ServiceActions
			{
				Succeeded = EvoUpgradeUnitSucceeded, 
				Failed = EvoUpgradeUnitFailed,
				CustomBlocking = true,
				ResubmitOnTimeout = true,
				ClearServiceCacheOnTimeout = true
			}, 
			new EvoUpgradeUnitRequest
			{
				UnitId = unitUuid
			});
	}

	/// <summary>
	/// Ascension changes unit data, so the roster and squad are rebuilt and _unit is reloaded
	/// before the details panel is redrawn.
	/// </summary>
	private void EvoUpgradeUnitSucceeded()
	{
		SetRoster(false);
		UpdateCurrentlyDisplayedSquad();
		_unit = _domain.Roster.GetUnitByUuid(_unit.UUID);
		_unitDetails.ShowSpecificUnit(_unit);
		_unitDetails.HighlightGearSlot(_currentSlotIndex);

		Elements.EditFormation_UnitCategoryFilter.UpdateCategoryButtonLayout();
	}

	private void EvoUpgradeUnitFailed(string error)
	{
	}

	/// <summary>
	/// Plays the coin sound when the request is sent, before the server answers.
	/// </summary>
	private void SendPurchasePrestigeSlot(string unitUuid)
	{
		AudioPoolSystem.Instance.PlayCoinSound();
		_buyPrestigeSlotService.Call(
			new ServiceActions
			{
				Succeeded = PrestigePurchaseSucceeded, 
				Failed = PrestigePurchaseFailed,
				CustomBlocking = true,
				ResubmitOnTimeout = true,
				ClearServiceCacheOnTimeout = true
			}, 
			new BuyPrestigeSlotRequest
			{
				UnitId = unitUuid
			});
	}
	
	/// <summary>
	/// Insufficient gems gets a localized header and body; any other failure gets a generic text.
	/// Success rebuilds the roster, squad and details as after ascension.
	/// </summary>
	private void PrestigePurchaseSucceeded()
	{
		if (_buyPrestigeSlotService.LastResponseCode != PrestigeSlotCode.PRESTIGE_SUCCESS)
		{
			string message = string.Empty;
			string title = string.Empty;
			switch (_buyPrestigeSlotService.LastResponseCode)
			{
				case PrestigeSlotCode.PRESTIGE_INSUFFICIENT_GEMS:
					// Show a message stating that they were unable to afford the current slot.
					title = _localizationManager.Localize("MESSAGE_CANT_AFFORD_HEADER");
					message = _localizationManager.Localize("MESSAGE_CANT_AFFORD_BODY");
					break;
				default:
					message = "Unexpected error occurred.";
					break;
			}
			_messageManager.ShowMessage(title, message, null, string.Empty);
			return;
		}
		SetRoster(false);
		UpdateCurrentlyDisplayedSquad();
		_unit = _domain.Roster.GetUnitByUuid(_unit.UUID);
		_unitDetails.ShowSpecificUnit(_unit);
		_unitDetails.HighlightGearSlot(_currentSlotIndex);
		
		Elements.EditFormation_UnitCategoryFilter.UpdateCategoryButtonLayout();
	}
	
	private void PrestigePurchaseFailed(string error)
	{
	}

	/// <summary>
	/// Refreshes in place at once, unless the store popup is visible; then it marks the list dirty
	/// for OnStoreHidden.
	/// </summary>
	void OnGearListChanged()
	{
		if (!UIC.IsVisible<StoreTabsPopupView>())
		{
			RefreshGearDisplay(_currentGearListStartIndex, true);
		}
		else
		{
			_gearListDirty = true;
		}
	}
	#endregion

	/// <summary>
	/// Shrinks the gear grid to the bounds the elements give for an open details panel. If the
	/// selected item leaves the visible area, the scroll moves by the height lost; a grid that went
	/// from 500 to 300 high scrolls down 200.
	/// </summary>
	void AdjustGearListSizeAndPosition()
	{
		// Get old height
		float oldHeight = Elements.EditFormation_GearGridView.rect.height;
		
		// Adjust list area to just account for selector height.
		Rect pos = Elements.EditFormation_GearGridView.positionAndSize;
		pos.yMin = Elements.GearList_DetailsPanelTop;
		pos.yMax = Elements.GearList_DetailsPanelHeight;
		Elements.EditFormation_GearGridView.setPositionAndSize(pos);

		// Check that selected item is still visible, and if not move it up on screen.
		Rect selectPos = _selectedGear.gearElements.SlotContainer.positionAndSize;
		Rect visibleArea = new Rect(0, Elements.EditFormation_GearGridView.scrollPosition.y,
			Elements.EditFormation_GearGridView.rect.width, Elements.EditFormation_GearGridView.rect.height);
		if (!visibleArea.Overlaps(selectPos))
		{
			Vector2 oldScrollPos = Elements.EditFormation_GearGridView.scrollPosition;
			oldScrollPos.y += oldHeight - Elements.EditFormation_GearGridView.rect.height;
			Elements.EditFormation_GearGridView.setScrollPosition(oldScrollPos);
		}
	}

	/// <summary>
	/// Puts back the grid bounds captured in UIC_OnReadyToShow.
	/// </summary>
	void RestoreGearListSizeAndPosition()
	{
		Rect pos = Elements.EditFormation_GearGridView.positionAndSize;
		pos.yMin = _gearList_DetailsPanelTop;
		pos.yMax = _gearList_DetailsPanelHeight;
		Elements.EditFormation_GearGridView.setPositionAndSize(pos);
	}

	/// <summary>
	/// Marks the quest and battle buttons passive while the details panel is open, and active again
	/// when it closes.
	/// </summary>
	protected void EnableQuestAndBattleButtons(bool isEnabled)
	{
		Elements.EditFormationQuestButton.passive = !isEnabled;
		Elements.EditFormationBattleButton.passive = !isEnabled;
	}


	/// <summary>
	/// Returns the element the first-time flow should highlight, or null for types this screen does
	/// not handle.
	/// </summary>
	public override MonoBehaviour GetElementForFtue(FtueHighlightedElements elementType)
	{
		if (elementType == FtueHighlightedElements.EditFormation_NewUnitButton)
		{
			// We want to return the button of the unit that was unlocked
			int maxRarity = -1;
			UnitDragObject newUnit = null;
			for (int i = 0; i < _dragUnits.NumberOfItems; ++i)
			{
				UnitDragObject unit = _dragUnits.GetUnitAtIndex(i);
				// Strictly greater, so among units of equal top rarity the one with the lowest
				// index wins; TriggerButtonEvent uses the same rule.
				if (unit.Definition.Rarity > maxRarity)
				{
					maxRarity = unit.Definition.Rarity;
					newUnit = unit;
				}
			}
			return newUnit.Elements.UnitButton;
		}
		else if (elementType == FtueHighlightedElements.EditFormation_RuneButton)
		{
			return _navBar.RunesButton;
		}
		else if (elementType == FtueHighlightedElements.EditFormation_QuestButton)
		{
			return Elements.EditFormationQuestButton;
		}
		else if (elementType == FtueHighlightedElements.UnitDetails_UnitPanelButton)
		{
			return Elements.EditFormation_UnitDetailsContainer;
		}

		return null;
	}

	/// <summary>
	/// Performs the highlighted element's action for the first-time flow and always reports it
	/// handled.
	/// </summary>
	public override bool TriggerButtonEvent(FtueHighlightedElements elementType)
	{
		if (elementType == FtueHighlightedElements.EditFormation_NewUnitButton)
		{
			// Dragging stays locked from the new-unit step until the unit panel button step closes
			// the details.
			isDraggingLocked = true;
			int maxRarity = -1;
			string newId = string.Empty;
			for (int i = 0; i < _dragUnits.NumberOfItems; ++i)
			{
				UnitDragObject unit = _dragUnits.GetUnitAtIndex(i);
				if (unit.Definition.Rarity > maxRarity)
				{
					maxRarity = unit.Definition.Rarity;
					newId = unit.Domain.UUID;
				}
			}
			DisplayUnitPanel(newId);
		}
		else if (elementType == FtueHighlightedElements.EditFormation_RuneButton)
		{
			OnRunes();
		}
		else if (elementType == FtueHighlightedElements.EditFormation_QuestButton)
		{
			OnQuest();
		}
		else if (elementType == FtueHighlightedElements.UnitDetails_UnitPanelButton)
		{
			OnCloseUnitDetails();
			isDraggingLocked = false;
		}

		return true;
	}

	/// <summary>
	/// For the first add-to-squad step, clicks down on units in roster order until one produces a
	/// drag object, then drops that unit in the world. Every path returns false.
	/// </summary>
	public override bool SimDefFtueAction(FtueScriptStep step)
	{
		if (step.ScriptStepEvent == FtueScriptEvents.UnitAddedToSquad && FTUEManager.Instance.LastEventReceived != FtueScriptEvents.UnitAddedToSquad)
		{
			// Handle where we need to choose which unit to start moving first
			UnitDragObject unit = null;
			for (int i = 0; i < _dragUnits.NumberOfItems; ++i)
			{
				unit = _dragUnits.GetUnitAtIndex(i);
				// A second click-down is sent once a drag object exists, and the drop is then made
				// with that unit's UUID.
				this.UnitItemClickedDown(unit.Domain.UUID);
				if (dragUnitSmartPrefab != null)
				{
					this.UnitItemClickedDown(unit.Domain.UUID);
					HandleReleaseUnitInWorld(unit.Domain.UUID);
					break;
				}
			}
			
			return false;
		}
		else
		{
			base.SimDefFtueAction(step);
		}
	
		return false;
	}

	#region Tooltips
	/// <summary>
	/// Tooltips are suppressed while the first-time flow owns input, and for roster elements while
	/// the unit details are open; otherwise the base rule applies.
	/// </summary>
	public override bool IsTooltipShouldBeShown()
	{
		// Don't display any tooltips when FTUE overrides input
		if (FTUEManager.Instance.IsFtueOverridingInput())
		{
			return false;
		}

		// Checking if we have open unit details and disable tooltips for roster in this case
		if (IsUnitDetailsEnabled() && !_unitDetails.IsCurrentTooltipBelongsToUnitSmart())
		{
			return false;
		}

		return base.IsTooltipShouldBeShown();
	}
	#endregion
}
