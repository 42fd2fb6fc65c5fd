/*
 * Shows one Nexus map as a scrollable set of nodes, lets the player select and enter nodes, and
 * plays the progress, loot and map-complete animations. Loading reads the map from transition info
 * and builds the nodes through the map factory. The view's load callback is held behind a waiter
 * until the map step has reported, and after the final node the completion prefab step as well.
 * UIC_Show then focuses the camera on the current node and may open a revive prompt or start the
 * pending progress animation; after the final node it also starts the completion celebration. A
 * node input helper drives camera scrolling each frame from UIC_Update and gets this view as its
 * context, while _scrollingUnlocked holds that input back during animations and popups.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using iGUI;

public class NexusScreenView : ScreenView, INodeInputHelperContext
{
	public const string MAP_COMPLETE_RESOURCE = "vfx.fx_NexusMapComplete_pre";
	private const float MAP_COMPLETE_SHOW_DURATION = 2f;
	/// <summary>
	/// LOOT_VOMIT_DELAY is the base wait after the loot animation starts;
	/// LOOT_VOMIT_ANIMATION_DELAY is added for each item of the largest reward count in
	/// ShowMapCompleteCelebration.
	/// </summary>
	private const float LOOT_VOMIT_DELAY = 1.3f;
	private const float LOOT_VOMIT_ANIMATION_DELAY = 0.1f;
	/// <summary>
	/// Transition info keys read in UIC_LoadUIResources: SELECTED_NEXUS_MAP must hold the
	/// NexusMapDO to show, and FINAL_NODE_COMPLETED holds an optional bool.
	/// </summary>
	public static readonly string SELECTED_NEXUS_MAP = "SELECTED_NEXUS_MAP";
	public static readonly string FINAL_NODE_COMPLETED = "FINAL_NODE_COMPLETED";
	[Inject]
	private MapNodesFactory _mapFactory;
	[Inject]
	private AudioPoolSystem _audioSystem;
	/// <summary>
	/// Created in SetInputHandler once the map's 2D flag is known, so it is null until the map
	/// factory callback has run.
	/// </summary>
	private INodeInputHelper _inputHelper;
	[Inject]
	private LevelUpMessageManager _levelUpMessageManager;
	[Inject]
	private NexusTimeoutHelper _timeoutHelper;
	[Inject]
	private NexusScreenContext _context;
	private NexusMapDO _nexusMap;
	private SmartObjectPool _matchmakingRewardsSmartObjectPool;
	private MapNodes _currentMapNodes;
	private ResourceHandle _mapCompleteResourceHandle;
	private GameObject _mapCompleteObj;
	/// <summary>
	/// Set from transition info on every load. It switches the screen into map-complete mode: Enter
	/// finishes the map, scrolling stays locked and hiding awards the delayed loot.
	/// </summary>
	private bool _finalNodeCompleted;
	/// <summary>
	/// True from an enter attempt until an energy popup closes, which stops OnHandleNodeReleased
	/// from entering a node twice.
	/// </summary>
	private bool _isAlreadyTransitioning;
	/// <summary>
	/// Collects the loading steps started in UIC_LoadUIResources; each step reports back by passing
	/// its own method to Called.
	/// </summary>
	private Waiter _loadUIResourcesWaiter = new Waiter();
	/// <summary>
	/// Celebration popup guards: _celebrationWindowIsLoading is set while the popup opens and
	/// _showedRewardsAfterFinalNode once it is visible. Together they stop a second popup, and
	/// UIC_Show resets both.
	/// </summary>
	private bool _showedRewardsAfterFinalNode;
	private bool _celebrationWindowIsLoading;
	/// <summary>
	/// Gates per-frame camera input in UIC_Update. It is cleared during animations and while the
	/// view is occluded, and set again when the camera reaches its target or the view is revealed.
	/// </summary>
	private bool _scrollingUnlocked = true;
	private ResourceHandle _nodeUnlockVfx;
	/// <summary>
	/// Difference between the loot snapshot taken in EnterNode and the map's delayed rewards. It
	/// stays null when no snapshot exists and drives the loot animation.
	/// </summary>
	private RewardsBundle _diffMapLoot;

	// default constructor
	public NexusScreenView()
	{
	}

	private NexusScreenElements Elements
	{
		get
		{
			return (NexusScreenElements)_elements;
		}
	}

	public NexusMapEventDO CurrentEvent
	{
		get
		{
			return _nexusMap != null && _nexusMap.NexusEvent != null ? _nexusMap.NexusEvent : null;
		}
	}

	public override bool UIC_Initialize(UIC_Callback callback)
	{
		SetPrefab("NexusScreenV");
		// Entering a battle leaves this flag set; clearing it here lets node taps enter again.
		_isAlreadyTransitioning = false;
		return base.UIC_Initialize(callback);
	}

	public override bool UIC_LoadUIResources(UIC_Callback callback)
	{
		// The base load gets a null callback; the caller's callback is held until the waiter
		// finishes.
		if (!base.UIC_LoadUIResources(null))
		{
			return false;
		}
		// The map step is registered first, and the caller's callback runs from OnFinished instead
		// of being invoked here.
		_loadUIResourcesWaiter.Wait(DoneLoadingMapResources).OnFinished(delegate
			{
				callback.Invoke(this, true);
				return;
			});
		_nexusMap = GetTransitionInfoItem(SELECTED_NEXUS_MAP) as NexusMapDO;
		if (_nexusMap == null)
		{
			this.LogError("No Nexus map was passed in the transition info");
		}
		_finalNodeCompleted = false;
		// Only a stored bool true turns on map-complete mode; a missing key or a value of another
		// type leaves it false.
		if (TransitionInfo.ContainsKey(FINAL_NODE_COMPLETED) && TransitionInfo[FINAL_NODE_COMPLETED] is bool && (bool)TransitionInfo[FINAL_NODE_COMPLETED])
		{
			_finalNodeCompleted = true;
		}
		if (_finalNodeCompleted)
		{
			// The prefab step is registered before the requests below start, so the waiter also
			// holds the load for the completion prefab.
			_loadUIResourcesWaiter.Wait(OnMapCompletePrefabLoaded);
		}
		_mapFactory.CreateMap(_nexusMap.MapDefinition, delegate(MapNodes mapNodes)
		{
			// Set here and restored to Default in UIC_Destroy.
			Camera.main.transparencySortMode = TransparencySortMode.Orthographic;
			_currentMapNodes = mapNodes;
			SetInputHandler(_currentMapNodes.Is2D);
			// Steps are 1-based while node lists are 0-based: for CurrentNodeStep 3 the selected
			// object is Nodes[2].
			_nexusMap.SelectedStep = _nexusMap.CurrentNodeStep;
			_currentMapNodes.SelectNode(_currentMapNodes.Nodes[_nexusMap.CurrentNodeStep - 1]);
			for (int i = 0; i < mapNodes.Nodes.Count; i++)
			{
				GameObject nodeObj = mapNodes.Nodes[i];
				NodeInputHandler component = nodeObj.GetComponent<NodeInputHandler>();
				// Each node reports presses to HandleNodePressed and carries the matching node
				// data from the map.
				component.NodePressed = HandleNodePressed;
				component.Domain = _nexusMap.GetNodeAtIndex(i);
				PVENodeController pVENodeController = nodeObj.GetComponentsInChildren<PVENodeController>(true)[0];
				// The pending flag animates the current node and the one before it: with
				// CurrentNodeStep 4, indices 3 and 2 get playAnimation true.
				bool playAnimation = _context.GetHasPendingProgressAnimation() && (i == _nexusMap.CurrentNodeStep - 1 || i == _nexusMap.CurrentNodeStep - 2);
				pVENodeController.SetState(_nexusMap.GetNodeAtIndex(i), playAnimation, true);
				nodeObj.SetActive(true);
			}
			// The input helper is told about the map only after every node is configured and
			// active.
			_inputHelper.OnMapChanged();
			// A snapshot exists only when EnterNode took one; its diff with the current delayed
			// rewards becomes the loot shown by PlayLootVomitIfAppropriate.
			if (Elements.GetRewardsBundleSnapshot() != null)
			{
				_diffMapLoot = RewardsBundle.DiffRewardsBundles(Elements.GetRewardsBundleSnapshot(), _nexusMap.DelayedRewards);
			}
			Elements.SetMapDetails(_nexusMap, _finalNodeCompleted);
			// Reports the map step to the waiter, which lets the caller's load callback run.
			DoneLoadingMapResources();
		});
		if (_finalNodeCompleted)
		{
			// The error path also reports the step, so a missing prefab does not hold up the load;
			// ShowMapCompleteCelebrationText then finds no handle and skips the celebration.
			_resourceCache.GetResource("vfx.fx_NexusMapComplete_pre", delegate(ResourceHandle handle, List<object> extraPayload)
				{
					_mapCompleteResourceHandle = handle;
					OnMapCompletePrefabLoaded();
				}, null, delegate(ResourceError resError, List<object> payload)
				{
					this.LogError("[NexusScreenView] Could not load battle map complete prefab!");
					OnMapCompletePrefabLoaded();
				}, null, true);
		}
		// Node unlock effect for the progression animation. It is not tracked by the waiter and is
		// released in UIC_Destroy.
		_resourceCache.GetResource("vfx.fx_pve_nodetransition", delegate(ResourceHandle rh, List<object> payload)
			{
				_nodeUnlockVfx = rh;
			}, null, null, null, true);
		return true;
	}

	private void FocusOnAndSelectNode(IQuestMapNodeDO selectedNode, bool goImmediately = false)
	{
		_nexusMap.SelectedStep = selectedNode.Step;
		int nodeIndex = _nexusMap.FindIndexForNode(selectedNode);
		GameObject nodeObject = _currentMapNodes.Nodes[nodeIndex];
		Vector3 cameraPosition = _currentMapNodes.MapCamera.transform.position;
		Vector3 nodePosition = nodeObject.transform.position;
		// The target keeps the map camera's y and takes only the node's z, plus its x on 2D maps,
		// so the camera slides along the map.
		cameraPosition.z = nodePosition.z;
		if (_currentMapNodes.Is2D)
		{
			cameraPosition.x = nodePosition.x;
		}
		_currentMapNodes.SelectNode(nodeObject);
		Elements.SetMapNodeRewardsElements(selectedNode.Rewards);
		// Enter stays live after the final node. Otherwise it is passive unless the current step
		// is selected: with CurrentNodeStep 3, selecting step 2 disables it.
		Elements.EnterButton.passive = !_finalNodeCompleted && selectedNode.Step != _nexusMap.CurrentNodeStep;
		// The helper gets the target so UIC_Update can unlock scrolling once the camera is near
		// it. Any running camera tween is stopped before the snap or the new tween.
		_inputHelper.SetFinalCameraPosition(cameraPosition);
		iTweeniGUI.Stop(Camera.main.gameObject);
		if (goImmediately)
		{
			Camera.main.transform.position = cameraPosition;
		}
		else
		{
			iTweeniGUI.MoveTo(Camera.main.gameObject, cameraPosition, 4f);
		}
	}

	private void SetInputHandler(bool _is2D)
	{
		// Both helper kinds get their dependencies from the injector and then this view as
		// context.
		if (_is2D)
		{
			NodeInputHelper2D nodeInputHelper2D = new NodeInputHelper2D();
			Injector.Instance.Inject(nodeInputHelper2D);
			_inputHelper = nodeInputHelper2D;
		}
		else
		{
			NodeInputHelper nodeInputHelper = new NodeInputHelper();
			Injector.Instance.Inject(nodeInputHelper);
			_inputHelper = nodeInputHelper;
		}
		_inputHelper.SetContext(this);
	}

	public void ShowMapCompleteCelebrationText()
	{
		// The handle is null when the prefab failed to load, and then the celebration is skipped.
		_mapCompleteObj = (_mapCompleteResourceHandle != null) ? (_mapCompleteResourceHandle.Get() as GameObject) : null;
		if (_mapCompleteObj != null)
		{
			_coroutineCreator.StartCoroutine(ShowMapCompleteCelebration());
		}
	}

	private IEnumerator ShowMapCompleteCelebration()
	{
		// Waits frame by frame while the view is disabled or a wait message shows, and gives up
		// once no NexusScreenView is registered.
		while (!Enabled || BusyOverlay.IsAnyWaitMessageShowing())
		{
			if (UIC.GetView<NexusScreenView>(false, false) != null)
			{
				yield return null;
				continue;
			}
			yield break;
		}
		if (!Enabled)
		{
			yield break;
		}
		// Scrolling stays locked from here on, because every unlock path checks
		// _finalNodeCompleted.
		_scrollingUnlocked = false;
		PlayLootVomitIfAppropriate();
		int[] currenciesFlyUp = new int[]
		{
			_nexusMap.DelayedRewards.Units.Count,
			_nexusMap.DelayedRewards.Units.Count,
			_nexusMap.DelayedRewards.Gear.Count,
			_nexusMap.DelayedRewards.GetCurrencyCount(CurrencyEnum.Revive_Potion)
		};
		// The wait grows with the largest count: counts 3, 3, 5 and 0 give 5, so the pause is 1.3
		// + 5 × 0.1 = 1.8 seconds.
		int highestCurrencyAmount = 0;
		for (int i = 0; i < currenciesFlyUp.Length; i++)
		{
			int amount = currenciesFlyUp[i];
			highestCurrencyAmount = ((amount <= highestCurrencyAmount) ? highestCurrencyAmount : amount);
		}
		yield return new WaitForSeconds(LOOT_VOMIT_DELAY + (float)highestCurrencyAmount * LOOT_VOMIT_ANIMATION_DELAY);
		// UIC_Hide may destroy the prefab during the wait; Unity's overloaded == then reports it
		// as null and the coroutine ends.
		if (_mapCompleteObj == null)
		{
			yield break;
		}
		// The prefab is parented to the main camera at its origin, so it follows the camera and
		// needs the explicit destroy in UIC_Hide.
		_mapCompleteObj.transform.parent = Camera.main.transform;
		_mapCompleteObj.transform.localScale = Vector3.one;
		_mapCompleteObj.transform.localPosition = Vector3.zero;
		_mapCompleteObj.transform.localRotation = Quaternion.identity;
		// The screen's own UI is hidden while the completion effect plays.
		Elements.MainContainer.setEnabled(false);
		yield return new WaitForSeconds(2f);
		if (_mapCompleteObj == null)
		{
			this.Log("The Nexus Map window has been destroyed.  Leaving the show rewards coroutine.");
			yield break;
		}
		// Skipped if OnHome already opened the popup or it was already shown.
		// OnCelebrationWindowDismissed, handed to Configure, runs the level-up check.
		if (!_celebrationWindowIsLoading && !_showedRewardsAfterFinalNode)
		{
			Hashtable hashtable = new Hashtable();
			hashtable.Add("NexusMapDOKey", _nexusMap);
			NexusRewardCelebrationPopupView nexusRewardCelebrationPopupView = UIC.ShowView<NexusRewardCelebrationPopupView>(hashtable, true, OnCelebrationWindowIsVisible, BusyOverlay.BusyOverlayMode.darkenedScreen, 0f);
			nexusRewardCelebrationPopupView.Configure(OnCelebrationWindowDismissed);
			_celebrationWindowIsLoading = true;
		}
	}

	private void OnCelebrationWindowIsVisible(IView view, bool result)
	{
		// Marks the celebration as shown. After this, OnHome goes straight to the camp screen and
		// ShowMapCompleteCelebration will not open a second popup.
		_celebrationWindowIsLoading = false;
		_showedRewardsAfterFinalNode = true;
	}

	public override void UIC_OnReadyToShow()
	{
		base.UIC_OnReadyToShow();
		// The info button is wired only for maps with a chaser unit or game-changer text, the same
		// condition UIC_Show uses to open the info popup on step 1.
		if (_nexusMap.ChaserUnitId.HasValue || !string.IsNullOrEmpty(_nexusMap.GameChangerDescKey))
		{
			Elements.SetInfoCallback(BlockInput(delegate(iGUIElement element)
				{
					_audioSystem.PlayUIHelpSound();
					Hashtable hashtable = new Hashtable();
					hashtable.Add(NexusInfoPopupView.SELECTED_NEXUS_MAP_KEY, _nexusMap);
					UIC.ShowView<NexusInfoPopupView>(hashtable, true, null, BusyOverlay.BusyOverlayMode.disabled, 0f);
				}, BusyOverlay.BusyOverlayMode.disabled, 0f, "CLICKCATCHER_WAIT"));
			Elements.SetInfoEnablement(true);
		}
		else
		{
			Elements.SetInfoEnablement(false);
		}
		// After the final node, Enter finishes the map; otherwise it tries the selected node.
		// EnterNode and OnMapQuitPressed are wrapped with AsyncBlockInput and call UnblockInput
		// themselves on the paths that keep this screen.
		if (_finalNodeCompleted)
		{
			Elements.EnterButton.clickUpCallback = BlockInput(OnMapComplete, BusyOverlay.BusyOverlayMode.disabled, 0f, "CLICKCATCHER_WAIT");
		}
		else
		{
			Elements.EnterButton.clickUpCallback = AsyncBlockInput(EnterNode, BusyOverlay.BusyOverlayMode.disabled, 0f, "CLICKCATCHER_WAIT");
		}
		Elements.RetreatButton.clickUpCallback = AsyncBlockInput(OnMapQuitPressed, BusyOverlay.BusyOverlayMode.disabled, 0f, "CLICKCATCHER_WAIT");
		// The global Home action is redirected here and restored to the default in UIC_Hide.
		GlobalUi.Instance.Top.Home = new Action(OnHome);
		NexusEventColorizer.SetColor(_nexusMap);
	}

	public override void UIC_OnRevealed()
	{
		base.UIC_OnRevealed();
		// Scrolling comes back only when this view is on top and the map is not complete.
		if (this == UIC.TopMostView(ViewType.PopupMsgOrScreen, true))
		{
			if (!_finalNodeCompleted)
			{
				_scrollingUnlocked = true;
			}
		}
	}

	public override void UIC_OnOccluded(IView occludedBy)
	{
		base.UIC_OnOccluded(occludedBy);
		// Any covering view stops camera input; UIC_OnRevealed or UIC_Update unlock it later.
		_scrollingUnlocked = false;
	}

	public override bool UIC_Hide(UIC_Callback callback)
	{
		// Runs on every hide after the final node, whichever exit was used; delayed loot is
		// awarded before progress is reset.
		if (_finalNodeCompleted)
		{
			_nexusMap.AwardDelayedLootIfExists();
			_nexusMap.ResetProgressAndCompleteNexus();
			if (_mapCompleteObj != null)
			{
				UnityEngine.Object.Destroy(_mapCompleteObj);
			}
		}
		Elements.OnHidden();
		GlobalUi.Instance.Top.Home = new Action(GlobalUi.Instance.Top.DefaultHomeAction);
		return base.UIC_Hide(callback);
	}

	public override bool OnBackPressed()
	{
		// Back always heads to the PVE hub, even after the final node, and reports the press as
		// handled.
		_audioSystem.PlayUIHomeSound();
		ReturnToPVEHub();
		return true;
	}

	private void OnHome()
	{
		// There are three exits. A finished map whose rewards were not yet shown opens the
		// celebration popup over this screen. A finished map whose rewards were shown goes to the
		// camp screen. Anything else goes to the PVE hub.
		if (_finalNodeCompleted)
		{
			if (!_showedRewardsAfterFinalNode)
			{
				Hashtable hashtable = new Hashtable();
				hashtable.Add("NexusMapDOKey", _nexusMap);
				hashtable.Add("ShownOffOfMapScreen", true);
				ReturnToCampScreen(hashtable, true);
			}
			else
			{
				ReturnToCampScreen();
			}
		}
		else
		{
			ReturnToPVEHub();
		}
	}

	private void OnMapComplete(iGUIElement caller = null)
	{
		_audioSystem.PlayQuestCompletedSound();
		OnHome();
	}

	private void ReturnToCampScreen(Hashtable transitionData = null, bool showView = false)
	{
		// A level-up message takes priority, and then the navigation does not happen.
		if (!TryToShowLevelUpMessage())
		{
			// Invalidates the snapshot that UIC_LoadUIResources diffs against.
			Elements.ForceInvalidateLootSnapshot();
			if (!showView)
			{
				// With showView false the state changes to MainScreenState with the data. With
				// showView true this screen stays and the celebration popup opens, unless one is
				// already loading.
				_stateController.EnterState<MainScreenState>(transitionData, BusyOverlay.BusyOverlayMode.rotatingTips, 0f, "CLICKCATCHER_WAIT");
			}
			else if (!_celebrationWindowIsLoading)
			{
				// The ShownOffOfMapScreen key is removed before the popup receives the table.
				if (transitionData != null && transitionData.ContainsKey("ShownOffOfMapScreen"))
				{
					transitionData.Remove("ShownOffOfMapScreen");
				}
				UIC.ShowView<NexusRewardCelebrationPopupView>(transitionData, true, OnCelebrationWindowIsVisible, BusyOverlay.BusyOverlayMode.darkenedScreen, 0f);
				_celebrationWindowIsLoading = true;
			}
		}
	}

	private void ReturnToPVEHub()
	{
		if (!TryToShowLevelUpMessage())
		{
			Hashtable hashtable = new Hashtable();
			hashtable.Add("initMainScreenPopup", "SHOW_PVE_HUB_KEY");
			// Only an uncommitted map asks the main screen to show its event.
			if (!_nexusMap.Committed)
			{
				hashtable.Add("ShowNexusEvent", _nexusMap.NexusEvent.Id);
			}
			ReturnToCampScreen(hashtable);
		}
	}

	private void UnblockInputAfterEnterNodeMessage(IView view, bool result)
	{
		UnblockInput();
		_isAlreadyTransitioning = false;
	}

	private void EnterNode(iGUIElement caller = null)
	{
		if (caller != null)
		{
			_audioSystem.PlayUIButtonClick();
		}
		// Any step up to the current one may be entered; later steps are locked.
		if (_nexusMap.SelectedStep <= _nexusMap.CurrentNodeStep)
		{
			int currentEnergyCost = _nexusMap.SelectedNode.CurrentEnergyCost;
			// Set before the checks. Only the energy popup callback clears it, so after a battle
			// transition it stays set until UIC_Initialize.
			_isAlreadyTransitioning = true;
			// A cost above the energy cap opens one popup, and a cost above current energy opens
			// the buy popup. With Energy 5 and EnergyMax 30, a cost of 8 buys energy and a cost of
			// 40 hits the cap.
			if (_domain.Player.EnergyMax < currentEnergyCost)
			{
				UIC.ShowView<EnergyExceedsMaxPopupView>(null, true, UnblockInputAfterEnterNodeMessage, BusyOverlay.BusyOverlayMode.disabled, 0f);
			}
			else if (_domain.Player.Energy < currentEnergyCost)
			{
				UIC.ShowView<BuyEnergyPopupView>(null, true, UnblockInputAfterEnterNodeMessage, BusyOverlay.BusyOverlayMode.disabled, 0f);
			}
			else
			{
				// The snapshot taken here is what the next load diffs against to build
				// _diffMapLoot.
				Elements.TakeLootSnapshot(_nexusMap);
				Hashtable transitionData = new Hashtable();
				transitionData.Add("battleMode", BattleMode.PVE_NEXUS);
				transitionData.Add("map", _nexusMap);
				StateController.Instance.EnterState<BattleMatchmakingScreenState>(transitionData, BusyOverlay.BusyOverlayMode.rotatingTips, 0f, "CLICKCATCHER_WAIT");
			}
		}
		else
		{
			this.LogWarning("Not eligible to fight a locked node.");
			UnblockInput();
		}
	}

	private void OnMapQuitPressed(iGUIElement caller = null)
	{
		_audioSystem.PlayUIHomeSound();
		// A committed map needs confirmation: the popup gets OnSuccessfulMapQuit as its continue
		// action, and input unblocks in the ShowView callback.
		if (_nexusMap.Committed)
		{
			Hashtable hashtable = new Hashtable();
			hashtable.Add("NEXUS_MAP", _nexusMap);
			hashtable.Add("CONTINUE_CALLBACK_KEY", new Action(OnSuccessfulMapQuit));
			UIC.ShowView<NexusQuitMapPopupView>(hashtable, true, delegate
			{
				UnblockInput();
			}, BusyOverlay.BusyOverlayMode.disabled, 0f);
		}
		else
		{
			ReturnToPVEHub();
		}
	}

	private void OnSuccessfulMapQuit()
	{
		Elements.ForceInvalidateLootSnapshot();
		Hashtable hashtable = new Hashtable();
		hashtable.Add("initMainScreenPopup", "SHOW_PVE_HUB_KEY");
		// The event id is taken from this view's transition info under the quit popup's key, when
		// that key is present.
		if (TransitionInfo.ContainsKey(NexusQuitMapPopupView.AFTER_CONFIRM_QUIT_TRANSITION_TO_EVENT))
		{
			hashtable.Add("ShowNexusEvent", TransitionInfo[NexusQuitMapPopupView.AFTER_CONFIRM_QUIT_TRANSITION_TO_EVENT]);
		}
		_stateController.EnterState<MainScreenState>(hashtable, BusyOverlay.BusyOverlayMode.rotatingTips, 0f, "CLICKCATCHER_WAIT");
	}

	public override void UIC_Update()
	{
		if (_scrollingUnlocked)
		{
			// Each frame the helper gets the touch or left-mouse position, or null when nothing is
			// pressed.
			bool isInputDown = Input.touchCount > 0 || Input.GetMouseButton(0);
			Vector3? currentInputPosition = (!isInputDown) ? null : new Vector3?(GetCurrentInputPos());
			_inputHelper.Update(currentInputPosition);
		}
		else if (this == UIC.TopMostView(ViewType.PopupMsgOrScreen, true) && _inputHelper.IsNearFinalCameraPosition(Camera.main) && !_finalNodeCompleted)
		{
			_scrollingUnlocked = true;
		}
		base.UIC_Update();
	}

	private Vector3 GetCurrentInputPos()
	{
		// Touch wins over mouse. The method is only called while one of them is down, so the zero
		// fallback just logs a misuse.
		if (Input.touchCount > 0)
		{
			return Input.touches[0].position;
		}
		if (Input.GetMouseButton(0))
		{
			return Input.mousePosition;
		}
		this.LogWarning("No input; you're probably using this method incorrectly.");
		return Vector3.zero;
	}

	private void OnMapCompletePrefabLoaded()
	{
		// Each completion method passes itself to Called, matching the delegate it was registered
		// with.
		_loadUIResourcesWaiter.Called(OnMapCompletePrefabLoaded);
	}

	private void DoneLoadingMapResources()
	{
		_loadUIResourcesWaiter.Called(DoneLoadingMapResources);
	}

	private void HandleNodePressed(NodeInputHandler node)
	{
		// Selection and entering are not done here but in OnHandleNodeReleased.
		_inputHelper.OnNodeWasTapped(node);
	}

	public override bool UIC_Show(UIC_Callback callback)
	{
		// The celebration guards are reset for each show.
		_showedRewardsAfterFinalNode = false;
		_celebrationWindowIsLoading = false;
		Elements.MainContainer.setEnabled(true);
		// Leaves room for the global top bar.
		Root.padding.top = (int)GlobalUi.Instance.Top.AbsoluteHeight;
		// The main camera starts from the map camera's transform and jumps straight to the current
		// node.
		Camera.main.transform.position = _currentMapNodes.MapCamera.transform.position;
		Camera.main.transform.rotation = _currentMapNodes.MapCamera.transform.rotation;
		FocusOnAndSelectNode(_nexusMap.GetNodeAtIndex(_nexusMap.CurrentNodeStep - 1), true);

		// On step 1 of an unfinished map with chaser or game-changer rules, the info popup opens
		// now if the event has no tutorial message or it was already viewed. Otherwise the popup
		// is deferred to the FTUE reactive callback, which is cleared in UIC_Destroy.
		if (_nexusMap.CurrentNodeStep == 1 && !_finalNodeCompleted && (_nexusMap.ChaserUnitId.HasValue || !string.IsNullOrEmpty(_nexusMap.GameChangerDescKey)))
		{
			if (string.IsNullOrEmpty(_nexusMap.NexusEvent.TutorialMessageId) || FTUEManager.Instance.TutorialMessageHasBeenViewed(_nexusMap.NexusEvent.TutorialMessageId))
			{
				Hashtable hashtable2 = new Hashtable();
				hashtable2.Add(NexusInfoPopupView.SELECTED_NEXUS_MAP_KEY, _nexusMap);
				UIC.ShowView<NexusInfoPopupView>(hashtable2, true, null, BusyOverlay.BusyOverlayMode.disabled, 0f);
			}
			else
			{
				FTUEManager.Instance.SetReactiveCallback(delegate
					{
						Hashtable hashtable = new Hashtable();
						hashtable.Add(NexusInfoPopupView.SELECTED_NEXUS_MAP_KEY, _nexusMap);
						UIC.ShowView<NexusInfoPopupView>(hashtable, true, null, BusyOverlay.BusyOverlayMode.disabled, 0f);
					});
			}
		}

		// A pending revive takes precedence over the progress animation. The pending flag is
		// cleared right after the coroutine starts, so the animation plays once.
		if (!_finalNodeCompleted && _domain.NexusMapEventCollection.GetPendingReviveMapsSortedByEndTime().Contains(_nexusMap))
		{
			Hashtable hashtable = new Hashtable();
			hashtable.Add("NEXUS_MAP", _nexusMap);
			hashtable.Add("QUIT_MODE", NexusQuitMapPopupView.QuitMode.REVIVE);
			UIC.ShowView<NexusQuitMapPopupView>(hashtable, true, null, BusyOverlay.BusyOverlayMode.disabled, 0f);
		}
		else if (_context.GetHasPendingProgressAnimation())
		{
			_coroutineCreator.StartCoroutine(StartNodeProgressionAnimationHelper());
			_context.SetHasPendingProgressAnimation(false);
		}
		// Shows potions on hand against the cap, for example "2 / 5".
		Elements.PotionLabel.label.text = string.Format("{0} / {1}", _domain.Player.CurrencyOnHand((int)CurrencyEnum.Revive_Potion).ToString(), _domain.NexusMapEventCollection.PotionMaxCap.ToString());
		_coroutineCreator.StartCoroutine(UpdateRemainingTimeHelper());
		if (_finalNodeCompleted)
		{
			ShowMapCompleteCelebrationText();
		}
		return base.UIC_Show(callback);
	}

	public override bool UIC_Destroy(UIC_Callback callback)
	{
		// Undoes what loading set up: the FTUE callback, the camera sort mode, camera tweens, the
		// map and the unlock effect.
		FTUEManager.Instance.ClearReactiveCallback();
		Camera.main.transparencySortMode = TransparencySortMode.Default;
		iTweeniGUI.Stop(Camera.main.gameObject);
		_mapFactory.Release();
		if (_nodeUnlockVfx != null)
		{
			_nodeUnlockVfx.Release();
		}
		return base.UIC_Destroy(callback);
	}

	bool INodeInputHelperContext.CanChangeMaps(PanningDirection direction)
	{
		// Map switching is always refused, so the change and edge notifications below do nothing.
		return false;
	}

	void INodeInputHelperContext.ChangeCurrentMap(int indexDelta, PanningDirection direction)
	{
	}

	void INodeInputHelperContext.OnReachedLeftEdgeOfMap()
	{
	}

	void INodeInputHelperContext.OnReachedRightEdgeOfMap()
	{
	}

	void INodeInputHelperContext.OnNotOnEdgeOfMap()
	{
	}

	void INodeInputHelperContext.OnUpdateHorizontalScroller(float position)
	{
	}

	void INodeInputHelperContext.OnHandleNodeReleased(IQuestMapNodeDO node)
	{
		// Releases are ignored while the view is inactive.
		if (!Active)
		{
			return;
		}
		_audioSystem.PlayPVENodeSound();
		// The previous selection is read before FocusOnAndSelectNode overwrites it, so only a
		// second tap on the already selected current node enters it. For example, with step 3
		// current and selected, releasing node 3 again enters it.
		int selectedStep = _nexusMap.SelectedStep;
		FocusOnAndSelectNode(_nexusMap.GetNodeAtIndex(node.Step - 1));
		if (node.Step == _nexusMap.CurrentNodeStep && node.Step == selectedStep && !_isAlreadyTransitioning && !_finalNodeCompleted)
		{
			EnterNode();
		}
	}

	IQuestMapDO INodeInputHelperContext.CurrentMap
	{
		get
		{
			return _nexusMap;
		}
	}

	MapNodes INodeInputHelperContext.CurrentMapNodes
	{
		get
		{
			return _currentMapNodes;
		}
	}

	private void OnCelebrationWindowDismissed()
	{
		TryToShowLevelUpMessage();
	}

	private bool TryToShowLevelUpMessage()
	{
		// Returns true when the message was shown, and callers then drop their own navigation.
		if (_levelUpMessageManager.ShouldWeShowLevelUpMessage())
		{
			_levelUpMessageManager.ShowLevelUpMessage(null);
			return true;
		}
		return false;
	}

	private IEnumerator StartNodeProgressionAnimationHelper()
	{
		// Same wait as the celebration coroutine, giving up when the view is gone.
		while (!Enabled || BusyOverlay.IsAnyWaitMessageShowing())
		{
			if (UIC.GetView<NexusScreenView>(false, false) != null)
			{
				yield return null;
				continue;
			}
			yield break;
		}
		// With loot to show, the camera first jumps to the loot node, and the node animation
		// starts 1.3 seconds later.
		if (_diffMapLoot != null && !_diffMapLoot.IsEmpty())
		{
			PlayLootVomitIfAppropriate();
			yield return new WaitForSeconds(LOOT_VOMIT_DELAY);
		}
		if (Enabled)
		{
			StartNodeProgressionAnimation();
		}
	}

	private void PlayLootVomitIfAppropriate()
	{
		if (_diffMapLoot != null && !_diffMapLoot.IsEmpty())
		{
			// The loot source is the node before the current one, except on a single-node map:
			// with 5 nodes and CurrentNodeStep 4, it is Nodes[2].
			int stepsBack = (_currentMapNodes.Nodes.Count == 1) ? 1 : 2;
			GameObject lootNode = _currentMapNodes.Nodes[_nexusMap.CurrentNodeStep - stepsBack];
			Vector3 nodePosition = lootNode.transform.position;
			Vector3 cameraPosition = _currentMapNodes.MapCamera.transform.position;
			cameraPosition.z = nodePosition.z;
			if (_currentMapNodes.Is2D)
			{
				cameraPosition.x = nodePosition.x;
			}
			// Snaps the camera to that node so its screen position is valid as the particle start.
			Camera.main.transform.position = cameraPosition;
			Vector3 screenPosition = Camera.main.WorldToScreenPoint(lootNode.transform.position);
			// WorldToScreenPoint counts y from the bottom; flipping with iGUIRoot.screenHeight
			// gives a top-down y, so height 1080 and y 300 become 780.
			screenPosition.y = (float)iGUIRoot.screenHeight - screenPosition.y;
			Vector2 locationOfMapLootElements = Elements.GetLocationOfMapLootElements();
			Vector2 pos = new Vector2(screenPosition.x, screenPosition.y);
			GlobalUi.Instance.ParticleManager.PlayRewardsBundle(pos, locationOfMapLootElements, _diffMapLoot);
		}
	}

	private void StartNodeProgressionAnimation()
	{
		// Needs CurrentNodeStep of at least 2. The previous node animates at once and the current
		// one after 2, while the camera pans between them over 1 after a delay of 1.
		GameObject gameObject = _currentMapNodes.Nodes[_nexusMap.CurrentNodeStep - 2];
		GameObject gameObject2 = _currentMapNodes.Nodes[_nexusMap.CurrentNodeStep - 1];
		gameObject.GetComponentInChildren<PVENodeController>().DoProgressionAnimation(0f, _nodeUnlockVfx);
		gameObject2.GetComponentInChildren<PVENodeController>().DoProgressionAnimation(2f, _nodeUnlockVfx);
		PanBetweenNodesAnimation(gameObject, gameObject2, 1f, 1f);
	}

	private void PanBetweenNodesAnimation(GameObject fromNode, GameObject toNode, float time, float delay = 0f)
	{
		// The camera snaps to the first node's z, and its x on 2D maps, before the tween, so the
		// pan always starts from fromNode.
		iTweeniGUI.Stop(Camera.main.gameObject);
		Vector3 position = fromNode.transform.position;
		Vector3 position2 = toNode.transform.position;
		Vector3 position3 = _currentMapNodes.MapCamera.transform.position;
		if (_currentMapNodes.Is2D)
		{
			position3.z = position.z;
			position3.x = position.x;
			Camera.main.transform.position = position3;
			position3.z = position2.z;
			position3.x = position2.x;
		}
		else
		{
			position3.z = position.z;
			Camera.main.transform.position = position3;
			position3.z = position2.z;
		}
		// Locks scrolling and registers the destination, so UIC_Update unlocks scrolling when the
		// camera arrives.
		_inputHelper.SetFinalCameraPosition(position3);
		_scrollingUnlocked = false;
		GameObject gameObject = Camera.main.gameObject;
		Hashtable hashtable = new Hashtable();
		hashtable.Add("position", position3);
		hashtable.Add("time", time);
		hashtable.Add("easetype", "easeInOutQuad");
		hashtable.Add("delay", delay);
		iTweeniGUI.MoveTo(gameObject, hashtable);
	}

	private IEnumerator UpdateRemainingTimeHelper()
	{
		// Ticks once a second while active. The expired popup check runs first on every tick, and
		// the loop stops once the popup shows or the event is no longer active and unlocked.
		while (Active && _nexusMap != null)
		{
			Elements.UpdateTimerLabel();
			if (_timeoutHelper.ShowExpiredPopupIfNecessary(_nexusMap.NexusEvent, _timeoutHelper.DefaultContinueCallback()) || !_nexusMap.NexusEvent.IsActiveAndUnlocked)
			{
				break;
			}
			yield return new WaitForSeconds(1f);
		}
	}
}
