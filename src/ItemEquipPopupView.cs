/*
 * Runs the rune popup: a paged roster of owned runes, three drop slots, and a switch between
 * assigning runes to the current squad and crafting a matching pair into a stronger rune. Loading
 * waits for both the server rune list and the icon pool, and then UIC_OnReadyToShow wires the
 * buttons. Drags and drops only fill the pending arrays _inactiveSlottedRunes or
 * _craftingSlottedRunes, and requests go out only on Apply, a save prompt or a craft confirm.
 * Nearly every change ends in RefreshRunesScreen, which rebuilds roster, slots and buttons from
 * the domain plus those arrays. Each slot container's userData links that slot to its
 * RuneDragObject.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using iGUI;
using Protos;
using UnityEngine;

/// <summary>
/// Popup view that is also its own IItemEquipPopupController (see Controller). It needs a parent
/// controller in its transition info and destroys itself during initialization without one, because
/// nearly every lifecycle, drag and activation step reports to that parent.
/// </summary>
public class ItemEquipPopupView : PopupView, IItemEquipPopupController
{
    /// <summary>
    /// Transition-info key for an optional List&lt;RuneDO&gt; shown as the opponent's runes. When
    /// the key is absent or holds another type, the opponent rune container is hidden.
    /// </summary>
    public const string POPUP_OPPONENT_RUNE_LIST = "OpponentRuneList";
    /// <summary>
    /// Transition-info key for the required IItemEquipPopupParentController; UIC_Initialize rejects
    /// the view when it is missing or of another type.
    /// </summary>
    public const string POPUP_PARENT_CONTROLLER = "PopupParentController";
    /// <summary>
    /// Transition-info key for a bool. When true the popup shows a close button and a scrim and
    /// hides the assign/craft mode buttons; a missing key counts as false.
    /// </summary>
    public const string POPUP_IN_CLOSEABLE_MODE = "IsInCloseablePopupMode";

    /// <summary>
    /// Substrings that ApplyRunesFailed looks for in an ApplyRunes error message to choose which
    /// message to show; any other error sends the player back to the main screen.
    /// </summary>
    private const string RECORD_NOT_FOUND_ERROR = "RECORDNOTFOUND";
    private const string INVALID_DATA = "INVALIDDATA";

    #region LocString Constatnts

    private const string TITLE_FORMAT_LOC_STRING = "RUNES_TITLE_TEXT_NO_COUNT";
    private const string CALL_TO_ACTION_LOC_STRING = "RUNES_CTA_TEXT";
    private const string CRAFT_CALL_TO_ACTION_LOC_STRING = "RUNES_CRAFT_CTA_TEXT";
    private const string RUNE_REPLACEMENT_CONFIRMATION_TITLE_LOC_STRING = "RUNE_REPLACEMENT_CONFIRMATION_TITLE";
    private const string RUNE_REPLACEMENT_CONFIRMATION_MESSAGE_LOC_STRING = "RUNE_REPLACEMENT_CONFIRMATION_MESSAGE";
    private const string RUNE_APPLY_CHANGES_CONFIRMATION_TITLE_LOC_STRING = "RUNE_APPLY_CHANGES_CONFIRMATION_TITLE";
    private const string RUNE_APPLY_CHANGES_CONFIRMATION_MESSAGE_LOC_STRING = "RUNE_APPLY_CHANGES_CONFIRMATION_MESSAGE";
    /// <summary>
    /// The roster shows at most 40 runes at once. Paging moves by half of this (20), so consecutive
    /// pages share 20 runes.
    /// </summary>
    private const int MAX_RUNES_PER_PAGE = 40;
    /// <summary>
    /// Three rune slots. Index 2 is the prestige slot, and crafting uses only slots 0 and 1.
    /// </summary>
    private const int SLOT_COUNT = 3;

    private const string RUNE_CRAFT_ALL_TYPE_BUTTON_STRING = "RUNE_CRAFT_ALL_TYPE_BUTTON";
    private const string RUNE_CRAFT_ALL_RARITY_BUTTON_STRING = "RUNE_CRAFT_ALL_RARITY_BUTTON";
    private const string RUNE_ASSIGN_MODE_BUTTON_STRING = "RUNE_ASSIGN_MODE_BUTTON";
    private const string RUNE_CRAFT_MODE_BUTTON_STRING = "RUNE_CRAFT_MODE_BUTTON";
    private const string RUNE_CRAFT_MULTIPLE_TITLE_STRING = "RUNE_CRAFT_MULTIPLE_TITLE";
    private const string RUNE_CRAFT_ALL_TYPE_DESCRIPTION_STRING = "RUNE_CRAFT_ALL_TYPE_DESCRIPTION";
    private const string RUNE_CRAFT_ALL_RARITY_DESCRIPTION_STRING = "RUNE_CRAFT_ALL_RARITY_DESCRIPTION";
    private const string RUNE_CRAFT_BUTTON_STRING = "RUNE_CRAFT_BUTTON";
    private const string RUNE_CRAFT_MULTIPLE_BUTTON_STRING = "RUNE_CRAFT_MULTIPLE_BUTTON";
    private const string RUNE_CRAFT_MULTIPLE_CONFIRM_RARITY_STRING = "RUNE_CRAFT_MULTIPLE_CONFIRM_RARITY";
    private const string RUNE_CRAFT_MULTIPLE_CONFIRM_TYPE_STRING = "RUNE_CRAFT_MULTIPLE_CONFIRM_TYPE";
    private const string RUNE_NOT_TWINS_STRING = "RUNE_NOT_TWINS";
    private const string RUNE_NOT_CRAFTABLE_STRING = "RUNE_NOT_CRAFTABLE";
    private const string RUNE_SINGLE_CONFIRMATION_LABEL_STRING = "RUNE_SINGLE_CONFIRMATION_LABEL";
    private const string RUNE_SINGLE_CRAFTING_COMPLETE_LABEL_STRING = "RUNE_SINGLE_CRAFTING_COMPLETE_LABEL";
    private const string RUNE_SINGLE_CONFIRMATION_CRAFT_BUTTON_STRING = "RUNE_SINGLE_CONFIRMATION_CRAFT_BUTTON";
    private const string RUNE_SINGLE_CONFIRMATION_CANCEL_BUTTON_STRING = "RUNE_SINGLE_CONFIRMATION_CANCEL_BUTTON";
    private const string RUNE_SINGLE_CONFIRMATION_OK_BUTTON_STRING = "RUNE_SINGLE_CONFIRMATION_OK_BUTTON";
    private const string RUNE_CRAFT_MULTIPLE_CONFIRM_TITLE_STRING = "RUNE_CRAFT_MULTIPLE_CONFIRM_TITLE";
    private const string RUNE_CRAFT_MULTIPLE_CRAFTED_COUNT_STRING = "RUNE_CRAFT_MULTIPLE_CRAFTED_COUNT";

    #endregion

    public const float ROSTER_ASPECT_RATIO = 0.47f;
    public const float ROSTER_HEIGHT = 0.88f;
    /// <summary>
    /// Seconds for scrim and panel fades in the activation sequence; the per-rune pauses there are
    /// multiples of it.
    /// </summary>
    private const float DEFAULT_SCRIM_DUCK_TIME = 0.5f;
    private const string RUNE_ROSTER_SMART = "RuneRosterSmart";
    private const string NEW_ROSTER_UNIT_DRAG_ROOT = "ui.NewRosterUnitRoot";
    /// <summary>
    /// Seconds the apply/cancel buttons may stay visible before the apply button starts pulsing in
    /// UIC_Update.
    /// </summary>
    private const float PULSE_APPLY_AFTER_IDLE_TIME_THRESHOLD = 4f;
    private const float SHOW_RUNE_DETAILS_PANEL_DELAY = 2f;
    private const float MOUSE_MOVE_THRESHOLD = 1f;

    #region Services

    [Inject]
    private CraftRunesService _craftRunesService;

    [Inject]
    private MissionsHelper _missionsHelper;

    [Inject]
    private BuyPrestigeRuneSlotService _buyPrestigeRuneSlotService;

    #endregion
   
    #region Private Properties

    private readonly Rect CONTAINER_RECT = new Rect(0.5f, 0.5f, 1f, 1f);

    /// <summary>
    /// Tray icons built for the visible roster page, keyed by rune UUID. The dictionary is rebuilt
    /// from scratch on every roster refresh, and the click and hover handlers look icons up here by
    /// their userData.
    /// </summary>
    private Dictionary<string, RuneDragObject> _runeDragObjectsInTray = new Dictionary<string, RuneDragObject>();
    /// <summary>
    /// Runes dropped on slots in assign mode but not yet sent to the server. Any non-null entry
    /// shows the Apply/Cancel buttons, hides the rune from the roster and puts it in the next apply
    /// request.
    /// </summary>
    private RuneDragObject[] _inactiveSlottedRunes = new RuneDragObject[SLOT_COUNT];
    /// <summary>
    /// The pair of runes chosen for crafting. Only indices 0 and 1 are filled, and a craft request
    /// reads both.
    /// </summary>
    private RuneDragObject[] _craftingSlottedRunes = new RuneDragObject[SLOT_COUNT];
    /// <summary>
    /// Domains of runes replaced in a slot after the player confirmed. BuildApplyRunesRequest sends
    /// those that are still active for deletion and then clears the list; Cancel and a squad switch
    /// clear it too.
    /// </summary>
    private List<RuneDO> _runesToDestroy = new List<RuneDO>();

    /// <summary>
    /// Index, into the sorted list of available runes, of the first rune on the current roster
    /// page. RefreshRuneRoster clamps it before use.
    /// </summary>
    private int _currentRosterRuneListStartIndex = 0;
    /// <summary>
    /// Cleared by UpdateNumberOfRunesSeenAndDisableToUpdateOnExit once the seen count is updated,
    /// so UIC_Destroy does not update it again; UIC_LoadUIResources sets it back to true.
    /// </summary>
    private bool _shouldUpdateNumberOfRunesSeenOnExit = true;
    /// <summary>
    /// Handles for every texture loaded into this view's images; UIC_Destroy releases them all.
    /// </summary>
    protected readonly List<ResourceHandle> _textureHandles = new List<ResourceHandle>();
    /// <summary>
    /// Roster order flag flipped by the sort button; when false, RefreshRuneRoster reverses the
    /// list from GetAvailableRunes.
    /// </summary>
    private bool _runeSortOrderDescending = true;

    /// <summary>
    /// Signals the load-state callback only after both the runes request succeeded and the icon
    /// pool exists, in whatever order they arrive.
    /// </summary>
    private readonly Waiter _loadStateWaiter = new Waiter();
    private readonly Waiter _loadUIResourcesWaiter = new Waiter();

    private bool _isOccluded;
    /// <summary>
    /// Movement in pixels between two drag callbacks that turns a press into a drag; set in
    /// UIC_Show from the roster width.
    /// </summary>
    private float DRAG_THRESHOLD;
    private bool _showingConfirmReplacementMessage;
    private iGUIRoot _draggingRoot;
    /// <summary>
    /// The rune pressed in RuneIconClickedDown and the pooled icon that follows the pointer. Both
    /// are null when no press or drag is under way, and the gesture callbacks return early then.
    /// </summary>
    private RuneDragObject _draggingRuneObject;
    private RuneRosterSmartElements _draggingRuneElements;
    /// <summary>
    /// Seconds the apply/cancel buttons have been visible without fading down; UIC_Update uses it
    /// to start and drive the pulse.
    /// </summary>
    private float _applyCancelIdleTimer;
    private float _horizontalMovement;
    private float _verticalMovement;
    /// <summary>
    /// Once true it stays true until ResetDraggingFlags runs at the next press, so a drag that
    /// slows below the threshold keeps moving the icon.
    /// </summary>
    private bool _hasDragExceededThreshold;
    /// <summary>
    /// True after the dragged icon was first placed, scaled and the pickup sound played; later drag
    /// callbacks only move it.
    /// </summary>
    private bool _hasAlreadyShownIcon;
    /// <summary>
    /// Locks roster scrolling while an icon is dragged; UIC_Update reads it and DragPanelCleanup
    /// clears it.
    /// </summary>
    private bool _isScrollingLocked;
    /// <summary>
    /// Set by the page buttons so CreateRunesInLeftTrayStartingAtIndex shifts the scroll by the
    /// anchor rune's movement; that method clears it again.
    /// </summary>
    private bool _isPageChanged;
    /// <summary>
    /// Hover state: a pending panel request, whether the open panel came from hovering, the rune
    /// waiting to be shown, and the times UIC_Update compares to decide when to show it.
    /// </summary>
    protected bool _showRuneDetailPanelPending;
    protected bool _isRuneDetailPanelOpenedByHover;
    private RuneDragObject _runeDetailPending;
    protected float _mouseOverRuneTimestamp;
    protected float _runeDetailsShownTimestamp;
    /// <summary>
    /// Resources holding the drag root object; UIC_Destroy releases them.
    /// </summary>
    private ResourceCollection _smartObjects;
    /// <summary>
    /// Pool that supplies RuneRosterSmartElements for tray icons, slot icons and the drag icon;
    /// every icon goes back through ReturnRuneElementToPool.
    /// </summary>
    private SmartObjectPool _runeIconSmartObjectPool;
    /// <summary>
    /// Rune shown in the details panel. OnCloseDetails sets it to null, and UpdateExpirationLabel
    /// does nothing while it is null.
    /// </summary>
    private RuneDO _currentRuneDO;
    /// <summary>
    /// Selection image of the icon whose details are shown; it is turned off when the panel closes
    /// or another rune is shown.
    /// </summary>
    private iGuiNineSlice _highlightedIcon;
    /// <summary>
    /// Seconds left during which OnCloseDetails ignores close requests; UIC_Update counts it down
    /// each frame.
    /// </summary>
    private float _runeDetailCloseLockout;
    /// <summary>
    /// True while PlayRuneActivationFlow runs; Apply and Cancel do nothing during that time.
    /// </summary>
    private bool _runeAnimationIsOn;
    /// <summary>
    /// Set when a click opened the details panel, so the next click on the close image is swallowed
    /// instead of closing the panel.
    /// </summary>
    private bool _isRuneDetailsJustOpen;
    /// <summary>
    /// Crafting mode chosen in the multiple-craft flow, later sent by OnCraftMultipleConfirm.
    /// </summary>
    private Protos.RuneCraftingMode _desiredCraftMode;
    private bool _isMouseOverRune;
    /// <summary>
    /// Mission ids reported while the popup is open. Achievements for them unlock after an
    /// activation or when the popup hides.
    /// </summary>
    private List<string> _updatedMissionIds;
    /// <summary>
    /// Countdown to the next rune expiry. Zero means recompute on the next update, and reaching
    /// zero from above forces a screen refresh.
    /// </summary>
    private float _secondsUntilNextRuneExpires;
    /// <summary>
    /// Assign or craft mode. It decides which pending slot array the screen reads and writes and
    /// which drops are allowed.
    /// </summary>
    private DISPLAY_STATE _displayState;
    private IItemEquipPopupParentController _parentController;

    #endregion

    public bool MouseOverRune
    {
        get { return _isMouseOverRune; }
        protected set { _isMouseOverRune = value; }
    }

    #region MonoBehaviours

    private ItemEquipPopupElements Elements
    {
        get { return (ItemEquipPopupElements) _elements; }
    }

    public IItemEquipPopupController Controller
    {
        get { return this; }
    }
    #endregion

    #region TransitionInfo

    /// <summary>
    /// Reads the closeable flag from transition info, and a missing key counts as false. The stored
    /// value is unboxed as bool, so it must be stored as one.
    /// </summary>
    private bool IsInCloseableMode
    {
        get
        {
            return HasTransitionInfoItem(POPUP_IN_CLOSEABLE_MODE)
                ? (bool) GetTransitionInfoItem(POPUP_IN_CLOSEABLE_MODE)
                : false;
        }
    }

    /// <summary>
    /// A scrim is used only in closeable mode, and PlayRuneActivationFlow ducks and restores it
    /// only then.
    /// </summary>
    public override bool UseScrim
    {
        get { return IsInCloseableMode; }
    }

    public override bool ListenForGestureInput
    {
        get { return true; }
    }

    #endregion

    /// <summary>
    /// Subscribed to rune domain changes in UIC_Show and removed in UIC_Hide, so runes bought in
    /// the store show up in the roster.
    /// </summary>
    private void OnNewRunesPurchased()
    {
        RefreshRunesScreen();
    }

    #region GestureCallbacks

    /// <summary>
    /// Moves the dragged icon with the pointer. Nothing happens while a crafting popup is open or
    /// when no rune was pressed, and an open details panel closes as soon as dragging starts.
    /// </summary>
    public override void OnDragCallback(Vector3 lastPosition, Vector3 currentPosition)
    {
        base.OnDragCallback(lastPosition, currentPosition);

        if (Elements.RunesScreen_PopupContainer.enabled)
        {
            return;
        }

        if (_draggingRuneObject == null)
        {
            return;
        }

        if (Elements.RuneDetailContainer.enabled)
        {
            OnCloseDetails();
        }

        // Movement is measured between this callback's two positions, not from where the press
        // began, so a single step has to reach DRAG_THRESHOLD.
        _horizontalMovement = Mathf.Abs(lastPosition.x - currentPosition.x);
        _verticalMovement = Mathf.Abs(lastPosition.y - currentPosition.y);

        _parentController.OnStartedRuneDragging();

        _hasDragExceededThreshold = _hasDragExceededThreshold || _horizontalMovement >= DRAG_THRESHOLD ||
                                    _verticalMovement >= DRAG_THRESHOLD;

        if (_hasDragExceededThreshold)
        {
            // The icon first appears only when UIUtils accepts the drag relative to the roster
            // side. Once shown, it follows the pointer anywhere.
            if (_hasAlreadyShownIcon || UIUtils.IsDragInAcceptableArea(Elements.RunesScreen_RosterSide.rect, lastPosition, currentPosition))
            {

                if (!_hasAlreadyShownIcon)
                {
                    AudioPoolSystem.Instance.PlayRunePickupSound();

                    _isScrollingLocked = true;

                    // Input positions count y from the bottom of the screen and GUI rects count
                    // from the top, hence Screen.height - y. Subtracting half the container size
                    // centers the icon on the pointer.
                    Rect rect = new Rect(currentPosition.x - _draggingRuneElements.RuneRosterSmartContainer.rect.width/2,
                        Screen.height - currentPosition.y - _draggingRuneElements.RuneRosterSmartContainer.rect.height/2,
                        1,
                        1);

                    _draggingRuneElements.RuneRosterSmartContainer.setPositionAndSize(rect);
                    // The picked-up icon is drawn at a quarter of its size.
                    _draggingRuneElements.RuneRosterSmartContainer.setScale(Vector2.one*0.25f);

                    _hasAlreadyShownIcon = true;

                    CloseRuneDetailsIfOpen();
                }

                Rect newRect =
                    new Rect(currentPosition.x - _draggingRuneElements.RuneRosterSmartContainer.rect.width/2,
                        Screen.height - currentPosition.y - _draggingRuneElements.RuneRosterSmartContainer.rect.height/2,
                        1,
                        1);
                // The new position is applied, and the icon enabled, only when its x lies outside
                // the range -2..2.
                if(newRect.x > 2 || newRect.x < -2)
                {
                    _draggingRuneElements.RuneRosterSmartContainer.setPositionAndSize(newRect);
                    _draggingRuneElements.RuneRosterSmartContainer.setEnabled(true);
                }
            }
        }
    }

    /// <summary>
    /// A drop right of the roster side's right edge tries to put the rune in a slot. A drop
    /// anywhere else returns it to the tray if it came from a slot. In both cases the drag icon
    /// goes back to the pool.
    /// </summary>
    public override void OnDragEndCallback(Vector3 currentPosition)
    {
        base.OnDragEndCallback(currentPosition);

        if (Elements.RunesScreen_PopupContainer.enabled)
        {
            return;
        }

        if (_draggingRuneObject == null)
        {
            return;
        }

        bool isDroppedToTheRightSide = (currentPosition.x > Elements.RunesScreen_RosterSide.rect.xMax);

        if (isDroppedToTheRightSide)
        {
            ReleaseRuneInWorld(_draggingRuneObject, currentPosition);
        }
        else
        {
            ReleaseRuneInRoster(_draggingRuneObject);
        }

        DragPanelCleanup();
    }

    /// <summary>
    /// A cancelled drag only discards the drag icon; no slot state changes.
    /// </summary>
    public override void OnDragCancelCallback()
    {
        if (_draggingRuneObject != null)
        {
            DragPanelCleanup();
        }
    }

    /// <summary>
    /// A tap on a pressed rune opens its details at once and cancels any pending hover panel, so
    /// UIC_Update won't replace or close it.
    /// </summary>
    public override void OnTapCallback(Vector3 currentPosition)
    {
        base.OnTapCallback(currentPosition);
        if (Elements.RunesScreen_PopupContainer.enabled)
        {
            return;
        }

        if (_draggingRuneObject == null)
        {
            return;
        }

        ShowRuneDetailsPanel(_draggingRuneObject);
        DragPanelCleanup();
        _isRuneDetailPanelOpenedByHover = false;
        _showRuneDetailPanelPending = false;
        _runeDetailPending = null;
    }

    #endregion

    /// <summary>
    /// Fails and destroys the view unless transition info carries a parent controller of the right
    /// type.
    /// </summary>
    public override bool UIC_Initialize(UIC_Callback callback)
    {
        SetPrefab("ItemEquipPopupV");

        _parentController = GetTransitionInfoItem(POPUP_PARENT_CONTROLLER) as IItemEquipPopupParentController;
        if (_parentController == null)
        {
            this.LogError("We must have a popup parent controller passed into the Item Equip Popup View.");
            Destroy();
            return false;
        }

        return base.UIC_Initialize(callback);
    }

    /// <summary>
    /// Lets the parent update the seen count now, so UIC_Destroy skips the update.
    /// </summary>
    public void UpdateNumberOfRunesSeenAndDisableToUpdateOnExit()
    {
        _domain.Runes.UpdateNumberOfRunesSeen();
        _shouldUpdateNumberOfRunesSeenOnExit = false;
    }

    /// <summary>
    /// Releases what the view holds. It updates the seen count unless that was already done,
    /// returns every icon to the pool, and releases the textures and the drag-root resources.
    /// </summary>
    public override bool UIC_Destroy(UIC_Callback callback)
    {
        _parentController = null;

        if (_shouldUpdateNumberOfRunesSeenOnExit)
        {
            _domain.Runes.UpdateNumberOfRunesSeen();
        }

        ClearLists();
        ResetDraggingFlags();

        foreach (ResourceHandle rh in _textureHandles)
        {
            rh.Release();
        }
        _textureHandles.Clear();

        if (_smartObjects != null)
        {
            _smartObjects.ReleaseAll();
            _smartObjects = null;
        }

        return base.UIC_Destroy(callback);
    }

    /// <summary>
    /// Starts two independent loads, the runes request and the icon pool, and calls callback only
    /// when the waiter has seen both. The base call gets null so it does not report completion
    /// itself. If the runes request fails, GetRunesFailed leaves for the main screen instead.
    /// </summary>
    public override bool UIC_LoadState(UIC_Callback callback)
    {
        _loadStateWaiter.Wait(RuneRosterSmartPoolReady).Wait(GetRunesSucceeded).OnFinished(() => callback(this, true));

        _domain.MissionStatus.MissionStatusUpdatedEvent += HandleMissionsUpdated;

        Services.GetRunes(new ServiceActions { Succeeded = GetRunesSucceeded, Failed = GetRunesFailed });

        SmartObjectPool.GetOrCreateSmartObjectPool(RUNE_ROSTER_SMART, pool =>
        {
            _runeIconSmartObjectPool = pool;
            RuneRosterSmartPoolReady();
        });

        return base.UIC_LoadState(null);
    }

    private void GetRunesSucceeded()
    {
        _loadStateWaiter.Called(GetRunesSucceeded);
    }

    private void RuneRosterSmartPoolReady()
    {
        _loadStateWaiter.Called(RuneRosterSmartPoolReady);
    }

    /// <summary>
    /// After the base resources load, binds the squad list, highlights a newly unlocked squad slot
    /// when transition info names one, and waits for the drag root resource before signalling
    /// ready.
    /// </summary>
    public override bool UIC_LoadUIResources(UIC_Callback callback = null)
    {
        if (!base.UIC_LoadUIResources())
        {
            return false;
        }

        _loadUIResourcesWaiter.Wait(SmartObjectsReady).OnFinished(() => callback(this, true));

        Elements.SquadCollectionView.BindTo(_domain.Squads);
        Elements.SquadCollectionView.SquadButtonClicked += OnSquadButtonClicked;
        Elements.SquadCollectionView.SquadButtonLockedClicked += OnSquadButtonLockedClicked;

        if(TransitionInfo != null && TransitionInfo.ContainsKey("SQUAD_SLOT_UNLOCKED"))
        {
            HighlightUnlockedSquadSlot((int)TransitionInfo["SQUAD_SLOT_UNLOCKED"]);
        }


        // Reset on each load so the seen count is updated on exit again unless the parent takes it
        // over.
        _shouldUpdateNumberOfRunesSeenOnExit = true;
        _runeAnimationIsOn = false;

        _smartObjects = ResourceCache.Instance.GetResources(new List<string> { NEW_ROSTER_UNIT_DRAG_ROOT },
            (resCollection, payload) =>
            {
                _smartObjects = resCollection;
                SmartObjectsReady();
            },
            null,
            (resError, payload) =>
            {
                this.LogError("Could not load smart objects for RunesScreenView!");
            });

        return true;
    }

    /// <summary>
    /// Activates the drag root from the loaded resources; the drag icon is pushed under this root,
    /// not under the roster grid.
    /// </summary>
    void SmartObjectsReady()
    {
        _draggingRoot = ((GameObject) _smartObjects.GetFirst(NEW_ROSTER_UNIT_DRAG_ROOT).Get()).GetComponent<iGUIRoot>();
        _draggingRoot.gameObject.SetActive(true);
        _draggingRoot.setEnabled(true);
        Root.refreshRect();

        _loadUIResourcesWaiter.Called(SmartObjectsReady);
    }

    /// <summary>
    /// Runs before first show. It localizes labels, wires every button and hides the crafting
    /// popups. It then enters assign mode, which clears pending slots and redraws, starts the
    /// expiry countdown and shows opponent runes if any were passed.
    /// </summary>
    public override void UIC_OnReadyToShow()
    {
        base.UIC_OnReadyToShow();

        Elements.RunesScreen_TitleLabel.label.text = _localizationManager.Localize(TITLE_FORMAT_LOC_STRING);

        Elements.IsInCloseableMode = IsInCloseableMode;
        Elements.RunesScreen_ClosePopupButton.enabled = IsInCloseableMode;
        Elements.RunesScreen_ClosePopupButton.clickUpCallback = OnClosePopup;
        Elements.RunesScreen_ClosePopupButton.label.text = _localizationManager.Localize("CHALLENGEPOPUP_CLOSE_BUTTON");
        Elements.OnActivationButtonsShown = OnActivationButtonsShown;
        Elements.OpponentRune1.clickCallback = OnOpponentRuneClicked;
        Elements.OpponentRune2.clickCallback = OnOpponentRuneClicked;

        Elements.RunesScreen_RosterSide.opacity = 1;
        Elements.RunesScreen_ActivationSide.opacity = 1;

        Elements.RunesScreen_RosterSide.passive = false;
        Elements.RunesScreen_ActivationSide.passive = false;

        Elements.RunesScreen_AddARune1.label.text = _localizationManager.Localize("RUNES_ADD_A_RUNE");
        Elements.RunesScreen_AddARune2.label.text = _localizationManager.Localize("RUNES_ADD_A_RUNE");
        Elements.RunesScreen_AddARune3.label.text = _localizationManager.Localize("RUNES_ADD_A_RUNE");
        Elements.RunesScreen_ApplyButton.label.text = _localizationManager.Localize("RUNES_ACTIVATE");
        Elements.RunesScreen_CancelButton.label.text = _localizationManager.Localize("RUNES_CANCEL");
        Elements.DurationTitleLabel.label.text = _localizationManager.Localize("RUNE_DURATION");
        Elements.ExpirationTitleLabel.label.text = _localizationManager.Localize("RUNE_EXPIRATION");

        Elements.RunesScreen_Confirmation_DurationTitleLabel.label.text = _localizationManager.Localize("RUNE_DURATION");
        Elements.RunesScreen_Confirmation_ExpirationTitleLabel.label.text = _localizationManager.Localize("RUNE_EXPIRATION");
        Elements.RunesScreen_InstructionsLabel.label.text = _localizationManager.Localize(CALL_TO_ACTION_LOC_STRING);
        // Apply and Cancel are wrapped to block input while they run. The store and confirm
        // buttons use the async form, whose block is lifted later by UnblockInput in their
        // completion paths.
        Elements.RunesScreen_ApplyButton.clickUpCallback = BlockInput(OnApply);
        Elements.RunesScreen_CancelButton.clickUpCallback = BlockInput(OnCancel);
        Elements.PreviousPageButton.clickUpCallback = ShowPreviousPage;
        Elements.NextPageButton.clickUpCallback = ShowNextPage;

        Elements.RunesScreen_RunesRosterGridView.setEnabled(true); // make sure we're turned on...

        Elements.RunesScreen_Grid =
            Elements.RunesScreen_RunesRosterGridView.GetComponent<GridLayout>();


        Elements.RunesScreen_StoreButton.clickUpCallback = AsyncBlockInput(OnStore);
        Elements.RunesScreen_StoreButton.label.tooltip = _localizationManager.Localize("HOVER_STORE_1");

        Elements.RunesScreen_ScreenModeButtonContainer.enabled = !IsInCloseableMode;

        Elements.RunesScreen_InactiveAssignModeButton.clickUpCallback = OnAssignMode;
        Elements.RunesScreen_InactiveCraftModeButton.clickUpCallback = OnCraftMode;
        Elements.RunesScreen_SortButton.clickUpCallback = OnSortButton;

        Elements.RunesScreen_PopupContainer.enabled = false;
        Elements.RunesScreen_CraftSingleContainer.enabled = false;
        Elements.RunesScreen_ConfirmationLabel.label.text = _localizationManager.Localize(RUNE_SINGLE_CONFIRMATION_LABEL_STRING);
        Elements.RunesScreen_CraftingCompleteLabel.label.text = _localizationManager.Localize(RUNE_SINGLE_CRAFTING_COMPLETE_LABEL_STRING);
        Elements.RunesScreen_ConfirmationCraftButton.label.text = _localizationManager.Localize(RUNE_SINGLE_CONFIRMATION_CRAFT_BUTTON_STRING);
        Elements.RunesScreen_ConfirmationCancelButton.label.text = _localizationManager.Localize(RUNE_SINGLE_CONFIRMATION_CANCEL_BUTTON_STRING);
        Elements.RunesScreen_ConfirmationOkButton.label.text = _localizationManager.Localize(RUNE_SINGLE_CONFIRMATION_OK_BUTTON_STRING);
        // OnCraftButton and OnCraftAllType replace this binding each time the single confirmation
        // panel opens, because both flows share that panel.
        Elements.RunesScreen_ConfirmationCraftButton.clickUpCallback = AsyncBlockInput(OnConfirmCraft, BusyOverlay.BusyOverlayMode.darkenedScreen);
        Elements.RunesScreen_ConfirmationCancelButton.clickUpCallback = OnConfirmCancel;
        Elements.RunesScreen_ConfirmationOkButton.clickUpCallback = OnConfirmOk;

        Elements.RunesScreen_CraftMultipleContainer.enabled = false;
        Elements.RunesScreen_CraftButton.clickUpCallback = OnCraftButton;
        Elements.RunesScreen_CraftButton.label.text = String.Empty;
        Elements.RunesScreen_CraftButton_Label.label.text = _localizationManager.Localize(RUNE_CRAFT_BUTTON_STRING);

        Elements.RunesScreen_CraftMultipleButton.clickUpCallback = OnCraftMultipleButton;
        Elements.RunesScreen_CraftMultipleButton.label.text = String.Empty;
        Elements.RunesScreen_CraftMultipleButton_Label.label.text = _localizationManager.Localize(RUNE_CRAFT_MULTIPLE_BUTTON_STRING);

        Elements.RunesScreen_MultiplePreCraftContainer.enabled = false;
        Elements.RunesScreen_CraftTypeButton.label.text = _localizationManager.Localize(RUNE_CRAFT_ALL_TYPE_BUTTON_STRING);
        Elements.RunesScreen_CraftTypeButton.clickUpCallback = OnCraftAllType;
        Elements.RunesScreen_CraftRarityButton.label.text = _localizationManager.Localize(RUNE_CRAFT_ALL_RARITY_BUTTON_STRING);
        Elements.RunesScreen_CraftRarityButton.clickUpCallback = OnCraftAllRarity;

        Elements.RunesScreen_CraftMultipleConfirmationTitleLabel.label.text = _localizationManager.Localize(RUNE_CRAFT_MULTIPLE_CONFIRM_TITLE_STRING);
        Elements.RunesScreen_CraftMultipleConfirmButton.label.text = _localizationManager.Localize(RUNE_SINGLE_CONFIRMATION_CRAFT_BUTTON_STRING);
        Elements.RunesScreen_CraftMultipleConfirmButton.clickUpCallback = AsyncBlockInput(OnCraftMultipleConfirm, BusyOverlay.BusyOverlayMode.darkenedScreen);
        Elements.RunesScreen_CraftMultipleCancelButton.label.text = _localizationManager.Localize(RUNE_SINGLE_CONFIRMATION_CANCEL_BUTTON_STRING);
        Elements.RunesScreen_CraftMultipleCancelButton.clickUpCallback = OnConfirmCancel;
        Elements.RunesScreen_PostCraftMultipleTitle.label.text = _localizationManager.Localize(RUNE_SINGLE_CRAFTING_COMPLETE_LABEL_STRING);
        Elements.RunesScreen_PostCraftMultipleButton.label.text = _localizationManager.Localize(RUNE_SINGLE_CONFIRMATION_OK_BUTTON_STRING);
        Elements.RunesScreen_PostCraftMultipleButton.clickUpCallback = OnConfirmOk;

        Elements.RunesScreen_PopupScrim.clickCallback = OnScrimClicked;
        Elements.RunesScreen_AssignModeButtonLabel.label.text = _localizationManager.Localize(RUNE_ASSIGN_MODE_BUTTON_STRING);
        Elements.RunesScreen_CraftModeButtonLabel.label.text = _localizationManager.Localize(RUNE_CRAFT_MODE_BUTTON_STRING);
        Elements.RunesScreen_CraftMultipleTitleLabel.label.text = _localizationManager.Localize(RUNE_CRAFT_MULTIPLE_TITLE_STRING);
        Elements.RunesScreen_CraftTypeLabel.label.text = _localizationManager.Localize(RUNE_CRAFT_ALL_TYPE_DESCRIPTION_STRING);
        Elements.RunesScreen_CraftRarityLabel.label.text = _localizationManager.Localize(RUNE_CRAFT_ALL_RARITY_DESCRIPTION_STRING);

        RefreshRunesBackground();

        Elements.RunesScreen_UnlockPrestigeButton.clickCallback = OnUnlockPrestigeRuneClicked;

        ChangeDisplayState(DISPLAY_STATE.ASSIGN);
        RefreshRunesScreen();
        _secondsUntilNextRuneExpires = GetNumberOfSecondsUntilTheNextRuneExpires();

        var opponentRunes = GetTransitionInfoItem(POPUP_OPPONENT_RUNE_LIST) as List<RuneDO>;
        SetupOpponentRunes(opponentRunes);
    }

    /// <summary>
    /// Sizes the layout under the global top bar and hides the apply/cancel buttons and the details
    /// panel. It subscribes to squad and rune changes, which UIC_Hide undoes, and tells the parent
    /// the popup is shown.
    /// </summary>
    public override bool UIC_Show(UIC_Callback callback)
    {
        Root.padding.top = (int)GlobalUi.Instance.Top.AbsoluteHeight;
        RecalculateRuneDetailContainerPlacement();

        // DRAG_THRESHOLD is the roster width times the inherited DEFAULT_POPUP_FADE_DURATION; for
        // example, a 400-pixel roster and a constant of 0.25 would give 100 pixels.
        DRAG_THRESHOLD = Elements.RunesScreen_RosterSide.rect.width * DEFAULT_POPUP_FADE_DURATION;

        Elements.RunesScreen_ActivatedRuneMessageContainer.enabled = false;

        Elements.ApplyCancelButtonContainerFadeDirection = FadeDirection.NONE;
        Elements.RunesScreen_ApplyCancelButtonContainer.enabled = false;
        Elements.RunesScreen_ApplyCancelButtonContainer.opacity = 0;
        OnActivationButtonsShown(false);

        Elements.RunesScreen_ApplyButton.setScale(Vector2.one);

        _domain.Runes.UpdateNumberOfRunesSeen();

        _domain.Squads.SelectedSquadChanged += OnSelectedSquadChanged;
        _domain.Squads.NumberOfSlotsChanged += HandleNumberOfSlotsChanged;

        Elements.RuneDetailContainer.enabled = false;

        // The roster layout update is deferred to the end of the frame.
        _coroutineCreator.DelayActionEndOfFrame(Elements.UpdateRosterLayout);
        _parentController.OnItemEquipPopupViewShown();

        _domain.Runes.OnChange += OnNewRunesPurchased;
        Elements.SquadCollectionView.ScrollToSlot(_domain.Squads.CurrentSquadIndex);

        return base.UIC_Show(callback);
    }

    /// <summary>
    /// Places the details panel below the top bar, in the screen width beside the roster. On a
    /// 1920x1080 screen, 1080 * 0.88 * 0.47 ≈ 446.7, so the width is about 1473.3, and a 108-pixel
    /// top bar gives a height of 1 - 108/1080 = 0.9.
    /// </summary>
    protected void RecalculateRuneDetailContainerPlacement()
    {
        Elements.RuneDetailContainer.setY(1);
        Elements.RuneDetailContainer.setHeight(1 - GlobalUi.Instance.Top.Height / Screen.height);
        Elements.RuneDetailContainer.setWidth(Screen.width - Screen.height * ROSTER_HEIGHT * ROSTER_ASPECT_RATIO);
        Elements.CloseDetailsImage.clickCallback = OnCloseDetails;
    }

    /// <summary>
    /// Re-enables the roster. The parent hears of the reveal only when this view is again the
    /// top-most one.
    /// </summary>
    public override void UIC_OnRevealed()
    {
        base.UIC_OnRevealed();

        Elements.RunesScreen_RunesRosterGridView.setEnabled(true);

        if (this == UIController.Instance.TopMostView())
        {
            _parentController.OnEquipPopupRevealed();
        }

        _isOccluded = false;
    }

    /// <summary>
    /// While occluded, the roster grid is disabled and locked, and icon presses are ignored.
    /// </summary>
    public override void UIC_OnOccluded(IView occludedBy)
    {
        base.UIC_OnOccluded(occludedBy);

        Elements.RunesScreen_RunesRosterGridView.setEnabled(false);
        _parentController.OnEquipPopupOccluded();

        _isOccluded = true;
    }

    /// <summary>
    /// Unlocks pending mission achievements and stops running coroutines and tweens. It removes
    /// every subscription made in UIC_LoadState, UIC_LoadUIResources and UIC_Show.
    /// </summary>
    public override bool UIC_Hide(UIC_Callback callback)
    {
        UnlockAchievements();
        _domain.MissionStatus.MissionStatusUpdatedEvent -= HandleMissionsUpdated;
        _updatedMissionIds = null;

        Elements.StopAllCoroutines();
        iTweeniGUI.Stop(Elements.gameObject, true);

        _parentController.OnItemEquipPopupViewHidden();

        _domain.Squads.SelectedSquadChanged -= OnSelectedSquadChanged;
        _domain.Squads.NumberOfSlotsChanged -= HandleNumberOfSlotsChanged;
        Elements.SquadCollectionView.ClearBoundItem();
        Elements.SquadCollectionView.SquadButtonClicked -= OnSquadButtonClicked;
        Elements.SquadCollectionView.SquadButtonLockedClicked -= OnSquadButtonLockedClicked;

        _domain.Runes.OnChange -= OnNewRunesPurchased;

        return base.UIC_Hide(callback);
    }

    /// <summary>
    /// Runs each frame. It resolves a pending hover panel, ticks rune timers, pulses the apply
    /// button after idling, updates the roster scroll lock and counts down the close lockout.
    /// </summary>
    public override void UIC_Update()
    {
        if (_showRuneDetailPanelPending)
        {
            // A hovered rune's details open once the pointer has rested on it for more than 2 s,
            // or at once when a panel was shown or hover-closed less than 1 s ago. For example,
            // moving to the next rune 0.4 s after the previous hover panel closed shows the new
            // panel immediately.
            if (Time.realtimeSinceStartup - _mouseOverRuneTimestamp > 2 || Time.realtimeSinceStartup - _runeDetailsShownTimestamp < 1)
            {
                _showRuneDetailPanelPending = false;

                if (_isRuneDetailPanelOpenedByHover)
                {
                    OnCloseDetails();
                }

                if (Elements.RuneDetailContainer.enabled)
                {
                    OnCloseDetails();
                }

                ShowRuneDetailsPanel(_runeDetailPending);
                // Hover panels get no close lockout, so moving off the icon closes them at once.
                _runeDetailCloseLockout = 0;
                _isRuneDetailsJustOpen = true;

                _isRuneDetailPanelOpenedByHover = true;
                _runeDetailsShownTimestamp = Time.realtimeSinceStartup;
            }
        }

        UpdateRuneTimers();

        if (Elements.RunesScreen_ApplyCancelButtonContainer.enabled &&
            Elements.ApplyCancelButtonContainerFadeDirection != FadeDirection.DOWN)
        {
            // Counts only while the buttons are visible and not fading down. After 4 s the pulse
            // receives the time past the threshold, so at 5.5 s it gets 1.5.
            _applyCancelIdleTimer += Time.deltaTime;
            if (_applyCancelIdleTimer >= PULSE_APPLY_AFTER_IDLE_TIME_THRESHOLD)
            {
                Elements.PulseApplyButton(_applyCancelIdleTimer - PULSE_APPLY_AFTER_IDLE_TIME_THRESHOLD);
            }
        }
        else
        {
            _applyCancelIdleTimer = 0f;
        }

        // Roster scrolling is locked during a tutorial script, a drag, a shown message, or while
        // another view covers this one.
        Elements.RunesScreen_RunesRosterGridView.isLocked = FTUEManager.Instance.IsFtueScriptInPlay() || _isScrollingLocked || _messageManager.IsMessageShowing() || _isOccluded;

        if (_runeDetailCloseLockout > 0)
        {
            _runeDetailCloseLockout -= Time.deltaTime;
        }

        base.UIC_Update();
    }

    /// <summary>
    /// The relayout runs at the end of the frame. It closes the details panel and rebuilds the
    /// screen and the panel placement for the new size.
    /// </summary>
    public override void UIC_OnScreenSizeChanged()
    {
        _coroutineCreator.DelayActionEndOfFrame(() =>
        {
            Root.padding.top = (int)GlobalUi.Instance.Top.AbsoluteHeight;
            Root.refreshRect();


            CloseRuneDetailsIfOpen();
            RefreshRunesScreen();
            RecalculateRuneDetailContainerPlacement();
        });

        base.UIC_OnScreenSizeChanged();
    }

    private bool IsCraftingPopupShown()
    {
        return Elements.RunesScreen_PopupContainer.enabled;
    }

    private void CloseCraftingPopup()
    {
        Elements.RunesScreen_PopupContainer.enabled = false;
        Elements.RunesScreen_CraftMultipleContainer.enabled = false;
        Elements.RunesScreen_CraftSingleContainer.enabled = false;
    }

    /// <summary>
    /// Back closes the details panel first, then a crafting popup, then the popup itself when the
    /// home button is active; it always reports the press as handled.
    /// </summary>
    public override bool OnBackPressed()
    {
        if (Elements.RuneDetailContainer.enabled)
        {
            CloseRuneDetailsIfOpen();
        }
        else if (IsCraftingPopupShown())
        {
            CloseCraftingPopup();
        }
        else if (GlobalUi.Instance.Top.HomeButtonActive)
        {
            OnClosePopup();
        }

        return true;
    }

    /// <summary>
    /// Ends a press or drag. The drag icon returns to the pool, scrolling unlocks and the parent
    /// refreshes its drag panel; drag flags are reset only at the next press.
    /// </summary>
    private void DragPanelCleanup()
    {
        if (_draggingRuneElements != null)
        {
            ReturnRuneElementToPool(_draggingRuneElements);
            _draggingRuneElements = null;
        }
        _draggingRuneObject = null;
        _parentController.OnRefreshedDragPanel();
        _isScrollingLocked = false;
    }

    /// <summary>
    /// Puts a dropped roster rune into a slot. Already activated runes and icons that are not in
    /// the roster grid are ignored. The drop point must lie in a slot's absolute rect, and during a
    /// tutorial script only slot 0 accepts drops.
    /// </summary>
    private void ReleaseRuneInWorld(RuneDragObject runeToActivate, Vector3 lastInputPosition)
    {
        this.Log("ReleaseRuneInWorld");

        if (runeToActivate.Domain.HasBeenActivated ||
            runeToActivate.Elements.RuneRosterSmartContainer.container != Elements.RunesScreen_RunesRosterGridView)
        {
            // dragging an activated rune
            return;
        }

        // Converts the input position to GUI coordinates, whose y counts from the top.
        Vector2 v = new Vector2(lastInputPosition.x, (Screen.height - lastInputPosition.y));

        iGUIContainer dropLocation = null;

        bool[] runeFtueThatAllowsDrop = new bool[] {true, !FTUEManager.Instance.IsFtueScriptInPlay(), !FTUEManager.Instance.IsFtueScriptInPlay()};
        for (int i = 0; i < SLOT_COUNT; i++)
        {
            if (runeFtueThatAllowsDrop[i])
            {
                if (Elements.ActiveRuneDropLocations[i].getAbsoluteRect().Contains(v))
                {
                    dropLocation = Elements.ActiveRuneDropLocations[i];
                    break;
                }
            }
        }

        if (dropLocation == null)
        {
            return;
        }

        // Trying to drop runes in prestige slot with no permanent rune resources enabled...
        if(dropLocation == Elements.ActiveRuneDropLocations[2])
        {
            // Slot 2 is the prestige slot. Drops there are ignored when the current squad has not
            // unlocked it or when the screen is in craft mode.
            if(!_domain.Squads.GetSquadAtIndex(_domain.Squads.CurrentSquadIndex).PrestigeRuneUnlocked || _displayState == DISPLAY_STATE.CRAFT)
            {
                return;
            }
            // Only prestige runes (rarity MYTHIC_RARITY + 1) fit slot 2. Any other rune shows a
            // rejection message and the screen redraws.
            if (runeToActivate.Domain.Rarity != RuneDO.MYTHIC_RARITY + 1)
            {
                _messageManager.ShowMessage(null,
                                            _localizationManager.Localize("RUNE_PRESTIGE_REJECT_RUNE_MESSAGE"),
                                            null,
                                            string.Empty,
                                            false,
                                            false);
                RefreshRunesScreen();
                return;
            }

        }
        else if(runeToActivate.Domain.Rarity == RuneDO.MYTHIC_RARITY + 1 && _displayState != DISPLAY_STATE.CRAFT)
        {
            // Outside craft mode, a prestige rune dropped on slot 0 or 1 is rejected the same way.
            _messageManager.ShowMessage(null,
                                            _localizationManager.Localize("RUNE_PRESTIGE_REJECT_SLOT_MESSAGE"),
                                            null,
                                            string.Empty,
                                            false,
                                            false);
            RefreshRunesScreen();
            return;
        }

        // A slot whose container already has userData holds a rune, so replacing it needs
        // confirmation and this drop waits for the answer.
        if (dropLocation.userData != null)
        {
            // there's a previously activated rune in this location
            AudioPoolSystem.Instance.PlayUIErrorSound();

            _showingConfirmReplacementMessage = true;
            _messageManager.ShowConfirmMessage(
                _localizationManager.Localize(RUNE_REPLACEMENT_CONFIRMATION_TITLE_LOC_STRING),
                _localizationManager.Localize(RUNE_REPLACEMENT_CONFIRMATION_MESSAGE_LOC_STRING),
                () =>
                {
                    _showingConfirmReplacementMessage = false;
                    // The slot's occupant is read again when the player confirms, not when the
                    // dialog opened.
                    RuneDragObject previouslyActivatedRuneInLocation = (RuneDragObject)dropLocation.userData;
                    if (previouslyActivatedRuneInLocation == null)
                    {
                        ActivateRuneFromTray(runeToActivate, dropLocation);
                    }
                    else if (!previouslyActivatedRuneInLocation.Domain.HasBeenActivated)
                    {
                        // A pending rune goes back to the tray without redrawing, because
                        // ActivateRuneFromTray redraws right after. An activated rune stays as it
                        // is and is only queued for deletion below.
                        ReturnRuneToTray(
                            previouslyActivatedRuneInLocation,
                            dropLocation,
                            false);

                        ActivateRuneFromTray(runeToActivate, dropLocation);
                    }
                    else
                    {
                        ActivateRuneFromTray(runeToActivate, dropLocation);
                    }

                    // Queues the replaced rune once; BuildApplyRunesRequest sends it for deletion
                    // only if it is still active.
                    if (previouslyActivatedRuneInLocation != null && !_runesToDestroy.Contains(previouslyActivatedRuneInLocation.Domain))
                    {
                        _runesToDestroy.Add(previouslyActivatedRuneInLocation.Domain);
                    }
                },
                () => { _showingConfirmReplacementMessage = false;},
                "CONFIRM_DIALOG_YES",
                "CONFIRM_DIALOG_NO");

            return;
        }

        // The tutorial hears of the drop only on this direct path, not after a replacement dialog.
        ActivateRuneFromTray(runeToActivate, dropLocation);
        FTUEManager.Instance.HandleStateEventForFtue(FtueScriptEvents.RuneDroppedInWorld);
    }

    /// <summary>
    /// Has an effect only for a rune that occupies a slot's userData. That rune goes back to the
    /// tray and the screen redraws.
    /// </summary>
    private void ReleaseRuneInRoster(RuneDragObject draggingRune)
    {
        iGUIContainer dropLocation = null;

        for (int i = 0; i < SLOT_COUNT; i++)
        {
            if (Elements.ActiveRuneDropLocations[i].userData == draggingRune)
            {
                dropLocation = Elements.ActiveRuneDropLocations[i];
                break;
            }
        }

        if (dropLocation == null)
        {
            return;
        }

        ReturnRuneToTray(draggingRune, dropLocation);
        RefreshRunesScreen();
    }

    /// <summary>
    /// Finds the slot index by scanning the drop locations. Assign mode empties only that pending
    /// slot. Craft mode empties both crafting slots, since they hold a pair.
    /// </summary>
    private void ReturnRuneToTray(RuneDragObject rune, iGUIContainer fromLocation, bool redrawUI = true)
    {
        int slotIndex = 0;
        foreach (iGUIContainer container in Elements.ActiveRuneDropLocations)
        {
            if (container == fromLocation)
            {
                break;
            }

            slotIndex++;
        }

        if (_displayState == DISPLAY_STATE.ASSIGN)
        {
            _inactiveSlottedRunes[slotIndex] = null;
        }
        else
        {
            // we could optimize this to only empty the slot that we're returning a rune from.
            _craftingSlottedRunes[0] = _craftingSlottedRunes[1] = null;
        }

        if (redrawUI)
        {
            RefreshRunesScreen();
            _draggingRoot.refreshRect();
            Elements.UpdateRosterLayout();
        }
    }

    /// <summary>
    /// Records the rune in the slot found by scanning the drop locations, then redraws. In craft
    /// mode the rune must pass VerifyCraftingRuneCanBeSlotted, which also fills the other slot with
    /// a twin; on failure nothing redraws and no sound plays.
    /// </summary>
    private void ActivateRuneFromTray(RuneDragObject rune, iGUIContainer toLocation, int insertIdx = -2)
    {
        int slotIndex = 0;

        foreach (iGUIContainer container in Elements.ActiveRuneDropLocations)
        {
            if (container == toLocation)
            {
                break;
            }

            slotIndex++;
        }

        if (_displayState == DISPLAY_STATE.ASSIGN)
        {
            _inactiveSlottedRunes[slotIndex] = rune;
        }
        else
        {
            if (!VerifyCraftingRuneCanBeSlotted(rune, slotIndex))
            {
                return;
            }
        }

        AudioPoolSystem.Instance.PlayRunePlaceSound();

        RefreshRunesScreen();
        Elements.UpdateRosterLayout();

        toLocation.refreshRect();

        iGUIContainer[] icons =
                Elements.RunesScreen_RunesRosterGridView.GetComponentsInChildren<iGUIContainer>(true);

        // After the rebuild, every roster icon gets this view's root.
        foreach (iGUIContainer icon in icons)
        {
            icon.root = Root;
        }
    }

    /// <summary>
    /// Puts the rune in the crafting slot and looks for a second rune with the same definition for
    /// the partner slot (0 and 1 pair up). Because the rune is already slotted, GetAvailableRunes
    /// leaves it out, so a twin is a different rune. A rune with no CraftTo shows a message and the
    /// slot's previous rune is restored; only that case returns false.
    /// </summary>
    private bool VerifyCraftingRuneCanBeSlotted(RuneDragObject rune, int slotIndex)
    {
        RuneDragObject existingRuneInSlot = _craftingSlottedRunes[slotIndex];
        bool hasErrorOccurred = false;

        // Let's put our new rune in there
        _craftingSlottedRunes[slotIndex] = rune;

        if (!CanBeCrafted(rune.Domain))
        {
            _messageManager.ShowMessage(null,
                _localizationManager.Localize(RUNE_NOT_CRAFTABLE_STRING),
                null,
                string.Empty,
                false,
                false);

            hasErrorOccurred = true;
        }
        else
        {
            // Find a rune to place in the other slot...
            RuneDO desiredRune = FindTwin(rune.Domain);
            int otherSlotIndex = (slotIndex == 0) ? 1 : 0;

            if (desiredRune != null)
            {
                // We found a twin, yay.
                _craftingSlottedRunes[otherSlotIndex] = BuildRuneDragObject(desiredRune);
            }
            else
            {
                // Without a twin the partner slot is emptied, which keeps the craft buttons
                // passive.
                _craftingSlottedRunes[otherSlotIndex] = null;
                this.Log("No twin rune found");
            }
        }

        if (hasErrorOccurred)
        {
            // Restore the existing crafting rune.
            _craftingSlottedRunes[slotIndex] = existingRuneInSlot;
            return false;
        }

        return true;
    }

    /// <summary>
    /// Called when a new press begins, so movement and icon state from an earlier drag do not carry
    /// over.
    /// </summary>
    private void ResetDraggingFlags()
    {
        _horizontalMovement = 0;
        _verticalMovement = 0;
        _hasAlreadyShownIcon = false;
        _hasDragExceededThreshold = false;
    }

    /// <summary>
    /// Keeps only the latest list of updated missions; an earlier list not yet handled is replaced.
    /// </summary>
    private void HandleMissionsUpdated(List<string> updatedMissionIds)
    {
        _updatedMissionIds = updatedMissionIds;
    }

    private void UnlockAchievements()
    {
        if (_updatedMissionIds != null && _updatedMissionIds.Count > 0)
        {
            _missionsHelper.UnlockAchievementsForMissionIds(_updatedMissionIds);
            _updatedMissionIds = null;
        }
    }

    #region Timers and Expire

    /// <summary>
    /// Runs each frame for each slot with a rune. An active rune shows its remaining time. An
    /// expired one is removed from the pending arrays, or its slot is cleared, and the screen
    /// redraws.
    /// </summary>
    private void UpdateRuneTimers()
    {
        bool refreshWindow = false;

        for (int i = 0; i < SLOT_COUNT; i++)
        {
            RuneDragObject rdo = GetRuneDragObjectForSlot(i);
            if (rdo != null)
            {
                if (!rdo.Domain.IsExpired && rdo.Domain.HasBeenActivated)
                {
                    Elements.ActiveRuneDurations[i].label.text = rdo.Domain.RemainingTime;
                }
                else if (rdo.Domain.IsExpired)
                {
                    // An expired rune is dropped from whichever pending array holds it; if it is
                    // not in the pending assign array, its slot is cleared directly.
                    if (_craftingSlottedRunes[i] != null && rdo.Domain == _craftingSlottedRunes[i].Domain)
                    {
                        _craftingSlottedRunes[i] = null;
                    }

                    if (_inactiveSlottedRunes[i] != null && rdo.Domain == _inactiveSlottedRunes[i].Domain)
                    {
                        _inactiveSlottedRunes[i] = null;
                    }
                    else
                    {
                        ClearRuneSlot(Elements.ActiveRuneDropLocations[i]);
                    }

                    refreshWindow = true;
                }
            }
        }

        if (Elements.RuneDetailContainer.enabled)
        {
            UpdateExpirationLabel();
        }

        // Countdown cycle: a zero value is recomputed on the next frame. Otherwise the value drops
        // by the frame time and, on reaching zero, forces a redraw and stays zero for one frame.
        // With no unexpired runes it starts at float.MaxValue.
        if (_secondsUntilNextRuneExpires == 0)
        {
            _secondsUntilNextRuneExpires = GetNumberOfSecondsUntilTheNextRuneExpires();
            this.Log("Redrawing runes page in " + _secondsUntilNextRuneExpires + " seconds.");
        }
        else
        {
            _secondsUntilNextRuneExpires -= Time.deltaTime;

            if (_secondsUntilNextRuneExpires <= 0)
            {
                _secondsUntilNextRuneExpires = 0;
                refreshWindow = true;
            }
        }

        if (refreshWindow)
        {
            this.Log("A rune has expired.  Redrawing window.");
            RefreshRunesScreen();
        }
    }

    #endregion

    #region Rune Details

    /// <summary>
    /// Opens details for any RuneDO, as used for opponent runes. Unlike ShowRuneDetailsPanel it
    /// highlights no icon and sets no close lockout.
    /// </summary>
    public void ShowRuneDetailsCard(RuneDO rune)
    {
        if (FTUEManager.Instance.IsFtueOverridingInput())
        {
            return;
        }

        FTUEManager.Instance.HandleStateEventForFtue(FtueScriptEvents.RuneDetailsShowing, rune.BuffValueFormatted);

        AudioPoolSystem.Instance.PlayUnitDetailsSound();
        Elements.RuneDetailContainer.enabled = true;
        PopulateRuneDetailsPanel(rune);
    }

    /// <summary>
    /// Opens details for a roster or slot rune, moves the selection highlight to its icon and
    /// blocks OnCloseDetails for 0.1 s. Nothing happens while the tutorial overrides input.
    /// </summary>
    private void ShowRuneDetailsPanel(RuneDragObject runeDragObject)
    {
        if (FTUEManager.Instance.IsFtueOverridingInput())
        {
            return;
        }

        FTUEManager.Instance.HandleStateEventForFtue(FtueScriptEvents.RuneDetailsShowing, runeDragObject.Domain.BuffValueFormatted);

        if (_highlightedIcon != null)
        {
            _highlightedIcon.setEnabled(false);
            _highlightedIcon = null;
        }

        Elements.RuneDetailContainer.enabled = true;

        PopulateRuneDetailsPanel(runeDragObject.Domain);

        AudioPoolSystem.Instance.PlayUnitDetailsSound();

        RuneRosterSmartElements elements = runeDragObject.Elements;
        if (elements != null)
        {
            _highlightedIcon = elements.SelectionImage;
            _highlightedIcon.setEnabled(true);
        }

        _runeDetailCloseLockout = 0.1f;
    }

    /// <summary>
    /// Fills the panel from the rune and leaves it untouched for null. The title uses the
    /// definition id as its localization key, and the description uses the same id prefixed with
    /// desc-.
    /// </summary>
    private void PopulateRuneDetailsPanel(RuneDO currentRuneDO)
    {
        if (currentRuneDO == null)
        {
            return;
        }
        _currentRuneDO = currentRuneDO;

        Elements.RuneTitleLabel.label.text = _localizationManager.Localize(currentRuneDO.DefinitionId);
        Elements.RuneDescriptionLabel.label.text = _localizationManager.Localize("desc-" + currentRuneDO.DefinitionId);

        ResourceCacheUtil.LoadTextureIntoIGUIImage(currentRuneDO.Icon, Elements.RunesScreen_RuneImage,
            _textureHandles, null, null, true);

        Elements.DurationLabel.label.text = RuneDefinitionDO.GetTimeSpanString(currentRuneDO.Duration);

        UpdateExpirationLabel();

        ResourceCacheUtil.LoadTextureIntoIGUIImage(currentRuneDO.BuffTypeIcon, Elements.BoostImage, _textureHandles,
            null, null, true);

        Elements.BoostTypeLabel.label.text = _localizationManager.Localize("buff-type-" + currentRuneDO.BuffType);
        Elements.BoostValueLabel.label.text = currentRuneDO.BuffValueFormatted;

        Elements.RuneScreen_CommonHeader.enabled = false;
        Elements.RuneScreen_EpicHeader.enabled = false;
        Elements.RuneScreen_LegendaryHeader.enabled = false;
        Elements.RuneScreen_RareHeader.enabled = false;
        Elements.RuneScreen_UncommonHeader.enabled = false;
        Elements.RuneScreen_MythicHeader.enabled = false;
        Elements.RuneScreen_PrestigeHeader.enabled = false;

        // The integer rarity is cast to RarityLocalizedNameEnum, whose member name is the
        // localization key. Rarities 1 to 7 each pick a color and a header; any other value leaves
        // every header hidden and the color unchanged.
        RarityLocalizedNameEnum rarityLocalizedName = (RarityLocalizedNameEnum)currentRuneDO.Rarity;
        Elements.RuneRarityLabel.label.text =
            _localizationManager.Localize(rarityLocalizedName.ToString());
        switch (currentRuneDO.Rarity)
        {
            case 1:
                Elements.RuneRarityLabel.setColor(RarityUtils.GetColor(RarityEnum.Common));
                Elements.RuneScreen_CommonHeader.enabled = true;
                break;
            case 2:
                Elements.RuneRarityLabel.setColor(RarityUtils.GetColor(RarityEnum.Uncommon));
                Elements.RuneScreen_UncommonHeader.enabled = true;
                break;
            case 3:
                Elements.RuneRarityLabel.setColor(RarityUtils.GetColor(RarityEnum.Rare));
                Elements.RuneScreen_RareHeader.enabled = true;
                break;
            case 4:
                Elements.RuneRarityLabel.setColor(RarityUtils.GetColor(RarityEnum.Epic));
                Elements.RuneScreen_EpicHeader.enabled = true;
                break;
            case 5:
                Elements.RuneRarityLabel.setColor(RarityUtils.GetColor(RarityEnum.Legendary));
                Elements.RuneScreen_LegendaryHeader.enabled = true;
                break;
            case 6:
                Elements.RuneRarityLabel.setColor(RarityUtils.GetColor(RarityEnum.Mythic));
                Elements.RuneScreen_MythicHeader.enabled = true;
                break;
            case 7:
                Elements.RuneRarityLabel.setColor(RarityUtils.GetColor(RarityEnum.Prestige));
                Elements.RuneScreen_PrestigeHeader.enabled = true;
                break;
        }
    }

    /// <summary>
    /// Shows the time until the rune leaves the inventory, based on server-adjusted time. A past
    /// expiry is clamped to zero, so the label never goes negative.
    /// </summary>
    private void UpdateExpirationLabel()
    {
        if (_currentRuneDO == null)
        {
            return;
        }

        long ticksUntilExpired = _currentRuneDO.InventoryExpireTime - _domain.DeviceInfo.ServerAdjustedCurrentTime;
        ticksUntilExpired = Math.Max(ticksUntilExpired, 0L);
        Elements.ExpirationLabel.label.text = TimeUtil.RelativeTimeString(ticksUntilExpired);
    }

    /// <summary>
    /// Fades the scrim out over the given seconds; when no scrim view exists it only logs a
    /// warning.
    /// </summary>
    private void DuckScrim(float inSeconds)
    {
        ScrimView scrim = UIC.GetView<ScrimView>();
        if (scrim == null)
        {
            this.LogWarning("Unable to duck scrim because we can't find it");
            return;
        }

        _coroutineCreator.StartCoroutine(TweenScrimOpacity(inSeconds, 1, 0, scrim));
    }

    private void UnduckScrim(float inSeconds)
    {
        ScrimView scrim = UIC.GetView<ScrimView>();
        if (scrim == null)
        {
            this.LogWarning("Unable to unduck scrim because we can't find it");
            return;
        }

        _coroutineCreator.StartCoroutine(TweenScrimOpacity(inSeconds, 0, 1, scrim));
    }

    /// <summary>
    /// Linear fade: opacity = start + (end - start) * (1 - timer / inSeconds). Ducking from 1 to 0
    /// over 0.5 s reads 0.5 when 0.25 s remain. The last assignment sets end exactly, which also
    /// covers a zero duration where the loop never runs.
    /// </summary>
    IEnumerator TweenScrimOpacity(float inSeconds, float start, float end, ScrimView scrim)
    {
        scrim.Opacity = start;
        float timer = inSeconds;

        while (timer > 0)
        {
            scrim.Opacity = ((end - start) * (1 - (timer/inSeconds))) + start;
            timer -= Time.deltaTime;

            yield return null;
        }

        scrim.Opacity = end;
    }

    #endregion AnimationsAndCoroutines

    /// <summary>
    /// Plays after a successful apply. It fades both sides out and shows each newly applied rune's
    /// name and buff for 2 s (a 0.75 s grow and a 1.25 s hold). It waits 0.5 s more, then clears
    /// the pending slots and restores the UI. With two runes the restore starts after 0.5 + 2*2 +
    /// 0.5 = 5 s.
    /// </summary>
    private IEnumerator PlayRuneActivationFlow(int squadAfterActivation = -1)
    {
        if (UseScrim)
        {
            DuckScrim(DEFAULT_SCRIM_DUCK_TIME);
        }

        _runeAnimationIsOn = true;

        FTUEManager.Instance.HandleStateEventForFtue(FtueScriptEvents.RuneActivationStarted);

        // Both sides stay passive for the whole sequence and become active again only at the end.
        Elements.RunesScreen_RosterSide.passive = true;
        Elements.RunesScreen_ActivationSide.passive = true;

        Elements.RunesScreen_RosterSide.fadeTo(0, DEFAULT_SCRIM_DUCK_TIME);
        Elements.RunesScreen_ActivationSide.fadeTo(0, DEFAULT_SCRIM_DUCK_TIME);

        yield return new WaitForSeconds(DEFAULT_SCRIM_DUCK_TIME);

        foreach (RuneDragObject activatedRune in _inactiveSlottedRunes)
        {
            if (activatedRune == null)
            {
                continue;
            }

            _parentController.PlayRuneActivationFX();

            AudioPoolSystem.Instance.PlayRuneActivationSound();

            Elements.ShowActivatedRuneInfo(_localizationManager.Localize(activatedRune.Domain.DefinitionId) +
                " " + activatedRune.Domain.BuffValueFormatted,
                 activatedRune.Domain.BuffTypeIcon,
                 _textureHandles);

            Elements.RunesScreen_ActivatedRuneMessageContainer.scaleTo(1.2f, 
                                                                     DEFAULT_SCRIM_DUCK_TIME * 1.5f, 
                                                                     iTweeniGUI.EaseType.bounceOut);

            yield return new WaitForSeconds(DEFAULT_SCRIM_DUCK_TIME * 1.5f);

            Elements.RunesScreen_ActivatedRuneMessageContainer.scaleTo(1f, 
                                                                     DEFAULT_SCRIM_DUCK_TIME * 1.5f, 
                                                                     iTweeniGUI.EaseType.bounceOut);

            yield return new WaitForSeconds(DEFAULT_SCRIM_DUCK_TIME * 2.5f);
        }

        yield return new WaitForSeconds(DEFAULT_SCRIM_DUCK_TIME);

        for (int i = 0; i < SLOT_COUNT; i++)
        {
            _inactiveSlottedRunes[i] = null;
        }

        // With a target squad, the switch triggers OnSelectedSquadChanged, which redraws;
        // otherwise the screen redraws here.
        if (squadAfterActivation >= 0)
        {
            _domain.Squads.SetCurrentSelectedSquad(squadAfterActivation);
        }
        else
        {
            RefreshRunesScreen();
        }

        Elements.ApplyCancelButtonContainerFadeDirection = FadeDirection.NONE;
        Elements.RunesScreen_ApplyCancelButtonContainer.enabled = false;
        Elements.RunesScreen_ApplyCancelButtonContainer.opacity = 0;
        OnActivationButtonsShown(false);

        Elements.RunesScreen_ActivatedRuneMessageContainer.enabled = false;

        Elements.RunesScreen_RosterSide.fadeTo(1, DEFAULT_SCRIM_DUCK_TIME);
        Elements.RunesScreen_ActivationSide.fadeTo(1, DEFAULT_SCRIM_DUCK_TIME);

        Elements.RunesScreen_RosterSide.passive = false;
        Elements.RunesScreen_ActivationSide.passive = false;

        FTUEManager.Instance.HandleStateEventForFtue(FtueScriptEvents.RuneActivationCompleted);

        UnlockAchievements();

        _runeAnimationIsOn = false;

        if (UseScrim)
        {
            UnduckScrim(DEFAULT_SCRIM_DUCK_TIME);
        }

        // Releases the UI lock taken in OnApply.
        ToggleLockUI(false);
    }

    #region Rune Updating and Buttons

    /// <summary>
    /// Ignores null, so callers may pass a rune whose icon was never built.
    /// </summary>
    private void ReturnRuneElementToPool(RuneRosterSmartElements rune)
    {
        if (rune != null)
        {
            _runeIconSmartObjectPool.CleanElement(rune.gameObject);
        }
    }

    /// <summary>
    /// The parent calls this with whether a save happened. A save drops the pending slots and hides
    /// Apply/Cancel; the screen redraws after a save or when pending runes remain.
    /// </summary>
    public void RefreshRunesIfDirty(bool isSaveOccurring)
    {
        if(isSaveOccurring)
        {
            for (int i = 0; i < SLOT_COUNT; i++)
            {
                _inactiveSlottedRunes[i] = null;
            }

            Elements.ApplyCancelButtonContainerFadeDirection = FadeDirection.NONE;
            Elements.RunesScreen_ApplyCancelButtonContainer.enabled = false;
            Elements.RunesScreen_ApplyCancelButtonContainer.opacity = 0;
            OnActivationButtonsShown(false);
        }

        if (isSaveOccurring || HaveInactiveSlottedRunes())
        {
            RefreshRunesScreen();
        }
    }

    /// <summary>
    /// Sets which way the apply/cancel container fades. While changes are pending the mode buttons
    /// are hidden, and they return (outside closeable mode) when none are pending.
    /// </summary>
    public void ToggleApplyCancelButtonContainerEnabled(bool enabled)
    {
        this.Log("ToggleApplyCancelButtonContainerEnabled " + enabled);

        if (enabled)
        {
            Elements.ApplyCancelButtonContainerFadeDirection = FadeDirection.UP;
            Elements.RunesScreen_ScreenModeButtonContainer.enabled = false;
        }
        else
        {
            Elements.ApplyCancelButtonContainerFadeDirection = FadeDirection.DOWN;
            Elements.RunesScreen_ApplyButton.setScale(Vector2.one);
            Elements.RunesScreen_ScreenModeButtonContainer.enabled = !IsInCloseableMode;
        }

    }

    /// <summary>
    /// In craft mode, the craft buttons take input only when slots 0 and 1 both hold runes.
    /// </summary>
    private void UpdateCraftButtonsState()
    {
        if (_displayState != DISPLAY_STATE.CRAFT)
        {
            return;
        }

        if (AreBothCraftingSlotsFull())
        {
            Elements.RunesScreen_CraftButton.passive = false;
            Elements.RunesScreen_CraftMultipleButton.passive = false;
        }
        else
        {
            Elements.RunesScreen_CraftButton.passive = true;
            Elements.RunesScreen_CraftMultipleButton.passive = true;
        }
    }

    /// <summary>
    /// The parent owns the lock; OnApply, crafting and the end of the activation sequence toggle
    /// it.
    /// </summary>
    private void ToggleLockUI(bool isLocked)
    {
        _parentController.OnToggleLockUI(isLocked);
    }

    // It's an iGui click event...
    void RuneIconClickedDown(iGUIElement caller)
    {
        // Handles a press on any rune icon (tray, slot or drag icon); presses are ignored while
        // another view covers this one.
        if (_isOccluded)
        {
            return;
        }

        _isRuneDetailsJustOpen = false;

        // The rune is found by matching the icon's userData UUID first against the slots, then
        // against the tray dictionary; an icon found in neither logs an error.
        RuneDragObject rdo = null;

        for (int i = 0; i < SLOT_COUNT; i++)
        {
            if (GetRuneDragObjectForSlot(i) != null && GetRuneDragObjectForSlot(i).Domain.UUID == caller.userData.ToString())
            {
                rdo = GetRuneDragObjectForSlot(i);
                break;
            }
        }

        if (rdo == null && !_runeDragObjectsInTray.TryGetValue(caller.userData.ToString(), out rdo))
        {
            this.LogError("Couldn't find rune info for the clicked rune icon: " + caller.userData.ToString() + ", " +
                caller.name);
            return;
        }

        // Activated runes, and runes that are the very objects held in _inactiveSlottedRunes, only
        // toggle their details. Slot icons hold fresh RuneDragObjects from RefreshSlottedRunes, so
        // a pending rune pressed in its slot becomes a drag candidate that ReleaseRuneInRoster can
        // send back.
        if (rdo.Domain.HasBeenActivated ||
            _inactiveSlottedRunes[0] == rdo ||
            _inactiveSlottedRunes[1] == rdo ||
            _inactiveSlottedRunes[2] == rdo)
        {
            _draggingRoot.refreshRect();

            if (Elements.RuneDetailContainer.enabled)
            {
                OnCloseDetails();
            }
            else
            {
                this.Log("Can't drag an active rune out; showing its details (" + rdo.Domain.UUID + ")");
                ShowRuneDetailsPanel(rdo);
                _isRuneDetailsJustOpen = true;
            }
            return;
        }

        OnCloseDetails();

        ResetDraggingFlags();

        _draggingRuneObject = rdo;

        // Any icons left under the drag root go back to the pool first.
        foreach (Transform child in _draggingRoot.transform)
        {
            _runeIconSmartObjectPool.CleanElement(child.gameObject);
        }

        // The new drag icon stays hidden until OnDragCallback finds the threshold passed.
        _draggingRuneElements = SmartObjectUtil.PushListItemWithAllocatedElement<RuneRosterSmartElements>(
            _draggingRoot,
            _runeIconSmartObjectPool.GetElement());

        _draggingRuneElements.SetData(rdo.Domain, RuneIconClickedDown, RuneItemMouseOver, RuneItemMouseOut);
        _draggingRuneElements.SetSlotVisibility();
        _draggingRuneElements.RuneRosterSmartContainer.setEnabled(false);
        this.Log("Pushed element into " + _draggingRoot.name);
        _draggingRoot.refreshRect();
    }

    /// <summary>
    /// Hovering a tray rune starts the delayed details panel. Re-entering the rune already pending
    /// keeps the original timestamp. Icons that are not in the tray dictionary, such as slot icons,
    /// only log a warning.
    /// </summary>
    void RuneItemMouseOver(iGUIElement caller)
    {
        RuneDragObject rdo;
        try
        {
            rdo = _runeDragObjectsInTray[caller.userData.ToString()];
        }

        catch (KeyNotFoundException)
        {
            this.LogWarning("Couldn't find rune info for the hovered over rune icon: " + caller.userData);
            return;
        }

        if (!MouseOverRune || _runeDetailPending != rdo)
        {
            MouseOverRune = true;
            _mouseOverRuneTimestamp = Time.realtimeSinceStartup;
            _showRuneDetailPanelPending = true;
            _runeDetailPending = rdo;
        }

    }

    /// <summary>
    /// Leaving the pending rune cancels the pending panel. A panel opened by hover closes, and its
    /// time is recorded so the next hover within 1 s opens at once.
    /// </summary>
    void RuneItemMouseOut(iGUIElement caller)
    {
        RuneDragObject rdo;
        try
        {
            rdo = _runeDragObjectsInTray[caller.userData.ToString()];
        }

        catch (KeyNotFoundException)
        {
            this.LogWarning("Couldn't find rune info for the hovered out rune icon: " + caller.userData);
            return;
        }

        if (MouseOverRune && rdo == _runeDetailPending)
        {
            MouseOverRune = false;
            _showRuneDetailPanelPending = false;
            _runeDetailPending = null;

            if (_isRuneDetailPanelOpenedByHover)
            {
                _runeDetailsShownTimestamp = Time.realtimeSinceStartup;
                _isRuneDetailPanelOpenedByHover = false;
                OnCloseDetails();
            }
        }
    }

    /// <summary>
    /// Ignored while the home button is off, for example while the save dialog from
    /// CheckForUnappliedRuneChanges is open, or while the activation sequence runs. It locks the
    /// UI, hides Apply/Cancel and sends the pending slots. Success starts the activation sequence;
    /// failure goes to ApplyRunesFailed, which unlocks.
    /// </summary>
    private void OnApply(iGUIElement element = null)
    {
        if(!GlobalUi.Instance.Top.HomeButtonActive || _runeAnimationIsOn)
        {
            return;
        }

        AudioPoolSystem.Instance.PlayUIButtonClick();
        ToggleLockUI(true);
        ToggleApplyCancelButtonContainerEnabled(false);
        SendApplyRunesRequest(() =>
        {
            ApplyRunesSucceeded();
        });
    }

    /// <summary>
    /// Drops all pending assignments and queued deletions without contacting the server.
    /// </summary>
    private void OnCancel(iGUIElement element = null)
    {
        if(!GlobalUi.Instance.Top.HomeButtonActive || _runeAnimationIsOn)
        {
            return;
        }

        for (int i = 0; i < SLOT_COUNT; i++)
        {
            _inactiveSlottedRunes[i] = null;
        }

        _runesToDestroy.Clear();

        AudioPoolSystem.Instance.PlayUIButtonClick();
        this.Log("Cancel");

        RefreshRunesScreen(); // for now, refresh the whole screen to restore it.
    }

    /// <summary>
    /// Also cancels a pending hover panel so UIC_Update won't open one afterwards.
    /// </summary>
    public void CloseRuneDetailsIfOpen()
    {
        _showRuneDetailPanelPending = false;
        _runeDetailPending = null;

        if (Elements.RuneDetailContainer.enabled)
        {
            OnCloseDetails();
        }
    }

    /// <summary>
    /// Close requests are ignored during tutorial input overrides. They are also ignored on the
    /// first click on the close image after a click opened the panel, and during the close lockout.
    /// </summary>
    public void OnCloseDetails(iGUIElement element = null)
    {
        if (FTUEManager.Instance.IsFtueOverridingInput())
        {
            return;
        }

        if(element != null && _isRuneDetailsJustOpen)
        {
            _isRuneDetailsJustOpen = false;
            return;
        }

        this.Log("OnCloseDetails");

        if (_runeDetailCloseLockout > 0)
        {
            return;
        }
       
        _currentRuneDO = null;

        Elements.RuneDetailContainer.enabled = false;

        if (_highlightedIcon != null)
        {
            _highlightedIcon.setEnabled(false);
            _highlightedIcon = null;
        }

        FTUEManager.Instance.HandleStateEventForFtue(FtueScriptEvents.RuneDetailsClosed);
    }


    /// <summary>
    /// A squad click while details are open only closes them. Otherwise unapplied changes are
    /// offered for saving. On save the activation sequence runs and then switches squad; on decline
    /// the pending slots are dropped and the squad switches at once.
    /// </summary>
    public void OnSquadButtonClicked(int clickedIndex)
    {
        if (Elements.RuneDetailContainer.enabled)
        {
            OnCloseDetails();
            return;
        }

        CheckForUnappliedRuneChanges(true, isSaved =>
        {
            if (isSaved)
            {
                ApplyRunesSucceeded(clickedIndex);
            }
            else
            {
                for (int i = 0; i < SLOT_COUNT; i++)
                {
                    _inactiveSlottedRunes[i] = null;
                }

                _domain.Squads.SetCurrentSelectedSquad(clickedIndex);
            }
        });
    }

    /// <summary>
    /// A locked squad slot opens the squad slot purchase popup, unless the tutorial overrides
    /// input.
    /// </summary>
    public void OnSquadButtonLockedClicked()
    {
        if (FTUEManager.Instance.IsFtueOverridingInput())
        {
            return;
        }

        OnCloseDetails();

        _parentController.OnSquadButtonLockedClicked();

        UIC.ShowView<BuySquadSlotPopupView>();
    }

    /// <summary>
    /// Runs on every squad switch. Queued deletions belonged to the previous squad and are dropped,
    /// and the highlight turns off once the highlighted slot is the selected one.
    /// </summary>
    public void OnSelectedSquadChanged()
    {
        _parentController.UpdateCurrentlyDisplayedSquad();

        if (Elements.SquadCollectionHighlightView.HighlightedIndex == _domain.Squads.CurrentSquadIndex)
        {
            Elements.SquadCollectionHighlightView.TurnOffHighlight();
        }

        _runesToDestroy.Clear();
        RefreshRunesScreen();
        RefreshRunesBackground();
    }

    /// <summary>
    /// Slots unlocked other than by purchase are highlighted. The newest is at index numberOfSlots
    /// - 1, so with 4 slots index 3 is highlighted.
    /// </summary>
    public void HandleNumberOfSlotsChanged(int numberOfSlots, SquadCollectionDO.SlotUnlockMethodType unlockMethod)
    {
        if (unlockMethod != SquadCollectionDO.SlotUnlockMethodType.Purchase)
        {
            HighlightUnlockedSquadSlot(numberOfSlots - 1);

            _ftueManager.OnFTUESignal(FtueSignals.RunesScreenState.ToString());
        }
        // otherwise it's a nop, we'll have the purchase service toast giving the right feedback, rather than the highlighting.
    }

    /// <summary>
    /// Opens the store on its items tab; the input block from AsyncBlockInput lifts when the store
    /// view's show callback runs.
    /// </summary>
    void OnStore(iGUIElement element)
    {
        if(FTUEManager.Instance.IsFtueOverridingInput()) {
            return;
        }

        AudioPoolSystem.Instance.PlayUIBigButtonClick();
        
        CloseRuneDetailsIfOpen();

        Hashtable transitionInfo = new Hashtable();
        transitionInfo.Add("OpenTabKey", "ITEMS");
        transitionInfo.Add("Hide_Back_Button", true);
        UIC.ShowView<StoreTabsPopupView>(transitionInfo, true, (view, result) => {
            UnblockInput();
        }, BusyOverlay.BusyOverlayMode.darkenedScreen);
    }

    /// <summary>
    /// Saves or discards pending changes first, then destroys the popup. Outside closeable mode it
    /// also returns to the main screen.
    /// </summary>
    void OnClosePopup(iGUIElement element = null)
    {
        CheckForUnappliedRuneChanges(true, (isSaveOccurring) =>
        {
            Destroy();

            if (!IsInCloseableMode)
            {
                AudioPoolSystem.Instance.PlayUIHomeSound();

                _stateController.EnterState<MainScreenState>(null, BusyOverlay.BusyOverlayMode.rotatingTips);
            }
        });
    }

    public bool IsShowingConfirmReplacementMessage()
    {
        return _showingConfirmReplacementMessage;
    }

    /// <summary>
    /// Calls continueCallback(false) at once when nothing is pending. Otherwise it either asks,
    /// with the home button off until the dialog closes, or saves directly. continueCallback(true)
    /// runs only after the apply request succeeds, and a failed request never calls it.
    /// </summary>
    public void CheckForUnappliedRuneChanges(bool showConfirmSaveDialog = true, Action<bool> continueCallback = null)
    {
        if (continueCallback == null)
        {
            continueCallback = (isSaveOccurring) => { };
        }

        if (!HaveInactiveSlottedRunes())
        {
            continueCallback(false);
        }
        else if (showConfirmSaveDialog)
        {
            AudioPoolSystem.Instance.PlayUIErrorSound();
            GlobalUi.Instance.Top.HomeButtonActive = false;
            _messageManager.ShowConfirmMessage(
                _localizationManager.Localize(RUNE_APPLY_CHANGES_CONFIRMATION_TITLE_LOC_STRING),
                _localizationManager.Localize(RUNE_APPLY_CHANGES_CONFIRMATION_MESSAGE_LOC_STRING),
                () =>
                {
                    SendApplyRunesRequest(() => {
                        continueCallback(true);
                    });
                },
                () => { continueCallback(false); },
                "CONFIRM_DIALOG_YES",
                "CONFIRM_DIALOG_NO",
                false,
                false,
                (view, result) =>{GlobalUi.Instance.Top.HomeButtonActive = true;});
        }
        else
        {
            SendApplyRunesRequest(() =>
            {
                continueCallback(true);
            });
        }
    }

    #endregion

    #region Server Interactions

    /// <summary>
    /// On success the caller's callback runs first, then the parent hears that active runes
    /// changed; the null check covers a parent already cleared by UIC_Destroy.
    /// </summary>
    private void SendApplyRunesRequest(Action successCallback)
    {
        Services.ApplyRunes(new ServiceActions
            {
                Succeeded = () =>
                {
                    if (successCallback != null)
                    {
                        successCallback();
                    }

                    if (_parentController != null)
                    {
                        _parentController.OnActiveRunesChanged();
                    }
                },
                Failed = ApplyRunesFailed
            },
            BuildApplyRunesRequest());
    }

    /// <summary>
    /// Builds the apply request for the current squad from the pending slots, queued replacements
    /// and expired inventory.
    /// </summary>
    private Protos.ApplyRunesRequest BuildApplyRunesRequest()
    {
        Protos.ApplyRunesRequest request = new Protos.ApplyRunesRequest();

        List<RuneDO> runesToApply = new List<RuneDO>();
        for (int i = 0; i < SLOT_COUNT; i++)
        {
            // Expired pending runes are left out. Null placeholders are skipped when copying, so
            // request.Rune holds only filled slots in slot order: pending runes in slots 0 and 2
            // give two entries.
            if (_inactiveSlottedRunes[i] != null && !_inactiveSlottedRunes[i].Domain.IsExpired)
            {
                runesToApply.Add(_inactiveSlottedRunes[i].Domain);
            }
            else
            {
                runesToApply.Add(null); // hold the table position by making it empty in the request.
            }
        }

        // Adding an active rune that's expired to pay attention to...
        List<RuneDO> activeRunes = _domain.Runes.GetActiveRunes();
        List<RuneDO> activeExpiredRunesToDestroy = new List<RuneDO>();

        // More than three active runes are trimmed from the end before they are matched against
        // queued deletions.
        if (activeRunes.Count > SLOT_COUNT)
        {
            this.LogWarning("We expect to have only " + SLOT_COUNT + " active runes, but instead we have " + activeRunes.Count + ".  Removing runes from the active list to reach the expected slot count while building apply request.");
            for (int i = activeRunes.Count - 1; i >= SLOT_COUNT; i--)
            {
                activeRunes.RemoveAt(i);
            }
        }


        // Expired runes relegated to the rune slot will be destroyed...
        foreach (RuneDO ac in _runesToDestroy)
        {
            if (activeRunes.Contains(ac))
            {
                activeExpiredRunesToDestroy.Add(ac);
            }
        }
        _runesToDestroy.Clear();

        // Expired runes in the inventory will be destroyed...
        List<RuneDO> inventoryExpiredRunesToDestroy = _domain.Runes.Runes.FindAll(x => x.IsExpired);

        foreach (RuneDO rune in runesToApply)
        {
            if (rune == null)
            {
                continue;
            }

            request.Rune.Add(RuneUtil.ToProtoRune(rune));
        }

        // Replaced runes that are still active, and every expired inventory rune, go into
        // RuneToDelete.
        foreach (RuneDO rune in activeExpiredRunesToDestroy)
        {
            request.RuneToDelete.Add(RuneUtil.ToProtoRune(rune));
        }

        foreach (RuneDO rune in inventoryExpiredRunesToDestroy)
        {
            request.RuneToDelete.Add(RuneUtil.ToProtoRune(rune));
        }

        request.SquadIndex = _domain.Squads.CurrentSquadIndex;
        
        return request;
    }

    private void ApplyRunesSucceeded(int squadAfterActivation = -1)
    {
        _coroutineCreator.StartCoroutine(PlayRuneActivationFlow(squadAfterActivation));
    }

    /// <summary>
    /// Unlocks the UI, then picks a message by the error text. A missing record is treated as an
    /// expired rune and invalid data as a prestige slot mismatch; both redraw. Any other error
    /// leaves for the main screen.
    /// </summary>
    private void ApplyRunesFailed(string err)
    {
        ToggleLockUI(false);
        if (err.Contains(RECORD_NOT_FOUND_ERROR))
        {
            // Looks like a rune we tried to apply is not in our inventory, so we're pretty sure it must have expired.
            this.LogWarning("Apply Runes failed with error " + err + ".  It appears that we tried to apply a rune that is not in our inventory.  Showing expired message");
            _messageManager.ShowMessage(null,
                _localizationManager.Localize("EXPIRED_RUNE_MESSAGE"),
                null,
                string.Empty,
                false,
                false);

            RefreshRunesScreen();
        }
        else if (err.Contains(INVALID_DATA))
        {
            this.LogWarning("Apply Runes failed with error " + err + ". Attempted to apply prestige runes incorrectly, or non-prestige in a prestige slot");
            _messageManager.ShowMessage(null,
                _localizationManager.Localize("RUNE_PRESTIGE_REJECT_RUNE_MESSAGE"),
                null,
                string.Empty,
                false,
                false);

            RefreshRunesScreen();
        }
        else
        {
            this.LogError("Saving Runes Failed: " + err);
            StateController.Instance.EnterState<MainScreenState>();
        }
    }

    private void GetRunesFailed(string error)
    {
        this.LogError("Get Runes failed: " + error);
        StateController.Instance.EnterState<MainScreenState>();
    }

    #endregion

    /// <summary>
    /// Size of the next step, used for the button label. With 100 runes from index 0, 40 + 20 &lt;
    /// 100 gives 20. From index 60, 120 &lt; 100 fails and 100 - 100 = 0 hides the button. With 75
    /// runes from index 20 it gives 75 - 60 = 15.
    /// </summary>
    private int GetNextPageSize(int startIndex, List<RuneDO> availableRunes)
    {
        int nextIndex = startIndex + MAX_RUNES_PER_PAGE;
        if (nextIndex + MAX_RUNES_PER_PAGE/2 < availableRunes.Count)
        {
            return MAX_RUNES_PER_PAGE/2;
        }
        return availableRunes.Count - nextIndex;
    }

    /// <summary>
    /// The step back is 20 or whatever lies before startIndex: from index 10 it is 10, and from 0
    /// it is 0, which hides the button.
    /// </summary>
    private int GetPrevPageSize(int startIndex, List<RuneDO> availableRunes)
    {
        if (startIndex > MAX_RUNES_PER_PAGE/2)
        {
            return MAX_RUNES_PER_PAGE/2;
        }
        return startIndex;
    }

    private void TogglePageButtons(int startIndex, List<RuneDO> availableRunes)
    {
        int prevPageSize = GetPrevPageSize(startIndex, availableRunes);

        Elements.PreviousPageButton.setEnabled(prevPageSize > 0);
        if (prevPageSize > 0)
        {
            Elements.RunesScreen_Grid.UpdatePreviousButtonText("SQUAD_ROSTER_PREVIOUS_PAGE", prevPageSize);
        }

        int nextPageSize = GetNextPageSize(startIndex, availableRunes);

        Elements.NextPageButton.setEnabled(nextPageSize > 0);
        if(nextPageSize > 0)
        {
            Elements.RunesScreen_Grid.UpdateNextButtonText("SQUAD_ROSTER_NEXT_PAGE", nextPageSize);
        }
    }

    #region Model Updating

    private void RefreshRunesScreen()
    {
        RefreshRunesScreenStartingWithIndex(_currentRosterRuneListStartIndex);
    }

    /// <summary>
    /// Shows the locked prestige background, and its unlock button, when the squad has not unlocked
    /// prestige or the screen is in craft mode. The unlocked background shows only in assign mode
    /// with prestige unlocked.
    /// </summary>
    private void RefreshRunesBackground()
    {
        Elements.RunesScreen_PrestigeLockedBackground.enabled =
            !_domain.Squads.GetSquadAtIndex(_domain.Squads.CurrentSquadIndex).PrestigeRuneUnlocked ||
            _displayState == DISPLAY_STATE.CRAFT;

        Elements.RunesScreen_PrestigeUnlockedBackground.enabled =
           _domain.Squads.GetSquadAtIndex(_domain.Squads.CurrentSquadIndex).PrestigeRuneUnlocked &&
           _displayState == DISPLAY_STATE.ASSIGN;

        Elements.RunesScreen_UnlockPrestigeButton.enabled = Elements.RunesScreen_PrestigeLockedBackground.enabled;
    }

    /// <summary>
    /// Smallest positive remaining time over unexpired runes, counting both the active duration and
    /// the inventory lifetime. A rune with 30 s active and 120 s in inventory gives 30; with no
    /// such rune the result is float.MaxValue.
    /// </summary>
    private float GetNumberOfSecondsUntilTheNextRuneExpires()
    {
        List<RuneDO> unexpiredRunes = _domain.Runes.Runes.FindAll(x => !x.IsExpired);
        float numberOfSecondsUntilTheNextRuneExpires = float.MaxValue;
        foreach (RuneDO rune in unexpiredRunes)
        {
            float activeRemainingSeconds = rune.RemainingSeconds;
            float inventoryRemainingSeconds = rune.RemainingSecondsInInventory;

            if (activeRemainingSeconds > 0 && activeRemainingSeconds < numberOfSecondsUntilTheNextRuneExpires)
            {
                numberOfSecondsUntilTheNextRuneExpires = activeRemainingSeconds;
            }
            if (inventoryRemainingSeconds > 0 && inventoryRemainingSeconds < numberOfSecondsUntilTheNextRuneExpires)
            {
                numberOfSecondsUntilTheNextRuneExpires = inventoryRemainingSeconds;
            }
        }

        return numberOfSecondsUntilTheNextRuneExpires;
    }

    /// <summary>
    /// Runes that are neither activated nor expired, minus those in the current mode's pending
    /// slots, sorted by RuneUtil.RuneSortHelper. Each call returns a new list.
    /// </summary>
    private List<RuneDO> GetAvailableRunes()
    {
        List<RuneDO> availableRunes = _domain.Runes.Runes.FindAll(x => !x.HasBeenActivated && !x.IsExpired);

        if (_displayState == DISPLAY_STATE.ASSIGN)
        {
            for (int i = 0; i < SLOT_COUNT; i++)
            {
                if (_inactiveSlottedRunes[i] != null)
                {
                    availableRunes.Remove(_inactiveSlottedRunes[i].Domain);
                }
            }
        }
        else
        {
            for (int i = 0; i < SLOT_COUNT; i++)
            {
                if (_craftingSlottedRunes[i] != null)
                {
                    availableRunes.Remove(_craftingSlottedRunes[i].Domain);
                }
            }
        }

        availableRunes.Sort(RuneUtil.RuneSortHelper);

        return availableRunes;
    }

    /// <summary>
    /// A slot's rune is whatever PopulateRuneSlot stored in that container's userData, or null
    /// after ClearRuneSlot.
    /// </summary>
    private RuneDragObject GetRuneDragObjectForSlot(int slot)
    {
        return (RuneDragObject)(Elements.ActiveRuneDropLocations[slot].userData);
    }

    private bool HaveInactiveSlottedRunes()
    {
        return _inactiveSlottedRunes[0] != null ||
               _inactiveSlottedRunes[1] != null ||
               _inactiveSlottedRunes[2] != null;
    }

    /// <summary>
    /// Rebuilds in this order: roster page, slots, then buttons, which depend on the pending
    /// arrays.
    /// </summary>
    private void RefreshRunesScreenStartingWithIndex(int idx)
    {
        RefreshRuneRoster(idx);
        RefreshSlottedRunes();
        RefreshButtonState();
    }

    /// <summary>
    /// Clamps the start so a full page shows when possible. With 50 runes and start 20, 60 &gt; 50
    /// gives start 10; with fewer than 40 runes the start becomes 0.
    /// </summary>
    private void RefreshRuneRoster(int startingRuneIndex)
    {
        List<RuneDO> availableRunes = GetAvailableRunes();

        if (!_runeSortOrderDescending)
        {
            availableRunes.Reverse();
        }

        if (startingRuneIndex + MAX_RUNES_PER_PAGE > availableRunes.Count)
        {
            startingRuneIndex = availableRunes.Count - MAX_RUNES_PER_PAGE;
        }

        if (startingRuneIndex < 0)
        {
            startingRuneIndex = 0;
        }

        _currentRosterRuneListStartIndex = startingRuneIndex;
        CreateRunesInLeftTrayStartingAtIndex(_currentRosterRuneListStartIndex, availableRunes);

        Elements.UpdateRosterLayout();
    }

    /// <summary>
    /// Empties both pending arrays and redraws; every mode switch calls it.
    /// </summary>
    private void ClearSlottedRunes()
    {
        _inactiveSlottedRunes[0] = _inactiveSlottedRunes[1] = _inactiveSlottedRunes[2] = null;
        _craftingSlottedRunes[0] = _craftingSlottedRunes[1] = _craftingSlottedRunes[2] = null;
        RefreshRunesScreen();
        _draggingRoot.refreshRect();
        Elements.UpdateRosterLayout();
    }

    /// <summary>
    /// Clears all three slots and refills them. From the domain's active runes, a prestige rune
    /// goes to the last slot and the others fill from slot 0. In assign mode a pending rune
    /// replaces the active rune shown in its slot; in craft mode only crafting runes show.
    /// </summary>
    private void RefreshSlottedRunes()
    {
        ClearRuneSlot(Elements.RunesScreen_ActiveRuneDropLocation1);
        ClearRuneSlot(Elements.RunesScreen_ActiveRuneDropLocation2);
        ClearRuneSlot(Elements.RunesScreen_ActiveRuneDropLocation3);

        int loc = 0;
        RuneDO[] activeRunes = new RuneDO[SLOT_COUNT];
        foreach (RuneDO rune in _domain.Runes.GetActiveRunes())
        {
            if (rune.Rarity == RuneDO.MYTHIC_RARITY + 1) // Prestige...
            {
                activeRunes[SLOT_COUNT - 1] = rune;
            }
            else
            {
                activeRunes[loc++] = rune;
            }
        }

        for (int i = 0; i < SLOT_COUNT; i++)
        {
            RuneDO runeDO = null;

            if (_displayState == DISPLAY_STATE.ASSIGN)
            {
                if (_inactiveSlottedRunes[i] != null)
                {
                    runeDO = _inactiveSlottedRunes[i].Domain;
                }
                else if (activeRunes[i] != null)
                {
                    runeDO = activeRunes[i];
                }
            }
            else
            {
                if (i <= SLOT_COUNT - 1 &&
                    _craftingSlottedRunes[i] != null)
                {
                    runeDO = _craftingSlottedRunes[i].Domain;
                }
            }

            if (runeDO != null)
            {
                RuneDragObject rdo = new RuneDragObject();
                rdo.Domain = runeDO;
				iGUIContainer activeRuneDropLocation;
                // A prestige rune always renders in slot 2, whatever index it was found at.
                if (runeDO.Rarity == RuneDO.MYTHIC_RARITY + 1/*prestige*/)
                {
                    activeRuneDropLocation = Elements.ActiveRuneDropLocations[2];
                }
                else
                { 
                    activeRuneDropLocation = Elements.ActiveRuneDropLocations[i];
                }

                rdo.Elements = SetActiveRuneInContainer(activeRuneDropLocation, rdo);
                rdo.Elements.SetData(runeDO, RuneIconClickedDown, RuneItemMouseOver, RuneItemMouseOut);
            }
        }

        Elements.RunesScreen_ActiveRuneDropLocation1.refreshRect();
        Elements.RunesScreen_ActiveRuneDropLocation2.refreshRect();
        Elements.RunesScreen_ActiveRuneDropLocation3.refreshRect();
    }

    private void RefreshButtonState()
    {
        ToggleApplyCancelButtonContainerEnabled(HaveInactiveSlottedRunes());
        UpdateCraftButtonsState();
    }

    /// <summary>
    /// Paging moves the start by 20, and the clamp in RefreshRuneRoster keeps it within the list.
    /// </summary>
    void ShowNextPage(iGUIElement caller = null)
    {
        _isPageChanged = true;
        _currentRosterRuneListStartIndex += MAX_RUNES_PER_PAGE/2;
        RefreshRunesScreenStartingWithIndex(_currentRosterRuneListStartIndex);
    }

    void ShowPreviousPage(iGUIElement caller = null)
    {
        _isPageChanged = true;
        _currentRosterRuneListStartIndex -= MAX_RUNES_PER_PAGE/2;
        RefreshRunesScreenStartingWithIndex(_currentRosterRuneListStartIndex);
    }

    /// <summary>
    /// Copies up to 40 runes from startIndex; a start beyond the list gives an empty page.
    /// </summary>
    private List<RuneDO> GetShownRuneSubsetForPage(int startIndex, List<RuneDO> runes)
    {
        List<RuneDO> shownRunes = new List<RuneDO>();

        for (int i = startIndex; i < runes.Count && i < startIndex + MAX_RUNES_PER_PAGE; ++i)
        {
            shownRunes.Add(runes[i]);
        }

        return shownRunes;
    }

    /// <summary>
    /// Rebuilds the tray icons for one page. It records the current scroll and an anchor rune's y
    /// position, returns all tray icons to the pool and builds one pooled icon per shown rune.
    /// After layout it sets the scroll again, shifted by how far the anchor moved only after a page
    /// change.
    /// </summary>
    void CreateRunesInLeftTrayStartingAtIndex(int startIndex, List<RuneDO> runes)
    {
        List<RuneDO> shownRunes = GetShownRuneSubsetForPage(startIndex, runes);

        string firstUUID = null;
        // The forward loop leaves firstUUID at the last shown rune that is not in a pending slot,
        // and the backward loop leaves lastUUID at the first one.
        for (int i = 0; i < shownRunes.Count; i++)
        {
            RuneDO rune = shownRunes[i];
            if (IsInInactiveSlot(rune))
            {
                continue;
            }

            firstUUID = rune.UUID;
        }

        string lastUUID = null;
        for (int i = shownRunes.Count - 1; i >= 0; i--)
        {
            RuneDO rune = shownRunes[i];
            if (IsInInactiveSlot(rune))
            {
                continue;
            }

            lastUUID = rune.UUID;
        }

        float oldScrollPosition = Elements.RunesScreen_RunesRosterGridView.scrollPosition.y;
        float? originalMinPosition = null;
        float? originalMaxPosition = null;
        if (!String.IsNullOrEmpty(firstUUID) && _runeDragObjectsInTray.ContainsKey(firstUUID))
        {
            originalMinPosition = _runeDragObjectsInTray[firstUUID].Elements.RuneIconContainer.rect.y;
        }
        if (!String.IsNullOrEmpty(lastUUID) && _runeDragObjectsInTray.ContainsKey(lastUUID))
        {
            originalMaxPosition = _runeDragObjectsInTray[lastUUID].Elements.RuneIconContainer.rect.y;
        }

        Elements.RunesScreen_RunesRosterGridView.setScrollPosition(Vector2.zero);

        ClearLists(false);

        foreach (RuneDO rune in shownRunes)
        {
            RuneDragObject rdo = new RuneDragObject();
            rdo.Domain = rune;
            // Dictionary.Add throws if two shown runes share a UUID.
            _runeDragObjectsInTray.Add(rune.UUID, rdo);
        }

        foreach (RuneDragObject rdo in _runeDragObjectsInTray.Values)
        {
            RuneRosterSmartElements elements = SmartObjectUtil.PushListItemWithAllocatedElement<RuneRosterSmartElements>(
                Elements.RunesScreen_RunesRosterGridView,
                _runeIconSmartObjectPool.GetElement());

            elements.SetTrayVisibility();
            elements.SetData(rdo.Domain, RuneIconClickedDown, RuneItemMouseOver, RuneItemMouseOut);
            rdo.Elements = elements;
        }

        TogglePageButtons(startIndex, runes);

        Elements.RunesScreen_ActiveRuneDropLocation1.refreshRect();
        Elements.RunesScreen_ActiveRuneDropLocation2.refreshRect();
        Elements.UpdateRosterLayout();

        if (!String.IsNullOrEmpty(firstUUID) && _runeDragObjectsInTray.ContainsKey(firstUUID)
            && originalMinPosition.HasValue)
        {
            float newScrollPositionDiff = _runeDragObjectsInTray[firstUUID].Elements.RuneIconContainer.rect.y;
            // Example after a page change: old scroll 120 and an anchor at y 400 before and 250
            // after give 120 + (250 - 400) = -30, applied as 30. Without a page change the old
            // scroll is kept.
            float newScrollPosition = oldScrollPosition + (_isPageChanged ? newScrollPositionDiff - originalMinPosition.Value : 0);

            // hack to fix negative to positive conversion.
            Elements.RunesScreen_RunesRosterGridView.setScrollPosition(new Vector2(0, Mathf.Abs(newScrollPosition)));
        }
        else if (!String.IsNullOrEmpty(lastUUID) && _runeDragObjectsInTray.ContainsKey(lastUUID)
            && originalMaxPosition.HasValue)
        {
            float newScrollPositionDiff = _runeDragObjectsInTray[lastUUID].Elements.RuneIconContainer.rect.y;
            float newScrollPosition = oldScrollPosition + (_isPageChanged ? newScrollPositionDiff - originalMaxPosition.Value : 0);
            Elements.RunesScreen_RunesRosterGridView.setScrollPosition(new Vector2(0, Mathf.Abs(newScrollPosition)));
        }
        else
        {
            Elements.RunesScreen_RunesRosterGridView.setScrollPosition(Vector2.zero);
        }

        if (_isPageChanged)
        {
            _isPageChanged = false;
        }
    }

    bool IsInInactiveSlot(RuneDO runeToCheck)
    {
        for (int i = 0; i < SLOT_COUNT; i++)
        {
            if (_inactiveSlottedRunes[i] != null && _inactiveSlottedRunes[i].Domain == runeToCheck)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Pushes a pooled icon into the slot container and links it to the rune through
    /// PopulateRuneSlot; for a null rune it logs and returns null.
    /// </summary>
    private RuneRosterSmartElements SetActiveRuneInContainer(iGUIContainer activeDropLocation, RuneDragObject rdo)
    {
        if (rdo == null)
        {
            this.LogError("Attempted to send in a bad RuneDragObject reference to SetActiveRuneInContainer()");
            return null;
        }

        RuneRosterSmartElements elements = SmartObjectUtil.PushListItemWithAllocatedElement<RuneRosterSmartElements>(
            activeDropLocation,
            _runeIconSmartObjectPool.GetElement());

        rdo.Elements = elements;

        PopulateRuneSlot(rdo, activeDropLocation);

        elements.SetSlotVisibility();

        return elements;
    }

    /// <summary>
    /// Returns every tray icon to the pool, including any left in the grid without a dictionary
    /// entry. With clearSlots it also empties the three slots.
    /// </summary>
    private void ClearLists(bool clearSlots = true)
    {
        foreach (RuneDragObject rdo in _runeDragObjectsInTray.Values)
        {
            if (rdo == null)
            {
                continue;
            }

           ReturnRuneElementToPool(rdo.Elements);
        }
        _runeDragObjectsInTray.Clear();

        RuneRosterSmartElements[] elementsInSlot =
            Elements.RunesScreen_RunesRosterGridView.GetComponentsInChildren<RuneRosterSmartElements>(true);

        foreach (RuneRosterSmartElements element in elementsInSlot)
        {
            ReturnRuneElementToPool(element);
        }

        if (clearSlots)
        {
            ClearRuneSlot(Elements.RunesScreen_ActiveRuneDropLocation1);
            ClearRuneSlot(Elements.RunesScreen_ActiveRuneDropLocation2);
            ClearRuneSlot(Elements.RunesScreen_ActiveRuneDropLocation3);
        }

        _draggingRoot.refreshRect();
    }

    /// <summary>
    /// Returns a slot's icons to the pool, clears its userData so the slot counts as empty, and
    /// hides its detail labels; an unknown container logs an error.
    /// </summary>
    private void ClearRuneSlot(iGUIContainer activeRuneDropLocation)
    {
        RuneRosterSmartElements[] icons =
                activeRuneDropLocation.GetComponentsInChildren<RuneRosterSmartElements>(true);

        foreach (RuneRosterSmartElements icon in icons)
        {
            ReturnRuneElementToPool(icon);
        }

        activeRuneDropLocation.userData = null;

        if (activeRuneDropLocation == Elements.RunesScreen_ActiveRuneDropLocation1)
        {
            Elements.EnableRuneSlotDetails(RuneSlot.SlotOne, false);
        }
        else if (activeRuneDropLocation == Elements.RunesScreen_ActiveRuneDropLocation2)
        {
            Elements.EnableRuneSlotDetails(RuneSlot.SlotTwo, false);
        }
        else if (activeRuneDropLocation == Elements.RunesScreen_ActiveRuneDropLocation3)
        {
            Elements.EnableRuneSlotDetails(RuneSlot.SlotThree, false);
        }
        else
        {
            this.LogError("Tried to Clear rune slot at " +
                (activeRuneDropLocation != null ? activeRuneDropLocation.gameObject.name : "null") +
                " but we were unable to find the slot index");
        }

        activeRuneDropLocation.refreshRect();
    }

    /// <summary>
    /// Stores the rune in the matching slot container's userData, which marks the slot as occupied
    /// for drops, timers and clicks. It then shows the rune's buff value, buff type icon and
    /// duration.
    /// </summary>
    private void PopulateRuneSlot(RuneDragObject rune, iGUIContainer activeRuneDropLocation)
    {
        if (activeRuneDropLocation == Elements.RunesScreen_ActiveRuneDropLocation1)
        {
            Elements.EnableRuneSlotDetails(RuneSlot.SlotOne, true);
            Elements.RunesScreen_ActiveRuneDropLocation1.userData = rune;
            Elements.RunesScreen_ActiveRune1Power.label.text = rune.Domain.BuffValueFormatted;

            ResourceCacheUtil.LoadTextureIntoIGUIImage(rune.Domain.BuffTypeIcon,
                Elements.RunesScreen_ActiveRune1BuffType, _textureHandles, null, null, true);

            Elements.RunesScreen_ActiveRune1Duration.label.text =
                RuneDefinitionDO.GetTimeSpanString(rune.Domain.Duration);
        }
        else if (activeRuneDropLocation == Elements.RunesScreen_ActiveRuneDropLocation2)
        {
            Elements.EnableRuneSlotDetails(RuneSlot.SlotTwo, true);
            Elements.RunesScreen_ActiveRuneDropLocation2.userData = rune;
            Elements.RunesScreen_ActiveRune2Power.label.text = rune.Domain.BuffValueFormatted;

            ResourceCacheUtil.LoadTextureIntoIGUIImage(rune.Domain.BuffTypeIcon,
                Elements.RunesScreen_ActiveRune2BuffType, _textureHandles, null, null, true);

            Elements.RunesScreen_ActiveRune2Duration.label.text =
                RuneDefinitionDO.GetTimeSpanString(rune.Domain.Duration);
        }
        else if (activeRuneDropLocation == Elements.RunesScreen_ActiveRuneDropLocation3)
        {
            Elements.EnableRuneSlotDetails(RuneSlot.SlotThree, true);
            Elements.RunesScreen_ActiveRuneDropLocation3.userData = rune;
            Elements.RunesScreen_ActiveRune3Power.label.text = rune.Domain.BuffValueFormatted;

            ResourceCacheUtil.LoadTextureIntoIGUIImage(rune.Domain.BuffTypeIcon,
                Elements.RunesScreen_ActiveRune3BuffType, _textureHandles, null, null, true);

            Elements.RunesScreen_ActiveRune3Duration.label.text =
                RuneDefinitionDO.GetTimeSpanString(rune.Domain.Duration);
        }
        else
        {
            this.LogError("Tried to Populate rune slot at " +
                (activeRuneDropLocation != null ? activeRuneDropLocation.gameObject.name : "null") +
                " but we were unable to find the slot index");
        }

        if (rune != null && rune.Elements != null)
        {
            rune.Elements.RuneRosterSmartContainer.setPositionAndSize(CONTAINER_RECT);
        }
    }
    #endregion Updating

    /// <summary>
    /// Shows up to three opponent runes. A null list hides the container, and list entries past the
    /// third are ignored. Each image keeps its rune in userData for the click handler.
    /// </summary>
    private void SetupOpponentRunes(List<RuneDO> opponentRunes)
    {
        Elements.OpponentRuneContainer.setEnabled(opponentRunes != null);
        if (opponentRunes != null)
        {
            for (int i = 0; i < 3; ++i)
            {
                iGUIImage runeImage = Elements.GetOpponentRune(i);
                RuneDO rune = i < opponentRunes.Count ? opponentRunes[i] : null;
                runeImage.userData = rune;
                runeImage.setEnabled(rune != null);

                if (rune != null)
                {
                    ResourceCacheUtil.LoadTextureIntoIGUIImage(rune.Icon, runeImage, _textureHandles, null, null, true);
                }
            }
        }
    }

    private void OnOpponentRuneClicked(iGUIElement caller = null)
    {
        ShowOpponentRuneCard(caller.userData as RuneDO);
    }

    private void ShowOpponentRuneCard(RuneDO opponentRune)
    {
        if (opponentRune != null)
        {
            ShowRuneDetailsCard(opponentRune);
        }
    }

    /// <summary>
    /// The close button shows only in closeable mode while Apply/Cancel are hidden; the parent is
    /// told of the change too.
    /// </summary>
    private void OnActivationButtonsShown(bool shown)
    {
        _parentController.OnActivationButtonsShown(shown);
        Elements.RunesScreen_ClosePopupButton.enabled = IsInCloseableMode && !shown;
    }

    /// <summary>
    /// Scrolls the squad list to the slot and highlights its button; OnSelectedSquadChanged turns
    /// the highlight off once that squad is selected.
    /// </summary>
    public void HighlightUnlockedSquadSlot(int slotIndex)
    {
        Elements.SquadCollectionView.ScrollToSlot(slotIndex);
        Elements.SquadCollectionHighlightView.HighlightSquadSlot(Elements.SquadCollectionView.GetSquadSlotButtonAtIndex(slotIndex), slotIndex);
    }

    /// <summary>
    /// Gives the tutorial the button of the first tray rune that the dictionary enumerates.
    /// </summary>
    public override MonoBehaviour GetUnitButtonForFtue(int rarity, int rarityChild, DragArrowStartItemTypes type,
        ConsumeUnitType consumeUnitType)
    {
        foreach (var rune in _runeDragObjectsInTray.Values)
        {
            return rune.Elements.RuneButton;
        }

        foreach (var rune in _inactiveSlottedRunes)
        {
            return rune.Elements.RuneButton;
        }

        return null;
    }

    /// <summary>
    /// Maps tutorial highlight targets to this view's elements; other targets are passed to the
    /// parent.
    /// </summary>
    public override MonoBehaviour GetElementForFtue(FtueHighlightedElements elementType)
    {
        if (elementType == FtueHighlightedElements.RuneScreen_NewRuneButton)
        {
            foreach (var rune in _runeDragObjectsInTray.Values)
            {
                return rune.Elements.RuneButton;
            }
        }
        else if (elementType == FtueHighlightedElements.RuneScreen_ActivateButton)
        {
            return Elements.RunesScreen_ApplyButton;
        }
        else if (elementType == FtueHighlightedElements.RuneDetails_RunePanelButton)
        {
            return Elements.RuneTitleLabel;
        }
        else if (elementType == FtueHighlightedElements.RuneScreen_ActiveRuneLocation)
        {
            return Elements.RunesScreen_ActiveRuneDropLocation1;
        }

        return _parentController.GetElementForFtue(elementType);
    }

    /// <summary>
    /// Performs a tutorial button action: showing details of tray runes, applying, or closing
    /// details. Other targets are passed to the parent.
    /// </summary>
    public override bool TriggerButtonEvent(FtueHighlightedElements elementType)
    {
        if (elementType == FtueHighlightedElements.RuneScreen_NewRuneButton)
        {
            foreach (var rune  in _runeDragObjectsInTray.Values)
            {
                RuneDragObject rdo;

                try
                {
                    rdo = _runeDragObjectsInTray[rune.Elements.RuneButton.userData.ToString()];
                }

                catch (KeyNotFoundException)
                {
                    this.LogError("Couldn't find rune info for the clicked rune icon: " +
                                 rune.Elements.RuneButton.userData);
                    return false;
                }

                ShowRuneDetailsPanel(rdo);
            }
        }
        else if (elementType == FtueHighlightedElements.RuneScreen_ActivateButton)
        {
            OnApply();
        }
        else if (elementType == FtueHighlightedElements.RuneDetails_RunePanelButton)
        {
            OnCloseDetails();
        }
        else
        {
            return _parentController.TriggerButtonEvent(elementType);
        }

        return true;
    }

    /// <summary>
    /// For a RuneDroppedInWorld step whose event has not yet been received, simulates dropping the
    /// first tray rune on slot 0 and returns false. The slot's GUI center is converted back to
    /// input coordinates because ReleaseRuneInWorld converts it again.
    /// </summary>
    public override bool SimDefFtueAction(FtueScriptStep step)
    {
        switch (step.ScriptStepEvent)
        {
            case FtueScriptEvents.RuneDroppedInWorld:
                {
                    if (FTUEManager.Instance.LastEventReceived != FtueScriptEvents.RuneDroppedInWorld)
                    {
                        foreach (var rune in _runeDragObjectsInTray.Values)
                        {
                            _draggingRuneObject = rune;
                            break;
                        }

                        var rect = Elements.RunesScreen_ActiveRuneDropLocation1.getAbsoluteRect();
                        ReleaseRuneInWorld(_draggingRuneObject, new Vector3(rect.center.x, Screen.height - rect.center.y, 0));
                        return false;
                    }

                    base.SimDefFtueAction(step);
                    return true;
                }

            case FtueScriptEvents.RuneActivationStarted:
                return true;

            default:

                base.SimDefFtueAction(step);
                return false;
        }
    }

    #region Craft View   
    /// <summary>
    /// ASSIGN edits the squad's pending slots; CRAFT edits the crafting pair.
    /// </summary>
    enum DISPLAY_STATE { ASSIGN, CRAFT };

    private void OnAssignMode(iGUIElement caller)
    {
        ChangeDisplayState(DISPLAY_STATE.ASSIGN);
    }

    private void OnCraftMode(iGUIElement caller)
    {
        ChangeDisplayState(DISPLAY_STATE.CRAFT);
    }

    /// <summary>
    /// Flips the order and returns to the first page; only the roster is rebuilt.
    /// </summary>
    private void OnSortButton(iGUIElement caller)
    {
        _runeSortOrderDescending = !_runeSortOrderDescending;
        _currentRosterRuneListStartIndex = 0;
        RefreshRuneRoster(_currentRosterRuneListStartIndex);
    }

    /// <summary>
    /// Opens the single-craft confirmation, showing the definition that slot 0 crafts into. A
    /// missing definition logs an error and leaves the popup open but unfilled.
    /// </summary>
    private void OnCraftButton(iGUIElement caller)
    {
        Elements.RunesScreen_PopupContainer.enabled = true;
        Elements.RunesScreen_CraftSingleContainer.enabled = true;
        Elements.RunesScreen_SingleConfirmationContainer.enabled = true;
        Elements.RunesScreen_SinglePostCraftContainer.enabled = false;
        RuneDefinitionDO runeDef =
            _domain.RuneDefinitions.FindRuneDefinition(_craftingSlottedRunes[0].Domain.RuneDef.CraftTo);

        if (runeDef == null)
        {
            this.LogError("Couldn't find CraftTo " + _craftingSlottedRunes[0].Domain.RuneDef.CraftTo + " for rune " + _craftingSlottedRunes[0].Domain.RuneDef.Id);
            return;
        }

        PopulateConfirmationRuneDetailsPanel(runeDef);
        // Rebinds confirm to a single craft, because OnCraftAllType points the same button at the
        // multiple-craft confirm.
        Elements.RunesScreen_ConfirmationCraftButton.clickUpCallback = AsyncBlockInput(OnConfirmCraft, BusyOverlay.BusyOverlayMode.darkenedScreen);
        Elements.RunesScreen_ConfirmationLabel.label.text = _localizationManager.Localize(RUNE_SINGLE_CONFIRMATION_LABEL_STRING);
    }

    /// <summary>
    /// Opens the multiple-craft chooser, which offers crafting all of this type or all of this
    /// rarity.
    /// </summary>
    private void OnCraftMultipleButton(iGUIElement caller)
    {
        Elements.RunesScreen_PopupContainer.enabled = true;
        Elements.RunesScreen_CraftMultipleContainer.enabled = true;
        Elements.RunesScreen_MultiplePreCraftContainer.enabled = true;
        Elements.RunesScreen_MultipleConfirmationContainer.enabled = false;
        Elements.RunesScreen_MultiplePostCraftContainer.enabled = false;
    }

    private void CraftSingle()
    {
        ToggleLockUI(true);
        SendCraftServiceCall(Protos.RuneCraftingMode.SINGLE);
    }

    /// <summary>
    /// The all-of-type choice reuses the single confirmation panel, whose confirm button then sends
    /// ALL_OF_TYPE. Because the single container is the one enabled, CraftRunesSuccess shows the
    /// single post-craft view for this mode.
    /// </summary>
    private void OnCraftAllType(iGUIElement caller)
    {
        _desiredCraftMode = Protos.RuneCraftingMode.ALL_OF_TYPE;
        Elements.RunesScreen_MultiplePreCraftContainer.enabled = false;
        Elements.RunesScreen_MultipleConfirmationContainer.enabled = false;
        Elements.RunesScreen_MultiplePostCraftContainer.enabled = false;

        Elements.RunesScreen_CraftMultipleContainer.enabled = false;
        Elements.RunesScreen_SinglePostCraftContainer.enabled = false;

        Elements.RunesScreen_PopupContainer.enabled = true;
        Elements.RunesScreen_CraftSingleContainer.enabled = true;
        Elements.RunesScreen_SingleConfirmationContainer.enabled = true;

        RuneDefinitionDO runeDef =
            _domain.RuneDefinitions.FindRuneDefinition(_craftingSlottedRunes[0].Domain.RuneDef.CraftTo);

        if (runeDef == null)
        {
            this.LogError("Couldn't find CraftTo " + _craftingSlottedRunes[0].Domain.RuneDef.CraftTo + " for rune " + _craftingSlottedRunes[0].Domain.RuneDef.Id);
            return;
        }

        PopulateConfirmationRuneDetailsPanel(runeDef);
        Elements.RunesScreen_ConfirmationCraftButton.clickUpCallback = AsyncBlockInput(OnCraftMultipleConfirm, BusyOverlay.BusyOverlayMode.darkenedScreen);
        Elements.RunesScreen_ConfirmationLabel.label.text = _localizationManager.Localize(RUNE_CRAFT_MULTIPLE_CONFIRM_TYPE_STRING);
    }

    /// <summary>
    /// The all-of-rarity choice stays in the multiple container and shows that container's own
    /// confirmation.
    /// </summary>
    private void OnCraftAllRarity(iGUIElement caller)
    {
        _desiredCraftMode = Protos.RuneCraftingMode.ALL_OF_RARITY;
        Elements.RunesScreen_MultiplePreCraftContainer.enabled = false;
        Elements.RunesScreen_MultipleConfirmationContainer.enabled = true;
        Elements.RunesScreen_CraftMultipleConfirmationLabel.label.text = _localizationManager.Localize(RUNE_CRAFT_MULTIPLE_CONFIRM_RARITY_STRING);
    }

    private void OnCraftMultipleConfirm(iGUIElement caller)
    {
        ToggleLockUI(true);
        SendCraftServiceCall(_desiredCraftMode);
    }

    private void OnConfirmCraft(iGUIElement caller)
    {
        CraftSingle();
    }

    private void OnConfirmCancel(iGUIElement caller)
    {
        Elements.RunesScreen_CraftSingleContainer.enabled = false;
        Elements.RunesScreen_CraftMultipleContainer.enabled = false;
        Elements.RunesScreen_PopupContainer.enabled = false;
    }

    private void OnConfirmOk(iGUIElement caller)
    {
        Elements.RunesScreen_CraftSingleContainer.enabled = false;
        Elements.RunesScreen_CraftMultipleContainer.enabled = false;
        Elements.RunesScreen_PopupContainer.enabled = false;
    }

    private void OnScrimClicked(iGUIElement caller)
    {
        CloseCraftingPopup();
    }

    private void OnUnlockPrestigeRuneClicked(iGUIElement caller)
    {
        if(_displayState != DISPLAY_STATE.ASSIGN)
        {
            return;
        }

        string cost = _domain.PrestigeRuneUnlockCost.ToString();
        _messageManager.ShowConfirmGemSpendMessage(cost, 
                                                     () => SendPurchasePrestigeRuneSlot(_domain.Squads.CurrentSquadIndex),
                                                     null,
                                                     null,
                                                     _localizationManager.Localize("RUNE_PRESTIGE_MESSAGE"),
                                                     _localizationManager.Localize("RUNE_PRESTIGE_UNLOCK"));

    }

    /// <summary>
    /// Sends slots 0 and 1 as inputs. Both must be filled, which UpdateCraftButtonsState enforces
    /// by keeping the craft buttons passive otherwise.
    /// </summary>
    private void SendCraftServiceCall(Protos.RuneCraftingMode craftingMode)
    {
        Protos.CraftRunesRequest request = new Protos.CraftRunesRequest();
        request.CraftingMode = craftingMode;
        request.InputRunes.Add(RuneUtil.ToProtoRune(_craftingSlottedRunes[0].Domain));
        request.InputRunes.Add(RuneUtil.ToProtoRune(_craftingSlottedRunes[1].Domain));
        _craftRunesService.Call(new ServiceActions { Succeeded = CraftRunesSuccess, Failed = CraftRunesFailed, Completed = CraftRunesCompleted }, request);
    }


    /// <summary>
    /// The call succeeded, and the outcome is in RuneCraftingResponseCode. SUCCESS switches the
    /// open popup to its post-craft view, empties the crafting slots and redraws. EXPIRED shows a
    /// message and redraws, and the other listed codes show a general error that soft-reboots.
    /// </summary>
    private void CraftRunesSuccess()
    {
        this.Log("CraftRunesSuccess: " + _domain.Runes.RuneCraftingResponseCode);
        switch (_domain.Runes.RuneCraftingResponseCode)
        {
            case RuneCraftingResponseCode.SUCCESS:
                if (Elements.RunesScreen_CraftMultipleContainer.enabled)
                {
                    this.Log("Multiple: Switching to displaying post-container.  Crafted count: " + _domain.Runes.CraftedCount);
                    Elements.RunesScreen_MultipleConfirmationContainer.enabled = false;
                    Elements.RunesScreen_MultiplePostCraftContainer.enabled = true;
                    Elements.RunesScreen_PostCraftMultipleRuneCountLabel.label.text = _localizationManager.LocalizeAndFormat(RUNE_CRAFT_MULTIPLE_CRAFTED_COUNT_STRING, _domain.Runes.CraftedCount);
                } else if (Elements.RunesScreen_CraftSingleContainer.enabled)
                {
                    this.Log("Single: Switching to displaying post-container");
                    Elements.RunesScreen_SingleConfirmationContainer.enabled = false;
                    Elements.RunesScreen_SinglePostCraftContainer.enabled = true;
                }

                for (int i = 0; i < SLOT_COUNT; i++)
                {
                    _craftingSlottedRunes[i] = null;
                }
                RefreshRunesScreen();
                break;
            case RuneCraftingResponseCode.EXPIRED:
                _messageManager.ShowMessage(null,
                                            _localizationManager.Localize("EXPIRED_RUNE_MESSAGE"),
                                            null,
                                            string.Empty,
                                            false,
                                            false);

                RefreshRunesScreen();
                break;
            case RuneCraftingResponseCode.NO_UPGRADE:
                _messageManager.ShowGeneralErrorMessage(_lifecycleController.SoftReboot);
                break;
            case RuneCraftingResponseCode.RUNES_NOT_FOUND:
                _messageManager.ShowGeneralErrorMessage(_lifecycleController.SoftReboot);
                break;
            case RuneCraftingResponseCode.RUNE_ALREADY_ASSIGNED:
                _messageManager.ShowGeneralErrorMessage(_lifecycleController.SoftReboot);
                break;
            case RuneCraftingResponseCode.RUNE_MISMATCH:
                _messageManager.ShowGeneralErrorMessage(_lifecycleController.SoftReboot);
                break;
        }
    }

    /// <summary>
    /// A failed call closes the crafting popup and shows a general error without rebooting.
    /// </summary>
    private void CraftRunesFailed(string error)
    {
        this.Log("Rune crafting failed with message: " + error);
        CloseCraftingPopup();
        _messageManager.ShowGeneralErrorMessage(null);
    }

    /// <summary>
    /// Runs after success or failure and lifts both the async input block and the UI lock.
    /// </summary>
    private void CraftRunesCompleted()
    {
        UnblockInput();
        ToggleLockUI(false);
    }

    /// <summary>
    /// Both modes clear all pending slots. Assign mode shows Apply/Cancel only if something is
    /// pending, so after the clear they are hidden. Craft mode hides them and starts with passive
    /// craft buttons.
    /// </summary>
    private void ChangeDisplayState(DISPLAY_STATE newDisplayState)
    {
        _displayState = newDisplayState;

        switch (newDisplayState)
        {
            case DISPLAY_STATE.ASSIGN:
                SetButtonStateForAssignMode();

                Elements.RunesScreen_CraftButtonContainer.enabled = false;
                Elements.RunesScreen_InstructionsLabel.label.text = _localizationManager.Localize(CALL_TO_ACTION_LOC_STRING);

                ClearSlottedRunes();
                ToggleApplyCancelButtonContainerEnabled(HaveInactiveSlottedRunes());

                break;
            case DISPLAY_STATE.CRAFT:
                SetButtonStateForCraftMode();

                Elements.RunesScreen_CraftButtonContainer.enabled = true;
                Elements.RunesScreen_CraftButton.passive = true;
                Elements.RunesScreen_CraftMultipleButton.passive = true;
                Elements.RunesScreen_InstructionsLabel.label.text = _localizationManager.Localize(CRAFT_CALL_TO_ACTION_LOC_STRING);

                ClearSlottedRunes();
                ToggleApplyCancelButtonContainerEnabled(false);
                UpdateCraftButtonsState();

                break;
        }

        RefreshRunesBackground();
    }

    private void SetButtonStateForAssignMode()
    {
        Elements.RunesScreen_ActiveAssignModeButton.enabled = true;
        Elements.RunesScreen_InactiveAssignModeButton.enabled = false;

        Elements.RunesScreen_ActiveCraftModeButton.enabled = false;
        Elements.RunesScreen_InactiveCraftModeButton.enabled = true;
    }

    private void SetButtonStateForCraftMode()
    {
        Elements.RunesScreen_ActiveAssignModeButton.enabled = false;
        Elements.RunesScreen_InactiveAssignModeButton.enabled = true;

        Elements.RunesScreen_ActiveCraftModeButton.enabled = true;
        Elements.RunesScreen_InactiveCraftModeButton.enabled = false;
    }

    /// <summary>
    /// Checks only indices 0 and 1, since SLOT_COUNT - 1 is 2.
    /// </summary>
    private bool AreBothCraftingSlotsFull()
    {
        for (int i = 0; i < SLOT_COUNT - 1; i++)
        {
            if (_craftingSlottedRunes[i] == null)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// True only when slots 0 and 1 both hold runes with the same DefinitionId.
    /// </summary>
    private bool AreBothCraftingSlotsTwins()
    {
        string runeDefId = string.Empty;

        for (int i = 0; i < SLOT_COUNT - 1; i++)
        {
            if (_craftingSlottedRunes[i] != null)
            {
                if (runeDefId == string.Empty)
                {
                    runeDefId = _craftingSlottedRunes[i].Domain.DefinitionId;
                }
                else if (runeDefId == _craftingSlottedRunes[i].Domain.DefinitionId)
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// First rune in sort order that has the same definition, among the runes not slotted in the
    /// current mode.
    /// </summary>
    private RuneDO FindTwin(RuneDO runeDO)
    {
        List<RuneDO> availableRunes = GetAvailableRunes();
        for (int i = 0; i < availableRunes.Count; i++)
        {
            if (availableRunes[i].DefinitionId == runeDO.DefinitionId)
            {
                return availableRunes[i];
            }
        }
        return null;
    }

    /// <summary>
    /// A rune can be crafted only if its definition names a CraftTo target.
    /// </summary>
    private bool CanBeCrafted(RuneDO runeDO)
    {
        return !(String.IsNullOrEmpty(runeDO.RuneDef.CraftTo));
    }

    /// <summary>
    /// Makes a drag object with a pooled icon pushed under no parent;
    /// VerifyCraftingRuneCanBeSlotted uses it for the twin placed in a crafting slot.
    /// </summary>
    private RuneDragObject BuildRuneDragObject(RuneDO runeDO)
    {
        RuneDragObject newRune = new RuneDragObject();
        newRune.Domain = runeDO;

        RuneRosterSmartElements elements = SmartObjectUtil.PushListItemWithAllocatedElement<RuneRosterSmartElements>(
            null,
            _runeIconSmartObjectPool.GetElement());

        elements.SetSlotVisibility();
        elements.SetData(newRune.Domain, RuneIconClickedDown, RuneItemMouseOver, RuneItemMouseOut);
        newRune.Elements = elements;

        return newRune;
    }

    /// <summary>
    /// Null when the rune has no CraftTo target; otherwise the result of looking that target up.
    /// </summary>
    private RuneDefinitionDO FindCraftToRune(RuneDO rune)
    {
        if (String.IsNullOrEmpty(rune.RuneDef.CraftTo))
        {
            return null;
        }
        return _domain.RuneDefinitions.FindRuneDefinition(rune.RuneDef.CraftTo);
    }

    /// <summary>
    /// Buys the prestige slot for the given squad; the coin sound plays before the server answers.
    /// </summary>
    private void SendPurchasePrestigeRuneSlot(int squadIndex)
    {
        AudioPoolSystem.Instance.PlayCoinSound();
        _buyPrestigeRuneSlotService.Call(new ServiceActions { Succeeded = PrestigeRunePurchaseSucceeded,
                                                              Failed = PrestigeRunePurchaseFailed }, 
                                new Protos.BuySquadPrestigeRuneRequest() { SquadIndex = squadIndex});
    }

    /// <summary>
    /// A succeeded call can still carry a failure code. Lack of funds has a localized message and
    /// other codes a fixed text; only success redraws the prestige background.
    /// </summary>
    private void PrestigeRunePurchaseSucceeded()
    {
        if (_buyPrestigeRuneSlotService.LastResponseCode != Protos.PrestigeSlotCode.PRESTIGE_SLOT_SUCCESS)
        {
            string errorTitle = string.Empty;
            string errorBody = string.Empty;

            switch (_buyPrestigeRuneSlotService.LastResponseCode)
            {
                case Protos.PrestigeSlotCode.PRESTIGE_SLOT_NOT_ENOUGH_FUNDS:
                    errorTitle = _localizationManager.Localize("MESSAGE_CANT_AFFORD_HEADER");
                    errorBody = _localizationManager.Localize("MESSAGE_CANT_AFFORD_BODY");
                    break;
                default:
                    errorBody = "Unexpected error occurred.";
                    break;
            }

            _messageManager.ShowMessage(errorTitle, errorBody, null, string.Empty, false, false);
                       
            return;
        }

        RefreshRunesBackground();
    }

    private void PrestigeRunePurchaseFailed(string error)
    {

    }

    /// <summary>
    /// Fills the confirmation panel from the definition the runes craft into, with the same
    /// rarity-to-header mapping as the details panel, and hides both expiration labels.
    /// </summary>
    private void PopulateConfirmationRuneDetailsPanel(RuneDefinitionDO runeDefDO)
    {
        Elements.RuneScreen_Confirmation_RuneTitleLabel.label.text = _localizationManager.Localize(runeDefDO.Id);
        Elements.RunesScreen_Confirmation_RuneDescriptionLabel.label.text = _localizationManager.Localize("desc-" + runeDefDO.Id);

        ResourceCacheUtil.LoadTextureIntoIGUIImage(runeDefDO.Icon, Elements.RunesScreen_Confirmation_RuneImage,
            _textureHandles, null, null, true);

        Elements.RunesScreen_Confirmation_DurationLabel.label.text = RuneDefinitionDO.GetTimeSpanString(runeDefDO.Duration);

        ResourceCacheUtil.LoadTextureIntoIGUIImage(runeDefDO.BuffTypeIcon, Elements.RunesScreen_Confirmation_BoostImage, _textureHandles,
            null, null, true);

        Elements.RunesScreen_Confirmation_BoostTypeLabel.label.text = _localizationManager.Localize("buff-type-" + runeDefDO.BuffType);
        Elements.RunesScreen_Confirmation_BoostValueLabel.label.text = runeDefDO.BuffValueFormatted;

        Elements.RuneScreen_Confirmation_CommonHeader.enabled = false;
        Elements.RuneScreen_Confirmation_EpicHeader.enabled = false;
        Elements.RuneScreen_Confirmation_LegendaryHeader.enabled = false;
        Elements.RuneScreen_Confirmation_RareHeader.enabled = false;
        Elements.RuneScreen_Confirmation_UncommonHeader.enabled = false;
        Elements.RuneScreen_Confirmation_MythicHeader.enabled = false;

        RarityLocalizedNameEnum rarityLocalizedName = (RarityLocalizedNameEnum)runeDefDO.Rarity;
        Elements.RuneScreen_Confirmation_RuneRarityLabel.label.text =
            _localizationManager.Localize(rarityLocalizedName.ToString());
        switch (runeDefDO.Rarity)
        {
            case 1:
                Elements.RuneScreen_Confirmation_RuneRarityLabel.setColor(RarityUtils.GetColor(RarityEnum.Common));
                Elements.RuneScreen_Confirmation_CommonHeader.enabled = true;
                break;
            case 2:
                Elements.RuneScreen_Confirmation_RuneRarityLabel.setColor(RarityUtils.GetColor(RarityEnum.Uncommon));
                Elements.RuneScreen_Confirmation_UncommonHeader.enabled = true;
                break;
            case 3:
                Elements.RuneScreen_Confirmation_RuneRarityLabel.setColor(RarityUtils.GetColor(RarityEnum.Rare));
                Elements.RuneScreen_Confirmation_RareHeader.enabled = true;
                break;
            case 4:
                Elements.RuneScreen_Confirmation_RuneRarityLabel.setColor(RarityUtils.GetColor(RarityEnum.Epic));
                Elements.RuneScreen_Confirmation_EpicHeader.enabled = true;
                break;
            case 5:
                Elements.RuneScreen_Confirmation_RuneRarityLabel.setColor(RarityUtils.GetColor(RarityEnum.Legendary));
                Elements.RuneScreen_Confirmation_LegendaryHeader.enabled = true;
                break;
            case 6:
                Elements.RuneScreen_Confirmation_RuneRarityLabel.setColor(RarityUtils.GetColor(RarityEnum.Mythic));
                Elements.RuneScreen_Confirmation_MythicHeader.enabled = true;
                break;
            case 7:
                Elements.RuneScreen_Confirmation_RuneRarityLabel.setColor(RarityUtils.GetColor(RarityEnum.Prestige));
                Elements.RuneScreen_Confirmation_MythicHeader.enabled = true;
                break;
        }
        Elements.RunesScreen_Confirmation_ExpirationLabel.enabled = false;
        Elements.RunesScreen_Confirmation_ExpirationTitleLabel.enabled = false;
    }

    #endregion

    #region Boilerplate

    /// <summary>
    /// Pairs a rune with the icon that shows it. Elements is replaced whenever the icon is rebuilt,
    /// and slot containers store these objects in userData.
    /// </summary>
    private class RuneDragObject
    {
        public RuneDO Domain;
        public RuneRosterSmartElements Elements;
    }

    #endregion
}
