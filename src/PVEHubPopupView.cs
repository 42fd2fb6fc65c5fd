/*
 * Shows the PVE hub popup: a quest-continue button, a sideways-scrolling row of active nexus event
 * cards, and a centred strip of the nexus keys the player owns. UIC_LoadState must finish first,
 * because it fetches the two smart-object pools that UIC_OnReadyToShow and the event collection
 * draw elements from. UIC_OnReadyToShow subscribes to NexusEventUpdater and to the collection's
 * click and unlock events, and UIC_Destroy removes those same handlers. Clicking an event either
 * jumps to the nexus screen for its committed map or opens PVEHubNexusPopupView, with a warning
 * first if another event is already committed. Unlocking passes through a confirm dialog and
 * UnlockNexusEventService, after which the event card and the key strip are rebuilt.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using iGUI;
using Protos;

/// <summary>
/// PVE Hub popup.
/// </summary>
public class PVEHubPopupView : PopupView
{
    private const string NEXUS_EVENT_SMART = "PVEHubNexusEventSmart";

    /// <summary>
    /// The value under this transition-info key is a nexus event title loc key. UIC_OnReadyToShow
    /// uses it to open that event's popup right away.
    /// </summary>
    public const string SHOW_NEXUS_EVENT = "ShowNexusEvent";

    private const string CONFIRM_NEXUS_UNLOCK_LOC_KEY = "CONFIRM_NEXUS_UNLOCK";
    private const string CONFIRM_NEXUS_UNLOCK_TIME_LIMIT_LOC_KEY = "CONFIRM_NEXUS_UNLOCK_TIME_LIMIT";
    private const string CONFIRM_NEXUS_UNLOCK_SINGLE_RUN_LOC_KEY = "CONFIRM_NEXUS_UNLOCK_SINGLE_RUN";
    private const string CONFIRM_NEXUS_UNLOCK_MULT_RUNS_LOC_KEY = "CONFIRM_NEXUS_UNLOCK_MULT_RUNS";
    private const string CONFIRM_NEXUS_UNLOCK_TIME_LIMIT_OR_SINGLE_RUN_LOC_KEY = "CONFIRM_NEXUS_UNLOCK_TIME_LIMIT_OR_SINGLE_RUN";
    private const string CONFIRM_NEXUS_UNLOCK_TIME_LIMIT_OR_MULT_RUNS_LOC_KEY = "CONFIRM_NEXUS_UNLOCK_TIME_LIMIT_OR_MULT_RUNS";
    public const string INSUFFICIENT_NEXUS_KEYS_LOC_KEY = "INSUFFICIENT_NEXUS_KEYS";

    /// <summary>
    /// Holds the width of one event card plus its left and right margins. OnNumberOfItemsChanged
    /// sets it, and the scroll buttons use it as their step.
    /// </summary>
    private float _nexusEventSmartObjectWidth;

    [Inject]
    private AudioPoolSystem _audioSystem;

    [Inject]
    private NexusEventUpdater _nexusUpdater;

    [Inject]
    private UnlockNexusEventService _unlockNexusEventService;

    private SmartObjectPool _nexusEventPool;

    /// <summary>
    /// This collection receives this view through SetContext in UIC_Initialize.
    /// </summary>
    private PVEHubNexusEventSmartCollection _nexusEventCollection = new PVEHubNexusEventSmartCollection();

    private const string NEXUS_UNLOCK_ITEM_SMART = "InventoryItemIconSmart";
    private SmartObjectPool _unlockItemPool;
    /// <summary>
    /// Rows come from _unlockItemPool, and Configure adds texture handles to the list below.
    /// ClearNexusUnlockInventoryItems gives both back.
    /// </summary>
    private List<InventoryItemIconSmartElements> _inventoryItemSmartElements = new List<InventoryItemIconSmartElements>();
    private List<ResourceHandle> _loadedInventoryItemTextures = new List<ResourceHandle>();

    // Blocks input while the nexus popup is being shown.
    private BusyOverlay _asyncBlockInputBO = new BusyOverlay();

    /// <summary>
    /// Waits for both pools before reporting that loading has finished.
    /// </summary>
    private readonly Waiter _loadStateWaiter = new Waiter();

    #region UI Callbacks and element processing

    private PVEHubPopupElements Elements { get { return (PVEHubPopupElements)_elements; } }

    public PVEHubNexusEventSmartCollection GetEventSmartCollection()
    {
        return _nexusEventCollection;
    }

    public override bool UIC_Initialize(UIC_Callback callback)
    {
        SetPrefab("PVEHubPopupV");

        // The context is set here, before UIC_OnReadyToShow hands events to the collection.
        _nexusEventCollection.SetContext(this);
        return base.UIC_Initialize(callback);
    }

    public override void UIC_OnReadyToShow()
    {
        Elements.SetData(_domain.PVEStatus);

        Elements.PVEHubPopupElements_Close.clickUpCallback = OnClose;
        Elements.PVEHubPopupElements_QuestContinueButton.clickUpCallback = OnPVEClick;
        Elements.PVEHubPopupElements_NexusLeftScrollButton.clickUpCallback = OnLeftScrollButtonUp;
        Elements.PVEHubPopupElements_NexusRightScrollButton.clickUpCallback = OnRightScrollButtonUp;

        // Each subscription here has a matching removal in UIC_Destroy. Keep the two lists in
        // step, or the updater will keep calling a destroyed view.
        _nexusUpdater.EventEnded += HandleNexusEventEnded;
        _nexusUpdater.EventStarted += HandleNexusEventStarted;
        _nexusUpdater.EventLocked += HandleNexusEventLocked;

        // Only the events active right now are loaded here; later starts, ends and locks arrive
        // through the updater handlers.
        _nexusEventCollection.SetNexusEvents(_domain.NexusMapEventCollection.FindActiveNexusMapEvents());

        _nexusEventCollection.NexusEventClicked += HandleNexusEventClicked;
        _nexusEventCollection.OnUnlockNexusEvent += HandleOnUnlockNexusEvent;

        Elements.NexusKeyInstructionButton.clickUpCallback = OnNexusUnlockInstructionsPressed;
        Elements.ViewNewsfeedButton.clickUpCallback = OnNewsfeedButtonPressed;

        SetupUnlockableItemInventory();

        // Opens the requested event's popup straight away. The transition value is a title loc
        // key, not an event object.
        if (HasTransitionInfoItem(SHOW_NEXUS_EVENT))
        {
            string nexusEventTitleLocKey = (string)GetTransitionInfoItem(SHOW_NEXUS_EVENT);
            NexusMapEventDO nexusEvent = _domain.NexusMapEventCollection.FindNexusMapEvent(nexusEventTitleLocKey);
            GoToPVENexusPopupView(nexusEvent);
        }

        base.UIC_OnReadyToShow();
    }

    public override bool UIC_Show(UIC_Callback callback = null)
    {
        // Resets the event row to its start each time the popup is shown.
        Elements.PVEHubPopupElements_NexusEventScroll.scrollTo(Vector2.zero, 0f);
        // The placeholder is shown only when the collection holds no events.
        Elements.PVEHubPopupElements_NexusPlaceholderContainer.setEnabled(_nexusEventCollection.NumberOfItems == 0);
        return base.UIC_Show(callback);
    }

    public override void UIC_Update()
    {
        if (Elements.PVEHubPopupElements_NexusEventScroll.enabled)
        {
            // The furthest scroll is the content width minus the visible width. For example,
            // content 900 and view 600 give 300, so Left is enabled for x > 0 and Right for x <
            // 300.
            float maxScrollDistance = Elements.PVEHubPopupElements_NexusEventScroll.GetScrollArea().width - Elements.PVEHubPopupElements_NexusEventScroll.getAbsoluteRect().width;
            Elements.PVEHubPopupElements_NexusLeftScrollButton.enabled = (Elements.PVEHubPopupElements_NexusEventScroll.scrollPosition.x > 0);
            Elements.PVEHubPopupElements_NexusRightScrollButton.enabled = (Elements.PVEHubPopupElements_NexusEventScroll.scrollPosition.x < maxScrollDistance);
        }

        base.UIC_Update();
    }

    private void OnNexusUnlockInstructionsPressed(iGUIElement caller = null)
    {
        // Toggles the key strip: hides it if shown, shows it if hidden.
        Elements.ShowNexusUnlockInventory(!Elements.KeyScrollContainer.enabled);
    }

    private void OnNewsfeedButtonPressed(iGUIElement caller = null)
    {
        // Leaves for the main screen and asks it to open the newsfeed popup.
        _stateController.EnterState<MainScreenState>(new Hashtable()
                {
                    { "initMainScreenPopup", "NewsFeedPopupView"}
                },
            BusyOverlay.BusyOverlayMode.rotatingTips, 0, "CLICKCATCHER_WAIT");

    }

    // returns <NexusKeyItemId, Quantity>
    private List<KeyValuePair<int, int>> GetAllOwnedNexusMapUnlockItems()
    {
        // A key with no wallet entry counts as 0, and only keys with a positive quantity are
        // listed.
        var items = new List<KeyValuePair<int, int>>();
        foreach (var keyDef in _domain.NexusKeyDefinitions.NexusKeyDefinitions)
        {
            int quantity = 0;

            if (_domain.Player.Wallet.ContainsKey(keyDef.InventoryId))
            {
                quantity = _domain.Player.Wallet[keyDef.InventoryId];
            }

            if (quantity > 0)
            {
                items.Add(new KeyValuePair<int, int>(keyDef.InventoryId, quantity));
            }
        }
        return items;
    }

    private void SetupUnlockableItemInventory()
    {
        var ownedMapUnlockItems = GetAllOwnedNexusMapUnlockItems();

        Elements.ShowNexusUnlockInventory(true);
        Elements.ConfigureForUnlockItemCount(ownedMapUnlockItems.Count);

        // The old rows and textures are cleared first, so calling this again after an unlock does
        // not duplicate rows.
        ClearNexusUnlockInventoryItems();

        if (ownedMapUnlockItems.Count > 0)
        {
            foreach (var item in ownedMapUnlockItems)
            {
                var obj = _unlockItemPool.GetElement();
                var elements = SmartObjectUtil.PushListItemWithAllocatedElement<InventoryItemIconSmartElements>(Elements.NexusKeyInventoryScrollView, obj);
                obj.SetChildrenActive(true);
                _inventoryItemSmartElements.Add(elements);

                // Configure gets the shared handle list, so its textures are released on the next
                // clear.
                elements.Configure(item.Key, item.Value, _loadedInventoryItemTextures);
            }

            // A fresh zero margin replaces the last centring offset before the rows are measured.
            Elements.NexusKeyInventoryScrollView.itemsMargin = new RectOffset(0, 0, 0, 0);
            Elements.NexusKeyInventoryScrollView.refreshRect();

            // calculate the proper amount to scroll in order to center the items
            float allElementWidth = 0;
            foreach (var elem in _inventoryItemSmartElements)
            {
                allElementWidth += elem.WidthOfElement;
            }
            float scrollAreaWidth = Elements.NexusKeyInventoryScrollView.rect.width;
            int leftScrollOffset = 0;
            // Centring: with a 500-wide view and two 100-wide keys, the 300 of extra space divided
            // by 3 gives a left offset of 100. When the keys are wider than the view, the offset
            // stays 0.
            if (allElementWidth < scrollAreaWidth)
            {
                float extraSpace = scrollAreaWidth - allElementWidth;
                leftScrollOffset = (int)(extraSpace / (ownedMapUnlockItems.Count + 1));
            }

            Elements.NexusKeyInventoryScrollView.isAreaWidthRelative = true;
            // The area is relative to the view and never less than 1. For example, 800 of keys in
            // a 500 view gives 1.6, and 200 gives 1.
            Elements.NexusKeyInventoryScrollView.areaWidth = Mathf.Max(1, allElementWidth / scrollAreaWidth);
            Elements.NexusKeyInventoryScrollView.itemsMargin.left = leftScrollOffset;
        }

        // The strip is scrolled back to the start even when there are no keys.
        Elements.NexusKeyInventoryScrollView.setHorizontalScrollPosition(0);
        Elements.NexusKeyInventoryScrollView.refreshRect();

        // Show the glow on the newsfeed button if any claimable item is a nexus key
        var claimableItems = _domain.InterstitialMessages.GetAllClaimableInventoryItemIds();
        bool hasClaimableNexusKeys = false;
        foreach (var invID in claimableItems)
        {
            if (_domain.NexusKeyDefinitions.GetKeyDefinition(invID) != null)
            {
                hasClaimableNexusKeys = true;
                break;
            }
        }
        Elements.NewsfeedButtonGlow.setEnabled(hasClaimableNexusKeys);
    }

    void ClearNexusUnlockInventoryItems()
    {
        foreach (var elem in _inventoryItemSmartElements)
        {
            _unlockItemPool.CleanElement(elem.gameObject);
        }
        _inventoryItemSmartElements.Clear();

        foreach (ResourceHandle handle in _loadedInventoryItemTextures)
        {
            handle.Release();
        }
        _loadedInventoryItemTextures.Clear();
    }

    #endregion

    #region NexusEventUpdator Event Handling
    /// <summary>
    /// The updater's end, start and lock events are passed through to the card collection.
    /// </summary>
    private void HandleNexusEventEnded(NexusMapEventDO nexusEvent)
    {
        _nexusEventCollection.RemoveNexusEvent(nexusEvent);
    }

    private void HandleNexusEventStarted(NexusMapEventDO nexusEvent)
    {
        _nexusEventCollection.AddNexusEvent(nexusEvent);
    }

    private void HandleNexusEventLocked(NexusMapEventDO nexusEvent)
    {
        _nexusEventCollection.RefreshEvent(nexusEvent.Id);
    }
    #endregion

    #region NexusEventSmartCollection event handling
    private void HandleNexusEventClicked(NexusMapEventDO nexusEvent)
    {
        // Clicks are ignored while any busy overlay shows, including the one GoToPVENexusPopupView
        // keeps up while the nested popup opens.
        if (BusyOverlay.IsAnyShowing())
        {
            return;
        }

        _audioSystem.PlayUIButtonClick();
        // if the nexus event already has a committed map, show only its nexus state. Otherwise, show the nexus event popup
        if (nexusEvent.IsCommitted())
        {
            _stateController.EnterState<NexusScreenState>(new Hashtable()
                {
                    { NexusScreenView.SELECTED_NEXUS_MAP, nexusEvent.GetCommittedMap() }
                },
            BusyOverlay.BusyOverlayMode.disabled, 0, "CLICKCATCHER_WAIT");
        }
        else
        {
            GoToPVENexusPopupView(nexusEvent);
        }
    }

    /// <summary>
    /// Picks the confirm text from the gates. With both gates, the time-or-runs text is used, in
    /// its single-run form when runs equal 1. With run gating alone and 3 runs, the multi-runs text
    /// is formatted with the title and 3. With neither gate, only the title is used.
    /// </summary>
    private string GetNexusEventUnlockConfirmString(NexusMapEventDO nexusEvent)
    {
        string eventTitle = _localizationManager.Localize(nexusEvent.TitleLocKey);
        if (nexusEvent.IsUnlockableAndRunGated && nexusEvent.IsUnlockableAndTimeGated)
        {
            string timeStr = TimeUtil.ShortTimeString(nexusEvent.SecondsOfAvailabilityAfterUnlock);
            if (nexusEvent.AvailableRunsAfterUnlock == 1)
            {
                return _localizationManager.LocalizeAndFormat(CONFIRM_NEXUS_UNLOCK_TIME_LIMIT_OR_SINGLE_RUN_LOC_KEY, eventTitle, timeStr);
            }
            else
            {
                return _localizationManager.LocalizeAndFormat(CONFIRM_NEXUS_UNLOCK_TIME_LIMIT_OR_MULT_RUNS_LOC_KEY,
                    eventTitle, timeStr, nexusEvent.AvailableRunsAfterUnlock);
            }
        }
        else if (nexusEvent.IsUnlockableAndRunGated)
        {
            if (nexusEvent.AvailableRunsAfterUnlock == 1)
            {
                return _localizationManager.LocalizeAndFormat(CONFIRM_NEXUS_UNLOCK_SINGLE_RUN_LOC_KEY, eventTitle);
            }
            else
            {
                return _localizationManager.LocalizeAndFormat(CONFIRM_NEXUS_UNLOCK_MULT_RUNS_LOC_KEY, eventTitle, nexusEvent.AvailableRunsAfterUnlock);
            }
        }
        else if (nexusEvent.IsUnlockableAndTimeGated)
        {
            string timeStr = TimeUtil.ShortTimeString(nexusEvent.SecondsOfAvailabilityAfterUnlock);
            return _localizationManager.LocalizeAndFormat(CONFIRM_NEXUS_UNLOCK_TIME_LIMIT_LOC_KEY, eventTitle, timeStr);
        }
        else
        {
            return _localizationManager.LocalizeAndFormat(CONFIRM_NEXUS_UNLOCK_LOC_KEY, eventTitle);
        }
    }

    private void HandleOnUnlockNexusEvent(NexusMapEventDO nexusEvent)
    {
        // Without the needed unlock item, only the insufficient-keys message is shown and the
        // service is never called.
        if (nexusEvent.PlayerHasNeededUnlockItem)
        {
            _messageManager.ShowConfirmMessage(null, GetNexusEventUnlockConfirmString(nexusEvent), () =>
                {
                    OnConfirmUnlockNexusEvent(nexusEvent);
                });
        }
        else
        {
            _messageManager.ShowMessage(null, _localizationManager.Localize(INSUFFICIENT_NEXUS_KEYS_LOC_KEY), null, string.Empty, true, false);
        }
    }

    private void OnConfirmUnlockNexusEvent(NexusMapEventDO nexusEvent)
    {
        // The request carries the event id and the item id and quantity the event names as its
        // unlock cost.
        _unlockNexusEventService.Call(new ServiceActions(null, null, null, true, true, true)
            {
                Succeeded = () =>
                {
                    OnNexusEventUnlocked(nexusEvent);
                },
                Failed = (error) =>
                {
                    OnNexusEventUnlockedError(nexusEvent, error);
                },
                Completed = () =>
                {
                    OnUnlockNexusEventCompleted(nexusEvent);
                }
            },
            new UnlockNexusEventRequest
            {
                NexusEventId = nexusEvent.Id,
                InvItemId = nexusEvent.UnlockedByItemId,
                InvItemQty = nexusEvent.UnlockedByItemQuantity
            });
    }

    /// <summary>
    /// Only logs; the visible update happens in the Completed handler.
    /// </summary>
    private void OnNexusEventUnlocked(NexusMapEventDO nexusEvent)
    {
        this.Log("Nexus event " + nexusEvent.TitleLocKey + " unlocked.");
    }

    private void OnNexusEventUnlockedError(NexusMapEventDO nexusEvent, string error)
    {
        this.LogError("Unable to unlock nexus event " + nexusEvent.TitleLocKey + " due to error " + error);
        _messageManager.ShowConnectionErrorMessage();
    }

    private void OnUnlockNexusEventCompleted(NexusMapEventDO nexusEvent)
    {
        // Refreshes the card and rebuilds the key strip, since the wallet key counts may have
        // changed.
        _nexusEventCollection.RefreshEvent(nexusEvent.Id);

        SetupUnlockableItemInventory();
    }

    private void GoToPVENexusPopupView(NexusMapEventDO nexusEvent)
    {
        // The warning applies only when this event is not committed and some other event is; the
        // dialog names the first entry of that list.
        if (!nexusEvent.IsCommitted())
        {
            List<NexusMapEventDO> committedEvents = _domain.NexusMapEventCollection.GetCommittedNexusEventsSortedByEndTime();
            // player is attempting a second map commitment. warn first
            if (committedEvents.Count > 0)
            {
                // Confirm (the quit button) forfeits the current map and goes on to this event.
                // Cancel (the continue button) goes to the current committed map instead.
                _messageManager.ShowConfirmMessage(string.Empty,
                    LocalizationManager.Instance.LocalizeAndFormat(PVEHubNexusPopupView.NEXUS_CONFIRMATION_EXPLANATION,
                        LocalizationManager.Instance.Localize(committedEvents[0].TitleLocKey)),
                    () =>
                    {
                        ForfeitNexusEventConfirmed(nexusEvent);
                    },
                    () =>
                    {
                        ForfeitNexusEventCompleteCurrentMap();
                    }, PVEHubNexusPopupView.NEXUS_CONFIRMATION_QUIT_BUTTON, PVEHubNexusPopupView.NEXUS_CONFIRMATION_CANCEL_BUTTON, false, true, null, false, false, true);

                return;
            }
        }

        // Input stays blocked until the nested popup's callback runs. That callback shows this
        // view again if it was hidden, then hides the overlay.
        _asyncBlockInputBO.Show(BusyOverlay.BusyOverlayMode.disabled);
        var data = new Hashtable();
        data.Add(PVEHubNexusPopupView.NEXUS_MAP_KEY, nexusEvent);
        UIC.ShowView<PVEHubNexusPopupView>(data, true,
            (view, result) =>
            {
                // Make sure this view is visible again.
                if (!Visible)
                {
                    Show();
                }
                _asyncBlockInputBO.Hide();
            });
    }

    private void ForfeitNexusEventConfirmed(NexusMapEventDO transitionToEventAfterQuittingCurrent)
    {
        var nexusMaps = _domain.NexusMapEventCollection.GetCommittedMaps();
        if (nexusMaps.Count > 0) 
        {
            // NexusQuitMapPopupView gets the first committed map and the id of the event to open
            // after quitting.
            var data = new Hashtable();
            data.Add("NEXUS_MAP", nexusMaps[0]);
            data.Add(NexusQuitMapPopupView.AFTER_CONFIRM_QUIT_TRANSITION_TO_EVENT, transitionToEventAfterQuittingCurrent.Id);

            UIC.ShowView<NexusQuitMapPopupView>(data);
        }
        else
        {
            this.LogError("Found no committed maps during ForfeitNexusEventConfirmed");
        }
    }

    private void ForfeitNexusEventCompleteCurrentMap()
    {
        var nexusMaps = _domain.NexusMapEventCollection.GetCommittedMaps();
        if (nexusMaps.Count > 0)
        {
            _stateController.EnterState<NexusScreenState>(new Hashtable()
                {
                    { NexusScreenView.SELECTED_NEXUS_MAP, nexusMaps[0] }
                },
            BusyOverlay.BusyOverlayMode.disabled, 0, "CLICKCATCHER_WAIT");
        }
        else
        {
            this.LogError("Found no committed maps during ForfeitNexusEventCompleteCurrentMap");
        }
    }

    #endregion

    #region Load

    public override bool UIC_LoadState(UIC_Callback callback)
    {
        // Both waits are registered before either pool request, so a pool callback that arrives at
        // once still finds its wait.
        _loadStateWaiter.
            Wait(NexusEventSmartPoolReady).
            Wait(NexusUnlockItemSmartPoolReady).
            OnFinished(() =>
            {
                callback(this, true);
            });

        SmartObjectPool.GetOrCreateSmartObjectPool(NEXUS_EVENT_SMART, (pool) =>
            {
                _nexusEventPool = pool;
                NexusEventSmartPoolReady();
            });

        SmartObjectPool.GetOrCreateSmartObjectPool(NEXUS_UNLOCK_ITEM_SMART, (pool) =>
            {
                _unlockItemPool = pool;
                NexusUnlockItemSmartPoolReady();
            });

        return base.UIC_LoadState(null);
    }

    public override bool UIC_Destroy(UIC_Callback callback)
    {
        // Clears the collection and removes every handler added in UIC_OnReadyToShow, then
        // releases the key rows and textures.
        _nexusEventCollection.Clear();
        _nexusUpdater.EventEnded -= HandleNexusEventEnded;
        _nexusUpdater.EventStarted -= HandleNexusEventStarted;
        _nexusUpdater.EventLocked -= HandleNexusEventLocked;
        _nexusEventCollection.NexusEventClicked -= HandleNexusEventClicked;
        _nexusEventCollection.OnUnlockNexusEvent -= HandleOnUnlockNexusEvent;
        
        ClearNexusUnlockInventoryItems();

        return base.UIC_Destroy(callback);
    }

    private void NexusEventSmartPoolReady()
    {
        _loadStateWaiter.Called(NexusEventSmartPoolReady);
    }

    private void NexusUnlockItemSmartPoolReady()
    {
        _loadStateWaiter.Called(NexusUnlockItemSmartPoolReady);
    }
    #endregion

    #region button handlers
    private void OnClose(iGUIElement element = null)
    {
        // Closing is ignored while any busy overlay is showing; the scrim and the back button go
        // through this same path.
        if (BusyOverlay.IsAnyShowing())
        {
            return;
        }

        _audioSystem.PlayPopupCloseSound();
        Destroy();
    }

    private void OnPVEClick(iGUIElement element = null)
    {
        _audioSystem.PlayUIButtonClick();
        _stateController.EnterState<BattleMapScreenState>();
    }

    public override void UIC_OnScrimClicked()
    {
        OnClose(null);
    }
    #endregion

    #region SmartObject Related
    public PVEHubNexusEventSmartElements GetNexusEventSmartFromPool()
    {
        return SmartObjectUtil.PushListItemWithAllocatedElement<PVEHubNexusEventSmartElements>(Elements.PVEHubPopupElements_NexusEventScroll, _nexusEventPool.GetElement());
    }

    public void ReleaseSmartElementToPool(PVEHubNexusEventSmartElements elements)
    {
        _nexusEventPool.CleanElement(elements.gameObject);
    }

    public void OnNumberOfItemsChanged()
    {
        // Recomputes the layout after the event count changes. The rect is refreshed first so the
        // card sizes read below are up to date.
        Elements.PVEHubPopupElements_NexusEventScroll.refreshRect();

        float smObjWidth = _nexusEventCollection.SmartObjectAbsWidth;
        RectOffset smObjMargin = _nexusEventCollection.SmartObjectMargin;
        _nexusEventSmartObjectWidth = smObjWidth + smObjMargin.left + smObjMargin.right;

        Elements.PVEHubPopupElements_NexusEventScroll.isAreaWidthRelative = true;
        // The relative area is never less than one view width. For example, a relative card width
        // of 0.4 times 3 cards gives 1.2.
        Elements.PVEHubPopupElements_NexusEventScroll.areaWidth = Mathf.Max(1, _nexusEventCollection.SmartObjectRelWidth * _nexusEventCollection.NumberOfItems);

        int leftScrollOffset = 0;
        float allElementWidth = smObjWidth * _nexusEventCollection.NumberOfItems;
        float scrollAreaWidth = Elements.PVEHubPopupElements_NexusEventScroll.getAbsoluteRect().width;
        // Centring: with 200-wide cards, 2 items and a 1000-wide view, 600 of extra space divided
        // by 3 gives 200. Taking off a left margin of 10 leaves 190. Here equal widths also count
        // as fitting.
        if (allElementWidth <= scrollAreaWidth)
        {
            float extraSpace = scrollAreaWidth - allElementWidth;
            leftScrollOffset = (int)(extraSpace / (_nexusEventCollection.NumberOfItems + 1)) - smObjMargin.left;
        }
        Elements.PVEHubPopupElements_NexusEventScroll.itemsMargin.left = leftScrollOffset;

        // Refreshes the scroll rect again after one frame.
        SmartObjectUtil.RefreshRectAfterOneFrame(Elements.PVEHubPopupElements_NexusEventScroll);
    }

    private void OnLeftScrollButtonUp(iGUIElement caller = null)
    {
        iGUIScrollView scrollView = Elements.PVEHubPopupElements_NexusEventScroll;
        // Moves by one card step (card plus margins) to the left or right.
        scrollView.scrollTo(new Vector2(scrollView.scrollPosition.x - _nexusEventSmartObjectWidth, scrollView.scrollPosition.y));
    }

    private void OnRightScrollButtonUp(iGUIElement caller = null)
    {
        iGUIScrollView scrollView = Elements.PVEHubPopupElements_NexusEventScroll;
        scrollView.scrollTo(new Vector2(scrollView.scrollPosition.x + _nexusEventSmartObjectWidth, scrollView.scrollPosition.y));
    }
    #endregion

    #region Back Button Handling

    /// <summary>
    /// Back behaves like Close, busy-overlay check included, and reports the press as handled.
    /// </summary>
    public override bool OnBackPressed()
    {
        OnClose(null);
        return true;
    }

    #endregion
}
