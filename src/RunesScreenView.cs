/*
 * Drives the runes screen. While loading, it gathers rune-activation effects and one unit prefab
 * per occupied squad cell plus the giant, either reusing handles passed in transition info or
 * loading them from the resource cache. A Waiter finishes loading only after both sets are ready,
 * and loaded units are parented to the roster grid's positions. Nav bar buttons and Home go
 * through SaveAndGoToScreen, which lets the equip popup settle unapplied rune changes before
 * GoToState enters the next state. The _shouldSendUnitsToNextScreen flag decides who owns the unit
 * handles: when set, they are passed on in transition info; otherwise UIC_Hide releases them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RunesScreenView : ScreenView, IItemEquipPopupParentController
{
	/// <summary>
	/// Transition-info key for a List&lt;ResourceHandle&gt; of unit prefabs passed between screens;
	/// it is read in UIC_LoadUIResources and written in GoToState.
	/// </summary>
	public const string UNIT_RESOURCE_HANDLES_INFO_KEY = "UNIT_RESOURCE_HANDLES";
	public const string RUNE_ACTIVATED_VFX_PREFAB_NAME = "vfx.fx_runeonunit_pre";

	private RunesScreenElements Elements { get { return _elements as RunesScreenElements; } }


	public override bool InputEnabled
	{
		get { return base.InputEnabled;  }
		set
		{
			// Do nothing, as we don't want our input to ever get disabled
		}
	}

	private HeroesScreensNavSmartElements _navBar;

	private CombatGridComponent _squadGrid;
	/// <summary>
	/// Unit prefab handles keyed by unit uuid, covering squad cells and the giant; Dictionary.Add
	/// throws on a repeated uuid, so the dictionary is cleared before it is filled again.
	/// </summary>
	private Dictionary<string, ResourceHandle> _unitResourceHandles = new Dictionary<string, ResourceHandle>();
	/// <summary>
	/// Holds one activation effect per grid position plus one for the giant; it is set to an empty
	/// list on load failure so PlayRuneActivationFX can return on Count 0.
	/// </summary>
	private List<ResourceHandle> _runeActivationVFX;

	/// <summary>
	/// When true, unit handles go to the next state through transition info and are not released in
	/// UIC_Hide; OnSquad and a purchased slot unlock set it, and each resource load resets it.
	/// </summary>
	private bool _shouldSendUnitsToNextScreen;

	/// <summary>
	/// Collects the two readiness signals, activation effects and unit prefabs, and invokes the
	/// load callback once both have been called.
	/// </summary>
	private readonly Waiter _loadUIResourcesWaiter = new Waiter();

	private IItemEquipPopupController _popup;

	public override bool UIC_Initialize(UIC_Callback callback)
	{
		SetPrefab("RunesScreenV");
		PrepareNavBar();

		return base.UIC_Initialize(callback);
	}

	private void PrepareNavBar()
	{
		_navBar = GlobalUi.Instance.Top.GetNavBar();
		_navBar.SetRunesScreenActive();

		// Each handler is wrapped with AsyncBlockAction; the gallery handler passes disabled
		// overlay mode, while the others pass no mode.
		_navBar.FortifyButtonClickedCallback = AsyncBlockAction(OnFortify);
		_navBar.ConsumeButtonClickedCallback = AsyncBlockAction(OnConsumeSelect);
		_navBar.SquadButtonClickedCallback = AsyncBlockAction(OnSquad);
		_navBar.GalleryButtonClickedCallback = AsyncBlockAction(OnGallery, BusyOverlay.BusyOverlayMode.disabled);

		_navBar.gameObject.SetActive(true);
		_navBar.InteractionEnabled = true;
	}

	public override bool UIC_Destroy(UIC_Callback callback)
	{
		// Hides the nav bar before dropping the reference, since the bar comes from the global top
		// UI and is not created by this view.
		_navBar.ShowHeroScreenNavBar(false);

		// Only the dictionary is emptied here; unit handles are released in UIC_Hide, or not at
		// all when they were sent on.
		_unitResourceHandles.Clear();
		_navBar = null;

		// Releases every activation effect handle loaded by LoadActivationVFX.
		foreach (ResourceHandle handle in _runeActivationVFX)
		{
			handle.Release();
		}
		_runeActivationVFX.Clear();


		return base.UIC_Destroy(callback);
	}

	public override bool UIC_LoadState(UIC_Callback callback)
	{
		// The roster grid is captured during state loading because LoadActivationVFX and unit
		// placement in UIC_LoadUIResources both read its positions.
		_squadGrid = WorldSceneSystem.Instance.RosterGrid;

		return base.UIC_LoadState(callback);
	}

	public override bool UIC_LoadUIResources(UIC_Callback callback = null)
	{
		if (!base.UIC_LoadUIResources())
		{
			return false;
		}

		// Both readiness methods are registered before any load starts, since either can be
		// signalled at once; UnitPrefabsReady is called directly when handles are transferred or
		// the squad is empty.
		_loadUIResourcesWaiter.Wait(ActivationVfxReady)
				.Wait(UnitPrefabsReady)
				.OnFinished(() => { callback(this, true); } );

		// Reset on every load so that an earlier trip to the squad screen does not make this visit
		// hand its units on.
		_shouldSendUnitsToNextScreen = false;

		LoadActivationVFX();

		// Handles arrive here when the previous screen sent its unit list, as GoToState does; the
		// value is cast straight from the Hashtable.
		List<ResourceHandle> transferredResourceHandles = TransitionInfo != null && TransitionInfo.ContainsKey(UNIT_RESOURCE_HANDLES_INFO_KEY)
			? (List<ResourceHandle>) TransitionInfo[UNIT_RESOURCE_HANDLES_INFO_KEY] : null;
		if (transferredResourceHandles != null) // Handles transfer via transition info should be just copied into a dictionary
		{
			foreach (ResourceHandle handle in transferredResourceHandles)
			{
				// Each uuid is read back from the prefab's UnitStats, which was stamped when the
				// units were placed.
				GameObject unitPrefab = handle.Get() as GameObject;
				string uuid = unitPrefab.GetComponent<UnitStats>().uuid;

				_unitResourceHandles.Add(uuid, handle);
			}

			UnitPrefabsReady();
		}
		else // Handles ownership should transfer to current context, so we load prefabs from scratch
		{
			PopulateUnitPrefabs();
		}

		return true;
	}

	private void LoadActivationVFX()
	{
		List<string> vfxNamesList = new List<string>();
		// Asks for the same effect name once per slot, so the cache returns that many handles; for
		// example, 6 positions give 7 entries.
		for (int i = 0; i < _squadGrid.PlayerPositions.Length + 1; ++i) // Amount of positions + giant position
		{
			vfxNamesList.Add(RUNE_ACTIVATED_VFX_PREFAB_NAME);
		}

		ResourceCache.Instance.GetResources(
			vfxNamesList,
			(resources, extraPayload) =>
				{
					// All copies come back as one list of handles under the single effect name,
					// and PlayRuneActivationFX indexes that list.
					_runeActivationVFX = resources.Get(RUNE_ACTIVATED_VFX_PREFAB_NAME);
					ActivationVfxReady();
				},
			null,
			(error, extraPayload) =>
				{
					// On failure the effect list is left empty rather than null and readiness is
					// still signalled, so loading goes on without effects.
					this.LogError("Couldn't load rune activation VFX: " + error.ErrorMessage);
					_runeActivationVFX = new List<ResourceHandle>();
					ActivationVfxReady();
				},
			null,
			false, true);
	}

	private void ActivationVfxReady()
	{
		// Marks this signal done in the Waiter, which runs the load callback once UnitPrefabsReady
		// has also been called.
		_loadUIResourcesWaiter.Called(ActivationVfxReady);
	}

	/// <summary>
	/// Clears each unit's press handler and uuid before releasing its handle; the dictionary itself
	/// stays filled, and UpdateCurrentlyDisplayedSquad clears it afterwards.
	/// </summary>
	private void ReleaseUnitResourceHandles()
	{
		foreach (ResourceHandle handle in _unitResourceHandles.Values)
		{
			GameObject obj = handle.Get() as GameObject;

			UnitActionsController actionsController = obj.GetComponent<UnitActionsController>();
			actionsController.interactionHandler.UnitPressed = null;

			obj.GetComponent<UnitStats>().uuid = null;

			handle.Release();
		}
	}

	private void PopulateUnitPrefabs()
	{
		List<string> resourceNamesToLoad = new List<string>();
		// The first pass only collects prefab names, one entry per occupied cell, so a unit type
		// is requested as many times as it appears; cells with a null or empty uuid are skipped.
		_domain.Squads.CurrentSquad.Cells.ForEach(squadCell =>
													{
														if (string.IsNullOrEmpty(squadCell.UUID))
														{
															return;
														}

														UnitDefinitionDO unitDef = _domain.Roster.GetUnitByUuid(squadCell.UUID).UnitDef;
														resourceNamesToLoad.Add(unitDef.UnitPrefab);
													});
		// The giant's prefab is requested in addition to the regular cells.
		if (!string.IsNullOrEmpty(_domain.Squads.CurrentSquad.GiantUnitId))
		{
			UnitDefinitionDO unitDef = _domain.Roster.GetUnitByUuid(_domain.Squads.CurrentSquad.GiantUnitId).UnitDef;
			resourceNamesToLoad.Add(unitDef.UnitPrefab);
		}

		// With no units there is nothing to load, so readiness is signalled at once.
		if (resourceNamesToLoad.Count == 0)
		{
			UnitPrefabsReady();
			return;
		}

		ResourceCache.Instance.GetResources(
			resourceNamesToLoad,
			(resources, extraPayload) =>
				{
					// Counts the handles already taken per prefab name, so two cells sharing a
					// prefab get successive list entries: the first cell index 0, the second index
					// 1.
					Dictionary<string, int> resourceListsCounters = new Dictionary<string, int>();

					// Normal units loading
					_domain.Squads.CurrentSquad.Cells.ForEach(squadCell =>
																{
																	if (string.IsNullOrEmpty(squadCell.UUID))
																	{
																		return;
																	}

																	UnitDefinitionDO unitDef = _domain.Roster.GetUnitByUuid(squadCell.UUID).UnitDef;

																	// Reads this prefab's count (0 if new), takes that
																	// handle, and post-increments so the stored value
																	// points at the next free entry.
																	int index = resourceListsCounters.ContainsKey(unitDef.UnitPrefab) ? resourceListsCounters[unitDef.UnitPrefab] : 0;
																	ResourceHandle handle = resources[unitDef.UnitPrefab][index++];

																	GameObject unitPrefab = handle.Get() as GameObject;
																	unitPrefab.SetActive(true);
																	_unitResourceHandles.Add(squadCell.UUID, handle);

																	UnitActionsController actionsController = unitPrefab.GetComponent<UnitActionsController>();
																	// Clears any press handler on the prefab so pressing
																	// a unit on this screen triggers nothing.
																	actionsController.interactionHandler.UnitPressed = null;

																	UnitStats unitStats = unitPrefab.GetComponent<UnitStats>();
																	// Stamps the squad uuid so that a screen receiving
																	// these handles can key them again, as
																	// UIC_LoadUIResources does.
																	unitStats.uuid = squadCell.UUID;

																	unitPrefab.GetComponent<UnitCharacterBase>().SetUnitBasePrefabName(unitDef.BasePrefab);
																	unitPrefab.GetComponent<UnitCharacterBase>().SetFactionPrefabName(unitDef.FactionPrefab);

																	// Parents the unit to its grid cell and copies the
																	// cell's position and rotation, then points the unit
																	// along world -X.
																	GameObject squadCellTransform = _squadGrid.GetPlayerPos(squadCell.x, squadCell.y);
																	unitPrefab.transform.parent = squadCellTransform.transform;
																	unitPrefab.transform.position = squadCellTransform.transform.position;
																	unitPrefab.transform.rotation = squadCellTransform.transform.rotation;
																	unitPrefab.transform.forward = Vector3.left;

																	actionsController.unitCharacterBase.OrientBaseToZAxis();

																	// Remove then Add stores the incremented index;
																	// after a prefab's first use, the stored value
																	// becomes 1.
																	if (resourceListsCounters.ContainsKey(unitDef.UnitPrefab))
																	{
																		resourceListsCounters.Remove(unitDef.UnitPrefab);
																	}
																	resourceListsCounters.Add(unitDef.UnitPrefab, index);
																});

					// Giant loading
					if (!string.IsNullOrEmpty(_domain.Squads.CurrentSquad.GiantUnitId))
					{
						UnitDefinitionDO unitDef = _domain.Roster.GetUnitByUuid(_domain.Squads.CurrentSquad.GiantUnitId).UnitDef;

						// The giant takes the first handle listed for its prefab name through
						// GetFirst.
						ResourceHandle handle = resources.GetFirst(unitDef.UnitPrefab);

						GameObject unitPrefab = handle.Get() as GameObject;
						unitPrefab.SetActive(true);

						UnitActionsController actionsController = unitPrefab.GetComponent<UnitActionsController>();
						actionsController.interactionHandler.UnitPressed = null;

						UnitStats unitStats = unitPrefab.GetComponent<UnitStats>();
						unitStats.uuid = _domain.Squads.CurrentSquad.GiantUnitId;

						unitPrefab.GetComponent<UnitCharacterBase>().SetUnitBasePrefabName(unitDef.BasePrefab);
						unitPrefab.GetComponent<UnitCharacterBase>().SetFactionPrefabName(unitDef.FactionPrefab);

						GameObject squadCellTransform = _squadGrid.PlayerGiantPosition.gameObject;
						unitPrefab.transform.parent = squadCellTransform.transform;
						unitPrefab.transform.position = squadCellTransform.transform.position;
						unitPrefab.transform.rotation = squadCellTransform.transform.rotation;
						unitPrefab.transform.forward = Vector3.left;

						actionsController.unitCharacterBase.OrientBaseToZAxis();

						_unitResourceHandles.Add(_domain.Squads.CurrentSquad.GiantUnitId, handle);
						// The giant's vertical offset is applied at the end of the frame by
						// UpdateGiantUnitOffset, after the transform above is set.
						_coroutineCreator.StartCoroutine(UpdateGiantUnitOffset(unitPrefab, actionsController));
					}

					UnitPrefabsReady();
				},
			null,
			(error, extraPayload) =>
				{
					this.LogError("Failed to load units" + error.ErrorMessage);
					// Go on to the main menu... not the best, but some feedback is better than stuck in an endless loop...
					StateController.Instance.EnterState<MainScreenState>(null, BusyOverlay.BusyOverlayMode.disabled);
				},
			null,
			false, true);
	}

	private void UnitPrefabsReady()
	{
		_loadUIResourcesWaiter.Called(UnitPrefabsReady);
	}

	public override void UIC_OnReadyToShow()
	{
		base.UIC_OnReadyToShow();
		// Routes the global Home button to OnHome while this screen is up; UIC_Hide restores the
		// default action.
		GlobalUi.Instance.Top.Home = OnHome;
	}

	public override bool UIC_Show(UIC_Callback callback)
	{
		_navBar.LocalizeStrings();

		AudioPoolSystem.Instance.StartUIMusic(true);

		//hide loading screen
		UIC.DestroyView<LoadingScreenView>();
		_navBar.ShowRuneBadge(_domain.Runes.GetNumberOfRunesToShowOnBadgeString());
		_navBar.ShowGalleryBadge(_domain.UnitDefinitions.GetNumberOfNewUnitsToShowOnBadgeString());
		_navBar.ShowHeroScreenNavBar(true);

		// Subscribed here and unsubscribed in UIC_Hide, so slot purchases redirect only while the
		// screen is shown.
		_domain.Squads.NumberOfSlotsChanged += OnNumberOfSquadSlotsChanged;

		Hashtable parentParams = new Hashtable();
		parentParams.Add("PopupParentController", this);
		// The show callback fires only once the equip popup is shown, not when base show returns,
		// so base gets a null callback.
		ItemEquipPopupView popupView = UIC.ShowView<ItemEquipPopupView>(parentParams, true, (view, result) => { callback(this, true); } );
		// SaveAndGoToScreen and OnGallery need this popup controller to check for unapplied rune
		// changes.
		_popup = popupView.Controller;
		return base.UIC_Show(null);
	}

	public void OnEquipPopupRevealed()
	{
		_navBar.ShowHeroScreenNavBar(true);
		_navBar.ShowGalleryBadge(_domain.UnitDefinitions.GetNumberOfNewUnitsToShowOnBadgeString());
	}

	public void OnEquipPopupOccluded()
	{
		_navBar.ShowHeroScreenNavBar(false);
	}

	public override bool UIC_Hide(UIC_Callback callback)
	{
		// Gives the Home button back to the global default action.
		GlobalUi.Instance.Top.Home = GlobalUi.Instance.Top.DefaultHomeAction;

		// When units are not handed on, this screen still owns them and releases them; an empty
		// current squad falls back to the main squad first.
		if (!_shouldSendUnitsToNextScreen)
		{
			if (_domain.Squads.CurrentSquad.IsEmpty)
			{
				_domain.Squads.SelectMainSquad();
			}
			ReleaseUnitResourceHandles();
		}

		_domain.Squads.NumberOfSlotsChanged -= OnNumberOfSquadSlotsChanged;

		return base.UIC_Hide(callback);
	}

	public void OnSquadButtonLockedClicked()
	{
		_navBar.ShowHeroScreenNavBar(false);
	}

	public void UpdateCurrentlyDisplayedSquad()
	{
		// Releases the current handles and empties the dictionary before reloading, since
		// reloading adds the same uuids again.
		ReleaseUnitResourceHandles();
		_unitResourceHandles.Clear();

		PopulateUnitPrefabs();
	}

	/// <summary>
	/// Waits for the end of the frame, then lifts the unit by BaseToCharacterOffset relative to its
	/// grid parent.
	/// </summary>
	private IEnumerator UpdateGiantUnitOffset(GameObject unitPrefab, UnitActionsController uac)
	{
		yield return new WaitForEndOfFrame();

		unitPrefab.transform.localPosition = new Vector3(0, uac.BaseToCharacterOffset, 0);
	}

	private void GoToState<TState>(Hashtable transInfo = null) where TState : State, new()
	{
		// When flagged, hands a copy of the unit handles to the next state; a null transInfo is
		// created first so the key can be added.
		if (_shouldSendUnitsToNextScreen)
		{
			if (transInfo == null)
			{
				transInfo = new Hashtable();
			}
			transInfo.Add(UNIT_RESOURCE_HANDLES_INFO_KEY, new List<ResourceHandle>(_unitResourceHandles.Values));
		}

		_stateController.EnterState<TState>(transInfo, BusyOverlay.BusyOverlayMode.existing);
	}

	private void SaveAndGoToScreen<TState>(bool showConfirmSaveDialog = true, Hashtable transInfo = null) where TState : State, new()
	{
		// While the popup shows its replacement confirmation, navigation is dropped and input is
		// unblocked so the user can answer it.
		if (_popup.IsShowingConfirmReplacementMessage())
		{
			UnblockInput();
			return;
		}

		// Navigation waits until the popup resolves unapplied rune changes; the save result is
		// ignored, and the target state is entered either way.
		_popup.CheckForUnappliedRuneChanges(showConfirmSaveDialog, isSaved => GoToState<TState>(transInfo));
	}

	private void OnHome()
	{
		// Home is ignored while the FTUE overrides input.
		if (FTUEManager.Instance.IsFtueOverridingInput())
			return;

		SaveAndGoToScreen<MainScreenState>();
	}

	private void OnFortify()
	{
		AudioPoolSystem.Instance.PlayUIBigButtonClick();
		SaveAndGoToScreen<FortifyScreenState>();
	}

	private void OnConsumeSelect()
	{
		AudioPoolSystem.Instance.PlayUIBigButtonClick();
		SaveAndGoToScreen<ConsumeSelectState>();
	}

	private void OnSquad()
	{
		AudioPoolSystem.Instance.PlayUIBigButtonClick();
		// Set before navigating so that GoToState passes the loaded units to the formation screen
		// and UIC_Hide skips releasing them.
		_shouldSendUnitsToNextScreen = true;
		SaveAndGoToScreen<EditFormationScreenState>();
	}

	private void OnGallery()
	{
		AudioPoolSystem.Instance.PlayUIBigButtonClick();

		// Apply and cancel buttons are turned off, runes refresh if the popup marks them dirty,
		// and input is unblocked once the gallery popup has shown.
		_popup.ToggleApplyCancelButtonContainerEnabled(false);
		_popup.CheckForUnappliedRuneChanges(true, (isSaveOccurring) =>
			{
				_popup.RefreshRunesIfDirty(isSaveOccurring);
				UIC.ShowView<GalleryPopupView>(null, true, (view, result) => { UnblockInput(); }, BusyOverlay.BusyOverlayMode.darkenedScreen);
			});
	}

	/// <summary>
	/// Left empty so passive input mode never changes this screen, matching the InputEnabled
	/// setter.
	/// </summary>
	public override void SetPassiveInputMode(bool passive)
	{
	}

	/// <summary>
	/// The nav bar is locked while a rune is dragged and unlocked again when the drag panel
	/// refreshes.
	/// </summary>
	public void OnStartedRuneDragging()
	{
		_navBar.InteractionEnabled = false;
	}

	public void OnRefreshedDragPanel()
	{
		_navBar.InteractionEnabled = true;
	}

	/// <summary>
	/// Plays one effect per occupied player position and one at the giant position, taking effect
	/// handles in order; units at three positions plus a giant use entries 0 to 3. Each effect is
	/// deactivated and then reactivated so it restarts.
	/// </summary>
	public void PlayRuneActivationFX()
	{
		if (_runeActivationVFX.Count == 0)
		{
			return;
		}
		int index = 0;
		foreach (CombatPositionComponent gridPosition in _squadGrid.PlayerPositions)
		{
			if (string.IsNullOrEmpty(_domain.Squads.CurrentSquad.GetUnitAtLocation(gridPosition.CellX, gridPosition.CellY)))
			{
				continue;
			}

			GameObject vfxObject = _runeActivationVFX[index++].Get() as GameObject;
			vfxObject.SetActive(false);
			vfxObject.transform.position = gridPosition.transform.position;
			vfxObject.SetActive(true);
		}

		if (!string.IsNullOrEmpty(_domain.Squads.CurrentSquad.GiantUnitId))
		{
			GameObject vfxObject = _runeActivationVFX[index++].Get() as GameObject;
			vfxObject.SetActive(false);
			vfxObject.transform.position = _squadGrid.PlayerGiantPosition.transform.position;
			vfxObject.SetActive(true);
		}
	}

	public void OnToggleLockUI(bool isLocked)
	{
		// Locking disables Home, the top UI buttons and the nav bar together; unlocking turns them
		// all back on.
		GlobalUi.Instance.Top.HomeButtonActive = !isLocked;
		GlobalUi.Instance.Top.EnableTopUiButtons(!isLocked);
		_navBar.InteractionEnabled = !isLocked;
	}

	#region Ftue related methods

	public override MonoBehaviour GetElementForFtue(FtueHighlightedElements elementType)
	{
		switch (elementType)
		{
			case FtueHighlightedElements.RuneScreen_SquadButton:
				return _navBar.SquadButton;
			default:
				return null;
		}
	}

	/// <summary>
	/// Only the squad button has an action, and the method returns true for every element type.
	/// </summary>
	public override bool TriggerButtonEvent(FtueHighlightedElements elementType)
	{
		switch (elementType)
		{
			case FtueHighlightedElements.RuneScreen_SquadButton:
				OnSquad();
				break;
		}
		return true;
	}

	/// <summary>
	/// Popup parent callbacks that this screen leaves empty.
	/// </summary>
	public void OnActivationButtonsShown(bool shown)
	{
	}

	public void OnActiveRunesChanged()
	{
	}

	public void OnItemEquipPopupViewShown()
	{
	}

	public void OnItemEquipPopupViewHidden()
	{
	}

	#endregion // Ftue related methods

	private void OnNumberOfSquadSlotsChanged(int numberOfSlots, SquadCollectionDO.SlotUnlockMethodType unlockMethod)
	{
		// Only purchased unlocks redirect to the formation screen, at the end of the frame,
		// passing numberOfSlots minus one; for example, 4 slots sends 3.
		if (unlockMethod == SquadCollectionDO.SlotUnlockMethodType.Purchase)
		{
			_coroutineCreator.DelayActionEndOfFrame(() =>
				{
					_shouldSendUnitsToNextScreen = true;
					Hashtable transInfo = new Hashtable();
					transInfo.Add("SQUAD_SLOT_UNLOCKED", numberOfSlots - 1);

					SaveAndGoToScreen<EditFormationScreenState>(transInfo: transInfo);
				});
		}
	}
}
