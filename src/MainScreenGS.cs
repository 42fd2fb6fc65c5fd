/*
 * Runs the main hub screen: it loads its UI view, sets the badges on the menu buttons, spawns the
 * player's squad units into a 3D scene and sends button presses to other states and popups. Two
 * Waiter gates set the startup order. The load gate needs ViewReady, AllyListDataReceived and
 * OnEnter before ReadyToShow builds the scene, and the show gate needs ReadyToShow and OnShow
 * before FadeIn runs. Loaded unit handles are kept in resHandles so that FadeIn can re-orient them
 * and CleanupScene can release them on exit. Once the fade-in completes, FadeInFinished may open
 * one interstitial and the store popup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using static EASP.Tracking;
using UnityEngine;
using iGUI;

public class MainScreenGS : GameState
{
	// The game state code reads the domain and the prefs as Domain.X and LocalPrefs.X; these are
	// the injector's ones.
	private static Domain Domain { get { return Injector.Instance.Get<Domain>(); } }
	private static LocalPrefs LocalPrefs { get { return Injector.Instance.Get<LocalPrefs>(); } }

	/// <summary>
	/// Orders squad cells by x, then by y, for the List.Sort in CreateScene. Example: (1,5) against
	/// (1,3) ties on x, so the y compare returns a positive value and (1,3) sorts first; equal x
	/// and y return 0. This order decides which grid marker each unit gets.
	/// </summary>
	public static int SquadCellSortHelper(SquadCellDO cell1, SquadCellDO cell2)
	{
		if (cell1.x.CompareTo(cell2.x) != 0)
		{
			return cell1.x.CompareTo(cell2.x);
		}
		else if (cell1.y.CompareTo(cell2.y) != 0)
		{
			return cell1.y.CompareTo(cell2.y);
		}
		return 0;
	}

	/// <summary>
	/// Transition info key checked in FadeInFinished; any non-empty value under it opens the store
	/// popup once the screen has faded in.
	/// </summary>
	public const string MAIN_SCREEN_POPUP_KEY = "popupStore";

	public MainScreenGS()
	{
		Initialized = false;

		if (NotificationManager.Instance == null)
		{
			Debug.LogWarning("Couldn't start notification manager.");
		}

		// The load gate also waits for AllyListDataReceived, which UpdateAllyBadge reports at once
		// when the ally list is fresh, and otherwise when the refresh from the server completes.
		mLoadWaiter.Wait(ViewReady).Wait(AllyListDataReceived).Wait(OnEnter).OnFinished(ReadyToShow);
		mShowWaiter.Wait(ReadyToShow).Wait(OnShow).OnFinished(FadeIn);
	}

	/// <summary>
	/// Static, so interstitials are tried only once per run of the program across all instances of
	/// this state, unlike the per-instance telemetry flag below.
	/// </summary>
	private static bool _oneTimeInterstitialsShown = false;
	public override bool CanGoHomeNow { get { return false; } }

	private readonly View<MainScreenElements> mView = new View<MainScreenElements>();

	private readonly Waiter mLoadWaiter = new Waiter();

	private readonly Waiter mShowWaiter = new Waiter();

	/// <summary>
	/// Per instance: OnShow sends the start-cash telemetry only the first time it runs on this
	/// object.
	/// </summary>
	private bool mShouldOnlyTriggerOnce = true;

	/// <summary>
	/// Counts debug-button clicks since the last FadeIn, which resets it to 0.
	/// </summary>
	private int DebugButtonClickCounter;

	/// <summary>
	/// Handles of the unit instances placed by UnitPrefabLoaded; FadeIn re-orients them, and
	/// CleanupScene releases and clears them on exit.
	/// </summary>
	private readonly List<ResourceHandle> resHandles = new List<ResourceHandle>();

	//ui initialized
	private void ViewReady()
	{
		// Starts fully transparent and disabled; FadeIn later brings it up through mView.FadeIn.
		mView.Root.opacity = 0.0f;
		mView.Enabled = false;

		// Pushes the content down by the height of the global top bar so that the two do not
		// overlap.
		mView.Root.padding.top = (int)GlobalUi.Instance.Top.AbsoluteHeight;
		mView.Root.depth = 20;

		mView.Elements.StoreLabel.label.text = LocalizationManager.Instance.LocalizeString("BUTTON_MAINSCREEN_STORE");
		mView.Elements.HistoryLabel.label.text = LocalizationManager.Instance.LocalizeString("BUTTON_MAINSCREEN_HISTORY");
		mView.Elements.HeroesLabel.label.text = LocalizationManager.Instance.LocalizeString("BUTTON_MAINSCREEN_HEROES");
		mView.Elements.PVELabel.label.text = LocalizationManager.Instance.LocalizeString("BUTTON_MAINSCREEN_QUEST");
		mView.Elements.BattleLabel.label.text = LocalizationManager.Instance.LocalizeString("BUTTON_MAINSCREEN_BATTLE");

		//Initialize buttons
		mView.Elements.BuiStoreButtonElement.clickUpCallback = OnStoreClick;
		mView.Elements.BuiHeroesButtonElement.clickUpCallback = OnHeroesClick;
		mView.Elements.BuiPveButtonElement.clickUpCallback = OnPveClick; 
		mView.Elements.BuiLeaderboardButtonElement.clickUpCallback = OnLeaderboardClick;
		mView.Elements.BuiPvpButtonElement.clickUpCallback = OnPvpClick; 
		mView.Elements.BuiAllyButtonElement.clickUpCallback = OnAllyClick;
		mView.Elements.optionsButton.clickUpCallback = OnOptionsClick;
		mView.Elements.DebugMenuButton.clickUpCallback = OnDebugMenuClick;


		//notify ui
		ShowStoreBadge(0);
		// As with the store badge above, a zero count hides the heroes, quest and battle badges at
		// startup.
		ShowHeroesBadge(0);
		ShowPveBadge(0);
		ShowPvpBadge(0);
		UpdateAllyBadge();
		// Only the sign of TrophyDelta matters here: it picks the up arrow, the down arrow or no
		// leaderboard badge.
		ShowLeaderboardBadge(Domain.Player.TrophyDelta);

		// Reports this step to the load gate; ReadyToShow runs once AllyListDataReceived and
		// OnEnter have also reported.
		mLoadWaiter.Called(ViewReady);
	}

	public void UpdateAllyBadge()
	{
		// Shows the cached request count first, so the badge has a value while a refresh is
		// pending; AllyListDataReceived redraws it later.
		ShowAllyBadge(Domain.AllyList.GetNumRequests());

		// Refreshes from the server only when the cached list is stale. The reply, or a failure,
		// runs AllyListDataReceived, which also reports to the load gate.
		if (Domain.AllyList.IsListStale())
		{
			Services.GetAllyList(new ServiceActions { Completed = AllyListDataReceived});
		}
		else
		{
			mLoadWaiter.Called(AllyListDataReceived);
		}
	}

	/// <summary>
	/// Maps a tutorial highlight to its UI element. The stamina bar is taken from the shared top UI
	/// rather than this view, and any unlisted value returns null.
	/// </summary>
	public override iGUIElement GetElementForFtue(FtueHighlightedElements elementType)
	{
		if (elementType == FtueHighlightedElements.MainScreen_QuestButton)
		{
			return mView.Elements.BuiPveButtonElement;
		}
		else if (elementType == FtueHighlightedElements.MainScreen_StoreButton)
		{
			return mView.Elements.BuiStoreButtonElement;
		}
		else if (elementType == FtueHighlightedElements.MainScreen_StaminaBar)
		{
			return GlobalUi.Instance.Top.view.Elements.StaminaFrame;
		}
		else if (elementType == FtueHighlightedElements.MainScreen_LeaderboardButton)
		{
			return mView.Elements.BuiLeaderboardButtonElement;
		}

		return null;
	}

	/// <summary>
	/// Runs the click handler for the quest, store or leaderboard button, and those handlers still
	/// return early while FTUE is overriding input. It returns true for every value, including
	/// values with no matching button.
	/// </summary>
	public override bool TriggerButtonEvent(FtueHighlightedElements elementType)
	{
		if (elementType == FtueHighlightedElements.MainScreen_QuestButton)
		{
			OnPveClick();
		}
		else if (elementType == FtueHighlightedElements.MainScreen_StoreButton)
		{
			OnStoreClick();
		}
		else if (elementType == FtueHighlightedElements.MainScreen_LeaderboardButton)
		{
			OnLeaderboardClick();
		}

		return true;
	}

	private bool mHasANewMessage;

	/// <summary>
	/// Redraws the ally badge from the domain's current count and then reports to the load gate,
	/// whether it is reached through the service call or directly from UpdateAllyBadge.
	/// </summary>
	private void AllyListDataReceived()
	{
		ShowAllyBadge(Domain.AllyList.GetNumRequests());

		mLoadWaiter.Called(AllyListDataReceived);
	}

	//scene load complete
	private void SceneReady()
	{		
		mLoadWaiter.Called(SceneReady);
	}

	//GameState interface -----------------------------------------------------
	public override void OnEnter()
	{
		// ViewReady runs as the view's startup callback.
		mView.Startup("MainScreenV", ViewReady);

		// Clears any earlier wait message and then shows an invisible click catcher, which stays
		// up until FadeInFinished clears it.
		ClickCatcher.Instance.ClearWaitMessage();
		ClickCatcher.Instance.ShowWaitMessage(ClickCatcher.ClickCatcherState.enabledInvisible);
		mLoadWaiter.Called(OnEnter);
		
		// hide home button
		GlobalUi.Instance.Top.HomeButtonActive = false;
	}

	/// <summary>
	/// Per instance, so the startup profiles end only on this object's first FadeIn.
	/// </summary>
	private bool GameStartToMainScreenTriggered;


	private GameObjectContainer unitMarkers;

	private void ReadyToShow()
	{
		// Re-registers the load gate for a later entry; this time it lists only ViewReady and
		// OnEnter, not AllyListDataReceived.
		mLoadWaiter.Wait(ViewReady).Wait(OnEnter).OnFinished(ReadyToShow);

		// Scene loading and unit spawning start here, before the show gate lets FadeIn run.
		CreateScene();

		mShowWaiter.Called(ReadyToShow);
	}

	public override void OnShow()
	{
		if (mShouldOnlyTriggerOnce)
		{
			mShouldOnlyTriggerOnce = false;
			Debug.Log("SendRequiredTelemetryEvent EVT_IGE_GAME_START_CASH_DETAIL Gems("+ Domain.Player.CurrencyOnHand(DataEnums.CURRENCY_TYPE_GEMS) + ") Gold(" + Domain.Player.CurrencyOnHand(DataEnums.CURRENCY_TYPE_COINS) + ")");
			// Gems and coins are sent as score values.
			EASPProxy.SendRequiredTelemetryEvent(EASP.Tracking.EventType.EVT_IGE_GAME_START_CASH_DETAIL,
				EventKeyType.EVT_KEYTYPE_SCORE, Domain.Player.CurrencyOnHand(DataEnums.CURRENCY_TYPE_GEMS).ToString(),
				EventKeyType.EVT_KEYTYPE_SCORE, Domain.Player.CurrencyOnHand(DataEnums.CURRENCY_TYPE_COINS).ToString(),
				EventKeyType.EVT_KEYTYPE_NONE, string.Empty);
		}

		mShowWaiter.Called(OnShow);
	}

	/// <summary>
	/// Shows at most one interstitial per call, and only after the tutorial is done: the first
	/// message, in list order, whose level requirement the player meets. A Burstly message is shown
	/// through BurstlyProxy when the proxy is set up, and it is not recorded. Any other message is
	/// skipped once its Id is stored as a LocalPrefs key, and the key is stored before its popup
	/// opens.
	/// </summary>
	private void DisplayInterstitialMessages()
	{
		if (!Domain.Player.FTUEComplete)
		{
			return;
		}

		foreach (InterstitialMessageDO interstitialMessage in Domain.InterstitialMessages.InterstitialMessages)
		{
			// Example: a message that requires level 10 is skipped for a level 9 player and
			// considered from level 10 on.
			if (Domain.Player.Level < interstitialMessage.PlayerLevelRequirement)
			{
				continue;
			}

			if (interstitialMessage.IsBurstlyMessage)
			{
				if (!BurstlyProxy.IsSetup())
				{
					continue;
				}

				Debug.Log("Showing burstly interstitial for: " + interstitialMessage.BurstlyZoneId);
				BurstlyProxy.Instance().ShowInterstitial(interstitialMessage.BurstlyZoneId, Domain.Authentication.AuthId);
				break;
			}

			// Skip messages that have already been shown
			if (LocalPrefs.HasKey(interstitialMessage.Id))
			{
				continue;
			}

			Debug.Log("Showing interstitial for: " + interstitialMessage.Id);

			// Set LocalPrefs for this interstitial message so it doesn't get shows again
			LocalPrefs.SetString(interstitialMessage.Id, "true", true);

			// Set current interstitial and show popup
			PopupManager.Instance.Show<InterstitialPopupGS>(
				new Hashtable
					{
						{ "current-interstitial", interstitialMessage },
					});

			break;
		}
	}

	private void FadeIn()
	{
		// Re-registers the show gate, so ReadyToShow and OnShow must both report again before the
		// next FadeIn.
		mShowWaiter.Wait(ReadyToShow).Wait(OnShow).OnFinished(FadeIn);

		AudioPoolSystem.Instance.StartUIMusic(true);
		GlobalUi.Instance.Top.HomeButtonActive = false;

		LoadingScreenController.Instance.Active = false;
		// Re-orients the units loaded so far; UnitPrefabLoaded also orients each unit as it
		// arrives.
		OrientBases();
		
		Transition.FadeIn<MainScreenGS>(this, mView.FadeIn, FadeInFinished, Fade.ScreenAndTopUi);
		
		// Turned on while this screen is shown; OnExit turns it off.
		EASPProxy.Instance().SetReceiptMonitoringEnabled(true);

		if (!GameStartToMainScreenTriggered)
		{
			Profile.EndProfile("LoadAssetsToMainScreen");
			Profile.EndProfile("GameStartToMainScreen");
			GameStartToMainScreenTriggered = true;
		}

		// Because of this reset, the debug menu needs two fresh clicks after each fade-in.
		DebugButtonClickCounter = 0;
	}

	private void FadeInFinished()
	{
		// The state counts as initialized only once the fade-in has completed.
		Initialized = true;

		ClickCatcher.Instance.ClearWaitMessage();

		if (!_oneTimeInterstitialsShown)
		{
			_oneTimeInterstitialsShown = true;

			DisplayInterstitialMessages();
		}

		//Seeing if stubbed out shop has been sent data to show it at game start up
		if (!string.IsNullOrEmpty(GetTransitionInfo(MAIN_SCREEN_POPUP_KEY))) 
		{
			Debug.Log("MainScreenGS FadeInFinished Show<StoreTabsScreenGS>");
			PopupManager.Instance.Show<StoreTabsScreenGS>();
		}

		if (mHasANewMessage && Domain.Player.FTUEComplete)
		{
			mHasANewMessage = false;

			MessageManager.Instance.ShowMessage(DateTime.Now.ToString("MM/dd/yyyy"), LocalizationManager.Instance.LocalizeString("MESSAGE_MOTD"), null);

		}

		MessageManager.Instance.EnableLogMessagingPopups(); // Do not move this.  See TIBR#3575.
	}

	/// <summary>
	/// Turns receipt monitoring off and releases the unit handles before the fade-out starts;
	/// Unload runs when the fade-out completes.
	/// </summary>
	public override void OnExit()
	{
		EASPProxy.Instance().SetReceiptMonitoringEnabled(false);

		CleanupScene();

		Transition.FadeOut<MainScreenGS>(this, mView.FadeOut, Unload, Fade.All);
	}

	/// <summary>
	/// Fade-out callback from OnExit. It clears Initialized and disables the view before shutting
	/// it down, while OnShutdown only shuts the view down.
	/// </summary>
	private void Unload()
	{
		Initialized = false;
		mView.Enabled = false;
		mView.Shutdown();
	}

	public override void OnShutdown()
	{
		mView.Shutdown();
	}

	/// <summary>
	/// A positive count shows the badge with that number, and zero or a negative count hides it.
	/// The heroes, quest, battle and ally badges below follow the same rule.
	/// </summary>
	public void ShowStoreBadge(int number)
	{
		if (number > 0)
		{
			mView.Elements.StoreBadgeContainer.enabled = true;
			mView.Elements.StoreBadgeLabel.label.text = number.ToString();
		}
		else
		{
			mView.Elements.StoreBadgeContainer.enabled = false;
		}
	}

	/// <summary>
	/// Example: +3 shows the up arrow, -2 shows the down arrow and 0 hides the badge.
	/// </summary>
	public void ShowLeaderboardBadge(int change)
	{
		if (change > 0)
		{
			mView.Elements.LeaderboardBadgeContainer.enabled = true;
			mView.Elements.LeaderboardBadgeImageUp.enabled = true;
			mView.Elements.LeaderboardBadgeImageDown.enabled = false;
		}
		else if (change < 0)
		{
			mView.Elements.LeaderboardBadgeContainer.enabled = true;
			mView.Elements.LeaderboardBadgeImageUp.enabled = false;
			mView.Elements.LeaderboardBadgeImageDown.enabled = true;
		}
		else
		{
			mView.Elements.LeaderboardBadgeContainer.enabled = false;
		}
	}

	public void ShowHeroesBadge(int number)
	{
		if (number > 0)
		{
			mView.Elements.HeroesBadgeContainer.enabled = true;
			mView.Elements.HeroesBadgeLabel.label.text = number.ToString();
		}
		else
		{
			mView.Elements.HeroesBadgeContainer.enabled = false;
		}
	}

	public void ShowPveBadge(int number)
	{
		if (number > 0)
		{
			mView.Elements.PveBadgeContainer.enabled = true;
			mView.Elements.PveBadgeLabel.label.text = number.ToString();
		}
		else
		{
			mView.Elements.PveBadgeContainer.enabled = false;
		}
	}

	public void ShowPvpBadge(int number)
	{
		if (number > 0)
		{
			mView.Elements.PvpBadgeContainer.enabled = true;
			mView.Elements.PvpBadgeLabel.label.text = number.ToString();
		}
		else
		{
			mView.Elements.PvpBadgeContainer.enabled = false;
		}
	}
	
	public void ShowAllyBadge(int number)
	{
		if (number > 0)
		{
			mView.Elements.AllyBadgeContainer.enabled = true;
			mView.Elements.AllyBadgeLabel.label.text = number.ToString();
		}
		else
		{
			mView.Elements.AllyBadgeContainer.enabled = false;
		}
	}
	
	//button actions -----------------------------------------------------

	private void OnOptionsClick(iGUIElement element = null)
	{
		// Each button handler below, except the debug one, ignores clicks while the tutorial
		// overrides input and plays the click sound only when it goes on.
		if (FTUEManager.getInstance().IsFtueOverridingInput())
		{
			return;
		}

		AudioPoolSystem.Instance.PlayUIBigButtonClick();

		PopupManager.Instance.Show<GameOptionsScreenGS>();  //Game options  
	}

	private void OnDebugMenuClick(iGUIElement element = null)
	{
		// Opens the debug menu only on exactly the second click since the last FadeIn, and only
		// outside Release builds: clicks 1 and 3 do nothing, and click 2 opens it.
		DebugButtonClickCounter++;
		if (DebugButtonClickCounter == 2 && !Client.Instance.GetBuildConfiguration().Equals(BuildConfiguration.Release))
		{
			AudioPoolSystem.Instance.PlayUIBigButtonClick();
			ClickCatcher.Instance.ShowWaitMessage(ClickCatcher.ClickCatcherState.enabledInvisible);
			Transition.ToState<DebugOptionsScreenGS>(null);
		}
	}

	private void OnStoreClick(iGUIElement element = null)
	{
		if (FTUEManager.getInstance().IsFtueOverridingInput())
		{
			return;
		}
		
		AudioPoolSystem.Instance.PlayUIBigButtonClick();

		PopupManager.Instance.Show<StoreTabsScreenGS>();
	}

	private void OnHeroesClick(iGUIElement element = null)
	{
		if (FTUEManager.getInstance().IsFtueOverridingInput())
		{
			return;
		}

		AudioPoolSystem.Instance.PlayUIBigButtonClick();

		Transition.ToState<EditFormationScreenGS>(null);
	}

	private void OnPveClick(iGUIElement element = null)
	{
		if (FTUEManager.getInstance().IsFtueOverridingInput())
		{
			return;
		}

		AudioPoolSystem.Instance.PlayUIBigButtonClick();

		Transition.ToState<BattleMapGS>();
	}

	private void OnLeaderboardClick(iGUIElement element = null)
	{
		if (FTUEManager.getInstance().IsFtueOverridingInput())
		{
			return;
		}

		AudioPoolSystem.Instance.PlayUIBigButtonClick();

		PopupManager.Instance.Show<LeaderboardScreenGS>();
	}

	private void OnAllyClick(iGUIElement element = null)
	{
		if (FTUEManager.getInstance().IsFtueOverridingInput())
		{
			return;
		}

		AudioPoolSystem.Instance.PlayUIBigButtonClick();

		PopupManager.Instance.Show<AllyScreenGS>();
	}

	private void OnPvpClick(iGUIElement element = null)
	{
		if (FTUEManager.getInstance().IsFtueOverridingInput())
		{
			return;
		}

		AudioPoolSystem.Instance.PlayUIBigButtonClick();

		// Example: with stamina 0, the click sound above is followed by the error sound and the
		// buy-stamina popup; with stamina 1 or more, matchmaking starts in PVP mode.
		if (Domain.Player.Stamina < 1)
		{
			AudioPoolSystem.Instance.PlayUIErrorSound();
			PopupManager.Instance.Show<BuyStaminaPopupGS>();
		}
		else
		{
			Hashtable battleTable = new Hashtable();
			battleTable.Add("battleMode", BattleMode.PVP);

			Transition.ToState<BattleMatchmakingScreenGS>(battleTable);
		}
	}

	/// <summary>
	/// With a controller given, it orients just that unit and sets its melee press callback. With
	/// none, it does the same for every unit in resHandles and logs an error for any unit without a
	/// controller.
	/// </summary>
	private void OrientBases(UnitActionsController requestedUAC = null)
	{
		if (requestedUAC != null)
		{
			requestedUAC.unitCharacterBase.OrientBaseToZAxis();
			requestedUAC.interactionHandler.SetMeleePressCallback();
		}
		else
		{
			//loop through and re-orient each character to face the z-axis once they've been loaded
			foreach (ResourceHandle resHandle in resHandles)
			{
				UnitActionsController uac = ((GameObject)resHandle.Get()).GetComponentInChildren<UnitActionsController>();
				if (uac != null)
				{
					uac.unitCharacterBase.OrientBaseToZAxis();
					uac.interactionHandler.SetMeleePressCallback();
				}
				else
				{
					Debug.LogError("Tried to call OrientBases before uac was loaded!");
				}
			}
		}
	}

	private void CreateScene()
	{
		// The scene-load callback places each squad unit on a grid marker and the giant, if there
		// is one, on the single marker. Each prefab request carries a payload of scale, marker and
		// unit for UnitPrefabLoaded.
		WorldSceneSystem.Instance.LoadScene(Config.Instance.GetClientMainScreenScene(), delegate
		{
			// Without a current scene the callback stops, so no units are placed.
			if (WorldSceneSystem.Instance.CurrentScene == null)
			{
				Debug.LogError("Current scene is missing! Cannot proceed.");
				return;
			}
			
			//find the grid box
			int count = 0;
			unitMarkers = GameObject.Find("MainScreenGrid").GetComponent<GameObjectContainer>();
			if (unitMarkers != null)
			{
				List<SquadCellDO> squadCells = Domain.Squad.Cells;
				// Sorted by x and then y, so marker order follows cell order.
				squadCells.Sort(SquadCellSortHelper);
				//place all standard units
				foreach (SquadCellDO cell in squadCells)
				{
					if (string.IsNullOrEmpty(cell.UUID))
					{
						continue;
					}
					
					string charId = cell.UUID;
					UnitDO unit = Domain.Roster.GetUnitByUuid(charId);
					if ((unit.UnitDef == null) || String.IsNullOrEmpty(unit.UnitDef.UnitPrefab))
					{
						//skip if there is no prefab
						continue;
					}

					// The marker index counts only the units actually placed, so skipped cells
					// leave no gap. Example: for cells empty, A, B, unit A gets marker 0 and unit
					// B gets marker 1.
					GameObject unitPosition = unitMarkers.relevantObjects[count];
					count++;

					List<object> extraPayload = new List<object>();
					// A zero scale tells UnitPrefabLoaded to keep the prefab's own scale.
					extraPayload.Add(Vector3.zero);
					extraPayload.Add(unitPosition);
					extraPayload.Add(unit);
					ResourceCache.Instance.GetResource(unit.UnitDef.UnitPrefab, UnitPrefabLoaded, null, ErrorLoadingUnit, extraPayload);
				}

				//if player has a giant, place the giant
				if (!String.IsNullOrEmpty(Domain.Squad.GiantUnitId))
				{
					string giantId = Domain.Squad.GiantUnitId; 
					UnitDO unit = Domain.Roster.GetUnitByUuid(giantId);
					
					List<object> extraPayload = new List<object>();
					// The giant is scaled to (2,2,2) and placed on the grid's single marker.
					extraPayload.Add(Vector3.one * 2f);
					extraPayload.Add(unitMarkers.singleObject);
					extraPayload.Add(unit);
					ResourceCache.Instance.GetResource(unit.UnitDef.UnitPrefab, UnitPrefabLoaded, null, ErrorLoadingUnit, extraPayload);
				}
			}
		});
	}

	//Unit Prefab Loaded
	void UnitPrefabLoaded(ResourceHandle resHandle, List<object> extraPayload)
	{
		// Places a loaded unit instance; extraPayload holds the scale, the marker and the unit, in
		// that order, as CreateScene builds it.
		GameObject prefab = (GameObject)resHandle.Get();
		if (prefab == null)
		{
			Debug.LogError("[MainScreenGS] Unable to load unit prefab.");
			return;
		}
		Vector3 scaleSize = (Vector3)extraPayload[0];
		GameObject unitPosition = (GameObject)extraPayload[1];
		UnitDO unit = (UnitDO)extraPayload[2];
		
		// Example: Vector3.zero keeps the current local scale, while (2,2,2) replaces it.
		prefab.transform.localScale = (scaleSize != Vector3.zero) ? scaleSize : prefab.transform.localScale;
		// Parenting to the marker and then copying its world position and rotation puts the unit
		// exactly on the marker.
		prefab.transform.parent = unitPosition.transform;
		prefab.transform.position = unitPosition.transform.position;
		prefab.transform.rotation = unitPosition.transform.rotation;

		UnitActionsController uac = prefab.GetComponentInChildren<UnitActionsController>();
		uac.unitCharacterBase.SetUnitBasePrefabName(unit.UnitDef.BasePrefab);
		uac.unitCharacterBase.SetFactionPrefabName(unit.UnitDef.FactionPrefab);
		
		OrientBases(uac);
		
		// Recorded only after a successful load, so CleanupScene releases only units that loaded.
		this.resHandles.Add(resHandle);
	}

	void ErrorLoadingUnit(ResourceError resError, List<object> extraPayload)
	{
		if (resError.ResourceHandle != null)
		{
			Debug.LogError("Error Loading Unit! " + resError.ResourceHandle.Name);	
		}
		else
		{
			Debug.LogError("Error Loading Unit!");	
		}
	}

	// Cleanup the scene
	void CleanupScene()
	{
		// Releases every recorded unit handle and empties the list, so the next entry starts with
		// no handles.
		foreach (ResourceHandle resHandle in resHandles)
		{
			resHandle.Release(); // when this resource is loaded it is set to autorelease.
		}
		resHandles.Clear();
	}
}
