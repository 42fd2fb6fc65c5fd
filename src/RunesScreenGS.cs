/*
 * Runs the rune screen. The player drags unactivated runes from a scrollable tray into two
 * activation slots, then applies the result to the server. FadeIn runs only after every readiness
 * callback registered on _loadWaiter has reported. Drag input is polled in OnUpdate and ends in
 * ReleaseRuneInWorld or ReleaseRuneInRoster, which record pending edits in _runesToActivate,
 * _runesToDestroy and _runesToExpire. GetApplyRunesRequest turns those lists into one request.
 * SetRosterAndActiveRunes rebuilds the whole display from Domain after loading, cancelling,
 * applying or a record-not-found failure.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using iGUI;
using UnityEngine;

public class RunesScreenGS : GameState
{
	/// <summary>
	/// Resolved through Injector on every access, so each use reads whatever Domain instance the
	/// injector holds at that moment.
	/// </summary>
	private static Domain Domain { get { return Injector.Instance.Get<Domain>(); } }
	/// <summary>
	/// ApplyRunesFailed checks whether the server error text contains this marker to decide between
	/// rebuilding from local domain data and leaving for the main screen.
	/// </summary>
	private const string RECORD_NOT_FOUND_ERROR = "RECORDNOTFOUND";
	private const string TITLE_FORMAT_LOC_STRING = "RUNES_TITLE_TEXT";
	private const string CALL_TO_ACTION_LOC_STRING = "RUNES_CTA_TEXT";
	private const string RUNE_REPLACEMENT_CONFIRMATION_TITLE_LOC_STRING = "RUNE_REPLACEMENT_CONFIRMATION_TITLE";
	private const string RUNE_REPLACEMENT_CONFIRMATION_MESSAGE_LOC_STRING = "RUNE_REPLACEMENT_CONFIRMATION_MESSAGE";
	private const string RUNE_APPLY_CHANGES_CONFIRMATION_TITLE_LOC_STRING = "RUNE_APPLY_CHANGES_CONFIRMATION_TITLE";
	private const string RUNE_APPLY_CHANGES_CONFIRMATION_MESSAGE_LOC_STRING = "RUNE_APPLY_CHANGES_CONFIRMATION_MESSAGE";

	/// <summary>
	/// Key under which the list of squad unit resource handles travels in transition data;
	/// GoToState writes it and OnEnter reads it, so unit models pass between screens without
	/// reloading.
	/// </summary>
	public const string UNIT_RESOURCE_HANDLES_INFO_KEY = "UNIT_RESOURCE_HANDLES";
	/// <summary>
	/// LoadActivationVFX loads one copy per player grid position plus one for the giant.
	/// </summary>
	private const string RUNE_ACTIVATED_VFX_PREFAB_NAME = "vfx.fx_runeonunit_pre";

	/// <summary>
	/// Seconds of held input below which a release counts as a tap that opens the details panel
	/// instead of a drop.
	/// </summary>
	private const float TAP_THRESHOLD = 0.21f;
	/// <summary>
	/// Seconds the apply/cancel buttons must stay visible before OnUpdate starts pulsing the apply
	/// button.
	/// </summary>
	private const float PULSE_APPLY_AFTER_IDLE_TIME_THRESHOLD = 4f;

	private const string RUNE_ROSTER_SMART = "RuneRosterSmart";
	private const string NEW_ROSTER_UNIT_DRAG_ROOT = "ui.NewRosterUnitRoot";
	private const string HEROES_SCREENS_NAV_SMART = "ui.HeroesScreensNavSmart";

	/// <summary>
	/// Rect given to a rune icon container when PopulateRuneSlot places it into an activation slot.
	/// </summary>
	private readonly Rect CONTAINER_RECT = new Rect(0.5f, 0.5f, 1.0f, 1.0f);

	// used to store the handles of all the textures loaded by this screen
	protected readonly List<ResourceHandle> _textureHandles = new List<ResourceHandle>();

	/// <summary>
	/// Wraps the loaded RunesScreenV layout; UI access goes through _view.Elements and _view.Root.
	/// </summary>
	private readonly View<RunesScreenElements> _view = new View<RunesScreenElements>();

	/// <summary>
	/// Holds the icons and buff-type textures for every rune definition, looked up by resource name
	/// in PopulateRuneDetailsPanel and released by the finalizer.
	/// </summary>
	private ResourceCollection _runeDetailImages;

	/// <summary>
	/// Collects the readiness callbacks registered in the constructor; each loader reports by
	/// calling Called with its own method, and FadeIn runs once all have reported.
	/// </summary>
	private readonly Waiter _loadWaiter = new Waiter();

	/// <summary>
	/// Holds every rune still in inventory, keyed by RuneDO.Id. Icon presses find their rune here
	/// through the icon's userData string, and slot expiry uses the slot rune's Id.
	/// </summary>
	private Dictionary<string, RuneDragObject> _runeDragObjects = new Dictionary<string, RuneDragObject>();

	/// <summary>
	/// Tray runes placed into a slot but not yet applied; they are sent as the runes to add in the
	/// apply request.
	/// </summary>
	private List<RuneDragObject> _runesToActivate = new List<RuneDragObject>();
	/// <summary>
	/// Active runes displaced by a pending rune, keyed by the Id of the rune that displaced them,
	/// so pulling that rune back to the tray can restore the displaced one.
	/// </summary>
	private Dictionary<string, RuneDragObject> _runesToDestroy = new Dictionary<string, RuneDragObject>();

	/// <summary>
	/// Active runes found expired; they are sent as deletions alongside displaced runes on the next
	/// apply.
	/// </summary>
	private List<RuneDragObject> _runesToExpire = new List<RuneDragObject>();

	/// <summary>
	/// Set in ViewReady to a fifth of the roster panel's width; movement of at least this much on
	/// either axis turns a press into a drag.
	/// </summary>
	private float DRAG_THRESHOLD;

	private HeroesScreensNavSmartElements _navBar;
	/// <summary>
	/// Marks that the slot contents differ from the server copy; SaveAndGoToScreen checks it
	/// together with the pending lists.
	/// </summary>
	private bool _changeOccurred;

	/// <summary>
	/// Where the current press began; Vector3.zero doubles as "not yet recorded" in
	/// RuneIconClickedDown.
	/// </summary>
	private Vector3 _startInputPosition = Vector3.zero;
	/// <summary>
	/// Latest held input position, updated each frame while dragging and used as the drop point on
	/// release.
	/// </summary>
	private Vector3 _lastInputPosition = Vector3.zero;

	/// <summary>
	/// Scene grid whose player and giant markers hold the squad models and the activation effects.
	/// </summary>
	private CombatGridComponent _squadGrid;
	/// <summary>
	/// Overlay root that holds the single icon following the input during a drag.
	/// </summary>
	private iGUIRoot _draggingRoot;

	/// <summary>
	/// Rune currently pressed or dragged; while non-null, OnUpdate tracks the drag until input is
	/// released.
	/// </summary>
	private RuneDragObject _draggingRuneObject;
	/// <summary>
	/// Pooled icon created under _draggingRoot for the drag and returned to the pool on release.
	/// </summary>
	private RuneRosterSmartElements _draggingRuneElements;

	/// <summary>
	/// Seconds the apply/cancel container has been visible; reset to zero whenever it is hidden.
	/// </summary>
	private float _applyCancelIdleTimer;
	/// <summary>
	/// Set only by OnSquad; when true, GoToState hands the unit handles to the next screen and
	/// OnExit skips releasing them.
	/// </summary>
	private bool _shouldSendUnitsToNextScreen;

	/// <summary>
	/// Squad unit model handles keyed by unit uuid, including the giant; OnExit releases them
	/// unless they were handed on.
	/// </summary>
	private Dictionary<string, ResourceHandle> _unitResourceHandles = new Dictionary<string, ResourceHandle>();
	/// <summary>
	/// Pooled activation effects, taken in index order for each occupied grid position and then the
	/// giant in PlayRuneActivationFlow.
	/// </summary>
	private List<ResourceHandle> _runeActivationVFX;

	/// <summary>
	/// Seconds the current press has been held, compared with TAP_THRESHOLD on release.
	/// </summary>
	private float _tapTime;
	private float _horizontalMovement, _verticalMovement;
	/// <summary>
	/// The first flag latches once a drag passes DRAG_THRESHOLD; the second latches once the drag
	/// icon has been shown, so later frames skip IsDragInAcceptableArea.
	/// </summary>
	private bool _hasDragExceededThreshold, _hasAlreadyShownIcon;

	/// <summary>
	/// Set at the end of ViewReady; OnUpdate does nothing before it.
	/// </summary>
	private bool _viewInitialized;
	/// <summary>
	/// Keeps the roster grid locked while an icon is dragged, so the tray does not scroll under the
	/// input.
	/// </summary>
	private bool _isScrollingLocked;

	/// <summary>
	/// Rune shown in each activation slot. PopulateRuneSlot sets these, and UpdateRuneTimers polls
	/// them for the countdown and expiry.
	/// </summary>
	private RuneDO _slot1RuneDO;
	private RuneDO _slot2RuneDO;

	private ResourceCollection _smartObjects;

	private SmartObjectPool _runeIconSmartObjectPool;

	/// <summary>
	/// Rune shown in the details panel and read by UpdateExpirationLabel; null while the panel is
	/// closed.
	/// </summary>
	private RuneDO _currentRuneDO;

	/// <summary>
	/// Selection image of the icon whose details are shown; it is turned off when the panel closes
	/// or another rune is shown.
	/// </summary>
	private iGuiNineSlice _highlightedIcon;

	/// <summary>
	/// Seconds during which OnCloseDetails is ignored after the panel opens, so the press that
	/// opened it cannot close it straight away.
	/// </summary>
	private float _runeDetailCloseLockout;

	/// <summary>
	/// True from OnApply until the activation flow ends or the apply fails; OnBackPressed reads it.
	/// </summary>
	private bool _runeAnimationIsOn;

	/// <summary>
	/// Number of runes in the tray, shown in the title label. Each tray/slot move adjusts it by
	/// one, and a rebuild recounts it.
	/// </summary>
	private int _numRunesInDragPanel;

	/// <summary>
	/// Pairs a rune's domain data and definition with the icon that currently represents it;
	/// Elements is null while the rune has no icon on screen.
	/// </summary>
	private class RuneDragObject
	{
		public RuneDO Domain;
		public RuneDefinitionDO Definition;
		public RuneRosterSmartElements Elements;
	}

	#region GameState

	/// <summary>
	/// Starts loading behind the darkened wait overlay and registers the seven readiness callbacks
	/// that must each report before FadeIn. Only the rune icon pool and the detail images start
	/// here; the view, unit models and effects start in OnEnter, rune data in OnShow and smart
	/// objects in ViewReady.
	/// </summary>
	public RunesScreenGS()
	{
		Initialized = false;

		ClickCatcher.Instance.ShowWaitMessage(ClickCatcher.ClickCatcherState.darkenedScreen);

		_loadWaiter
			.Wait(ViewReady)
			.Wait(RuneRosterSmartPoolReady)
			.Wait(GetRunesSucceeded)
			.Wait(RuneDetailImagesLoaded)
			.Wait(UnitPrefabsReady)
			.Wait(SmartObjectsReady)
			.Wait(ActivationVfxReady)
			.OnFinished(FadeIn);

		// The pool arrives through a callback, possibly later, and it is stored before readiness
		// is reported so FadeIn always has it.
		SmartObjectPool.GetOrCreateSmartObjectPool(RUNE_ROSTER_SMART, delegate(SmartObjectPool pool)
		{
			_runeIconSmartObjectPool = pool;
			RuneRosterSmartPoolReady();
		});

		LoadRuneDetailImages();

		// Fetched here because PopulateUnitPrefabs and LoadActivationVFX in OnEnter both read the
		// grid's markers.
		_squadGrid = WorldSceneSystem.Instance.RosterGrid;
	}

	/// <summary>
	/// The detail images are released only when the object is finalized; OnExit does not touch
	/// them.
	/// </summary>
	~RunesScreenGS()
	{
		if (_runeDetailImages != null)
		{
			_runeDetailImages.ReleaseAll();
			_runeDetailImages = null;
		}
	}

	/// <summary>
	/// Each readiness method reports itself to _loadWaiter by passing its own method as the key.
	/// </summary>
	private void RuneRosterSmartPoolReady()
	{
		_loadWaiter.Called(RuneRosterSmartPoolReady);
	}

	/// <summary>
	/// Runs from the smart-object load callback started in ViewReady, so _view.Root already exists
	/// when the nav bar is pushed into it.
	/// </summary>
	private void SmartObjectsReady()
	{
		// Enabled once here; RuneIconClickedDown later fills it with the drag icon.
		_draggingRoot = ((GameObject)_smartObjects.GetFirst(NEW_ROSTER_UNIT_DRAG_ROOT).Get()).GetComponent<iGUIRoot>();
		_draggingRoot.gameObject.SetActive(true);

		_navBar = SmartObjectUtil.PushListItemWithAllocatedElement<HeroesScreensNavSmartElements>(_view.Root, (GameObject)_smartObjects.GetFirst(HEROES_SCREENS_NAV_SMART).Get());
		
		_navBar.SetRunesScreenActive();
		_navBar.ConsumeButtonClickedCallback = OnTraining;
		_navBar.CombineButtonClickedCallback = OnPromote;
		_navBar.SquadButtonClickedCallback = OnSquad;
		_navBar.InteractionEnabled = true;

		_view.Root.refreshRect();
		
		_loadWaiter.Called(SmartObjectsReady);
	}

	/// <summary>
	/// Returns the button of the first rune enumerated from _runeDragObjects whatever rarity or
	/// type is requested, or null when there are no runes.
	/// </summary>
	public override iGUIElement GetUnitButtonForFtue(int rarity, DragArrowStartItemTypes type)
	{
		foreach (RuneDragObject dragObject in _runeDragObjects.Values)
		{
			return dragObject.Elements.RuneButton;
		}

		return null;
	}

	public override iGUIElement GetElementForFtue(FtueHighlightedElements elementType)
	{
		switch(elementType)
		{
			case FtueHighlightedElements.RuneScreen_NewRuneButton:
				// The loop returns on its first item; with no runes it falls through to break and
				// the final null.
				foreach (RuneDragObject dragObject in _runeDragObjects.Values)
				{
					return dragObject.Elements.RuneButton;
				}
				break;
			case FtueHighlightedElements.RuneScreen_SquadButton:
				return _navBar.SquadButton;
			case FtueHighlightedElements.RuneScreen_ActivateButton:
				return _view.Elements.RunesScreen_ApplyButton;
			case FtueHighlightedElements.RuneDetails_RunePanelButton:
				return _view.Elements.RuneTitleLabel;
			case FtueHighlightedElements.RuneScreen_ActiveRuneLocation:
				return _view.Elements.RunesScreen_ActiveRuneDropLocation1;
		}

		return null;
	}

	/// <summary>
	/// Performs a highlighted element's action for a scripted tutorial step, returning false only
	/// when a rune icon lookup fails.
	/// </summary>
	public override bool TriggerButtonEvent(FtueHighlightedElements elementType)
	{
		switch(elementType)
		{
			case FtueHighlightedElements.RuneScreen_NewRuneButton:
				// Shows details for every rune in turn, and each call replaces the last, so the
				// panel ends on the last rune enumerated.
				foreach (RuneDragObject dragObject in _runeDragObjects.Values)
				{
					RuneDragObject runeInfo;
					try
					{
						// The string form of the icon's userData is the dictionary key.
						runeInfo = _runeDragObjects[dragObject.Elements.RuneButton.userData.ToString()];
					}
					catch (KeyNotFoundException)
					{
						Debug.LogError("Couldn't find rune info for the clicked rune icon: " + dragObject.Elements.RuneButton.userData);
						return false;
					}
					
					ShowRuneDetailsPanel(runeInfo);
				}
				break;
			case FtueHighlightedElements.RuneScreen_SquadButton:
				OnSquad();
				break;
			case FtueHighlightedElements.RuneScreen_ActivateButton:
				OnApply();
				break;
			case FtueHighlightedElements.RuneDetails_RunePanelButton:
				OnCloseDetails();
				break;
		}
		return true;
	}

	/// <summary>
	/// Starts the view load, then either adopts unit models handed over by another screen or loads
	/// them fresh; both paths end in UnitPrefabsReady.
	/// </summary>
	public override void OnEnter()
	{
		_view.Startup("RunesScreenV", ViewReady);
		_shouldSendUnitsToNextScreen = false;

		// The handle list is read only if the previous state put one under
		// UNIT_RESOURCE_HANDLES_INFO_KEY.
		List<ResourceHandle> resourceHandles = TransitionInfo != null && TransitionInfo.ContainsKey(UNIT_RESOURCE_HANDLES_INFO_KEY) ? TransitionInfo[UNIT_RESOURCE_HANDLES_INFO_KEY] as List<ResourceHandle> : null;

		if (resourceHandles != null)
		{
			// We're coming back from the drag-and-drop screen;
			// reuse the GameObject references we retained in this screen.
			foreach (ResourceHandle h in resourceHandles)
			{
				// Re-keys each handed-over model by the uuid stored on its UnitStats, matching how
				// PopulateUnitPrefabs keys them.
				string uuid = ((GameObject) h.Get()).GetComponent<UnitStats>().uuid;
				_unitResourceHandles.Add(uuid, h);
			}
			UnitPrefabsReady();
		}
		else
		{	
			PopulateUnitPrefabs();
		}

		LoadActivationVFX();
	}

	/// <summary>
	/// Polls raw input while a rune is pressed and turns a release into a tap, a drop on a slot, or
	/// a drop back on the tray. It then updates slot timers, the apply-button pulse, the roster
	/// scroll lock and the details close lockout.
	/// </summary>
	public override void OnUpdate()
	{
		base.OnUpdate();

		if (!_viewInitialized)
		{
			return;
		}

		if (_draggingRuneObject != null)
		{
			bool wasClicked = false;
			// Computed before this frame's input is read, so on release it uses the last held
			// position; e.g. a release last held at x 700 with the roster ending at 600 counts as
			// a world drop.
			bool isReleaseInWorld = _lastInputPosition.x > _view.Elements.RunesScreen_RosterSide.rect.xMax;

			if (Input.touchCount > 0)
			{
				Touch touch = Input.GetTouch(0);
				// Only the first touch counts; an ended or cancelled touch is treated as released.
				if (touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled)
				{
					_lastInputPosition = touch.position;
					wasClicked = true;
				}
			}
			else if (Input.GetMouseButton(0))
			{
				_lastInputPosition = Input.mousePosition;
				wasClicked = true;
			}
			if (!wasClicked)
			{
				// _tapTime grows after this check each frame, so a release is a tap when the press
				// lasted under 0.21 seconds of earlier frames, however far the input moved.
				if (_tapTime < TAP_THRESHOLD)
				{
					ShowRuneDetailsPanel(_draggingRuneObject);
				}
				else if (isReleaseInWorld)
				{
					ReleaseRuneInWorld(_draggingRuneObject, _lastInputPosition);
				}
				else
				{
					ReleaseRuneInRoster(_draggingRuneObject);
				}

				// The drag state is cleared on every release; the movement flags are reset at the
				// next press by ResetDraggingFlags.
				_startInputPosition = Vector3.zero;
				_lastInputPosition = Vector3.zero;
				_tapTime = 0f;
				ReturnRuneElementToPool(_draggingRuneElements);
				_draggingRuneElements = null;
				_draggingRuneObject = null;
				_navBar.InteractionEnabled = true;
				_isScrollingLocked = false;
			}
			else
			{
				_horizontalMovement = Mathf.Abs(_startInputPosition.x - _lastInputPosition.x);
				_verticalMovement = Mathf.Abs(_startInputPosition.y - _lastInputPosition.y);
				// prevent user from switching away from this page while dragging
				_navBar.InteractionEnabled = false;
				// Once exceeded, the flag stays set for the rest of the press; with a roster width
				// of 400 the threshold is 80 on either axis.
				_hasDragExceededThreshold =  _hasDragExceededThreshold || _horizontalMovement >= DRAG_THRESHOLD || _verticalMovement >= DRAG_THRESHOLD;

				if (_hasDragExceededThreshold)
				{
					// The area check gates only the first appearance; once shown, the icon follows
					// the input anywhere.
					if (_hasAlreadyShownIcon || IsDragInAcceptableArea())
					{
						// Centres the icon on the input. Input y counts up from the bottom of the
						// screen while GUI rects count down from the top, hence Screen.height
						// minus y.
						_draggingRuneElements.RuneRosterSmartContainer.setPositionAndSize(new Rect(_lastInputPosition.x - _draggingRuneElements.RuneRosterSmartContainer.rect.width/2, Screen.height -_lastInputPosition.y - _draggingRuneElements.RuneRosterSmartContainer.rect.height/2, 1, 1));
						_draggingRuneElements.RuneRosterSmartContainer.setEnabled(true);
						// These steps run on the first show only: sound, scroll lock, quarter
						// scale and hiding any open popup.
						if (!_hasAlreadyShownIcon)
						{
							AudioPoolSystem.Instance.PlayRunePickupSound();
							_isScrollingLocked = true;
							_draggingRuneElements.RuneRosterSmartContainer.setScale(Vector2.one * 0.25f);
							_draggingRuneElements.RuneRosterSmartContainer.setEnabled(true);
							_hasAlreadyShownIcon = true;
							PopupManager.Instance.Hide(true);
						}
					}
				}
			}
			_tapTime += Time.deltaTime;
		}

		// Runs even when nothing is dragged, so slot countdowns and expiry keep updating.
		UpdateRuneTimers();

		if (_view.Elements.RunesScreen_ApplyCancelButtonContainer.enabled)
		{
			_applyCancelIdleTimer += Time.deltaTime;
			// After four idle seconds the pulse receives the time past the threshold; e.g. 5.5
			// idle seconds pass 1.5.
			if (_applyCancelIdleTimer >= PULSE_APPLY_AFTER_IDLE_TIME_THRESHOLD)
			{
				_view.Elements.PulseApplyButton(_applyCancelIdleTimer - PULSE_APPLY_AFTER_IDLE_TIME_THRESHOLD);
			}
		}
		else
		{
			_applyCancelIdleTimer = 0;
		}

		// The tray cannot scroll while a rune is dragged or while a message or modal popup is up.
		if (_isScrollingLocked || MessageManager.Instance.IsMessageShowing() || PopupManager.Instance.IsModal)
		{
			_view.Elements.RunesScreen_RunesRosterGridView.isLocked = true;
		}
		else
		{
			_view.Elements.RunesScreen_RunesRosterGridView.isLocked = false;
		}

		if (_runeDetailCloseLockout > 0)
		{
			_runeDetailCloseLockout -= Time.deltaTime;
		}
	}

	/// <summary>
	/// Fetches runes each time the screen shows; success reports GetRunesSucceeded to the waiter,
	/// and failure leaves for the main screen.
	/// </summary>
	public override void OnShow()
	{
		base.OnShow();

		// Get the last copy of the roster state from the server in the background
		Services.GetRunes(new ServiceActions()
		{
			Succeeded = GetRunesSucceeded,
			Failed = GetRunesFailed
		});
	}

	/// <summary>
	/// Stops input and the activation coroutine, releases unit models unless they were handed to
	/// the next screen, and releases effects and slot textures. It then fades out and calls Unload.
	/// </summary>
	public override void OnExit()
	{
		base.OnExit();

		// we are never hitting the passive attribute before this
		_view.Root.passive = true;

		// The activation flow runs as a coroutine on _view.Elements, so this also stops it
		// mid-animation.
		_view.Elements.StopAllCoroutines();

		if (!_shouldSendUnitsToNextScreen)
		{
			// Release unused Units
			foreach (ResourceHandle unitResourceHandle in _unitResourceHandles.Values)
			{
				GameObject go = (GameObject) unitResourceHandle.Get();
				go.GetComponent<UnitActionsController>().interactionHandler.UnitPressed = null;
				go.GetComponent<UnitStats>().uuid = null;
				unitResourceHandle.Release();
			}
		}
		// Cleared in both cases; when the models were handed over, the next screen owns the
		// handles through the transition data.
		_unitResourceHandles.Clear();

		foreach (ResourceHandle activationVFXResourceHandle in _runeActivationVFX)
		{
			activationVFXResourceHandle.Release();
		}
		_runeActivationVFX.Clear();

		foreach (ResourceHandle textureHandle in _textureHandles)
		{
			textureHandle.Release();
		}
		_textureHandles.Clear();

		// Unload runs as the completion callback after the fade.
		Transition.FadeOut(this, _view.FadeOut, Unload);
	}

	public override void OnShutdown()
	{
		base.OnShutdown();
		_view.Shutdown();
	}

	#endregion

	#region View

	/// <summary>
	/// Prepares the freshly loaded view hidden and disabled so FadeIn can reveal it. It localises
	/// fixed labels, wires buttons, and starts the smart-object load that leads to
	/// SmartObjectsReady.
	/// </summary>
	private void ViewReady()
	{
		_view.Root.opacity = 0;
		_view.Enabled = false;
		// Leaves room for the global top bar.
		_view.Root.padding.top = (int) GlobalUi.Instance.Top.AbsoluteHeight;

		// make sure the containers are fully visible
		_view.Elements.RunesScreen_RosterSide.opacity = 1f;
		_view.Elements.RunesScreen_ActivationSide.opacity = 1f;
		// make sure the containers accept input
		_view.Elements.RunesScreen_RosterSide.passive = false;
		_view.Elements.RunesScreen_ActivationSide.passive = false;
		
		_view.Elements.RunesScreen_AddARune1.label.text = LocalizationManager.Instance.LocalizeString("RUNES_ADD_A_RUNE");
		_view.Elements.RunesScreen_AddARune2.label.text = LocalizationManager.Instance.LocalizeString("RUNES_ADD_A_RUNE");
		_view.Elements.RunesScreen_ApplyButton.label.text = LocalizationManager.Instance.LocalizeString("RUNES_ACTIVATE");
		_view.Elements.RunesScreen_CancelButton.label.text = LocalizationManager.Instance.LocalizeString("RUNES_CANCEL");
		_view.Elements.DurationTitleLabel.label.text = LocalizationManager.Instance.LocalizeString("RUNE_DURATION");
		_view.Elements.ExpirationTitleLabel.label.text = LocalizationManager.Instance.LocalizeString("RUNE_EXPIRATION");
		_view.Elements.RunesScreen_TapForInfoLabel.label.text = LocalizationManager.Instance.LocalizeString("TAP_PORTRAIT_FOR_INFO");

		_view.Elements.RunesScreen_ApplyButton.clickUpCallback = OnApply;
		_view.Elements.RunesScreen_CancelButton.clickUpCallback = OnCancel;
		_view.Elements.RunesScreen_Grid = _view.Elements.RunesScreen_RunesRosterGridView.GetComponent<GridLayout>();

		_view.Elements.RunesScreen_InfoButton.clickUpCallback = OnInfo;
		_view.Elements.RunesScreen_StoreButton.clickUpCallback = OnStore;

		_view.Elements.CloseDetailsImage.clickCallback = OnCloseDetails;

		// Depends on the laid-out roster width, so it can only be computed once the view exists.
		DRAG_THRESHOLD = _view.Elements.RunesScreen_RosterSide.rect.width * 0.2f;

		_smartObjects = ResourceCache.Instance.GetResources(new List<string>(new[]
		{
			NEW_ROSTER_UNIT_DRAG_ROOT,
			HEROES_SCREENS_NAV_SMART
		}),
		delegate(ResourceCollection resCollection, List<object> payload)
		{
			_smartObjects = resCollection;
			SmartObjectsReady();
		},
		null,
		delegate
		{
			Debug.LogError("Could not load smart objects for RunesScreenGS!");
		},
		null);

		_viewInitialized = true;
		_loadWaiter.Called(ViewReady);
	}

	/// <summary>
	/// Runs when all seven loads have reported. It re-arms _loadWaiter with four of them, so FadeIn
	/// runs again if those four all report again. It then clears the loading overlays, enables
	/// input, wires the home button and badges, and fades in; the roster is built only after the
	/// fade, in FadeInFinished.
	/// </summary>
	private void FadeIn()
	{
		_loadWaiter
			.Wait(ViewReady)
			.Wait(SmartObjectsReady)
			.Wait(GetRunesSucceeded)
			.Wait(ActivationVfxReady)
			.OnFinished(FadeIn);

		_view.Elements.RunesScreen_ActivatedRuneMessageContainer.enabled = false;

		_navBar.LocalizeStrings();
		ClickCatcher.Instance.ClearWaitMessage();
		_view.Root.passive = false;
		AudioPoolSystem.Instance.StartUIMusic(true);

		LoadingScreenController.Instance.Active = false;

		_view.Elements.RunesScreen_ApplyCancelButtonContainer.enabled = false;
		_view.Elements.RunesScreen_ApplyButton.setScale(Vector2.one);

		GlobalTopUiView top = GlobalUi.Instance.Top;
		top.HomeButtonActive = true;
		top.Home = OnHome;
		_navBar.ShowCombineBadge(Domain.Roster.GetNumberOfPromotionsToShowOnBadgeString());
		// Marks current runes as seen before clearing the rune badge.
		Domain.Runes.UpdateNumberOfRunesSeen();
		_navBar.ShowRuneBadge(String.Empty);

		Transition.FadeIn(this, _view.FadeIn, FadeInFinished, Fade.ScreenAndTopUi);
	}

	/// <summary>
	/// Builds the tray and slots from domain data once the fade ends, then marks the state
	/// initialized.
	/// </summary>
	private void FadeInFinished()
	{
		_view.Elements.RuneDetailContainer.enabled = false;
		_changeOccurred = false;
		SetRosterAndActiveRunes();
		Initialized = true;
		ClickCatcher.Instance.ClearWaitMessage();
	}

	/// <summary>
	/// Loads one model per occupied squad cell plus the giant, parents each to its grid marker
	/// facing left, and keys its handle by unit uuid. A prefab name is listed once per cell, so
	/// cells sharing a prefab each get their own instance.
	/// </summary>
	private void PopulateUnitPrefabs()
	{
		List<string> resourceNamesToLoad = new List<string>();
		Domain.Squad.Cells.ForEach(delegate(SquadCellDO squadCell)
        {
			if (string.IsNullOrEmpty(squadCell.UUID))
			{
				return;
			}

			UnitDefinitionDO unitDef = Domain.Roster.GetUnitByUuid(squadCell.UUID).UnitDef;
            resourceNamesToLoad.Add(unitDef.UnitPrefab);
        });

		if (!string.IsNullOrEmpty(Domain.Squad.GiantUnitId))
		{
			UnitDefinitionDO unitDef = Domain.Roster.GetUnitByUuid(Domain.Squad.GiantUnitId).UnitDef;
			resourceNamesToLoad.Add(unitDef.UnitPrefab);
		}

		// A load failure logs and leaves for the main screen.
		ResourceCache.Instance.GetResources(resourceNamesToLoad, delegate(ResourceCollection resources, List<object> extraPayload)
		{
			// Counts the handles of each prefab name handed out so far, so repeated prefabs take
			// successive entries; e.g. two cells with prefab A take A[0] and A[1], and the counter
			// for A ends at 2.
			Dictionary<string, int> resourceListsCounters = new Dictionary<string, int>();
			Domain.Squad.Cells.ForEach(delegate(SquadCellDO squadCell)
			{
				if (string.IsNullOrEmpty(squadCell.UUID))
				{
					return;
				}

				UnitDefinitionDO unitDef = Domain.Roster.GetUnitByUuid(squadCell.UUID).UnitDef;
				int resourceListItemIdx = resourceListsCounters.ContainsKey(unitDef.UnitPrefab) ? resourceListsCounters[unitDef.UnitPrefab] : 0;
				// Post-increment: uses the current index, and the next one is stored below.
				ResourceHandle handle = resources[unitDef.UnitPrefab][resourceListItemIdx++];
		
				GameObject unitObject = (GameObject) handle.Get();
				unitObject.SetActive(true);
				_unitResourceHandles.Add(squadCell.UUID, handle);
				UnitActionsController actionsController = unitObject.GetComponent<UnitActionsController>();
				// Clears press handling on the model and stamps it with the squad uuid, which
				// OnEnter reads when models come back from another screen.
				actionsController.interactionHandler.UnitPressed = null;
				unitObject.GetComponent<UnitStats>().uuid = squadCell.UUID;
				unitObject.GetComponent<UnitCharacterBase>().SetUnitBasePrefabName(unitDef.BasePrefab);
				unitObject.GetComponent<UnitCharacterBase>().SetFactionPrefabName(unitDef.FactionPrefab);
		
				GameObject gridMarker = _squadGrid.GetPlayerPos(squadCell.x, squadCell.y);
		
				unitObject.transform.parent = gridMarker.transform;
				unitObject.transform.position = gridMarker.transform.position;
				unitObject.transform.rotation = gridMarker.transform.rotation;
				// Set after copying the marker's rotation, so the final facing is always
				// world-left.
				unitObject.transform.forward = Vector3.left;
				// Remove then Add replaces the counter with the next index.
				if (resourceListsCounters.ContainsKey(unitDef.UnitPrefab))
				{
					resourceListsCounters.Remove(unitDef.UnitPrefab);
				}
				resourceListsCounters.Add(unitDef.UnitPrefab, resourceListItemIdx);
			});

			if (!string.IsNullOrEmpty(Domain.Squad.GiantUnitId))
			{
				UnitDefinitionDO unitDef = Domain.Roster.GetUnitByUuid(Domain.Squad.GiantUnitId).UnitDef;
				// The giant takes the first handle of its prefab name.
				ResourceHandle handle = resources.GetFirst(unitDef.UnitPrefab);

				GameObject unitObject = (GameObject) handle.Get();
				unitObject.SetActive(true);
				UnitActionsController actionsController = unitObject.GetComponent<UnitActionsController>();
				actionsController.interactionHandler.UnitPressed = null;
				unitObject.GetComponent<UnitStats>().uuid = Domain.Squad.GiantUnitId;
				unitObject.GetComponent<UnitCharacterBase>().SetUnitBasePrefabName(unitDef.BasePrefab);
				unitObject.GetComponent<UnitCharacterBase>().SetFactionPrefabName(unitDef.FactionPrefab);
		
				GameObject gridMarker = _squadGrid.PlayerGiantPosition.gameObject;

				unitObject.transform.parent = gridMarker.transform;
				unitObject.transform.position = gridMarker.transform.position;
				unitObject.transform.rotation = gridMarker.transform.rotation;
				unitObject.transform.forward = Vector3.left;
				_unitResourceHandles.Add(Domain.Squad.GiantUnitId, handle);
			}
			UnitPrefabsReady();
		},
		null,
		delegate(ResourceError error, List<object> extraPayload)
		{
			Debug.LogError("Failed to load units" + error.ErrorMessage);
			Transition.ToState<MainScreenGS>();
		},
		null);
	}

	private void UnitPrefabsReady()
	{
		_loadWaiter.Called(UnitPrefabsReady);
	}

	/// <summary>
	/// Requests one copy of the effect per player grid position plus one for the giant, the most
	/// PlayRuneActivationFlow uses for a single rune. A failure only logs and does not report
	/// ActivationVfxReady.
	/// </summary>
	private void LoadActivationVFX()
	{
		List<string> resourceNamesToLoad = new List<string>();
		for (int i = 0; i < _squadGrid.PlayerPositions.Length + 1; i++)
		{
			resourceNamesToLoad.Add(RUNE_ACTIVATED_VFX_PREFAB_NAME);
		}

		ResourceCache.Instance.GetResources(resourceNamesToLoad, delegate(ResourceCollection resources, List<object> extraPayload)
		{
			_runeActivationVFX = resources.Get(RUNE_ACTIVATED_VFX_PREFAB_NAME);
			ActivationVfxReady();
		},
		null,
		delegate(ResourceError error, List<object> extraPayload)
		{
			Debug.LogError("Couldn't load rune activation VFX: " + error.ErrorMessage);
		},
		null);
	}

	private void ActivationVfxReady()
	{
		_loadWaiter.Called(ActivationVfxReady);
	}

	#endregion

	#region Logic

	/// <summary>
	/// Fade-out callback from OnExit: it returns all rune icons to the pool, clears pending edits
	/// and drag flags, releases the smart objects and shuts the view.
	/// </summary>
	private void Unload()
	{
		Initialized = false;
		_view.Enabled = false;

		ClearLists();
		ResetDraggingFlags();

		_smartObjects.ReleaseAll();
		_smartObjects = null;

		_navBar = null;
		_view.Shutdown();
	}

	/// <summary>
	/// Handles a drop to the right of the roster. It counts only for an unactivated rune dragged
	/// from the tray, and only on one of the two slots. An empty slot takes the rune at once; an
	/// occupied slot asks for confirmation first. The tutorial event fires on any slot drop before
	/// the confirmation is answered.
	/// </summary>
	private void ReleaseRuneInWorld(RuneDragObject runeToActivate, Vector3 lastInputPosition)
	{
		Debug.Log("ReleaseRuneInWorld");

		iGUIContainer dropLocation;

		// A rune whose icon is not in the tray grid already sits in a slot, so dropping it again
		// does nothing.
		if (runeToActivate.Domain.HasBeenActivated || runeToActivate.Elements.RuneRosterSmartContainer.container != _view.Elements.RunesScreen_RunesRosterGridView)
		{
			return; // rune already active, ignore
		}

		// Input y grows upward from the bottom and GUI rects downward from the top; e.g. on an
		// 800-high screen, input y 600 becomes 200.
		Vector2 touchedPoint = new Vector2(lastInputPosition.x, Screen.height - lastInputPosition.y); // for some reason getAbsoluteRect() is upside-down

		if (_view.Elements.RunesScreen_ActiveRuneDropLocation1.getAbsoluteRect().Contains(touchedPoint))
		{
			dropLocation = _view.Elements.RunesScreen_ActiveRuneDropLocation1;
		}
		else if (_view.Elements.RunesScreen_ActiveRuneDropLocation2.getAbsoluteRect().Contains(touchedPoint))
		{
			dropLocation = _view.Elements.RunesScreen_ActiveRuneDropLocation2;
		}
		else
		{
			return; // didn't drop on either active rune location, ignore
		}

		// userData holds the RuneDragObject occupying the slot, or null when the slot is empty.
		if (dropLocation.userData != null)
		{
			// Some rune was already there

			AudioPoolSystem.Instance.PlayUIErrorSound();
			MessageManager.Instance.ShowConfirmMessage(LocalizationManager.Instance.LocalizeString(RUNE_REPLACEMENT_CONFIRMATION_TITLE_LOC_STRING),
			                                           LocalizationManager.Instance.LocalizeString(RUNE_REPLACEMENT_CONFIRMATION_MESSAGE_LOC_STRING),
			                                           delegate
			                                           {
				RuneDragObject runeToReplace = (RuneDragObject) dropLocation.userData;

				// The occupant is a pending tray rune: it goes back to the tray first, which
				// clears the slot, and then the new rune is placed.
				if (!runeToReplace.Domain.HasBeenActivated)
				{
					// replace rune from tray

					ReturnRuneToTray(runeToReplace, dropLocation);
					ActivateRuneFromTray(runeToActivate, dropLocation);
					// If the pending rune had displaced an active rune, that record moves to the
					// new occupant, so the active rune can still be restored if this one is pulled
					// back out.
					if (_runesToDestroy.ContainsKey(runeToReplace.Domain.Id))
					{
						RuneDragObject o = _runesToDestroy[runeToReplace.Domain.Id];
						_runesToDestroy.Remove(runeToReplace.Domain.Id);
						_runesToDestroy.Add(runeToActivate.Domain.Id, o);
					}
				}
				else
				{
					// replace active rune (goodbye)
					
					Debug.Log("Destroying rune " + runeToReplace.Domain.Id + " and replacing with " + runeToActivate.Domain.Id);
					// The occupant is server-active: it is recorded as displaced under the new
					// rune's Id before the new rune is placed.
					DestroyActiveRune(runeToReplace, runeToActivate, dropLocation);
					ActivateRuneFromTray(runeToActivate, dropLocation);
				}
			});
		}
		else
		{
			ActivateRuneFromTray(runeToActivate, dropLocation);
		}

		FTUEManager.getInstance().HandleGameStateEventForFtue(FtueScriptEvents.RuneDroppedInWorld);
	}

	/// <summary>
	/// Handles a release over the roster. It acts only when the dragged rune occupies a slot: it
	/// moves the rune back to the tray and restores any active rune it had displaced.
	/// </summary>
	private void ReleaseRuneInRoster(RuneDragObject draggingRune)
	{
		iGUIContainer currentDropLocation;

		if (_view.Elements.RunesScreen_ActiveRuneDropLocation1.userData == draggingRune)
		{
			currentDropLocation = _view.Elements.RunesScreen_ActiveRuneDropLocation1;
		}
		else if (_view.Elements.RunesScreen_ActiveRuneDropLocation2.userData == draggingRune)
		{
			currentDropLocation = _view.Elements.RunesScreen_ActiveRuneDropLocation2;
		}
		else
		{
			return; // rune wasn't active
		}

		ReturnRuneToTray(draggingRune, currentDropLocation);

		// Was a previously active rune slated for destroying but following the dragging rune back to the roster?
		if (_runesToDestroy.ContainsKey(draggingRune.Domain.Id))
		{
			RestoreActiveRune(_runesToDestroy[draggingRune.Domain.Id], draggingRune, currentDropLocation);
		}

		// Since whatever we did seems to have reverted back to a fresh-out-of-server state,
		// also clear changed state and presentation:
		if (_runesToActivate.Count == 0 && _runesToDestroy.Count == 0)
		{
			_changeOccurred = false;
			_view.Elements.RunesScreen_ApplyCancelButtonContainer.setEnabled(false);
			_view.Elements.RunesScreen_ApplyButton.setScale(Vector2.one);
		}
	}

	/// <summary>
	/// Clears the slot, inserts a fresh tray icon at its sorted position, and removes the rune from
	/// the pending activations.
	/// </summary>
	private void ReturnRuneToTray(RuneDragObject rune, iGUIContainer fromLocation)
	{
		ClearRuneSlot(fromLocation);

		RuneRosterSmartElements[] trayElems = _view.Elements.RunesScreen_RunesRosterGridView.GetComponentsInChildren<RuneRosterSmartElements>(true);
		// Passed through unchanged when no tray icon sorts at or after this rune.
		int insertIdx = -2;
		foreach (RuneRosterSmartElements re in trayElems)
		{
			// Finds the first tray icon that the rune sorts at or before and reads the number at
			// the start of its name, which TidyTrayItemSortingSeqNumbers writes as a number and a
			// dash; e.g. a name starting "3-" gives 3.
			if (RuneUtil.RuneSortHelper(rune.Domain, re.runeDO) <= 0)
			{
				insertIdx = int.Parse(SmartObjectUtil._prefixRegex.Match(re.name).Value.TrimEnd('-'));
				break;
			}
		}
		RuneRosterSmartElements runeElem = SmartObjectUtil.PushListItemWithAllocatedElement<RuneRosterSmartElements>(_view.Elements.RunesScreen_RunesRosterGridView, _runeIconSmartObjectPool.GetElement(), insertIdx);
		runeElem.SetData(rune.Domain, RuneIconClickedDown, null, null);
		runeElem.SetTrayVisibility();
		rune.Elements = runeElem;

		if (_runesToActivate.Contains(rune))
		{
			_runesToActivate.Remove(rune);
		}

		// The title shows the tray count; e.g. moving a rune back with 4 in the tray shows 5.
		_numRunesInDragPanel++;
		_view.Elements.RunesScreen_TitleLabel.label.text = string.Format(LocalizationManager.Instance.LocalizeString(TITLE_FORMAT_LOC_STRING),
		                                                                 _numRunesInDragPanel);

		// Set even when the result matches the server; ReleaseRuneInRoster clears it when both
		// pending lists are empty.
		_changeOccurred = true;
		_view.Elements.UpdateRosterLayout();
	}

	/// <summary>
	/// Renames tray icons in child order with a 1-based number and a dash, replacing any earlier
	/// number, so ReturnRuneToTray can read positions from names; e.g. three icons become 1-, 2-
	/// and 3-.
	/// </summary>
	private void TidyTrayItemSortingSeqNumbers()
	{
		RuneRosterSmartElements[] trayElems = _view.Elements.RunesScreen_RunesRosterGridView.GetComponentsInChildren<RuneRosterSmartElements>(true);
		int counter = 1;
		foreach (RuneRosterSmartElements re in trayElems)
		{
			re.name = counter + "-" + SmartObjectUtil._prefixRegex.Replace(re.name, string.Empty);
			++counter;
		}
	}

	/// <summary>
	/// Moves a tray rune into a slot. Its tray icon goes back to the pool and the remaining tray
	/// icons are renumbered. A slot-styled icon is then created and recorded in the slot's userData
	/// and in _runesToActivate.
	/// </summary>
	private void ActivateRuneFromTray(RuneDragObject rune, iGUIContainer toLocation, int insertIdx = -2)
	{
		AudioPoolSystem.Instance.PlayRunePlaceSound();

		ReturnRuneElementToPool(rune.Elements);
		TidyTrayItemSortingSeqNumbers();

		RuneRosterSmartElements runeElem = SmartObjectUtil.PushListItemWithAllocatedElement<RuneRosterSmartElements>(toLocation, _runeIconSmartObjectPool.GetElement(), insertIdx);
		runeElem.SetData(rune.Domain, RuneIconClickedDown, null, null);
		runeElem.SetSlotVisibility();
		toLocation.userData = rune;
		rune.Elements = runeElem;
		PopulateRuneSlot(rune, toLocation);

		// Prevents a second entry when the same rune is placed again.
		if (!_runesToActivate.Contains(rune))
		{
			_runesToActivate.Add(rune);
		}

		_changeOccurred = true;
		_numRunesInDragPanel--;
		_view.Elements.RunesScreen_TitleLabel.label.text = string.Format(LocalizationManager.Instance.LocalizeString(TITLE_FORMAT_LOC_STRING),
																		 _numRunesInDragPanel);

		_view.Elements.RunesScreen_ApplyCancelButtonContainer.setEnabled(true);

		_view.Elements.UpdateRosterLayout();
		toLocation.refreshRect();
		// Points every icon container in the tray at the screen root.
		iGUIContainer[] runeContainers = _view.Elements.RunesScreen_RunesRosterGridView.GetComponentsInChildren<iGUIContainer>(true);
		foreach (iGUIContainer o in runeContainers)
		{
			o.root = _view.Root;
		}
	}

	/// <summary>
	/// Puts a displaced active rune back into the slot after the rune that displaced it leaves. An
	/// expired rune is not restored, and its destroy record stays.
	/// </summary>
	private void RestoreActiveRune(RuneDragObject activeRune, RuneDragObject oldRune, iGUIContainer toLocation)
	{
		if (activeRune.Domain.IsExpired)
		{
			Debug.Log("Won't restore expired rune " + activeRune.Domain.Id);
			return;
		}

		PopulateRuneSlot(activeRune, toLocation);
		RuneRosterSmartElements runeElem = SmartObjectUtil.PushListItemWithAllocatedElement<RuneRosterSmartElements>(_view.Elements.RunesScreen_RunesRosterGridView, _runeIconSmartObjectPool.GetElement());
		runeElem.SetData(activeRune.Domain, RuneIconClickedDown, null, null);
		runeElem.SetSlotVisibility();
		toLocation.userData = activeRune;
		activeRune.Elements = runeElem;

		if (oldRune != null)
		{
			// Drops the record keyed by the departing rune's Id, since the displacement has been
			// undone.
			_runesToDestroy.Remove(oldRune.Domain.Id);
		}
	}

	/// <summary>
	/// Empties the slot and records the active rune under the new rune's Id; Dictionary.Add throws
	/// if that Id already has a record.
	/// </summary>
	private void DestroyActiveRune(RuneDragObject activeRune, RuneDragObject newRune, iGUIContainer fromLocation)
	{
		ClearRuneSlot(fromLocation);
		activeRune.Elements = null;
		_runesToDestroy.Add(newRune.Domain.Id, activeRune);
		_changeOccurred = true;
	}

	/// <summary>
	/// Empties the slot and queues the rune for deletion on the next apply; unlike
	/// DestroyActiveRune, it leaves _changeOccurred as it is.
	/// </summary>
	private void ExpireActiveRune(RuneDragObject activeRune, iGUIContainer fromLocation)
	{
		ClearRuneSlot(fromLocation);
		activeRune.Elements = null;
		_runesToExpire.Add(activeRune);
	}

	/// <summary>
	/// Decides whether a drag is heading out of the roster rather than scrolling it. It is true
	/// when either point lies right of the roster, or else when the current point is inside the
	/// triangle formed by the start point and the two ends of the roster's right edge. E.g. with
	/// start (100,300) and an edge at x 400 from y 0 to 800, (300,320) is inside and (110,600) is
	/// not.
	/// </summary>
	private bool IsDragInAcceptableArea()
	{
		// -1. if the touch was released in world, may be a dragout of the roster
		// 0. touched point radically to the right of the roster screen
		// 1. touched point not outside the roster screen
		if (_view.Elements.RunesScreen_RosterSide.rect.xMax < _lastInputPosition.x  ||
			_view.Elements.RunesScreen_RosterSide.rect.xMax < _startInputPosition.x)
		{
			return true;
		}

		Vector3 P1 = new Vector3(_view.Elements.RunesScreen_RosterSide.rect.xMax, _view.Elements.RunesScreen_RosterSide.rect.yMin);
		Vector3 P2 = new Vector3(_view.Elements.RunesScreen_RosterSide.rect.xMax, _view.Elements.RunesScreen_RosterSide.rect.yMax);

		// 2. touched and starting points on the same side of the (vector defined by P1 and P2)
		// 3. touched and P1 on the same side of the vector defined by starting point and P2
		// 4. touched and P2 on the same side of the vector defined by P1 and starting point
		// http://answers.unity3d.com/questions/19491/turn-based-movement-how-would-i-find-out-if-a-posi.html
		return (IsOnSameSide(_lastInputPosition, _startInputPosition, P1, P2) &&
		        IsOnSameSide(_lastInputPosition, P1, _startInputPosition, P2) &&
		        IsOnSameSide(_lastInputPosition, P2, P1, _startInputPosition)) ;
	}

	/// <summary>
	/// True when p1 and p2 lie on the same side of line a–b. For points in the XY plane both cross
	/// products point along z, so their dot product is positive on the same side and negative on
	/// opposite sides. It is zero when either point is on the line, which counts as the same side.
	/// </summary>
	private bool IsOnSameSide(Vector3 p1, Vector3 p2, Vector3 a, Vector3 b)
	{
		Vector3 cp1 = Vector3.Cross(b - a, p1 - a);
		Vector3 cp2 = Vector3.Cross(b - a, p2 - a);

		float result = Vector3.Dot(cp1, cp2);
		return result >= 0;
	}

	/// <summary>
	/// Called at each press and by Unload; input positions are cleared separately on release.
	/// </summary>
	private void ResetDraggingFlags()
	{
		_horizontalMovement = 0;
		_verticalMovement = 0;
		_tapTime = 0;
		_hasAlreadyShownIcon = false;
		_hasDragExceededThreshold = false;
	}

	/// <summary>
	/// Called every frame. An activated, live slot rune shows its remaining time. An expired one is
	/// looked up, its slot field is cleared, and then its slot is emptied and it is queued for
	/// deletion. A pending rune not yet active keeps the duration text set by PopulateRuneSlot.
	/// </summary>
	private void UpdateRuneTimers()
	{
		if (_slot1RuneDO != null)
		{
			if (!_slot1RuneDO.IsExpired && _slot1RuneDO.HasBeenActivated)
			{
				_view.Elements.RunesScreen_ActiveRune1Duration.label.text = _slot1RuneDO.RemainingTime;
			}
			else if (_slot1RuneDO.IsExpired)
			{
				RuneDragObject rune = _runeDragObjects[_slot1RuneDO.Id];
				_slot1RuneDO = null;
				ExpireActiveRune(rune, _view.Elements.RunesScreen_ActiveRuneDropLocation1);
			}
		}

		if (_slot2RuneDO != null)
		{
			if (!_slot2RuneDO.IsExpired && _slot2RuneDO.HasBeenActivated)
			{
				_view.Elements.RunesScreen_ActiveRune2Duration.label.text = _slot2RuneDO.RemainingTime;
			}
			else if (_slot2RuneDO.IsExpired)
			{
				RuneDragObject rune = _runeDragObjects[_slot2RuneDO.Id];
				_slot2RuneDO = null;
				ExpireActiveRune(rune, _view.Elements.RunesScreen_ActiveRuneDropLocation2);
			}
		}

		// Keeps the details panel's expiry countdown live.
		if (_view.Elements.RuneDetailContainer.enabled)
		{
			UpdateExpirationLabel();
		}
	}

	/// <summary>
	/// Opens the details panel for a rune unless a tutorial step is overriding input. It highlights
	/// the rune's icon if it has one and starts the short close lockout.
	/// </summary>
	private void ShowRuneDetailsPanel(RuneDragObject runeDragObject)
	{
		if (FTUEManager.getInstance().IsFtueOverridingInput())
		{
			Debug.Log("ShowRuneDetailsPanel Aborted");
			return;
		}
		FTUEManager.getInstance().HandleGameStateEventForFtue(FtueScriptEvents.RuneDetailsShowing);

		// Unhighlight previously highlighted icon
		if (_highlightedIcon != null)
		{
			_highlightedIcon.setEnabled(false);
			_highlightedIcon = null;
		}

		_view.Elements.RuneDetailContainer.enabled = true;
		PopulateRuneDetailsPanel(runeDragObject.Domain);
		AudioPoolSystem.Instance.PlayUnitDetailsSound();

		RuneRosterSmartElements e = runeDragObject.Elements;

		if (e != null)
		{
			_highlightedIcon = e.SelectionImage;
			_highlightedIcon.setEnabled(true);
		}

		// OnUpdate counts this down, and OnCloseDetails is ignored until it reaches zero.
		_runeDetailCloseLockout = 0.1f;
	}

	/// <summary>
	/// Loads each definition's icon and buff-type icon once, with duplicates removed by the
	/// HashSet. If an earlier load is still incomplete, it returns and lets that load finish; a
	/// finished load is released and reloaded.
	/// </summary>
	private void LoadRuneDetailImages()
	{
		if (_runeDetailImages != null)
		{
			if (!_runeDetailImages.IsComplete())
			{
				return;
			}
			_runeDetailImages.ReleaseAll();
		}
		HashSet<string> resourcesToLoad = new HashSet<string>();
		foreach (RuneDefinitionDO runeDef in Domain.RuneDefinitions.RuneDefinitions.Values)
		{
			resourcesToLoad.Add(runeDef.BuffTypeIcon);
			resourcesToLoad.Add(runeDef.Icon);
		}
		// The returned collection is kept at once and then replaced by the one the callback
		// delivers.
		_runeDetailImages = ResourceCache.Instance.GetResources(new List<string>(resourcesToLoad),
		                                                     delegate(ResourceCollection resCollection, List<object> payload)
		                                                     {
			_runeDetailImages = resCollection;
			RuneDetailImagesLoaded();
		},
		                                                     null, // onMalformedResource
		                                                     delegate
		                                                     {
			// A failure only logs and does not report RuneDetailImagesLoaded.
			Debug.LogError("[RuneDetailsPopupGS] Could not load icons for screen!");
		}, // onResourceLoadFailError
		null    //onResourceDownloadProgress
		);
	}


	private void RuneDetailImagesLoaded()
	{
		_loadWaiter.Called(RuneDetailImagesLoaded);
	}

	/// <summary>
	/// Fills the details panel from a rune's definition, and does nothing before the images load or
	/// for a null rune. Title and description use the definition Id as localisation key, the
	/// description with "desc-" in front.
	/// </summary>
	private void PopulateRuneDetailsPanel(RuneDO currentRuneDO)
	{
		if (_runeDetailImages == null || currentRuneDO == null)
		{
			return;
		}

		_currentRuneDO = currentRuneDO;

		ClickCatcher.Instance.ClearWaitMessage();

		RuneDefinitionDO def = currentRuneDO.RuneDef;
		_view.Elements.RuneTitleLabel.label.text       = LocalizationManager.Instance.LocalizeString(def.Id);
		_view.Elements.RuneDescriptionLabel.label.text = LocalizationManager.Instance.LocalizeString("desc-" + def.Id);

		_view.Elements.RunesScreen_RuneImage.image = (Texture2D) _runeDetailImages.GetFirst(def.Icon).Get();

		_view.Elements.DurationLabel.label.text = RuneDefinitionDO.GetTimeSpanString(def.Duration);

		UpdateExpirationLabel(); // taken from _currentRuneDO

		_view.Elements.BoostImage.image               = (Texture2D) _runeDetailImages.GetFirst(def.BuffTypeIcon).Get();

		_view.Elements.BoostTypeLabel.label.text = LocalizationManager.Instance.LocalizeString("buff-type-" + def.BuffType);
		_view.Elements.BoostValueLabel.label.text = def.BuffValueFormatted;

		// All headers are hidden first so that only the one for this rarity shows; a rarity
		// outside the five cases shows none and leaves the label colour unchanged.
		_view.Elements.CommonHeader.enabled = false;
		_view.Elements.EpicHeader.enabled = false;
		_view.Elements.LegendaryHeader.enabled = false;
		_view.Elements.RareHeader.enabled = false;
		_view.Elements.UncommonHeader.enabled = false;

		// The int rarity is cast to a second enum whose member name serves as the localisation
		// key.
		RarityLocalizedNameEnum rarity = (RarityLocalizedNameEnum)def.Rarity;
		_view.Elements.RuneRarityLabel.label.text = LocalizationManager.Instance.LocalizeString(rarity.ToString());

		switch (def.Rarity)
		{
			case (int)RarityEnum.Common:
			_view.Elements.RuneRarityLabel.setColor(RarityUtils.GetColor(RarityEnum.Common));
			_view.Elements.CommonHeader.enabled = true;
			break;
			case (int)RarityEnum.Uncommon:
			_view.Elements.RuneRarityLabel.setColor(RarityUtils.GetColor(RarityEnum.Uncommon));
			_view.Elements.UncommonHeader.enabled = true;
			break;
			case (int)RarityEnum.Rare:
			_view.Elements.RuneRarityLabel.setColor(RarityUtils.GetColor(RarityEnum.Rare));
			_view.Elements.RareHeader.enabled = true;
			break;
			case (int)RarityEnum.Epic:
			_view.Elements.RuneRarityLabel.setColor(RarityUtils.GetColor(RarityEnum.Epic));
			_view.Elements.EpicHeader.enabled = true;
			break;
			case (int)RarityEnum.Legendary:
			_view.Elements.RuneRarityLabel.setColor(RarityUtils.GetColor(RarityEnum.Legendary));
			_view.Elements.LegendaryHeader.enabled = true;
			break;
		}

		_view.Enabled = true;
	}

	/// <summary>
	/// Shows the time until the rune leaves inventory, measured from server-adjusted now; e.g.
	/// expiry 1000 and now 940 show 60, and a time already past shows 0.
	/// </summary>
	private void UpdateExpirationLabel()
	{
		if (_currentRuneDO == null)
		{
			return;
		}

		long remainingTime = _currentRuneDO.InventoryExpireTime - Domain.DeviceInfo.ServerAdjustedCurrentTime;
		remainingTime = Mathf.Max((int)remainingTime, 0); // don't let bizarrely negative values be used

		_view.Elements.ExpirationLabel.label.text = TimeUtil.RelativeTimeString(remainingTime, string.Empty);
	}

	/// <summary>
	/// Plays the apply animation after the server accepts. Both panels fade out. For each applied
	/// rune, the effect fires on every occupied grid position and the giant, and the rune's buff
	/// banner shows. The screen then rebuilds from domain data and fades back in.
	/// </summary>
	private IEnumerator PlayRuneActivationFlow()
	{
		FTUEManager.getInstance().HandleGameStateEventForFtue(FtueScriptEvents.RuneActivationStarted);

		// Copied first because the pending lists are cleared right away.
		RuneDragObject[] runesToActivate = new RuneDragObject[_runesToActivate.Count];
		_runesToActivate.CopyTo(runesToActivate);

		_runesToActivate.Clear();
		_runesToDestroy.Clear();
		_draggingRoot.refreshRect();

		// Passive panels ignore input for the whole animation.
		_view.Elements.RunesScreen_RosterSide.passive = true;
		_view.Elements.RunesScreen_ActivationSide.passive = true;

		_view.Elements.RunesScreen_RosterSide.fadeTo(0f, 0.5f);
		_view.Elements.RunesScreen_ActivationSide.fadeTo(0f, 0.5f);

		yield return new WaitForSeconds(0.5f);

		foreach (RuneDragObject activatedRune in runesToActivate)
		{
			// Restarts at zero for each rune, so every rune reuses the same effect instances;
			// occupied positions plus the giant never exceed the PlayerPositions.Length + 1 copies
			// loaded.
			int vfxIndex = 0;

			foreach (CombatPositionComponent gridMarker in _squadGrid.PlayerPositions)
			{
				if (!string.IsNullOrEmpty(Domain.Squad.GetUnitAtLocation(gridMarker.CellX, gridMarker.CellY)))
				{
					GameObject vfxGO = (GameObject)_runeActivationVFX[vfxIndex++].Get();
					vfxGO.SetActive(false);
					vfxGO.transform.position = gridMarker.transform.position;
					vfxGO.SetActive(true);
				}
			}

			if (!string.IsNullOrEmpty(Domain.Squad.GiantUnitId))
			{
				GameObject vfxGO = (GameObject)_runeActivationVFX[vfxIndex++].Get();
				vfxGO.SetActive(false);
				vfxGO.transform.position = _squadGrid.PlayerGiantPosition.transform.position;
				vfxGO.SetActive(true);
			}

			AudioPoolSystem.Instance.PlayRuneActivationSound();
			_view.Elements.ShowActivatedRuneInfo(LocalizationManager.Instance.LocalizeString(activatedRune.Definition.Id) + " " + activatedRune.Definition.BuffValueFormatted,
			                                     activatedRune.Definition.BuffTypeIcon,
			                                     _textureHandles);
			// The banner pops to 1.2 scale over 0.75 seconds, settles back to 1 over the next
			// 0.75, and then holds. Each rune takes 2 seconds, so two runes with the half-second
			// waits run about 5 seconds.
			_view.Elements.RunesScreen_ActivatedRuneMessageContainer.scaleTo(1.2f, 0.75f, iTweeniGUI.EaseType.easeOutElastic);

			yield return new WaitForSeconds(0.75f);

			_view.Elements.RunesScreen_ActivatedRuneMessageContainer.scaleTo(1f, 0.75f, iTweeniGUI.EaseType.easeOutElastic);

			yield return new WaitForSeconds(1.25f);
		}

		yield return new WaitForSeconds(0.5f);

		// The rebuild also clears _runesToExpire, since those deletions were part of the accepted
		// request.
		SetRosterAndActiveRunes();

		_view.Elements.RunesScreen_ApplyCancelButtonContainer.enabled = false;
		_view.Elements.RunesScreen_ActivatedRuneMessageContainer.enabled = false;

		_view.Elements.RunesScreen_RosterSide.fadeTo(1f, 0.5f);
		_view.Elements.RunesScreen_ActivationSide.fadeTo(1f, 0.5f);
		_view.Elements.RunesScreen_RosterSide.passive = false;
		_view.Elements.RunesScreen_ActivationSide.passive = false;

		FTUEManager.getInstance().HandleGameStateEventForFtue(FtueScriptEvents.RuneActivationCompleted);

		GlobalUi.Instance.Top.HomeButtonActive = true;
		// The back button works again from here.
		_runeAnimationIsOn = false;
	}

	#endregion

	#region Events

	/// <summary>
	/// Hands the icon's GameObject back to the pool.
	/// </summary>
	private void ReturnRuneElementToPool(RuneRosterSmartElements rune)
	{
		_runeIconSmartObjectPool.CleanElement(rune.gameObject);
	}

	/// <summary>
	/// Press handler for every rune icon. An active rune toggles its details instead of dragging.
	/// Any other rune becomes _draggingRuneObject with a hidden icon under the drag root, and
	/// OnUpdate takes over from there.
	/// </summary>
	private void RuneIconClickedDown(iGUIElement caller)
	{
		Debug.Log("RuneIconClickedDown");

		RuneDragObject clickedRune;
		try
		{
			clickedRune = _runeDragObjects[caller.userData.ToString()];
		}
		catch (KeyNotFoundException)
		{
			Debug.LogError("Couldn't find rune info for the clicked rune icon: " + caller.userData);
			return;
		}

		if (clickedRune.Domain.HasBeenActivated)
		{
			if (_view.Elements.RuneDetailContainer.enabled)
			{
				OnCloseDetails();
			}
			else
			{
				Debug.Log("Can't drag an active rune out; showing its details (" + clickedRune.Domain.Id + ")");
				ShowRuneDetailsPanel(clickedRune);
			}
			return;
		}

		// Closes any open details first; within the 0.1-second lockout this has no effect.
		OnCloseDetails();
		ResetDraggingFlags();

		// remember starting position if there is none for later calculating touched area
		if (Input.touchCount > 0 && _startInputPosition == Vector3.zero)
		{
			Touch touch = Input.GetTouch(0);
			_startInputPosition = touch.position;
		}
		else if (Input.GetMouseButton(0))
		{
			// The mouse start position is taken on every press, unlike the touch start.
			_startInputPosition = Input.mousePosition;
		}

		_draggingRuneObject = clickedRune;

		// Removes any icon left under the drag root, so only one follows the input.
		foreach (Transform child in _draggingRoot.transform)
		{
			_runeIconSmartObjectPool.CleanElement(child.gameObject);
		}
		_draggingRuneElements = SmartObjectUtil.PushListItemWithAllocatedElement<RuneRosterSmartElements>(_draggingRoot, _runeIconSmartObjectPool.GetElement());
		_draggingRuneElements.SetData(clickedRune.Domain, RuneIconClickedDown, null, null);
		_draggingRuneElements.SetSlotVisibility();
		// The icon stays hidden until OnUpdate sees the drag pass the threshold.
		_draggingRuneElements.RuneRosterSmartContainer.setEnabled(false);
		Debug.Log("Pushed element into " + _draggingRoot.name);
		_draggingRoot.refreshRect();
	}

	/// <summary>
	/// Leaves for the main screen, first asking whether to apply pending slot changes.
	/// </summary>
	private void OnHome()
	{
		if (FTUEManager.getInstance().IsFtueOverridingInput())
		{
			return;
		}
		SaveAndGoToScreen<MainScreenGS>(true, null);
	}

	/// <summary>
	/// Sends the pending changes, and the animation starts only after the server accepts. The home
	/// button stays off until the animation ends or the request fails.
	/// </summary>
	private void OnApply(iGUIElement element = null)
	{
		AudioPoolSystem.Instance.PlayUIButtonClick();
		Debug.Log("Apply");

		GlobalUi.Instance.Top.HomeButtonActive = false;
		_runeAnimationIsOn = true;

		SendApplyRunesRequest(delegate
		{
			ClickCatcher.Instance.ClearWaitMessage();
			_view.Elements.StartCoroutine(PlayRuneActivationFlow());
		});
	}

	/// <summary>
	/// Discards pending edits by rebuilding the tray and slots from domain data.
	/// </summary>
	private void OnCancel(iGUIElement element)
	{
		AudioPoolSystem.Instance.PlayUIButtonClick();
		Debug.Log("Cancel");
		SetRosterAndActiveRunes();
		_view.Elements.RunesScreen_ApplyCancelButtonContainer.setEnabled(false);
	}

	private void OnPromote()
	{
		if (FTUEManager.getInstance().IsFtueOverridingInput())
		{
			return;
		}
		AudioPoolSystem.Instance.PlayUIBigButtonClick();
		SaveAndGoToScreen<PromoteScreenGS>();
	}

	private void OnTraining()
	{
		if (FTUEManager.getInstance().IsFtueOverridingInput())
		{
			return;
		}
		AudioPoolSystem.Instance.PlayUIBigButtonClick();
		SaveAndGoToScreen<TrainingScreenGS>();
	}

	/// <summary>
	/// The only navigation that hands the unit models to the next screen.
	/// </summary>
	private void OnSquad()
	{
		if (FTUEManager.getInstance().IsFtueOverridingInput())
		{
			return;
		}
		AudioPoolSystem.Instance.PlayUIBigButtonClick();
		_shouldSendUnitsToNextScreen = true;
		SaveAndGoToScreen<EditFormationScreenGS>();
	}

	/// <summary>
	/// Opens the help popup with the darkened overlay shown and the home button off.
	/// </summary>
	private void OnInfo(iGUIElement element)
	{
		if (FTUEManager.getInstance().IsFtueOverridingInput())
		{
			return;
		}
		System.Collections.Hashtable popupData = new System.Collections.Hashtable();
		popupData.Add("RUNES_HELP", string.Empty);
		AudioPoolSystem.Instance.PlayUIHelpSound();
		ClickCatcher.Instance.ShowWaitMessage(ClickCatcher.ClickCatcherState.darkenedScreen);
		GlobalUi.Instance.Top.HomeButtonActive = false;
		PopupManager.Instance.Show<EncyclopediaPopupGS>(popupData);
	}

	/// <summary>
	/// Public entry for closing the panel; it goes through OnCloseDetails, so the tutorial override
	/// and the lockout still apply.
	/// </summary>
	public void CloseRuneDetailsIfOpen()
	{
		if (_view.Elements.RuneDetailContainer.enabled)
		{
			OnCloseDetails();
		}
	}

	/// <summary>
	/// Ignored while a tutorial step overrides input or within the lockout after opening.
	/// </summary>
	private void OnCloseDetails(iGUIElement element = null)
	{
		Debug.Log("OnCloseDetails");

		if (FTUEManager.getInstance().IsFtueOverridingInput())
		{
			return;
		}

		if (_runeDetailCloseLockout > 0)
		{
			return;
		}

		_currentRuneDO = null;
		_view.Elements.RuneDetailContainer.enabled = false;
		// Unhighlight previously highlighted icon
		if (_highlightedIcon != null)
		{
			_highlightedIcon.setEnabled(false);
			_highlightedIcon = null;
		}
		FTUEManager.getInstance().HandleGameStateEventForFtue(FtueScriptEvents.RuneDetailsClosed);
	}

	private void OnStore(iGUIElement element)
	{
		if (FTUEManager.getInstance().IsFtueOverridingInput())
		{
			return;
		}
		PopupManager.Instance.Show<StoreTabsScreenGS>();
	}

	#endregion

	#region Navigation

	/// <summary>
	/// Leaves without a request when nothing is pending. Otherwise it either asks whether to apply,
	/// when showConfirmSaveDialog is set, or applies without asking. Answering yes applies and then
	/// leaves; answering no leaves and drops the edits. Pending expiries alone do not trigger a
	/// save.
	/// </summary>
	private void SaveAndGoToScreen<TState>(bool showConfirmSaveDialog = true, Hashtable transitionData = null) where TState : GameState, new()
	{
		// E.g. a rune placed and then dragged back leaves both lists empty, so the screen is left
		// directly even though _changeOccurred is still set.
		if ((!_changeOccurred) || (_runesToActivate.Count == 0 && _runesToDestroy.Count == 0))
		{
			GoToState<TState>();
		}
		else if (showConfirmSaveDialog)
		{
			AudioPoolSystem.Instance.PlayUIErrorSound();
			MessageManager.Instance.ShowConfirmMessage(LocalizationManager.Instance.LocalizeString(RUNE_APPLY_CHANGES_CONFIRMATION_TITLE_LOC_STRING),
			                                           LocalizationManager.Instance.LocalizeString(RUNE_APPLY_CHANGES_CONFIRMATION_MESSAGE_LOC_STRING),
			                                           delegate
			{
				ClickCatcher.Instance.ShowWaitMessage(ClickCatcher.ClickCatcherState.darkenedScreen);
				SendApplyRunesRequest(delegate
				{
					ClickCatcher.Instance.ClearWaitMessage();
					GoToState<TState>();
				});
			},
			                                           delegate
			{
				GoToState<TState>();
			});
		}
		else
		{
			ClickCatcher.Instance.ShowWaitMessage(ClickCatcher.ClickCatcherState.darkenedScreen);
			SendApplyRunesRequest(delegate
			{
				ClickCatcher.Instance.ClearWaitMessage();
				GoToState<TState>();
			});
		}
	}

	/// <summary>
	/// Builds the transition data, adding the unit handle list only on the squad-screen path, then
	/// switches state.
	/// </summary>
	private void GoToState<TState>() where TState : GameState, new()
	{
		Hashtable transitionData = new Hashtable();
		if (_shouldSendUnitsToNextScreen)
		{
			List<ResourceHandle> resourceHandles = new List<ResourceHandle>();
			resourceHandles.AddRange(_unitResourceHandles.Values);
			transitionData.Add(UNIT_RESOURCE_HANDLES_INFO_KEY, resourceHandles);
		}

		Transition.ToState<TState>(transitionData);
		ClickCatcher.Instance.ClearWaitMessage();
	}

	/// <summary>
	/// Every apply request goes through here. The invisible click catcher blocks input until the
	/// success callback clears it, and failures go to ApplyRunesFailed.
	/// </summary>
	private void SendApplyRunesRequest(Action successCallback)
	{
		ClickCatcher.Instance.ShowWaitMessage(ClickCatcher.ClickCatcherState.enabledInvisible);
		Services.ApplyRunes(new ServiceActions {
				Succeeded = successCallback,
				Failed = ApplyRunesFailed
			},
			GetApplyRunesRequest());
	}

	/// <summary>
	/// Collects the pending state into one request: placed runes to add, and displaced and expired
	/// runes to delete.
	/// </summary>
	private Protos.ApplyRunesRequest GetApplyRunesRequest()
	{
		Protos.ApplyRunesRequest request = new Protos.ApplyRunesRequest();

		foreach (RuneDragObject activatedRune in _runesToActivate)
		{
			request.Rune.Add(RuneUtil.ToProtoRune(activatedRune.Domain));
		}

		foreach (RuneDragObject replacedRune in _runesToDestroy.Values)
		{
			request.RuneToDelete.Add(RuneUtil.ToProtoRune(replacedRune.Domain));
		}

		foreach (RuneDragObject expiredRune in _runesToExpire)
		{
			request.RuneToDelete.Add(RuneUtil.ToProtoRune(expiredRune.Domain));
		}

		return request;
	}

	/// <summary>
	/// A record-not-found error is shown with the expired-rune message, and the screen then
	/// rebuilds from local domain data. Any other error leaves for the main screen.
	/// </summary>
	private void ApplyRunesFailed(string err)
	{
		if (_runeAnimationIsOn)
		{
			GlobalUi.Instance.Top.HomeButtonActive = true;
			_runeAnimationIsOn = false;
		}

		if (err.Contains(RECORD_NOT_FOUND_ERROR))
		{
			// Revert our local changes to the server fresh copy
			MessageManager.Instance.ShowMessage(null, LocalizationManager.Instance.LocalizeString("EXPIRED_RUNE_MESSAGE"), null);
			ClickCatcher.Instance.ClearWaitMessage();
			SetRosterAndActiveRunes();
		}
		else
		{
			Debug.LogError("Saving Runes Failed: " + err);
			ClickCatcher.Instance.ShowWaitMessage(ClickCatcher.ClickCatcherState.rotatingTips);
			Transition.ToState<MainScreenGS>();
		}
	}

	/// <summary>
	/// Success handler for the rune fetch started in OnShow.
	/// </summary>
	private void GetRunesSucceeded()
	{
		_loadWaiter.Called(GetRunesSucceeded);
	}

	/// <summary>
	/// Any fetch failure leaves for the main screen with the tips overlay.
	/// </summary>
	private void GetRunesFailed(string error)
	{
		Debug.LogError("Get Runes failed: " + error);
		ClickCatcher.Instance.ShowWaitMessage(ClickCatcher.ClickCatcherState.rotatingTips);
		Transition.ToState<MainScreenGS>();
	}

	#endregion

	#region Rune Management

	/// <summary>
	/// Rebuilds the tray and slots from Domain and discards pending edits. Unactivated runes go to
	/// the tray, live active ones fill slot 1 and then slot 2, and expired active ones are queued
	/// for deletion. A third live active rune is logged and skipped.
	/// </summary>
	private void SetRosterAndActiveRunes()
	{
		// Reset scroll back to the top
		_view.Elements.RunesScreen_RunesRosterGridView.setScrollPosition(Vector2.zero);

		ClearLists();
		PrepRuneDragObjects();

		_numRunesInDragPanel = 0;

		foreach (RuneDragObject runeDragObject in _runeDragObjects.Values)
		{
			RuneRosterSmartElements runeElem;
			if (!runeDragObject.Domain.HasBeenActivated)
			{
				runeElem = SmartObjectUtil.PushListItemWithAllocatedElement<RuneRosterSmartElements>(_view.Elements.RunesScreen_RunesRosterGridView, _runeIconSmartObjectPool.GetElement());
				runeElem.SetTrayVisibility();
				_numRunesInDragPanel++;
			}
			else if (!runeDragObject.Domain.IsExpired)
			{
				if (_view.Elements.RunesScreen_ActiveRuneDropLocation1.userData == null)
				{
					runeElem = SetActiveRuneInContainer(_view.Elements.RunesScreen_ActiveRuneDropLocation1, runeDragObject);
				}
				else if (_view.Elements.RunesScreen_ActiveRuneDropLocation2.userData == null)
				{
					runeElem = SetActiveRuneInContainer(_view.Elements.RunesScreen_ActiveRuneDropLocation2, runeDragObject);
				}
				else
				{
                    Debug.LogWarning("Too many active runes? Can't find an empty place for active rune " + runeDragObject.Domain.Id);
                    continue;
                }
			}
			else // mark this as an expired rune
			{
				Debug.Log("Marking expired rune for deletion: " + runeDragObject.Domain.Id);
				// _slot1RuneDO and _slot2RuneDO survive ClearLists, so a rune still recorded in a
				// slot from before the rebuild is cleared from that slot; any other expired rune
				// is only queued.
				if (_slot1RuneDO != null && _slot1RuneDO.Id == runeDragObject.Domain.Id)
				{
					_slot1RuneDO = null;
					ExpireActiveRune(runeDragObject, _view.Elements.RunesScreen_ActiveRuneDropLocation1);
				}
				else if (_slot2RuneDO != null && _slot2RuneDO.Id == runeDragObject.Domain.Id)
				{
					_slot2RuneDO = null;
					ExpireActiveRune(runeDragObject, _view.Elements.RunesScreen_ActiveRuneDropLocation2);
				}
				else
				{
					_runesToExpire.Add(runeDragObject);
				}
				continue;
			}
			// Reached only for tray and slotted runes; expired and skipped runes continue past it
			// and keep no icon.
			runeElem.SetData(runeDragObject.Domain, RuneIconClickedDown, null, null);
			runeDragObject.Elements = runeElem;
		}

		_view.Elements.RunesScreen_TitleLabel.label.text = string.Format(LocalizationManager.Instance.LocalizeString(TITLE_FORMAT_LOC_STRING),
			_numRunesInDragPanel);
		_view.Elements.RunesScreen_InstructionsLabel.label.text = LocalizationManager.Instance.LocalizeString(CALL_TO_ACTION_LOC_STRING);

		_view.Elements.RunesScreen_ActiveRuneDropLocation1.refreshRect();
		_view.Elements.RunesScreen_ActiveRuneDropLocation2.refreshRect();
		_view.Elements.UpdateRosterLayout();
		ClickCatcher.Instance.ClearWaitMessage();
	}

	/// <summary>
	/// Creates a slot icon, fills the slot's labels, userData and timer field, then styles the icon
	/// for the slot.
	/// </summary>
	private RuneRosterSmartElements SetActiveRuneInContainer(iGUIContainer activeDropLocation, RuneDragObject rdo)
	{
		RuneRosterSmartElements runeElem = SmartObjectUtil.PushListItemWithAllocatedElement<RuneRosterSmartElements>(activeDropLocation, _runeIconSmartObjectPool.GetElement());
		rdo.Elements = runeElem;
		PopulateRuneSlot(rdo, activeDropLocation);
		runeElem.SetSlotVisibility();
		return runeElem;
	}

	/// <summary>
	/// Returns every rune icon to the pool and empties the lookup, the pending lists and both
	/// slots. _draggingRoot must already exist, which SmartObjectsReady ensures.
	/// </summary>
	private void ClearLists()
	{
		_changeOccurred = false;
		_runesToActivate.Clear();
		_runesToDestroy.Clear();
		_runesToExpire.Clear();
		foreach (RuneDragObject runeDragObject in _runeDragObjects.Values)
		{
			if (runeDragObject.Elements == null)
			{
				continue;
			}
			ReturnRuneElementToPool(runeDragObject.Elements);
		}

		_runeDragObjects.Clear();
		ClearRuneSlot(_view.Elements.RunesScreen_ActiveRuneDropLocation1);
		ClearRuneSlot(_view.Elements.RunesScreen_ActiveRuneDropLocation2);
		_draggingRoot.refreshRect();
	}

	/// <summary>
	/// Returns any icons under the slot to the pool, empties its userData and hides its detail
	/// labels. The _slot1RuneDO and _slot2RuneDO fields are left as they are.
	/// </summary>
	private void ClearRuneSlot(iGUIContainer activeRuneDropLocation)
	{
		RuneRosterSmartElements[] slotRuneElems = activeRuneDropLocation.GetComponentsInChildren<RuneRosterSmartElements>(true);
		foreach (RuneRosterSmartElements re in slotRuneElems)
		{
			ReturnRuneElementToPool(re);
		}

		activeRuneDropLocation.userData = null;

		if (activeRuneDropLocation == _view.Elements.RunesScreen_ActiveRuneDropLocation1)
		{
			_view.Elements.EnableRuneSlotDetails(RuneSlot.SlotOne, false);
		}
		else if (activeRuneDropLocation == _view.Elements.RunesScreen_ActiveRuneDropLocation2)
		{
			_view.Elements.EnableRuneSlotDetails(RuneSlot.SlotTwo, false);
		}
		activeRuneDropLocation.refreshRect();
	}

	/// <summary>
	/// Fills a slot's power, buff icon and duration labels and records the rune in userData and in
	/// the matching slot field. A container that is neither slot only gets the icon's rect set.
	/// </summary>
	private void PopulateRuneSlot(RuneDragObject rune, iGUIContainer activeRuneDropLocation)
	{
		if (activeRuneDropLocation == _view.Elements.RunesScreen_ActiveRuneDropLocation1)
		{
			_view.Elements.EnableRuneSlotDetails(RuneSlot.SlotOne, true);

			_view.Elements.RunesScreen_ActiveRuneDropLocation1.userData = rune;
			_view.Elements.RunesScreen_ActiveRune1Power.label.text = rune.Definition.BuffValueFormatted;
			ResourceCacheUtil.LoadTextureIntoIGUIImage(rune.Definition.BuffTypeIcon, _view.Elements.RunesScreen_ActiveRune1BuffType, _textureHandles);
			_view.Elements.RunesScreen_ActiveRune1Duration.label.text = RuneDefinitionDO.GetTimeSpanString(rune.Definition.Duration);

			_slot1RuneDO = rune.Domain;
		}
		else if (activeRuneDropLocation == _view.Elements.RunesScreen_ActiveRuneDropLocation2)
		{
			_view.Elements.EnableRuneSlotDetails(RuneSlot.SlotTwo, true);

			_view.Elements.RunesScreen_ActiveRuneDropLocation2.userData = rune;
			_view.Elements.RunesScreen_ActiveRune2Power.label.text = rune.Definition.BuffValueFormatted;
			ResourceCacheUtil.LoadTextureIntoIGUIImage(rune.Definition.BuffTypeIcon, _view.Elements.RunesScreen_ActiveRune2BuffType, _textureHandles);
			_view.Elements.RunesScreen_ActiveRune2Duration.label.text = RuneDefinitionDO.GetTimeSpanString(rune.Definition.Duration);

			_slot2RuneDO = rune.Domain;
		}

		if (rune != null && rune.Elements != null)
		{
			rune.Elements.RuneRosterSmartContainer.setPositionAndSize(CONTAINER_RECT);
		}
	}

	/// <summary>
	/// Fills _runeDragObjects from the Domain runes in RuneSortHelper order, skipping runes already
	/// gone from inventory.
	/// </summary>
	private void PrepRuneDragObjects()
	{
		List<RuneDO> sortedRunes = new List<RuneDO>(Domain.Runes.Runes);
		sortedRunes.Sort(RuneUtil.RuneSortHelper);
		foreach (RuneDO rune in sortedRunes)
		{
			// don't bother showing runes that have expired from inventory - these are no longer valid
			if (rune.HasExpiredFromInventory)
			{
				continue;
			}
			RuneDragObject rdo = new RuneDragObject();
			rdo.Domain = rune;
			rdo.Definition = rune.RuneDef;
			// Add throws on a duplicate Id; ClearLists empties the dictionary before each rebuild.
			_runeDragObjects.Add(rune.Id, rdo);
		}
	}

	#endregion

	#region Static Back Button Handler
	
	/// <summary>
	/// Returns true while the activation animation runs; _runeAnimationIsOn is set in OnApply and
	/// cleared when the flow ends or the apply fails.
	/// </summary>
	public override bool OnBackPressed()
	{
		// prevent going back while animation is ongoing
		if(_runeAnimationIsOn)
		{
			return true;
		}
		
		return false;
	}
	
	#endregion
}
