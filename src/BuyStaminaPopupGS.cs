/*
 * Runs a popup that offers to refill the player's stamina for gems and counts down to the next
 * stamina point. Two waiters gate setup. ReadyToShow fills the cost, prompt and refill action once
 * both ViewReady and OnEnter have reported. FadeIn reveals the view once ReadyToShow and OnShow
 * have reported. While the popup is visible, a self-restarting one-second coroutine updates the
 * countdown until stamina is full or the state exits. The refill button sends the stamina refresh
 * request when gems cover the cost, and opens the gem store otherwise; the quest button leads to
 * the battle map.
 */
using System;
using System.Collections;
using UnityEngine;

public class BuyStaminaPopupGS : GameState
{
    private static Domain Domain { get { return Injector.Instance.Get<Domain>(); } }

    /// <summary>
    /// True while the countdown should keep ticking; FadeIn sets it, and OnExit or full stamina
    /// clears it.
    /// </summary>
    private bool _timerUpdating;

    private readonly View<BuyStaminaPopupElements> _view = new View<BuyStaminaPopupElements>();

    private readonly Waiter _loadWaiter = new Waiter();
    private readonly Waiter _showWaiter = new Waiter();

    public BuyStaminaPopupGS()
    {
        Initialized = false;
        // Either input of each waiter may report first; the finish callbacks re-register these
        // same pairs for the next time the state is entered.
        _loadWaiter.Wait(ViewReady)
            .Wait(OnEnter)
            .OnFinished(ReadyToShow);
        _showWaiter.Wait(ReadyToShow)
            .Wait(OnShow)
            .OnFinished(FadeIn);
    }

    private void ViewReady()
    {
        _view.Enabled = false;
        _view.Root.depth = -1000;

        _view.Elements.ClickCatcherElement.clickCallback = OnClose;
        _view.Elements.CloseButton.clickUpCallback = OnClose;
        _view.Elements.QuestButton.clickUpCallback = OnQuest;

        _view.Elements.CostTitleLabel.label.text = LocalizationManager.Instance.LocalizeString("REFRESH_COST");
        _view.Elements.QuestButton.label.text = LocalizationManager.Instance.LocalizeString("REFRESH_QUEST");
        _view.Elements.NextStaminaLabel.label.text = LocalizationManager.Instance.LocalizeString("REFRESH_TIME_NEXT_STAMINA");

        GlobalUi.Instance.Top.HomeButtonActive = true;

        // Load half of the pair; OnEnter supplies the other.
        _loadWaiter.Called(ViewReady);
    }

    public override void OnEnter()
    {
        GlobalUi.Instance.Top.SetStaminaSelected(true);

        //load my view
        _view.Startup("BuyStaminaPopupV", ViewReady);
        // Invisible wait overlay from entry until FadeIn clears it.
        ClickCatcher.Instance.ShowWaitMessage(ClickCatcher.ClickCatcherState.enabledInvisible);
        _loadWaiter.Called(OnEnter);
    }

    private void ReadyToShow()
    {
        _loadWaiter.Wait(ViewReady)
            .Wait(OnEnter)
            .OnFinished(ReadyToShow);

        var gems = Domain.Player.CurrencyOnHand((int)CurrencyEnum.Gems);
        var cost = Config.Instance.GetPlayerStaminaRefreshCost();
        // Example: a cost of 30 with 30 gems is affordable and wires DoRpcCall; with 29 gems it
        // wires OnOpenCurrencyStore and swaps both texts to the buy-gems strings.
        var itIsAllFinetoBuy = gems >= cost;
        _view.Elements.QuestionLabel.label.text = LocalizationManager.Instance.LocalizeString(itIsAllFinetoBuy ? "REFRESH_STAMINA_PROMPT" : "REFRESH_MORE_GEMS_STAMINA");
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
        // Together with OnShow's report this runs FadeIn.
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

        // Reset to active on every fade-in; UpdateTimer sets it passive again if stamina is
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
            // The next tick is chained before updating; once _timerUpdating is false the coroutine
            // ends without scheduling another.
            CoroutineCreator.Instance.StartCoroutine(IncrementTimer());
            UpdateTimer();
        }
    }

    private void UpdateTimer()
    {
        var atMax = Domain.Player.Stamina >= Config.Instance.GetPlayerStaminaMax();
        if (atMax)
        {
            _view.Elements.RefillButton.passive = true;
            _view.Elements.TimerLabel.label.text = "00:00:00";
            _timerUpdating = false;
        }
        else
        {
            // Rounds to whole seconds and renders them as a time of day: 3599.4 seconds becomes
            // 3599, shown as "00:59:59".
            var ticks = (long)Mathf.RoundToInt(StaminaUpdater.Instance.SecondsUntilNextRefill()) * System.TimeSpan.TicksPerSecond;
            _view.Elements.TimerLabel.label.text = new DateTime(ticks).ToString("HH:mm:ss");
        }
    }

    public override void OnExit()
    {
        // Ends the timer chain at its next tick.
        _timerUpdating = false;

        GlobalUi.Instance.Top.SetStaminaSelected(false);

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

    private void OnQuest(iGUI.iGUIElement element = null)
    {
        PopupManager.Instance.Hide(true);

        // Hides the popup either way, but transitions only when the battle map is not already the
        // active state.
        if ((StateController.Instance.ActiveState as BattleMapGS) == null)
        {
            Transition.ToState<BattleMapGS>();
        }
    }

    private void OnOpenCurrencyStore(iGUI.iGUIElement element = null)
    {
        // Hides this popup before opening the store with GemsStoreKey set.
        OnClose();
        var popupState = new Hashtable();
        popupState.Add("GemsStoreKey", true);
        PopupManager.Instance.Show<StoreTabsScreenGS>(popupState);
    }

    private void DoRpcCall(iGUI.iGUIElement element = null)
    {
        // Only the refill path plays a click sound before acting.
        AudioPoolSystem.Instance.PlayUIButtonClick();

        ClickCatcher.Instance.ShowWaitMessage(ClickCatcher.ClickCatcherState.darkenedScreen);

        Services.RefreshStamina(new ServiceActions
        {
            Succeeded = OnSucceeded,
            Failed = OnFailed
        });

        // Closes without waiting for the reply; OnSucceeded or OnFailed removes the darkened
        // overlay.
        OnClose();
    }

    private void OnSucceeded()
    {
        AudioPoolSystem.Instance.PlayStaminaRefreshSound();
        ClickCatcher.Instance.ClearWaitMessage();
        Debug.Log("BuyStaminaPopupGS RefreshStamina OnSucceeded");
    }

    private void OnFailed(string s)
    {
        // Failure only removes the overlay; the message s is not shown.
        ClickCatcher.Instance.ClearWaitMessage();
        Debug.Log("BuyStaminaPopupGS RefreshStamina OnFailed");
    }
}
