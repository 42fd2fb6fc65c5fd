/*
 * Shows the quest node completion or mastery screen after a battle, built from the transition info
 * and the latest battle result. The load gate waits for ViewReady and OnEnter before ReadyToShow
 * fills in the labels, and the show gate waits for ReadyToShow and OnShow before FadeIn runs. A
 * click anywhere or the back key fades the screen out and hands the same transition info on to the
 * battle results popup.
 */
using UnityEngine;
using iGUI;

public class PVENodeCompletionScreenGS : GameState
{
	/// <summary>
	/// ReadyToShow checks only whether the two flag keys are present, never their values, but it
	/// reads the map id and node step keys without checking for them.
	/// </summary>
	public const string NODE_COMPLETED_INFO_KEY = "nodeCompleted";
	public const string NODE_MASTERED_INFO_KEY = "nodeMastered";
	public const string LAST_BATTLE_NODE_STEP_INFO_KEY = "lastBattleNodeStep";
	public const string LAST_BATTLE_MAP_ID_INFO_KEY = "lastBattleMapId";

	public PVENodeCompletionScreenGS()
	{
		Initialized = false;
		loadWaiter.Wait(ViewReady).Wait(OnEnter).OnFinished(ReadyToShow);
		showWaiter.Wait(ReadyToShow).Wait(OnShow).OnFinished(FadeIn);
	}

	//GameState interface -----------------------------------------------------
	private readonly View<PVENodeCompletionScreenElements> view = new View<PVENodeCompletionScreenElements>();

	private readonly Waiter loadWaiter = new Waiter();

	private readonly Waiter showWaiter = new Waiter();
	
	public void ViewReady()
	{
		view.Root.opacity = 0.0f;

		// Clickcatcher
		view.Elements.WholeScreenButton.clickCallback = OnClickCatcher;

		loadWaiter.Called(ViewReady);
	}

	public void ReadyToShow()
	{
		// Re-registers the load gate, so the next entry waits again for ViewReady and OnEnter.
		loadWaiter.Wait(ViewReady).Wait(OnEnter).OnFinished(ReadyToShow);

		LocalizationManager localization = LocalizationManager.Instance;

		view.Elements.InProgressVictoriesLabel.label.text = localization.LocalizeString("PVE_ONE_VICTORY");
		view.Elements.UnlockedLabel.label.text = localization.LocalizeString("PVE_UNLOCKED");
		
		var masteryCompleted = TransitionInfo.ContainsKey(NODE_MASTERED_INFO_KEY);
		var nodeCompleted = TransitionInfo.ContainsKey(NODE_COMPLETED_INFO_KEY);
		
		AudioPoolSystem.Instance.PlayQuestCompletedSound();
		
		view.Elements.InProgressBackgroundImage.setEnabled(nodeCompleted);
		view.Elements.MasteryBackgroundImage.setEnabled(masteryCompleted);

		view.Elements.QuestCompleteLabel.label.text = localization.LocalizeString(masteryCompleted? "PVE_QUEST_MASTERED" : "PVE_QUEST_COMPLETED");
		
		var lastBattleMapId = TransitionInfo[LAST_BATTLE_MAP_ID_INFO_KEY].ToString();
		// The step is parsed through its string form and is 1-based, so step 3 reads Nodes[2].
		var lastBattleNodeStep = int.Parse(TransitionInfo[LAST_BATTLE_NODE_STEP_INFO_KEY].ToString());
		
		var node = Domain.PVEStatus.GetMapById(lastBattleMapId).Nodes[lastBattleNodeStep - 1];
		
		Domain.PVEStatus.PendingProgressAnimation = nodeCompleted || masteryCompleted;
		
		int payout = 0;
		// If several coin battle awards are listed, the last one sets the payout; with none, the
		// payout stays 0.
		foreach (CurrencyRewardDO currencyReward in Domain.BattleResult.Opponent.CurrencyRewards)
		{ 
			if (currencyReward.RewardReason == CurrencyRewardDO.RewardReasonCode.BATTLE_AWARD && currencyReward.CurrencyType == DataEnums.CURRENCY_TYPE_COINS)
			{
				payout = currencyReward.Quantity;
			}
		}
		
		view.Elements.MasteryVictoriesLabel.label.text = localization.LocalizeString("PVE_VICTORIES").Replace("[numberOfVictories]", node.WinsToComplete.ToString());
		view.Elements.GoldPayoutLabel.label.text = localization.LocalizeString("PVE_GOLD_REWARD").Replace("[amount]", payout.ToString());
		// The gems label shows the first completion reward's quantity only on mastery; otherwise
		// it reads "?".
		view.Elements.GemsPayoutLabel.label.text = masteryCompleted? localization.LocalizeString("PVE_GEM_REWARD").Replace("[amount]", node.NodeCompletionRewards[0].Quantity.ToString()) : "?";

		showWaiter.Called(ReadyToShow);
	}

	public override void OnShow()
	{
		showWaiter.Called(OnShow);
	}

	public override void OnEnter()
	{
		view.Startup("PVENodeCompletionScreenV", ViewReady);

		ClickCatcher.Instance.ShowWaitMessage(ClickCatcher.ClickCatcherState.enabledInvisible);
		loadWaiter.Called(OnEnter);
	}

	public override void OnExit()
	{
		Transition.FadeOut<PVENodeCompletionScreenGS>(this, view.FadeOut, Unload, Fade.All);
	}

	private void Unload()
	{
		Initialized = false;
		view.Enabled = false;
		view.Shutdown();
	}
	
	public void FadeIn()
	{
		// Unlike the main screen, Initialized is set before the fade-in starts.
		Initialized = true;
		
		AudioPoolSystem.Instance.PlayCombatVictory();

		Transition.FadeIn<PVENodeCompletionScreenGS>(this, view.FadeIn, FadeInFinished, Fade.Screen);

		showWaiter.Wait(ReadyToShow).Wait(OnShow).OnFinished(FadeIn);
	}
	
	private void FadeInFinished()
	{
		ClickCatcher.Instance.ClearWaitMessage();
	}

	///////////////
	// Callbacks //
	///////////////
	private void OnClickCatcher(iGUIElement caller = null)
	{
		// This fade-out has no completion callback, and the results popup receives this screen's
		// transition info as it is.
		Transition.FadeOut<PVENodeCompletionScreenGS>(this, view.FadeOut, () => {}, Fade.All);
		Transition.ToState<BattleResultsPopupGS>(TransitionInfo);
	}

	public override bool OnBackPressed()
	{
		OnClickCatcher();
		return true;
	}
}
