/*
 * Drives the quit-map popup for a Nexus map, whose layout, texts and button handlers depend on a
 * QuitMode read from the transition info. NORMAL offers retreat or stay, REVIVE offers a potion
 * revive or retreat, CONFIRM asks a yes/no before retreating, and EXPIRED only acknowledges an
 * expired map. REVIVE and CONFIRM flip between each other by reopening this view with a new mode.
 * Retreating resets map progress on the server and then leaves through ContinueToNextState.
 * Reviving either pays with potions on hand or first sends the player to a purchase popup, then
 * pays once this view is revealed again.
 */
using UnityEngine;
using System;
using System.Collections;

public class NexusQuitMapPopupView : PopupView
{
    /// <summary>
    /// Values pass through the QUIT_MODE_KEY transition entry; NORMAL is 0, so a fresh instance
    /// with no mode entry behaves as NORMAL.
    /// </summary>
    public enum QuitMode
    {
        NORMAL = 0,
        REVIVE = 1,
        EXPIRED = 2,
        CONFIRM = 3
    }

    private const string NEXUS_QUIT_MAP_POPUP = "NexusQuitMapPopupV";
    private const string NEXUS_QUIT_MAP_TITLE = "NEXUS_QUIT_SCREEN_TITLE";
    private const string NEXUS_QUIT_MAP_BODY = "NEXUS_QUIT_SCREEN_BODY";
    private const string NEXUS_QUIT_MAP_BODY_NO_LOOT = "NEXUS_QUIT_LOSE_ENERGY_BODY";
    private const string NEXUS_QUIT_MAP_RETREAT_BUTTON = "NEXUS_QUIT_SCREEN_RETREAT_BUTTON";
    private const string NEXUS_QUIT_MAP_STAY_BUTTON = "NEXUS_QUIT_SCREEN_STAY_BUTTON";

    private const string NEXUS_QUIT_MAP_REVIVE_TITLE = "NEXUS_HAVE_REVIVE_SCREEN_TITLE";
    private const string NEXUS_QUIT_MAP_REVIVE_BODY = "NEXUS_HAVE_REVIVE_SCREEN_BODY";
    private const string NEXUS_QUIT_MAP_REVIVE_BODY_NO_LOOT = "NEXUS_QUIT_LOSE_ENERGY_BODY";
    private const string NEXUS_QUIT_MAP_REVIVE_BUTTON = "NEXUS_REVIVE_UI_BUTTON";
    private const string NEXUS_QUIT_MAP_REVIVE_RETREAT_BUTTON = "CONFIRM_DIALOG_NO";

    private const string NEXUS_MAP_EXPIRED_TITLE = "NEXUS_MAP_EXPIRED_TITLE";
    private const string NEXUS_MAP_EXPIRED_BODY = "NEXUS_MAP_EXPIRED_BODY";
    private const string NEXUS_MAP_EXPIRED_CONFIRM = "NEXUS_MAP_EXPIRED_OK";

    /// <summary>
    /// Layout values for the loot row, in container-relative units: the x offset is 0.5 with all
    /// four loot types shown and grows by 0.125 per absent type.
    /// </summary>
    private const float LOOT_ITEMS_START_OFFSET = 0.5f;
    private const float HALF_LOOT_ITEM_WIDTH = 0.125f;
    private const float MAX_NUMBER_OF_LOOT_ITEMS = 4f;

    public static readonly string SELECTED_NEXUS_MAP = "SELECTED_NEXUS_MAP";

    public const string NEXUS_MAP_KEY = "NEXUS_MAP";
    public const string QUIT_MODE_KEY = "QUIT_MODE";
    public static readonly string AFTER_CONFIRM_QUIT_TRANSITION_TO_EVENT = "AFTER_CONFIRM_QUIT_TRANSITION_TO_EVENT";
    public const string CONTINUE_CALLBACK_KEY = "CONTINUE_CALLBACK_KEY";
    public const string CONFIRMATION_MESSAGE = "NEXUS_QUIT_SCREEN_TITLE";

    [Inject] private ResetMapProgressService _resetMapProgressService;
    [Inject] private PayToContinueService _payToContinueService;
    [Inject] private WorldSceneSystem _worldSceneSystem;
    [Inject] private UIController _uiController;
    [Inject] private GlobalUi _globalUi;
    [Inject] private PrototypeSynergyService _synergyProxy;

    private NexusMapDO _nexusMap;
    private MapLootElements _mapLootElements;
    private QuitMode _quitMode;
    private BattleTransitionInfo _battleTransitionInfo;
    /// <summary>
    /// Optional handler from the caller; when set, ContinueToNextState invokes it instead of
    /// entering the main screen state.
    /// </summary>
    private Action _continueCallback;

    private NexusQuitMapElements Elements { get { return (NexusQuitMapElements)_elements; } }

    private StoreItemDO _itemToPurchase;
    /// <summary>
    /// Set by OnRevive and cleared by OnQuitMapWithConfirmation, so UIC_OnRevealed only resumes a
    /// purchase when the player's last choice was to revive.
    /// </summary>
    private bool _lastClickedRevive;

    public bool IsDueToDeath()
    {
        return _quitMode == QuitMode.REVIVE;
    }

    public override bool UIC_Initialize(UIC_Callback callback)
    {
        SetPrefab(NEXUS_QUIT_MAP_POPUP);
        return base.UIC_Initialize(callback);
    }

    public override bool GU_TopUIHomeButtonEnabled()
    {
        // The top bar and its home button are hidden while a death decision is pending, so the
        // player can only revive, retreat or confirm.
        return _quitMode != QuitMode.REVIVE && _quitMode != QuitMode.CONFIRM;
    }

    public override bool GU_TopUIEnabled()
    {
        return _quitMode != QuitMode.REVIVE && _quitMode != QuitMode.CONFIRM;
    }

    private void SetMapLootElements()
    {
        // Requires LootContainer to carry a MapLootElements component; if it is missing, the field
        // stays null and the loot row is later treated as empty.
        _mapLootElements = Elements.LootContainer.GetComponent<MapLootElements>();

        if (_mapLootElements != null)
        {
            _mapLootElements.SetData(_nexusMap);
            // The snapshot is taken here, before any reset or revive call changes the map.
            _mapLootElements.TakeLootSnapshot(_nexusMap);
        }
        else
        {
            this.LogWarning("MapLootElements came back Null");
        }
    }

    /// <summary>
    /// This method take the number of active FX Gameobjects and shifts the container
    /// that holds them so that there is some spacing between the loot items.
    /// If there are 4 loot items the RewardItemsHolder will be shifted completely to the right,
    /// if there is only 1 item it will be shifted to the left by 3 item widths.
    /// </summary>
    private void SetLootContainerItems()
    {
        if (_mapLootElements != null)
        {
            int numberOfLootTypes = _mapLootElements.NumberOfLootTypesWon();
            // Example: two loot types give 0.5 + (4 - 2) * 0.125 = 0.75; four give 0.5. With zero
            // types the value is 1.0, but the container is disabled in that case anyway.
            Elements.LootContainer.positionAndSize.x = LOOT_ITEMS_START_OFFSET + (MAX_NUMBER_OF_LOOT_ITEMS - numberOfLootTypes) * HALF_LOOT_ITEM_WIDTH;
        }
    }

    public override void UIC_OnReadyToShow()
    {
        base.UIC_OnReadyToShow();

        // The callback is read before the map check, so even the no-map early exit in
        // ContinueToNextState can hand control back to the caller.
        if (HasTransitionInfoItem(CONTINUE_CALLBACK_KEY))
            _continueCallback = (Action)GetTransitionInfoItem(CONTINUE_CALLBACK_KEY);

        if (HasTransitionInfoItem(NEXUS_MAP_KEY))
            _nexusMap = (NexusMapDO)GetTransitionInfoItem(NEXUS_MAP_KEY);
        else
        {
            this.LogError("NexusQuitMapPopupView should always be passed a transitionInfo containing the Nexus map");
            // Without a map nothing below can be filled, so the popup leaves immediately and
            // destroys itself.
            ContinueToNextState();
            return;
        }

        // Loot is set up before the mode is read because showLoot below depends on it.
        SetMapLootElements();
        SetLootContainerItems();

        // Get the quit mode.
        if (HasTransitionInfoItem(QUIT_MODE_KEY))
            _quitMode = (QuitMode)GetTransitionInfoItem(QUIT_MODE_KEY);

        // The potion counter matters only when a revive is offered.
        Elements.PotionsContainer.setEnabled(IsDueToDeath());

        // showLoot picks the body text in every mode except EXPIRED and toggles between the loot
        // and no-loot containers.
        bool showLoot = _mapLootElements != null && _mapLootElements.NumberOfLootTypesWon() > 0;

        Elements.LootContainer.setEnabled(showLoot);
        Elements.NoLootContainer.setEnabled(!showLoot);

        // if the user is dead revealing an iGUI controls made inactive to avoid accidental quitting of map
        // from revive screen
        Elements.ReviveButtonContainer.setEnabled(IsDueToDeath());
        // Each mode enables its own buttons; the switch below then wires click handlers only for
        // the buttons that mode shows.
        Elements.StayButton.setEnabled(_quitMode == QuitMode.NORMAL);
        Elements.QuitMapButton.setEnabled(_quitMode == QuitMode.REVIVE || _quitMode == QuitMode.NORMAL);
        Elements.ConfirmButton.setEnabled(_quitMode == QuitMode.EXPIRED);
        Elements.ConfirmYesButton.setEnabled(_quitMode == QuitMode.CONFIRM);
        Elements.ConfirmNoButton.setEnabled(_quitMode == QuitMode.CONFIRM);

        switch (_quitMode)
        {
            case QuitMode.CONFIRM:
                // Choosing "no" reopens this view in REVIVE mode rather than simply closing it.
                Elements.ConfirmNoButton.clickUpCallback = OnImNotSure;
                Elements.ConfirmYesButton.clickUpCallback = OnQuitMapConfirmation;

                Elements.QuitMapTitle.label.text = _localizationManager.Localize(CONFIRMATION_MESSAGE);
                string confirmationKey = showLoot ? NEXUS_QUIT_MAP_BODY : NEXUS_QUIT_MAP_BODY_NO_LOOT;
                Elements.QuitMapBody.label.text = _localizationManager.Localize(confirmationKey);
                Elements.ConfirmNoButton.label.text = _localizationManager.Localize(NEXUS_QUIT_MAP_REVIVE_RETREAT_BUTTON);
                Elements.ConfirmYesButton.label.text = _localizationManager.Localize("CONFIRM_DIALOG_YES");
                break;
            case QuitMode.EXPIRED:
                Elements.ConfirmButton.clickUpCallback = OnQuitMapSilent;
                Elements.QuitMapTitle.label.text = _localizationManager.Localize(NEXUS_MAP_EXPIRED_TITLE);
                // The expired body is a format string filled with the localized title of this map.
                Elements.QuitMapBody.label.text = _localizationManager.LocalizeAndFormat(NEXUS_MAP_EXPIRED_BODY, _localizationManager.Localize(_nexusMap.TitleKey));
                Elements.ConfirmButton.label.text = _localizationManager.Localize(NEXUS_MAP_EXPIRED_CONFIRM);
                break;
            case QuitMode.REVIVE:
                Elements.QuitMapButton.clickUpCallback = OnQuitMapWithConfirmation;
                Elements.ReviveButton.clickUpCallback = OnRevive;
                Elements.QuitMapTitle.label.text = _localizationManager.Localize(NEXUS_QUIT_MAP_REVIVE_TITLE);
                string reviveQuitKey = showLoot ? NEXUS_QUIT_MAP_REVIVE_BODY : NEXUS_QUIT_MAP_REVIVE_BODY_NO_LOOT;
                Elements.QuitMapBody.label.text = _localizationManager.Localize(reviveQuitKey);
                Elements.QuitMapButton.label.text = _localizationManager.Localize(NEXUS_QUIT_MAP_REVIVE_RETREAT_BUTTON);
                Elements.ReviveLabel.label.text = _localizationManager.Localize(NEXUS_QUIT_MAP_REVIVE_BUTTON);
                // Shows the revive price as a negative number, for example a cost of 2 reads "-2".
                Elements.ReviveCostLabel.label.text = "-" + _nexusMap.SelectedNode.PotionCost;
                // Shows on-hand potions against the event cap, for example "1 / 5".
                Elements.PotionsLabel.label.text = string.Format("{0} / {1}", _domain.Player.CurrencyOnHand(CurrencyType.POTION), _domain.NexusMapEventCollection.PotionMaxCap);
                break;
            default:
                Elements.QuitMapButton.clickUpCallback = OnQuitMap;
                Elements.StayButton.clickUpCallback = OnClose;
                Elements.QuitMapTitle.label.text = _localizationManager.Localize("NEXUS_QUIT_SCREEN_TITLE");
                string normalQuitKey = showLoot ? NEXUS_QUIT_MAP_BODY : NEXUS_QUIT_MAP_BODY_NO_LOOT;
                Elements.QuitMapBody.label.text = _localizationManager.Localize(normalQuitKey);
                Elements.QuitMapButton.label.text = _localizationManager.Localize(NEXUS_QUIT_MAP_RETREAT_BUTTON);
                Elements.StayButton.label.text = _localizationManager.Localize(NEXUS_QUIT_MAP_STAY_BUTTON);
                break;
        }

        // Need to refresh various elements with new text.
        Elements.ConfirmContainer.refreshRect();

        // it is possible a transition info item will not have a BattleTransitionInfoItem in it
        // in cases where the last time the user was on this screen was when the app was
        // quit and relaunched.  (especially during development where going to the prefab element
        // of this screen directly to debug is quite common)
        if (HasTransitionInfoItem(PlayerLevelUpPopupView.BATTLE_TRANSITION_INFO))
        {
            // Kept so OnImNotSure, OnQuitMapWithConfirmation and ShowReviveConfirmation can pass
            // it on to the next view.
            _battleTransitionInfo = (BattleTransitionInfo)GetTransitionInfoItem(PlayerLevelUpPopupView.BATTLE_TRANSITION_INFO);
        }

        // Lets the top bar follow domain changes, such as potions or currency bought from this
        // popup, and releases any held currency animations.
        _globalUi.Top.AutoUpdateOnDomainChange(true);
        _globalUi.Top.ReleasePremiumCurrencyAnimation();
        _globalUi.Top.ReleaseSoftCurrencyAnimation();
    }

    public override void UIC_OnRevealed()
    {
        // Resumes a revive after returning from BuyRevivePopupView: if the purchase left enough
        // potions and the last click was Revive, payment starts without another tap.
        if (IsDueToDeath() && _domain.Player.CurrencyOnHand(CurrencyType.POTION) >= _nexusMap.SelectedNode.PotionCost && _lastClickedRevive)
        {
            PurchasePotion();
        }
    }

    public override bool UIC_Hide(UIC_Callback callback)
    {
        // Notifies the loot elements before the base hide runs.
        if (_mapLootElements != null)
            _mapLootElements.OnHidden();
        return base.UIC_Hide(callback);
    }

    private void OnQuitMap(iGUI.iGUIElement caller = null)
    {
        AudioPoolSystem.Instance.PlayPopupCloseSound();
        PerformQuitMap();
    }

    private void OnImNotSure(iGUI.iGUIElement caller = null)
    {
        // Rebuilds the transition info from scratch, so only the map, the REVIVE mode and the
        // battle info carry over to the reopened view.
        Hashtable backHashTable = new Hashtable();
        backHashTable.Add(NexusQuitMapPopupView.NEXUS_MAP_KEY, _nexusMap);
        backHashTable.Add(NexusQuitMapPopupView.QUIT_MODE_KEY, NexusQuitMapPopupView.QuitMode.REVIVE);
        backHashTable.Add(PlayerLevelUpPopupView.BATTLE_TRANSITION_INFO, _battleTransitionInfo);

        UIC.ShowView<NexusQuitMapPopupView>(backHashTable);
    }

    private void OnQuitMapWithConfirmation(iGUI.iGUIElement caller = null)
    {
        // Clearing the flag stops a later reveal from starting a potion payment after the player
        // chose to retreat.
        _lastClickedRevive = false;
        AudioPoolSystem.Instance.PlayPopupCloseSound();
        Hashtable backHashTable = new Hashtable();
        backHashTable.Add(NexusQuitMapPopupView.NEXUS_MAP_KEY, _nexusMap);
        backHashTable.Add(NexusQuitMapPopupView.QUIT_MODE_KEY, NexusQuitMapPopupView.QuitMode.CONFIRM);
        backHashTable.Add(PlayerLevelUpPopupView.BATTLE_TRANSITION_INFO, _battleTransitionInfo);

        UIC.ShowView<NexusQuitMapPopupView>(backHashTable);
    }

    private void OnQuitMapConfirmation(iGUI.iGUIElement caller = null)
    {
        PerformQuitMap();
    }

    private void PerformQuitMap()
    {
        if (_nexusMap != null)
        {
            // Telemetry value has the form "step,mapId"; the final field sends "level, 0" because
            // no potion is spent on a retreat.
            string nexusQuitEventValue = string.Format("{0},{1}", _nexusMap.CurrentNodeStep.ToString(), _nexusMap.MapDefinition.Id);
            _synergyProxy.SendGameTelemetryEvent((int)ServerActionType.PVE_EXIT, SynergyTrackingEventKey.NEXUS_CURRENT_STEP_MAP_ID,
                nexusQuitEventValue,
                SynergyTrackingEventKey.POTION_BALANCE, _domain.Player.CurrencyOnHand(CurrencyType.POTION).ToString(),
                SynergyTrackingEventKey.NEXUS_PLAYER_LEVEL_POTIONS_USED, string.Format("{0}, {1}", _domain.Player.Level.ToString(), 0));
        }

        // Input stays blocked until the Completed handler of the reset call hides the overlay.
        ShowAsyncBlockInputBO();

        _resetMapProgressService.Call(new ServiceActions
                                      {
                                          Revived = true,
                                          Succeeded = () => ResetProgressAndContinue(),
                                          Failed = error => { this.LogError("NexusQuitMapPopupView failed to reset nexus map progress for RPC call ResetProgressNexus. Mode: " + _quitMode + ". Error: " + error); },
                                          Completed = () =>
                                          {
                                              // Only the death paths (REVIVE, CONFIRM) have a live
                                              // battle behind them, so only they tear it down.
                                              if (IsDueToDeath() || _quitMode == QuitMode.CONFIRM)
                                              {
                                                  DestroyBattleSystem();
                                              }

                                              HideAsyncBlockInputBO();
                                          }
                                      },
                                      new Protos.ResetMapProgressRequest
                                      {
                                          MapId = _nexusMap.Id,
                                          EventId = _nexusMap.NexusEvent.Id
                                      });
    }

    private void OnQuitMapSilent(iGUI.iGUIElement caller = null)
    {
        AudioPoolSystem.Instance.PlayPopupCloseSound();
        // An expired map skips the server reset; it is marked seen, then local progress is reset
        // directly.
        if (_quitMode == QuitMode.EXPIRED)
            _nexusMap.NexusEvent.MarkExpiredEventSeen();
        ResetProgressAndContinue();
    }

    private void DestroyBattleSystem()
    {
        BattleTransitionInfo battleTransitionInfo = null;
        // Reads the battle info from this view's own transition info rather than from
        // _battleTransitionInfo.
        if (HasTransitionInfoItem(PlayerLevelUpPopupView.BATTLE_TRANSITION_INFO))
        {
            battleTransitionInfo = (BattleTransitionInfo)GetTransitionInfoItem(PlayerLevelUpPopupView.BATTLE_TRANSITION_INFO);
        }
        else
        {
            this.LogWarning("BattleTransitionInfo was not passed into the BATTLE_TRANSITION_INFO key, cannot shutdown BattleSystem.  This situation is ok if this happens the first time in the Nexus Map Screen after restarting a client on the revive screen.");
            return;
        }

        if (battleTransitionInfo != null)
        {
            battleTransitionInfo.BattleScreen.DestroyBattleSystem();
        }
        else
        {
            this.LogError("BattleTransitionInfo was not passed in via transitionInfo, cannot shutdown BattleSystem");
        }
    }

    private void ResetProgressAndContinue()
    {
        _nexusMap.ResetProgressNexus();
        ContinueToNextState();
    }

    private void ContinueToNextState()
    {
        // The caller's callback takes precedence over any state change here.
        if (_continueCallback != null)
        {
            this.Log("Letting caller handle screen transition");
            _continueCallback();
        }
        else if (_quitMode != QuitMode.EXPIRED)
        {
            // Transition to the correct state.
            Hashtable stateTransitionInfo = new Hashtable();
            // Asks the main screen to open the PvE hub popup; if the opener supplied an event, it
            // is forwarded as ShowNexusEvent.
            stateTransitionInfo.Add("initMainScreenPopup", "SHOW_PVE_HUB_KEY");

            if (TransitionInfo.ContainsKey(AFTER_CONFIRM_QUIT_TRANSITION_TO_EVENT))
                stateTransitionInfo.Add("ShowNexusEvent", this.TransitionInfo[AFTER_CONFIRM_QUIT_TRANSITION_TO_EVENT]);

            _stateController.EnterState<MainScreenState>(stateTransitionInfo, BusyOverlay.BusyOverlayMode.rotatingTips);
        }

        // Runs on every branch, so the popup never remains after a transition has been decided.
        Destroy();
    }

    private void OnClose(iGUI.iGUIElement caller = null)
    {
        AudioPoolSystem.Instance.PlayPopupCloseSound();
        Destroy();
    }

    private void OnRevive(iGUI.iGUIElement caller)
    {
        _lastClickedRevive = true;
        AudioPoolSystem.Instance.PlayPopupCloseSound();
        // Short on potions: a store item is chosen and the buy popup opens; payment waits until
        // this view is revealed again.
        if (_domain.Player.CurrencyOnHand(CurrencyType.POTION) < _nexusMap.SelectedNode.PotionCost)
        {
            // the potion purchase itself happens in UIC_OnRevealed
            _itemToPurchase = FindMostAppropriatePotionItemToPurchase();
            if (_itemToPurchase == null)
            {
                // No suitable store item exists, so a service-failure message is shown and its
                // handler sends the player back to the main screen.
                _messageManager.ShowMessage(LocalizationManager.Instance.Localize("ERROR_SERVICE_CALL_FAILED_TITLE"),
                             LocalizationManager.Instance.Localize("ERROR_SERVICE_CALL_FAILED_MESSAGE"),
                            OnErrorMessageBox,
                            string.Empty, true);              
            }
            else
            {
                Hashtable transitionInfo = new Hashtable();
                transitionInfo.Add("ITEM_TO_PURCHASE_TRANSITION", _itemToPurchase);
                // The chosen item is handed over under ITEM_TO_PURCHASE_TRANSITION.
                _uiController.ShowView<BuyRevivePopupView>(transitionInfo, true);
            }
        }
        else
        {
            PurchasePotion();
        }
    }

    private void PurchasePotion()
    {
        // Input stays blocked until the Completed handler runs, and that handler also destroys the
        // popup whether payment succeeded or not.
        ShowAsyncBlockInputBO();
        _payToContinueService.Call(new ServiceActions
        {
            Revived = true,
            Succeeded = () =>
            {
                // Marks the map as not reset, so the run continues after the revive, then opens
                // the success popup.
                _nexusMap.Reset = false;
                ShowReviveConfirmation();
            },
            Failed = error => this.LogError("Server returned error for PayToContinueService called by NexusQuitMapPopupView"),
            Completed = () =>
            {
                HideAsyncBlockInputBO();
                Destroy();
            }
        }, new Protos.PayToContinueRequest
        {
            MapId = _nexusMap.Id,
            EventId = _nexusMap.NexusEvent.Id
        });

        // The second parameter is what the player's current number of potions are.
        // The last parameter is a bool type: 1 is true, 0 is false.
        if (_nexusMap != null)
        {
            // The balance is read right after the call is issued, not inside its success handler.
            int currentPotions = _domain.Player.CurrencyOnHand(CurrencyType.POTION);
            int isRevive = 1;
            string nexusQuitEventValue = string.Format("{0},{1}", _nexusMap.CurrentNodeStep.ToString(), _nexusMap.MapDefinition.Id);
            _synergyProxy.SendGameTelemetryEvent((int)ServerActionType.PVE_EXIT, SynergyTrackingEventKey.NEXUS_CURRENT_STEP_MAP_ID,
                nexusQuitEventValue,
                SynergyTrackingEventKey.POTION_BALANCE, currentPotions.ToString(),
                SynergyTrackingEventKey.NEXUS_PLAYER_LEVEL_POTIONS_USED, string.Format("{0}, {1}", _domain.Player.Level.ToString(), isRevive));
        }
    }

    private void OnErrorMessageBox()
    {
        // Before leaving for the main screen, world elements and the current scene are made active
        // again.
        _worldSceneSystem.SetWorldElementsActive(true);
        _worldSceneSystem.SetCurrentSceneActive(true);
        _stateController.EnterState<MainScreenState>();
        Destroy();
    }

    private void ShowReviveConfirmation()
    {
        // The confirmation popup reads the map under the "map" key and battle info under
        // BATTLE_TRANSITION_INFO.
        Hashtable transitionInfo = new Hashtable { { "map", _nexusMap } };

        if (_battleTransitionInfo != null)
        {
            transitionInfo.Add(PlayerLevelUpPopupView.BATTLE_TRANSITION_INFO, _battleTransitionInfo);
            // The revive animation starts on the battle screen while the confirmation is shown.
            _battleTransitionInfo.BattleScreen.PlayReviveAnimation();
        }

        UIC.ShowView<NexusReviveConfirmationPopupView>(transitionInfo);
    }

    private StoreItemDO FindMostAppropriatePotionItemToPurchase()
    {
        StoreItemDO item1Quantity = null;
        StoreItemDO biggerMoreExpensiveThanMinimum = null;
        // Number of potions still missing; always at least 1 here, since OnRevive only calls this
        // when on-hand is below the cost.
        int requiredCashToIntegerMax = _nexusMap.SelectedNode.PotionCost - _domain.Player.CurrencyOnHand(CurrencyType.POTION);

        foreach (StoreItemDO item in _domain.Store.StoreItems.Values)
        {
            // Only potion items priced in CASH are considered.
            if (item.ItemType == (int)StoreItemType.Potion
                && item.Offer.CurrencyType == CurrencyType.CASH)
            {
                if (item.Quantity == 1)
                    item1Quantity = item;

                // Tracks the smallest pack larger than the shortfall; when an item becomes the new
                // best, continue skips the exact-match test, which cannot hold for it anyway.
                if (item.Quantity > requiredCashToIntegerMax)
                {
                    if (biggerMoreExpensiveThanMinimum == null
                        || biggerMoreExpensiveThanMinimum.Quantity > item.Quantity)
                    {
                        biggerMoreExpensiveThanMinimum = item;
                        continue;
                    }
                }

                // An exact pack wins at once. Example: cost 3 and 1 on hand give a shortfall of 2;
                // packs of 1, 5 and 10 return 5, while a pack of 2 is returned as soon as it is
                // reached.
                if (item.Quantity == requiredCashToIntegerMax)
                    return item;
            }
        }

        if (biggerMoreExpensiveThanMinimum != null)
        {
            this.LogWarning("Couldn't find potion item for required quantity " + requiredCashToIntegerMax + " forcing user to purchase a larger than necessary potion pack");
            return biggerMoreExpensiveThanMinimum;
        }

        // Last resort is a single-potion pack, which may leave the player still short after
        // buying.
        if (item1Quantity != null)
        {
            this.LogWarning("Couldn't find potion item for required quantity " + requiredCashToIntegerMax + " forcing user to purchase one potion at a time");
            return item1Quantity;
        }

        this.LogError("Couldn't find potion item in the store, user's progress will be blocked");

        return null;
    }

    public override bool OnBackPressed()
    {
        // Back mirrors the main button of each mode: NORMAL closes, REVIVE asks for confirmation,
        // CONFIRM quits and EXPIRED acknowledges. Returning true marks the press as handled.
        switch (_quitMode)
        {
            case QuitMode.CONFIRM:
                this.OnQuitMapConfirmation();
                break;
            case QuitMode.EXPIRED:
                this.OnQuitMapSilent();
                break;
            case QuitMode.REVIVE:
                this.OnQuitMapWithConfirmation();
                break;
            default:
                OnClose(null);
                break;
        }
        return true;
    }
}
