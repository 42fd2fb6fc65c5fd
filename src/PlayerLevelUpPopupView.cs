/*
 * Shows the player level-up popup after a battle, with the new level, the energy gained and any
 * level-up gold bonus. Continuing goes one of three ways: to the unit level-up screen, to a queued
 * level-up message, or straight to TransitionToNextScreen. That method picks the next screen from
 * the battle transition info read in UIC_LoadState, so that info has to be present before the
 * player can continue.
 */
using System.Collections;

public class PlayerLevelUpPopupView : PopupView
{
	/// <summary>
	/// The transition-info key this popup reads its battle context from.
	/// </summary>
	public static readonly string BATTLE_TRANSITION_INFO			= "BATTLE_TRANSITION_INFO";
	
	private PlayerLevelUpPopupElements Elements	{ get { return _elements as PlayerLevelUpPopupElements; } }
	
	[Inject]
	private LevelUpMessageManager 	_levelUpMessageManager;
	
	[Inject]
	private WorldSceneSystem 		_worldSceneSystem;

	private BattleTransitionInfo 	_battleTransitionInfo;

	public override bool GU_TopUIVisible() 		{	return false;	}

	public override bool UseScrim				{	get { return true; }   }

	public override bool UIC_Initialize(UIC_Callback callback)
	{
		SetPrefab("PlayerLevelUpPopupV");
		return base.UIC_Initialize(callback);
	}
	
	public override bool UIC_LoadState(UIC_Callback callback)
	{
		// Read during state loading, before the popup shows; the last-node check and
		// TransitionToNextScreen both depend on it.
		_battleTransitionInfo = GetTransitionInfoItem(BATTLE_TRANSITION_INFO) as BattleTransitionInfo;
		
		return base.UIC_LoadState(callback);
	}
	
	public override void UIC_OnReadyToShow()
	{
		base.UIC_OnReadyToShow();
	
		Elements.PlayerLevelUp_Background.consumeClicks 								= true;
		Elements.PlayerLevelUp_Background.ignoreClicks 									= false;
		Elements.PlayerLevelUp_Background.clickCallback 								= OnContinue;
		
		Elements.TapToContinueLabel.label.text											= _localizationManager.Localize(WebPlayerSettings.IsWebPlayerMode ? "CLICK_ANYWHERE_BUTTON_1" : "PLAYER_LEVEL_UP_TAP");
		
		Elements.LevelUpMessage1.label.text 											= _localizationManager.Localize("PLAYER_LEVEL_ENERGY");
		Elements.LevelUpMessage2.label.text 											= _localizationManager.Localize("PLAYER_LEVEL_STAMINA");
		Elements.LevelUpMessage3.label.text												= _localizationManager.Localize("PLAYER_LEVEL_REFRESH");
		
		// Energy gained is the current maximum minus the maximum before the level-up; 120 after
		// and 110 before shows 10.
		Elements.SetupEnergyReward(_domain.Player.EnergyMax - _domain.Leveling.PlayerEnergyMaxPre);

	}
	
	public override bool UIC_Show(UIC_Callback callback)
	{			
		string 			levelupString 												= _localizationManager.Localize("PLAYER_LEVEL_UP_STRING");

		Elements.LevelUpLabel.label.text												= string.Format(levelupString, _domain.Leveling.PlayerLevelPost);

		// Hidden unless a level-up gold bonus is found below. If several rewards match, the last
		// one's quantity is the one shown.
		Elements.GoldRewardContainer.setEnabled(false);
		
		foreach(CurrencyRewardDO 	reward in _domain.BattleResult.Opponent.CurrencyRewards)
		{
			if(reward.RewardReason == CurrencyRewardDO.RewardReasonCode.PLAYER_LEVEL_UP_BONUS && reward.CurrencyType == (int)CurrencyEnum.Gold)
			{
				Elements.GoldRewardContainer.setEnabled(true);
				
				Elements.GoldRewardLabel.label.text										= "+" + reward.Quantity;
			}
		}
   
		AudioPoolSystem.Instance.PlayQuestCompletedSound();

		return base.UIC_Show(callback);
	}
	
	public override void UIC_OnScrimClicked()
	{
		OnContinue();		
	}
	
	public override bool OnBackPressed()
	{
		OnContinue();
		// Continues first, then returns whatever the base class reports.
		return base.OnBackPressed();
	}

	void OnContinue(iGUI.iGUIElement element = null)
	{
		// Units that are still levelling go first: this popup hides and the level-up screen state
		// takes the same transition info.
		if(_domain.Leveling.AnyUnitsLevelingUp())
		{
			Hide();

			_stateController.EnterState<LevelUpScreenState>(TransitionInfo, BusyOverlay.BusyOverlayMode.disabled, 0.0f, "CLICKCATCHER_WAIT");
		}
		else
		{
			UIC.GetView<LevelUpScreenView>(true, false);

			// in last node of grind node, we should not show new level up message
			if(!NexusMapDO.IsOnLastNodeOfNexusMap(this._battleTransitionInfo) && _levelUpMessageManager.ShouldWeShowLevelUpMessage() != null)
			{	
				// The message manager later calls TransitionToNextScreen and passes whether the
				// tutorial is changing scenes itself.
				_levelUpMessageManager.ShowLevelUpMessage(TransitionToNextScreen);
			}
			else
			{
				TransitionToNextScreen(false);
			}
		}
	}

	public void TransitionToNextScreen(bool ftueIsChangingScenesForUs)
	{
		Hashtable bundle = new Hashtable();

		// When the tutorial drives the scene change, only the battle system is torn down and the
		// world scene is reactivated; no popup or state follows.
		if(ftueIsChangingScenesForUs)
		{
			_battleTransitionInfo.BattleScreen.DestroyBattleSystem();

			_worldSceneSystem.SetWorldElementsActive(true);
			_worldSceneSystem.SetCurrentSceneActive(true);
		}
		else
		{
			bool battleEndNode 
				= _battleTransitionInfo.BattleMode == BattleMode.PVE &&						// Battle Mode is PVE (not Nexus)
				_battleTransitionInfo.Map != null &&										// Map is present
				_battleTransitionInfo.Map.SelectedNode.IsGrindNode;							// Battle node is end (grind) node

			bool nexusOption 
				= _battleTransitionInfo.BattleMode != BattleMode.PVE_NEXUS &&
				  (
				     _battleTransitionInfo.FirstWin ||										// Node has not been won before
				     _battleTransitionInfo.MasteredNode										// Node mastered
				  );
			
			// A PVE first win or mastery on a non-grind node goes to the node completion screen. A
			// grind node, a nexus battle, or a repeat win without mastery falls through to the
			// checks below.
			if(!battleEndNode && nexusOption)
			{
				bundle.Add(PVENodeCompletionScreenView.BATTLE_TRANSITION_INFO, _battleTransitionInfo);                            
				
				_stateController.EnterState<PVENodeCompletionScreenState>(bundle, BusyOverlay.BusyOverlayMode.disabled, 0.0f, "CLICKCATCHER_WAIT");
			}
			else if(_battleTransitionInfo.BattleMode == BattleMode.PVP_EVENT)
			{
				// Event rewards are shown only when the event is in the transition info and at
				// least one banner achievement award exists; otherwise the usual battle results
				// appear.
				if(GetTransitionInfoItem("current-game-event") != null && _domain.BattleResult.EventBannerAchievementAwards.Count > 0)
				{
					Hide();

					bundle.Add(PVPEventRewardsPopupView.BATTLE_TRANSITION_INFO, _battleTransitionInfo);     
					UIC.ShowView<PVPEventRewardsPopupView>(bundle, true, null, BusyOverlay.BusyOverlayMode.disabled, 0.0f);
				}
				else
				{
					Hide();

					bundle.Add(BattleResultsPopupView.BATTLE_TRANSITION_INFO, _battleTransitionInfo);    
					UIC.ShowView<BattleResultsPopupView>(bundle, true, null, BusyOverlay.BusyOverlayMode.disabled, 0.0f);
				}
			}
			else
			{
				Hide();

				bundle.Add(BattleResultsPopupView.BATTLE_TRANSITION_INFO, _battleTransitionInfo);    
				UIC.ShowView<BattleResultsPopupView>(bundle, true, null, BusyOverlay.BusyOverlayMode.disabled, 0.0f);
			}
		}
	}
	
	public override bool SimDefFtueAction(FtueScriptStep step)
	{
		// A scripted tutorial step acts like a tap on the popup.
		OnContinue();
		return true;
	}
}
