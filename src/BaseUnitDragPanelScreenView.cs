/*
 * Base screen for dragging hero units between a paginated roster tray and 3D drop points in the
 * world. Gesture callbacks drive one drag at a time. A press on a roster portrait
 * (UnitItemClickedDown) or on a placed 3D unit (SquadUnitClickedDown) sets dragUnitSmartPrefab.
 * OnDragCallback then moves either a floating portrait over the roster or the 3D prefab along a
 * raycast plane over the world, and drag end, cancel or tap fire the release callbacks and
 * DragPanelCleanup. Loaded prefabs are kept by UUID in unitPrefabs, while _uuidWorldLookup records
 * which units sit at markers and so decides whether a prefab is kept or released.
 * InitializeDragRoster must complete before dragging, since it builds the floating portrait that
 * the drag code reads.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using iGUI;
using Facebook.MiniJSON;

/// <summary>
/// Subclasses supply the release callbacks, the detail panel hooks and DragRosterReady. The class
/// implements IDragUnitCollectionContext so _dragUnits can ask it for pooled portraits and portrait
/// data.
/// </summary>
public abstract class BaseUnitDragPanelScreenView : ScreenView, ILoggable, IDragUnitCollectionContext
{
	public const string UNIT_RESOURCE_HANDLES_INFO_KEY = "UNIT_RESOURCE_HANDLES";
	protected static readonly Vector3 SHAKE_VECTOR = new Vector3(0.25f, 0.25f, 0.25f);
	/// <summary>
	/// Far-away spot where loaded prefabs wait while they are neither at a marker nor under the
	/// pointer.
	/// </summary>
	protected static readonly Vector3 OFF_SCREEN_WORLD_POSITION = new Vector3(1000, 1000, 1000);

	protected TrainingGridComponent _consumeGrid;
	/// <summary>
	/// Within CONSUME_RAMP_START_DISTANCE world units of the consume grid target, the dragged unit
	/// is lifted by CONSUME_RAMP_OFFSET per unit of closeness; see OnDragCallback.
	/// </summary>
	private const float CONSUME_RAMP_OFFSET = 0.09f;
	private const float CONSUME_RAMP_START_DISTANCE = 4f;

	protected readonly Rect UNIT_DETAILS_CENTER_POSITION = new Rect(0.5f, 0.5f, 1f, 0.9f);
	protected readonly Rect UNIT_DETAILS_LEVEL_UP_POSITION = new Rect(0.8f, 0.2f, 1f, 0.8f);

	protected const float TAP_THRESHOLD = 0.21f;
	/// <summary>
	/// Compared with the movement on each axis between two consecutive drag callbacks. Once either
	/// axis reaches it, hasDragExceededThreshold stays true until ResetDraggingFlags.
	/// </summary>
	protected float DRAG_THRESHOLD;
	/// <summary>
	/// Seconds of real time the pointer must rest on a roster portrait before its detail panel
	/// opens by hover.
	/// </summary>
	private const float SHOW_UNIT_DETAILS_PANEL_DELAY = 0.5f;
	/// <summary>
	/// Seconds after a hover-opened panel was shown or closed during which hovering another unit
	/// opens its panel at once, skipping the delay above.
	/// </summary>
	private const float MOUSE_MOVE_THRESHOLD = 1f;
	/// <summary>
	/// Lower bound on the magnitude of the floating portrait's iGUI coordinates; see
	/// calculateCorrectValueAccordingToiGUIElementBehavior.
	/// </summary>
	private const float MAGIC_CONSTANT_IGUI_STRANGE_BEHAVIOR = 2f;

	protected bool draggingEnabled = true;
	protected GridComponent gridPositionComponent;
	protected iGUIScrollView rosterTrayScrollView;
	protected HeroesScreensNavSmartElements _navBar;

	/// <summary>
	/// Loaded unit prefabs by UUID. Each handle is released when its entry is removed, except that
	/// UIC_Hide skips the release while shouldPassUnitsToNextScreen is set.
	/// </summary>
	protected readonly Dictionary<string, ResourceHandle> unitPrefabs = new Dictionary<string, ResourceHandle>();
	/// <summary>
	/// Texture handles from portrait loads, released together in UIC_Hide.
	/// </summary>
	protected readonly List<ResourceHandle> _textureHandles = new List<ResourceHandle>();

	private UnityEngine.Object _dragUnitSmartPrefab;
	/// <summary>
	/// When true, UIC_Hide leaves the prefab handles unreleased but still clears the dictionary.
	/// </summary>
	protected bool shouldPassUnitsToNextScreen;
	protected bool isPanelVisible = true;

	private iGUIRoot _rosterRoot;
	protected GameObject dragUnitSmartPrefab;
	/// <summary>
	/// Set while a roster press waits on RequestNewUnitPrefab. UnitItemClickedDown ignores further
	/// presses until the load callback clears it.
	/// </summary>
	private bool isDraggingUnitPrefabBeingLoaded;
	/// <summary>
	/// True while the 3D prefab follows the pointer over the world. It makes the pickup sound play
	/// once per entry into the world and lets DragPanelCleanup play the place sound.
	/// </summary>
	private bool wasDraggingPrefabLast;
	/// <summary>
	/// When set, DragPanelCleanup skips the place sound; every drag move over the world clears it.
	/// </summary>
	protected bool _unitPlaceError;
	/// <summary>
	/// Floating portrait shown under the pointer while a unit is dragged over the roster; created
	/// once by OnDragRosterResourceSuccess.
	/// </summary>
	private CombatUnitSmartElements _draggingRosterUnitElements;
	private iGUIElement _draggingRosterUnitIcon;

	protected iGUIContainer rosterContainer;
	protected float horizontalMovement;
	protected float verticalMovement;
	protected bool shouldBeDragging;
	protected bool hasDragExceededThreshold;
	protected bool hasAlreadyShownIcon;
	protected bool isDraggingLocked;
	protected bool _isScrollingLocked;
	protected bool _showHeroDetailPanelPending;
	protected bool _isHeroDetailPanelOpenedByHover;
	protected string _unitUUIDPending;
	protected float _mouseOverUnitTimestamp;
	protected float _unitDetailsShownTimestamp;
	/// <summary>
	/// Unit whose detail panel is showing and whose roster portrait is marked Selected.
	/// </summary>
	private UnitDragObject activatedUnit;
	/// <summary>
	/// Whole roster, filtered subset and paging state behind the roster tray.
	/// </summary>
	protected readonly DragUnitCollection _dragUnits = new DragUnitCollection();
	/// <summary>
	/// UUIDs of units currently placed at world markers. Such units are dragged through
	/// SquadUnitClickedDown, and their prefabs survive CleanDraggingUnitReferences.
	/// </summary>
	protected readonly HashSet<string> _uuidWorldLookup = new HashSet<string>();
	protected SmartObjectPool _smartObjectPool;
	private const string NEW_ROSTER_UNIT_ROOT = "ui.NewRosterUnitRoot";
	private const string COMBAT_UNIT_SMART = "ui.CombatUnitSmart";
	private ResourceCollection _rosterAndDragSOResources;
	/// <summary>
	/// UUID of the latest roster press. The prefab load callback compares against it to detect that
	/// the player moved on, and it is emptied when a drag ends or a tap finishes.
	/// </summary>
	private string selectedDragUUID;
	/// <summary>
	/// Set when a double tap already sent the unit to the world, so the tap that follows does not
	/// also open its detail panel.
	/// </summary>
	private bool _unitWasMovedDueToDoubleTap;

	protected bool showingUnitListBeforePopup = false;

	private bool _reverseFilter = false;

	public delegate void UnitLoadedCallback(GameObject unit, ResourceHandle handle);
	/// <summary>
	/// Callbacks start as no-ops so they can be invoked without null checks; subclasses replace the
	/// ones they need.
	/// </summary>
	protected Action<string> unitTapCallback = (a) => {};
	protected Action<bool> updateUnitDataCallback = (a) => {};
	protected Action<bool> panelToggledCallback = (a) => {};
	protected Action releaseUnitInRosterCallback = () => {};
	protected Action releaseUnitInWorldCallback = () => {};

	private bool _isMouseOverUnit = false;
	public bool MouseOverUnit
	{
		get
		{
			return _isMouseOverUnit;
		}
		protected set
		{
			_isMouseOverUnit = value;
		}
	}

	/// <summary>
	/// When a subclass returns true, pressing a roster portrait that is already Selected loads the
	/// unit and sends it to the world through releaseUnitInWorldCallback.
	/// </summary>
	protected virtual bool AllowDoubleTapToReleaseUnitsToWorld
    {
        get
        {
            return false;
        }
    }

	/********************************
	** Input
	********************************/
	public IBaseUnitDragPanelElements Elements
	{
		get
		{
			// The cast requires _elements to implement IBaseUnitDragPanelElements; any other type
			// makes it throw InvalidCastException.
			return (IBaseUnitDragPanelElements)_elements;
		}
	}

	public override bool ListenForGestureInput
	{
		get
		{
			return true;	
		}
	}

	/// <summary>
	/// Runs on every pointer move and does nothing unless a unit is held in dragUnitSmartPrefab.
	/// </summary>
	public override void OnDragCallback(Vector3 lastPosition, Vector3 currentPosition)
	{
		base.OnDragCallback(lastPosition, currentPosition);

		if (dragUnitSmartPrefab == null)
		{
			return;
		}
		/* if we're over the app panel, it's dragging for camp
		 * this means don't scroll the page for unit dragging */
		Boolean isHandlingTap = currentPosition.x > rosterContainer.rect.xMax;
		String uuidOfSquadUnit = dragUnitSmartPrefab.GetComponent<UnitStats>().uuid;

		// Movement is the distance since the previous callback on each axis, not since the press.
		horizontalMovement = Mathf.Abs(lastPosition.x - currentPosition.x);
		verticalMovement = Mathf.Abs(lastPosition.y - currentPosition.y);
		// The nav bar stays disabled for the whole gesture; DragPanelCleanup turns it back on.
		_navBar.InteractionEnabled = false;

		hasDragExceededThreshold = hasDragExceededThreshold || horizontalMovement >= DRAG_THRESHOLD || verticalMovement >= DRAG_THRESHOLD;

		if (shouldBeDragging && hasDragExceededThreshold)
		{
			// isHandlingTap is true when the pointer is right of the roster container's right
			// edge, which OnDragEndCallback also treats as the world. This branch moves the 3D
			// prefab.
			if (isHandlingTap)
			{
				_isScrollingLocked = true;

				UnitActionsController actionsController = dragUnitSmartPrefab.GetComponentInChildren<UnitActionsController>();
				// Faces the unit like the first drop point before re-orienting its base.
				actionsController.transform.rotation = gridPositionComponent.dropPointObjectList[0].transform.rotation;
				actionsController.unitCharacterBase.OrientBaseToZAxis();

				// Runs only on the first move into the world after a pickup or after a return over
				// the roster.
				if (!wasDraggingPrefabLast)
				{
					UIC.HideAllPopups();
					AudioPoolSystem.Instance.PlayUnitPickup();
				}

				wasDraggingPrefabLast = true;
				_unitPlaceError = false;

				//don't draw the portrait
				if (_draggingRosterUnitIcon != null)
				{
					_draggingRosterUnitIcon.setEnabled(false);
				}

				//this is here because it's the drag release point
				int layerMask = 1 << LayerMask.NameToLayer("UnitDragPlane");
				// The ray is tested only against the UnitDragPlane layer, so other colliders
				// cannot catch it.
				Ray castRay = Camera.main.ScreenPointToRay(currentPosition);

				//Released in World
				var unitDragPos = Camera.main.ScreenToViewportPoint(currentPosition);
				// The pointer left the camera viewport (outside 0..1 on either axis), so the drag
				// ends right away as a drop in the world. Setting shouldBeDragging to false keeps
				// OnDragEndCallback from firing a second release.
				if (unitDragPos.x < 0 || unitDragPos.x > 1 || unitDragPos.y < 0 || unitDragPos.y > 1)
				{
					releaseUnitInWorldCallback();
					shouldBeDragging = false;
					DragPanelCleanup(uuidOfSquadUnit);
				}
				else
				{
					RaycastHit hit;
					// If the ray misses the plane, the unit stays where the last hit put it.
					if (Physics.Raycast(castRay, out hit, Mathf.Infinity, layerMask))
					{
						// The hit point is raised by the controller's BaseToCharacterOffset.
						Vector3 hitPosition = new Vector3(hit.point.x, hit.point.y + actionsController.BaseToCharacterOffset, hit.point.z);

						if (_consumeGrid != null)
						{
							// The distance uses the hit with its y set to 0.
							float distFromTarget = Mathf.Abs(Vector3.Distance(_consumeGrid.targetPosition.transform.position, new Vector3(hitPosition.x, 0, hitPosition.z)));

							//Apply ramp to position over consume target
							if (distFromTarget < CONSUME_RAMP_START_DISTANCE)
							{
								// Example: 1.5 units from the target gives (4 - 1.5) * 0.09 =
								// 0.225 of lift, and directly above it gives 0.36. At 4 units or
								// more there is no lift.
								float offset = (CONSUME_RAMP_START_DISTANCE - distFromTarget) * CONSUME_RAMP_OFFSET;
								hitPosition = new Vector3(hitPosition.x, hitPosition.y + offset, hitPosition.z);

							}
						}
						dragUnitSmartPrefab.transform.position = hitPosition;
					}
				}
			}
			else
			{
				// The pointer is over the roster, so any open detail panel is closed first.
				if (activatedUnit != null && IsUnitDetailsEnabled())
				{
					OnCloseUnitDetails();
				}

				//draw the portrait while dragging
				if (_draggingRosterUnitIcon != null)
				{
					// The portrait appears once UIUtils.IsDragInAcceptableArea accepts the drag,
					// and hasAlreadyShownIcon keeps it following even if later moves fail that
					// test.
					if (UIUtils.IsDragInAcceptableArea(rosterContainer.rect, lastPosition, currentPosition) || hasAlreadyShownIcon)
					{
						float x = currentPosition.x - (_draggingRosterUnitIcon.rect.width / 2);
						// iGUI y grows downward, so the screen y is flipped before the portrait is
						// centred on the pointer.
						float y = Screen.height - currentPosition.y - (_draggingRosterUnitIcon.rect.height / 2);

						calculateCorrectValueAccordingToiGUIElementBehavior(ref x);
						calculateCorrectValueAccordingToiGUIElementBehavior(ref y);

						_draggingRosterUnitIcon.setPosition(new Vector2(x, y));
						_draggingRosterUnitIcon.setEnabled(true);

						// On first appearance the tray scroll is locked and the grow tween plays,
						// once per drag.
						if (!hasAlreadyShownIcon)
						{
							_isScrollingLocked = true;
							_draggingRosterUnitIcon.scaleTo(1.9f, 0.75f, iTweeniGUI.EaseType.easeOutElastic);
							hasAlreadyShownIcon = true;
						}
					}
				}

				//Pull it off screen if this was from the world and never came off the tray
				if (!_uuidWorldLookup.Contains(uuidOfSquadUnit) || !isHandlingTap)
				{
					// This branch only runs with the pointer over the roster, so the prefab is
					// always parked off screen here. Clearing wasDraggingPrefabLast makes the next
					// move into the world replay the pickup, and a release on the roster then
					// plays no place sound.
					dragUnitSmartPrefab.transform.position = OFF_SCREEN_WORLD_POSITION;
					wasDraggingPrefabLast = false;
				}
			}
		}
	}

	/// <summary>
	/// A release callback fires only when shouldBeDragging is set. Cleanup and clearing
	/// selectedDragUUID happen in every case.
	/// </summary>
	public override void OnDragEndCallback(Vector3 currentPosition)
	{
		if (shouldBeDragging)
		{
			// Screen y counts from the bottom, so Screen.height - y is the distance from the top.
			// Example: height 1080, top bar 100 and a release at y 1000 give 80, which is inside
			// the bar.
			Boolean releaseOverFrontLineBar = Screen.height - currentPosition.y <= GlobalUi.Instance.Top.AbsoluteHeight; 
			if (releaseOverFrontLineBar)
			{
				// Over the top bar, left of the roster edge counts as the roster.
				Boolean onRoster = currentPosition.x < rosterContainer.rect.xMax;
				if (onRoster)
				{
					releaseUnitInRosterCallback();
				}
				else
				{
					releaseUnitInWorldCallback();
				}
			}
			else
			{
				// Elsewhere, right of the roster edge is the world and the rest is the roster.
				Boolean onRoster = currentPosition.x > rosterContainer.rect.xMax;
				if (onRoster)
				{
					releaseUnitInWorldCallback();
				}
				else
				{
					releaseUnitInRosterCallback();
				}
			}
		}

		// Checks for UnitStats before reading its uuid.
		if (dragUnitSmartPrefab != null && dragUnitSmartPrefab.GetComponent<UnitStats>() != null)
		{
			string uuidOfSquadUnit = dragUnitSmartPrefab.GetComponent<UnitStats>().uuid;
			DragPanelCleanup(uuidOfSquadUnit);
		}

		// An empty UUID stops a pending load callback from retrying.
		selectedDragUUID = string.Empty;
	}
	
	/// <summary>
	/// A cancelled drag fires no release callback, only cleanup.
	/// </summary>
	public override void OnDragCancelCallback()
	{
		if (dragUnitSmartPrefab != null && dragUnitSmartPrefab.GetComponent<UnitStats>() != null)
		{
			string uuidOfSquadUnit = dragUnitSmartPrefab.GetComponent<UnitStats>().uuid;
			DragPanelCleanup(uuidOfSquadUnit);
		}
	}

	/// <summary>
	/// Acts on the unit held in dragUnitSmartPrefab, which the press of this gesture set.
	/// </summary>
	public override void OnTapCallback(Vector3 currentPosition)
	{
		if(FTUEManager.Instance.IsFtueOverridingInput())
		{
			return;
		}
		base.OnTapCallback(currentPosition);

		UnitDragObject unit = GetRelevantDragUnit();

		if (unit != null)
		{
			// Tapping a placed unit fires the world release before the tap callback runs.
			if(_uuidWorldLookup.Contains(unit.Domain.UUID))
			{
				releaseUnitInWorldCallback();
			}
			unitTapCallback(unit.Domain.UUID);
			if(!_unitWasMovedDueToDoubleTap)
			{
				DisplayUnitPanel(unit.Domain.UUID);
			}
			_unitWasMovedDueToDoubleTap = false;
			// Cleanup releases the prefab unless the unit is in the world.
			DragPanelCleanup(unit.Domain.UUID);
		}

		selectedDragUUID = string.Empty;
	}

	/********************************
	** UIC_BaseWindow
	********************************/
	public override bool UIC_Initialize( UIC_Callback callback )
	{
		// _dragUnits calls back into this screen through the context for portrait data and pooled
		// portraits.
		_dragUnits.SetContext(this);
		return base.UIC_Initialize(callback);
	}

	public override bool UIC_Destroy(UIC_Callback callback)
	{
		// Tears down the floating-portrait root built in OnDragRosterResourceSuccess, then drops
		// the references that point into it.
		if (_rosterRoot != null)
		{
			_rosterRoot.removeAllSilent();
			_rosterRoot = null;
		}

		dragUnitSmartPrefab = null;
		_draggingRosterUnitElements = null;
		_draggingRosterUnitIcon = null;

		// Returns both smart-object resources loaded by InitializeDragRoster.
		if (_rosterAndDragSOResources != null)
		{
			_rosterAndDragSOResources.ReleaseAll();
			_rosterAndDragSOResources = null;
		}

		return base.UIC_Destroy(callback);
	}

	/********************************
	** Roster
	********************************/
	protected void InitializeDragRoster()
	{
		// Loads the roster root and the combat-unit smart object in one request. Success continues
		// in OnDragRosterResourceSuccess; failure only logs, leaving the floating portrait unset.
		_resourceCache.GetResources(new List<string>(new string[] { NEW_ROSTER_UNIT_ROOT, COMBAT_UNIT_SMART }),
			OnDragRosterResourceSuccess,
			null,
			(ResourceError resError, List<System.Object> payload) =>
			{
				this.LogError("Could not load smart objects for BaseUnitDragPanelScreenView!");
			},
			null, true, true);
	}

	public override void UIC_OnReadyToShow()
	{
		base.UIC_OnReadyToShow();

		// Wires the category filter callbacks, then starts the filter with no category and its
		// list closed.
		Elements.UnitCategoryFilter.CategoryChanged = ToggleUnitCategory;
		Elements.UnitCategoryFilter.HidingCategoryList = HandleHidingCategoryList;
        Elements.UnitCategoryFilter.DisplayingCategoryList = HandleDisplayingCategoryList;
        Elements.UnitCategoryFilter.UpdateSelectedCategory(UnitCategories.NONE);
        Elements.UnitCategoryFilter.ToggleCategoryListDisplay(false);
        Elements.UnitCategoryFilter.UpdateCategoryButtonLayout();
	}

	protected void ToggleReverseFilter()
	{
		// Flips the reverse flag and rebuilds the current category. ignoreMatch forces the rebuild
		// even though the category is unchanged.
		_reverseFilter = !_reverseFilter;
		ToggleUnitCategory(Elements.UnitCategoryFilter.CurrentCategory, true);
	}

	protected void ClearReverseFilter()
	{
		_reverseFilter = false;
		ToggleUnitCategory(Elements.UnitCategoryFilter.CurrentCategory, true);
	}

    protected void ToggleUnitCategory(UnitCategories type)
	{
		// Choosing a category this way always clears the reverse setting.
		_reverseFilter = false;
		ToggleUnitCategory(type, true);
	}

    protected void ToggleUnitCategory(UnitCategories type, bool ignoreMatch)
	{
		// Skips the rebuild when the category is unchanged unless ignoreMatch is set. Otherwise it
		// resets the scroll, reloads the full roster and its filtered subset, and shows page 0.
		if (ignoreMatch || type != Elements.UnitCategoryFilter.CurrentCategory)
		{
			Elements.PaginatedGrid.ResetScrollPosition();
			_dragUnits.SetUnits(_domain.Roster.Units, false);
			_dragUnits.SetFilteredUnits(_domain.Roster.FindUnitsForFilter(type, _reverseFilter), false);
			ShowPage(0, true);
        }
	}

	private void HandleHidingCategoryList()
	{
		// The roster scroll view is disabled while the category list is open and enabled again
		// when it closes.
		Elements.RosterScrollView.setEnabled(true);
	}

	private void HandleDisplayingCategoryList()
	{
		Elements.RosterScrollView.setEnabled(false);
   	}

	private void OnDragRosterResourceSuccess(ResourceCollection resCollection, List<System.Object> payload)
	{
		// Keeps the collection so UIC_Destroy can release it. One combat-unit item is pushed under
		// the renamed root as the floating drag portrait and starts hidden.
		_rosterAndDragSOResources = resCollection;
		GameObject newRosterRootGO = (GameObject)_rosterAndDragSOResources.GetFirst(NEW_ROSTER_UNIT_ROOT).Get();
		GameObject newCombatRosterUnitGO = (GameObject)_rosterAndDragSOResources.GetFirst(COMBAT_UNIT_SMART).Get();

		newRosterRootGO.name = "GUIDraggingRoot";

		//This new GUIDraggingRoot with be destroyed upon UIC_Destroy.
		_rosterRoot = newRosterRootGO.GetComponent<iGUIRoot>();

		_draggingRosterUnitElements = SmartObjectUtil.PushListItem<CombatUnitSmartElements>(_rosterRoot, newCombatRosterUnitGO, true);
		_draggingRosterUnitIcon = _draggingRosterUnitElements.gameObject.GetComponent<iGUIElement>();
		_draggingRosterUnitIcon.setEnabled(false);

		DragRosterReady();
	}

	/// <summary>
	/// Hook run once the floating portrait exists; subclasses build their roster here.
	/// </summary>
	protected virtual void DragRosterReady()
	{
		// Override if you're a screen has a differnt dynamic need
		this.LogWarning("Screen doesn't appear to override DragRosterReady and may not behave correctly.");
	}

	public override bool UIC_Show(UIC_Callback callback)
	{
		shouldPassUnitsToNextScreen = false;
		isDraggingUnitPrefabBeingLoaded = false;

		// Adopts unit prefabs handed over through transition info, hooks their press handler and
		// stores them by uuid. Dictionary.Add throws on a uuid already present, so unitPrefabs
		// must be empty here; UIC_Hide clears it.
		List<ResourceHandle> unitResHandles = HasTransitionInfoItem(UNIT_RESOURCE_HANDLES_INFO_KEY) ?
			(List<ResourceHandle>)GetTransitionInfoItem(UNIT_RESOURCE_HANDLES_INFO_KEY) : null;

		if (unitResHandles != null)
		{
			foreach (ResourceHandle handle in unitResHandles)
			{
				GameObject go = (GameObject)handle.Get();
				string uuid = go.GetComponent<UnitStats>().uuid;

				go.GetComponent<UnitActionsController>().interactionHandler.UnitPressed = SquadUnitClickedDown;
				unitPrefabs.Add(uuid, handle);
			}
		}

		if (_rosterRoot != null)
		{
			_rosterRoot.enabled = true;
		}

		// Every show starts on ALL_HEROES with reverse filtering off.
		UnitCategories target = UnitCategories.ALL_HEROES;
		ToggleUnitCategory(target);
		Elements.UnitCategoryFilter.UpdateSelectedCategory(target);

		return base.UIC_Show(callback);
	}

	public override void UIC_OnOccluded(IView occludedBy)
	{
		base.UIC_OnOccluded(occludedBy);

		_navBar.ShowHeroScreenNavBar(false);
	}

	public override bool UIC_Hide(UIC_Callback callback)
	{
		if (_rosterRoot != null)
		{
			_rosterRoot.enabled = false;
		}

		// Order of release: deselect, release prefabs unless they are handed on, release textures,
		// then clear all lookups.
		if (activatedUnit != null && activatedUnit.Elements != null)
		{
			activatedUnit.Elements.Selected = false;
		}

		if (!shouldPassUnitsToNextScreen && unitPrefabs != null)
		{
			foreach (ResourceHandle handle in unitPrefabs.Values)
			{
				GameObject go = (GameObject)handle.Get();

				// The press handler is detached from each prefab before its handle is released.
				go.GetComponent<UnitActionsController>().interactionHandler.UnitPressed = null;
				handle.Release();
			}
		}

		if (_textureHandles != null)
		{
			foreach (ResourceHandle handle in _textureHandles)
			{
				handle.Release();
			}
			_textureHandles.Clear();
		}

		if (unitPrefabs != null)
		{
			unitPrefabs.Clear();
		}

		_uuidWorldLookup.Clear();
		_dragUnits.Clear();

		return base.UIC_Hide(callback);
	}

	public override void UIC_Update()
	{

		// The tray scroll is locked while an FTUE script is in play, during a drag, or while a
		// message or popup is up.
		rosterTrayScrollView.isLocked = FTUEManager.Instance.IsFtueScriptInPlay() || _isScrollingLocked || _messageManager.IsMessageShowing() || UIC.ArePopupsVisible();

		if (_showHeroDetailPanelPending)
		{
			// The panel opens after 0.5 s of hovering, or at once if a hover panel was shown or
			// closed less than 1 s ago. Example: a panel closed at 9.5 and an update at 10.1 give
			// 0.6 < 1, so it opens without waiting.
			if (Time.realtimeSinceStartup- _mouseOverUnitTimestamp > SHOW_UNIT_DETAILS_PANEL_DELAY || Time.realtimeSinceStartup - _unitDetailsShownTimestamp < MOUSE_MOVE_THRESHOLD)
			{
				_showHeroDetailPanelPending = false;
				// Closes the previous hover-opened panel before showing the next one.
				if(_isHeroDetailPanelOpenedByHover)
				{
					OnCloseUnitDetails();
				}
				DisplayUnitPanel(_unitUUIDPending);
				_isHeroDetailPanelOpenedByHover = true;
				_unitDetailsShownTimestamp = Time.realtimeSinceStartup;
			}
		}
	}
	
	public override void UIC_OnScreenSizeChanged()
    {
		// Re-lays the current page for the new size.
		ShowPage(_dragUnits.CurrentPageIndex, true);
        base.UIC_OnScreenSizeChanged();
    }

    private void ShowPage(int page, bool force = false)
    {
        // The collection is handed to the grid on every call, so the grid always draws from
        // _dragUnits.
        Elements.PaginatedGrid.SetCollection(_dragUnits);
        Elements.PaginatedGrid.ShowPage(page, force);
    }

	/********************************
	** Show / Display / Hide
	********************************/
	protected void DisplayUnitPanel(String unitUUID)
	{
		// Moves the Selected highlight from the previous unit to this UUID's portrait and asks the
		// subclass to show its details.
		AudioPoolSystem.Instance.PlayUnitDetailsSound();

		//reset highlight box
		if (activatedUnit != null && activatedUnit.Elements != null)
		{
			activatedUnit.Elements.Selected = false;
		}
		activatedUnit = null;

		//find new highlight box
		try
		{
			// An exception or a null result both leave activatedUnit null, and then nothing is
			// shown.
			activatedUnit = _dragUnits.FindUnitDragObject(unitUUID);
		}
		catch (KeyNotFoundException)
		{
			this.LogError("Couldn't find unit in lists.");
		}

		//overlay unit info
		if(activatedUnit != null)
		{
			ShowUnitDetails(activatedUnit.Domain);
			if(activatedUnit.Elements != null)
			{
				activatedUnit.Elements.Selected = true;
			}
			FTUEManager.Instance.HandleStateEventForFtue(FtueScriptEvents.UnitDetailsShowing);
		}
	}

	protected UnitDragObject FindUnit(string uuid, bool inSquad)
	{
		return _dragUnits.FindUnitDragObject(uuid);
	}

	/// <summary>
	/// Hook for subclasses; the base shows nothing.
	/// </summary>
	protected virtual void ShowUnitDetails(UnitDO unit)
	{

	}

	protected void OnClearUnitDetails()
	{
		// Removes the highlight without clearing activatedUnit.
		if (activatedUnit != null && activatedUnit.Elements != null)
		{
			activatedUnit.Elements.Selected = false;
		}
		FTUEManager.Instance.HandleStateEventForFtue(FtueScriptEvents.UnitDetailsClosed);
	}

	/********************************
	** Drag and Drop
	********************************/
	private void DragPanelCleanup(String uuid)
	{
		// Shared end of every gesture. It drops the drag references, unlocks scrolling and the nav
		// bar, and tells the subclass the drag is over.
		CleanDraggingUnitReferences(uuid);

		_isScrollingLocked = false;
		_navBar.InteractionEnabled = true;
		updateUnitDataCallback(false);

		// The place sound plays only when the unit was last over the world and no placement error
		// was flagged.
		if (wasDraggingPrefabLast && ! _unitPlaceError)
		{
			AudioPoolSystem.Instance.PlayUnitPlace();
		}
	}

	private void calculateCorrectValueAccordingToiGUIElementBehavior(ref float valueToChange)
	{
		// Pushes values in (-2, 2) away from zero: 0 up to just under 2 becomes 2, and just above
		// -2 up to below 0 becomes -2. Example: 0.5 gives 2, -1 gives -2, and 300 is unchanged.
		if (valueToChange >= 0 && valueToChange < MAGIC_CONSTANT_IGUI_STRANGE_BEHAVIOR)
		{
			valueToChange = MAGIC_CONSTANT_IGUI_STRANGE_BEHAVIOR;
		}
		else if (valueToChange < 0 && valueToChange > -2)
		{
			valueToChange = -MAGIC_CONSTANT_IGUI_STRANGE_BEHAVIOR;
		}
	}

	protected UnitDragObject GetRelevantDragUnit()
	{
		if (dragUnitSmartPrefab == null)
		{
			return null;
		}

		// Maps the held prefab back to its roster entry through the uuid on its UnitStats.
		string uuid = dragUnitSmartPrefab.GetComponent<UnitStats>().uuid;
		return _dragUnits.FindUnitDragObject(uuid);
	}

	private void CleanDraggingUnitReferences(String uuid)
	{
		// The prefab is released only when the unit is not placed in the world; placed units keep
		// their handle so they stay at their marker.
		if (!_uuidWorldLookup.Contains(uuid) && unitPrefabs.ContainsKey(uuid))
		{
			ResourceHandle handle = unitPrefabs[uuid];

			//Releasing this makes it so your unit does not render.
			handle.Release();
			unitPrefabs.Remove(uuid);
		}

		dragUnitSmartPrefab = null;
		// Hides the floating portrait through the component's enabled flag.
		_draggingRosterUnitIcon.enabled = false;
	}

	protected virtual void RequestNewUnitPrefab(UnitDO unitDO, UnitLoadedCallback completedCallback)
	{
		// Passes the unit's prefab to the callback, straight from unitPrefabs when already loaded,
		// otherwise after an async load.
		String uuid = unitDO.UUID;
		String unitLoadableName = unitDO.UnitDef.UnitPrefab;
		String basePrefabName = unitDO.UnitDef.BasePrefab;
		String factionPrefabName = unitDO.UnitDef.FactionPrefab;

		if (unitPrefabs.ContainsKey(uuid))
		{
			ResourceHandle alreadyAddedHandle = unitPrefabs[uuid];
			completedCallback((GameObject)alreadyAddedHandle.Get(), alreadyAddedHandle);
			return;
		}

		UnitLoadedCallback callbackOnFinish = completedCallback;

		//load unit
		_resourceCache.GetResource(new ResourceName(unitLoadableName), delegate(ResourceHandle handle, List<object> payload)
		{
			GameObject go = (GameObject)handle.Get();

			// Another request for the same unit finished first, so this handle is released and the
			// stored one returned, keeping one handle per uuid.
			if (unitPrefabs.ContainsKey(uuid))
			{
				this.LogWarning("Releasing dupe handle for unit " + go.name);
				handle.Release();

				ResourceHandle alreadyAddedHandle = unitPrefabs[uuid];
				callbackOnFinish((GameObject)alreadyAddedHandle.Get(), alreadyAddedHandle);
				return;
			}
			else
			{
				unitPrefabs.Add(uuid, handle);
			}
			UnitActionsController actionsController = go.GetComponentInChildren<UnitActionsController>();
			actionsController.interactionHandler.UnitPressed = SquadUnitClickedDown;

			// Stamps the uuid and the base and faction prefab names onto the new instance; the
			// drag code later reads the uuid back through UnitStats.
			go.GetComponent<UnitStats>().uuid = uuid;
			go.GetComponent<UnitCharacterBase>().SetUnitBasePrefabName(basePrefabName);
			go.GetComponent<UnitCharacterBase>().SetFactionPrefabName(factionPrefabName);

			go.transform.position = OFF_SCREEN_WORLD_POSITION; //avoid multiple unit shaders popping
			go.gameObject.transform.forward = Vector3.left;
			callbackOnFinish(go, handle);
		}, null, null, null, true);
	}

	protected void SquadUnitClickedDown(GameObject unit)
	{
		// Press on a 3D unit already at a marker. It starts a drag unless dragging is off, another
		// unit is held, the FTUE overrides input, or the floating portrait does not exist yet.
		String uuid = unit.GetComponent<UnitStats>().uuid;
		if (!_uuidWorldLookup.Contains(uuid) || _draggingRosterUnitElements==null)
		{
			this.LogWarning("[BaseUnitDragPanelScreenView] Invalid unit being requested");
			return;
		}

		if (!draggingEnabled)
		{
			this.Log("[BaseUnitDragPanelScreenView] Blocked because dragging isn't enabled.");
			return;
		}

		if (dragUnitSmartPrefab != null)
		{
			this.Log("[BaseUnitDragPanelScreenView] Blocked because I still think I'm dragging " + dragUnitSmartPrefab.name);
			return;
		}

		if (FTUEManager.Instance.IsFtueOverridingInput())
		{
			this.Log("[BaseUnitDragPanelScreenView] Blocked because FTUE is in charge");
			return;
		}

		dragUnitSmartPrefab = unit;
		_draggingRosterUnitElements.SetData(_dragUnits.FindUnitDragObject(unit.GetComponent<UnitStats>().uuid).Domain);
		_draggingRosterUnitIcon.setEnabled(false);

		// Flags are reset and the threshold is then forced true, so the placed unit follows the
		// pointer from the first move without waiting for DRAG_THRESHOLD.
		ResetDraggingFlags();

		shouldBeDragging = true;
		hasDragExceededThreshold = true;

		updateUnitDataCallback(true);

		AudioPoolSystem.Instance.PlayUnitPickup();
	}

	protected virtual void SetUnitPortraitData(UnitDragObject unit)
	{
		// Fills a pooled roster portrait for one unit. The squad and world flags come from
		// _uuidWorldLookup, input goes to the item handlers, and texture handles collect in
		// _textureHandles.
		unit.Elements.UnitId = unit.Domain.UUID;

		bool isInSquad = _uuidWorldLookup.Contains(unit.Domain.UUID);
		unit.Elements.SquadElement = isInSquad;
		unit.Elements.Fortified = unit.Domain.FortifyTable.HasAnyFortifySlotsWithChildren;

		unit.Elements.OnClickDown = UnitItemClickedDown;
		unit.Elements.OnMouseOver = UnitItemMouseOver;
		unit.Elements.OnMouseOut = UnitItemMouseOut;
		unit.Elements.InWorld = isInSquad;

		// Load frame
		ResourceCacheUtil.LoadTextureIntoIGUICompositeLayer(unit.Definition.FrameImage, unit.Elements.UnitImage, 0, _textureHandles, null, null, true);

		// Load thumb
		ResourceCacheUtil.LoadTextureIntoIGUIImage(unit.Definition.ThumbImage, unit.Elements.UnitImage, _textureHandles, null, null, true);

		unit.Elements.InSquadImage.enabled = false;
	}

	protected void UnitItemClickedDown(String uuid)
	{
		// Press on a roster portrait; it picks up a unit only when nothing is already held.
		if(FTUEManager.Instance.IsAboutTabOnScreen())
		{
			return;
		}

		this.Log("UnitItemClickedDown");

		// A press cancels any pending or hover-opened detail panel state.
		_showHeroDetailPanelPending = false;
		_isHeroDetailPanelOpenedByHover = false;

		selectedDragUUID = uuid; // Allows us to stash off the unit we're currently requesting

		// selectedDragUUID is set before this check, so a press made while a load is running
		// becomes the unit the load callback retries with.
		if (!Initialized || isDraggingLocked || isDraggingUnitPrefabBeingLoaded) return;

		if(dragUnitSmartPrefab == null)
		{
			this.Log("Prefab not set");

			UnitDragObject dragObject = _dragUnits.FindUnitDragObject(uuid);

			if (dragObject == null)
			{
				this.Log("Unable to find unit with id: " + uuid + " in roster.");
				return;
			}

			if (FTUEManager.Instance.IsUnitInvalidForDragging(dragObject.Domain))
			{
				this.Log("[BaseUnitDragPanelScreenView] Blocked because FTUE wants different unit");
				return;
			}

			Boolean shouldReleaseToWorld = false;
			// A press on the portrait that is already Selected counts as the second tap.
			if (dragObject.Elements.Selected && AllowDoubleTapToReleaseUnitsToWorld)
			{
				shouldReleaseToWorld = true;
			}

			// Not placed and not loaded: the prefab is loaded asynchronously, and the drag waits
			// for it.
			if (!_uuidWorldLookup.Contains(uuid) && !unitPrefabs.ContainsKey(dragObject.Domain.UUID))
			{
				shouldBeDragging = true;
				OnCloseUnitDetails();

				isDraggingUnitPrefabBeingLoaded = true;

				_draggingRosterUnitElements.SetData(dragObject.Domain);
				RequestNewUnitPrefab(dragObject.Domain,
					delegate(GameObject unitGO, ResourceHandle handle)
					{
						// Still the latest press, so the loaded prefab becomes the held unit.
						if (selectedDragUUID == unitGO.GetComponent<UnitStats>().uuid)
						{
							this.Log("Completed loading prefab, unit can now be dragged");
							dragUnitSmartPrefab = unitGO;
							isDraggingUnitPrefabBeingLoaded = false;
							
							if (shouldReleaseToWorld)
							{
								UnitDragObject unit = GetRelevantDragUnit();
								if (unit == null)
								{
									return;
								}

								// A double tap sends a roster unit to the world and clears the
								// details highlight; a unit already in the world is left alone.
								if (!unit.Elements.InWorld)
								{
									_unitWasMovedDueToDoubleTap = true;
									releaseUnitInWorldCallback();
									OnClearUnitDetails();
								}
							}
						}
						else
						{
							// The player pressed something else, or the gesture ended, during the
							// load. The prefab is discarded, and the process restarts with the
							// newer press if there is one.
							this.Log("Selected uuid changed before prefab finished loading, " + (string.IsNullOrEmpty(selectedDragUUID) ? "not retrying" : "retrying with uuid: " + selectedDragUUID));
							shouldBeDragging = false;
							isDraggingUnitPrefabBeingLoaded = false;
							CleanDraggingUnitReferences(unitGO.GetComponent<UnitStats>().uuid);

							if (!string.IsNullOrEmpty(selectedDragUUID))
							{
								UnitItemClickedDown(selectedDragUUID); // Auto-retry loading by restarting process
							}
						}
					});
			}
			else if (unitPrefabs.ContainsKey(dragObject.Domain.UUID))
			{
				// Already loaded but not placed: the prefab is reused with shouldBeDragging false,
				// so the drag callbacks neither move it nor fire release callbacks.
				shouldBeDragging = false;
				dragUnitSmartPrefab = (GameObject)unitPrefabs[dragObject.Domain.UUID].Get();
			}
			else
			{
				this.LogError("[BaseUnitDragPanelScreenView] Selected unit thinks it is currently displayed in the world but there is no relelvant prefab available. Bookkeeping is most likely off.");
			}

			// Runs right after the request, so on the async path it runs before the prefab
			// arrives.
			ResetDraggingFlags();
		}

		updateUnitDataCallback(false);
	}

	protected void UnitItemMouseOver(String uuid)
    {
		if(FTUEManager.Instance.IsFtueOverridingInput())
		{
			return;
		}
		// Starts the hover timer when the pointer enters a new unit; re-entering the pending unit
		// does not restart it.
		if(!MouseOverUnit || _unitUUIDPending!=uuid)
		{			
			MouseOverUnit = true;
			
			_mouseOverUnitTimestamp = Time.realtimeSinceStartup;
			_showHeroDetailPanelPending = true;
			_unitUUIDPending = uuid;
		}
	}

	protected void UnitItemMouseOut(String uuid)
    {
		if(FTUEManager.Instance.IsFtueOverridingInput())
		{
			return;
		}
		// Leaving a unit other than the pending one is ignored. A hover-opened panel is closed,
		// and its close time starts the quick-switch window checked in UIC_Update.
		if(MouseOverUnit && _unitUUIDPending==uuid)
		{
			MouseOverUnit = false;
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

	protected void ShowRosterPanel(bool value = true)
	{
		rosterContainer.enabled = value;
	}

	protected void RemoveUnitFromMarker(string uuid)
	{
		UnitDragObject unit = _dragUnits.FindUnitDragObject(uuid);
		// Removes the unit only when it is in the world and the lookup returned that same uuid.
		if (_uuidWorldLookup.Contains(uuid) && unit.Domain.UUID == uuid)
		{
			RemoveUnitFromMarker(unit);
		}
	}

	protected void ClearAllUnitsFromMarkers()
	{
		// Iterates a copy because RemoveUnitFromMarker removes from _uuidWorldLookup, and changing
		// a HashSet during foreach throws.
		List<string> uuidTemp = new List<string>(_uuidWorldLookup);
		foreach (string uuid in uuidTemp)
		{
			RemoveUnitFromMarker(uuid);
		}
	}

	/// <summary>
	/// Hook; closing the details panel is left to subclasses.
	/// </summary>
	protected virtual void OnCloseUnitDetails(iGUIElement element=null)
	{
	}

	/// <summary>
	/// When a subclass returns false, dragging over the roster no longer closes the details panel.
	/// </summary>
	protected virtual bool IsUnitDetailsEnabled()
	{
		return true;
	}

	protected void RemoveUnitFromMarker(UnitDragObject unit, bool updateItem = true)
	{
		// Does nothing for a null unit or one without a loaded prefab. Otherwise it resets the
		// roster flags (when updateItem is set), forgets the world entry, detaches the press
		// handler and releases the prefab.
		if (unit == null)
		{
			return;
		}

		ResourceHandle handle = null;

		if (!unitPrefabs.TryGetValue(unit.Domain.UUID, out handle))
		{
			return;
		}
		GameObject go = (GameObject)handle.Get();

		if (updateItem)
		{
			UnitDragObject newUnit = unit;
			newUnit.isInUse = false;
			if (newUnit.Elements != null)
			{
				newUnit.Elements.InWorld = false;
				newUnit.Elements.ValidForView = true;
			}
		}

		_uuidWorldLookup.Remove(unit.Domain.UUID);

		go.GetComponent<UnitActionsController>().interactionHandler.UnitPressed = null;

		unitPrefabs.Remove(unit.Domain.UUID);
		handle.Release(); // reference on desk top.  This object gets thrown on screen.
	}

	protected void SnapUnitToMarker(UnitDragObject unit, GameObject marker)
	{
		try
		{
			// Uses the loaded prefab when unitPrefabs has one; a missing key throws and falls back
			// to loading it first.
			GameObject unitPrefab = (GameObject)unitPrefabs[unit.Domain.UUID].Get();
			SnapUnitToMarkerUnitLoadedCallback(unitPrefab, unit, marker);
		}
		catch (KeyNotFoundException)
		{
			RequestNewUnitPrefab(unit.Domain, delegate(GameObject newUnitGO, ResourceHandle handle)
				{
					SnapUnitToMarkerUnitLoadedCallback(newUnitGO, unit, marker);
				});
		}
	}

	private void SnapUnitToMarkerUnitLoadedCallback(GameObject unitPrefab, UnitDragObject unit, GameObject marker)
	{
		//create new unit in case unit already exists
		UnitDragObject newUnit = unit;
		// Marks the unit in use and in the world and records it in _uuidWorldLookup. It then
		// parents the prefab to the marker at its origin with the marker's rotation, and hooks
		// presses so the unit can be dragged again.
		newUnit.isInUse = true;
		if(newUnit.Elements != null)
		{
			newUnit.Elements.InWorld = true;
		}

		//Store uuid in held "squad" to prevent dragging of a unit already being held
		if (!_uuidWorldLookup.Contains(unit.Domain.UUID))
		{
			_uuidWorldLookup.Add(unit.Domain.UUID);
		}

		//snap unit to marker
		unitPrefab.transform.parent = marker.transform;
		unitPrefab.transform.localPosition = Vector3.zero;
		unitPrefab.transform.rotation = marker.transform.rotation;

		UnitActionsController actionsController = unitPrefab.GetComponentInChildren<UnitActionsController>();
		actionsController.interactionHandler.UnitPressed = SquadUnitClickedDown;
		actionsController.unitCharacterBase.OrientBaseToZAxis();
		actionsController.interactionHandler.PlayMeleeAnimation();
	}

    public virtual GameObject GetEmptyGridLocation(bool isGiant)
    {
        // Giants go to the combat grid's giant slot, and other units to the first drop point in
        // list order with no UnitActionsController under it. If every point is taken, the first
        // point is returned anyway, and an empty list makes the indexer throw.
        CombatGridComponent combatGridComponent = gridPositionComponent as CombatGridComponent;
        if (isGiant && combatGridComponent != null)
        {
            return combatGridComponent.PlayerGiantPosition.gameObject;
        }

        foreach (GameObject dropPoint in gridPositionComponent.dropPointObjectList)
        {
            //since reserve is a CombatGridComponent, we need to check if the hordeKillerPosition is occupied
            //(we don't check because hordekillerposition shouldn't be in the dropPointObjectList)
            UnitActionsController unitActionsController = dropPoint.GetComponentInChildren<UnitActionsController>();
            if (unitActionsController == null)
            {
                return dropPoint;
            }
        }

        return gridPositionComponent.dropPointObjectList[0];
    }
	protected GameObject FindClosestUnitMarker(Vector3 unitPosition)
	{
		float minDist = 0;
		GameObject result = null;

		// While an FTUE script is in play, the first empty drop point in list order is returned at
		// once. Otherwise only occupied points whose unit definition has Rarity 1 compete, and
		// null comes back if none qualify.
		if (FTUEManager.Instance.IsFtueScriptInPlay())
		{
			//Find player units only
			foreach (GameObject dropPoint in gridPositionComponent.dropPointObjectList)
			{
				//Return point if it has no unit
				UnitActionsController unitActionsController = dropPoint.GetComponentInChildren<UnitActionsController>();
				if (unitActionsController == null)
				{
					return dropPoint;
				}
				Vector3 point = dropPoint.transform.position;
				UnitStats unitStats = dropPoint.GetComponentInChildren<UnitStats>();
				UnitDragObject unitDragObj = _dragUnits.FindUnitDragObject(unitStats.uuid);
				if (unitDragObj != null && unitDragObj.Definition.Rarity == 1)
				{
					float dist = Vector3.Distance(unitPosition, point);
					// result == null takes the first candidate, and strict less-than keeps the
					// earlier point on ties.
					if (result == null || dist < minDist)
					{
						minDist = dist;
						result = dropPoint;
					}
				}
			}

			//If FTUE doesn't find an appropriate unit, just return
			return result;
		}

		// Outside a script, the nearest drop point wins regardless of occupancy. Example: points 3
		// and 1.5 away yield the second; an empty list yields null.
		foreach (GameObject dropPoint in gridPositionComponent.dropPointObjectList)
		{
			Vector3 point = dropPoint.transform.position;
			float dist = Vector3.Distance(unitPosition, point);
			if (result == null || dist < minDist)
			{
				minDist = dist;
				result = dropPoint;
			}
		}
		return result;
	}

	/********************************
	** Helpers
	********************************/
	protected void ResetDraggingFlags()
	{
		// Clears per-gesture drag state; shouldBeDragging is left to the caller.
		horizontalMovement = 0;
		verticalMovement = 0;
		hasAlreadyShownIcon = false;
		hasDragExceededThreshold = false;
		wasDraggingPrefabLast = false;
	}

	void IDragUnitCollectionContext.SetUnitPortraitData(UnitDragObject dragObject)
	{
		SetUnitPortraitData(dragObject);
	}

	UnitSmartElements IDragUnitCollectionContext.GetUnitPortraitFromPool()
	{
		// Takes a pooled portrait instance and inserts it into the roster scroll view through
		// SmartObjectUtil.
		GameObject instance = _smartObjectPool.GetElement();
		return SmartObjectUtil.PushListItemWithAllocatedElement<UnitSmartElements>(Elements.RosterScrollView, instance, -2);
	}

	void IDragUnitCollectionContext.ReleasePortraitToPool(UnitSmartElements elements)
	{
		// Returns a portrait to the pool.
		_smartObjectPool.CleanElement(elements.gameObject, false);
	}

	protected void SetUnitCollection(IEnumerable<UnitDO> units, int numberPerPage = -1, bool shouldResetScrollPos = true)
    {
        // Rebuilds the roster from the given units, and does nothing when there are no Elements to
        // fill.
        if (Elements == null)
        {
            return;
        }

        // -1 means the configured page size is used.
        if(numberPerPage == -1)
		{
			numberPerPage = _config.GetNumberOfUnitsPerRosterPage();
		}
		if (shouldResetScrollPos)
		{
			Elements.PaginatedGrid.ResetScrollPosition();
		}

		_dragUnits.SetNumberOfItemsPerPage(numberPerPage);
		_dragUnits.SetUnits(units, false);
		// The filtered set always uses the current category, without the reverse setting.
		_dragUnits.SetFilteredUnits(_domain.Roster.FindUnitsForFilter(Elements.UnitCategoryFilter.CurrentCategory, false), false);

        var constantUnit = Elements.PaginatedGrid.ConstantUnit;
        // Without a scroll reset, the page holding the grid's ConstantUnit is reopened; otherwise
        // page 0 is shown.
        int startingPage = shouldResetScrollPos || constantUnit == null ? 0 : _dragUnits.FindUnitPageIndex(constantUnit.Domain.UUID);

        ShowPage(startingPage, true);

        // One frame later, each scroll-view item gets the scroll view's root as its root. Elements
        // is checked again, since it can be gone by then.
        _coroutineCreator.DelayActionOneFrame(() =>
        {
            if(Elements != null)
            {
                foreach (iGUIElement g in Elements.RosterScrollView.items)
                {
                    g.root = Elements.RosterScrollView.root;
                }
            }
        });
    }

	public override MonoBehaviour GetUnitButtonForFtue(int rarity, int rarityChild, DragArrowStartItemTypes type, ConsumeUnitType consumeUnitType)
	{
		// FTUE lookup delegated to the roster collection.
		return _dragUnits.GetUnitButtonForFtue(rarity, rarityChild, type, consumeUnitType);
	}
}
