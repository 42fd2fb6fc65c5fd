/*
 * Shows the reward screen after a PVE node battle is won, then moves on to the battle results
 * popup. The battle transition info loaded in UIC_LoadState decides which backgrounds appear and
 * whether the gem reward is revealed. UIC_Show also reads the coin award from the domain's battle
 * result. Tapping anywhere, pressing back, or a tutorial step meant for another screen all lead to
 * the same transition.
 */
using iGUI;

public class PVENodeCompletionScreenView : ScreenView
{
	[Inject]
	private AudioPoolSystem _audioSystem;

	public static readonly string BATTLE_TRANSITION_INFO = "BATTLE_TRANSITION_INFO";

	private BattleTransitionInfo _battleTransitionInfo;

	public override bool GU_TopUIVisible()
	{
		return false;
	}

	private PVENodeCompletionScreenElements Elements
	{
		get
		{
			return (PVENodeCompletionScreenElements)_elements;
		}
	}

	public override bool UIC_Initialize(UIC_Callback callback)
	{
		SetPrefab("PVENodeCompletionScreenV");
		return base.UIC_Initialize(callback);
	}

	public override bool UIC_Destroy(UIC_Callback callback)
	{
		return base.UIC_Destroy(callback);
	}

	public override bool UIC_LoadState(UIC_Callback callback)
	{
		_battleTransitionInfo = GetTransitionInfoItem(BATTLE_TRANSITION_INFO) as BattleTransitionInfo;
		// A missing info is only logged. UIC_Show reads it without a check, so the transition data
		// must carry it under BATTLE_TRANSITION_INFO.
		if (_battleTransitionInfo == null)
		{
			this.LogError("Didn't include the battle transition info in the transition data");
		}
		return base.UIC_LoadState(callback);
	}

	public override void UIC_OnReadyToShow()
	{
		base.UIC_OnReadyToShow();
		Elements.InProgressVictoriesLabel.label.text = _localizationManager.Localize("PVE_ONE_VICTORY");
		Elements.UnlockedLabel.label.text = _localizationManager.Localize("PVE_UNLOCKED");
		Elements.WholeScreenButton.clickCallback = WholeScreenButtonClicked;
	}

	public override bool UIC_Show(UIC_Callback callback)
	{
		_audioSystem.PlayQuestCompletedSound();
		Elements.InProgressBackgroundImage.setEnabled(_battleTransitionInfo.FirstWin);
		Elements.MasteryBackgroundImage.setEnabled(_battleTransitionInfo.MasteredNode);
		Elements.QuestCompleteLabel.label.text = _localizationManager.Localize(_battleTransitionInfo.MasteredNode ? "PVE_QUEST_MASTERED" : "PVE_QUEST_COMPLETED");
		Elements.TapAnywhereLabel.label.text = _localizationManager.Localize(WebPlayerSettings.IsWebPlayerMode ? "CLICK_ANYWHERE_BUTTON_1" : "TAP_TO_CONTINUE");
		int goldReward = 0;
		// If several coin battle awards are present, the last one wins. Other reasons and
		// currencies are ignored, and with none the label shows 0.
		foreach (CurrencyRewardDO currencyReward in _domain.BattleResult.Opponent.CurrencyRewards)
		{
			if (currencyReward.RewardReason == CurrencyRewardDO.RewardReasonCode.BATTLE_AWARD && currencyReward.CurrencyType == DataEnums.CURRENCY_TYPE_COINS)
			{
				goldReward = currencyReward.Quantity;
			}
		}
		IQuestMapDO map = _battleTransitionInfo.Map;
		MapNodeRewardsDO mapNodeRewardsDO = map.SelectedNode.Rewards as MapNodeRewardsDO;
		// Placeholders are filled by literal text replacement in the localized string rather than
		// by format arguments.
		Elements.MasteryVictoriesLabel.label.text = _localizationManager.Localize("PVE_VICTORIES").Replace("[numberOfVictories]", map.SelectedNode.WinsToMaster.ToString());
		Elements.GoldPayoutLabel.label.text = _localizationManager.Localize("PVE_GOLD_REWARD").Replace("[amount]", goldReward.ToString());
		// Gems stay hidden as "?" unless this win mastered the node.
		Elements.GemsPayoutLabel.label.text = ((!_battleTransitionInfo.MasteredNode) ? "?" : _localizationManager.Localize("PVE_GEM_REWARD").Replace("[amount]", mapNodeRewardsDO.MasteryGemReward.ToString()));
		return base.UIC_Show(callback);
	}

	public override bool OnBackPressed()
	{
		WholeScreenButtonClicked();
		return true;
	}

	private void WholeScreenButtonClicked(iGUIElement caller = null)
	{
		// Passes this screen's own transition info on, so the results popup receives the same
		// data.
		_stateController.EnterState<BattleResultsPopupState>(base.TransitionInfo);
	}

	public override bool SimDefFtueAction(FtueScriptStep step)
	{
		// Only the step meant for this screen runs the base action; any other step skips ahead as
		// if the player had tapped.
		if (step.RequiredSignal == FtueSignals.PVENodeCompletionScreenState)
		{
			base.SimDefFtueAction(step);
		}
		else
		{
			WholeScreenButtonClicked();
		}
		return true;
	}
}
