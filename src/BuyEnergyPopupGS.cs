/*
 * Runs a popup that offers to refill the player's energy for gems and counts down to the next
 * energy point. Two waiters set the order of startup. ReadyToShow runs once both the view-load
 * callback ViewReady and OnEnter have reported. FadeIn then runs once both ReadyToShow and OnShow
 * have reported, so the view stays hidden until its data is filled, whichever order the calls
 * arrive in. FadeIn starts a one-second coroutine chain that refreshes the timer until energy is
 * full or the state exits. The refill button sends the refresh request, or opens the gem store
 * when gems fall short.
 */
using System;
using System.Collections;
using UnityEngine;

public class BuyEnergyPopupGS : GameState
{
    private static Domain Domain { get { return Injector.Instance.Get<Domain>(); } }

    /// <summary>
    /// Keeps the one-second IncrementTimer chain going; FadeIn sets it, and OnExit or a full energy
    /// bar in UpdateTimer clears it, which ends the chain at its next tick.
    /// </summary>
    private bool _timerUpdating;

    private readonly View<BuyEnergyPopupElements> _view = new View<BuyEnergyPopupElements>();

    private readonly Waiter _loadWaiter = new Waiter();
    private readonly Waiter _showWaiter = new Waiter();

    /// <summary>
    /// Registers ReadyToShow to run after both ViewReady and OnEnter call Called, and FadeIn after
    /// both ReadyToShow and OnShow; each finish callback re-registers its own pair so the sequence
    /// can run again on a later entry.
    /// </summary>
    public BuyEnergyPopupGS()
    {
        Initialized = false;
        _loadWaiter.Wait(ViewReady)
            .Wait(OnEnter)
            .OnFinished(ReadyToShow);
        _showWaiter.Wait(ReadyToShow)
            .Wait(OnShow)
            .OnFinished(FadeIn);
    }

    private void ViewReady()
    {
        // Kept hidden until FadeIn enables it, so labels are never seen before ReadyToShow fills
        // them.
        _view.Enabled = false;
        _view.Root.depth = -1000;

        _view.Elements.ClickCatcherElement.clickCallback = OnClose;
        _view.Elements.CloseButton.clickUpCallback = OnClose;
        _view.Elements.BattleButton.clickUpCallback = OnBattle;

        _view.Elements.CostTitleLabel.label.text = LocalizationManager.Instance.LocalizeString("REFRESH_COST");
        _view.Elements.BattleButton.label.text = LocalizationManager.Instance.LocalizeString("REFRESH_BATTLE");
        _view.Elements.NextEnergyLabel.label.text = LocalizationManager.Instance.LocalizeString("REFRESH_TIME_NEXT_ENERGY");

        GlobalUi.Instance.Top.HomeButtonActive = true;

        // Startup takes this method as its load callback, so this report may come before or after
        // the one from OnEnter.
        _loadWaiter.Called(ViewReady);
    }

    public override void OnEnter()
    {
        GlobalUi.Instance.Top.SetEnergySelected(true);

        //load my view
        _view.Startup("BuyEnergyPopupV", ViewReady);
        // This wait overlay stays up from entry until FadeIn clears it.
        ClickCatcher.Instance.ShowWaitMessage(ClickCatcher.ClickCatcherState.enabledInvisible);
        _loadWaiter.Called(OnEnter);
    }

    private void ReadyToShow()
    {
        // Re-arms the load waiter with the same pair as the constructor, for the next entry.
        _loadWaiter.Wait(ViewReady)
            .Wait(OnEnter)
            .OnFinished(ReadyToShow);

        var gems = Domain.Player.CurrencyOnHand((int)CurrencyEnum.Gems);
        var cost = Config.Instance.GetPlayerEnergyRefreshCost();
        // Equal counts as affordable: with 50 gems and a cost of 50 the button sends the refresh
        // request; with 49 it shows the buy-gems texts and opens the store instead.
        var itIsAllFinetoBuy = gems >= cost;
        _view.Elements.QuestionLabel.label.text = LocalizationManager.Instance.LocalizeString(itIsAllFinetoBuy ? "REFRESH_ENERGY_PROMPT" : "REFRESH_MORE_GEMS_ENERGY");
        _view.Elements.RefillButton.label.text = LocalizationManager.Instance.LocalizeString(itIsAllFinetoBuy ? "REFRESH_REFILL" : "REFRESH_BUY_GEMS");

        if (itIsAllFinetoBuy)
        {
            _view.Elements.RefillButton.clickUpCallback = DoRpcCall;
        }
        else
        {
            _view.Elements.RefillButton.clickUpCallback = OnOpenCurrencyStore;
        }

        _view.Elements.CostLabelElement.label.text = cost.ToString();

        Initialized = true;
        // With OnShow's report, this completes the show waiter and runs FadeIn.
        _showWaiter.Called(ReadyToShow);
    }

    public override void OnShow()
    {
        _showWaiter.Called(OnShow);
    }

    private void FadeIn()
    {
        _showWaiter.Wait(ReadyToShow)
            .Wait(OnShow)
            .OnFinished(FadeIn);

        _view.Enabled = true;
        ClickCatcher.Instance.ClearWaitMessage();

        // Made active again on every fade-in; UpdateTimer sets it passive once more if energy is
        // already full.
        _view.Elements.RefillButton.passive = false;

        _timerUpdating = true;

        UpdateTimer();

        CoroutineCreator.Instance.StartCoroutine(IncrementTimer());
    }

    private IEnumerator IncrementTimer()
    {
        yield return new WaitForSeconds(1.0f);

        if (_timerUpdating)
        {
            // The next tick is scheduled before the update, and a tick that finds _timerUpdating
            // false schedules nothing, ending the chain.
            CoroutineCreator.Instance.StartCoroutine(IncrementTimer());
            UpdateTimer();
        }
    }

    private void UpdateTimer()
    {
        var atMax = Domain.Player.Energy >= Config.Instance.GetPlayerEnergyMax();
        if (atMax)
        {
            _view.Elements.RefillButton.passive = true;
            _view.Elements.TimerLabel.label.text = "00:00:00";
            // At the maximum there is nothing to count down, so the chain stops here.
            _timerUpdating = false;
        }
        else
        {
            // Example: 125.6 seconds rounds to 126, times TicksPerSecond gives a DateTime 2
            // minutes 6 seconds into its first day, shown as "00:02:06".
            var ticks = (long)Mathf.RoundToInt(EnergyUpdater.Instance.SecondsUntilNextRefill()) * System.TimeSpan.TicksPerSecond;
            _view.Elements.TimerLabel.label.text = new DateTime(ticks).ToString("HH:mm:ss");
        }
    }

    public override void OnExit()
    {
        // Stops the timer chain at its next tick.
        _timerUpdating = false;

        GlobalUi.Instance.Top.SetEnergySelected(false);

        Initialized = false;
        _view.Enabled = false;
        _view.Shutdown();
    }

    public override void OnShutdown()
    {
        _view.Shutdown();
    }

    private void OnClose(iGUI.iGUIElement element = null)
    {
        AudioPoolSystem.Instance.PlayPopupCloseSound();

        PopupManager.Instance.Hide(true);
    }

    private void OnBattle(iGUI.iGUIElement element = null)
    {
        PopupManager.Instance.Hide(true);
        // If the matchmaking screen is already active in PVP mode nothing more happens; from any
        // other state, or matchmaking in another mode, it transitions to matchmaking with
        // battleMode set to PVP.
        if (StateController.Instance.ActiveState is BattleMatchmakingScreenGS)
        {
            var matchmakingScreen = (BattleMatchmakingScreenGS)StateController.Instance.ActiveState;
            if (matchmakingScreen.CurrentBattleMode != BattleMode.PVP)
            {
                TransitionToBattle();
            }
        }
        else
        {
            TransitionToBattle();
        }
    }

    private void TransitionToBattle()
    {
        var transitionInfo = new Hashtable();
        transitionInfo.Add("battleMode", BattleMode.PVP);
        Transition.ToState<BattleMatchmakingScreenGS>(transitionInfo);
    }

    private void OnOpenCurrencyStore(iGUI.iGUIElement element = null)
    {
        // Hides this popup before showing the store with its GemsStoreKey flag set.
        OnClose();
        var popupState = new Hashtable();
        popupState.Add("GemsStoreKey", true);
        PopupManager.Instance.Show<StoreTabsScreenGS>(popupState);
    }

    private void DoRpcCall(iGUI.iGUIElement element = null)
    {
        ClickCatcher.Instance.ShowWaitMessage(ClickCatcher.ClickCatcherState.darkenedScreen);

        Services.RefreshEnergy(new ServiceActions
        {
            Succeeded = OnSucceeded,
            Failed = OnFailed
        });

        // The popup closes without waiting for the reply; the darkened overlay stays until
        // OnSucceeded or OnFailed clears it.
        OnClose();
    }

    private void OnSucceeded()
    {
        // Both outcomes clear the overlay shown in DoRpcCall; only success plays a sound.
        AudioPoolSystem.Instance.PlayStaminaRefreshSound();
        ClickCatcher.Instance.ClearWaitMessage();
        Debug.Log("BuyEnergyPopupGS RefreshStamina OnSucceeded");
    }

    private void OnFailed(string s)
    {
        ClickCatcher.Instance.ClearWaitMessage();
        Debug.Log("BuyEnergyPopupGS RefreshStamina OnFailed");
    }
}
