/*
 * Runs the end-of-battle popup as a game state. It loads its view and pooled reward, unit and
 * rate-reminder prefabs, fills them from the Domain battle result, leveling and PvE map status,
 * and sends button presses on to the next state. Two Waiter chains order startup: loadWaiter waits
 * for ViewReady and OnEnter before ReadyToShow, and showWaiter waits for ReadyToShow,
 * SmartObjectsReady and OnShow before FadeIn enables the view. ReadyToShow and FadeIn re-register
 * their chains so the state can be entered again. OnExit releases the prefabs, tears down the
 * battle system and frees battle message textures unless a retry or new battle took them.
 */
using UnityEngine;
using iGUI;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using Object = UnityEngine.Object;

public class BattleResultsPopupGS : GameState
{
	/// <summary>
	/// Resource names for the pooled prefabs; ReadyToShow requests one reward prefab per reward
	/// slot, one unit prefab per leveled unit and a single rate reminder.
	/// </summary>
	private const string BATTLE_RESULTS_REWARD_SMART = "ui.BattleResultsRewardSmart";
	private const string BATTLE_RESULTS_UNIT_SMART = "ui.BattleResultsUnitSmart";
	private const string BATTLE_RESULTS_REMINDER_SMART = "ui.RateReminderSmart";
	
	private const string XP_ICON = "tex.xp_nonumber";
	
	private readonly View<BattleResultsPopupElements> view = new View<BattleResultsPopupElements>();
	
	/// <summary>
	/// Read back with "as string" and compared with PVP_BATTLE_MODE or PVE_BATTLE_MODE, so a value
	/// of any other type is treated like a missing mode here.
	/// </summary>
	public const string BATTLE_MODE_INFO_KEY = "battleMode";
	/// <summary>
	/// Transition info key holding the BattleScreenGS whose battle system OnExit destroys.
	/// </summary>
	public const string BATTLE_SCREEN_OBJECT_KEY = "battleScreen";
	public const string PVP_BATTLE_MODE = "pvp";
	public const string PVE_BATTLE_MODE = "pve";
	
	/// <summary>
	/// Created once per entry by PrepareRateMyApp and set to null in OnExit and OnShutdown; FadeIn
	/// and OnBackPressed read it.
	/// </summary>
	RateReminderSmartElements rateMyAppDialog;
	
	/// <summary>
	/// FadeIn disables the retry button once retryDuelCount reaches this limit;
	/// HandleRetryBattleButtonClicked adds one per retry and HandleNewBattleButtonClicked resets it
	/// to 0.
	/// </summary>
	private const int RetryDuelLimit = 3;
	private int retryDuelCount = 0;

	/// <summary>
	/// Holds every prefab loaded by ReadyToShow; GetRewardPrefab and GetUnitPrefab index into it,
	/// and OnExit releases it.
	/// </summary>
	private ResourceCollection _smartObjects;

	private readonly List<BattleResultsUnitSmartElements> unitSmartObjects = new List<BattleResultsUnitSmartElements>();
	
	private readonly Waiter loadWaiter = new Waiter();
	private readonly Waiter showWaiter = new Waiter();
	
	public BattleResultsPopupGS()
	{
		// Stays false until the prefabs are loaded and filled in the ReadyToShow callback, and
		// goes back to false in OnExit.
		Initialized = false;
		
		// The view callback and OnEnter must both report through Called before ReadyToShow runs.
		loadWaiter
			.Wait(ViewReady)
			.Wait(OnEnter)
			.OnFinished(ReadyToShow);
		// FadeIn needs three signals: ReadyToShow has run, the prefabs have been filled
		// (SmartObjectsReady) and the state has been shown (OnShow).
		showWaiter
			.Wait(ReadyToShow)
			.Wait(SmartObjectsReady)
			.Wait(OnShow)
			.OnFinished(FadeIn);
	}
	
	private void ViewReady()
	{
		// Kept hidden while results are built; FadeIn turns it on.
		view.Enabled = false;
		view.Elements.shopButton.clickUpCallback = HandleShopButtonClicked;
		view.Elements.AllyButton.clickUpCallback = AllyButtonClicked;
		view.Elements.retryBattleButton.clickUpCallback 	= HandleRetryBattleButtonClicked;
		view.Elements.newBattleButton.clickUpCallback 		= HandleNewBattleButtonClicked;
		view.Elements.heroesButton.clickUpCallback 			= HandleHeroesButtonClicked;
		view.Elements.pveContinueButton.clickUpCallback 	= HandlePveContinueButtonClicked;
		view.Elements.mapButton.clickUpCallback				= HandleMapButtonClicked;
		
		view.Elements.TitleLabel.label.text = LocalizationManager.Instance.LocalizeString("BATTLERESULTS_TITLE");
		
		loadWaiter.Called(ViewReady);
	}
	
	public override void OnEnter()
	{
		// Loads the view asynchronously and calls ViewReady when done. The invisible click catcher
		// blocks input until FadeIn clears it.
		view.Startup("BattleResultsPopupV", ViewReady);
		ClickCatcher.Instance.ShowWaitMessage(ClickCatcher.ClickCatcherState.enabledInvisible);
		loadWaiter.Called(OnEnter);
	}

	/// <summary>
	/// Maps a tutorial highlight request to the matching button and returns null for any other
	/// element type.
	/// </summary>
	public override iGUIElement GetElementForFtue(FtueHighlightedElements elementType)
	{
		if (elementType == FtueHighlightedElements.BattleResultsPopup_NextQuestButton)
		{
			return view.Elements.pveContinueButton;
		}
		else if (elementType == FtueHighlightedElements.BattleResultsPopup_StoreButton)
		{
			return view.Elements.shopButton;
		}
		return null;
	}

	/// <summary>
	/// Runs the same handler a click would for the two known elements; it returns true for every
	/// element type, including ones it ignores.
	/// </summary>
	public override bool TriggerButtonEvent(FtueHighlightedElements elementType)
	{
		if (elementType == FtueHighlightedElements.BattleResultsPopup_NextQuestButton)
		{
			HandlePveContinueButtonClicked();
		}
		else if (elementType == FtueHighlightedElements.BattleResultsPopup_StoreButton)
		{
			HandleShopButtonClicked();
		}
		return true;
	}
	
	private void ReadyToShow()
	{
		// Re-registers the load chain at once so a later OnEnter and ViewReady can trigger this
		// method again.
		loadWaiter
			.Wait(ViewReady)
			.Wait(OnEnter)
			.OnFinished(ReadyToShow);
		
		string battleMode = null;
		// Without a battle mode no prefabs are requested, so SmartObjectsReady is never called and
		// the show chain does not reach FadeIn.
		if( GetTransitionInfo( BATTLE_MODE_INFO_KEY ) != null )
		{
			battleMode = GetTransitionInfo( BATTLE_MODE_INFO_KEY ) as string;
		}
		if(battleMode != null)
		{
			List<string> smartNamesToLoad = new List<string>();
			
			// add a reward element for each reward
			int rewardCount = Domain.BattleResult.Opponent.CurrencyRewards.Count + (Domain.Leveling.PlayerXpPost == Domain.Leveling.PlayerXpPre ? 0 : 1) + ((battleMode == PVP_BATTLE_MODE && Domain.BattleResult.TrophyDelta != 0) ? 1 : 0);
			for (int i = 0; i < rewardCount; i++)
				smartNamesToLoad.Add(BATTLE_RESULTS_REWARD_SMART);
			
			// add a smart object for each unit
			for (int i = 0; i < Domain.Leveling.Units.Count; i++)
			{
				smartNamesToLoad.Add(BATTLE_RESULTS_UNIT_SMART);
			}
			smartNamesToLoad.Add(BATTLE_RESULTS_REMINDER_SMART);
			
			ResourceCache.Instance.GetResources(
				smartNamesToLoad,
				(resCollection, payload) =>
				{
					// Both Prepare calls read _smartObjects, so it must be set first.
					// SmartObjectsReady runs only after the popup is filled.
					_smartObjects = resCollection;
					PrepareRateMyApp();
					PrepareResults(battleMode);
					Initialized = true;
					
					SmartObjectsReady();
				},
				null,
				(resError, payload) => Debug.LogError("Could not load smart objects for RunesScreenGS!")
			);
		}
		// Reported even when no prefabs were requested.
		showWaiter.Called(ReadyToShow);
	}
	
	void PrepareRateMyApp()
	{
		// Builds the reminder only once per entry; OnExit sets the field to null so the next entry
		// builds it again.
		if (rateMyAppDialog == null)
		{
			GameObject rateMyAppDialogObj = (GameObject)_smartObjects.GetFirst(BATTLE_RESULTS_REMINDER_SMART).Get();
			rateMyAppDialogObj.SetActive(true);
			rateMyAppDialog = SmartObjectUtil.PushListItemWithAllocatedElement<RateReminderSmartElements>(view.Elements.BattleResultsContainer,
				rateMyAppDialogObj);
		}
	}
	
	void PrepareResults(string battleMode)
	{
		// hacky, assuming we can only earn one currency type
		List<CurrencyRewardDO> currencyRewards = Domain.BattleResult.Opponent.CurrencyRewards.FindAll( delegate (CurrencyRewardDO currencyRewardDO) {
			return currencyRewardDO.RewardReason == CurrencyRewardDO.RewardReasonCode.BATTLE_AWARD;
		});

		int rewardIndex = 0;

		// PvP titles name the opponent found through CurrentPVPOpponent.MatchmakingOpponentsIndex
		// in the matchmaking list. Wins use white text and losses StyleRed.
		if(battleMode == PVP_BATTLE_MODE)
		{
			OpponentsDO opponentsDO = Domain.Matchmaking.Opponents[ Domain.CurrentPVPOpponent.MatchmakingOpponentsIndex ];
			string battleResultTitle;
			if (Domain.BattleResult.Result == Protos.Outcome.WIN)
			{
				view.Elements.battleResultsTitle.setLabelColor(Color.white);
				battleResultTitle = string.Format(
					LocalizationManager.Instance.LocalizeString("BUTTON_BATTLERESULTS_WIN_FORMAT"),
					opponentsDO.Opponent.Name
				);
			}
			else
			{
				view.Elements.battleResultsTitle.setLabelColor(UIUtils.StyleRed);
				battleResultTitle = string.Format(
					LocalizationManager.Instance.LocalizeString("BUTTON_BATTLERESULTS_LOSE_FORMAT"),
					opponentsDO.Opponent.Name
				);
			}
			Rect battleTitleRect = view.Elements.battleResultsTitle.rect;
			Rect allyButtonRect = view.Elements.AllyButton.rect;
			// The gap between the title's right edge and the ally button's right edge is used as a
			// margin on both sides. Example: title 600 wide ending at x 600 and ally button 60
			// wide ending at x 580 give a gap of 20 and a width of 560. With the ally button
			// enabled, subtracting 2*60 + 20 leaves 420.
			float spaceBetweenLabelAndMargin = battleTitleRect.xMax - allyButtonRect.xMax;
			float wholeWidth = battleTitleRect.width - 2 * spaceBetweenLabelAndMargin;
			if (view.Elements.AllyButton.enabled)
				wholeWidth -= 2 * allyButtonRect.width + spaceBetweenLabelAndMargin;
			FitLabelText(view.Elements.battleResultsTitle, battleResultTitle, (int)wholeWidth);

			view.Elements.retryBattleButton.label.text = LocalizationManager.Instance.LocalizeString("BUTTON_BATTLERESULTS_RETRYDUEL");
			view.Elements.newBattleButton.label.text = LocalizationManager.Instance.LocalizeString("BUTTON_BATTLERESULTS_NEWDUEL");

			int pvpTrophyReward = Domain.BattleResult.TrophyDelta;
			
			// A zero trophy change gets no slot, which matches the reward count in ReadyToShow.
			if (pvpTrophyReward != 0)
			{
				BattleResultsRewardSmartElements smartReward = SmartObjectUtil.PushListItemWithAllocatedElement<BattleResultsRewardSmartElements>(view.Elements.BattleResultsPopup_rewardsContainer, GetRewardPrefab(rewardIndex++));
				smartReward.SetData("tex.trophy", pvpTrophyReward);
				smartReward.Show();
			}
		}
		else
		{
			if (Domain.BattleResult.Result == Protos.Outcome.WIN)
			{
				view.Elements.battleResultsTitle.setLabelColor(Color.white);
				view.Elements.battleResultsTitle.label.text = LocalizationManager.Instance.LocalizeString ("BUTTON_BATTLERESULTS_VICTORY");
				view.Elements.newBattleButton.label.text = LocalizationManager.Instance.LocalizeString("BUTTON_BATTLERESULTS_NEXT");
			}
			else
			{
				view.Elements.battleResultsTitle.setLabelColor(UIUtils.StyleRed);
				view.Elements.battleResultsTitle.label.text = LocalizationManager.Instance.LocalizeString ("BUTTON_BATTLERESULTS_DEFEATED");
				view.Elements.newBattleButton.label.text = LocalizationManager.Instance.LocalizeString("BUTTON_BATTLERESULTS_RETRY");
			}

			view.Elements.retryBattleButton.label.text = LocalizationManager.Instance.LocalizeString("BUTTON_BATTLERESULTS_MAP");
		}

		// Splits the XP gain into a base part and a rune bonus. Example: XP going from 100 to 150
		// with a rune bonus of 10 shows 40 plus 10.
		if (Domain.Leveling.PlayerXpPost != Domain.Leveling.PlayerXpPre)
		{
			int postRunesXpAmount = Domain.Leveling.PlayerXpPost - Domain.Leveling.PlayerXpPre - Domain.BattleResult.XpRuneBonus;
			int runesXpAmount = Domain.BattleResult.XpRuneBonus;
			BattleResultsRewardSmartElements smartReward = SmartObjectUtil.PushListItemWithAllocatedElement<BattleResultsRewardSmartElements>(view.Elements.BattleResultsPopup_rewardsContainer, GetRewardPrefab(rewardIndex++));
			// The "1-", "2-" and "3-" name prefixes mark gold, XP and other currency rewards.
			smartReward.gameObject.name =  "2-" + smartReward.gameObject.name;
			smartReward.SetDataAndAnimate(postRunesXpAmount, XP_ICON,runesXpAmount);
			smartReward.Show();
		}
		
		// grab the Gold and RuneBonus, not to show anything specific, but
		// to show all non-battle reward rewards separately
		int gold = 0;
		// Gold battle award and gold rune bonus entries are merged into one gold slot after the
		// loop. Each non-gold entry gets its own slot right away.
		int runesBonus = 0;
		foreach (CurrencyRewardDO reward in Domain.BattleResult.Opponent.CurrencyRewards)
		{
			if (reward.CurrencyType == (int) CurrencyEnum.Gold)
			{
				if (reward.RewardReason == CurrencyRewardDO.RewardReasonCode.BATTLE_AWARD)
					gold = reward.Quantity;
				else if (reward.RewardReason == CurrencyRewardDO.RewardReasonCode.RUNE_BONUS)
					runesBonus = reward.Quantity;
			}
			else
			{
				BattleResultsRewardSmartElements smartReward = SmartObjectUtil.PushListItemWithAllocatedElement<BattleResultsRewardSmartElements>(view.Elements.BattleResultsPopup_rewardsContainer, GetRewardPrefab(rewardIndex++));
				smartReward.gameObject.name =  "3-" + smartReward.gameObject.name;
				smartReward.SetData(CurrencyEnumHelper.GetIconFromEnum((CurrencyEnum) reward.CurrencyType), reward.Quantity);
				smartReward.Show();
			}
		}

		// The gold slot is added only when a gold battle award entry had a positive quantity; a
		// rune bonus alone shows nothing.
		if (gold > 0)
		{
			BattleResultsRewardSmartElements smartReward = SmartObjectUtil.PushListItemWithAllocatedElement<BattleResultsRewardSmartElements>(view.Elements.BattleResultsPopup_rewardsContainer, GetRewardPrefab(rewardIndex++));
			smartReward.gameObject.name =  "1-" + smartReward.gameObject.name;
			smartReward.SetDataAndAnimate(gold, CurrencyEnumHelper.GetIconFromEnum(CurrencyEnum.Gold), runesBonus);
			smartReward.Show();
		}

		// PvE shows the continue button and a loss always reads "retry quest". A win that is the
		// node's first, or that exactly reaches WinsToComplete, reads "next quest" while
		// SelectedStep is within the node count. Other wins read "repeat quest" once Wins exceeds
		// WinsToComplete and "continue quest" otherwise.
		if (battleMode.Equals(PVE_BATTLE_MODE))
		{
			view.Elements.pveButtonsContainer.setEnabled(true);
			view.Elements.pvpButtonsContainer.setEnabled(false);
			if (Domain.BattleResult.Result == Protos.Outcome.WIN)
			{
				if (
					Domain.PVEStatus.CurrentMap.SelectedNode.Wins == 1 || Domain.PVEStatus.CurrentMap.SelectedNode.Wins == Domain.PVEStatus.CurrentMap.SelectedNode.WinsToComplete)
				{
					if (Domain.PVEStatus.CurrentMap.SelectedStep <= Domain.PVEStatus.CurrentMap.Nodes.Count)
					{
						view.Elements.pveContinueButton.label.text = LocalizationManager.Instance.LocalizeString("BUTTON_BATTLERESULTS_NEXTQUEST");
					}
					else
					{
						if (Domain.BattleResult.Result == Protos.Outcome.WIN)
						{
							if (Domain.PVEStatus.CurrentMap.SelectedNode.Wins > Domain.PVEStatus.CurrentMap.SelectedNode.WinsToComplete)
							{
								view.Elements.pveContinueButton.label.text = LocalizationManager.Instance.LocalizeString("BUTTON_BATTLERESULTS_REPEATQUEST");
							}
							else
							{
								view.Elements.pveContinueButton.label.text = LocalizationManager.Instance.LocalizeString("BUTTON_BATTLERESULTS_CONTINUEQUEST");
							}
						}
						else
						{
							view.Elements.pveContinueButton.label.text = LocalizationManager.Instance.LocalizeString("BUTTON_BATTLERESULTS_RETRYQUEST");
						}
					}
				}
				else
				{
					if (Domain.BattleResult.Result == Protos.Outcome.WIN)
					{
						if (Domain.PVEStatus.CurrentMap.SelectedNode.Wins > Domain.PVEStatus.CurrentMap.SelectedNode.WinsToComplete)
						{
							view.Elements.pveContinueButton.label.text = LocalizationManager.Instance.LocalizeString("BUTTON_BATTLERESULTS_REPEATQUEST");
						}
						else
						{
							view.Elements.pveContinueButton.label.text = LocalizationManager.Instance.LocalizeString("BUTTON_BATTLERESULTS_CONTINUEQUEST");
						}
					}
					else
					{
						view.Elements.pveContinueButton.label.text = LocalizationManager.Instance.LocalizeString("BUTTON_BATTLERESULTS_RETRYQUEST");
					}
				}
			}
			else
			{
				view.Elements.pveContinueButton.label.text = LocalizationManager.Instance.LocalizeString("BUTTON_BATTLERESULTS_RETRYQUEST");
			}
		}
		else
		{
			view.Elements.pveButtonsContainer.setEnabled(false);
			view.Elements.pvpButtonsContainer.setEnabled(true);
		}
	
		// create a list of the units
		int unitCount = Domain.Leveling.Units.Count;
		UnitLevelingDO giantLeveling = null;
		int giantLevelingPosition = 0;
		// A giant is held back and pushed after every other unit. Its prefab keeps its original
		// index i, so each unit prefab index is used at most once.
		for (int i = 0; i < unitCount; i++)
		{
			UnitLevelingDO leveling = Domain.Leveling.Units[ i ];
			UnitDO unit = Domain.Roster.GetUnitByUuid(leveling.id);
			// Giant Xp bars are rendered differently
			if (unit.UnitDef.Giant)
			{
				giantLeveling = leveling;
				giantLevelingPosition = i;
				continue;
			}

			BattleResultsUnitSmartElements smart = SmartObjectUtil.PushListItemWithAllocatedElement<BattleResultsUnitSmartElements>(view.Elements.BattleResultsPopup_rosterContainer, GetUnitPrefab(i));
			unitSmartObjects.Add(smart);
			smart.SetData(leveling);
		}

		if (giantLeveling != null)
		{
			BattleResultsUnitSmartElements smart = SmartObjectUtil.PushListItemWithAllocatedElement<BattleResultsUnitSmartElements>(view.Elements.BattleResultsPopup_rosterContainer, GetUnitPrefab(giantLevelingPosition));
			unitSmartObjects.Add(smart);
			smart.SetData(giantLeveling);
		}
		
		// set the width of the container
		view.Elements.BattleResultsPopup_rosterContainer.setWidth(unitCount * view.Elements.BattleResultsPopup_rosterContainer.rect.height);
		
		// Refreshes the layout a frame later, after the items pushed above have been added.
		SmartObjectUtil.RefreshRectAfterOneFrame ( view.Elements.BattleResultsContainer );
	}

	/// <summary>
	/// Shortens text to fit availWidth by appending "..." and then dropping the character just
	/// before the ellipsis until it fits. Example: "Won vs LongName" becomes "Won vs LongName...",
	/// then "Won vs LongNam...", and so on. The loop stops at three characters, leaving just "..."
	/// if nothing fits.
	/// </summary>
	private void FitLabelText( iGUILabel label, string fullTxt, int availWidth )
	{
		string shortName = fullTxt;
		GUIStyle style = label.style;
		
		//Trim string untill it fits
		if (style.CalcSize( new GUIContent(fullTxt) ).x > availWidth)
		{
			shortName += "...";			
			while (shortName.Length > 3 && style.CalcSize(new GUIContent(shortName)).x > availWidth)
				shortName = shortName.Remove(shortName.Length-4, 1);
		}
		
		label.label.text = shortName;
	}

	/// <summary>
	/// Called only from the prefab-load success callback in ReadyToShow.
	/// </summary>
	private void SmartObjectsReady()
	{
		showWaiter.Called(SmartObjectsReady);
	}
	
	public override void OnShow()
	{
		showWaiter.Called(OnShow);
	}
	
	private void FadeIn()
	{
		// Re-registers the show chain for the next time the popup is entered.
		showWaiter
			.Wait(ReadyToShow)
			.Wait(SmartObjectsReady)
			.Wait(OnShow)
			.OnFinished(FadeIn);
		
		GlobalTopUiView globalTop = GlobalUi.Instance.Top;
		globalTop.view.Enabled 	= true;
		globalTop.HomeButtonActive 		= true;
		globalTop.Home 					= globalTop.DefaultHomeAction;
		globalTop.PremiumCurrencyVisible = true;
		globalTop.FadeIn();
		
		// Clears the input block that OnEnter set up.
		ClickCatcher.Instance.ClearWaitMessage();
		
		CameraTransitionManager.Instance.BeginTransition("PVPMatchmakingScreenGS", Camera.main, null, null);
		
		view.Enabled = true;
		view.Elements.pveContinueButton.passive = false;
		// Ally requests depend on the battle result. Retry is off after a win or after
		// RetryDuelLimit retries in a row. Example: after a third retry, retryDuelCount is 3 and
		// the button is disabled.
		view.Elements.AllyButton.enabled = Domain.BattleResult.CanRequestAlly;
		if (Domain.BattleResult.Result == Protos.Outcome.WIN)
			view.Elements.retryBattleButton.enabled = false;
		else if (retryDuelCount >= RetryDuelLimit)
			view.Elements.retryBattleButton.enabled = false;
		else
			view.Elements.retryBattleButton.enabled = true;
		// rateMyAppDialog is set here because PrepareRateMyApp runs before SmartObjectsReady lets
		// FadeIn happen.
		if(Domain.BattleResult.RateThisApp && rateMyAppDialog.ShouldShowRateReminderMessage)
			rateMyAppDialog.Show();
		else
			rateMyAppDialog.Hide();
	}
	
	public override void OnExit()
	{
		Initialized = false;
		view.Enabled = false;
		// A retry or new battle sets this flag through AddMessagesToHash so the textures it hands
		// on are not released here. The flag is reset for the next exit.
		if (!_saveBattleTextures)
		{
			ReleaseBattleTextures();
		}
		_saveBattleTextures = false;
		// The battle system handed over under BATTLE_SCREEN_OBJECT_KEY is destroyed and the world
		// scene is turned back on; without that entry only a warning is logged.
		if(TransitionInfo != null 
			&& TransitionInfo.ContainsKey( BATTLE_SCREEN_OBJECT_KEY ) )
		{
			BattleScreenGS battleScreenGS = (BattleScreenGS)TransitionInfo[ BATTLE_SCREEN_OBJECT_KEY ];
			Debug.Log("BattleResultsPopupGS BattleScreenGS.DestroyBattleSystem");
			battleScreenGS.DestroyBattleSystem();
			WorldSceneSystem.Instance.SetWorldElementsActive( true );
			WorldSceneSystem.Instance.SetCurrentSceneActive( true );
		}
		else
		{
			Debug.LogWarning("BattleResultsPopupGS Failed to DestroyBattleSystem");
		}
		// Releases every pooled prefab loaded in ReadyToShow and empties the lists, so the next
		// entry starts fresh.
		if(_smartObjects != null) {
			_smartObjects.ReleaseAll();
			_smartObjects = null;
		}
		rateMyAppDialog = null;
		unitSmartObjects.Clear();
		view.Shutdown();
	}
	
	public override void OnShutdown()
	{
		view.Shutdown();
		rateMyAppDialog = null;
	}


	void AllyButtonClicked(iGUIElement caller = null)
	{
		AudioPoolSystem.Instance.PlayUIBigButtonClick();
		MessageManager.Instance.ShowConfirmMessage(
			LocalizationManager.Instance.LocalizeString("ALLY_SEND_REQUEST_HEADER"), 
			LocalizationManager.Instance.LocalizeString("ALLY_SEND_REQUEST_MESSAGE"), 
			AllyRequestConfirmed);
	}

	/// <summary>
	/// Disables the ally button so only one request is sent, and blocks input until the service
	/// answers. Success and failure both clear the block; only success shows a message.
	/// </summary>
	public void AllyRequestConfirmed()
	{
		view.Elements.AllyButton.enabled = false;
		ClickCatcher.Instance.ShowWaitMessage(ClickCatcher.ClickCatcherState.enabledInvisible);
		Services.RequestAlly(new ServiceActions {
			Succeeded = AllyRequestSuccess,
			Failed = AllyRequestFailed},
			new Protos.AllyChangeRequest { AllyId = Domain.CurrentPVPOpponent.PlayerId });
	}

	public void AllyRequestSuccess()
	{
		ClickCatcher.Instance.ClearWaitMessage();
		MessageManager.Instance.ShowMessage(
			LocalizationManager.Instance.LocalizeString("ALLY_REQUEST_SENT_TITLE_TEXT"), 
			LocalizationManager.Instance.LocalizeString("ALLY_REQUEST_SENT_MESSAGE_TEXT"));
	}

	public void AllyRequestFailed(string msg)
	{
		ClickCatcher.Instance.ClearWaitMessage();
	}

	/// <summary>
	/// Opens MainScreenGS and passes the store screen's type name under "popupStore".
	/// </summary>
	public void HandleShopButtonClicked(iGUIElement caller = null)
	{
		// close popup before going to the next screen, which may open another popup
		PopupManager.Instance.Hide(true);
		
		Hashtable transitionInfo = new Hashtable();
		transitionInfo.Add("popupStore", typeof( StoreTabsScreenGS ).Name);
		Transition.ToState<MainScreenGS>(transitionInfo);
	}
	
	private void HandleHeroesButtonClicked(iGUIElement caller = null)
	{
		AudioPoolSystem.Instance.PlayUIBigButtonClick();
		
		PopupManager.Instance.Hide(true);
		
		Transition.ToState<EditFormationScreenGS>(null);
	}
	
	/// <summary>
	/// Sets the button passive so repeated taps are ignored until FadeIn sets it back. SelectedStep
	/// is 1-based here, since the node is read at index-1.
	/// </summary>
	public void HandlePveContinueButtonClicked(iGUIElement caller = null)
	{
		AudioPoolSystem.Instance.PlayUIButtonClick();
		
		view.Elements.pveContinueButton.passive = true;
		int index = Domain.PVEStatus.CurrentMap.SelectedStep;
		
		// A first win or the completing win returns to the map. The map transition info is built
		// before SelectedStep is reset to 1, so it reflects the step just played.
		if (Domain.BattleResult.Result == Protos.Outcome.WIN && (Domain.PVEStatus.CurrentMap.SelectedNode.Wins == 1 || 
			Domain.PVEStatus.CurrentMap.SelectedNode.Wins == Domain.PVEStatus.CurrentMap.SelectedNode.WinsToComplete))
		{
			Hashtable transitionInfoMap = GetTransitionInfoForMapScreen();
			if (Domain.PVEStatus.CurrentMap.SelectedStep >= Domain.PVEStatus.CurrentMap.Nodes.Count)
			{
				Domain.PVEStatus.CurrentMap.SelectedStep = 1;
			}
			Transition.ToState<BattleMapGS>(transitionInfoMap);
		}
		else // We won/lost the battle but haven't yet completed the step 
		{
			// Show the progress animation when we won and haven't completed the step
			bool shouldAnimateProgressBar = (Domain.BattleResult.Result == Protos.Outcome.WIN) && (!(Domain.PVEStatus.CurrentMap.Nodes[index-1].Wins > Domain.PVEStatus.CurrentMap.Nodes[index-1].WinsToComplete)); 
			
			Hashtable transitionInfoBattle = new Hashtable();
			transitionInfoBattle.Add("shouldAnimateProgressBar", shouldAnimateProgressBar);
			transitionInfoBattle.Add(BATTLE_MODE_INFO_KEY, BattleMode.PVE);
			Transition.ToState<BattleMatchmakingScreenGS>(transitionInfoBattle);	
		}
		PopupManager.Instance.Hide(true);
	}
	
	/// <summary>
	/// Picks where the map opens. After a first or completing win it opens the next node on this
	/// map, or, on the last node, node 1 of the map status at index CurrentMapStep if that index is
	/// in range. Otherwise it stays on the current node. Example: step 3 of 5 gives
	/// previousNodeStep 4.
	/// </summary>
	private Hashtable GetTransitionInfoForMapScreen()
	{
		Hashtable t = new Hashtable();
		if(Domain.BattleResult.Result == Protos.Outcome.WIN && (Domain.PVEStatus.CurrentMap.SelectedNode.Wins == 1 || 
			Domain.PVEStatus.CurrentMap.SelectedNode.Wins == Domain.PVEStatus.CurrentMap.SelectedNode.WinsToComplete))
		{
			if (Domain.PVEStatus.CurrentMap.SelectedStep < Domain.PVEStatus.CurrentMap.Nodes.Count)
			{
				t.Add("previousMapId", Domain.PVEStatus.CurrentMap.Id);
				t.Add("previousNodeStep", Domain.PVEStatus.CurrentMap.SelectedStep + 1);
			}
			else if (Domain.PVEStatus.CurrentMapStep < Domain.PVEStatus.MapStatuses.Count)
			{
				t.Add("previousMapId", Domain.PVEStatus.MapStatuses[Domain.PVEStatus.CurrentMapStep].Id);
				t.Add("previousNodeStep", 1);
			}
			else
			{
				t.Add("previousMapId", Domain.PVEStatus.CurrentMap.Id);
				t.Add("previousNodeStep", Domain.PVEStatus.CurrentMap.SelectedStep);				
			}
		}
		else
		{
			t.Add("previousMapId", Domain.PVEStatus.CurrentMap.Id);
			t.Add("previousNodeStep", Domain.PVEStatus.CurrentMap.SelectedStep);	
		}
		return t;
	}
	
	private void HandleMapButtonClicked(iGUIElement caller = null)
	{
		Hashtable transitionInfo;
		
		// Only PvE sends map position info; any other or missing mode opens the map with an empty
		// table.
		string battleMode = GetTransitionInfo(BATTLE_MODE_INFO_KEY) as string;
		if(battleMode != null && battleMode.Equals(PVE_BATTLE_MODE))
		{
			transitionInfo = GetTransitionInfoForMapScreen();
		}
		else
		{
			transitionInfo = new Hashtable();
		}
		
		Transition.ToState<BattleMapGS>(transitionInfo);
		
		PopupManager.Instance.Hide(true);
	}
	
	private void HandleRetryBattleButtonClicked(iGUIElement caller = null)
	{
		PopupManager.Instance.Hide(true);

		AudioPoolSystem.Instance.PlayUIButtonClick();
		// Counted before the mode check, so a retry with a missing mode still counts toward
		// RetryDuelLimit.
		retryDuelCount++;
		string battleMode = GetTransitionInfo(BATTLE_MODE_INFO_KEY) as string;
		if (battleMode == null)
		{
			Debug.LogError("Battle results missing battle mode in transition data.");
		}
		else if (battleMode.Equals(PVP_BATTLE_MODE))
		{
			Hashtable transitionInfo = new Hashtable();
			transitionInfo.Add( "opponentId", Domain.CurrentPVPOpponent.PlayerId);
			transitionInfo.Add(BATTLE_MODE_INFO_KEY, BattleMode.PVP);
			// Called before ToState so _saveBattleTextures is already set when OnExit runs.
			AddMessagesToHash(ref transitionInfo);
			Transition.ToState<BattleMatchmakingScreenGS>(transitionInfo);
		}
		else
		{
			Hashtable transitionInfo = new Hashtable();
			transitionInfo.Add(BATTLE_MODE_INFO_KEY, BattleMode.PVE);
			AddMessagesToHash(ref transitionInfo);
			Transition.ToState<BattleMatchmakingScreenGS>(transitionInfo);
		}
	}

	private void HandleNewBattleButtonClicked(iGUIElement caller = null)
	{
		PopupManager.Instance.Hide(true);
		
		AudioPoolSystem.Instance.PlayUIButtonClick();
		// A new battle starts a fresh retry count.
		retryDuelCount = 0;
		Hashtable transitionInfo = new Hashtable();
		transitionInfo.Add(BATTLE_MODE_INFO_KEY, BattleMode.PVP);
		AddMessagesToHash(ref transitionInfo);
		Transition.ToState<BattleMatchmakingScreenGS>(transitionInfo);
	}
	
	private bool _saveBattleTextures = false;
	
	/// <summary>
	/// Hides the reward element before activating it, so nothing appears until the caller fills it
	/// and calls Show.
	/// </summary>
	private GameObject GetRewardPrefab(int index)
	{
		GameObject go = _smartObjects.Get(BATTLE_RESULTS_REWARD_SMART)[ index ].Get() as GameObject;
		BattleResultsRewardSmartElements smartReward = go.GetComponent<BattleResultsRewardSmartElements>();
		if (smartReward != null)
			smartReward.Hide();
		else
			Debug.LogWarning("Not able to find an instance of BattleResultsRewardSmartElements on " + go.name);
		go.SetActive(true);
		return go;
	}
	
	private GameObject GetUnitPrefab( int index )
	{
		GameObject go = (GameObject)_smartObjects.Get(BATTLE_RESULTS_UNIT_SMART)[ index ].Get();
		go.SetActive(true);
		return go;
	}

	private void AddMessagesToHash(ref Hashtable transitionInfo)
	{
		// Marks the battle message textures as handed to the next state so OnExit does not release
		// them.
		_saveBattleTextures = true;
		ResourceCollection textures = (ResourceCollection) GetTransitionObject("BattleMessageTextures");
		transitionInfo.Add("BattleMessageTextures", textures);
	}

	private void ReleaseBattleTextures()
	{
		ResourceCollection textures = (ResourceCollection) GetTransitionObject("BattleMessageTextures");
		if (textures != null)
		{
			textures.ReleaseAll();
			textures = null;
		}
		
	}
	
	/// <summary>
	/// While the rate reminder is shown, back acts as "later" and is consumed by returning true.
	/// Otherwise the press is passed on by returning false.
	/// </summary>
	public override bool OnBackPressed()
	{
		if (rateMyAppDialog != null && rateMyAppDialog.IsShown()) 
		{
			rateMyAppDialog.RateReminderButtonLaterClicked();
			return true;
		}
		return false;
	}
}
