/*
 * Runs the fortify screen, where the player drags roster units onto a parent drop area and into
 * fortify slots, then confirms or cancels, and can also remove fortifications for gems. Loading
 * happens in two waits: UIC_LoadState waits for two smart object pools, and UIC_LoadUIResources
 * waits for the drag portrait and the unit details panel. UIC_Show then builds the roster and
 * restores a parent and its slots from transition info. Drag state is shared across callbacks:
 * SetupDragging picks the unit, OnDragCallback moves a floating portrait, OnDragEndCallback places
 * it, and DragPanelCleanup resets. UIC_Update pulses slot highlights and opens unit details after
 * a hover delay.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Protos;
using UnityEngine;
using iGUI;

/// <summary>
/// Serves as the context for both collections, which call back into it for pooled portraits, pooled
/// slot elements and per-portrait data.
/// </summary>
public class FortifyScreenView : ScreenView, IDragUnitCollectionContext, IFortifySlotSmartElementCollectionContext
{
	/// <summary>
	/// Key used both ways: UIC_Show reads a FortifyUnitRequest under it from transition info, and
	/// OnApply passes one under it to FortifyConfirmState, so the parent and slot placements can be
	/// rebuilt when the screen is shown again.
	/// </summary>
	public const string FORTIFY_REQUEST = "FORTIFY_REQUEST";
	/// <summary>
	/// Read in UIC_Show only when no fortify request is present; a null or empty value leaves the
	/// screen with no parent selected.
	/// </summary>
	public const string SELECTED_PARENT = "SELECTED_PARENT";

	private const string TITLE_FORMAT_LOC_STRING = "SQUAD_ROSTER_TITLE";

	private const string UNIT_ROSTER_SMART = "UnitSmart";
	private const string FORTIFY_SLOT_SMART = "FortifySlotSmart";
	private const string COMBAT_UNIT_SMART = "ui.CombatUnitSmart";
	private const string NEW_ROSTER_UNIT_DRAG_ROOT = "ui.NewRosterUnitRoot";
	
	/// <summary>
	/// The first five slots go into the top container and the rest into the bottom one, the default
	/// table unlocks this many slots, and container widths are ceil(count / 5) / 2.
	/// </summary>
	public const int NUMBER_OF_SLOTS_PER_ROW = 5;
	/// <summary>
	/// Opacity moves by this much per second, so one sweep from 0.3 to 1.0 takes about 0.7 / 0.55 ≈
	/// 1.27 seconds before the direction flips.
	/// </summary>
	private const float HIGHLIGHT_ANIMATION_SPEED = 0.55f;
	private const float HIGHLIGHT_ANIMATION_MIN = 0.3f;
	private const float HIGHLIGHT_ANIMATION_MAX = 1.0f;
	/// <summary>
	/// calculateCorrectValueAccordingToiGUIElementBehavior pushes any coordinate strictly between
	/// -2 and 2 out to -2 or 2.
	/// </summary>
	private const float MAGIC_CONSTANT_IGUI_STRANGE_BEHAVIOR = 2f;

	private const float SHOW_UNIT_DETAILS_PANEL_DELAY = 0.5f; // half second hover to show unit details panel
	/// <summary>
	/// In UIC_Update this value is compared with the seconds elapsed since unit details were last
	/// shown or closed by hover.
	/// </summary>
	private const float MOUSE_MOVE_THRESHOLD = 1.0f; // lowest allowed diff for drag

	[Inject]
	private IInjector _injector;

	[Inject]
	private IGameContext _gameContext;
	
	[Inject]
	private AudioPoolSystem _audioSystem;
	
	[Inject]
	private RemoveFortifyService _removeFortifyService;

	public override bool ListenForGestureInput { get { return true; } }

	private FortifyScreenElements Elements { get { return (FortifyScreenElements)_elements; } }
	
	/// <summary>
	/// Set for each drag by SetupDragging: 0 for drags started from a slot or the parent button,
	/// and the roster width times DEFAULT_POPUP_FADE_DURATION for drags started from the roster.
	/// </summary>
	private float _dragTheshold;
	private HeroesScreensNavSmartElements _navBar = null;

	private DragUnitCollection _dragUnits = new DragUnitCollection();
	private FortifySlotSmartElementCollection _fortifySlots = new FortifySlotSmartElementCollection();
	
	private iGUIRoot _draggingRoot = null;
	private CombatUnitSmartElements _draggingRosterUnitElements;
	
	/// <summary>
	/// Once set it stays true until DragPanelCleanup, so a drag that crossed the threshold keeps
	/// moving the portrait even when later steps are small.
	/// </summary>
	private bool _hasDragExceededThreshold = false;

	/// <summary>
	/// Shown in the slot area whenever no parent is selected; built once in UIC_Initialize.
	/// </summary>
	private FortifyTableDO _defaultFortifyTable;
	
	private bool _isScrollingLocked = false;

	/// <summary>
	/// Current pulse value and signed speed; UIC_Update flips the sign at each end of the range.
	/// </summary>
	private float _highlightOpacity = HIGHLIGHT_ANIMATION_MAX;
	private float _currentHighlightAnimationSpeed = HIGHLIGHT_ANIMATION_SPEED;

	/// <summary>
	/// Hover state: the pending unit and time the pointer entered it, and when details were last
	/// shown or closed by hover, which lets a quick move between portraits skip the delay.
	/// </summary>
	private bool _isMouseOverUnit = false;
	private bool _showHeroDetailPanelPending = false;
	private bool _isHeroDetailPanelOpenedByHover = false;
	private string _unitUUIDPending = null;
	private float _mouseOverUnitTimestamp = 0;
	private float _unitDetailsShownTimestamp = 0;

	ResourceCollection _smartObjects;
	private SmartObjectPool _unitSmartObjectPool;
	private SmartObjectPool _fortifySlotSmartObjectPool;

	/// <summary>
	/// _selectedParentUnit is the unit whose fortify table fills the slots; _currentlyDraggedUnit
	/// is the unit picked up, clicked or hovered, and is also the one whose Selected flag
	/// OnCloseUnitDetails clears.
	/// </summary>
	private UnitDragObject _selectedParentUnit;
	private UnitDragObject _currentlyDraggedUnit;
	
	private bool _reverseFilter = false;

	/// <summary>
	/// Set on a roster click-down; a tap with no drag in between opens details for that unit, while
	/// a drag step past the threshold clears it.
	/// </summary>
	private bool _rosterDragUnitSelected = false;
	/// <summary>
	/// Set once the FTUE asks for the child slot; until then, during an FTUE script with a parent
	/// chosen, roster click-downs do not start a drag.
	/// </summary>
	private bool _isFtueChildSlotReady = false;

	/// <summary>
	/// Ignored when nothing was picked up or when a popup is visible, so such moves neither count
	/// toward the threshold nor move the portrait.
	/// </summary>
	public override void OnDragCallback(Vector3 lastPosition, Vector3 currentPosition)
	{
		if(_currentlyDraggedUnit == null || UIC.ArePopupsVisible()) 
		{
			return;
		}

		base.OnDragCallback(lastPosition, currentPosition);

		float xDiff = Mathf.Abs(lastPosition.x - currentPosition.x);
		float yDiff = Mathf.Abs(lastPosition.y - currentPosition.y);
		// Compares the step between this callback and the previous one, not the total distance
		// from where the drag began. With a threshold of 0 any call passes, since an absolute
		// difference is always at least 0.
		_hasDragExceededThreshold = _hasDragExceededThreshold || xDiff >= _dragTheshold || yDiff >= _dragTheshold;
		if(CurrentlyDraggingUnit && _draggingRosterUnitElements != null)
		{
			OnCloseUnitDetails();
			_rosterDragUnitSelected = false;
		
			// Centres the portrait on the pointer in iGUI coordinates, whose y runs downward.
			// Example: screen height 1080, pointer y 300, portrait height 100 gives y = 1080 - 300
			// - 50 = 730.
			float x = currentPosition.x - (_draggingRosterUnitElements.Container.rect.width / 2);
			float y = UnityEngine.Screen.height - currentPosition.y - (_draggingRosterUnitElements.Container.rect.height / 2);

			calculateCorrectValueAccordingToiGUIElementBehavior(ref x);
			calculateCorrectValueAccordingToiGUIElementBehavior(ref y);

			_draggingRosterUnitElements.Container.setPosition(new Vector2(x, y));
			_draggingRosterUnitElements.Container.setEnabled(true);
			// Disables the nav bar and locks roster scrolling for the length of the drag;
			// OnDragEndCallback unlocks both.
			ToggleLock(true);
		}
	}

	/// <summary>
	/// True only after the threshold was crossed while a unit is held; a click-down with no real
	/// movement stays a tap.
	/// </summary>
	private bool CurrentlyDraggingUnit
	{
		get
		{
			return _hasDragExceededThreshold && _currentlyDraggedUnit != null;
		}
	}

	/// <summary>
	/// Example: 1.2 becomes 2, 0 becomes 2, -0.5 becomes -2, while 5 and -3 are left unchanged.
	/// </summary>
	private void calculateCorrectValueAccordingToiGUIElementBehavior(ref float valueToChange)
	{
		if(valueToChange >=0 && valueToChange < MAGIC_CONSTANT_IGUI_STRANGE_BEHAVIOR)
		{
			valueToChange = MAGIC_CONSTANT_IGUI_STRANGE_BEHAVIOR;
		}
		else if(valueToChange < 0 && valueToChange > -MAGIC_CONSTANT_IGUI_STRANGE_BEHAVIOR)
		{
			valueToChange = -MAGIC_CONSTANT_IGUI_STRANGE_BEHAVIOR;
		}
	}

	public override void OnTapCallback(Vector3 currentPosition)
	{
		// During FTUE input override taps are ignored entirely, so details are neither opened nor
		// closed.
		if(FTUEManager.Instance.IsFtueOverridingInput())
		{
			return;
		}

		base.OnTapCallback(currentPosition);

		bool shouldCloseUnitDetails = true;
		
		// Converts from Unity's bottom-up screen y to the top-down y used by the details panel hit
		// tests.
		Vector2 touchPosition = new Vector2(currentPosition.x, Screen.height - currentPosition.y);
		
		// Taps on gear slots or gear details keep the panel open; otherwise, if gear details are
		// showing, only those are closed and the rest of the tap is skipped.
		if(_unitDetails.enabled && (_unitDetails.IsTapOnGearSlots(touchPosition) || _unitDetails.IsTapOnGearDetails(touchPosition)))
		{
			shouldCloseUnitDetails = false;
		}
		else if(_unitDetails.enabled && _unitDetails.GearDetailsVisible)
		{
			_unitDetails.CloseGearDetails();
			return;
		}
		
		if(shouldCloseUnitDetails)
		{
			OnCloseUnitDetails();
		}

		// A click-down on a roster portrait followed by a tap with no drag opens that unit's
		// details.
		if(_rosterDragUnitSelected)
		{		
			_currentlyDraggedUnit.Elements.Selected = true;
			ShowUnitDetails(_currentlyDraggedUnit.Domain);
			_rosterDragUnitSelected = false;
		}
		
		// A drag that already crossed the threshold and ends as a tap is treated as a drop at the
		// tap point.
		if(CurrentlyDraggingUnit)
		{
			//  we have released a unit in the same place we clicked on it 
			OnDragEndCallback(currentPosition);
		}
	}

	/// <summary>
	/// A drop over the roster grid returns the unit to the roster; any other drop asks
	/// CanReleaseUnitInFortifyTray where it may go.
	/// </summary>
	public override void OnDragEndCallback(Vector3 currentPosition)
	{
		base.OnDragEndCallback(currentPosition);
		
		if(_currentlyDraggedUnit == null)
		{
			return;
		}
		
		// Assumes SmartObjectsReady has created the drag portrait, since any held unit is reached
		// here with it in use.
		_draggingRosterUnitElements.Container.setEnabled(false);
		ToggleLock(false);
		
		Vector2 dropPoint = new Vector2(currentPosition.x, Screen.height - currentPosition.y);
		bool allowedToReleaseUnitToBaseFortifyTray = !Elements.FortifyScreen_RosterGridView.getAbsoluteRect().Contains(dropPoint);

		if(allowedToReleaseUnitToBaseFortifyTray)
		{
			// Captured locally because the callback may run later from a confirm dialog, after
			// DragPanelCleanup below has already set the field to null.
			UnitDragObject draggedUnit = _currentlyDraggedUnit;
			CanReleaseUnitInFortifyTray(draggedUnit, dropPoint, delegate(FortifySlotSmartElements selectedSlot) {
				if(selectedSlot != null)
				{
					ReleaseUnitInFortifyTray(draggedUnit, selectedSlot, false);
				}
			});
		}
		else
		{
			ReleaseUnitInRoster(_currentlyDraggedUnit);
		}
		
		DragPanelCleanup();
	}
	
	public override void OnDragCancelCallback()
	{
		DragPanelCleanup();
	}

	/// <summary>
	/// Wraps each nav handler in AsyncBlockAction with the rotating-tips overlay, except the
	/// gallery, which uses none.
	/// </summary>
	public void PrepareNavBar()
	{
		_navBar = GlobalUi.Instance.Top.GetNavBar ();
		_navBar.SetFortifyScreenActive();
		_navBar.ConsumeButtonClickedCallback = AsyncBlockAction( OnConsume, BusyOverlay.BusyOverlayMode.rotatingTips, 0.0f, "CLICKCATCHER_WAIT");
		_navBar.SquadButtonClickedCallback = AsyncBlockAction( OnSquad, BusyOverlay.BusyOverlayMode.rotatingTips, 0.0f, "CLICKCATCHER_WAIT");
		_navBar.RunesButtonClickedCallback = AsyncBlockAction( OnRunes, BusyOverlay.BusyOverlayMode.rotatingTips, 0.0f, "CLICKCATCHER_WAIT");
		_navBar.GalleryButtonClickedCallback = AsyncBlockAction( OnGallery, BusyOverlay.BusyOverlayMode.disabled, 0.0f, "CLICKCATCHER_WAIT");
		_navBar.InteractionEnabled = true;
	}
	
	public override bool UIC_Initialize(UIC_Callback callback)
	{
		PrepareNavBar();
		SetPrefab("FortifyScreenV");

		_dragUnits.SetContext( this );
		_fortifySlots.SetContext( this );
		
		// Built from the default table definition with a null argument and unlocked to five slots,
		// so a row of empty slots shows before any parent is chosen.
		_defaultFortifyTable = _domain.FortifyTableCollection.FindDefaultTable().CreateTable( null );
		_defaultFortifyTable.SetNumberOfSlotsUnlocked( NUMBER_OF_SLOTS_PER_ROW );
		
		return base.UIC_Initialize (callback);
	}
	
	/// <summary>
	/// Closes details before shutting the panel down, then releases the panel handle, the pooled
	/// collections, the drag portrait, every loaded texture handle and the smart objects, and
	/// clears the nav bar reference.
	/// </summary>
	public override bool UIC_Destroy(UIC_Callback callback)
	{
		_navBar.ShowHeroScreenNavBar(false);
		OnCloseUnitDetails();

		_unitDetails.Shutdown();
		if(_UnitDetailsResourceHandle != null)
		{
			_UnitDetailsResourceHandle.Release();
			_UnitDetailsResourceHandle = null;
		}
		
		_fortifySlots.Clear();
		_dragUnits.Clear();
		DragPanelCleanup();
		
		foreach (var textureHandle in _textureHandles)
		{
			textureHandle.Release();
		}
		_textureHandles.Clear();

		if(_draggingRoot != null)
		{
			_draggingRoot.removeAll();
			_draggingRoot = null;
		}

		if(_smartObjects != null)
		{
			_smartObjects.ReleaseAll();
			_smartObjects = null;
		}

		_navBar = null;

		_draggingRosterUnitElements = null;
		return base.UIC_Destroy(callback);
	}

	//Wait for object pool, when received call callback
	private readonly Waiter _loadStateWaiter = new Waiter();
	/// <summary>
	/// The load callback fires only after both pools report ready; the waits are registered before
	/// the pool requests start, so a pool that is returned at once still counts.
	/// </summary>
	public override bool UIC_LoadState(UIC_Callback callback)
	{
		_loadStateWaiter.Wait(UnitSmartPoolReady).Wait(FortifySlotSmartPoolReady).OnFinished(()=>{
			callback(this, true);
		});

		SmartObjectPool.GetOrCreateSmartObjectPool( UNIT_ROSTER_SMART, delegate(SmartObjectPool pool){
			_unitSmartObjectPool = pool;
			UnitSmartPoolReady();
		});

		SmartObjectPool.GetOrCreateSmartObjectPool( FORTIFY_SLOT_SMART, delegate(SmartObjectPool pool){
			_fortifySlotSmartObjectPool = pool;
			FortifySlotSmartPoolReady();
		});

		// The base gets null because the real callback goes through _loadStateWaiter.
		return base.UIC_LoadState(null);
	}

	//Basecall to update state, then UI logic
	public override void UIC_Update()
	{
		base.UIC_Update();	
		
		// Roster scrolling is blocked during an FTUE script, during a drag, while a message shows
		// or while a popup is open.
		Elements.FortifyScreen_RosterGridView.isLocked =  FTUEManager.Instance.IsFtueScriptInPlay() || _isScrollingLocked || _messageManager.IsMessageShowing() || UIC.ArePopupsVisible();
		
		// Example: opacity 0.3, speed +0.55 and a 0.1 s frame give 0.355; once it clamps at 1.0
		// the approximate check flips the speed to -0.55, and the same happens at 0.3.
		_highlightOpacity = Mathf.Clamp( _highlightOpacity + Time.deltaTime * _currentHighlightAnimationSpeed, HIGHLIGHT_ANIMATION_MIN, HIGHLIGHT_ANIMATION_MAX );
		if( Mathf.Approximately(_highlightOpacity, HIGHLIGHT_ANIMATION_MAX)  ||  Mathf.Approximately(_highlightOpacity, HIGHLIGHT_ANIMATION_MIN) )
		{
			_currentHighlightAnimationSpeed *= -1;
		}
		for (int i = 0; i < _fortifySlots.Count; ++i)
		{
			_fortifySlots.FindSLotAtIndex(i).SetHighlightOpacity( _highlightOpacity );
		}

		// Details open after 0.5 s of hover, or at once if details were shown or closed by hover
		// less than 1 s ago, so moving across portraits swaps the panel without waiting.
		if(_showHeroDetailPanelPending)
		{
			if((Time.realtimeSinceStartup - _mouseOverUnitTimestamp > SHOW_UNIT_DETAILS_PANEL_DELAY)
			   || (Time.realtimeSinceStartup - _unitDetailsShownTimestamp < MOUSE_MOVE_THRESHOLD))
			{
				_showHeroDetailPanelPending = false;
				OnCloseUnitDetails();
				// The hovered unit becomes _currentlyDraggedUnit so that closing details later
				// clears its Selected flag.
				_currentlyDraggedUnit = _dragUnits.FindUnitDragObject(_unitUUIDPending);
				if(_currentlyDraggedUnit != null)
				{
					ShowUnitDetails(_currentlyDraggedUnit.Domain);
					_currentlyDraggedUnit.Elements.Selected = true;
					_isHeroDetailPanelOpenedByHover = true;
					_unitDetailsShownTimestamp = Time.realtimeSinceStartup;
				}
			}
		}
	}
	
	public override void UIC_OnScreenSizeChanged()
	{
		if (Elements.FortifyScreen_PaginatedGrid != null)
		{
			// Redraws the current roster page so the grid matches the new screen size.
			Elements.FortifyScreen_PaginatedGrid.ShowPage(_dragUnits.CurrentPageIndex, true);
		}
		base.UIC_OnScreenSizeChanged();
	}

	public override bool OnBackPressed() 
	{
		// Back closes an open details panel and reports the press as handled; otherwise the press
		// is left to others.
		if (Elements.UnitDetailsEnabled())
		{
			OnCloseUnitDetails();
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// These method groups serve as keys in the waiter, so each must report once through the same
	/// method.
	/// </summary>
	private void UnitSmartPoolReady()
	{
		_loadStateWaiter.Called(UnitSmartPoolReady);
	}

	private void FortifySlotSmartPoolReady()
	{
		_loadStateWaiter.Called(FortifySlotSmartPoolReady);
	}

	private ResourceHandle _UnitDetailsResourceHandle = null;
	private readonly Waiter _loadUIResourcesWaiter = new Waiter();
	/// <summary>
	/// If the base load fails it returns false and the callback is never reached; otherwise the
	/// callback runs when both the smart objects and the details panel are ready.
	/// </summary>
	public override bool UIC_LoadUIResources(UIC_Callback callback = null)
	{
		if (!base.UIC_LoadUIResources())
		{
			return false;
		}

		_loadUIResourcesWaiter.Wait(SmartObjectsReady).Wait(LoadUnitDetails).OnFinished(()=>{callback(this, true);});
		_smartObjects = ResourceCache.Instance.GetResources(new List<string>{COMBAT_UNIT_SMART, NEW_ROSTER_UNIT_DRAG_ROOT},
		                                                     delegate(ResourceCollection resCollection, List<object> payload){
			_smartObjects = resCollection;
			SmartObjectsReady();
		},null, delegate(ResourceError resError, List<object> payload){
			// On error SmartObjectsReady is never called, so the waiter does not finish and the
			// load callback does not run.
			this.LogError("Could not load smart objects for FortifyScreenView!");
		});

		LoadUnitDetails();
		return true;
	}

	/// <summary>
	/// Loads the details panel, makes its gear slots read-only on this screen and reports to the UI
	/// resources waiter.
	/// </summary>
	private void LoadUnitDetails()
	{
		_resourceCache.GetResource("ui.UnitDetailsSmart",
		                                               delegate(ResourceHandle handle, List<object> payload){
			_UnitDetailsResourceHandle = handle;
			_unitDetails = Elements.SetupUnitDetails(handle.Get());
			_unitDetails.Initialize( delegate {}  );

			_unitDetails.ReadOnlySlots = true;

			Root.refreshRect();
			_loadUIResourcesWaiter.Called(LoadUnitDetails);
		});
	}

	/// <summary>
	/// Plays the details sound and shows the given unit in the panel.
	/// </summary>
	private void ShowUnitDetails(UnitDO unit)
	{
		_audioSystem.PlayUnitDetailsSound();

		_unitDetails.ShowSpecificUnit(unit, false);
		
		Elements.ShowUnitDetails();
	}
	
	private UnitDetailsSmartElements _unitDetails;
	protected readonly List<ResourceHandle> _textureHandles = new List<ResourceHandle>();

	/// <summary>
	/// Clears the selection on whichever unit is held in _currentlyDraggedUnit, then hides the
	/// panel.
	/// </summary>
	void OnCloseUnitDetails(iGUIElement element = null)
	{
		if (_currentlyDraggedUnit != null && _currentlyDraggedUnit.Elements != null)
		{
			_currentlyDraggedUnit.Elements.Selected = false;
		}
		Elements.CloseUnitDetails();
	}

	public override bool IsTooltipShouldBeShown()
	{
		// While details are open, only tooltips that belong to the unit panel are allowed.
		if(Elements.UnitDetailsEnabled() && !_unitDetails.IsCurrentTooltipBelongsToUnitSmart())
		{
			return false;
		}

		if(FTUEManager.Instance.IsFtueOverridingInput())
		{
			return false;
		}

		return base.IsTooltipShouldBeShown();		
	}
	
	protected void ToggleReverseFilter()
	{
		_reverseFilter = !_reverseFilter;
		// Re-applies the current category so the new sort direction takes effect.
		ToggleUnitCategory( Elements.FortifyScreen_UnitFilter.CurrentCategory, true );
	}
	
	protected void ClearReverseFilter()
	{
		_reverseFilter = false;
		ToggleUnitCategory( Elements.FortifyScreen_UnitFilter.CurrentCategory, true );
	}
	
	/// <summary>
	/// Bound to the filter's CategoryChanged, so picking a category always resets the reverse
	/// order.
	/// </summary>
	protected void ToggleUnitCategory(UnitCategories type)
	{
		_reverseFilter = false;
		ToggleUnitCategory( type, true );
	}
	
	protected void ToggleUnitCategory(UnitCategories type, bool ignoreMatch)
	{
		// Every shown call passes ignoreMatch true, so the list is rebuilt even when the category
		// has not changed.
		if( ignoreMatch  ||  type != Elements.FortifyScreen_UnitFilter.CurrentCategory )
		{
			Elements.FortifyScreen_PaginatedGrid.ResetScrollPosition();
			_gameContext.SetCurrentFortifyFilter( type );
			// The full roster is set first and then the filtered subset, and the grid goes back to
			// page 0 after the scroll reset.
			_dragUnits.SetUnits(_domain.Roster.Units);
			_dragUnits.SetFilteredUnits( _domain.Roster.FindUnitsForFilter( type, _reverseFilter ) );
			Elements.FortifyScreen_PaginatedGrid.ShowPage(0, true);
		}
	}

	/// <summary>
	/// The category list and the roster grid are shown one at a time; these two handlers switch
	/// between them.
	/// </summary>
	private void HandleHidingCategoryList()
	{
		Elements.FortifyScreen_RosterGridView.setEnabled(true);
		Elements.FortifyScreen_ReverseSortButton.enabled = true;
	}
	
	private void HandleDisplayingCategoryList()
	{
		Elements.FortifyScreen_RosterGridView.setEnabled(false);
		Elements.FortifyScreen_ReverseSortButton.enabled = false;
	}

	/// <summary>
	/// Selects a parent, clears one with null, or rebuilds the current parent's slots when passed
	/// the same unit, which throws away any unconfirmed placements. During an FTUE script any
	/// parent other than the tutorial unit is ignored.
	/// </summary>
	private void SetSelectedParentUnit(UnitDragObject unit, bool silent)
	{
		if(unit != null)
		{
			if(FTUEManager.Instance.IsFtueScriptInPlay() && unit.Domain.UnitDefinitionId != _config.GetFortifyFtueParentUnitId())
			{
				return;
			}
		}

		FortifySlotSmartElements.Mode = FortifySlotSmartElements.FortifyMode.Fortify;
		Elements.RefreshUI();

		_selectedParentUnit = unit;
		// Slots come from the parent's own fortify table, or from the default table when there is
		// no parent.
		_fortifySlots.SetFortifySlots( _selectedParentUnit != null ? _selectedParentUnit.Domain.FortifyTable : _defaultFortifyTable);

		// Recomputes every portrait's in-world flag against the new parent and slots.
		foreach( UnitDragObject u in _dragUnits.DragObjects )
		{
			if(u.Elements != null  && u.Domain != null)
			{
				u.Elements.InWorld = CurrentlyUsingUnit(u.Domain);
			}
		}
		
		for (int j = 0; j < _fortifySlots.Count; ++j)
		{
			// Each slot gets a width of 2 / count; with 5 slots that is 0.4, with 10 it is 0.2.
			_fortifySlots.FindSLotAtIndex(j).SetPositionAndSize( new Rect(0f, 0.5f, 2f / _fortifySlots.Count, 1f));
		}
			
		// Example: 5 slots give ceil(1) / 2 = 0.5; 7 slots give ceil(1.4) / 2 = 1.0.
		Elements.FortifyScreen_BottomSlotContainer.areaWidth = Mathf.Ceil( _fortifySlots.Count / (float)NUMBER_OF_SLOTS_PER_ROW ) / 2f;
		Elements.FortifyScreen_TopSlotContainer.areaWidth = Mathf.Ceil( _fortifySlots.Count / (float)NUMBER_OF_SLOTS_PER_ROW ) / 2f;
		
		Elements.FortifyScreen_TopSlotContainer.refreshRect();
		Elements.FortifyScreen_BottomSlotContainer.refreshRect();

		Elements.SetSelectedUnitData( _selectedParentUnit != null ? _selectedParentUnit.Domain : null  );
		// The slots were just rebuilt, so there is nothing to apply yet.
		ToggleApplyCancelButtons(false);
		
		DragPanelCleanup();

		if(unit != null && unit.Definition.Id == _config.GetFortifyFtueParentUnitId())
		{
			FTUEManager.Instance.HandleStateEventForFtue(FtueScriptEvents.FortifyParentAdded);
		}

		// The fortify/unfortify mode button only works while a parent is chosen.
		Elements.FortifyScreen_FortifyModeButton.setEnabled(unit != null );

		if(!silent)
		{
			_audioSystem.PlayFortifyDropUnit();
		}
	}

	/// <summary>
	/// A unit counts as in use when it is the parent or sits in any current slot; null is never in
	/// use.
	/// </summary>
	private bool CurrentlyUsingUnit(UnitDO unit)
	{
		if(unit == null)
		{
			return false;
		}

		return (_selectedParentUnit != null && unit.UUID == _selectedParentUnit.Domain.UUID) || _fortifySlots.HasSlotForUnit( unit.UUID );
	}

	/// <summary>
	/// Creates one drag root and a single combat unit portrait that are reused for every drag.
	/// </summary>
	private void SmartObjectsReady()
	{
		_draggingRoot = ((GameObject)_smartObjects.GetFirst(NEW_ROSTER_UNIT_DRAG_ROOT).Get()).GetComponent<iGUIRoot>();
		_draggingRoot.gameObject.SetActive(true);
		_draggingRoot.setEnabled(true);
		
		GameObject rosterPrefab = (GameObject)_smartObjects.GetFirst(COMBAT_UNIT_SMART).Get();
		_draggingRosterUnitElements = SmartObjectUtil.PushListItem<CombatUnitSmartElements>(_draggingRoot, rosterPrefab, true);
		_draggingRosterUnitElements.gameObject.SetActive( true );

		Root.refreshRect();

		_loadUIResourcesWaiter.Called(SmartObjectsReady);
	}
	
	private LocalizationManager LM { get { return _localizationManager; } }
	
	/// <summary>
	/// Sets localized labels and wires the filter and button handlers; the filter is restored from
	/// the game context with ALL_HEROES as default.
	/// </summary>
	public override void UIC_OnReadyToShow()
	{
		base.UIC_OnReadyToShow();

		Elements.FortifyScreen_RosterSide.setEnabled(true);
		Elements.FortifyScreen_RosterSide.opacity = 1.0f;
		Elements.FortifyScreen_RosterSide.passive = false;
		
		Elements.FortifyScreen_UnitBaseStats.label.text = LM.Localize("FORTIFY_UNIT_BASE_STATS_TITLE");
		Elements.FortifyScreen_UnitFortifiedStats.label.text = LM.Localize("FORTIFY_UNIT_FORTIFY_STATS_TITLE");
		Elements.FortifyScreen_ApplyButton.label.text = LM.Localize("FORTIFY_OK_BUTTON");
		Elements.FortifyScreen_CancelButton.label.text = LM.Localize("FORTIFY_CANCEL_BUTTON");
		Elements.FortifyScreen_SelectedUnitInstructionsFirst.label.text = LM.Localize("FORTIFY_SELECTED_UNIT_INSTRUCTIONS_TITLE");
		Elements.FortifyScreen_SelectedUnitInstructionsSecond.label.text = LM.Localize("FORTIFY_SELECTED_UNIT_INSTRUCTIONS_BODY");
		Elements.FortifyScreen_BottomInstructionsFirst.label.text = LM.Localize("FORTIFY_BOTTOM_INSTRUCTIONS_BODY");
		
		Elements.FortifyScreen_UnitFilter.CategoryChanged                                       = ToggleUnitCategory;
		Elements.FortifyScreen_UnitFilter.HidingCategoryList                                    = HandleHidingCategoryList;
		Elements.FortifyScreen_UnitFilter.DisplayingCategoryList                                = HandleDisplayingCategoryList;
		Elements.FortifyScreen_ApplyButton.clickUpCallback 										= BlockInput(OnApply, BusyOverlay.BusyOverlayMode.disabled, 0.0f, "CLICKCATCHER_WAIT");
		Elements.FortifyScreen_CancelButton.clickUpCallback 									= BlockInput(OnCancel, BusyOverlay.BusyOverlayMode.disabled, 0.0f, "CLICKCATCHER_WAIT");
		Elements.FortifyScreen_ParentButton.clickDownCallback									= OnParent;
		Elements.FortifyScreen_StoreButton.clickUpCallback  									= AsyncBlockInput(OnStore, BusyOverlay.BusyOverlayMode.disabled, 0.0f, "CLICKCATCHER_WAIT");

		UnitCategories currentFilter 															= _gameContext.GetCurrentFortifyFilter( UnitCategories.ALL_HEROES );
		Elements.FortifyScreen_UnitFilter.UpdateSelectedCategory( currentFilter );
		Elements.FortifyScreen_UnitFilter.ToggleCategoryListDisplay(false);
		Elements.FortifyScreen_UnitFilter.UpdateCategoryButtonLayout();

		Elements.RefreshUI();

		Elements.FortifyScreen_ParentButton.label.tooltip = LocalizationManager.Instance.Localize("HOVER_FORTIFY_HERO_SLOT_1");
		Elements.FortifyScreen_StoreButton.label.tooltip = _localizationManager.Localize("HOVER_STORE_1");
		Elements.FortifyScreen_FortifyModeButton.clickCallback = OnFortifyModeToggle;
		
		Elements.FortifyScreen_ReverseSortButton.clickUpCallback = OnReverseSort;
	}

	private void OnReverseSort(iGUIElement caller = null)
	{
		ToggleReverseFilter();
	}

	/// <summary>
	/// Pads the root by the top bar's height so content sits below it.
	/// </summary>
	public override bool UIC_Show(UIC_Callback callback)
	{	
		((iGUIContainer)Root).padding.top = (int)GlobalUi.Instance.Top.AbsoluteHeight;
		_navBar.LocalizeStrings();

		FortifySlotSmartElements.Mode = FortifySlotSmartElements.FortifyMode.Fortify;

		_audioSystem.StartUIMusic(true);
		UIC.DestroyView<LoadingScreenView>();
		
		Elements.FortifyScreen_ApplyCancelButtonContainer.enabled = false;
		
		_navBar.ShowRuneBadge(_domain.Runes.GetNumberOfRunesToShowOnBadgeString());
		_navBar.ShowGalleryBadge( _domain.UnitDefinitions.GetNumberOfNewUnitsToShowOnBadgeString() );

		if(FTUEManager.Instance.IsFtueScriptInPlay())
		{
			_navBar.ShowHeroScreenNavBar(false);
		}
		else
		{
			_navBar.ShowHeroScreenNavBar(true);
		}
		
		// The roster must be built first, because the parent and child lookups below search
		// _dragUnits.
		SetUnitRoster();
		
		FortifyUnitRequest fortifyRequest = GetTransitionInfoItem( FORTIFY_REQUEST ) as FortifyUnitRequest;
		if( fortifyRequest != null )
		{
			// Restores a returning request silently: the parent first, since that builds the
			// slots, then each child into the slot at its stored index.
			UnitDragObject unit = _dragUnits.FindUnitDragObject( fortifyRequest.ParentUnitId );
			SetSelectedParentUnit( unit, true );

			foreach ( FortifySlotInput slotInput in fortifyRequest.Slot  )
			{
				FortifySlotSmartElements slot = _fortifySlots.FindSLotAtIndex( slotInput.Index );
				UnitDragObject childUnit = _dragUnits.FindUnitDragObject( slotInput.UnitId );
				ReleaseUnitInFortifyTray(childUnit, slot, true);
			} 
		}
		else
		{
			string selectedParentUnitId = GetTransitionInfoItemString( SELECTED_PARENT );
			UnitDragObject unit = (!string.IsNullOrEmpty(selectedParentUnitId)) ? _dragUnits.FindUnitDragObject( selectedParentUnitId ) : null;
			SetSelectedParentUnit( unit, true);
		}

		Root.IsTooltipShouldBeShown = IsTooltipShouldBeShown;
		
		return base.UIC_Show(callback);
	}
	
	public override void UIC_OnRevealed()
	{
		base.UIC_OnRevealed();
		if (UIController.Instance.TopMostView(ViewType.Any, true, true, false) == this)
		{
			_navBar.ShowGalleryBadge(_domain.UnitDefinitions.GetNumberOfNewUnitsToShowOnBadgeString());
		}
		if (FTUEManager.Instance.IsFtueScriptInPlay())
		{
			_navBar.ShowHeroScreenNavBar(false);
		}
		else
		{
			_navBar.ShowHeroScreenNavBar(true);
		}

		// Restores the roster grid to the state saved in UIC_OnOccluded, and shows the category
		// list only when the grid was hidden.
		Elements.FortifyScreen_RosterGridView.setEnabled(true);
		Elements.FortifyScreen_RosterGridView.setEnabled( showingUnitListBeforePopup );
		Elements.FortifyScreen_UnitFilter.ToggleCategoryListDisplay( !showingUnitListBeforePopup );
	}
	
	/// <summary>
	/// Saved in UIC_OnOccluded and read back in UIC_OnRevealed.
	/// </summary>
	protected bool showingUnitListBeforePopup = false;
	
	public override void UIC_OnOccluded(IView occludedBy)
	{
		base.UIC_OnOccluded(occludedBy);
		_navBar.ShowHeroScreenNavBar(false);

		// Remembers whether the roster grid was shown before hiding the grid and the category
		// list.
		showingUnitListBeforePopup = Elements.FortifyScreen_RosterGridView.enabled;
		
		Elements.FortifyScreen_UnitFilter.ToggleCategoryListDisplay( false );
		Elements.FortifyScreen_RosterGridView.setEnabled(false);
	}
	
	public override bool UIC_Hide(UIC_Callback callback)
	{
		Elements.StopAllCoroutines();
		return base.UIC_Hide(callback);
	}
	
	/// <summary>
	/// Can be called with no drag active; it then only resets the threshold flag and the held unit.
	/// </summary>
	private void DragPanelCleanup()
	{
		if(_currentlyDraggedUnit != null)
		{
			_draggingRosterUnitElements.Container.setEnabled(false);
			if(_currentlyDraggedUnit.Elements != null)
			{
				_currentlyDraggedUnit.Elements.Selected = false;
			}
		}
		
		_hasDragExceededThreshold = false;
		_currentlyDraggedUnit = null;
	}
	
	/// <summary>
	/// Locks and unlocks the nav bar and roster scrolling together.
	/// </summary>
	private void ToggleLock(bool locked)
	{
		_navBar.InteractionEnabled = !locked;
		_isScrollingLocked = locked;
	}
	
	/// <summary>
	/// Reports through shouldReleaseChild, directly or from either dialog button; null means the
	/// unit is not placed. Checks in order: the parent itself, a drop outside any slot (which may
	/// set a new parent), no parent, a locked slot, squad membership, the slot's current child,
	/// then two optional warnings.
	/// </summary>
	private void CanReleaseUnitInFortifyTray(UnitDragObject unitToActivate, Vector2 dropPoint, Action<FortifySlotSmartElements>  shouldReleaseChild)
	{
		if (_selectedParentUnit != null && unitToActivate.Domain.UUID == _selectedParentUnit.Domain.UUID)
		{
			shouldReleaseChild(null);
			return;
		}
		
		FortifySlotSmartElements activatedSlot = _fortifySlots.FindSLotAtIndex( Elements.FindSlotIndex(dropPoint) );
		
		if(activatedSlot == null)
		{
			if(Elements.FortifyScreen_ParentDropLocation.getAbsoluteRect().Contains(dropPoint))
			{
				SetSelectedParentUnit(unitToActivate, false);
			}
			
			shouldReleaseChild(null);
			return;
		}
		
		if(_selectedParentUnit == null)
		{
			shouldReleaseChild(null);
			return;
		}
		
		if(activatedSlot.CurrentSlot.Locked)
		{
			shouldReleaseChild(null);
			return;
		}
	
		if(_domain.Squads.IsInAnySquad(unitToActivate.Domain))
		{
			_messageManager.ShowMessage(string.Empty, LM.Localize("FORTIFY_ERROR_MEMBER_OF_SQUAD_BODY"), null, string.Empty, false, false);
			shouldReleaseChild(null);
			return;
		}
		
		UnitDefinitionDO unitFortifyingInSlot = activatedSlot.CurrentSlot.FindChildUnitDef();
		// Rejects the drop when the slot's child is at max promotion in the same promote group
		// with rarity at least that of the new unit. Example: child rarity 4 rejects a rarity 3
		// unit but accepts a rarity 5 one.
		if(null!=unitFortifyingInSlot
		&&unitFortifyingInSlot.PromoteGroup == unitToActivate.Domain.UnitDef.PromoteGroup
		&&unitFortifyingInSlot.PromotionLevel == unitFortifyingInSlot.MaxPromotionLevel
		   &&unitFortifyingInSlot.Rarity >= unitToActivate.Domain.UnitDef.Rarity)
		{
			shouldReleaseChild(null);
			return;
		}
		
		// The warning is only shown when the unit is not already in one of these slots, so moving
		// a child between slots skips it. Ticking the checkbox turns future warnings off.
		if(_gameContext.GetShouldShowWarningWhenSlottingFortifiedUnits() && unitToActivate.Domain.FortifyTable.HasAnyFortifySlotsWithChildren)
		{
			if(!_fortifySlots.HasSlotForUnit( unitToActivate.Domain.UUID ))
			{
				_messageManager.ShowConfirmCheckboxMessage(string.Empty,
				                                           LM.Localize("FORTIFY_WARN_HAS_CHILD_UNITS_BODY"), 
				                                           LM.Localize("FORTIFY_WARN_HAS_CHILD_UNITS_CHECKBOX"), 
			                            (bool check) => { _gameContext.SetShouldShowWarningWhenSlottingFortifiedUnits(!check); shouldReleaseChild(activatedSlot); }, 
			                            (bool check) => { _gameContext.SetShouldShowWarningWhenSlottingFortifiedUnits(!check); shouldReleaseChild(null); },
				                                           "CONFIRM_DIALOG_YES", "CONFIRM_DIALOG_NO", false);
				return;
			}
		}

		// If the fortified-children warning above was shown, this gear warning is skipped for that
		// drop.
		if(_gameContext.GetShowWarningWhenSlottingGearedUnits() && unitToActivate.Domain.HasGearEquipped)
		{
			_messageManager.ShowConfirmCheckboxMessage(
				string.Empty, 
				LM.Localize("CONSUME_FORTIFY_CONFIRMATION_GEAR_WARNING"), 
				LM.Localize("CONSUME_CONFIRMATION_DISABLE_WARNING"),
				(bool check) => { _gameContext.SetShowWarningWhenSlottingGearedUnits(!check); shouldReleaseChild(activatedSlot); }, 
				(bool check) => { _gameContext.SetShowWarningWhenSlottingGearedUnits(!check); shouldReleaseChild(null); },
				"CONFIRM_DIALOG_YES", 
				"CONFIRM_DIALOG_NO", 
				false);
			return;
		}
		
		shouldReleaseChild(activatedSlot);
	}
	
	/// <summary>
	/// Places a unit in a slot. During an FTUE script only the tutorial child is accepted. A unit
	/// already in another slot is taken out of it first, and a slot's unconfirmed child goes back
	/// to the roster.
	/// </summary>
	private void ReleaseUnitInFortifyTray(UnitDragObject unitToActivate, FortifySlotSmartElements activatedSlot, bool silent)
	{
		if( unitToActivate != null )
		{
			if(FTUEManager.Instance.IsFtueScriptInPlay()
			   && unitToActivate.Domain.UnitDefinitionId != _config.GetFortifyFtueChildUnitId())
			{
				return;
			}
		}
		
		if(_fortifySlots == null)
		{
			this.LogError("The slots are null");
			return;
		}
		if(unitToActivate == null)
		{
			this.LogError("The unit to activate is null");
			return;
		}
		if(unitToActivate.Domain == null)
		{
			this.LogError("The unit to activate domain is null");
			return;
		}
		FortifySlotSmartElements currentSlot = _fortifySlots.FindSlotForUnit( unitToActivate.Domain.UUID );
		if(currentSlot != null)
		{
			Elements.ToggleChildUnitHighlight( _fortifySlots.FindIndexForSlot( currentSlot ), false );
			currentSlot.SetChildUnit(null);
		}
		
		if(activatedSlot.HasUnconfirmedChanges)
		{
			UnitDragObject childRemoved = _dragUnits.FindUnitDragObject( activatedSlot.CurrentChildUnitId );
			if(childRemoved.Elements != null)
			{
				childRemoved.Elements.InWorld = false;
			}
		}
		
		activatedSlot.SetChildUnit( unitToActivate.Domain );
		UnitDragObject currentlyRosterSelected = _dragUnits.FindUnitDragObject( unitToActivate.Domain.UUID );
		if(currentlyRosterSelected !=null && currentlyRosterSelected.Elements != null)
		{
			currentlyRosterSelected.Elements.InWorld = true;
		}
		Elements.UpdateFortifiedUnitStats( _fortifySlots );
		Elements.ToggleChildUnitHighlight( _fortifySlots.FindIndexForSlot( activatedSlot ), true );
		
		// Silent placements, as when restoring a request, skip the bonus animation and the drop
		// sound.
		if(!silent)
		{
			Elements.ShowBonusBreakdownAnimation(activatedSlot);
			if(activatedSlot.CurrentSlot.Type == FortifySlotType.Health)
			{
				_audioSystem.PlayFortifyDropUnitInHealthSlot();
			}
			else
			{
				_audioSystem.PlayFortifyDropUnitInPowerSlot();
			}
		}
		
		ToggleApplyCancelButtons(true);

		// Tells the FTUE once the tutorial child lands in the target slot index.
		if(unitToActivate != null
		   && unitToActivate.Domain.UnitDefinitionId == _config.GetFortifyFtueChildUnitId()
		   && _fortifySlots.FindIndexForSlot(activatedSlot) == _config.GetFortifyFtueTargetSlotIndex()
		  )
		{
			FTUEManager.Instance.HandleStateEventForFtue(FtueScriptEvents.FortifyChildAdded);
		}

		FortifySlotSmartElements.Mode = FortifySlotSmartElements.FortifyMode.Fortify;
		Elements.RefreshUI();
	}
	
	/// <summary>
	/// The apply/cancel buttons and the bottom instructions are never shown together.
	/// </summary>
	private void ToggleApplyCancelButtons(bool show)
	{
		Elements.FortifyScreen_ApplyCancelButtonContainer.setEnabled(show);
		Elements.FortifyScreen_BottomInstructions.setEnabled(!show);
	}
	
	/// <summary>
	/// Dropping the parent back clears it silently; dropping a child empties its slot. The
	/// apply/cancel buttons stay shown only while some slot still differs from its stored state.
	/// </summary>
	private void ReleaseUnitInRoster(UnitDragObject unit)
	{
		if(unit == null || unit.Domain == null)
		{
			return;
		}
		
		if(_selectedParentUnit != null && unit.Domain.UUID == _selectedParentUnit.Domain.UUID)
		{
			SetSelectedParentUnit(null, true);
			return;
		}
		
		FortifySlotSmartElements currentSlot = _fortifySlots.FindSlotForUnit(unit.Domain.UUID );
		if(currentSlot != null)
		{
			currentSlot.SetChildUnit(null);
		}
		
		if(unit.Elements != null)
		{
			unit.Elements.InWorld = false;
		}

		Elements.UpdateFortifiedUnitStats( _fortifySlots );
		
		// When the unit was not in a slot currentSlot is null, and the index check below skips the
		// highlight.
		int slotIndex = _fortifySlots.FindIndexForSlot(currentSlot);
		if(slotIndex >= 0)
		{
			Elements.ToggleChildUnitHighlight( slotIndex, false );
		}
		ToggleApplyCancelButtons(_fortifySlots.HasChanged);
	}
	
	/// <summary>
	/// Sends only the slots with unconfirmed changes, each with its index, and gives the slot pool
	/// to the confirm state. A parent must be selected.
	/// </summary>
	private void OnApply(iGUIElement element = null)
	{
		_audioSystem.PlayUIButtonClick();

		FortifyUnitRequest fortifyRequest = new FortifyUnitRequest();
		fortifyRequest.ParentUnitId = _selectedParentUnit.Domain.UUID;
		
		for (int i = 0; i < _fortifySlots.Count; ++i)
		{
			FortifySlotSmartElements slot = _fortifySlots.FindSLotAtIndex( i );
			if( slot.HasUnconfirmedChanges )
			{
				fortifyRequest.Slot.Add( new FortifySlotInput() { UnitId = slot.CurrentChildUnitId, Index = i } );
			}
		}

		StateController.Instance.EnterState<FortifyConfirmState>(
			new Hashtable() {
				{ FORTIFY_REQUEST, fortifyRequest }, 
				{ "FORTIFY_SLOT_SMART_OBJECT_POOL", _fortifySlotSmartObjectPool }
			}, BusyOverlay.BusyOverlayMode.disabled);
	}
	
	/// <summary>
	/// Rebuilding with the same parent discards unconfirmed placements.
	/// </summary>
	private void OnCancel(iGUIElement element)
	{
		_audioSystem.PlayUIButtonClick();

		SetSelectedParentUnit(_selectedParentUnit, true);
	}
	
	private void OnConsume()
	{
		_audioSystem.PlayUIBigButtonClick();

		GoToState<ConsumeScreenState>();
	}
	
	private void OnSquad()
	{
		_audioSystem.PlayUIBigButtonClick();

		GoToState<EditFormationScreenState>();
	}
	
	private void OnRunes()
	{
		_audioSystem.PlayUIBigButtonClick();

		GoToState<RunesScreenState>();
	}
	
	private void OnGallery()
	{
		_audioSystem.PlayUIBigButtonClick();

		// Input blocked by the nav wrapper is released when the gallery popup closes.
		UIC.ShowView<GalleryPopupView>(null, true, delegate(IView view, bool result) { UnblockInput(); }, BusyOverlay.BusyOverlayMode.darkenedScreen);
	}
	
	/// <summary>
	/// A click on the parent portrait starts a drag with threshold 0, so dropping it on the roster
	/// clears the parent.
	/// </summary>
	private void OnParent(iGUIElement element)
	{
		if(FTUEManager.Instance.IsFtueOverridingInput())
		{
			LogExtensions.Log(this, "Blocked because FTUE is in charge");
		}
		else if(_selectedParentUnit != null && _selectedParentUnit.Domain != null)// fortified unit details of currently selected
		{
			SetupDragging(_selectedParentUnit.Domain.UUID, 0f);
		}
	}
	
	private void OnStore(iGUIElement element)
	{
		_audioSystem.PlayUIBigButtonClick();

		UIC.ShowView<StoreTabsPopupView>(null, true, delegate(IView view, bool result) { UnblockInput(); }, BusyOverlay.BusyOverlayMode.darkenedScreen);
	}
	
	/// <summary>
	/// Enters the state with empty parameters, keeping the existing busy overlay.
	/// </summary>
	private void GoToState<TState>() where TState : State, new()
	{
		Hashtable parameters = new Hashtable ();
		StateController.Instance.EnterState<TState>(parameters, BusyOverlay.BusyOverlayMode.existing, 0.0f, "CLICKCATCHER_WAIT");
	}
	
	/// <summary>
	/// Rebuilds the roster list, filter and title. When the scroll is kept and the grid had a
	/// constant unit, it reopens that unit's page; otherwise page 0.
	/// </summary>
	private void SetUnitRoster(bool forceResetScrollPos = true)
	{
		if(forceResetScrollPos)
		{
			Elements.FortifyScreen_PaginatedGrid.ResetScrollPosition();
		}

		_dragUnits.SetNumberOfItemsPerPage( _config.GetNumberOfUnitsPerRosterPage() );
		List<UnitDO> ownedUnits = new List<UnitDO>(_domain.Roster.Units);
		_dragUnits.SetUnits(ownedUnits);

		UnitCategories currentFilter = UnitCategories.NONE;
		// The tutorial filter applies once per FTUE request: the flag is cleared here so later
		// rebuilds use the stored filter.
		if (FTUEManager.Instance.IsFtueScriptInPlay() && FTUEManager.Instance.UseFortifyFtueFilter() )
		{
			currentFilter = UnitCategories.TUTORIAL;
			FTUEManager.Instance.SetFortifyFtueFilter(false);
		}
		else
		{
			currentFilter = _gameContext.GetCurrentFortifyFilter( UnitCategories.ALL_HEROES );
		}

		_dragUnits.SetFilteredUnits( _domain.Roster.FindUnitsForFilter( currentFilter, false ) );
		Elements.FortifyScreen_UnitFilter.UpdateSelectedCategory( currentFilter );

		UnitDragObject previousSelectedUnit = Elements.FortifyScreen_PaginatedGrid.ConstantUnit;
		Elements.FortifyScreen_PaginatedGrid.SetCollection(_dragUnits);
		Elements.FortifyScreen_PaginatedGrid.ShowPage(!forceResetScrollPos && previousSelectedUnit != null ? _dragUnits.FindUnitPageIndex(previousSelectedUnit.Domain.UUID) : 0, true);
		
		Elements.FortifyScreen_TitleLabel.label.text = LM.LocalizeAndFormat(TITLE_FORMAT_LOC_STRING, _dragUnits.NumberOfItems);
		
		Elements.UpdateRosterLayout();
	}
	
	/// <summary>
	/// Always closes details and cancels any hover. It records the unit for tap-to-details, then
	/// starts a drag unless the unit is the parent, already sits in a slot, or the FTUE child slot
	/// is not ready yet.
	/// </summary>
	private void UnitItemClickedDown(string uuid)
	{
		OnCloseUnitDetails();
		_showHeroDetailPanelPending = false;
		_isHeroDetailPanelOpenedByHover = false;
		if(!FTUEManager.Instance.IsFtueOverridingInput())
		{
			_rosterDragUnitSelected = true;
			_currentlyDraggedUnit = _dragUnits.FindUnitDragObject(uuid);
		}

		if(_selectedParentUnit != null
		   && _selectedParentUnit.Domain != null
		   && _selectedParentUnit.Domain.UUID == uuid)// fortified unit details of currently selected
		{
			return;
		}
		if(_fortifySlots.CurrentlyInFortifySlot(uuid))// currently in fortification
		{
			return;
		}

		if(_ftueManager.IsFtueScriptInPlay())
		{
			if(_selectedParentUnit != null && !_isFtueChildSlotReady)
			{
				return;
			}
		}
		// A roster drag only counts once a single step reaches the roster width times
		// DEFAULT_POPUP_FADE_DURATION.
		SetupDragging(uuid, Elements.FortifyScreen_RosterSide.rect.width * DEFAULT_POPUP_FADE_DURATION);
	}

	private void UnitItemMouseOver(string uuid)
	{
		if(FTUEManager.Instance.IsFtueOverridingInput())
		{
			return;
		}

		// Restarts the hover timer only on entering a portrait or moving to a different one, so
		// repeated events over the same unit do not delay the panel.
		if(!_isMouseOverUnit || _unitUUIDPending != uuid)
		{
			_isMouseOverUnit = true;
			_mouseOverUnitTimestamp = Time.realtimeSinceStartup;
			_showHeroDetailPanelPending = true;
			_unitUUIDPending = uuid;
		}
	}
	
	private void UnitItemMouseOut(string uuid)
	{
		if(FTUEManager.Instance.IsFtueOverridingInput())
		{
			return;
		}

		// Only the pending unit's mouse-out counts. A hover-opened panel is closed, and the time
		// stamp lets the next portrait's details open without the delay.
		if(_isMouseOverUnit && _unitUUIDPending == uuid)
		{
			_isMouseOverUnit = false;
			_showHeroDetailPanelPending = false;
			_unitUUIDPending = null;
			if(_isHeroDetailPanelOpenedByHover)
			{
				_unitDetailsShownTimestamp = Time.realtimeSinceStartup;
				_isHeroDetailPanelOpenedByHover = false;
				OnCloseUnitDetails();
			}
		}
	}
	
	/// <summary>
	/// Called by the roster collection for each portrait it fills. Loaded textures go into
	/// _textureHandles, which UIC_Destroy releases.
	/// </summary>
	void IDragUnitCollectionContext.SetUnitPortraitData( UnitDragObject unit )
	{
		string texture = ResourceCacheUtil.FormatEnumAsTextureString( (PromoteIconEnum)unit.Definition.PromotionLevel );
		ResourceCacheUtil.LoadTextureIntoIGUIImage( texture, unit.Elements.UnitPromoteIcon, _textureHandles,null, null, true );

		unit.Elements.Fortified = unit.Domain.FortifyTable.HasAnyFortifySlotsWithChildren;
		unit.Elements.UnitPromoteIcon.enabled = false;
		unit.Elements.ProgressBarContainer.enabled = true;
		unit.Elements.LevelContainer.enabled = true;
		unit.Elements.CritImage.enabled = false;
		unit.Elements.UnitLevelLabel.label.text = unit.Domain.Level.ToString();
		unit.Elements.UseBlueProgressBar();
		// A max-level unit shows a full bar (1 of 0 to 1); otherwise, for example, XpStart 100,
		// XpEnd 200 and Xp 150 give a half-filled bar.
		unit.Elements.SetProgressBarValue( unit.Domain.IsMaxLevel() ? 0 : unit.Domain.XpStart, unit.Domain.IsMaxLevel() ? 1 : unit.Domain.XpEnd, unit.Domain.IsMaxLevel() ? 1 : unit.Domain.Xp);
		unit.Elements.UnitId = unit.Domain.UUID;
		unit.Elements.InWorld = CurrentlyUsingUnit(unit.Domain);
		
		ResourceCacheUtil.LoadTextureIntoIGUICompositeLayer( unit.Definition.FrameImage, unit.Elements.UnitImage, 0, _textureHandles, null, null, true );
		ResourceCacheUtil.LoadTextureIntoIGUIImage( unit.Definition.ThumbImage, unit.Elements.UnitImage, _textureHandles, null, null, true );
		
		unit.Elements.SquadElement = _domain.Squads.IsInAnySquad( unit.Domain );
		unit.Elements.InSquadImage.enabled = _domain.Squads.IsInAnySquad( unit.Domain );
		
		unit.Elements.OnClickDown = UnitItemClickedDown;
		unit.Elements.OnMouseOver = UnitItemMouseOver;
		unit.Elements.OnMouseOut = UnitItemMouseOut;
	}
	
	/// <summary>
	/// Takes a portrait from the unit pool and pushes it into the roster grid.
	/// </summary>
	UnitSmartElements IDragUnitCollectionContext.GetUnitPortraitFromPool()
	{
		return SmartObjectUtil.PushListItemWithAllocatedElement<UnitSmartElements>(Elements.FortifyScreen_RosterGridView, _unitSmartObjectPool.GetElement(), -2);
	}

	void IDragUnitCollectionContext.ReleasePortraitToPool(UnitSmartElements elements)
	{
		_unitSmartObjectPool.CleanElement(elements.gameObject, false );
	}

	/// <summary>
	/// In Fortify mode a click on a filled slot starts dragging its unit out with threshold 0; in
	/// Unfortify mode it asks to remove that slot's fortification. Empty slots are ignored.
	/// </summary>
	private void FortifySlotClickedDown(string unitUUID)
	{
		if( FortifySlotSmartElements.Mode == FortifySlotSmartElements.FortifyMode.Fortify )
		{
			if( string.IsNullOrEmpty( unitUUID ) )
			{
				return;
			}

			if(FTUEManager.Instance.IsFtueOverridingInput())
			{
				LogExtensions.Log(this, "Blocked because FTUE is in charge");
			}
			else
			{
				SetupDragging(unitUUID, 0f);
			}
		}
		else {
			if( string.IsNullOrEmpty( unitUUID ) )
			{
				return;
			}
			int slotIndex = _fortifySlots.FindIndexForSlot( _fortifySlots.FindSlotForUnit( unitUUID ) );
			if( slotIndex >= 0 )
			{
				AttemptRemoveFortify(slotIndex);
			}
		}
	}

	/// <summary>
	/// Ends any earlier drag first. The portrait stays hidden until OnDragCallback shows it.
	/// </summary>
	private void SetupDragging(string unitUUID, float dragTheshold)
	{
		UnitDragObject unit = _dragUnits.FindUnitDragObject( unitUUID );
		if(unit == null)
		{
			LogExtensions.Log(this, "Unable to find unit with id: " + unitUUID + " in roster.");
			return;
		}

		if(FTUEManager.Instance.IsUnitInvalidForDragging(unit.Domain))
		{
			LogExtensions.Log(this, "Blocked because FTUE wants different unit");
			return;
		}

		DragPanelCleanup();

		_dragTheshold = dragTheshold;

		_currentlyDraggedUnit = unit;

		_draggingRosterUnitElements.Container.setEnabled(false);
		_draggingRosterUnitElements.SetData(unit.Domain, null);

		_audioSystem.PlayUnitPickup();
	}
	
	/// <summary>
	/// The current Count decides the row: below five the slot goes to the top container, otherwise
	/// to the bottom with a y offset of 5% of its height. Count is also stored as the remove
	/// button's userData, which OnRemoveClicked reads as the slot index.
	/// </summary>
	FortifySlotSmartElements IFortifySlotSmartElementCollectionContext.GetSmartElementFromPool()
	{
		bool useTopRow = _fortifySlots.Count < NUMBER_OF_SLOTS_PER_ROW;
		iGUIElement slotParent = useTopRow ? Elements.FortifyScreen_TopSlotContainer : Elements.FortifyScreen_BottomSlotContainer;
		FortifySlotSmartElements slotElements = SmartObjectUtil.PushListItemWithAllocatedElement<FortifySlotSmartElements>( slotParent, _fortifySlotSmartObjectPool.GetElement(), -2 );

		_injector.Inject(slotElements);
		slotElements.ClearSlotData();
		slotElements.SetChildUnit( null );
		slotElements.AllowHighlight( true );
		slotElements.SetPositionOffset( slotParent == Elements.FortifyScreen_TopSlotContainer ? Vector2.zero : new Vector2(0, -.05f * slotElements.Container.getAbsoluteRect().height ) );

		slotElements.ClickedDown = FortifySlotClickedDown;
		slotElements.ToggleBonusDeltaMode( (slotParent == Elements.FortifyScreen_TopSlotContainer) ? FortifySlotSmartElements.BonusDeltaMode.Top  : FortifySlotSmartElements.BonusDeltaMode.Bottom );
		slotElements.RemoveButton.clickUpCallback = OnRemoveClicked;
		slotElements.RemoveButton.userData = _fortifySlots.Count;

		return slotElements;
	}
	
	void IFortifySlotSmartElementCollectionContext.ReleaseSmartElementToPool( FortifySlotSmartElements elements )
	{
		// The click handler is cleared before the element returns to the pool.
		elements.ClickedDown = null;
		_fortifySlotSmartObjectPool.CleanElement(elements.gameObject, false );
	}
	
	/// <summary>
	/// Mode is static and shared by all slots, so toggling it switches every slot's click behaviour
	/// at once.
	/// </summary>
	private void OnFortifyModeToggle(iGUIElement caller = null)
	{
		_audioSystem.PlayUIButtonClick();

		if( FortifySlotSmartElements.Mode == FortifySlotSmartElements.FortifyMode.Fortify )
		{
			FortifySlotSmartElements.Mode = FortifySlotSmartElements.FortifyMode.Unfortify;
		}
		else {
			FortifySlotSmartElements.Mode = FortifySlotSmartElements.FortifyMode.Fortify;
		}

		_fortifySlots.RefreshUI();
		Elements.RefreshUI();
	}

	private void OnRemoveClicked(iGUIElement element)
	{
		int mySlotIndex = (int)element.userData;
		AttemptRemoveFortify(mySlotIndex);
	}

	/// <summary>
	/// Rebuilds the roster and reselects the parent named by the service's last unit id, so the
	/// slots show the server's result.
	/// </summary>
	void RemoveFortifySucceeded()
	{
		SetUnitRoster ();
		UnitDragObject unit = _dragUnits.FindUnitDragObject (_removeFortifyService.LastUnitId);
		SetSelectedParentUnit (unit, true);
	}

	void RemoveFortifyFailed(string error)
	{
	}

	/// <summary>
	/// Offers removing one slot or all slots. The single-slot price comes from a per-rarity table
	/// at index rarity - 1 (rarity 1 reads index 0), and the all-slots path sends FortifyIndex -1
	/// with the total cost. A short wallet opens the store on the gems tab instead.
	/// </summary>
	private void AttemptRemoveFortify(int slot)
	{
		_audioSystem.PlayUIButtonClick();

		UnitDefinitionDO childDO = _fortifySlots.FindSLotAtIndex(slot).CurrentChildUnitDef;
		_messageManager.ShowUnfortifyMessage( childDO, delegate { 
			int[] gemPrices = Config.Instance.GetRemoveFortifyGemCostByRarity();
			if (_domain.Player.Wallet[(int)WalletCategoryTypeEnum.GemsWalletCategory] < gemPrices[(int)childDO.Rarity -1]) {
				_messageManager.ShowMessage(_localizationManager.Localize("MESSAGE_CANT_AFFORD_HEADER"), _localizationManager.Localize("MESSAGE_CANT_AFFORD_BODY"), delegate {
					Hashtable parameters = new Hashtable();
					parameters.Add("OpenTabKey", "GEMS");
					UIC.ShowView<StoreTabsPopupView>(parameters);
				});
			}
			else {
				_removeFortifyService.Call(new ServiceActions() {
					Succeeded = RemoveFortifySucceeded, 
					Failed = RemoveFortifyFailed 
				},
				new RemoveFortifyRequest() {
					UnitId = _selectedParentUnit.Domain.UUID, 
					FortifyIndex = slot 
				});
			}
		}, null, 
		delegate {
			_messageManager.ShowUnfortifyAllMessage(_fortifySlots.TotalUnfortificationCost().ToString(), delegate {
				if (_domain.Player.Wallet[(int)WalletCategoryTypeEnum.GemsWalletCategory] < _fortifySlots.TotalUnfortificationCost()) {
					_messageManager.ShowMessage(_localizationManager.Localize("MESSAGE_CANT_AFFORD_HEADER"), _localizationManager.Localize("MESSAGE_CANT_AFFORD_BODY"), delegate {
						Hashtable parameters = new Hashtable();
						parameters.Add("OpenTabKey", "GEMS");
						UIC.ShowView<StoreTabsPopupView>(parameters);
					});
				}
				else {
					_removeFortifyService.Call(new ServiceActions() {
						Succeeded = RemoveFortifySucceeded, 
						Failed = RemoveFortifyFailed 
					},
					new RemoveFortifyRequest() {
						UnitId = _selectedParentUnit.Domain.UUID, 
						FortifyIndex = -1 
					});
				}
			}, null );
		});
	}

	/// <summary>
	/// Asking for the child slot also marks it ready, which lets roster drags begin during the
	/// FTUE.
	/// </summary>
	public override MonoBehaviour GetElementForFtue(FtueHighlightedElements elementType)
	{
		switch( elementType )
		{
		case FtueHighlightedElements.FortifyScreen_ParentSlot:
		{
			return Elements.FortifyScreen_ParentDropLocation;
		}
		case FtueHighlightedElements.FortifyScreen_ChildSlot:
		{
			_isFtueChildSlotReady = true;
			return _fortifySlots.FindSLotAtIndex(_config.GetFortifyFtueTargetSlotIndex()).Container;
		}	
		case FtueHighlightedElements.FortifyScreen_ApplyButton:
		{
			return Elements.FortifyScreen_ApplyButton;
		}
		}
		
		return null;
	}

	/// <summary>
	/// Only the apply button is handled; true is returned for every element type.
	/// </summary>
	public override bool TriggerButtonEvent(FtueHighlightedElements elementType)
	{
		switch( elementType )
		{
			
		case FtueHighlightedElements.FortifyScreen_ApplyButton:{
			OnApply();
		}
			break;
		}
		return true;
	}

	/// <summary>
	/// Returns the tutorial parent's or child's portrait from the roster, or null when that unit is
	/// not in the current list.
	/// </summary>
	public override MonoBehaviour GetUnitButtonForFtue(int rarity, int rarityChild, DragArrowStartItemTypes type, ConsumeUnitType consumeUnitType)
	{
		UnitDO ftueUnit = FTUEManager.Instance.GetFortifyFtueParentUnit();
		UnitDO ftueUnit2 = FTUEManager.Instance.GetFortifyFtueChildUnit();
		UnitDragObject dragUnit = null;

		if(type == DragArrowStartItemTypes.FortifyParentUnit)
		{
			dragUnit = _dragUnits.FindUnitDragObject(ftueUnit.UUID);
		}

		if(type == DragArrowStartItemTypes.FortifyChildUnit)
		{
			dragUnit = _dragUnits.FindUnitDragObject(ftueUnit2.UUID);
		}

		if (dragUnit != null)
			return dragUnit.Elements.UnitSmart;
		return null;
	}

	/// <summary>
	/// Does nothing when the screen is inactive; otherwise shows the nav bar, returns the parent to
	/// the roster and rebuilds the roster while keeping the scroll position.
	/// </summary>
	public void OnFtueComplete() {
		if (!Active) {
			return;
		}
		_navBar.ShowHeroScreenNavBar(true);
		//basically, reset and leave
		ReleaseUnitInRoster (_selectedParentUnit);
		SetUnitRoster (false);
	}
}
