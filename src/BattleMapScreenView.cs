/*
 * Runs the PvE battle map screen. Loading resources asks the PvE status service for data; on
 * success it picks the starting map and node, builds that map through the map factory and loads
 * the map tray buttons. The callback handed to UIC_LoadUIResources goes through a Waiter that has
 * OnPvEMapLoaded and LoadMapTrayButtons registered, and each of those reports Called once it has
 * run. Each frame UIC_Update filters raw touch or mouse input against popups, overlays and UI
 * rects, then passes it to NodeInputHelper. The helper calls back through the
 * INodeInputHelperContext members to change maps, move the edge indicators and handle node taps.
 * State shared across these paths includes CurrentMapStep and each map's SelectedStep in the
 * domain, the _swipeInputLocked flag, and the current map controller and camera.
 */
using System;
using System.Collections.Generic;
using Protos;
using UnityEngine;
using iGUI;
using System.Collections;

/// Provides the childmost view of the pve battle map state.
public class BattleMapScreenView : ScreenView, INodeInputHelperContext
{
	/// <summary>
	/// Transition info keys read by OnPvEStatusSuccess. Whenever the map id key holds a value, the
	/// node step key is passed to int.Parse, so it must hold an integer string.
	/// </summary>
	public static readonly string START_AT_MAP_ID_INFO_KEY = "previousMapId";
	public static readonly string START_AT_NODE_STEP_INFO_KEY = "previousNodeStep";

	/// <summary>
	/// Joined with a map Id to name that map's tray button texture, both when loading it and when
	/// looking it up in _mapTrayResources.
	/// </summary>
	private static readonly string MAP_BUTTON_TEXTURE_PREFIX = "tex.Btn_Map";
	/// <summary>
	/// These suffixes are appended to a map Id to build localization keys for the About overlay and
	/// the tray's call-to-action texts.
	/// </summary>
	private static readonly string HEADER_LOC_STRING_SUFFIX = "_header";
	private static readonly string CTA_LOC_STRING_SUFFIX = "_CTA";
	private static readonly string DETAILS_CTA_LOC_STRING_SUFFIX = "_details_CTA";
	private static readonly string DESC_LOC_STRING_SUFFIX = "_desc";
	private static readonly string QUOTE_LOC_STRING_SUFFIX = "_quote";
	/// <summary>
	/// Requested once per map in LoadMapTrayButtons, so the collection holds one entry per map
	/// under this name, indexed by Step - 1.
	/// </summary>
	private static readonly string MAP_BUTTON_SMART = "ui.MapButtonSmart";

	/// How long to pause showing the node-complete challenge popup for the boss.
	/// This is in addition to the time spent panning and highlighting the node; do not
	/// count that!
	private static readonly float CHALLENGEPOPUP_ADDITIONAL_SHOW_DELAY = 1f;

	/// <summary>
	/// How many tray items one press of a tray scroll button moves, and how many seconds the scroll
	/// takes.
	/// </summary>
	private static readonly int MAP_TRAY_BUTTON_SCROLL_DELTA = 5;
	private static readonly float MAP_TRAY_BUTTON_SCROLL_TIME = 1f;

	[Inject]
	private AudioPoolSystem _audioSystem;

	[Inject]
	private MapNodesFactory _mapFactory;

	[Inject]
	private IGameContext _gameContext;

	[Inject]
	private NodeInputHelper _inputHelper;

	[Inject]
	private BattleMapScreenContext _context;

	/// Tells us to show the "guide dialog".
	private bool _showPveAboutOnReveal = false;

	/// <summary>
	/// Released and cleared in UIC_Destroy if it is set.
	/// </summary>
	private ResourceHandle _pveNodeDetailsPrefabHandle = null;

	/// We need to stop the player from triggering anything while we're deactivating.
	private bool _isAlreadyTransitioning = false;

	/// Whether or not we have to click on the node-panning screen first.
	private bool _swipeInputLocked = true;
	/// <summary>
	/// Set by OnInfo so that the next unlock check in UIC_Update succeeds even while input is
	/// happening or the camera is away from its final position.
	/// </summary>
	private bool _wasShowingInfoScreen = false;

	/// <summary>
	/// Filled asynchronously in UIC_Show. It can still be null when node animations receive it.
	/// </summary>
	private ResourceHandle _nodeUnlockVFX = null;

	/// <summary>
	/// Gates the UIC_LoadUIResources callback on the map load and the tray button load.
	/// </summary>
	private Waiter _loadUIResourcesWaiter = new Waiter();

	/// <summary>
	/// Filled by MapTrayButtonResourceLoadComplete. SetMapsTrayVisible reads both fields when the
	/// tray opens, so they must be loaded before that happens.
	/// </summary>
	private ResourceCollection _mapTrayResources = null;
	/// <summary>
	/// Keyed by map Id. Dictionary.Add throws on a duplicate Id, which is why the dictionary is
	/// cleared before it is refilled.
	/// </summary>
	private readonly Dictionary<string, MapButtonSmartElements> _mapTrayButtons = new Dictionary<string, MapButtonSmartElements>();

	/// <summary>
	/// Both are null after UnloadCurrentMap until the factory's callback reaches MapCreatedHandler.
	/// </summary>
	private MapNodes _currentMapController = null;
	private Camera _currentMapCamera = null;



	public BattleMapScreenView ()
	{
	}

	private BattleMapScreenElements Elements
	{
		// Casts the base class's _elements to this screen's element set. The cast fails if the
		// loaded prefab carries a different element type.
		get { return (BattleMapScreenElements) _elements; }
	}

	public override bool UIC_Initialize ( UIC_Callback callback)
	{
		// Registers this view as the helper's context first, so the helper can call the interface
		// members below during input handling.
		_inputHelper.SetContext(this);

		SetPrefab("BattleMapScreenV");

		_isAlreadyTransitioning = false;
		// Swipes start locked; UIC_Update unlocks them once the camera settles.
		_swipeInputLocked = true;
		return base.UIC_Initialize(callback);
	}

	public override bool UIC_Destroy(UIC_Callback callback)
	{
		// Undoes the orthographic sort mode set in UIC_LoadUIResources, then releases the map, the
		// tray resources, the details prefab handle and the unlock VFX.
		Camera.main.transparencySortMode = TransparencySortMode.Default;

		UnloadCurrentMap();

		if (_mapTrayResources != null)
		{
			_mapTrayResources.ReleaseAll();
			_mapTrayResources = null;
		}

		_mapTrayButtons.Clear();

		if (_pveNodeDetailsPrefabHandle != null)
		{
			_pveNodeDetailsPrefabHandle.Release();
			_pveNodeDetailsPrefabHandle = null;
		}

		if (_nodeUnlockVFX != null) {
			_nodeUnlockVFX.Release();
		}

		return base.UIC_Destroy(callback);
	}

	/// UIC_LoadUIResources will load the Smart Object prefab once for the entire screen.
	/// This screen has no reason to set it to null when Destroy happens...
	public override bool UIC_LoadUIResources(UIC_Callback callback = null)
	{
		if(!base.UIC_LoadUIResources())
		{
			// If the base load fails, no status request is made and the callback is never invoked
			// here.
			return false;
		}

		// The map is drawn with orthographic transparency sorting while this screen is up.
		// UIC_Hide and UIC_Destroy switch it back to Default.
		Camera.main.transparencySortMode = TransparencySortMode.Orthographic;

		// On success the map is built. On failure a service message is shown whose action
		// soft-reboots. On completion input is unblocked, whatever the result.
		Services.GetPVEStatus(new ServiceActions(null, null, null, true, true, true)
		{
			Succeeded     = OnPvEStatusSuccess,
			Failed        = error => _messageManager.ShowServiceFailedMessage(_lifecycleController.SoftReboot),
			Completed     = UnblockInput
		}, new PVEStatusRequest());

		// The callback reports success only after OnPvEMapLoaded and LoadMapTrayButtons have each
		// marked themselves Called on this Waiter.
		_loadUIResourcesWaiter.Wait(OnPvEMapLoaded).Wait(LoadMapTrayButtons).OnFinished(() => callback(this, true));

		return true;
	}

	/// <summary>
	/// Chooses which map and node the screen opens on, writes that choice into the domain, then
	/// starts building the map and loading the tray buttons.
	/// </summary>
	private void OnPvEStatusSuccess()
	{
		string previousMapId = GetTransitionInfoItemString(START_AT_MAP_ID_INFO_KEY);

		// A map id in the transition info means the player is returning from another state, such
		// as a battle, to a given map and node.
		if (!string.IsNullOrEmpty(previousMapId))
		{
			// returning to map from some other state:
			MapStatusDO startStatus = _domain.PVEStatus.GetMapById(previousMapId);

			// If the node step is invalid, reset to last step of the map
			int previousNodeStep = Mathf.Max(1, int.Parse(GetTransitionInfoItemString(START_AT_NODE_STEP_INFO_KEY)));
			// Clamps the stored step to 1..NodeCount. For example, a stored 0 becomes 1, and a
			// stored 9 on a 6-node map becomes 6.
			previousNodeStep = Mathf.Min(previousNodeStep, startStatus.NodeCount);

			// Check to see if coming back from grind
			bool isStartingAtGrindNode = (startStatus.GetNodeAtIndex(previousNodeStep - 1).IsGrindNode && previousNodeStep >= startStatus.CurrentNodeStep);

			// When returning to a grind node at or beyond the map's current step, the selection
			// falls back to the current step, with a floor of 1.
			if (isStartingAtGrindNode)
			{
				// Set the destination to the current step, if it is anything beyond the first step (first step already showning)
				startStatus.SelectedStep = Mathf.Max(1, startStatus.CurrentNodeStep);
			}
			else
			{
				startStatus.SelectedStep = previousNodeStep;
			}
			// CurrentMap resolves through CurrentMapStep, so this makes the returned-to map
			// current.
			_domain.PVEStatus.CurrentMapStep = startStatus.Step;
		}
		else if (_domain.PVEStatus.CurrentMapStep > 1 &&
			_domain.PVEStatus.CurrentMap.CurrentNodeStep == 1 &&
			_domain.PVEStatus.CurrentMap.CurrentNode.Wins == 0 &&
			_domain.PVEStatus.CurrentMap.CurrentNode.Losses == 0
			)
		{
			// Jump back to grind node animation for the previous map
			MapStatusDO pvePrevMapStatus = _domain.PVEStatus.MapStatuses[_domain.PVEStatus.CurrentMapStep - 2];

			// Steps are 1-based, so the previous map sits at index CurrentMapStep - 2; on map 3
			// that is MapStatuses[1]. The view jumps back there only when that map is completed
			// and its untouched grind node is its current step.
			if (pvePrevMapStatus.Completed &&
				pvePrevMapStatus.GrindNode != null &&
				pvePrevMapStatus.GrindNode.Wins == 0 &&
				pvePrevMapStatus.GrindNode.Losses == 0 &&
				pvePrevMapStatus.CurrentNodeStep == pvePrevMapStatus.GrindNode.Step)
			{
				// Jump to the grind node:
				pvePrevMapStatus.SelectedStep = pvePrevMapStatus.CurrentNodeStep;
				// CurrentMap now refers to the previous map, and the rest of this method works on
				// that map.
				_domain.PVEStatus.CurrentMapStep = pvePrevMapStatus.Step;
			}
		}

		// Clean up invalid node selection state, defaulting to current node.
		IQuestMapNodeDO selectedNode = _domain.PVEStatus.CurrentMap.SelectedNode;
		// If the selected step points at no node, the current step is selected instead, with a
		// floor of 1.
		if (selectedNode == null)
		{
			_domain.PVEStatus.CurrentMap.SelectedStep = Mathf.Max(_domain.PVEStatus.CurrentMap.CurrentNodeStep, 1);
			selectedNode = _domain.PVEStatus.CurrentMap.SelectedNode;
		}

		// Map creation is asynchronous. MapCreatedHandler wires up the nodes and then calls
		// OnPvEMapLoaded.
		_mapFactory.CreateMap(_domain.PVEStatus.CurrentMap.MapDefinition, MapCreatedHandler);
		// Tray buttons are requested alongside the map. Their completion handler marks
		// LoadMapTrayButtons on the Waiter.
		LoadMapTrayButtons();
	}

	private void MapCreatedHandler(MapNodes mapNodes)
	{
		// Pairs scene node i with domain node i, so the prefab's node order must match the map's
		// step order.
		for (int i = 0; i < mapNodes.Nodes.Count; i++) {
			var node = mapNodes.Nodes[i].GetComponent<NodeInputHandler>();
			node.NodePressed = HandleNodePressed;
			node.Domain = _domain.PVEStatus.CurrentMap.GetNodeAtIndex(i);
		}
		// The map controller and its camera must both be stored before OnPvEMapLoaded, which uses
		// them to position Camera.main.
		_currentMapController = mapNodes;
		_currentMapCamera = _currentMapController.MapCamera;
		OnPvEMapLoaded();
	}

	public override void UIC_OnReadyToShow()
	{
		base.UIC_OnReadyToShow();


		// Button hookups go here
		Elements.BMGoButton.clickUpCallback  = AsyncBlockInput(OnPVEBattleClicked, BusyOverlay.BusyOverlayMode.disabled);
		// Button callbacks are wrapped so input is blocked while a handler runs; the Go button
		// uses the async variant with no busy overlay.
		Elements.ToggleMapsButton.clickUpCallback = BlockInput(OnMapsTrayButtonClicked);
		Elements.InfoButton.clickUpCallback = BlockInput(OnInfo);
		Elements.MapNodeDetails.PVEMapInfoButton.clickUpCallback = BlockInput(OnInfo);

		Elements.MapButtonLabel.label.text = _localizationManager.Localize("PVE_MAP_LABEL");
		Elements.BMGoButton.label.text = _localizationManager.Localize("PVE_MAP_ENTER");
		// The map slider is wired only in the editor or web player. On other platforms it is
		// disabled and swipes alone pan the map.
		if (Application.isEditor || Application.isWebPlayer)
		{
			Elements.MapSelect_HorizontalSlider.valueChangeCallback = UpdateHorizontalSlider;
			Elements.MapSelect_HorizontalSlider.dragEndCallback = OnHorizontalSliderDragEnd;
		}
		else
		{
			Elements.MapSelect_HorizontalSlider.enabled = false;
		}
		// Both tray scroll buttons start disabled; UpdateHorizontalScrollButtons sets them every
		// frame.
		Elements.MapSelect_LeftScrollButton.enabled = false;
		Elements.MapSelect_RightScrollButton.enabled = false;
		Elements.MapSelect_LeftScrollButton.clickUpCallback = OnLeftScrollButtonUp;
		Elements.MapSelect_RightScrollButton.clickUpCallback = OnRightScrollButtonUp;
		Elements.ToggleMapsButton.label.tooltip = _localizationManager.Localize("HOVER_MAP_TOGGLE_1");
		
	}

	public override bool UIC_Show ( UIC_Callback callback)
	{
		// Pads the root so the screen starts below the global top bar.
		Root.padding.top = (int)GlobalUi.Instance.Top.AbsoluteHeight;

		Elements.PreviousMapIndicatorContainer.setOpacity(0f);
		Elements.NextMapIndicatorContainer.setOpacity(0f);

		// The unlock VFX arrives asynchronously and is stored for the node animations.
		_resourceCache.GetResource("vfx.fx_pve_nodetransition", delegate(ResourceHandle rh, List<object> payload) {
			_nodeUnlockVFX = rh;
		});

		// Look at the initial position/rotation of the map camera and use that for our
		// camera; we'll animate to other positions and rotations when the attempter wants
		// to change maps.
		Camera.main.transform.position = _currentMapCamera.transform.position;
		// Requires the map, and so _currentMapCamera, to exist before Show. This holds because the
		// load waits on OnPvEMapLoaded.
		Camera.main.transform.rotation = _currentMapCamera.transform.rotation;

		// make sure we're playing "normal" music
		_audioSystem.StartUIMusic(true);

		//Destroy Loading Screen..
		UIC.DestroyView<LoadingScreenView>();
		_audioSystem.PlayPVEMapSound();

		Elements.BMGSFtueScrim.enabled = false;

		// Snaps the camera straight to the selected node, without a tween.
		FocusOnAndSelectNode(_domain.PVEStatus.CurrentMap, _currentMapController, true);
		SetMapsTrayVisible(false);

		// Decide whether it's OK to show the "About" screen after this show and reveal.
		bool isThisAnAutomaticNodeScroll = _domain.PVEStatus.CurrentMap.CurrentNodeStep == 1 && _domain.PVEStatus.CurrentMap.CurrentNode.Wins == 0;
		// An automatic scroll applies on the map's first node before any win. The pending guide
		// dialog is consumed only when the FTUE is on and not suspended.
		if (isThisAnAutomaticNodeScroll)
		{
			if (!_ftueManager.Suspended && _ftueManager.FtueState != FTUEManager.FTUEState.Off && _context.GetHasPendingGuideDialog()) {
				_showPveAboutOnReveal = true;
                _context.SetHasPendingGuideDialog(false);
			}
			_autoScrollOnReveal = isThisAnAutomaticNodeScroll;
		}
		else if (_context.GetHasPendingProgressAnimation())
		{
			// kick off the node completion animations..
			_coroutineCreator.StartCoroutine(StartNodeProgressionAnimationHelper(_domain.PVEStatus.CurrentMap, _currentMapController));
			// The flag is cleared so that the progression animation plays once per pending
			// request.
			_context.SetHasPendingProgressAnimation(false);
		}
		else if (_currentMapController != null)
		{
			// In any other case, leftover node progression animations are stopped.
			StopNodeProgressionAnimation(_currentMapController);
		}

		// Do NOT call UpdateMessageOverlay here, becuase the elements aren't done showing
		// and reporting their final styles.

		// Make sure we can turn off tooltips during the FTUE script.
		Root.IsTooltipShouldBeShown = IsTooltipShouldBeShown;

		return base.UIC_Show(callback);
	}

	public override void UIC_OnFadeInComplete()
	{
		// Do NOT call UpdateMessageOverlay here, becuase the elements aren't done showing
		// and reporting their final styles.

		if (_showPveAboutOnReveal)
		{
			// Show the "guide dialog" which explains this map.
			UpdateMessageOverlay();
			// The About content is set even while the FTUE is suspended, but it is only shown when
			// the FTUE is not suspended.
			if (!_ftueManager.Suspended)
			{
				_ftueManager.ShowPveAbout();
			}
			_showPveAboutOnReveal = false;
			// Locks swipes so UIC_Update waits until the About tabs leave the screen.
			_swipeInputLocked = true;
		}
		else if (_autoScrollOnReveal && !_ftueManager.IsFtueOverridingInput())
		{
			// pan down to the boss after showing the ui..
			MapAutoScrollAnimation(_domain.PVEStatus.CurrentMap, _currentMapController);
			// If the FTUE overrides input, the auto-scroll flag stays set and this branch runs on
			// a later fade-in.
			_autoScrollOnReveal = false;
		}

		base.UIC_OnFadeInComplete();
	}

	public override bool UIC_Hide ( UIC_Callback callback)
	{
		Camera.main.transparencySortMode = TransparencySortMode.Default;

		// Stops camera tweens and node animations so none of them run while the screen is hidden.
		iTweeniGUI.Stop(Camera.main.gameObject);
		if(_currentMapController != null)
		{
			StopNodeProgressionAnimation(_currentMapController);
		}
		return base.UIC_Hide(callback);
	}

	public override void UIC_Update ()
	{
		bool inputIsHappening = (Input.touchCount > 0) || Input.GetMouseButton(0) || Input.GetMouseButton(1);

		// GetCurrentInputPos is called only when input is happening, as its contract requires.
		Vector3 inputPos = inputIsHappening ? GetCurrentInputPos() : Vector3.zero;
		// Unity reports input with y counted from the bottom, so y is flipped before it is tested
		// against the iGUI rects below.
		Vector3 inputScreenPos = new Vector3(inputPos.x, iGUIRoot.screenHeight-inputPos.y, inputPos.z);

		// Input is ignored while the FTUE, a busy overlay, a message or a popup owns the screen,
		// or the screen is inactive. It is also ignored when the touch falls on the top bar, the
		// Go button or the tray toggle, or on or below the tray list while the tray is open.
		if (_ftueManager.IsFtueOverridingInput() ||
			BusyOverlay.IsAnyWaitMessageShowing() ||
			!Active ||
			_messageManager.IsMessageShowing() ||
			UIC.ArePopupsVisible() ||
			(GlobalUi.Instance.Top.ViewHasElements && iGUIRoot.screenHeight-inputPos.y < GlobalUi.Instance.Top.AbsoluteHeight) ||
			(Elements.BMGoButton.enabled && Elements.BMGoButton.rect.Contains(inputScreenPos)) ||
			Elements.ToggleMapsButton.rect.Contains(inputScreenPos) ||
			(Elements.MapsContainer.enabled && inputScreenPos.y >= Elements.MapSelectListBox.rect.yMin))
		{
			inputIsHappening = false;
		}

		// While swipes are locked, they unlock only with no About tab and no popup, and then
		// either with no input and the camera near the helper's final position, or right after the
		// info screen. Each unlock raises the FTUE pan-finished event.
		if (_swipeInputLocked)
		{
			if (!_ftueManager.Suspended && _ftueManager.IsAboutTabOnScreen())
			{
				// No input while "About" tabs are on the screen.
			}
			else if (UIC.ArePopupsVisible())
			{
				// We're seeing a popup of some kind.  No input will be let through by us.
			}
			else if ((!inputIsHappening && _inputHelper.IsNearFinalCameraPosition(Camera.main)) || _wasShowingInfoScreen)
			{
				_swipeInputLocked = false;
				_wasShowingInfoScreen = false;

				_ftueManager.HandleStateEventForFtue(FtueScriptEvents.BattleMapNodePanFinished);
			}
		}
		else if (Elements.MapSelect_HorizontalSlider.isDragging)
		{
			// Dragging the slider drives map scrolling instead of raw touch input.
			_inputHelper.OnScrollUpdate();
		}
		else
		{
			// Null tells the helper that no input is happening this frame.
			Vector3? input = inputIsHappening ? (Vector3?)GetCurrentInputPos() : null;
			_inputHelper.Update(input);
		}

		bool inputShouldBeDisabled = _ftueManager.IsAboutTabOnScreen() || UIC.ArePopupsVisible();
		// InputEnabled is written only when it disagrees with the wanted value.
		if (InputEnabled == inputShouldBeDisabled)
		{
			InputEnabled = !inputShouldBeDisabled;
		}

		UpdateHorizontalScrollButtons();
		UpdateBottomBarLayout();
		if (Elements.BMGSFtueScrim.enabled)
		{
			// The scrim is re-pinned to the origin every frame while it is shown.
			Elements.BMGSFtueScrim.updatePosition(new Vector2(0f, 0f));
			Elements.BMGSFtueScrim.refreshRect();
		}

		base.UIC_Update();
	}

	/// <summary>
	/// Caches the list width. The layout is recomputed only when the width changes by more than 5
	/// pixels.
	/// </summary>
	private float _lastMapBarWidth = 0;
	/// <summary>
	/// Spreads the list's spare width as side margins so a whole number of tray items fills the
	/// box. For example, a 1000-wide scroll area with 10 maps gives 100 per item; a 350-wide box
	/// then fits 3.5 items, so 3 are shown, the spare 50 is split over 6 sides and each margin
	/// rounds to 8.
	/// </summary>
	private void UpdateBottomBarLayout()
	{
		if (Math.Abs(_lastMapBarWidth - Elements.MapSelectListBox.rect.width) > 5)
		{
			// Margins are zeroed and the rect refreshed first, so the scroll area is measured
			// without the old margins.
			Elements.MapSelectListBox.itemsMargin= new RectOffset(0, 0, 0, 0);
			Elements.MapSelectListBox.refreshRect();
			_lastMapBarWidth = Elements.MapSelectListBox.rect.width;

			int totalMaps = _domain.PVEStatus.MapStatuses.Count;
			if (totalMaps > 0)
			{
				float itemWithMarginsWidth = Elements.MapSelectListBox.GetScrollArea().width / totalMaps;
				float totalItems = _lastMapBarWidth / itemWithMarginsWidth;
				int visibleItems = Mathf.FloorToInt(totalItems);
				if (visibleItems > totalMaps)
					visibleItems = totalMaps;
				float fiddle = (totalItems - visibleItems) * itemWithMarginsWidth;
				int fiddleHalf = Mathf.RoundToInt(fiddle / (2 * visibleItems));

				Elements.MapSelectListBox.itemsMargin = new RectOffset(fiddleHalf, fiddleHalf, 0, 0);
				Elements.MapSelectListBox.refreshRect();
			}
		}
	}

	/// Gets the screen location of the "main" touch, or, if there are no touches, of
	/// the mouse.
	/// 
	/// *Only* use this when you know that input is happening; this cannot possibly
	/// return an "uninput"-place like (-1, -1) like you might want!
	private Vector3 GetCurrentInputPos()
	{
		// The first touch takes priority over the mouse. With neither present, this logs a warning
		// and returns the zero vector.
		if(Input.touchCount > 0)
		{
			return Input.touches[0].position;
		}
		else if(Input.GetMouseButton(0) || Input.GetMouseButton(1))
		{
			return Input.mousePosition;
		}
		else
		{
			this.LogWarning("No input; you're probably using this method incorrectly.");
			return Vector3.zero;
		}
	}

  // -------------------------------------------------------------------------------
  public override bool OnBackPressed()
  {
    // Returns false for every back press; the screen takes no action of its own here.
    return false;
  }

	// -------------------------------------------------------------------------------
	public void ShowBossNodeFlip()
	{
		// Public entry to the same first-to-boss pan and boss lock animation that auto-scroll
		// plays.
		MapAutoScrollAnimation(_domain.PVEStatus.CurrentMap, _currentMapController);
	}

    // -------------------------------------------------------------------------------
	private void UpdateMessageOverlay()
    {
        // Does nothing until a map is loaded.
        if (_currentMapController == null)
        {
            return;
        }

        GameObject node = _currentMapController.gameObject;
        MapNodes map = node.GetComponent<MapNodes>();

        string header = _localizationManager.Localize(_domain.PVEStatus.CurrentMap.Id + HEADER_LOC_STRING_SUFFIX);
        string desc = _localizationManager.Localize(_domain.PVEStatus.CurrentMap.Id + DESC_LOC_STRING_SUFFIX);
        string quote = _localizationManager.Localize(_domain.PVEStatus.CurrentMap.Id + QUOTE_LOC_STRING_SUFFIX);
        string linkLabel = _localizationManager.Localize(_domain.PVEStatus.CurrentMap.Id + DETAILS_CTA_LOC_STRING_SUFFIX);

        IQuestMapNodeDO boss = _domain.PVEStatus.CurrentMap.BossNode;
        // The overlay marks progress once the boss has at least one win.
        bool progress = boss.Wins > 0;
        MapNodeRewardsDO r = boss.Rewards as MapNodeRewardsDO;
        // The gem reward falls back to 0 when the boss rewards are not MapNodeRewardsDO.
        int hardLevelUnlockReward = r != null ? r.FirstTimeGemReward : 0;

        if (!_ftueManager.Suspended)
        {
            _ftueManager.SetPVEAboutContent(header, quote, desc, linkLabel, map.MapDetailsQuoteTexture, map.MapDetailsThumbnailTexture, hardLevelUnlockReward, progress);
        }
    }

    private void OnPVEBattleClicked(iGUIElement caller = null)
	{
		_audioSystem.PlayUIButtonClick();
		OnNodeSelected();
	}

	/// <summary>
	/// Callback for when an energy popup closes: it unblocks input and clears the transition flag,
	/// so the player can try again.
	/// </summary>
	private void UnblockInputAfterNodeSelectedMessage(IView view, bool result)
	{
		UnblockInput();
		_isAlreadyTransitioning = false;
	}

    /// <summary>
    /// Enters battle for the selected node when it is at or before the map's current step. The
    /// transition flag stays set on the matchmaking path.
    /// </summary>
    private void OnNodeSelected()
    {
        if(_domain.PVEStatus.CurrentMap.SelectedStep <= _domain.PVEStatus.CurrentMap.CurrentNodeStep)
        {
            // Eligible to enter battle at even this boss node!
			int energyCost = _domain.PVEStatus.CurrentMap.SelectedNode.EnergyCost;
			_isAlreadyTransitioning = true;
			// The maximum is checked first. A cost of 12 with a maximum of 10 shows the
			// exceeds-max popup; a cost of 8 with energy 5 and maximum 10 shows the buy popup;
			// otherwise matchmaking starts.
			if (_domain.Player.EnergyMax < energyCost) {
				UIC.ShowView<EnergyExceedsMaxPopupView>(null, true, UnblockInputAfterNodeSelectedMessage);
			} else if (_domain.Player.Energy < energyCost)
				UIC.ShowView<BuyEnergyPopupView>(null, true, UnblockInputAfterNodeSelectedMessage);
			else
				StateController.Instance.EnterState<BattleMatchmakingScreenState>(new Hashtable() {{"battleMode", BattleMode.PVE}}, BusyOverlay.BusyOverlayMode.rotatingTips);
        }
        else
        {
            this.LogWarning("Not eligible to fight a locked node.");
        }
    }

	private void UpdateHorizontalSlider(iGUIElement caller = null)
	{
		// Passes the slider value straight to the helper as the map scroll position.
		_inputHelper.ScrollMap(Elements.MapSelect_HorizontalSlider.value);
	}

	/// <summary>
	/// Ending a drag at either end switches maps. At 0 it goes to the previous map, panning RIGHT;
	/// at 1 it goes to the next map, panning LEFT. Nothing happens past the first or last map.
	/// </summary>
	private void OnHorizontalSliderDragEnd(iGUIElement caller = null)
	{
		if (Elements.MapSelect_HorizontalSlider.value == 0)
		{
			if (_domain.PVEStatus.CurrentMapStep > 1)
			{
				ChangeMap(_domain.PVEStatus.CurrentMapStep - 1, PanningDirection.RIGHT);
			}
		}
		else if (Elements.MapSelect_HorizontalSlider.value == 1)
		{
			if (_domain.PVEStatus.CurrentMapStep != _domain.PVEStatus.MapStatuses.Count)
			{
				ChangeMap(_domain.PVEStatus.CurrentMapStep + 1, PanningDirection.LEFT);
			}
		}
	}

	private void UpdateHorizontalScrollButtons()
	{
		// When the content fits inside the visible rect, both buttons are disabled.
		if (Elements.MapSelectListBox.GetScrollArea().width <= Elements.MapSelectListBox.getScrollRect().width)
		{
			Elements.MapSelect_RightScrollButton.enabled = false;
			Elements.MapSelect_LeftScrollButton.enabled = false;
			return;
		}

		// The right button is enabled once the list is scrolled past 0; the left button is enabled
		// while content remains beyond the right edge.
		Elements.MapSelect_RightScrollButton.enabled = Elements.MapSelectListBox.getScrollPosition().x > 0;
		Elements.MapSelect_LeftScrollButton.enabled = (Elements.MapSelectListBox.getScrollPosition().x + Elements.MapSelectListBox.getScrollRect().width) < Elements.MapSelectListBox.GetScrollArea().width;
	}

	private void OnLeftScrollButtonUp(iGUIElement caller = null)
	{
		// Scrolls forward 5 items from the floored item offset. With 100-wide items at position
		// 230, the offset is 2 and the list scrolls to 700 over one second.
		float itemWithMarginsWidth = Elements.MapSelectListBox.GetScrollArea().width / _domain.PVEStatus.MapStatuses.Count;
		int currentItemOffset = Mathf.FloorToInt(Elements.MapSelectListBox.getScrollPosition().x / itemWithMarginsWidth);
		Elements.MapSelectListBox.scrollToHorizontal((currentItemOffset + MAP_TRAY_BUTTON_SCROLL_DELTA) * itemWithMarginsWidth, MAP_TRAY_BUTTON_SCROLL_TIME);
	}

	private void OnRightScrollButtonUp(iGUIElement caller = null)
	{
		float itemWithMarginsWidth = Elements.MapSelectListBox.GetScrollArea().width / _domain.PVEStatus.MapStatuses.Count;
		// Scrolls back 5 items from the ceiling item offset. With 100-wide items at position 230,
		// the offset is 3 and the target is -200.
		int currentItemOffset = Mathf.CeilToInt(Elements.MapSelectListBox.getScrollPosition().x / itemWithMarginsWidth);
		Elements.MapSelectListBox.scrollToHorizontal((currentItemOffset - MAP_TRAY_BUTTON_SCROLL_DELTA) * itemWithMarginsWidth, MAP_TRAY_BUTTON_SCROLL_TIME);
	}

	private void LoadMapTrayButtons()
    {
		List<string> assets = new List<string>();

		// Adds one texture and one button prefab entry per map, so the prefab name is listed once
		// for each map.
		foreach (MapStatusDO mapStatus in _domain.PVEStatus.MapStatuses)
		{
			assets.Add(MAP_BUTTON_TEXTURE_PREFIX + mapStatus.Id);
			assets.Add(MAP_BUTTON_SMART);
		}

		ResourceCache.Instance.GetResources(assets, MapTrayButtonResourceLoadComplete,
			null, delegate(ResourceError resError, List<object> payload)
			{
				// A load failure is only logged; the buttons are not built.
				this.LogError("Could not load map assets for the map tray buttons! " + resError);
			});
    }

	private void MapTrayButtonResourceLoadComplete(ResourceCollection resources, List<object> extraPayload)
	{
		_mapTrayResources = resources;
		// Cleared before refilling, because Dictionary.Add would throw on Ids already present.
		_mapTrayButtons.Clear();

		foreach (MapStatusDO mapStatus in _domain.PVEStatus.MapStatuses)
		{
			// Takes the Step - 1 copy of the prefab entry, which relies on map steps running 1..N
			// in list order.
			GameObject smartObject = (GameObject)_mapTrayResources[MAP_BUTTON_SMART][mapStatus.Step - 1].Get();
			var elements = SmartObjectUtil.PushListItemWithAllocatedElement<MapButtonSmartElements>(Elements.MapSelectListBox, smartObject);

			var button = elements.MapButton;
			elements.MapImage.image = (Texture2D)_mapTrayResources.GetFirst(MAP_BUTTON_TEXTURE_PREFIX + mapStatus.Id).Get();
			// Only the first map starts marked selected. Opening the tray moves the mark to the
			// current map.
			elements.Selected = (mapStatus.Step == 1);

			button.clickUpCallback = MapSelectButtonHit;
			// The map step travels in userData, and MapSelectButtonHit reads it back.
			button.userData = mapStatus.Step;

			_mapTrayButtons.Add(mapStatus.Id, elements);
		}

		Elements.MapSelectListBox.refreshRect();
		Elements.MapSelectListBox.setHorizontalScrollPosition(0);
		UpdateBottomBarLayout();

		// The Waiter is marked only while it still waits, so a reload after the screen is up does
		// not mark it again.
		if (_loadUIResourcesWaiter.IsWaiting())
		{
			_loadUIResourcesWaiter.Called(LoadMapTrayButtons);
		}
	}

	private void PopulateSelectedNodeDetails(IQuestMapNodeDO selectedNode)
	{
		Elements.SetMapNodeDetails(_domain.PVEStatus.CurrentMap, selectedNode);
		Elements.SetMapNodeRewards(selectedNode.Rewards);

		// Nodes beyond their map's current step are locked, so the Go button is made passive for
		// them.
		if (selectedNode.Step > _domain.PVEStatus.GetMapById(selectedNode.MapId).CurrentNodeStep)
		{
			Elements.BMGoButton.passive = true;
		}
		else
		{
			Elements.BMGoButton.passive = false;
		}
	}

	private void MapSelectButtonHit(iGUIElement element)
	{
		int mapStep = (int)element.userData;

		if (_domain.PVEStatus.CurrentMapStep != mapStep)
		{
			// The new-map sound plays only when a different map is picked.
			_audioSystem.PlayNewMapSound();
		}
		// Re-picking the current map still refocuses on a node, chosen by ChangeMap's rules.
		ChangeMap(mapStep);
		UpdateHorizontalScrollButtons();
	}

	private void ChangeMap(int mapStep, PanningDirection direction = PanningDirection.NONE, int selectedNodeStep = 0)
	{
		// ToggleMapsButton.passive works as a re-entry guard. It is set below and cleared at the
		// end of FocusOnAndSelectNode, so requests made while a map change is in progress are
		// dropped.
		if (Elements.ToggleMapsButton.passive)
		{
			return;
		}

		Elements.ToggleMapsButton.passive = true;
		// mapStep is 1-based, and an out-of-range step throws here.
		MapStatusDO mapStatus = _domain.PVEStatus.MapStatuses[mapStep - 1];

		switch (direction)
		{
		case PanningDirection.LEFT:
			// Arriving by panning left selects the map's first node. A positive selectedNodeStep
			// is selected as given. Every other way in selects the step after the highest
			// unlocked one, which is never less than 1.
			mapStatus.SelectedStep = 1;
			break;
		default:
			mapStatus.SelectedStep = selectedNodeStep > 0 ? selectedNodeStep : Mathf.Max(mapStatus.HighestUnlockedNodeStep + 1, 1);
			break;
		}

		// Both edge indicators are hidden at once. FocusOnAndSelectNode later sets them to fade
		// down.
		Elements.PreviousMapIndicatorContainer.setOpacity(0f);
		Elements.NextMapIndicatorContainer.setOpacity(0f);
		Elements.PreviousMapIndicatorFadeDirection = FadeDirection.NONE;
		Elements.NextMapIndicatorFadeDirection = FadeDirection.NONE;

		// Switching to another map unloads the old one first, then builds the new one
		// asynchronously. The tray's visibility is reapplied after MapCreatedHandler has run.
		if (mapStatus.Step != _domain.PVEStatus.CurrentMapStep)
		{
			UnloadCurrentMap();
			_domain.PVEStatus.CurrentMapStep = mapStep;
			
			_mapFactory.CreateMap(_domain.PVEStatus.CurrentMap.MapDefinition, delegate(MapNodes mapNodes) {
				MapCreatedHandler(mapNodes);
				SetMapsTrayVisible(Elements.MapsContainer.enabled);
			});
		}
		else
		{
			FocusOnAndSelectNode(_domain.PVEStatus.CurrentMap, _currentMapController);
			SetMapsTrayVisible(Elements.MapsContainer.enabled);
		}
		
		// The slider resets to 0 on every map change.
		Elements.MapSelect_HorizontalSlider.value = 0;
	}

	private void UnloadCurrentMap()
	{
		_mapFactory.Release();
		// Clearing these references lets the null checks in UIC_Hide and UpdateMessageOverlay skip
		// work while no map exists.
		_currentMapCamera = null;
		_currentMapController = null;
	}

	/// <summary>
	/// Pans from the first node to the boss over 2 seconds after a 1.5-second delay, while the boss
	/// lock animation plays. The boss index comes from the domain's current map rather than from
	/// mapStatus.
	/// </summary>
	public void MapAutoScrollAnimation(MapStatusDO mapStatus, MapNodes mapNodes)
	{
		if (mapStatus.NodeCount == 0)
		{
			// empty map!
			return;
		}

		if(mapNodes == null)
		{
			return;
		}

		// Swipes stay locked until UIC_Update's unlock conditions hold again.
		_swipeInputLocked = true;

		iTweeniGUI.Stop(Camera.main.gameObject);

		GameObject firstNode = mapNodes.Nodes[0];
		GameObject bossNode = mapNodes.Nodes[_domain.PVEStatus.CurrentMap.BossNodeIndex];

		// Animate the boss node change here
		PVENodeController bossController = bossNode.GetComponentInChildren<PVENodeController>();
		bossController.BossLockAnimation(0.5f);

		PanBetweenNodesAnimation(firstNode, bossNode, 2f, 1.5f);
	}

	private void StopNodeProgressionAnimation(MapNodes mapNodes)
	{
		foreach(GameObject nodeObject in mapNodes.Nodes)
		{
			PVENodeController nodeController = nodeObject.GetComponentInChildren<PVENodeController>();
			if (nodeController != null)
			{
				// Every node that has a controller stops its animation, whether or not it was
				// animating.
				nodeController.StopProgressionAnimation(_nodeUnlockVFX);
			}
		}
	}

	/// <summary>
	/// Waits frame by frame while the screen is disabled or a busy overlay shows. The coroutine
	/// ends quietly if this view no longer exists, and Enabled is checked again before animating.
	/// </summary>
	private IEnumerator StartNodeProgressionAnimationHelper(MapStatusDO mapStatus, MapNodes mapNodes)
	{
		while (!Enabled || BusyOverlay.IsAnyWaitMessageShowing())
		{
			// We are animating and we're about to leave -- should end "gracefully."
			if (UIC.GetView<BattleMapScreenView>() == null)
			{
				yield break;
			}
			else
			{
				yield return null;
			}
		}

		if (Enabled) {
			StartNodeProgressionAnimation(mapStatus, mapNodes);
		}
	}

	private void StartNodeProgressionAnimation(MapStatusDO mapStatus, MapNodes mapNodes)
	{
		if (mapStatus == null)
		{
			this.LogError("Provided mapStatus appears to be null");
			return;
		}

		if (mapNodes == null)
		{
			this.LogError("Provided mapNodes appears to be null");
			return;
		}

		if (mapNodes.Nodes == null)
		{
			this.LogError("Provided mapNodes.Nodes appears to be null");
			return;
		}

		if (Camera.main == null)
		{
			this.LogError("There doesn't appear to be a main camera!");
			return;
		}

		// The selected node is the newly current one and the node before it has just been
		// completed. For example, SelectedStep 4 gives current index 3 and completed index 2.
		int currentNodeIndex = mapStatus.SelectedStep - 1;
		int completedNodeIndex = currentNodeIndex - 1;

		// Make sure the indices are valid
		if (completedNodeIndex < 0 || completedNodeIndex >= mapNodes.Nodes.Count)
		{
			this.LogError("Error - invalid completedNodeIndex " + completedNodeIndex + " for completion animation");
			return;
		}

		if (currentNodeIndex < 0 || currentNodeIndex >= mapNodes.Nodes.Count)
		{
			this.LogError("Error - invalid currentNodeIndex " + currentNodeIndex + " for completion animation");
			return;
		}

		PVENodeController currentNodeController = mapNodes.Nodes[currentNodeIndex].GetComponentInChildren<PVENodeController>();
		PVENodeController completedNodeController = mapNodes.Nodes[completedNodeIndex].GetComponentInChildren<PVENodeController>();

		if (currentNodeController == null || completedNodeController == null)
		{
			this.LogError("Error - invalid node for completion animation");
			return;
		}

		// Node progression!
		completedNodeController.DoProgressionAnimation(0f, _nodeUnlockVFX);

		if (!completedNodeController.IsMastered) {
			currentNodeController.DoProgressionAnimation(2f, _nodeUnlockVFX);
		}

		_swipeInputLocked = true;
		iTweeniGUI.Stop(Camera.main.gameObject);
		// Passing the current node first and the completed node last makes the camera start at the
		// completed node and move to the current one.
		GameObject firstNode = mapNodes.Nodes[currentNodeIndex];
		GameObject lastNode = mapNodes.Nodes[completedNodeIndex];
		PanBetweenNodesAnimation(firstNode, lastNode, 1f, 1f);
	}

	/// <summary>
	/// Places Camera.main at the map camera's x and y with the last node's z, then tweens its z to
	/// the first node's depth.
	/// </summary>
	private void PanBetweenNodesAnimation(GameObject firstNode, GameObject lastNode, float time, float delay = 0f)
	{
		Vector3 nodePosition1 = firstNode.transform.position;
		Vector3 nodePosition2 = lastNode.transform.position;

		Vector3 targetPosition = _currentMapCamera.transform.position;
		targetPosition.z = nodePosition2.z;
		Camera.main.transform.position = targetPosition;
		targetPosition.z = nodePosition1.z;

		// Animate between the nodes of interest
		Hashtable hashtable = new Hashtable();
		hashtable.Add("position", targetPosition);
		hashtable.Add("time", time);
		hashtable.Add("easetype", "easeInOutQuad");
		hashtable.Add("delay", delay);
		iTweeniGUI.MoveTo(Camera.main.gameObject, hashtable);

		// If it's a boss node, we need to show the boss unlock popup
		if (_domain.PVEStatus.CurrentMap.SelectedStep > _domain.PVEStatus.CurrentMap.BossNode.Step &&
			_domain.PVEStatus.CurrentMap.BossNode.Wins == 1 && !_ftueManager.IsFtueScriptInPlay())
		{
			// Schedules the challenge popup when the selection is past the boss, the boss has
			// exactly one win and no FTUE script runs. It waits for the pan plus 1 extra second;
			// for example, 1 + 1 + 1 gives 3 seconds in a progression.
			_coroutineCreator.DelayAction(DelayedShowChallengePopup, time + delay + CHALLENGEPOPUP_ADDITIONAL_SHOW_DELAY);
		}
	}

	private void DelayedShowChallengePopup()
	{
		// The delayed popup is dropped if the screen was disabled in the meantime.
		if (Enabled)
		{
			UIC.ShowView<ChallengeNodeUnlockedPopupView>(TransitionInfo);
		}
	}

	private void FocusOnAndSelectNode(MapStatusDO mapStatus, MapNodes mapNodes, bool goImmediately = false)
	{
		// Needs SelectedStep between 1 and the node count, because it indexes the scene nodes
		// directly.
		GameObject node = mapNodes.Nodes[mapStatus.SelectedStep - 1];
		Vector3 endTarget = _currentMapCamera.transform.position;
		endTarget.z = node.transform.position.z;
		mapNodes.SelectNode(node);
		PopulateSelectedNodeDetails(mapStatus.SelectedNode);

		Elements.PreviousMapIndicatorFadeDirection = FadeDirection.DOWN;
		Elements.NextMapIndicatorFadeDirection = FadeDirection.DOWN;


		// The helper's final position is what UIC_Update compares against when it unlocks swipes.
		_inputHelper.SetFinalCameraPosition(endTarget);
		
		iTweeniGUI.Stop(Camera.main.gameObject);
		if(goImmediately)
		{
			Camera.main.transform.position = endTarget;
		}
		else
		{
			// Without goImmediately, the camera tweens to the node over 4 seconds.
			iTweeniGUI.MoveTo(Camera.main.gameObject, endTarget, 4f);
		}

		// Lifts the re-entry guard set in ChangeMap.
		Elements.ToggleMapsButton.passive = false;
	}

	private void HandleNodePressed(NodeInputHandler node)
	{
		_inputHelper.OnNodeWasTapped(node);
	}

	/// <summary>
	/// nodeIndex is 0-based and steps are 1-based. When the map and the step index + 1 already
	/// match the selection, nothing changes.
	/// </summary>
	public void SetActiveNode(string mapID, int nodeIndex)
	{
		this.Log(String.Format("SetActiveNode {0} {1:D}", mapID, nodeIndex));

		if (!_domain.PVEStatus.CurrentMap.Id.Equals(mapID) || _domain.PVEStatus.CurrentMap.SelectedStep != nodeIndex + 1)
		{
			MapStatusDO mapStatus = _domain.PVEStatus.GetMapById(mapID);

			ChangeMap(mapStatus.Step, PanningDirection.NONE, nodeIndex + 1);
			UpdateHorizontalScrollButtons();
		}
	}

	private void OnPvEMapLoaded()
	{
		int currentNodeIndex;

		// When the selected step names no node, the index falls back to the current step.
		if (_domain.PVEStatus.CurrentMap.SelectedNode == null)
		{
			currentNodeIndex = _domain.PVEStatus.CurrentMap.CurrentNodeStep;
		}
		else
		{
			currentNodeIndex = _domain.PVEStatus.CurrentMap.SelectedStep;
		}

		// Set the states for all nodes
		if (_domain.PVEStatus.CurrentMap != null)
		{
			// Selects the node at index currentNodeIndex - 1, so a step of 0 would fail here.
			_currentMapController.SelectNode(_currentMapController.Nodes[currentNodeIndex-1]);
			for (int i = 0; i < _domain.PVEStatus.CurrentMap.NodeCount; i++)
			{
				// Inactive children are included, so grind nodes hidden earlier are still found
				// and refreshed.
				PVENodeController nodeController = _currentMapController.Nodes[i].GetComponentsInChildren<PVENodeController>(true)[0];

				nodeController.SetState(_domain.PVEStatus.CurrentMap.GetNodeAtIndex(i), false, false);
				_currentMapController.Nodes[i].GetComponent<NodeInputHandler>().Domain = _domain.PVEStatus.CurrentMap.GetNodeAtIndex(i);

				// Grind node objects are shown or hidden to match their unlocked state.
				if (nodeController.IsGrind)
				{
					// For grind nodes, make sure the node is only visible when it's unlocked.
					_currentMapController.Nodes[i].SetActive(nodeController.IsUnlocked);
				}
			}
		}
		else
		{
			this.LogError("No map status DO found for map " + _currentMapController.MapId);
		}

		// Set the initial camera position
		FocusOnAndSelectNode(_domain.PVEStatus.CurrentMap, _currentMapController, true);
		UpdateMessageOverlay();
		// Tells the helper the map changed, after the camera has been placed.
		_inputHelper.OnMapChanged();

		if (_loadUIResourcesWaiter.IsWaiting())
		{
			_loadUIResourcesWaiter.Called(OnPvEMapLoaded);
		}
	}

	private void OnMapsTrayButtonClicked(iGUIElement caller = null)
	{
		_audioSystem.PlayUnitDetailsSound();

		// An in-progress camera tween is stopped only when swipes are unlocked.
		if (!_swipeInputLocked)
		{
			iTweeniGUI.Stop(Camera.main.gameObject);
		}

		UpdateHorizontalScrollButtons();
		SetMapsTrayVisible(!Elements.MapsContainer.enabled);
	}

	/// <summary>
	/// The Go button, node details and rewards are shown exactly when the tray is hidden.
	/// </summary>
	private void SetMapsTrayVisible(bool trayOpened)
	{
		Elements.BMGoButton.setEnabled(!trayOpened);
		Elements.MapNodeDetails.ToggleDisplay(!trayOpened);
		Elements.MapNodeRewards.ToggleDisplay(!trayOpened);
		Elements.MapsContainer.setEnabled(trayOpened);

		string currentMapId = _domain.PVEStatus.CurrentMap.Id;

		if (trayOpened)
		{
			// Opening the tray reads _mapTrayResources and _mapTrayButtons, so the tray buttons
			// must have loaded before it opens.
			Elements.CallToActionIcon.image = (Texture2D)_mapTrayResources.GetFirst(MAP_BUTTON_TEXTURE_PREFIX + currentMapId).Get();
			Elements.CallToActionTitleLabel.label.text = _localizationManager.Localize(currentMapId + HEADER_LOC_STRING_SUFFIX);
			Elements.CallToActionTextLabel.label.text = _localizationManager.Localize(currentMapId + CTA_LOC_STRING_SUFFIX);

			// map tray buttons need to update to reflect what map is currently selected
			// selections here need to be "silent" (that is, no callbacks)
			// because they're for initial state selections, not user input.
			foreach (MapButtonSmartElements mapElement in _mapTrayButtons.Values)
			{
				mapElement.Selected = false;
			}

			// The dictionary indexer throws when the current map has no tray button.
			var activeTrayButton = _mapTrayButtons[currentMapId];
			activeTrayButton.Selected = true;

			Vector2 buttonPosition = activeTrayButton.MapButton.getAbsoluteRect().center;
			// Scrolls the list to the active button only when that button's center falls outside
			// the visible list.
			if (!Elements.MapSelectListBox.getAbsoluteRect().Contains(buttonPosition))
			{
				Elements.MapSelectListBox.scrollTo(new Vector2(activeTrayButton.MapButton.rect.x, activeTrayButton.MapButton.rect.y));
			}
		}

		Elements.CallToActionTextContainer.setEnabled(trayOpened);
        // While the tray is open no node is selected; closing it reselects the node at the
        // selected step.
        _currentMapController.SelectNode(trayOpened ? null : _currentMapController.Nodes[_domain.PVEStatus.CurrentMap.SelectedStep - 1]);
	}

	private void OnInfo(iGUIElement caller = null)
	{
		_audioSystem.PlayUIHelpSound();
		UpdateMessageOverlay();
		_ftueManager.ShowPveAbout();
		// Locks swipes while the About screen shows. _wasShowingInfoScreen then lets UIC_Update
		// unlock them once the About tab and popups are gone.
		_swipeInputLocked = true;
		_wasShowingInfoScreen = true;
	}


	/// <summary>
	/// For the Enter button, the scrim fades in only if it was off, and the bottom buttons are
	/// layered above it. The energy bar variant always restarts the scrim fade and pulses the
	/// energy glow. The mastery bar variant only pulses its glow.
	/// </summary>
	public override void HighlightElementForFtue(FtueHighlightedElements elementType, float toOpacity, float duration)
	{
		if (elementType == FtueHighlightedElements.PveMapScreen_EnterButton)
		{
			if (!Elements.BMGSFtueScrim.enabled)
			{
				Elements.BMGSFtueScrim.enabled = true;

				if (duration > 0f)
				{
					Elements.BMGSFtueScrim.setOpacity(0);
					Elements.BMGSFtueScrim.fadeTo(toOpacity, 0f, duration);
				}
				else
				{
					Elements.BMGSFtueScrim.setOpacity(toOpacity);
				}
			}

			Elements.BottomButtonsContainer.layer = Elements.BMGSFtueScrim.layer + 1;
			Elements.MainContainer.refreshRect();

			// Top bar
			GlobalUi.Instance.Top.FadeForFtue(true, duration, toOpacity);
		}
		else if (elementType == FtueHighlightedElements.PveMapScreen_EnergyBar)
		{
			Elements.BMGSFtueScrim.enabled = true;
			Elements.BMGSFtueScrim.setOpacity(0f);
			Elements.BMGSFtueScrim.fadeTo(toOpacity, 0f, duration);

			iGUIImage energyGlowElement = GlobalUi.Instance.Top.GetEnergyFtueGlow();
			energyGlowElement.enabled = true;
			UIUtils.PulseElement(energyGlowElement, 0.25f, toOpacity, 0.75f);
		}
		else if (elementType == FtueHighlightedElements.PveMapScreen_MasteryBar)
		{
			Elements.MapNodeDetails.ProgressFtueGlow.enabled = true;
			UIUtils.PulseElement(Elements.MapNodeDetails.ProgressFtueGlow, 0.25f, toOpacity, 0.75f);
		}
	}

	public override void ResetElementHighlightForFtue(FtueHighlightedElements elementType)
	{
		// Every reset turns off the scrim and the top bar fade; the switch below undoes the
		// element-specific parts.
		Elements.BMGSFtueScrim.enabled = false;
		GlobalUi.Instance.Top.FadeForFtue(false, 0f, 0f);

		if (elementType == FtueHighlightedElements.PveMapScreen_EnterButton)
		{
			Elements.BottomButtonsContainer.layer = 0;
		}
		else if (elementType == FtueHighlightedElements.PveMapScreen_EnergyBar)
		{
			GlobalUi.Instance.Top.GetEnergyFtueGlow().enabled = false;
		}
		else if (elementType == FtueHighlightedElements.PveMapScreen_MasteryBar)
		{
			Elements.MapNodeDetails.ProgressFtueGlow.enabled = false;
		}
	}

	/// <summary>
	/// Returns null for element types this screen does not provide.
	/// </summary>
	public override MonoBehaviour GetElementForFtue(FtueHighlightedElements elementType)
	{
		if (elementType == FtueHighlightedElements.PveMapScreen_EnterButton)
		{
			return Elements.BMGoButton;
		}
		else if (elementType == FtueHighlightedElements.PveMapScreen_HomeButton)
		{
			return GlobalUi.Instance.Top.Elements.HomeButton;
		}
		else if (elementType == FtueHighlightedElements.PveMapScreen_EnergyBar)
		{
			return GlobalUi.Instance.Top.Elements.EnergyFrame;
		}
		else if (elementType == FtueHighlightedElements.PveMapScreen_MasteryBar)
		{
			return Elements.MapNodeDetails.NodeCompletionProgressLabel;
		}
		else
		{
			return null;
		}
	}

	public override bool TriggerButtonEvent(FtueHighlightedElements elementType)
	{
		if (elementType == FtueHighlightedElements.PveMapScreen_EnterButton)
		{
			OnPVEBattleClicked(Elements.BMGoButton);
		}
		else if (elementType == FtueHighlightedElements.PveMapScreen_HomeButton)
		{
			GlobalUi.Instance.Top.DefaultHomeAction();
		}

		// Reports true for every element type, including those it takes no action for.
		return true;
	}

	/// <summary>
	/// LEFT means moving to the next map and RIGHT to the previous one, the same pairing
	/// OnHorizontalSliderDragEnd uses.
	/// </summary>
	bool INodeInputHelperContext.CanChangeMaps(PanningDirection direction)
	{
		return (direction == PanningDirection.LEFT && _domain.PVEStatus.CurrentMap.Step < _domain.PVEStatus.MapStatuses.Count) ||
			(direction == PanningDirection.RIGHT && _domain.PVEStatus.CurrentMap.Step > 1);
	}

	void INodeInputHelperContext.ChangeCurrentMap(int indexDelta, PanningDirection direction)
	{
		// The delta is added to the current step; for example, step 2 with delta +1 targets map 3.
		int targetMap = _domain.PVEStatus.CurrentMapStep + indexDelta;

		ChangeMap(targetMap, direction);
		UpdateHorizontalScrollButtons();
	}

	void INodeInputHelperContext.OnReachedLeftEdgeOfMap()
	{
		// The previous-map indicator fades up only when a previous map exists. The slider is
		// pinned to its left end.
		Elements.PreviousMapIndicatorFadeDirection = (_domain.PVEStatus.CurrentMapStep > 1) ? FadeDirection.UP : FadeDirection.DOWN;
		Elements.NextMapIndicatorFadeDirection = FadeDirection.DOWN;
		Elements.MapSelect_HorizontalSlider.value = 0;
	}

	void INodeInputHelperContext.OnReachedRightEdgeOfMap()
	{
		Elements.PreviousMapIndicatorFadeDirection = FadeDirection.DOWN;
		// The next-map indicator fades up only when a later map exists. The slider is pinned to
		// its right end.
		Elements.NextMapIndicatorFadeDirection = (_domain.PVEStatus.CurrentMapStep < _domain.PVEStatus.MapStatuses.Count) ? FadeDirection.UP : FadeDirection.DOWN;
		Elements.MapSelect_HorizontalSlider.value = 1;
	}

	void INodeInputHelperContext.OnNotOnEdgeOfMap()
	{
		Elements.PreviousMapIndicatorFadeDirection = FadeDirection.DOWN;
		Elements.NextMapIndicatorFadeDirection = FadeDirection.DOWN;
	}

	void INodeInputHelperContext.OnUpdateHorizontalScroller(float position)
	{
		Elements.MapSelect_HorizontalSlider.value = position;
	}

	/// <summary>
	/// The first tap on a node selects it and focuses on it. A second tap on the same node with the
	/// tray closed tries to enter battle, unless a transition is already under way. Tapping a node
	/// while the tray is open closes the tray.
	/// </summary>
	void INodeInputHelperContext.OnHandleNodeReleased(IQuestMapNodeDO node)
	{
		if (!Active)
		{
			// Stop any inputs from leaking through into the node after we deactivate.
			return;
		}

		_audioSystem.PlayPVENodeSound();

		// The step selected before this tap is kept so a repeat tap on the same node can be
		// detected below.
		int previousNodeIndex = _domain.PVEStatus.CurrentMap.SelectedStep;

		_domain.PVEStatus.CurrentMap.SelectedStep = node.Step;

		FocusOnAndSelectNode(_domain.PVEStatus.CurrentMap, _currentMapController);

		if (!Elements.MapsContainer.enabled && previousNodeIndex == node.Step)
		{
			if (!_isAlreadyTransitioning)
			{
				OnNodeSelected();
			}
		}
		else
		{
			SetMapsTrayVisible(false);
		}
	}

	IQuestMapDO INodeInputHelperContext.CurrentMap { get { return _domain.PVEStatus.CurrentMap; } }

	MapNodes INodeInputHelperContext.CurrentMapNodes { get { return _currentMapController; } }

	public override bool IsTooltipShouldBeShown()
	{
		// Tooltips are suppressed while the FTUE overrides input, through the root hook set in
		// UIC_Show.
		if (FTUEManager.Instance.IsFtueOverridingInput())
		{
			return false;
		}
		else
		{
			return base.IsTooltipShouldBeShown();
		}
	}

	/// <summary>
	/// Set in UIC_Show and consumed in UIC_OnFadeInComplete.
	/// </summary>
	private bool _autoScrollOnReveal = false;
}
