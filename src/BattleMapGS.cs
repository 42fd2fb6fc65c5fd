/*
 * Drives a PvE map screen. It loads a UI view, a map prefab, node prefabs and map tray buttons
 * through the resource cache and places them in the scene. The player can drag the main camera
 * along the map's z axis by swiping, tap nodes, switch maps and start a battle. Two Waiter chains
 * set the startup order: the load chain ends in ReadyToShow, which requests the PvE status, and
 * the show chain ends in FadeIn, which places the camera. OnUpdate turns touch or mouse input into
 * camera drag, drift, edge snapping and map changes each frame. ChangeMap and UnloadCurrentMap
 * replace the current map controller, camera reference and swipe state that all of these share.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using iGUI;

/// <summary>
/// Game state for the map screen; the camera rest position, swipe bounds and current map controller
/// are shared by input handling, focusing and map loading.
/// </summary>
public class BattleMapGS : GameState
{
	#region Public members

	/// <summary>
	/// Transition info keys read by OnPvEStatusLoaded; the node step value is parsed as an int and
	/// raised to at least 1.
	/// </summary>
	public const string START_AT_MAP_ID_INFO_KEY = "previousMapId";
	public const string START_AT_NODE_STEP_INFO_KEY = "previousNodeStep";
	/// <summary>
	/// LEFT means the input moved left or stayed put (start x &gt;= current x) and leads toward the
	/// next map step; RIGHT leads toward the previous one.
	/// </summary>
	private enum PanningDirection
	{
		NONE,
		LEFT,
		RIGHT
	}

	#endregion

	#region Config parameters

	/// <summary>
	/// Prepended to the map's Prefab name to form the resource key of the map prefab.
	/// </summary>
	private const string MAP_PREFAB_PREFIX = "map."; // Folder
	/// <summary>
	/// Prepended to a map Id to form the tray button texture key, used both when building tray
	/// buttons and when the tray shows the current map.
	/// </summary>
	private const string MAP_BUTTON_TEXTURE_PREFIX = "tex.Btn_Map";
	/// <summary>
	/// The suffixes below are appended to a map Id to form localization keys for the header, tray
	/// call to action, details call to action, description and quote.
	/// </summary>
	private const string HEADER_LOC_STRING_SUFFIX = "_header";
	private const string CTA_LOC_STRING_SUFFIX = "_CTA";
	private const string DETAILS_CTA_LOC_STRING_SUFFIX = "_details_CTA";
	private const string DESC_LOC_STRING_SUFFIX = "_desc";
	private const string QUOTE_LOC_STRING_SUFFIX = "_quote";

	/// <summary>
	/// Number of transit prefab copies requested in OnEnter; MapLoadComplete takes copy i for
	/// transit marker i, so a map needs no more markers than this.
	/// </summary>
	private const int NUM_MAP_TRANSIT_OBJECTS_TO_LOAD = 2;
	/// <summary>
	/// Largest screen distance in pixels between press and release for a release on a node to count
	/// as a tap instead of a swipe.
	/// </summary>
	private const float TAP_VERSUS_SWIPE_DISTANCE_THRESHOLD = 20f; // in pixels
	/// <summary>
	/// Drift keeps running while the accumulated smoothDeltaTime stays at or below this many
	/// seconds.
	/// </summary>
	private const float CAMERA_DRIFT_MAX_TIME = 1.5f;
	/// <summary>
	/// World units added beyond the first and last node z to form the swipe bounds; also used as a
	/// tween duration in seconds.
	/// </summary>
	private const float END_OF_SWIPING_BUFFER_ZONE = 1f;
	/// <summary>
	/// World units inside the swipe bounds within which the previous and next map indicators can
	/// show; also used as a time value for the auto-scroll tween and as an animation delay.
	/// </summary>
	private const float EDGE_OF_MAP_VISIBLE_AREA = 2f;

	/// <summary>
	/// The placement of the prefab.
	/// </summary>
	private const string MAP_MARKER_GO_NAME = "PVEMapMarker";
	/// <summary>
	/// Both names are looked up with GameObject.Find in the constructor; the marker gives the map
	/// prefab its position and rotation, and the light follows the camera while the screen is
	/// shown.
	/// </summary>
	private const string MAP_LIGHT_GO_NAME = "PVEMapLight";

	#endregion

	#region Private members

	/// <summary>
	/// Resource keys handed to ResourceCache or to the smart object pool.
	/// </summary>
	public static readonly string PVE_NODE_DETAILS_SMART = "ui.PveNodeDetailsSmart";
	public static readonly string MATCHMAKING_REWARD_SMART = "MatchmakingRewardSmart";
	private static readonly string MAP_BUTTON_SMART = "ui.MapButtonSmart";
	private static readonly string NODE_PRE = "prefab.Node_pre";
	private static readonly string MAP_TRANSIT_PRE = "prefab.map_transit_pre";
	private static readonly string NODE_UNLOCK_VFX = "vfx.fx_pve_nodetransition";

	/// <summary>
	/// Kept so Unload can release the node details prefab.
	/// </summary>
	private ResourceHandle _pveNodeDetailsPrefabHandle;
	private SmartObjectPool _matchmakingRewardsSmartObjectPool;
	/// <summary>
	/// Assigned once the details prefab loads; SetMapsTrayVisible, PopulateSelectedNodeDetails and
	/// GetElementForFtue dereference it.
	/// </summary>
	private PveNodeDetailsSmartElements _nodeDetails = null;

	private readonly View<BattleMapScreenElements> _view = new View<BattleMapScreenElements>();
	private readonly Waiter _loadWaiter = new Waiter();
	private readonly Waiter _showWaiter = new Waiter();
	/// <summary>
	/// Starts true, so ChangeMap ignores requests until the first FocusOnAndSelectNode clears it;
	/// it is set again while each map change is under way.
	/// </summary>
	private bool _isAlreadyChangingMaps = true;

	/// <summary>
	/// Set once a battle transition starts so that another tap on the selected node does not start
	/// a second one; OnEnter resets it.
	/// </summary>
	private bool _isAlreadyTransitioning = false;

	private GameObject _mapPlacementMarkerGO;
	private CameraFollowingLight _mapLight;

	/// <summary>
	/// Node data of the current map; PopulateMapNodes walks it by index alongside the map's node
	/// markers.
	/// </summary>
	private List<MapNodeDO> _mapNodeDOs = null;

	// Swiping vars
	private Vector3 _swipeStartPos = Vector3.zero;
	/// <summary>
	/// Last input position of the drag; on release it is measured against _swipeStartPos to tell a
	/// tap from a swipe.
	/// </summary>
	private Vector3 _swipeLastPos = Vector3.zero;
	/// <summary>
	/// True from the press that starts a drag until the first frame without input.
	/// </summary>
	private bool _wasSwiping = false;
	/// <summary>
	/// Set when a drag or drift clamps the camera at _swipeMinZ or _swipeMaxZ; CheckNodeBounds
	/// reads it to change maps or snap back.
	/// </summary>
	private bool _swipeHitEdge = false;
	/// <summary>
	/// Direction of the previous frame's drag, used to decide whether the velocity is smoothed or
	/// restarted.
	/// </summary>
	private PanningDirection _swipeLastPanningDirection = PanningDirection.NONE;
	/// <summary>
	/// Camera position that a drag is offset from; it is updated on release, while drifting, when
	/// focusing a node and during pans.
	/// </summary>
	private Vector3 _cameraSwipeRestPos = new Vector3();
	/// <summary>
	/// While true, OnUpdate processes no drag until there is no touch and the camera rests at the
	/// rest z, or until the info screen flag is set.
	/// </summary>
	private bool _swipeInputLocked = false;
	private bool _wasShowingInfoScreen = false;
	/// <summary>
	/// Node under the current press, set by HandleNodePressed and cleared on every release.
	/// </summary>
	private MapNodeDO _tappedNode = null;
	/// <summary>
	/// Z step applied to the camera each drift frame; its sign follows the drag direction.
	/// </summary>
	private float _swipeCameraVelocity = 0f;
	private bool _swipeCameraIsDrifting = false;
	private float _swipeCameraDriftTime = 0f;
	/// <summary>
	/// Swipe bounds on the camera z, set by UpdateSwipeBounds from the first and last node markers.
	/// </summary>
	private float _swipeMinZ = 0f;
	private float _swipeMaxZ = 0f;

    /// <summary>
    /// Node unlock effect handed to the progression animations and released in Unload; it stays
    /// null until its asynchronous load returns.
    /// </summary>
    private ResourceHandle _nodeUnlockVFX;

	/// <summary>
	/// Resource sets: the current map and its nodes, the tray buttons and textures, and the
	/// reusable transit objects.
	/// </summary>
	private ResourceCollection _currentMapResources = null;
	private ResourceCollection _mapTrayResources = null;
	private ResourceCollection _mapTransitResources = null;

	/// <summary>
	/// Replaced on each map load; UnloadCurrentMap nulls both until MapLoadComplete sets them
	/// again.
	/// </summary>
	private MapNodes _currentMapController;
	/// <summary>
	/// Map-supplied camera whose transform gives the x, y and rotation the main camera uses; only z
	/// changes while swiping.
	/// </summary>
	private Camera _currentMapCameraPosition;

	/// <summary>
	/// Set in FadeIn when the unlock animation should play; OnReveal consumes it once.
	/// </summary>
	private bool _autoScrollOnReveal = false;

	// tracks whether the UI needs to display the details popup for level 1
	// OR whether the animation has been displayed once this session
	private bool _firstTimeDetailsLatch = true;

	/// <summary>
	/// Tray buttons keyed by map Id; SetMapsTrayVisible marks the current map's button as selected.
	/// </summary>
	private readonly Dictionary<string, MapButtonSmartElements> _mapTrayButtons = new Dictionary<string, MapButtonSmartElements>();

	#endregion

	#region Initialization

	/// <summary>
	/// Registers both startup chains. Each listed method reports itself through Called when its
	/// step is done, and the OnFinished callback runs once all of them have reported.
	/// </summary>
	public BattleMapGS()
	{
		Initialized = false;

		_loadWaiter
			.Wait(ViewReady)
			.Wait(LoadNodeDetailsPrefab)
			.Wait(MatchmakingRewardsSmartObjectPoolLoaded)
			.Wait(MapTransitObjectsLoaded)
			.Wait(OnEnter)
			.OnFinished(ReadyToShow);

		// The show chain begins when ReadyToShow reports and ends in FadeIn.
		_showWaiter
			.Wait(ReadyToShow)
			.Wait(OnShow)
			.Wait(OnPvEMapLoaded)
			.Wait(LoadMapTrayButtons)
			.OnFinished(FadeIn);

        // The pool callback reports through its own method, so the load chain can count the pool
        // as one of its steps.
        SmartObjectPool.GetOrCreateSmartObjectPool(MATCHMAKING_REWARD_SMART, (pool) =>
        {
            _matchmakingRewardsSmartObjectPool = pool;

            MatchmakingRewardsSmartObjectPoolLoaded();
        });

		// Both scene objects must exist when the state is constructed, because the GetComponent
		// call is made on the Find result.
		_mapLight = GameObject.Find(MAP_LIGHT_GO_NAME).GetComponent<CameraFollowingLight>();
		_mapPlacementMarkerGO = GameObject.Find(MAP_MARKER_GO_NAME);
	}

	/// <summary>
	/// Called from the transit resource callback in OnEnter.
	/// </summary>
	private void MapTransitObjectsLoaded()
	{
		_loadWaiter.Called(MapTransitObjectsLoaded);
	}

	private void MatchmakingRewardsSmartObjectPoolLoaded()
    {
        _loadWaiter.Called(MatchmakingRewardsSmartObjectPoolLoaded);
    }

    /// <summary>
    /// ViewReady starts this request; on a load error the screen shows the service failure message
    /// and returns home.
    /// </summary>
    private void LoadNodeDetailsPrefab()
    {
        ResourceCache.Instance.GetResource(PVE_NODE_DETAILS_SMART, NodeDetailsPrefabLoaded, null, (error, payload) => {
			Debug.LogError("Could not load map assets for pve map! Quit!");
			MessageManager.Instance.ShowServiceFailedMessageAndReturnHome();
		}, null);
    }

	/// <summary>
	/// Puts one details panel into the main container and gives it the reward pool, then reports to
	/// the load chain.
	/// </summary>
	private void NodeDetailsPrefabLoaded(ResourceHandle handle, List<object> payload)
	{
        _pveNodeDetailsPrefabHandle = handle;

        _nodeDetails = SmartObjectUtil.PushListItemWithAllocatedElement<PveNodeDetailsSmartElements>(_view.Elements.MainContainer, (GameObject)_pveNodeDetailsPrefabHandle.Get());
        _nodeDetails.MatchmakingRewardPrefabPool = _matchmakingRewardsSmartObjectPool;

		SmartObjectUtil.RefreshRectAfterOneFrame(_view.Elements.MainContainer);

        _loadWaiter.Called(LoadNodeDetailsPrefab);	
    }

	/// <summary>
	/// Startup callback of the view. It hides the root until the fade-in and moves the UI below the
	/// global top bar.
	/// </summary>
	private void ViewReady()
	{
        // Start everything invisible, since this would be ugly
        _view.Root.opacity = 0;

		// Move top UI down so we don't block part of it.
		_view.Root.padding.top = (int) GlobalUi.Instance.Top.AbsoluteHeight;

		// Localize strings
		// ---------------
		_view.Elements.MapButtonLabel.label.text = LocalizationManager.Instance.LocalizeString("PVE_MAP_LABEL");
		_view.Elements.BMGoButton.label.text = LocalizationManager.Instance.LocalizeString("PVE_MAP_ENTER");

		// Hook up input
		// --------------
		_view.Elements.BMGoButton.clickUpCallback = OnPVEBattleClicked;
		_view.Elements.ToggleMapsButton.clickUpCallback = OnMapsTrayButtonClicked;
		_view.Elements.InfoButton.clickUpCallback = OnInfo;
		// Map indicators start hidden; edge proximity in OnUpdate and focus changes fade them
		// later.
		_view.Elements.PreviousMapIndicatorContainer.setOpacity( 0 );
		_view.Elements.NextMapIndicatorContainer.setOpacity( 0 );

        // No error callback is given here, so _nodeUnlockVFX stays unset if this load fails.
        ResourceCache.Instance.GetResource(NODE_UNLOCK_VFX, (rh, payload) => { _nodeUnlockVFX = rh; }, null, null, null);

		LoadNodeDetailsPrefab();

		_loadWaiter.Called(ViewReady);
	}

	#endregion

	#region Update Method

	/// <summary>
	/// Runs each frame. It filters input, then does exactly one of these: unlock, continue a drag,
	/// start a drag or handle a release. After that it advances any drift.
	/// </summary>
	public override void OnUpdate()
	{
		// Input is any touch or a held left mouse button; only the first touch is used for its
		// position.
		bool haveInput = Input.touchCount > 0 || Input.GetMouseButton(0);
		Vector3 lastInputPos = haveInput ? GetCurrentInputPos() : Vector3.zero;

		// Unity input y counts up from the bottom, so this is the distance from the top. Example:
		// screen height 1080, top bar 120, press at y 1000 gives 80, and the press is dropped.
		// With no input the position is zero and this check never fires.
		if(iGUIRoot.screenHeight - lastInputPos.y < GlobalUi.Instance.Top.AbsoluteHeight)
		{
			haveInput = false;
		}

		if( FTUEManager.getInstance().IsFtueOverridingInput() ) // Ignore input during ftue
		{
			haveInput = false;
		}

		if( PopupManager.Instance.IsActive ) // Ignore input while a popup is active
		{
			haveInput = false;
		}

		if( ClickCatcher.Instance.IsShowing ) // Ignore input when there is a click catcher
		{
			haveInput = false;
		}

		// Exact comparison of the z values; drift and tweens end by writing the rest position to
		// the camera, so the two become equal.
		bool cameraIsResting = Camera.main.transform.position.z == _cameraSwipeRestPos.z;

		if (_swipeInputLocked)
		{
			// if we're easing back to last ping point, then allow marker presses to happen
			bool noInputNow = Input.touchCount == 0;
			// Reads as (no touch and camera resting) or info screen shown.
			if (noInputNow && cameraIsResting || _wasShowingInfoScreen)
			{
				_swipeInputLocked = false;
				_wasShowingInfoScreen = false;
			}
		}
		else if (haveInput && _wasSwiping)
		{
			// Positive when the finger moved left of where the drag began.
			float distance = _swipeStartPos.x - lastInputPos.x;
			Vector3 oldCameraPos = Camera.main.transform.position;
			Vector3 newCameraPos = _cameraSwipeRestPos;

			// The offset is measured from the rest position, not added to each frame. Example:
			// screen width 1000 and a 200 pixel move to the left gives 200 / 1000 * 10 = 2 world
			// units along the map camera's right axis.
			newCameraPos += _currentMapCameraPosition.transform.right * (distance / Screen.width * 10f);

			// Check to see if we have swiped far enough to maybe change maps
			PanningDirection panningDirection = GetPanningDirectionFromDistance(_swipeStartPos, lastInputPos);

			// Signed per-frame speed: its size is the camera's move since the previous frame and
			// its sign is the drag direction.
			float swipeVelocity = (distance >= 0 ? 1 : -1) * Vector3.Distance(oldCameraPos, newCameraPos);

			// Clamps to the swipe bounds and records whether the edge was reached, which decides
			// map changes on release.
			if (newCameraPos.z < _swipeMinZ)
			{
				newCameraPos.z = _swipeMinZ;
				_swipeHitEdge = true;
			}
			else if (newCameraPos.z > _swipeMaxZ)
			{
				newCameraPos.z = _swipeMaxZ;
				_swipeHitEdge = true;
			}
			else
			{
				_swipeHitEdge = false;
			}

			// The previous indicator shows only near the low edge and only when an earlier map
			// step exists; the next indicator is handled the same way near the high edge.
			if(newCameraPos.z < (_swipeMinZ + EDGE_OF_MAP_VISIBLE_AREA))
		   {
				_view.Elements.PreviousMapIndicatorFadeDirection = Domain.PVEStatus.CurrentMapStep > 1 ? FadeDirection.UP : FadeDirection.DOWN;
				_view.Elements.NextMapIndicatorFadeDirection = FadeDirection.DOWN;
			}
			else if(newCameraPos.z > (_swipeMaxZ - EDGE_OF_MAP_VISIBLE_AREA))
			{
				_view.Elements.PreviousMapIndicatorFadeDirection = FadeDirection.DOWN;
				_view.Elements.NextMapIndicatorFadeDirection = Domain.PVEStatus.CurrentMapStep < Domain.PVEStatus.MapStatuses.Count ? FadeDirection.UP : FadeDirection.DOWN;
			}
			else
			{
				_view.Elements.PreviousMapIndicatorFadeDirection = FadeDirection.DOWN;
				_view.Elements.NextMapIndicatorFadeDirection = FadeDirection.DOWN;
			}

			Camera.main.transform.position = newCameraPos;
			// Rotation is copied each frame so the camera keeps the map camera's facing while it
			// is dragged.
			Camera.main.transform.rotation = _currentMapCameraPosition.transform.rotation;

			// smooth out the direction of swiping. If you have changed directions, let it ease into a new direction, but
			// don't ease if you're going the same direction
			_swipeCameraVelocity = Mathf.Lerp((panningDirection == _swipeLastPanningDirection) ? _swipeCameraVelocity : 0, swipeVelocity, 0.5f);

			// probably not necessary, since it will get refreshed by CheckNodeBounds, but leaving in just in case
			_swipeLastPanningDirection = panningDirection;

			_swipeLastPos = lastInputPos;
		}
		else if (haveInput)
		{
			// Distance of the press from the top of the screen; while the tray is open, presses
			// below its top edge do not start a drag.
			float distY = Screen.height - lastInputPos.y;
			// Don't start swiping if the user started dragging the map under the swipe buttons.
			if (!_view.Elements.MapsContainer.enabled || distY < Screen.height - _view.Elements.MapsContainer.rect.yMin)
			{
				_swipeLastPos = _swipeStartPos = lastInputPos;
				_swipeCameraVelocity = 0;
				// Stops any running camera tween so the drag takes over from the current position.
				iTweeniGUI.Stop(Camera.main.gameObject);
				_swipeCameraIsDrifting = false;
				_wasSwiping = true;
			}
		}
		else if (_wasSwiping)
		{
			// Release handling: the camera stays where the drag left it, and that becomes the new
			// rest position.
			_wasSwiping = false;
			_cameraSwipeRestPos = Camera.main.transform.position;

			float distance = Vector3.Distance(_swipeStartPos, _swipeLastPos);
			// Example: a release 15 pixels from the press point is within 20, so it counts as a
			// tap and the pressed node is handled.
			if (_tappedNode != null && distance <= TAP_VERSUS_SWIPE_DISTANCE_THRESHOLD)
			{
				// give it a little bit of leeway for no visible input outside the bounds
				HandleNodeReleased(_tappedNode);
			}
			else
			{
				// The direction comes from the whole drag, not from the last frame.
				_swipeLastPanningDirection = GetPanningDirectionFromDistance(_swipeStartPos, _swipeLastPos);
				// At the edge this either changes maps or starts a snap back; only otherwise does
				// the camera drift.
				bool hasCrossedNodeThreshold = CheckNodeBounds(_swipeLastPanningDirection, true);

				if (!hasCrossedNodeThreshold)
				{
					// Done, now drift to a stop
					_swipeCameraIsDrifting = true;
					// Drift restarts its timer on each release.
					_swipeCameraDriftTime = 0f;
				}
			}

			// Cleared on every release so that a later swipe cannot reuse a stale node.
			_tappedNode = null;

			_swipeHitEdge = false;
		}

        // Drifting
        // --------
		if (_swipeCameraIsDrifting)
		{
			// Each frame moves z by the velocity and pulls the velocity toward zero by the elapsed
			// drift time. Mathf.Lerp clamps t at 1, so the velocity reaches zero after about one
			// second, while the drift flag clears only after 1.5.
			if (_swipeCameraDriftTime <= CAMERA_DRIFT_MAX_TIME)
			{
				_cameraSwipeRestPos = new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y, Camera.main.transform.position.z + _swipeCameraVelocity);
				Camera.main.transform.position = _cameraSwipeRestPos;

				_swipeHitEdge = _cameraSwipeRestPos.z >= _swipeMaxZ || _cameraSwipeRestPos.z <= _swipeMinZ;

				_swipeCameraVelocity = Mathf.Lerp(_swipeCameraVelocity, 0, _swipeCameraDriftTime);
				_swipeCameraDriftTime += Time.smoothDeltaTime;

				// Passing false means drift never changes maps; reaching an edge only snaps back
				// and ends the drift.
				CheckNodeBounds(_swipeLastPanningDirection, false);
			}
			else
			{
				_swipeCameraIsDrifting = false;
				_swipeCameraDriftTime = 0f;
			}
		}
	}

	/// <summary>
	/// An unmoved input counts as LEFT.
	/// </summary>
	private PanningDirection GetPanningDirectionFromDistance(Vector3 startInputPos, Vector3 currentInputPos)
	{
		return startInputPos.x >= currentInputPos.x ? PanningDirection.LEFT : PanningDirection.RIGHT;
	}

	private float PanRightChangeMapThreshold { get { return Screen.width * 0.90f; } }
	private float PanLeftChangeMapThreshold { get { return Screen.width * 0.10f; } }

	/// <summary>
	/// Returns true when it started a map change or an edge snap, so the caller skips drifting.
	/// </summary>
	private bool CheckNodeBounds(PanningDirection panningDirection, bool changeMapsAfterCrossingThreshold)
	{
		if (_swipeHitEdge && changeMapsAfterCrossingThreshold && CanChangeMaps(panningDirection))
		{
			// Snap Drift
			int mapStepToLoad = panningDirection == PanningDirection.LEFT ? Domain.PVEStatus.CurrentMapStep + 1 : Domain.PVEStatus.CurrentMapStep - 1;
			// LEFT loads the next step and RIGHT the previous one; CanChangeMaps has already
			// checked that the step exists.
			ChangeMap(mapStepToLoad, panningDirection);
			return true;
		}
		else
		{
			// Snap to edge
			if (_swipeHitEdge)
			{
				// Snaps back inside the edge. Example: _swipeMaxZ 20 and LEFT gives a target z of
				// 18; RIGHT with _swipeMinZ -1 gives 1.
				_cameraSwipeRestPos = new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y, panningDirection == PanningDirection.LEFT ? _swipeMaxZ - EDGE_OF_MAP_VISIBLE_AREA : _swipeMinZ + EDGE_OF_MAP_VISIBLE_AREA);
				_swipeCameraIsDrifting = false;

				// At most one indicator lights, and only when a map change in that direction was
				// possible but not made here, such as during drift.
				bool canGoBack = CanChangeMaps(panningDirection) && panningDirection == PanningDirection.RIGHT;
				bool canGoForward = CanChangeMaps(panningDirection) && panningDirection == PanningDirection.LEFT;

				// Attempted to change maps, but wasn't able to
				_view.Elements.PreviousMapIndicatorFadeDirection = canGoBack ? FadeDirection.UP : FadeDirection.DOWN;
				_view.Elements.NextMapIndicatorFadeDirection = canGoForward ? FadeDirection.UP : FadeDirection.DOWN;

				// Tween to the snap target over one second.
				iTweeniGUI.MoveTo(Camera.main.gameObject, _cameraSwipeRestPos, END_OF_SWIPING_BUFFER_ZONE);
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// LEFT is allowed below the last map step and RIGHT above step 1; NONE always returns false.
	/// </summary>
	private bool CanChangeMaps(PanningDirection direction = PanningDirection.NONE)
	{
		return (direction == PanningDirection.LEFT && Domain.PVEStatus.CurrentMap.Step < Domain.PVEStatus.MapStatuses.Count) || (direction == PanningDirection.RIGHT && Domain.PVEStatus.CurrentMap.Step > 1);
	}

	/// <summary>
	/// Touch takes priority over the mouse; it returns zero with a warning when neither is active.
	/// </summary>
	private Vector3 GetCurrentInputPos()
	{
		if (Input.touchCount > 0)
		{
			return Input.touches[0].position;
		}
		else if (Input.GetMouseButton(0))
		{
			return Input.mousePosition;
		}

		Debug.LogWarning("No input; you're probably using this method incorrectly.");
		return Vector3.zero;
	}

	#endregion

	#region ViewController Methods

	/// <summary>
	/// Locks swipe input until the first frame with no touch and a resting camera, then starts the
	/// view and the transit loads that feed the load chain.
	/// </summary>
	public override void OnEnter()
	{
		_isAlreadyTransitioning = false;
		_swipeInputLocked = true;

		// Show stuff
		ClickCatcher.Instance.ShowWaitMessage( ClickCatcher.ClickCatcherState.rotatingTips );
		// ViewReady runs when the view is up and continues the chain.
		_view.Startup("BattleMapScreenV", ViewReady);
		
		List<string> otherResourcesToLoad = new List<string>();
		// The same key is requested twice; the collection holds one handle per copy, indexed 0 and
		// 1.
		for (int i = 0; i < NUM_MAP_TRANSIT_OBJECTS_TO_LOAD; i++)
		{
			otherResourcesToLoad.Add(MAP_TRANSIT_PRE);
		}
		
		ResourceCache.Instance.GetResources(otherResourcesToLoad, delegate(ResourceCollection resources, List<object> extraPayload)	{ 
			_mapTransitResources = resources;
			MapTransitObjectsLoaded();
		}, null, delegate(ResourceError error, List<object> extraPayload) {
			Debug.LogError("Couldn't load map transit resources: " + error);
			MessageManager.Instance.ShowServiceFailedMessageAndReturnHome();
		}, null, false);
		
		_loadWaiter.Called(OnEnter);
	}

	/// <summary>
	/// Re-registers the load chain for the next time the state is entered. The reward pool step is
	/// left out, since the pool is requested only in the constructor.
	/// </summary>
	private void ReadyToShow()
	{
		_loadWaiter
			.Wait(ViewReady)
			.Wait(LoadNodeDetailsPrefab)
			.Wait(MapTransitObjectsLoaded)
			.Wait(OnEnter)
			.OnFinished(ReadyToShow);

        // Orthographic sorting is used while the map shows; OnExit restores Default.
        Camera.main.transparencySortMode = TransparencySortMode.Orthographic;

        var getPvEStatus = Services.GetPVEStatus;
		// Success continues in OnPvEStatusLoaded, which starts the map and tray loads.
		getPvEStatus.Invoke(new ServiceActions() { Succeeded = OnPvEStatusLoaded, Failed = GetPVEStatusReturnedFailed });

		_showWaiter.Called(ReadyToShow);
	}

	public override void OnShow()
	{
		_showWaiter.Called(OnShow);
	}

	/// <summary>
	/// Final show step. The camera is placed at the map camera's pose, the tray is closed, the
	/// bounds are set and the selected node is focused at once.
	/// </summary>
	private void FadeIn()
	{
		Camera.main.transform.position = _currentMapCameraPosition.transform.position;
		Camera.main.transform.rotation = _currentMapCameraPosition.transform.rotation;
		_cameraSwipeRestPos = _currentMapCameraPosition.transform.position;

		AudioPoolSystem.Instance.StartUIMusic(true);
		LoadingScreenController.Instance.Active = false;

        AudioPoolSystem.Instance.PlayPVEMapSound();

		GlobalTopUiView screenUi = GlobalUi.Instance.Top;
		screenUi.HomeButtonActive = true;
        screenUi.Home = screenUi.DefaultHomeAction;

		// Always close the maps screen.
		SetMapsTrayVisible(false);

		_mapLight.FollowCamera(true);
		UpdateSwipeBounds(_currentMapController);
		FocusOnAndSelectNode(Domain.PVEStatus.CurrentMap, _currentMapController, true);
	
		Transition.FadeIn<BattleMapGS>(this, _view.FadeIn, FadeInFinished, Fade.ScreenAndTopUi);

        // should we animate the node explosion effect after the map animates?
        // if it's the first node and its not yet been reached, then yes. Add as needed
        var showUnlockAnimation = Domain.PVEStatus.CurrentMap.CurrentNodeStep == 1 && Domain.PVEStatus.CurrentMap.CurrentNode.Wins == 0;

	    // The latch makes this branch run at least once per state object, even without the unlock
	    // condition.
	    if (showUnlockAnimation || _firstTimeDetailsLatch)
	    {
		    // The map about overlay is shown only while the first-time tutorial is incomplete.
		    if( FTUEManager.getInstance().ftueState != FTUEManager.FtueProgressionStates.COMPLETE )
		    {
			    UpdateMessageOverlay();
			    FTUEManager.getInstance().ShowPveAbout();    
		    }

	        // The auto-scroll waits for OnReveal, which runs after an overlay closes.
	        _autoScrollOnReveal = showUnlockAnimation;

	        _firstTimeDetailsLatch = false;
	    }
        else if (Domain.PVEStatus.PendingProgressAnimation)
        {
            // Plays the pending progress animation once, then clears the domain flag so it does
            // not repeat.
            NodeProgressionAnimation(Domain.PVEStatus.CurrentMap, _currentMapController);
            Domain.PVEStatus.PendingProgressAnimation = false;
        }
	}

    /// <summary>
    /// Runs the deferred auto-scroll once, after a popup hides.
    /// </summary>
    public override void OnReveal(GameState popupBeingHidden)
    {
        if(_autoScrollOnReveal)
        {
            MapAutoScrollAnimation(Domain.PVEStatus.CurrentMap, _currentMapController);
            _autoScrollOnReveal = false;
        }
    }

	/// <summary>
	/// Returns null for element types this screen does not handle.
	/// </summary>
	public override iGUIElement GetElementForFtue(FtueHighlightedElements elementType)
	{
		iGUIElement returnElement = null;
		
		if(elementType == FtueHighlightedElements.PveMapScreen_EnterButton)
		{
			returnElement = _view.Elements.BMGoButton;
		}
		else if( elementType == FtueHighlightedElements.PveMapScreen_HomeButton )
		{
			returnElement = GlobalUi.Instance.Top.view.Elements.HomeButton;
		}
		else if( elementType == FtueHighlightedElements.PveMapScreen_EnergyBar )
		{
			returnElement = GlobalUi.Instance.Top.view.Elements.EnergyFrame;
		}
        else if (elementType == FtueHighlightedElements.PveMapScreen_MasteryBar)
        {
            // Needs the node details panel to be loaded.
            returnElement = _nodeDetails.NodeCompletionProgressLabel;
        }

		return returnElement;
	}

	/// <summary>
	/// Returns true for every type, including ones that trigger nothing.
	/// </summary>
	public override bool TriggerButtonEvent(FtueHighlightedElements elementType)
	{
		if(elementType == FtueHighlightedElements.PveMapScreen_EnterButton)
		{
			OnPVEBattleClicked(_view.Elements.BMGoButton);
		}
		else if( elementType == FtueHighlightedElements.PveMapScreen_HomeButton )
		{
			GlobalUi.Instance.Top.DefaultHomeAction(); 
		}

		return true;
	}

	/// <summary>
	/// Fills the map about content from the current map's localized strings, textures and mastery
	/// reward.
	/// </summary>
	private void UpdateMessageOverlay()
	{
		// Message overlay info
		GameObject overlayContentPrefab = _currentMapController.gameObject;
		MapNodes mapNodes = overlayContentPrefab.GetComponent<MapNodes>();
		string title = LocalizationManager.Instance.LocalizeString(Domain.PVEStatus.CurrentMap.Id + HEADER_LOC_STRING_SUFFIX);
		string bodyTxt = LocalizationManager.Instance.LocalizeString(Domain.PVEStatus.CurrentMap.Id + DESC_LOC_STRING_SUFFIX);
		string quoteTxt = LocalizationManager.Instance.LocalizeString(Domain.PVEStatus.CurrentMap.Id + QUOTE_LOC_STRING_SUFFIX);
		string ctaTxt = LocalizationManager.Instance.LocalizeString(Domain.PVEStatus.CurrentMap.Id + DETAILS_CTA_LOC_STRING_SUFFIX);


		MapStatusDO mapStatusDO = Domain.PVEStatus.CurrentMap;
		// The map must have at least one node, since the last one is indexed directly.
		MapNodeDO lastNodeInMap = mapStatusDO.Nodes[mapStatusDO.Nodes.Count - 1];

        // check the last node for first win rewards
        // arbitrary decision here to always use the final node in the map for obtaining map complete rewards
	    bool completeAlready = lastNodeInMap.Wins > 0;

        int masteryRewardValue = 0;

        // If several rewards use mission points, the last one in the list sets the value.
        foreach (var reward in lastNodeInMap.FirstWinRewards)
        {
			if (reward.CurrencyType == CurrencyType.CURRENCY_TYPE_MISSION_POINTS)
            {
                masteryRewardValue = reward.Quantity;
            }
        }

		FTUEManager.getInstance().SetPVEAboutContent(title, quoteTxt, bodyTxt, ctaTxt, mapNodes.MapDetailsQuoteTexture, mapNodes.MapDetailsThumbnailTexture, masteryRewardValue, completeAlready);
	}

	/// <summary>
	/// Removes the loading message and marks the state ready; OnPvEMapLoaded stops reporting to the
	/// show chain after this.
	/// </summary>
	private void FadeInFinished()
	{
		ClickCatcher.Instance.ClearWaitMessage();
		Initialized = true;
	}

	/// <summary>
	/// Re-registers the show chain for the next entry, stops camera tweens and fades out before
	/// Unload.
	/// </summary>
	public override void OnExit()
	{
		_showWaiter
			.Wait(ReadyToShow)
			.Wait(OnPvEMapLoaded)
			.Wait(OnShow)
			.OnFinished(FadeIn);

        Camera.main.transparencySortMode = TransparencySortMode.Default;

		iTweeniGUI.Stop(Camera.main.gameObject);
		_mapLight.FollowCamera(false);
		Transition.FadeOut<BattleMapGS>(this, _view.FadeOut, Unload, Fade.All);
	}

	/// <summary>
	/// Releases all loaded resources and shuts the view down after the fade-out.
	/// </summary>
	private void Unload()
	{
		Initialized = false;

		UnloadCurrentMap();
		if (_mapTransitResources != null)
		{
			_mapTransitResources.ReleaseAll();
			_mapTransitResources = null;
		}

		if (_mapTrayResources != null)
		{
			_mapTrayResources.ReleaseAll();
			_mapTrayResources = null;
		}

		// Buttons belong to the released tray resources, so the dictionary is emptied too.
		_mapTrayButtons.Clear();

		if(_pveNodeDetailsPrefabHandle != null)
		{
			_pveNodeDetailsPrefabHandle.Release();
			_pveNodeDetailsPrefabHandle = null;
		}

        _nodeUnlockVFX.Release();

		_view.Enabled = false;
		_view.Shutdown();
	}

	#endregion

	/// <summary>
	/// A non-null caller means a button press, which plays the click sound; taps on nodes pass
	/// null.
	/// </summary>
	private void OnPVEBattleClicked(iGUIElement caller = null)
	{
		if (caller != null)
		{
			AudioPoolSystem.Instance.PlayUIButtonClick();
		}

		// Only unlocked nodes can be fought.
		if (Domain.PVEStatus.CurrentMap.SelectedStep <= Domain.PVEStatus.CurrentMap.CurrentNodeStep)
		{
			// check energy first! send to the buy more screen if zero
			if (Domain.Player.Energy < 1)
			{
				// With no energy the buy energy popup opens instead of a battle.
				PopupManager.Instance.Show<BuyEnergyPopupGS>();
			}
			else
			{
				// Matchmaking is told to run in PvE mode.
				Hashtable options = new Hashtable();
				options.Add("battleMode", BattleMode.PVE);
				Transition.ToState<BattleMatchmakingScreenGS>(options);

				_isAlreadyTransitioning = true;
			}
		}
		else
		{
			Debug.LogWarning("Not eligible to fight a locked node.");
		}
	}

	/// <summary>
	/// Clears the loading message before showing the failure message and returning home.
	/// </summary>
	private void GetPVEStatusReturnedFailed(string error)
	{
		ClickCatcher.Instance.ClearWaitMessage();

		Debug.LogError("Get PVE Status FAILED! " + error);
		MessageManager.Instance.ShowServiceFailedMessageAndReturnHome();
	}

	/// <summary>
	/// Applies a requested start map and node from transition info, makes sure a node is selected,
	/// then starts the map and tray loads in parallel.
	/// </summary>
	private void OnPvEStatusLoaded()
	{
		// Transition info arrives when another screen returns here.
		string transitionMapId = GetTransitionInfo(START_AT_MAP_ID_INFO_KEY);
		if(!string.IsNullOrEmpty(transitionMapId))
		{
			MapStatusDO transitionMap = TransitionInfo.ContainsKey(START_AT_MAP_ID_INFO_KEY) ? Domain.PVEStatus.GetMapById(GetTransitionInfo(START_AT_MAP_ID_INFO_KEY)) : Domain.PVEStatus.CurrentMap;
			// int.Parse throws if the node step key is missing or not numeric. Example: "0" or
			// "-2" becomes 1.
			transitionMap.SelectedStep = Mathf.Max(1, int.Parse(GetTransitionInfo(START_AT_NODE_STEP_INFO_KEY)));
			// Makes the requested map the current one, so the CurrentMap reads below refer to it.
			Domain.PVEStatus.CurrentMapStep = transitionMap.Step;
		}

		// Acquire Nodes for the map
		_mapNodeDOs = Domain.PVEStatus.CurrentMap.Nodes;

		// Find the current selected node.
		MapNodeDO startingNode = (MapNodeDO)Domain.PVEStatus.CurrentMap.SelectedNode;
		
		// Just in case we can't get a selected node...
		if (startingNode == null)
		{
			// Falls back to the player's progress step, at least 1.
			Domain.PVEStatus.CurrentMap.SelectedStep = Mathf.Max(Domain.PVEStatus.CurrentMap.CurrentNodeStep, 1);
			startingNode = (MapNodeDO)Domain.PVEStatus.CurrentMap.SelectedNode;
		}

		// Both loads report to the show chain later: the map through PopulateMapNodes and
		// OnPvEMapLoaded, the tray through its load callback.
		LoadResourcesForCurrentMap();
		LoadMapTrayButtons();
	}

	/// <summary>
	/// Requests one texture and one smart prefab copy per map; the prefab key repeats, so the
	/// collection holds one handle per map.
	/// </summary>
	private void LoadMapTrayButtons()
	{
		List<string> resources = new List<string>();

		foreach (MapStatusDO map in Domain.PVEStatus.MapStatuses)
		{
			resources.Add(MAP_BUTTON_TEXTURE_PREFIX + map.Id);
			resources.Add(MAP_BUTTON_SMART);
		}

		ResourceCache.Instance.GetResources(resources, MapTrayButtonResourceLoadComplete, null, (resError, payload) => { Debug.LogError("Could not load map assets for the map tray buttons! " + resError); ClickCatcher.Instance.ClearWaitMessage(); MessageManager.Instance.ShowServiceFailedMessageAndReturnHome(); });
	}

	/// <summary>
	/// Builds one tray button per map in MapStatuses order and reports to the show chain.
	/// </summary>
	private void MapTrayButtonResourceLoadComplete(ResourceCollection resources, List<object> extraPayload)
	{
		_mapTrayResources = resources;
		_mapTrayButtons.Clear();
		
		foreach (MapStatusDO map in Domain.PVEStatus.MapStatuses)
		{
			// Takes handle Step - 1, so map steps must run 1, 2, 3... in step with the handle
			// order.
			GameObject prefab = (GameObject)_mapTrayResources[MAP_BUTTON_SMART][map.Step - 1].Get();
			MapButtonSmartElements mapButton = SmartObjectUtil.PushListItemWithAllocatedElement<MapButtonSmartElements>(_view.Elements.MapSelectListBox, prefab);
			iGUIButton button = mapButton.MapButton;
			
			mapButton.MapImage.image = (Texture2D)_mapTrayResources.GetFirst(MAP_BUTTON_TEXTURE_PREFIX + map.Id).Get();
			// Step 1 starts selected; SetMapsTrayVisible later marks the current map instead.
			mapButton.Selected = map.Step == 1;
			button.clickUpCallback = MapSelectButtonHit;
			// The step stored here is read back by MapSelectButtonHit.
			button.userData = map.Step;
			
			// Dictionary.Add throws on a duplicate map Id; the Clear above covers a repeated load.
			_mapTrayButtons.Add(map.Id, mapButton);
		}

		SmartObjectUtil.RefreshRectAfterOneFrame(_view.Elements.MapSelectListBox);

		_showWaiter.Called(LoadMapTrayButtons);
	}

	/// <summary>
	/// Requests the map prefab plus one node prefab copy per node of the current map.
	/// </summary>
	private void LoadResourcesForCurrentMap()
	{
		List<string> resources = new List<string>();
		resources.Add(MAP_PREFAB_PREFIX + Domain.PVEStatus.CurrentMap.Prefab);
		
		for (int i = 0; i < Domain.PVEStatus.CurrentMap.Nodes.Count; i++)
		{
			resources.Add(NODE_PRE);
		}
		
		ResourceCache.Instance.GetResources(resources, MapLoadComplete, null, (resError, payload) => { Debug.LogError("Could not load map assets for pve map! Quit!"); ClickCatcher.Instance.ClearWaitMessage(); MessageManager.Instance.ShowServiceFailedMessageAndReturnHome(); });
	}
	
	/// <summary>
	/// Places the loaded map at the scene marker, takes its controller and camera, hangs the
	/// transit objects on it and then fills in the nodes.
	/// </summary>
	private void MapLoadComplete(ResourceCollection resCollection, List<object> payload)
	{
		_currentMapResources = resCollection;
		MapStatusDO statusDO = Domain.PVEStatus.CurrentMap;
		
		GameObject mapPrefabGO = ((GameObject)_currentMapResources.GetFirst(MAP_PREFAB_PREFIX + statusDO.Prefab).Get());
		// The scene marker supplies the map's position and rotation.
		mapPrefabGO.transform.position = _mapPlacementMarkerGO.transform.position;
		mapPrefabGO.transform.rotation = _mapPlacementMarkerGO.transform.rotation;
		// The cache hands the map over disabled; it is shown once placed (as MapNodesFactory does).
		mapPrefabGO.SetActive(true);

		_currentMapController = mapPrefabGO.GetComponentInChildren<MapNodes>();
		_currentMapCameraPosition = _currentMapController.MapCamera;

		// Logically, map transit objects get added to the map itself.
		// Eg - if the map moves, you want the transit objects to move with it.
		// Load these transit objects as children to markers on the map.
		if (_currentMapController.MapTransitionObjectLocationMarkers != null && _currentMapController.MapTransitionObjectLocationMarkers.Length > 0)
		{
			// Marker i gets transit copy i, positioned at the marker's origin with no local
			// rotation.
			for (int i = 0; i < _currentMapController.MapTransitionObjectLocationMarkers.Length; i++)
			{
				ResourceHandle handle = _mapTransitResources[MAP_TRANSIT_PRE][i];

				GameObject container = (GameObject)handle.Get();
				container.transform.parent = _currentMapController.MapTransitionObjectLocationMarkers[i].transform;
				container.transform.localPosition = Vector3.zero;
				container.transform.localRotation = Quaternion.identity;
				container.SetActive(true);
			}
		}

		SmartObjectUtil.RefreshRectAfterOneFrame(_view.Elements.MapSelectListBox);
		PopulateMapNodes();
	}

	/// <summary>
	/// Refreshes the details panel and makes the battle button passive for nodes above the map's
	/// progress step.
	/// </summary>
	private void PopulateSelectedNodeDetails(MapNodeDO selectedNode)
	{
		// refreshAll is true even for the same node at this point so that it can pick up on changed data
		_nodeDetails.SetData(selectedNode, refreshAll: true);

		// Example: progress step 3 and selected step 4 gives a passive button; steps 1 through 3
		// stay active.
		if(selectedNode.Step > Domain.PVEStatus.GetMapById(selectedNode.MapId).CurrentNodeStep)
		{
			_view.Elements.BMGoButton.passive = true;
		}
		else
		{
			_view.Elements.BMGoButton.passive = false;
		}
	}

	/// <summary>
	/// The sound plays only when a different map is picked. Going through ChangeMap with LEFT
	/// always selects that map's first node, even for the current map.
	/// </summary>
	void MapSelectButtonHit(iGUIElement element)
	{
		int selectedMapStep = (int)element.userData;

		if (Domain.PVEStatus.CurrentMapStep != selectedMapStep)
		{
			AudioPoolSystem.Instance.PlayNewMapSound();

		}

		ChangeMap(selectedMapStep, PanningDirection.LEFT);
	}

	/// <summary>
	/// Selects a node on the given map step and loads that map if it differs from the current one.
	/// Requests are ignored while an earlier change waits for FocusOnAndSelectNode.
	/// </summary>
	private void ChangeMap(int mapStep, PanningDirection direction = PanningDirection.NONE, int selectedNodeStep = 0)
	{
		if(_isAlreadyChangingMaps)
        {
			return;
		}

		_isAlreadyChangingMaps = true;

		// Map steps are one-based, so step 2 is element 1.
		MapStatusDO desiredMap = Domain.PVEStatus.MapStatuses[mapStep - 1];
		// LEFT means the map was reached by moving forward and selects node 1; RIGHT selects the
		// last node; NONE uses the given step, or else the progress step, at least 1.
		switch (direction)
		{
			case PanningDirection.LEFT:
				desiredMap.SelectedStep = 1;
				break;
			case PanningDirection.RIGHT:
				desiredMap.SelectedStep = desiredMap.Nodes.Count;
				break;
            case PanningDirection.NONE:
            default:
                if(selectedNodeStep > 0)
                {
                    desiredMap.SelectedStep = selectedNodeStep;
                }
                else
                {
                    desiredMap.SelectedStep = Mathf.Max(desiredMap.CurrentNodeStep, 1);
                }
                break;
		}

		// Reset the map indicators
		_view.Elements.PreviousMapIndicatorContainer.setOpacity( 0 );
		// Indicators restart hidden and neutral on every change; focusing sets their directions
		// again.
		_view.Elements.NextMapIndicatorContainer.setOpacity( 0 );
		_view.Elements.PreviousMapIndicatorFadeDirection = FadeDirection.NONE;
		_view.Elements.NextMapIndicatorFadeDirection = FadeDirection.NONE;
		

		// We change the CurrentMapStep whenever we put up a new map.
		if (desiredMap.Step != Domain.PVEStatus.CurrentMapStep)
		{
			// The darkened wait message stays up until OnPvEMapLoaded clears it after the new map
			// loads.
			ClickCatcher.Instance.ShowWaitMessage( ClickCatcher.ClickCatcherState.darkenedScreen );
		  
			UnloadCurrentMap();
			Domain.PVEStatus.CurrentMapStep = mapStep;
			_mapNodeDOs = Domain.PVEStatus.CurrentMap.Nodes;
			LoadResourcesForCurrentMap();
		}
		else // This will center back onto the selected node and select it after we close the palette.
		{
			// Same map: only re-centers on the new selection, and that clears the change guard.
			FocusOnAndSelectNode(Domain.PVEStatus.CurrentMap, _currentMapController);
		}

		// Re-applies the tray's current visibility so its title, text and selection follow the new
		// current map.
		SetMapsTrayVisible(_view.Elements.MapsContainer.enabled);
	}

	/// <summary>
	/// Transit objects are disabled and detached but not released, so MapLoadComplete can attach
	/// them to the next map.
	/// </summary>
	private void UnloadCurrentMap()
	{
		if (_mapTransitResources != null)
		{
			foreach (ResourceHandle handle in _mapTransitResources[MAP_TRANSIT_PRE])
			{
				GameObject container = (GameObject)handle.Get();
				
				if (container.activeSelf)
				{
					container.SetActive(false);
					container.transform.parent = null;
				} 
			}
		}

		if (_currentMapResources != null)
		{
			_currentMapResources.ReleaseAll();
		}

		// Nulled so later code cannot use the released map's controller or camera.
		_currentMapCameraPosition = null;
		_currentMapController = null;
	}

	private void UpdateSwipeBounds(MapNodes mapNodes)
	{
		GameObject node1 = mapNodes.Nodes[0];
		GameObject node2 = mapNodes.Nodes[(mapNodes.Nodes.Count - 1)];

		// Set swipe bounds to these two markers
		_swipeMinZ = node1.transform.position.z - END_OF_SWIPING_BUFFER_ZONE;
		// Bounds extend one unit past the first and last markers. Example: node z values 0 and 30
		// give -1 and 31. The first marker is taken to have the lowest z.
		_swipeMaxZ = node2.transform.position.z + END_OF_SWIPING_BUFFER_ZONE;
	}

	// MAP COMPLETION //

	public void MapAutoScrollAnimation(MapStatusDO mapStatus, MapNodes mapNodes)
	{
		// Pans from the last node back to the first over 2 seconds and locks swiping until the
		// camera rests. The last marker index comes from the current map's node count.
		if(mapStatus.Nodes.Count == 0)
            return;

		if(mapNodes == null)
            return;

        _swipeInputLocked = true;
		iTweeniGUI.Stop(Camera.main.gameObject);

		GameObject firstNode = mapNodes.Nodes[0];
		GameObject lastNode = mapNodes.Nodes[Domain.PVEStatus.CurrentMap.Nodes.Count - 1];

        PanBetweenNodesAnimation(firstNode, lastNode, EDGE_OF_MAP_VISIBLE_AREA);
    }

    /// <summary>
    /// Animates the selected node and the one before it. Example: selected step 3 uses indices 2
    /// and 1; step 1 gives index -1, logs and stops.
    /// </summary>
    private void NodeProgressionAnimation(MapStatusDO mapStatus, MapNodes mapNodes)
    {
        int index1 = mapStatus.SelectedStep - 1;
        int index2 = index1 - 1;

        if(index2 < 0)
        {
            Debug.Log($"Error - invalid node for completion animation");
            return;
        }

        PVENodeController controller1 = mapNodes.Nodes[index1].GetComponentInChildren<PVENodeController>();
        PVENodeController controller2 = mapNodes.Nodes[index2].GetComponentInChildren<PVENodeController>();

        if(controller1 == null || controller2 == null)
        {
            Debug.Log($"Error - invalid node for completion animation");
            return;
        }

        // The previous node animates at once; the selected node animates with a 2 second delay
        // only when the previous node is not mastered.
        controller2.DoProgressionAnimation(0f, _nodeUnlockVFX);
		if(!controller2.IsMastered)
		{
			controller1.DoProgressionAnimation(EDGE_OF_MAP_VISIBLE_AREA, _nodeUnlockVFX);
		}

        _swipeInputLocked = true;
        iTweeniGUI.Stop(Camera.main.gameObject);

        GameObject node1 = mapNodes.Nodes[index1];
        GameObject node2 = mapNodes.Nodes[index2];

        // The camera jumps to the previous node and, after a 1 second delay, eases to the selected
        // node over 1 second.
        PanBetweenNodesAnimation(node1, node2, END_OF_SWIPING_BUFFER_ZONE, 1f);
    }

    /// <summary>
    /// Keeps the map camera's x and y. The camera jumps to lastNode's z and tweens to firstNode's
    /// z, and the rest position is set to the destination, so OnUpdate unlocks swiping once the
    /// tween arrives.
    /// </summary>
    private void PanBetweenNodesAnimation(GameObject firstNode, GameObject lastNode, float time, float delay = 0f)
    {
        Vector3 pos1 = firstNode.transform.position;
        Vector3 pos2 = lastNode.transform.position;

        Vector3 viewspace_pos_final = _currentMapCameraPosition.transform.position;
        viewspace_pos_final.z = pos2.z;
        Camera.main.transform.position = viewspace_pos_final;

        viewspace_pos_final.z = pos1.z; // this will be start position
        _cameraSwipeRestPos = viewspace_pos_final;

        Hashtable moveToParam = new Hashtable();
        moveToParam.Add("position", viewspace_pos_final);
        moveToParam.Add("time", time);
        moveToParam.Add("easetype", "easeInOutQuad");
        moveToParam.Add("delay", delay);
        iTweeniGUI.MoveTo(Camera.main.gameObject, moveToParam);
    }

	private void FocusOnAndSelectNode(MapStatusDO mapStatus, MapNodes mapNodes, bool goImmediately = false)
	{
		// When we focus on the node, we want to select it up too. This will allow us to darken the node in question.
		// Maps are indexed at 1, so we have to - 1 here.
		GameObject nodeMarker = mapNodes.Nodes[mapStatus.SelectedStep - 1];
		// Only z follows the node; x and y stay at the map camera's position.
		Vector3 cameraPosition = _currentMapCameraPosition.transform.position;
		Vector3 nodeMarkerPosition = nodeMarker.transform.position;
		cameraPosition.z = nodeMarkerPosition.z;

		mapNodes.SelectNode(nodeMarker);
		PopulateSelectedNodeDetails((MapNodeDO)mapStatus.SelectedNode);

		
		_cameraSwipeRestPos = cameraPosition;
		
		// Update the indicator directions
		bool isGoingBack = mapStatus.Step > 1 && mapStatus.SelectedStep == 1;
		// The indicators point to a neighbouring map only when the first or last node is selected
		// and that neighbouring map exists.
		bool isGoingForward = mapStatus.Step < Domain.PVEStatus.MapStatuses.Count && mapStatus.SelectedStep == mapStatus.Nodes.Count;
		_view.Elements.PreviousMapIndicatorFadeDirection = isGoingBack ? FadeDirection.UP : FadeDirection.DOWN;
		_view.Elements.NextMapIndicatorFadeDirection = isGoingForward ? FadeDirection.UP : FadeDirection.DOWN;
		
		iTweeniGUI.Stop(Camera.main.gameObject);

		if (goImmediately)
		{
			Camera.main.transform.position = _cameraSwipeRestPos;
		}
		else
		{
			// Non-immediate focus eases the camera there over 4 seconds.
			iTweeniGUI.MoveTo(Camera.main.gameObject, _cameraSwipeRestPos, 4f);
		}

 		_isAlreadyChangingMaps = false;
	}
	
	/// <summary>
	/// Gives each node marker its press handler and domain data and parents a node prefab under it;
	/// node prefab copy i goes to marker i.
	/// </summary>
	private void PopulateMapNodes()
	{
		int resourceIndex = 0;
		
		for (int i = 0; i < _mapNodeDOs.Count; i++)
		{
			GameObject prefab = (GameObject)_currentMapResources[NODE_PRE][resourceIndex++].Get();

			NodeInputHandler nodeButton = _currentMapController.Nodes[i].GetComponent<NodeInputHandler>();
			// A press only records the node; the action happens on release in OnUpdate.
			nodeButton.NodePressed = HandleNodePressed;


			if(!string.IsNullOrEmpty(_currentMapController.MapId))
			{
				// Tag node with DOs so we know which ones are tappable
				nodeButton.Domain = Domain.PVEStatus.GetMapById(_currentMapController.MapId).Nodes[i];
			}
			else
			{
				Debug.LogWarning("Unable to set map for one or more nodes. Please ensure the map prefab has its ID set appropriately.");
			}

			// Node map nodes should be placed as children of the appropriate map node markers
			prefab.transform.parent = _currentMapController.Nodes[i].transform;
			// The node prefab sits at its marker's origin.
			prefab.transform.localPosition = Vector3.zero;
			prefab.SetActive(true);
		}

		OnPvEMapLoaded();
	}

	/// <summary>
	/// Stores the node for OnUpdate, which handles it on release if the move stayed within the tap
	/// threshold.
	/// </summary>
	private void HandleNodePressed(NodeInputHandler node)
	{
		_tappedNode = (MapNodeDO)node.Domain;
	}

	/// <summary>
	/// nodeIndex is zero-based. Example: nodeIndex 2 targets step 3; nothing happens if the map is
	/// current and its progress step is already 3.
	/// </summary>
	public void SetActiveNode(string mapID, int nodeIndex)
	{
		Debug.Log($"SetActiveNode {mapID} {nodeIndex}");

		if (Domain.PVEStatus.CurrentMap.Id.Equals(mapID) && Domain.PVEStatus.CurrentMap.CurrentNodeStep == nodeIndex + 1)
		{
			// our work here is done.
			return;
		}

		MapStatusDO map = Domain.PVEStatus.GetMapById(mapID);

		ChangeMap(map.Step, PanningDirection.NONE, nodeIndex + 1);
	}

	/// <summary>
	/// With the tray closed, tapping the node that is already selected starts a battle, unless one
	/// is already starting; any other tap closes the tray and selects the node.
	/// </summary>
	private void HandleNodeReleased(MapNodeDO node)
	{
		if( FTUEManager.getInstance().IsFtueOverridingInput() )
		{
			return;
		}

		if( PopupManager.Instance.IsActive ) // Ignore input while a popup is active
		{
			return;
		}

		AudioPoolSystem.Instance.PlayPVENodeSound();
		
		// When you tap a node, hide the maps
		if (!_view.Elements.MapsContainer.enabled && Domain.PVEStatus.CurrentMap.SelectedStep == node.Step) // we're not showing the tray and its the same one the user tapped...
		{
			// Prevents a second battle transition from repeated taps.
			if(!_isAlreadyTransitioning)
			{
				OnPVEBattleClicked(null);
			}
		}
		else
		{
			SetMapsTrayVisible(false);
			Domain.PVEStatus.CurrentMap.SelectedStep = node.Step;
			FocusOnAndSelectNode(Domain.PVEStatus.CurrentMap, _currentMapController);
		}
	}
	
	// -------------------------------------------------------------
	// MAP LOAD COMPLETE CALLBACKS
	// -------------------------------------------------------------

	private void OnPvEMapLoaded()
	{
		// Set the states of the nodes for the current map
		int selectedStep;
		// Without a selected node, the progress step is used instead.
		if (Domain.PVEStatus.CurrentMap.SelectedNode == null)
        {
			selectedStep = Domain.PVEStatus.CurrentMap.CurrentNodeStep;
		}
        else
		{
			selectedStep = Domain.PVEStatus.CurrentMap.SelectedStep;
		}

        if (Domain.PVEStatus.CurrentMap != null)
        {
            _currentMapController.SelectNode(_currentMapController.Nodes[selectedStep - 1]);
			
			// The mapNodes corresponds to the i'th MapNodeDO
			for (int i = 0; i < Domain.PVEStatus.CurrentMap.Nodes.Count; i++)
			{
				// Sets each node's visual state from its matching domain node, with marker i
				// paired with node i.
				_currentMapController.Nodes[i].GetComponentInChildren<PVENodeController>().SetState(Domain.PVEStatus.CurrentMap.Nodes[i], false, false);
				_currentMapController.Nodes[i].GetComponent<NodeInputHandler>().Domain = Domain.PVEStatus.CurrentMap.Nodes[i];
			}
        }
        else
        {
            Debug.LogError("No map status DO found for map " + _currentMapController.MapId);
        }


		// Focus on the current node
		FocusOnAndSelectNode(Domain.PVEStatus.CurrentMap, _currentMapController, true);

		// Message overlay info
		UpdateMessageOverlay();

		ClickCatcher.Instance.ClearWaitMessage();
		// Reports to the show chain only during the initial load; map changes after FadeInFinished
		// skip it.
		if (!Initialized)
		{
			_showWaiter.Called(OnPvEMapLoaded);
		}
	}

	/// <summary>
	/// Toggles the tray. While it is open no node is selected; closing it selects the current node
	/// again.
	/// </summary>
	private void OnMapsTrayButtonClicked(iGUIElement caller = null)
	{
		AudioPoolSystem.Instance.PlayUnitDetailsSound();

		bool showMapTray = !_view.Elements.MapsContainer.enabled;
		SetMapsTrayVisible(showMapTray);

		if (showMapTray)
		{
			_currentMapController.SelectNode(null);
		}
		else
		{
			_currentMapController.SelectNode(_currentMapController.Nodes[Domain.PVEStatus.CurrentMap.SelectedStep - 1]);
		}
	}
	
	private void SetMapsTrayVisible(bool trayOpened)
	{
		// hide buttons and node details behind tray
		_view.Elements.BMGoButton.setEnabled( ! trayOpened );
		// The details panel and battle button are hidden while the tray is open and shown when it
		// closes.
		_nodeDetails.nodeDataContainer.setEnabled( ! trayOpened );

		_view.Elements.MapsContainer.setEnabled(trayOpened); // Everything else is done in OnUpdate()

		string mapId = Domain.PVEStatus.CurrentMap.Id;

		if (trayOpened)
		{
			// Requires the tray resources to be loaded, and the current map Id must be a key in
			// _mapTrayButtons.
			_view.Elements.CallToActionIcon.image = (Texture2D)_mapTrayResources.GetFirst(MAP_BUTTON_TEXTURE_PREFIX + mapId).Get();
			_view.Elements.CallToActionTitleLabel.label.text = LocalizationManager.Instance.LocalizeString(mapId + HEADER_LOC_STRING_SUFFIX);
			_view.Elements.CallToActionTextLabel.label.text = LocalizationManager.Instance.LocalizeString(mapId +CTA_LOC_STRING_SUFFIX);

			foreach(MapButtonSmartElements btn in _mapTrayButtons.Values)
			{
				btn.Selected = false;
			}
			
			_mapTrayButtons[mapId].Selected = true;
		}

		_view.Elements.CallToActionTextContainer.setEnabled(trayOpened);
	}

	/// <summary>
	/// Shows the map about overlay. The flag set here makes the next OnUpdate unlock at once, so
	/// the press that opened it is never taken as a drag.
	/// </summary>
	private void OnInfo(iGUIElement caller = null)
	{
		AudioPoolSystem.Instance.PlayUIHelpSound();

		UpdateMessageOverlay();

		FTUEManager.getInstance().ShowPveAbout();

		_swipeInputLocked = true;
		_wasShowingInfoScreen = true;
	}
}
