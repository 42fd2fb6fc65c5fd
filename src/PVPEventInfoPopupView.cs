/*
 * Drives a tabbed popup for the current game event: an event presentation, a rank-rewards list, a
 * battle history and, when the event needs it, a leaderboard of banners. Loading happens in stages
 * gated by Waiter objects: UIC_LoadUIResources loads the reward list and presentation prefabs, the
 * first non-event tab loads four list resources on demand, and UIC_Show completes only once
 * ServerDataReady reports. Tab contents are switched only in SetTab, which also starts lazy
 * population, while UIC_Hide returns pooled rows and texture handles. Attack and revenge buttons
 * hand off to matchmaking after roster, expiry and cooldown checks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using iGUI;


public class PVPEventInfoPopupView : PopupView 
{
	public const float REWARDS_SCROLL_DELAY = 1f;
	public const float REWARDS_SCROLL_SPEED = 2f;
	/// <summary>
	/// Used both as the tween time and as the delay before the banners list is unlocked in
	/// OnBannersTabHit, so the list stays locked exactly as long as the scroll runs.
	/// </summary>
	public const float RANK_REWARDS_SCROLL_SPEED = 2f;
	public const float REWARDS_CONTAINER_FADE_DURATION = .5f;

	/// <summary>
	/// Transition info key; when present, UIC_Show opens on the rewards tab instead of the event
	/// tab.
	/// </summary>
	public const string GO_TO_REWARDS_KEY = "GO_TO_REWARDS";

	/// <summary>
	/// Substring searched for in a failure reason by ServerDataInitializationFailed; only a reason
	/// containing it shows the error and returns to the main screen.
	/// </summary>
	public const string REDIS_FAILURE_ERROR_MESSAGE = "LEADERBOARDMATCHMAKINGERROR";

	[Inject]
	private ConsumeScreenHelper _consumeScreenHelper;

	[Inject]
	private PrototypeSynergyService _synergyProxy;

	[Inject]
	private GuildHelper _guildHelper;

	/// <summary>
	/// Player id taken from a leaderboard button's userData in OnBattleButtonClicked and read again
	/// by EnemyPlayerCallback when matchmaking succeeds.
	/// </summary>
	private string SelectedPlayerId = string.Empty;

	/// <summary>
	/// Record behind the last pressed revenge button; RevengePlayerCallback reads its OpponentId,
	/// so it is set before the revenge request is sent.
	/// </summary>
	private BattleRecordDO battleRecordClicked = null;

	/// <summary>
	/// Owns the leaderboard list; initialized in UIC_OnReadyToShow with PopulateBannersAndRanks as
	/// its data callback.
	/// </summary>
	private LeaderBoardController _leaderBoardController = new LeaderBoardController();

	/// <summary>
	/// The leaderboard row, history row, rank-reward row and banners row are loaded lazily by
	/// LoadUIPopulateResources; the reward list prefab is loaded up front by LoadPrefabs.
	/// </summary>
	private const string LEADERBOARD_ITEM_SMART = "EventLeaderboardItemSmart";
	private const string HISTORY_LINE_SMART = "HistoryLineSmart";
	private const string PVP_EVENT_REWARD_LIST_SMART = "ui.PVPEventRewardsListSmart";
	private const string PVP_EVENT_RANK_HISTORY_SMART = "PVPEventRankHistorySmart";
	private const string PVP_EVENT_BANNERS_RANK_REWARDS_SMART = "PVPEventBannersRankRewardsSmart";

	public const string HISTORY_LINE_VERSUS_STRING = "HISTORY_LINE_VERSUS";

	private const string POOL_SUFFIX = "Pool";

	[Inject]
	private TimeInfo _timeInfo;

	/// <summary>
	/// Pools filled by LoadUIPopulateResources; each stays null until its load callback runs, and
	/// rows taken from it are tracked in the matching list below so UIC_Hide can return them.
	/// </summary>
	private SmartObjectPool _historySmartObjectPool;
	private SmartObjectPool _rankRewardsSmartObjectPool;
	private SmartObjectPool _bannersRankRewardsSmartObjectPool;
	
	/// <summary>
	/// Textures loaded for this popup, including those handed to the presentation and banners rows,
	/// are registered here and released in UIC_Hide.
	/// </summary>
	protected readonly List<ResourceHandle> _textureHandles = new List<ResourceHandle>();
	
	/// <summary>
	/// Prefab collection from LoadPrefabs; kept alive until UIC_Destroy calls ReleaseAll.
	/// </summary>
	private ResourceCollection _resources;

	private PVPEventSmartElements _eventDisplaySmartElements;

	private UnitDO _hotlinkUnit;

	/// <summary>
	/// Set once history rows are built; PopulateBattleHistory skips the request while it is true,
	/// and UIC_Hide clears it so a later showing fetches again.
	/// </summary>
	private bool _battlesReceived = false;

	private GameEventDO _currentGameEvent;

	/// <summary>
	/// _uiPopulateResourcesLoaded turns true when all four lazy resources have reported;
	/// _rankRewardsPopulated stops PopulateRankRewards running twice and is reset in UIC_Show.
	/// </summary>
	private bool _uiPopulateResourcesLoaded = false;
	private bool _rankRewardsPopulated = false;

	private List<GameObject> _historyElementsToClean = new List<GameObject>();
	private List<GameObject> _rankRewardsElementsToClean = new List<GameObject>();
	private List<GameObject> _bannersRankRewardsElementsToClean = new List<GameObject>();

	private PVPEventInfoPopupElements Elements { get { return (PVPEventInfoPopupElements) _elements; } }

	/// <summary>
	/// Cooldown added to a battle record's Timestamp; until server-adjusted time passes that sum,
	/// the same opponent cannot be attacked again from the leaderboard.
	/// </summary>
	private int BATTLE_DOUBLE_TAP_TIME_RESTRICTION 		= 86400;

	private enum PVPEventInfoTab
	{
		BANNERS,
		EVENT,
		REWARDS,
		BATTLES
	};

	/// <summary>
	/// Resets the per-showing flags and fetches the Domain from the injector when injection left it
	/// null, before the base initialization runs.
	/// </summary>
	public override bool UIC_Initialize (UIC_Callback callback)
	{
		SetPrefab ("PVPEventInfoPopupV");
		_battlesReceived = false;
		_rankRewardsPopulated = false;

		if (_domain == null) {
			_domain = Injector.Instance.Get<Domain>();
		}

		return base.UIC_Initialize (callback);
	}

	public override bool UIC_Destroy(UIC_Callback callback)
	{
		if(_eventDisplaySmartElements != null)
		{
			_eventDisplaySmartElements.OnParentWindowDestroy();
		}

		if (_resources != null)
		{
			_resources.ReleaseAll();
			_resources = null;
		}

		return base.UIC_Destroy(callback);
	}

	/// <summary>
	/// Each waiter is armed with Wait before its trigger runs and is released when the named method
	/// reports through Called, which then runs the OnFinished callback.
	/// </summary>
	private readonly Waiter _loadUIResourcesWaiter = new Waiter();
	private readonly Waiter _loadUIPopulateResourcesWaiter = new Waiter();
	private readonly Waiter _showUIResourcesWaiter = new Waiter();

	public override bool UIC_LoadUIResources (UIC_Callback callback = null)
	{
		if (!base.UIC_LoadUIResources ()) {
			return false;
		}
		
		// The waiter is armed before LoadPrefabs starts so an immediate completion still reaches
		// the callback; the report itself comes from PrefabsLoaded.
		_loadUIResourcesWaiter.Wait (LoadPrefabs).OnFinished (() => {
			callback(this, true);
		});

		_currentGameEvent = GetTransitionInfoItem("current-game-event") as GameEventDO;

		// A missing event aborts with false before any prefab is requested, since LoadPrefabs
		// reads the event's prefab names.
		if (_currentGameEvent == null)
		{
			Log.Error("Invalid current game event. Can not be null.");
			return false;
		}

		LoadPrefabs();

		return true;
	}

	private void LoadUIPopulateResources(System.Action callback = null)
	{
		// Four reports are expected, one from the leaderboard controller and one from each of the
		// three pools, in any order; only after the fourth does the flag turn true and the
		// callback run.
		_loadUIPopulateResourcesWaiter.Wait(SmartObjectPoolReady, 4).OnFinished(() => 
		{
			_uiPopulateResourcesLoaded = true;
			if(callback != null) {
				callback();
			}
		});

		_leaderBoardController.LoadResource(LEADERBOARD_ITEM_SMART, () =>
		{
			SmartObjectPoolReady();
		});

		SmartObjectPool.GetOrCreateSmartObjectPool (HISTORY_LINE_SMART,
			(SmartObjectPool pool) =>
			{
				_historySmartObjectPool = pool;
				SmartObjectPoolReady();
			});

		SmartObjectPool.GetOrCreateSmartObjectPool(PVP_EVENT_RANK_HISTORY_SMART,
			(SmartObjectPool pool) =>
			{
				_rankRewardsSmartObjectPool = pool;
				SmartObjectPoolReady();
			});

		SmartObjectPool.GetOrCreateSmartObjectPool(PVP_EVENT_BANNERS_RANK_REWARDS_SMART,
			(SmartObjectPool pool) =>
			{
				_bannersRankRewardsSmartObjectPool = pool;
				SmartObjectPoolReady();
			});
	}

	/// <summary>
	/// Shared completion reporter for all four lazy loads; each call counts once toward the waiter.
	/// </summary>
	private void SmartObjectPoolReady()
	{
		_loadUIPopulateResourcesWaiter.Called(SmartObjectPoolReady);
	}

	private void LoadPrefabs()
	{
		// Requests the reward list prefab, the event's own presentation prefab and, if one is
		// named, its splash image in a single batch.
		List<string> smartObjectNames = new List<string>();

		smartObjectNames.Add(PVP_EVENT_REWARD_LIST_SMART);
		smartObjectNames.Add(_currentGameEvent.EventPrefabName);

		if (!string.IsNullOrEmpty(_currentGameEvent.SplashScreenImageName))
		{
			smartObjectNames.Add(_currentGameEvent.SplashScreenImageName);
		}

		// The error handler only logs; it does not report to the load waiter.
		ResourceCache.Instance.GetResources(
			smartObjectNames,
			PrefabsLoaded,
			null,
			(resError, payload) => { this.LogError ("Could not load ally screen assets for pve map! Quit!"); });
	}

	/// <summary>
	/// Wires the presentation: its PVPEventSmartElements component receives the event, the reward
	/// list prefab, the view-all handler and the shared texture handle list, then the prefab is
	/// moved under the presentation root. Reporting to the waiter last means the view is declared
	/// loaded only after this wiring.
	/// </summary>
	private void PrefabsLoaded(ResourceCollection resources, List<object> payload)
	{
		_resources = resources;

		var prefab =  (GameObject) _resources.GetFirst(PVP_EVENT_REWARD_LIST_SMART).Get();
		var objectPrefab =  (GameObject) _resources.GetFirst(_currentGameEvent.EventPrefabName).Get();

		_eventDisplaySmartElements = objectPrefab.GetComponent<PVPEventSmartElements>();

		_eventDisplaySmartElements.Configure(_currentGameEvent, prefab, OnViewAllButtonTouched, this._textureHandles);
		AttachPVPEventPresentationToPopup(objectPrefab);

		// Show splash image if needed
		Elements.PresentationBackgroundSpashImage.enabled = _currentGameEvent.GameEventType.Equals(GameEventDO.GameType.KING_OF_THE_HILL);

		_loadUIResourcesWaiter.Called(LoadPrefabs);
	}

	private bool ThisPopupHandlesLeaderboard()
	{
		return _currentGameEvent.EventRequiresLeaderboard;
	}

	private void AttachPVPEventPresentationToPopup(GameObject presentationPrefab)
	{
		// Activated before being pushed as a list item and reparented into the presentation root.
		presentationPrefab.SetActive(true);
		
		SmartObjectUtil.PushListItemWithAllocatedElement<PVPEventSmartElements>(Elements.EventPresentationRoot, presentationPrefab, -2);
		presentationPrefab.GetComponent<iGUIElement>().forceReparentToContainer(Elements.EventPresentationRoot, true);
	}

	/// <summary>
	/// Runs after loading and before showing: the leaderboard controller gets the main list box,
	/// the attack handler and PopulateBannersAndRanks, and labels are localized for whichever tab
	/// bar matches the event.
	/// </summary>
	public override void UIC_OnReadyToShow () 
	{
		base.UIC_OnReadyToShow ();
		_eventDisplaySmartElements.OnReadyToShow();

		_leaderBoardController.Initialize (_domain, Elements.MainListBox,
		                                   OnBattleButtonClicked, _currentGameEvent, PopulateBannersAndRanks);
		

		// An event-specific title key wins; a null or empty key falls back to the generic title.
		if (!String.IsNullOrEmpty (_currentGameEvent.WindowTitleLocKey)) {
			Elements.TitleLabel.label.text = _localizationManager.Localize(_currentGameEvent.WindowTitleLocKey);
		} else {
			Elements.TitleLabel.label.text = _localizationManager.Localize ("PVP_EVENT_TODAYS_EVENT");
		}

		Elements.PVPEventInfoPopup_EnterButton.label.text = _localizationManager.Localize("PVE_EVENT_MAP_ENTER");

		// Two tab bars exist; only the one matching the event's leaderboard flag gets labels and
		// is enabled, and UIC_Show and SetTab pick the same bar by the same test.
		if (ThisPopupHandlesLeaderboard()) {
			Elements.EventButton.label.text = _localizationManager.Localize ("PVP_EVENT_DETAILS");
			Elements.BattlesButton.label.text = _localizationManager.Localize ("PVP_EVENT_BATTLES");
			Elements.RewardsButton.label.text = _localizationManager.Localize ("PVP_EVENT_ALL_REWARDS");

			Elements.TabContainerIncludingLeaderboard.enabled = true;
			Elements.TabContainterNoLeaderboard.enabled = false;
		} else {
			Elements.EventButtonNoLeaderboard.label.text = _localizationManager.Localize ("PVP_EVENT_DETAILS");
			Elements.BattlesButtonNoLeaderboard.label.text = _localizationManager.Localize ("PVP_EVENT_BATTLES");
			Elements.RewardsButtonNoLeaderboard.label.text = _localizationManager.Localize ("PVP_EVENT_ALL_REWARDS");

			Elements.TabContainerIncludingLeaderboard.enabled = false;
			Elements.TabContainterNoLeaderboard.enabled = true;
		}

		Elements.PVPEventInfoPopup_RankRewardsLabel.label.text = _localizationManager.Localize ("PVP_EVENT_RANK_REWARDS");
		Elements.PVPEventInfoPopup_RankRewardsInstructionLabel.label.text = _localizationManager.Localize ("PVP_EVENT_TIER_REWARDS_EVENT_END");

		Elements.TitleRankLabel.label.text =  _localizationManager.Localize("LEADERBOARD_RANK");
		Elements.TitleNameLabel.label.text = _localizationManager.Localize("LEADERBOARD_NAME");
		Elements.TitleBannersLabel.label.text = _localizationManager.Localize("PVP_EVENT_BANNERS");

		Elements.BottomGameChangerContainer.enabled = _currentGameEvent.EventShouldShowBottomBarOnPresentation;

		Elements.TopScrollButton.clickUpCallback = OnTopScrollButtonUp;
		Elements.BottomScrollButton.clickUpCallback = OnBottomScrollButtonUp;
		Elements.TopScrollButton.clickDownCallback = OnScrollButtonDown;
		Elements.BottomScrollButton.clickDownCallback = OnScrollButtonDown;

		Elements.TopScrollButton.addAction<SetElementToWhiteOnMouseOutAction>("onMouseOut");
		Elements.BottomScrollButton.addAction<SetElementToWhiteOnMouseOutAction>("onMouseOut");

		Elements.TopScrollButton.addAction<SetElementToWhiteOnMouseOutAction>("onEnable");
		Elements.BottomScrollButton.addAction<SetElementToWhiteOnMouseOutAction>("onEnable");

		// Scroll buttons start hidden; UIC_Update enables them on the event tab when the
		// presentation list can scroll.
		Elements.TopScrollButton.enabled = false;
		Elements.BottomScrollButton.enabled = false;
	}

	/// <summary>
	/// The show callback waits for ServerDataReady. The rewards and event branches report it at
	/// once; the leaderboard branch leaves it to SetTab, which passes ServerDataReady to
	/// RequestLeaderBoardData, so showing completes with the leaderboard request.
	/// </summary>
	public override bool UIC_Show (UIC_Callback callback) 
	{
		_showUIResourcesWaiter.Wait(ServerDataReady).OnFinished(() => {
			callback(this, true);
		});

		_eventDisplaySmartElements.OnShow();

		Elements.PVPEventInfoPopup_RulesLabel.label.text = _localizationManager.Localize(_currentGameEvent.DescriptionKey);
		ResourceCacheUtil.LoadTextureIntoIGUIImage(_currentGameEvent.TextureKey, Elements.PVPEventInfoPopup_GalleryImage, _textureHandles, null, null, true);

		Elements.PVPEventInfoPopup_EnterButton.clickUpCallback = OnEnterButton;
		Elements.CloseButton.clickUpCallback = OnClose;

		if (ThisPopupHandlesLeaderboard()) {
			Elements.EventButton.clickUpCallback = OnEventInfoTabHit;
			Elements.BannersButton.clickUpCallback = OnBannersTabHit;
			Elements.BattlesButton.clickUpCallback = OnBattlesTabHit;
			Elements.RewardsButton.clickUpCallback = OnRewardsTabHit;
		} else {
			Elements.EventButtonNoLeaderboard.clickUpCallback = OnEventInfoTabHit;
			Elements.BattlesButtonNoLeaderboard.clickUpCallback = OnBattlesTabHit;
			Elements.RewardsButtonNoLeaderboard.clickUpCallback = OnRewardsTabHit;
		}
				
		Elements.PVPEventInfoPopup_GalleryButton.clickUpCallback = OnCodexButton;

		// Cleared on each show so the first non-event tab rebuilds the rank reward rows that
		// UIC_Hide returned to the pool.
		_rankRewardsPopulated = false;
		_eventDisplaySmartElements.InitiailizeRankRewardColumns(_currentGameEvent, this);

		if (HasTransitionInfoItem("GO_TO_LEADERBOARD"))
		{
			// Marks the leaderboard request as part of view initialization before OnBannersTabHit
			// triggers it.
			_leaderBoardController._leaderboardServerDataPendingDuringViewInitializing = true;

			OnBannersTabHit ();
		} 
        else if (HasTransitionInfoItem(GO_TO_REWARDS_KEY))
        {
             // Force the rewards tab to preselect.
             OnRewardsTabHit();

            ServerDataReady();
        } 
		else {
			OnEventInfoTabHit (null);
			ServerDataReady();
		}

		GlobalUi.Instance.Top.SetTrophiesSelected(true);
		return base.UIC_Show ();
	}

	private void ServerDataReady()
	{
		_showUIResourcesWaiter.Called(ServerDataReady);
	}

	public override void UIC_OnFadeInComplete ()
	{

	}

	/// <summary>
	/// Tears down per-showing content: stops the banners scroll tween, releases and forgets every
	/// texture handle, clears the leaderboard and returns pooled rows to their pools.
	/// </summary>
	public override bool UIC_Hide (UIC_Callback callback) 
	{	
		AudioPoolSystem.Instance.PlayPopupCloseSound();

		if(_eventDisplaySmartElements != null)
		{
			_eventDisplaySmartElements.OnHide();
		}

		if(Elements != null)
		{
			iTweeniGUI.Stop(Elements.PVPEventInfoPopup_BannersRankRewardsList.gameObject);
		}
		else
		{
			this.LogError("The view is null");
		}

		foreach (var handle in _textureHandles) {
			handle.Release ();
		}
		_textureHandles.Clear ();

		_leaderBoardController.Clean();

		CleanList(_historySmartObjectPool, _historyElementsToClean);
		// Cleared so the next OnBattlesTabHit or OnBannersTabHit requests history again.
		_battlesReceived = false;
		CleanList(_rankRewardsSmartObjectPool, _rankRewardsElementsToClean);
		CleanList(_bannersRankRewardsSmartObjectPool, _bannersRankRewardsElementsToClean);

		GlobalUi.Instance.Top.SetTrophiesSelected(false);

		return base.UIC_Hide (callback);
	}

	/// <summary>
	/// Each frame, on the event tab with a leaderboard-based presentation, copies the presentation
	/// list's scroll limits onto the two scroll buttons; while that list is locked the buttons keep
	/// their previous state.
	/// </summary>
	public override void UIC_Update () 
	{
		_eventDisplaySmartElements.OnUpdate();
		
		if (Elements.EventInfoTabContents.enabled)
        {
			// The cast gives null for a presentation of any other type, so the null check below
			// skips both that case and a null field.
			var leaderboardEventElements = _eventDisplaySmartElements as GlobalLeaderboardBasedPVPEventSmartElements;
            if (leaderboardEventElements != null ) 
			{
				if (!leaderboardEventElements.EventRewardsListBox.isLocked )
				{
					Elements.TopScrollButton.enabled = leaderboardEventElements.CanScrollUp();
					Elements.BottomScrollButton.enabled = leaderboardEventElements.CanScrollDown();
				}
			}
        }

		base.UIC_Update ();
	}

	#region Listeners
	public override void UIC_OnScrimClicked() 
	{
		OnClose(null);
	}
	
	private void OnClose(iGUIElement caller = null) 
	{
		AudioPoolSystem.Instance.PlayPopupCloseSound();

		Destroy ();
	}

	private void ServerDataInitializationFailed(string reason)
	{
		// Only a reason containing REDIS_FAILURE_ERROR_MESSAGE is handled, by showing a generic
		// service error and leaving for the main screen; any other reason is dropped here.
		if (reason.Contains (REDIS_FAILURE_ERROR_MESSAGE) )
		{
			(_messageManager ?? Injector.Instance.Get<MessageManager>()).ShowMessage (
				_localizationManager.Localize("ERROR_SERVICE_CALL_FAILED_TITLE"), 
				_localizationManager.Localize("ERROR_SERVICE_CALL_FAILED_MESSAGE"),
				null, 
				string.Empty,
				false,
				false
				);

			StateController.Instance.EnterState<MainScreenState>(null, BusyOverlay.BusyOverlayMode.disabled, 0, "CLICKCATCHER_WAIT");
		}
	}

	/// <summary>
	/// Returns each tracked row to its pool and empties the list; with an empty list the pool is
	/// not dereferenced, so a pool that never loaded is not touched.
	/// </summary>
	private void CleanList(SmartObjectPool pool, List<GameObject> toClean) {
		foreach (var element in toClean) {
			pool.CleanElement(element);
		}
		toClean.Clear();
	}
	
	/// <summary>
	/// Opens the gallery with the event's first FACTION game changer, or the first GROUP one when
	/// there is no FACTION one; with neither, it opens with an empty transition table. The popup is
	/// then destroyed.
	/// </summary>
	private void OnCodexButton(iGUIElement element) 
	{
		AudioPoolSystem.Instance.PlayUIBigButtonClick();
		
		var transitionValues = new Hashtable();
		
		var gameChangers = new List<GameChangerDO>();
		gameChangers.AddRange(_currentGameEvent.FindGameChangersOfType(GameEventDO.GameChangerTypes.FACTION));
		gameChangers.AddRange(_currentGameEvent.FindGameChangersOfType(GameEventDO.GameChangerTypes.GROUP));

		if (gameChangers.Count > 0)
		{
			transitionValues = new Hashtable {
				{"GAME_CHANGER_TYPE", gameChangers[0].Type},
				{"GAME_CHANGER_VALUE", gameChangers[0].Values}
			};
		}
		
		UIC.ShowView<GalleryPopupView>(transitionValues);
		Destroy ();
	}

	/// <summary>
	/// The tab sound plays only for a real tap on a tab not already showing; calls from code pass
	/// null and stay silent.
	/// </summary>
	private void OnEventInfoTabHit(iGUIElement element = null) 
	{
		if(element != null && !Elements.EventInfoTabContents.enabled)
		{
			AudioPoolSystem.Instance.PlayUITabSound();
		}
		
		SetTab(PVPEventInfoTab.EVENT);
	}
	/// <summary>
	/// Scrolls the rewards list to the row whose RankAward is this same reward object; with several
	/// matches the last sets the position, and with none the scroll is unchanged. The rewards tab
	/// opens either way.
	/// </summary>
	public void SelectRankReward(GameEventRankAwardDO reward) 
	{
		foreach (var item in Elements.PVPEventInfoPopup_RankRewardsList.items) 
		{

			PVPEventRankHistorySmartElements s = item.GetComponent<PVPEventRankHistorySmartElements>();

			if(s != null && s.RankAward == reward)
			{
				var y = item.rect.y;
				Elements.PVPEventInfoPopup_RankRewardsList.setVerticalScrollPosition(y);
			}
		}
		
		SetTab(PVPEventInfoTab.REWARDS);
	}

	/// <summary>
	/// Handler passed to the presentation in PrefabsLoaded; its view-all action opens the rewards
	/// tab.
	/// </summary>
	void OnViewAllButtonTouched()
	{
		OnRewardsTabHit(null);
	}

	private void OnRewardsTabHit(iGUIElement element = null) 
	{
		if(element != null && !Elements.RewardsContents.enabled)
		{
			AudioPoolSystem.Instance.PlayUITabSound();
		}

		SetTab(PVPEventInfoTab.REWARDS);
	}

	/// <summary>
	/// Also starts the battle history request, then animates the banners list from the top to the
	/// first row whose award range includes the player's rank, stopping at that row.
	/// </summary>
	private void OnBannersTabHit(iGUIElement element = null) 
	{
		if(element != null && !Elements.LeaderboardTabContents.enabled)
		{
			AudioPoolSystem.Instance.PlayUITabSound();
		}

		PopulateBattleHistory();

		foreach (var item in Elements.PVPEventInfoPopup_BannersRankRewardsList.items) 
		{
			PVPEventBannersRankRewardsSmartElements s = item.GetComponent<PVPEventBannersRankRewardsSmartElements>();

			if(s != null && s.RankAward.IntersectsPlayersRank(_currentGameEvent.PlayerRank))
			{
				var y = item.rect.y;
				Elements.PVPEventInfoPopup_BannersRankRewardsList.isLocked = true;
				// The tween drives setVerticalScrollPosition from 0 to the row's y, ignoring time
				// scale; for a row at y 300 the list moves from 0 to 300 over 2 seconds while
				// locked.
				iTweeniGUI.ValueTo(Elements.PVPEventInfoPopup_BannersRankRewardsList.gameObject, new Hashtable() { { "time", RANK_REWARDS_SCROLL_SPEED }, { "ignoretimescale", true },
					{ "from", 0 }, { "to", y },{ "onUpdate", "setVerticalScrollPosition" }, { "easetype", iTweeniGUI.EaseType.easeInOutCirc } 
				});

			
				Elements.PVPEventInfoPopup_BannersRankRewardsList.Invoke(() => { Elements.PVPEventInfoPopup_BannersRankRewardsList.isLocked = false; }, RANK_REWARDS_SCROLL_SPEED);
				break;
			}
		}

		SetTab(PVPEventInfoTab.BANNERS);
	}

	/// <summary>
	/// Builds one pooled row per rank award in event order and tracks each for UIC_Hide;
	/// refreshRect afterwards lets the list recompute its size.
	/// </summary>
	private void PopulateRankRewards()
	{
		foreach (var reward in _currentGameEvent.RankAwards)
		{
			var element = _rankRewardsSmartObjectPool.GetElement();
			var smartElements = SmartObjectUtil.PushListItemWithAllocatedElement<PVPEventRankHistorySmartElements>(Elements.PVPEventInfoPopup_RankRewardsList, element);

			smartElements.gameObject.SetChildrenActive(true);

			_rankRewardsElementsToClean.Add(element);
			smartElements.SetData(reward);
		}
		
		Elements.PVPEventInfoPopup_RankRewardsList.refreshRect();

		_rankRewardsPopulated = true;
	}

	/// <summary>
	/// Callback given to the leaderboard controller. Fills the player's name, rank and banners with
	/// delta, sends the leaderboard-visit telemetry once per session and builds one banners row per
	/// rank award; the rank label is hidden when the event marks the player unranked.
	/// </summary>
	private void PopulateBannersAndRanks()
	{
		// Guards against the callback arriving while Elements is null.
		if(Elements == null)
		{
			return;
		}


		this.Elements.PlayerNameLabel.label.text = _domain.Leaderboard.PlayerName;
		this.Elements.PlayerRankLabel.label.text = _domain.Leaderboard.PlayerRank.ToString();
		this.Elements.PlayerRankLabel.enabled = _currentGameEvent.PlayerIsRanked;
	

		int bannerDelta = 0;

		// The delta comes from the domain's currently active event, not from _currentGameEvent.
		var currentEvent = _domain.GameEvents.CurrentActiveEvent;

		bannerDelta = currentEvent.BannerDelta;
	

		var deltaString = string.Empty;
		// The delta is appended in brackets with an explicit sign: 120 banners with delta 5 shows
		// "120 (+5)", delta -3 shows "120 (-3)", and delta 0 shows just "120".
		if ( bannerDelta != 0 ){
			var plus = bannerDelta > 0? "+" : string.Empty;
			deltaString = " (" + plus + bannerDelta.ToString() + ")";
		}

		this.Elements.PlayerTrophiesLabel.label.text = _domain.Leaderboard.PlayerBanners.ToString() + deltaString;

		//main_leaderboard_extra
		if (!_domain.SessionData.HasReportedLeaderboardVisit) 
		{
			// The session flag makes this telemetry fire at most once per session.
			_synergyProxy.SendGameTelemetryEvent(TelemetryEventKey.LEADERBOARD_VISITED, SynergyTrackingEventKey.NONE, string.Empty, SynergyTrackingEventKey.NONE, string.Empty, SynergyTrackingEventKey.NONE, string.Empty);
			_domain.SessionData.HasReportedLeaderboardVisit = true;
		}
		
		// Holds the last pushed row so its separator can be hidden; stays null when the event has
		// no rank awards.
		PVPEventBannersRankRewardsSmartElements lastAward = null;

		foreach (var award in _currentGameEvent.RankAwards)
		{
			var element = _bannersRankRewardsSmartObjectPool.GetElement();
			lastAward = SmartObjectUtil.PushListItemWithAllocatedElement<PVPEventBannersRankRewardsSmartElements>(Elements.PVPEventInfoPopup_BannersRankRewardsList, element);

			lastAward.gameObject.SetChildrenActive(true);

			_bannersRankRewardsElementsToClean.Add(element);
			lastAward.SetData(award, _currentGameEvent.PlayerRank, this, this._textureHandles);
		}

		if(lastAward != null)
		{
			// Remove the last separator
			lastAward.HideSeparator();
		}

		this.Elements.PVPEventInfoPopup_BannersRankRewardsList.refreshRect();
	}

	/// <summary>
	/// Requests the event's battle history until it has been received; success builds rows in
	/// PopulateBattles and failure goes to ServerDataInitializationFailed.
	/// </summary>
	private void PopulateBattleHistory() // Load Battle History
	{
		if (_battlesReceived == false) {
			Services.GetHistory(new ServiceActions { 
				                        Completed = PopulateBattles,
				                        Failed = ServerDataInitializationFailed
				},
				new Protos.BattleHistoryRequest () { EventId = _currentGameEvent.Id });
		}
	}

	private void OnBattlesTabHit(iGUIElement element = null) 
	{
		if(element != null && !Elements.MyBattlesContents.enabled)
		{
			AudioPoolSystem.Instance.PlayUITabSound();
		}

		PopulateBattleHistory();
		SetTab(PVPEventInfoTab.BATTLES);
	}

	/// <summary>
	/// Enables only the chosen tab's contents and highlights its button and background on whichever
	/// bar is active; the no-leaderboard bar has no banners button. Scroll buttons are hidden on
	/// every switch.
	/// </summary>
	private void SetTab(PVPEventInfoTab tab)
	{
		Elements.EventInfoTabContents.setEnabled(tab == PVPEventInfoTab.EVENT);
		Elements.LeaderboardTabContents.setEnabled(tab == PVPEventInfoTab.BANNERS);
		Elements.MyBattlesContents.setEnabled(tab == PVPEventInfoTab.BATTLES);
		Elements.RewardsContents.setEnabled(tab == PVPEventInfoTab.REWARDS);

		Elements.TopScrollButton.enabled = false;
		Elements.BottomScrollButton.enabled = false;

		if(ThisPopupHandlesLeaderboard())
		{
			Elements.EventButton.setColor(tab == PVPEventInfoTab.EVENT ? Color.white : Color.gray);
			Elements.BannersButton.setColor(tab == PVPEventInfoTab.BANNERS? Color.white : Color.gray);
			Elements.BattlesButton.setColor(tab == PVPEventInfoTab.BATTLES ? Color.white : Color.gray);
			Elements.RewardsButton.setColor(tab == PVPEventInfoTab.REWARDS ? Color.white : Color.gray);

			Elements.EventTabBackground.setEnabled(tab == PVPEventInfoTab.EVENT);
			Elements.BannersTabBackground.setEnabled(tab == PVPEventInfoTab.BANNERS);
			Elements.BattlesTabBackground.setEnabled(tab == PVPEventInfoTab.BATTLES);
			Elements.RewardsTabBackground.setEnabled(tab == PVPEventInfoTab.REWARDS);

		}
		else 
		{
			Elements.EventButtonNoLeaderboard.setColor(tab == PVPEventInfoTab.EVENT ? Color.white : Color.gray);

      		Elements.BattlesButtonNoLeaderboard.setColor(tab == PVPEventInfoTab.BATTLES ? Color.white : Color.gray);
			Elements.RewardsButtonNoLeaderboard.setColor(tab == PVPEventInfoTab.REWARDS ? Color.white : Color.gray);

			Elements.EventTabBackgroundNoLeaderboard.setEnabled(tab == PVPEventInfoTab.EVENT);

			Elements.BattlesTabBackgroundNoLeaderboard.setEnabled(tab == PVPEventInfoTab.BATTLES);
			Elements.RewardsTabBackgroundNoLeaderboard.setEnabled(tab == PVPEventInfoTab.REWARDS);

		}

		// The bottom game changer bar shows only on the event tab and only if the event asks for
		// it.
		Elements.BottomGameChangerContainer.enabled = (tab == PVPEventInfoTab.EVENT && _currentGameEvent.EventShouldShowBottomBarOnPresentation);

		// Non-event tabs need the lazy list resources. The continuation builds rank rewards once
		// and, for the banners tab, requests leaderboard data with ServerDataReady as its
		// completion.
		if (tab != PVPEventInfoTab.EVENT)
		{
			// lambda function to continue tab setting after conditionally loading ui resources
			var continueCallback = new System.Action(()=>
			{
				// here would be the first place we are initializing what to display!

		   		if(!_rankRewardsPopulated) {
					PopulateRankRewards();
				}

				if(tab == PVPEventInfoTab.BANNERS)
				{
					// Leaderboard
					_leaderBoardController.RequestLeaderBoardData(ServerDataReady);
				}
			});


			// conditionally block input and repopulate the ui elements.
			if (!_uiPopulateResourcesLoaded && !_loadUIPopulateResourcesWaiter.IsWaiting())
			{
				// First call: input is blocked while the four resources load and unblocked before
				// the continuation runs. If a load is already running, neither branch matches and
				// this call's continuation is not run; the first call's continuation still runs
				// with the tab it captured.
				BlockInput(null, BusyOverlay.BusyOverlayMode.darkenedScreen, 0, "CLICKCATCHER_WAIT");
				LoadUIPopulateResources(()=>
				{
					UnblockInput();
					continueCallback();
				});
			}
			else if (_uiPopulateResourcesLoaded)
			{
				continueCallback();
			}
		}
	}

	/// <summary>
	/// Checks room for one unit and event expiry, then shows a busy overlay until the presentation
	/// controller reports through OnEnterPVPEventCompleted.
	/// </summary>
	private void OnEnterButton(iGUIElement element = null) 
	{
		AudioPoolSystem.Instance.PlayUIButtonClick();
		if (CanEnterEvent (1)) {
			ShowAsyncBlockInputBO( BusyOverlay.BusyOverlayMode.darkenedScreen , 0, "CLICKCATCHER_WAIT", null);
			_eventDisplaySmartElements.Controller.OnEnterPVPEvent(this.OnEnterPVPEventCompleted);
		}
	}

	/// <summary>
	/// Restores the colour set on press and asks the presentation to scroll its rewards up; the
	/// bottom handler passes false to scroll down.
	/// </summary>
	private void OnTopScrollButtonUp(iGUIElement caller)
	{
	((iGUIButton)caller).backgroundColor = Color.white;

	    var leaderboardEventElements = (GlobalLeaderboardBasedPVPEventSmartElements)_eventDisplaySmartElements;
	    if (leaderboardEventElements != null )
	    {
		    leaderboardEventElements.HandleEventRewardsScrolling(true);
	    }
	}

	private void OnBottomScrollButtonUp(iGUIElement caller)
	{
		((iGUIButton)caller).backgroundColor = Color.white;

	    var leaderboardEventElements = (GlobalLeaderboardBasedPVPEventSmartElements)_eventDisplaySmartElements;
	    if (leaderboardEventElements != null )
	    {
		    leaderboardEventElements.HandleEventRewardsScrolling(false);
	    }
	}

	/// <summary>
	/// Tints the pressed button yellow; the up handlers and the mouse-out action turn it back to
	/// white.
	/// </summary>
	private void OnScrollButtonDown(iGUIElement caller)
	{
		((iGUIButton)caller).backgroundColor = new Color(1f,1f,0f,1f);
	}

	/// <summary>
	/// Hides the busy overlay in every case; the popup is destroyed only when the event asks for
	/// it.
	/// </summary>
	private void OnEnterPVPEventCompleted( bool eventRequestsDestroyPopup )
	{
		HideAsyncBlockInputBO();

		if(eventRequestsDestroyPopup)
		{
			Destroy();
		}
	}
	#endregion

	#region Helpers
	/// <summary>
	/// Checks, in order, that adding unitsInRewards units stays within the roster limit and that
	/// the event is not expired. Each failure plays the error sound and shows a message, and the
	/// roster case also unblocks input; true only when both pass.
	/// </summary>
	private bool CanEnterEvent (int unitsInRewards) 
	{

		// Is our roster full?
		if (_domain.Roster.PutsOverMaxRosterSizeLimit (unitsInRewards)) {
			AudioPoolSystem.Instance.PlayUIErrorSound();
			_consumeScreenHelper.RosterFullMessage ();

			UnblockInput ();
			return false;
		}

		// Is the event expired?
		if (_currentGameEvent.Status.Equals(GameEventDO.EventStatus.EXPIRED)) {
			AudioPoolSystem.Instance.PlayUIErrorSound();
			Injector.Instance.Get<MessageManager>().ShowMessage(
				string.Empty, 
				Injector.Instance.Get<LocalizationManager>().Localize("PVP_EVENT_ENDED"),
				null, 
				string.Empty,
				false,
				false
				);
			return false;
		}

		return true;
	}
	#endregion

	#region Presenters
	/// <summary>
	/// Completion handler for the history request: one pooled row per record in domain order,
	/// tracked for UIC_Hide, then sets _battlesReceived and sends the history telemetry once per
	/// session.
	/// </summary>
	private void PopulateBattles()
	{
		foreach (var battle in _domain.BattleHistory.Records)
		{
			var element = _historySmartObjectPool.GetElement();
			var pushedelem = SmartObjectUtil.PushListItemWithAllocatedElement<HistoryLineSmartElements>(Elements.MyBattlesList, element);

			pushedelem.gameObject.SetChildrenActive(true);

			_historyElementsToClean.Add (element);

			SetHistoryLineData (pushedelem, battle);
		}

		this._battlesReceived = true;

		if (!_domain.SessionData.HasReportedBattleHistoryVisit) {
			_synergyProxy.SendGameTelemetryEvent(TelemetryEventKey.BATTLE_HISTORY_VISITED, SynergyTrackingEventKey.NONE, string.Empty, SynergyTrackingEventKey.NONE, string.Empty, SynergyTrackingEventKey.NONE, string.Empty);
			_domain.SessionData.HasReportedBattleHistoryVisit = true;
		}

		Elements.MyBattlesContents.refreshRect();
	}

	/// <summary>
	/// Sets the history line data.
	/// </summary>
	/// <param name="historyLine">History line.</param>
	/// <param name="battleRecord">Battle record.</param>
	private void SetHistoryLineData (HistoryLineSmartElements historyLine, BattleRecordDO battleRecord) 
	{
		// A guild match is recognised by the opponent's guild info being present.
		bool isGuildMatch = battleRecord.OtherPlayerGuildInfo != null;

		// Key built from three choices: guild match, who attacked, outcome. A guild match the
		// player started and won gives BATTLE_HISTORY_GUILD_ATTACK_&_WIN; a plain defence that was
		// lost gives BATTLE_HISTORY_DEFEND_&_LOSE. The [opponent], [xp] and, for guilds, [guild]
		// placeholders are then filled.
		string locKey = "BATTLE_HISTORY_" + ((isGuildMatch) ? "GUILD_" : string.Empty) + ((battleRecord.PlayerInitiatedBattle) ? "ATTACK_&_" : "DEFEND_&_") + ((battleRecord.PlayerWon) ? "WIN" : "LOSE");
		string titleMessage = _localizationManager.Localize(locKey).Replace("[opponent]", battleRecord.OpponentName).Replace("[xp]", battleRecord.WonXp.ToString());

		if(isGuildMatch)
		{
			titleMessage = titleMessage.Replace("[guild]", battleRecord.OtherPlayerGuildInfo.GuildName);
		}

		// Set the xp
		if (battleRecord.WonXp > 0) {
			// The XP label shows only for positive gains, formatted with the invariant culture.
			historyLine.XPContainer.setEnabled(true);
			historyLine.XPLabel.label.text = battleRecord.WonXp.ToString(CultureInfo.InvariantCulture);
		} else {
			historyLine.XPContainer.setEnabled(false);
		}

		// Elapsed time is server-adjusted now minus the record timestamp, rendered with the _AGO
		// suffix.
		var relativeTime = TimeUtil.RelativeTimeString(_domain.DeviceInfo.ServerAdjustedCurrentTime - battleRecord.Timestamp, "_AGO", true);

		// set the description
		historyLine.DescriptionLabel.label.text = titleMessage; 	

		//set the timestamp
		historyLine.TimeLabel.label.text = relativeTime;

		// set the battle button
		if (battleRecord.PlayerInitiatedBattle || !ThisPopupHandlesLeaderboard()) 
		{
			// Revenge is offered only for battles the opponent started, and only when the event
			// has a leaderboard.
			historyLine.BattleButton.enabled = false;
		} 
		else 
		{
			historyLine.BattleButton.enabled = true;

			if (battleRecord.RevengeAvailableTime > _domain.DeviceInfo.ServerAdjustedCurrentTime)
			{
				// Still in cooldown: the button stays clickable but turns grey, and
				// OnRevengeButton then shows the remaining time instead of attacking.
				historyLine.BattleButton.setColor(Color.gray);
			}

			// The record rides on the button so OnRevengeButton can read it back.
			historyLine.BattleButton.userData = battleRecord;
			historyLine.BattleButton.clickUpCallback = OnRevengeButton;
		}

		// Show the guild emblems only if it was a guild match and the player is a guild member.
		if (isGuildMatch && _guildHelper.IsPlayerAGuildMember()) {
			historyLine.GuildContainer.enabled = true;
			historyLine.VersusLabel.label.text = _localizationManager.Localize(HISTORY_LINE_VERSUS_STRING);
			
			// Slots swap with battle direction: the player's guild icon goes to the attacker slot
			// when the player started the battle, otherwise to the defender slot.
			string attackerEmblemBGTexturePath;
			string defenderEmblemBGTexturePath;
			if (battleRecord.PlayerInitiatedBattle) {
				attackerEmblemBGTexturePath = _domain.GuildIconList.GetIconAtIndex (_domain.Player.Guild.Icon);
				defenderEmblemBGTexturePath = _domain.GuildIconList.GetIconAtIndex (battleRecord.OtherPlayerGuildInfo.GuildIcon);
			} else {
				attackerEmblemBGTexturePath = _domain.GuildIconList.GetIconAtIndex (battleRecord.OtherPlayerGuildInfo.GuildIcon);
				defenderEmblemBGTexturePath =_domain.GuildIconList.GetIconAtIndex (_domain.Player.Guild.Icon);
			}
			
			// The winning side's emblem is green and the losing side's red; a battle the player
			// defended and won gives a red attacker and a green defender.
			if (battleRecord.PlayerInitiatedBattle) {
				if (battleRecord.PlayerWon) {
					historyLine.AttackerGuildEmblem.backgroundColor = Color.green;
					historyLine.DefenderGuildEmblem.backgroundColor = Color.red;
				} else {
					historyLine.AttackerGuildEmblem.backgroundColor = Color.red;
					historyLine.DefenderGuildEmblem.backgroundColor = Color.green;
				}
			} else {
				if (battleRecord.PlayerWon) {
					historyLine.AttackerGuildEmblem.backgroundColor = Color.red;
					historyLine.DefenderGuildEmblem.backgroundColor = Color.green;
				} else {
					historyLine.AttackerGuildEmblem.backgroundColor = Color.green;
					historyLine.DefenderGuildEmblem.backgroundColor = Color.red;
				}
			}
			
			// Emblem textures join the shared handle list so UIC_Hide releases them.
			ResourceCacheUtil.LoadTextureIntoIGUIImage (attackerEmblemBGTexturePath, 
			                                            historyLine.AttackerGuildEmblem,
			                                            _textureHandles, null, null, false );
			ResourceCacheUtil.LoadTextureIntoIGUIImage (defenderEmblemBGTexturePath, 
			                                            historyLine.DefenderGuildEmblem,
			                                            _textureHandles, null, null, false );
		} else {
			historyLine.GuildContainer.enabled = false;
		}
	}
	
	/// <summary>
	/// Reads the record from the button; after the roster and expiry checks, a revenge still in
	/// cooldown shows the remaining time, otherwise a revenge request is sent and a busy overlay
	/// shown until success or failure.
	/// </summary>
	public void OnRevengeButton(iGUIElement element)
	{
		battleRecordClicked = element.userData as BattleRecordDO;
		
		if (CanEnterEvent(1))
		{
			if (battleRecordClicked.RevengeAvailableTime > _domain.DeviceInfo.ServerAdjustedCurrentTime)
			{
				// Example: revenge available at 5000 with server time 4200 leaves 800 to format
				// into the message.
				var timeRemaining = battleRecordClicked.RevengeAvailableTime - _domain.DeviceInfo.ServerAdjustedCurrentTime;
				
				AudioPoolSystem.Instance.PlayUIButtonClick();
				
				(_messageManager ?? Injector.Instance.Get<MessageManager>()).ShowMessage (
					null, 
					string.Format(_localizationManager.Localize("PVPEVENTINFO_DOUBLE_TAP_MESSAGE"), TimeUtil.RelativeTimeString(timeRemaining, string.Empty, true)),
					null, 
					string.Empty,
					false,
					false
					);
			}
			else
			{
				AudioPoolSystem.Instance.PlayPopupCloseSound();
				// RevengePlayer
				Services.InitiateRevenge (new ServiceActions {
					Succeeded = RevengePlayerCallback,
					Failed = RevengePlayerFailed
				}, new Protos.MatchMakingRequest() {
					EnemyPlayerId = battleRecordClicked.OpponentId,
					EventId = _currentGameEvent.Id
				});
				
				ShowAsyncBlockInputBO( BusyOverlay.BusyOverlayMode.darkenedScreen , 0, "CLICKCATCHER_WAIT", null);
			}
		}
	}
	
	/// <summary>
	/// On success the matchmaking state is entered with the clicked record's opponent and this
	/// event.
	/// </summary>
	public void RevengePlayerCallback ()
	{
		var transitionValues = new Hashtable();

		transitionValues.Add("battleMode", BattleMode.PVP_EVENT);
		transitionValues.Add("opponentId", battleRecordClicked.OpponentId);
		transitionValues.Add("current-game-event",_currentGameEvent);
		
		StateController.Instance.EnterState<BattleMatchmakingScreenState>(transitionValues,
			BusyOverlay.BusyOverlayMode.rotatingTips);
	}
	
	public void RevengePlayerFailed (string msg)
	{
		// Only the overlay is removed and a warning logged; the popup stays open.
		HideAsyncBlockInputBO();
		
		this.LogWarning("PVPEventInfoPopupView RevengePlayerFailed + " + msg);
	}

	/// <summary>
	/// Leaderboard attack handler whose button userData holds the opponent id. A recent attack on
	/// the same opponent shows the cooldown remaining; otherwise the enemy player is requested,
	/// leading to EnemyPlayerCallback or FailedToFindEnemy.
	/// </summary>
	public void OnBattleButtonClicked(iGUIElement element)
	{
		SelectedPlayerId = element.userData as string;
			
		if (CanEnterEvent(1)) 
		{
			var record = GetRecentBattleDO(SelectedPlayerId);

			if(record != null)
			{
				// Example: a record with Timestamp 1000 and server time 50000 gives 1000 + 86400 -
				// 50000 = 37400 remaining.
				var timeRemaining = (record.Timestamp + BATTLE_DOUBLE_TAP_TIME_RESTRICTION) - _domain.DeviceInfo.ServerAdjustedCurrentTime;
				
				AudioPoolSystem.Instance.PlayUIButtonClick();

				(_messageManager ?? Injector.Instance.Get<MessageManager>()).ShowMessage (
					null, 
					string.Format(_localizationManager.Localize("PVPEVENTINFO_DOUBLE_TAP_MESSAGE"), TimeUtil.RelativeTimeString(timeRemaining, string.Empty, true)),
					null, 
					string.Empty,
					false,
					false
				);

				UnblockInput();
			}
			else
			{
				AudioPoolSystem.Instance.PlayUIBigButtonClick();

				Services.GetEnemyPlayer (new ServiceActions {
					Succeeded = EnemyPlayerCallback,
					Failed = FailedToFindEnemy
				}, new Protos.MatchMakingRequest() {
					EnemyPlayerId = SelectedPlayerId,
					EventId = _currentGameEvent.Id
				});
			}
		}
	}

	public void EnemyPlayerCallback ()
	{
		var transitionValues = new Hashtable();
		transitionValues.Add("battleMode", BattleMode.PVP_EVENT);
		transitionValues.Add("opponentId", SelectedPlayerId);
		transitionValues.Add("current-game-event",_currentGameEvent);

		StateController.Instance.EnterState<BattleMatchmakingScreenState>(transitionValues,
			BusyOverlay.BusyOverlayMode.rotatingTips);
	}
	
	private void FailedToFindEnemy(string error)
	{
		// A matchmaking failure closes the popup.
		Destroy ();	
	}

	#endregion

	/// <summary>
	/// Returns the first record in history order where the player attacked this opponent and
	/// Timestamp plus the cooldown is still after server-adjusted time; null when none matches,
	/// which lets the attack proceed.
	/// </summary>
	private BattleRecordDO GetRecentBattleDO(string playerId)
	{
		foreach (var record in _domain.BattleHistory.Records)
		{
			if(record.OpponentId == playerId && record.PlayerInitiatedBattle)
			{
				// Double tap rules
				if((record.Timestamp + this.BATTLE_DOUBLE_TAP_TIME_RESTRICTION) > _domain.DeviceInfo.ServerAdjustedCurrentTime)
                {
					return record;
				}
			}
		}

		return null;
	}
}
