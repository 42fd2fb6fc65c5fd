/*
 * Shows the player level-up popup after a battle, then routes to the next result screen. One
 * waiter fires FadeIn only after ViewReady, OnEnter and OnShow have all run, and OnEnter blocks
 * input with an invisible wait overlay until FadeIn clears it. Tapping the overlay or pressing
 * Back chooses the next screen from the leveling state and the transition info.
 */
using System;
using iGUI;
using Protos;
using UnityEngine;

public class PlayerLevelUpScreenGS : GameState
{
	// The game state code reads the domain as Domain.X; this is the injector's one.
	private static Domain Domain { get { return Injector.Instance.Get<Domain>(); } }
    /// <summary>
    /// Currency type that a level-up bonus reward must have for the gold line to appear.
    /// </summary>
    private const int LevelUpGoldCurrencyType = (int)CurrencyEnum.Gold;

    private readonly View<PlayerLevelUpScreenElements> View = new View<PlayerLevelUpScreenElements>();
    private readonly Waiter LoadWaiter = new Waiter();

    public PlayerLevelUpScreenGS()
    {
        Initialized = false;

        // FadeIn runs only after all three of ViewReady, OnEnter and OnShow have reported.
        LoadWaiter.Wait(ViewReady).Wait(OnEnter).Wait(OnShow).OnFinished(FadeIn);
    }

    private void ViewReady()
    {
        // Reports to the waiter before filling the widgets.
        LoadWaiter.Called(ViewReady);

        View.Root.opacity = 0;

        View.Elements.ClickOverlay.clickCallback = OnContinue;
        View.Elements.TapToContinueLabel.label.text = LocalizationManager.Instance.LocalizeString("PLAYER_LEVEL_UP_TAP");
        View.Elements.LevelUpMessage1.label.text = LocalizationManager.Instance.LocalizeString("PLAYER_LEVEL_ENERGY");
        View.Elements.LevelUpMessage2.label.text = LocalizationManager.Instance.LocalizeString("PLAYER_LEVEL_STAMINA");
        View.Elements.LevelUpMessage3.label.text = LocalizationManager.Instance.LocalizeString("PLAYER_LEVEL_REFRESH");

        string stringFormat = LocalizationManager.Instance.LocalizeString("PLAYER_LEVEL_UP_STRING");
        // The localized format string receives the player's level after leveling as its first
        // argument.
        View.Elements.LevelUpLabel.label.text = String.Format(stringFormat, Domain.Leveling.PlayerLevelPost);

        // Hidden by default. It is shown only for a level-up bonus paid in gold, and if several
        // such rewards exist, the label keeps the last one's quantity.
        View.Elements.GoldRewardContainer.setEnabled(false);
        foreach (var reward in Domain.BattleResult.Opponent.CurrencyRewards)
        {
            if (reward.RewardReason == CurrencyRewardDO.RewardReasonCode.PLAYER_LEVEL_UP_BONUS && reward.CurrencyType == LevelUpGoldCurrencyType)
            {
                View.Elements.GoldRewardContainer.setEnabled(true);
                View.Elements.GoldRewardLabel.label.text = "+" + reward.Quantity;
            }
        }
    }

    private void FadeIn()
    {
        Initialized = true;
        
        // Registers the same chain as the constructor again before the popup is shown.
        LoadWaiter.Wait(ViewReady).Wait(OnEnter).Wait(OnShow).OnFinished(FadeIn);
        ClickCatcher.Instance.ClearWaitMessage();
        AudioPoolSystem.Instance.PlayQuestCompletedSound();
        Transition.FadeIn(this, View.FadeIn, FadeInFinished, Fade.Screen);
    }

    private void FadeInFinished()
    {
    }

    public override void OnEnter()
    {
        View.Startup("PlayerLevelUpScreenV", ViewReady);

        // The invisible overlay blocks input while the view loads; FadeIn clears it.
        ClickCatcher.Instance.ShowWaitMessage(ClickCatcher.ClickCatcherState.enabledInvisible);

        LoadWaiter.Called(OnEnter);
    }

    public override void OnShow()
    {
        LoadWaiter.Called(OnShow);
    }

    public override void OnExit()
    {
        Transition.FadeOut(this, View.FadeOut, Unload, Fade.All);
    }

    private void Unload()
    {
        Initialized = false;
        View.Enabled = false;
        View.Shutdown();
    }

    public override void OnShutdown()
    {
        View.Shutdown();
    }

    private void OnContinue(iGUIElement element=null)
    {
        // Unit level-ups come first, then a completed or mastered node, otherwise the battle
        // results. Each branch hides open popups and passes TransitionInfo along.
        if (Domain.Leveling.AnyUnitsLevelingUp())
        {
            PopupManager.Instance.Hide(true);
            Transition.ToState<LevelUpScreenGS>(TransitionInfo);
        }
        else if(GetTransitionInfo("nodeCompleted") != null || GetTransitionInfo("nodeMastered") != null)
        {
            PopupManager.Instance.Hide(true);
            Transition.ToState<PVENodeCompletionScreenGS>(TransitionInfo);
        }
        else
        {
            PopupManager.Instance.Hide(true);
            Transition.ToState<BattleResultsPopupGS>(TransitionInfo);
        }
    }

    public override bool OnBackPressed()
    {
        // Back behaves like a tap to continue and is always reported as handled.
        OnContinue();
        return true;
    }
}
