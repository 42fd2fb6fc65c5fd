/*
 * Runs the unit promotion screen: the player drags two compatible roster units onto two seed
 * markers, and a server request merges them into the promoted unit shown between them. The
 * constructor arms two waiters: the load waiter gates the view, the smart-object pool, the nav
 * bar, three VFX handles and OnEnter, then fires ReadyToShow, which requests the roster. The show
 * waiter then gates ReadyToShow, OnShow and the roster reply before FadeIn. Seed drops go through
 * the release callbacks into UpdateSeedState, which reloads the preview unit whenever both seeds
 * are set. After a successful promote, OnUpdate steps a timed melt-then-materialize sequence, then
 * a camera move and the unit details popup, while ClearBoard and Unload reset and release what the
 * sequence used.
 */
using iGUI;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The base drag panel supplies the drag state this class reads and writes (draggingUnitPrefab,
/// uuidRosterLookup, isDraggingLocked, _textureHandles) and invokes the two release callbacks
/// assigned in the constructor.
/// </summary>
public class PromoteScreenGS : BaseUnitDragPanelScreen {
    /// <summary>
    /// Resolved from the injector on every read rather than cached, so each use sees whatever
    /// Domain instance is currently registered.
    /// </summary>
    private static Domain Domain { get { return Injector.Instance.Get<Domain>(); } }
    private const string BONUS_XP_POPUP = "COMBINE_XP_BONUS_POPUP";
    private const string PERCENT_FORMAT_STRING = "+{0:N0}%";
    private const float COMBINE_BONUS_AMOUNT = 10.0f;
    /// <summary>
    /// Each of the two promote phases in OnUpdate ends once more than this many seconds of
    /// Time.time have passed, so the melt plus materialize sequence takes just over two seconds
    /// before the camera move.
    /// </summary>
    private const float TRANSITION_TIME = 1.0f;
    /// <summary>
    /// PlayScrollingMessage timings: the message slides and fades in over 0.5 s, the 2 s wait
    /// starts when the slide starts, and the fade-out then takes 0.375 s.
    /// </summary>
    private const float STATIONARY_MESSAGE_TRANSITION_TIME = 0.375f;
    private const float MOVING_MESSAGE_TRANSITION_TIME = 0.5f;
    private const float MESSAGE_DISPLAY_TIME = 2.0f;
    /// <summary>
    /// Used by the drag clamp in OnUpdate: a dragged unit closer than 60 to the midpoint of the two
    /// seed markers is pulled to within 3 of it and raised 0.1 above the seed marker height; at 60
    /// or more it is left where the drag put it.
    /// </summary>
    private const float PROMOTE_DRAG_UNIT_OFFSET = 0.1f;
    private const float PROMOTE_DRAG_UNIT_MAX_DIST = 3.0f;
    private const float PROMOTE_DRAG_UNIT_MAX_DIST_FROM_CENTER = 60.0f;
    private readonly View<PromoteScreenElements> _view = new View<PromoteScreenElements>();
    private readonly Waiter _loadWaiter = new Waiter();
    private readonly Waiter _showWaiter = new Waiter();
    private float _transStartTime;
    private TransitionState _transitionState;
    private UnitStats _seedUnit1;
    private UnitStats _seedUnit2;
    private ResourceHandle _newUnitFromPool;
    private SkinnedMeshRenderer _newUnitRenderer;
    private Material _newUnitMaterial;
    private UnitDefinitionDO _newUnitDef;
    private bool _unitJustPromoted;
    private PromoteGridComponent _promoteGrid;
    private UnitActionsController _newUnitFromPoolUAC;
    private ResourceHandle _vfxPromoteEffectBefore1;
    private ResourceHandle _vfxPromoteEffectBefore2;
    private ResourceHandle _vfxPromoteEffectAfter;
    /// <summary>
    /// Detail panel targets: the Pos1 pair is used while fewer than two seeds are placed, the Pos2
    /// pair and _newUnitPos1 once both are placed, all applied through moveTo in UpdateSeedState.
    /// </summary>
    private Vector2 _seed1Pos1 = new Vector2(-0.07f, 0.68f);
    private Vector2 _seed2Pos1 = new Vector2(0.85f, 0.65f);
    private Vector2 _seed1Pos2 = new Vector2(-0.07f, 0.48f);
    private Vector2 _seed2Pos2 = new Vector2(1f, 0.48f);
    private Vector2 _newUnitPos1 = new Vector2(0.5f, 0.8f);
    private const string HEROES_SCREENS_NAV_SMART = "ui.HeroesScreensNavSmart";
    private ResourceCollection _smartObjects;
    /// <summary>
    /// Counts the three VFX loads down to zero; only then does PromoteVFXLoaded report to the load
    /// waiter, so load order does not matter.
    /// </summary>
    private int _numVFXToWaitFor = 3;

    public PromoteScreenGS() {
        Initialized = false;

        // The waiter finishes only after each registered callback has called Called with a
        // matching delegate; OnEnter is wrapped in a new Action, which still compares equal to the
        // method group passed to Called.
        _loadWaiter.Wait(ViewReady)
                .Wait(SmartObjectPoolReady)
                .Wait(NavBarReady)
                .Wait(PromoteVFXLoaded)
                .Wait(new Action(OnEnter))
                .OnFinished(ReadyToShow);

        // ReadyToShow is listed here too, so FadeIn can only run after loading finished, OnShow
        // ran and the roster reply arrived.
        _showWaiter.Wait(new Action(ReadyToShow))
                .Wait(new Action(OnShow))
                .Wait(new Action(GetRosterSucceeded))
                .OnFinished(new Action(FadeIn));

        // The pool is requested once per instance here; its callback stores the pool and reports
        // SmartObjectPoolReady to the load waiter.
        SmartObjectPool.GetOrCreateSmartObjectPool("UnitSmart", SmartObjectPoolInitialized);

        // The base class calls these when a dragged unit is dropped in the 3D world or back over
        // the roster tray.
        releaseUnitInWorldCallback = new Action(OnReleaseUnitInWorld);
        releaseUnitInRosterCallback = new Action(OnReleaseUnitInRoster);

        // Put up our "waiting" cursor until our state is initialized and ready
        ClickCatcher.Instance.ShowWaitMessage(ClickCatcher.ClickCatcherState.enabledInvisible);
    }

    /// <summary>
    /// Callback from _view.Startup once the view has loaded; the root stays hidden and disabled
    /// until FadeIn, and its top padding reserves room for the global top bar.
    /// </summary>
    private void ViewReady() {
        _view.Root.opacity = 0;
        _view.Enabled = false;
        _view.Root.padding.top = (int)GlobalUi.Instance.Top.AbsoluteHeight;

        rosterContainer = _view.Elements.PromoteScreen_RosterSide;
        rosterTrayScrollView = _view.Elements.PromoteScreen_PromoteRosterGridView;

        _view.Elements.PromoteScreen_XpBonusContainer.setEnabled(false);
        _view.Elements.PromoteScreen_XpBonusDescLabel.label.text = LocalizationManager.Instance.LocalizeString(BONUS_XP_POPUP);

        _view.Elements.PromoteScreen_CancelButton.clickUpCallback = OnCancelButtonClicked;
        _view.Elements.PromoteScreen_promoteButton.clickUpCallback = OnPromoteButtonClicked;
        _view.Elements.PromoteScreen_InfoButton.clickUpCallback = OnInfoButtonClicked;
        _view.Elements.PromoteScreen_StoreButton.clickUpCallback = OnStoreButtonClicked;
        _view.Elements.PromoteScreen_PromoteAgainButton.clickUpCallback = OnPromoteAgainButtonClicked;
        _view.Elements.PromoteScreen_PromoteHeroesButton.clickUpCallback = OnPromoteHeroesButtonClicked;
        _view.Elements.PromoteScreen_PromotePVEButton.clickUpCallback = OnPromotePVEButtonClicked;
        _view.Elements.PromoteScreen_PromotePVPButton.clickUpCallback = OnPromotePVPButtonClicked;
        _view.Elements.PromoteScreen_Grid = _view.Elements.PromoteScreen_PromoteRosterGridView.GetComponent<GridLayout>();

        // A drag must travel a fifth of the roster panel width to count; for a 500-wide panel that
        // is 100.
        DRAG_THRESHOLD = rosterContainer.rect.width * 0.2f;

        _view.Elements.PromoteScreen_CallToActionContainer.enabled = true;

        // Reset before the three requests so a re-entry into the screen counts down from three
        // again.
        _numVFXToWaitFor = 3;
        ResourceCache.Instance.GetResource("vfx.fx_charpromote_after_pre", (ResourceHandle rh, List<object> payload) => {
            _vfxPromoteEffectAfter = rh;
            PromoteVFXLoaded();
        }, null, null, null, true);

        // The same resource is requested twice so each seed position gets its own handle and
        // effect instance.
        ResourceCache.Instance.GetResource("vfx.fx_charpromote_before_pre", (ResourceHandle rh, List<object> payload) => {
            _vfxPromoteEffectBefore1 = rh;
            PromoteVFXLoaded();
        }, null, null, null, true);

        ResourceCache.Instance.GetResource("vfx.fx_charpromote_before_pre", (ResourceHandle rh, List<object> payload) => {
            _vfxPromoteEffectBefore2 = rh;
            PromoteVFXLoaded();
        }, null, null, null, true);

        _view.Elements.PromoteScreen_callToActionLabel.label.text = LocalizationManager.Instance.LocalizeString("COMBINE_CTA");
        _view.Elements.PromoteScreen_promoteButton.label.text = LocalizationManager.Instance.LocalizeString("COMBINE_BUTTON");
        _view.Elements.PromoteScreen_CancelButton.label.text = LocalizationManager.Instance.LocalizeString("COMBINE_BUTTON_CANCEL");
        _view.Elements.PromoteScreen_PromoteAgainButton.label.text = LocalizationManager.Instance.LocalizeString("COMBINE_BUTTON_AGAIN");
        _view.Elements.PromoteScreen_TapForInfoLabel.label.text = LocalizationManager.Instance.LocalizeString("TAP_PORTRAIT_FOR_INFO");

        // Loads the nav bar prefab; on success NavBarObtained builds it and reports NavBarReady,
        // while the error path only logs.
        _smartObjects = ResourceCache.Instance.GetResources(new List<string>(new[] { HEROES_SCREENS_NAV_SMART }), (resCollection, payload) => {
            _smartObjects = resCollection;
            string name = HEROES_SCREENS_NAV_SMART;
            NavBarObtained(_smartObjects.GetFirst(name).Get(), name);
        }, null, (resError, payload) => {
            Debug.LogError("Could not load smart objects for PromoteScreenGS!");
        }, null, true);
        // Reported after the asynchronous loads are started; the waiter still needs the pool, nav
        // bar and VFX reports before ReadyToShow.
        _loadWaiter.Called(ViewReady);
    }

    /// <summary>
    /// Only the home button highlight maps to an element; every other tutorial element type gets
    /// null.
    /// </summary>
    public override iGUIElement GetElementForFtue(FtueHighlightedElements elementType) {
        if (elementType == FtueHighlightedElements.PromoteScreen_HomeButton) {
            return GlobalUi.Instance.Top.view.Elements.HomeButton;
        }

        return null;
    }

    /// <summary>
    /// Always reports the event as handled, but only the home button type performs an action.
    /// </summary>
    public override bool TriggerButtonEvent(FtueHighlightedElements elementType) {
        if (elementType == FtueHighlightedElements.PromoteScreen_HomeButton) {
            GlobalUi.Instance.Top.DefaultHomeAction();
        }

        return true;
    }

    /// <summary>
    /// After a promotion the unit details popup stays up; if some other popup was on top and is now
    /// being hidden, the details popup is shown again so the result remains visible.
    /// </summary>
    public override void OnReveal(GameState popupBeingHidden) {
        if (_unitJustPromoted) {
            if (popupBeingHidden != null && popupBeingHidden is UnitDetailsPopupGS == false) {
                // Popup other than unit details popup tried to show while this instance of unit details
                // was being shown, re-display it
                ShowUnitDetailsPopup();
            }
        }
    }

    private void PromoteVFXLoaded() {
        _numVFXToWaitFor--;
        if (_numVFXToWaitFor <= 0) {
            _loadWaiter.Called(PromoteVFXLoaded);
        }
    }

    /// <summary>
    /// Instantiates the nav bar under the view root, marks the combine tab as active and routes its
    /// buttons to the other hero screens.
    /// </summary>
    private void NavBarObtained(UnityEngine.Object prefab, string prefabName) {
        _navBar = SmartObjectUtil.PushListItemWithAllocatedElement<HeroesScreensNavSmartElements>(_view.Root, (GameObject)prefab);
        _navBar.SetCombineScreenActive();
        _navBar.ConsumeButtonClickedCallback = OnTraining;
        _navBar.SquadButtonClickedCallback = OnEditFormation;
        _navBar.RunesButtonClickedCallback = OnRunes;
        _navBar.InteractionEnabled = true;

        _view.Root.refreshRect();

        NavBarReady();
    }

    private void NavBarReady() {
        _loadWaiter.Called(NavBarReady);
    }

    private void SmartObjectPoolInitialized(SmartObjectPool pool) {
        _smartObjectPool = pool;

        SmartObjectPoolReady();
    }

    private void SmartObjectPoolReady() {
        _loadWaiter.Called(SmartObjectPoolReady);
    }

    /// <summary>
    /// Leaving through the nav bar clears seeds and the preview without running UpdateSeedState,
    /// since the screen is about to change state.
    /// </summary>
    private void OnTraining() {
        AudioPoolSystem.Instance.PlayUIBigButtonClick();
        ClearBoard(false, true);
        Transition.ToState<TrainingScreenGS>();
    }

    private void OnEditFormation() {
        AudioPoolSystem.Instance.PlayUIBigButtonClick();
        ClearBoard(false, true);
        Transition.ToState<EditFormationScreenGS>();
    }

    private void OnRunes() {
        AudioPoolSystem.Instance.PlayUIBigButtonClick();
        ClearBoard(false, true);
        Transition.ToState<RunesScreenGS>();
    }

    /// <summary>
    /// Startup loads the view asynchronously and ViewReady runs later; OnEnter itself is one of the
    /// load waiter's required reports.
    /// </summary>
    public override void OnEnter() {
        base.OnEnter();

        _view.Startup("PromoteScreenV", new System.Action(ViewReady));

        _unitJustPromoted = false;

        _loadWaiter.Called(OnEnter);
    }

    /// <summary>
    /// Fired by the load waiter; it re-arms that waiter with the view, nav bar, VFX and OnEnter
    /// steps for the next entry, then requests the roster.
    /// </summary>
    private void ReadyToShow() {
        _loadWaiter
            .Wait(ViewReady)
            .Wait(NavBarReady)
            .Wait(PromoteVFXLoaded)
            .Wait(new Action(OnEnter))
            .OnFinished(ReadyToShow);
        
        // Both outcomes report GetRosterSucceeded to the show waiter, so the screen fades in even
        // if the request fails.
        Services.GetRoster(new ServiceActions {
            Succeeded = GetRosterSucceeded,
            Failed = GetRosterFailed
        });

        _showWaiter.Called(ReadyToShow);
    }

    /// <summary>
    /// Installed as the top bar home action in FadeIn; stopping the view's coroutines ends any
    /// bonus message that is still scrolling.
    /// </summary>
    private void OnHome() {
        ClearBoard(false);
        _view.Elements.StopAllCoroutines();
        GlobalUi.Instance.Top.DefaultHomeAction();
    }

    /// <summary>
    /// The promote grid is looked up in the scene on each show and shared with the base class as
    /// its grid position source.
    /// </summary>
    public override void OnShow() {
        base.OnShow();

        _promoteGrid = (PromoteGridComponent)UnityEngine.Object.FindObjectOfType(typeof(PromoteGridComponent));
        gridPositionComponent = _promoteGrid;

        _showWaiter.Called(OnShow);
    }

    /// <summary>
    /// Converts zero-based levels to one-based text; for example 0 and 2 give "Promotion Level
    /// 1/3".
    /// </summary>
    private string BuildPromotionLevelString(int promotionLevel, int maxPromotionLevel) {
        return "Promotion Level " + (promotionLevel + 1) + "/" + (maxPromotionLevel + 1);
    }

    /// <summary>
    /// Rebuilds the tray from scratch; it also runs from UpdateSeedState when no seeds remain, and
    /// reports to the show waiter each time it runs.
    /// </summary>
    private void GetRosterSucceeded() {
        _view.Elements.PromoteScreen_PromoteRosterGridView.setScrollPosition(Vector2.zero);
        ClearLists();
        PrepRosterData();

        // Construct roster tray items
        foreach (UnitDragObject unitObj in uuidRosterLookup.Values) {
            // Each drag object gets a pooled element and is marked visible;
            // RemoveIncompatibleRosterItems later toggles that flag instead of removing items.
            UnitSmartElements element = SmartObjectUtil.PushListItemWithAllocatedElement<UnitSmartElements>(_view.Elements.PromoteScreen_PromoteRosterGridView, _smartObjectPool.GetElement());
            element.ValidForView = true;
            element.RelevantRoot = _view.Root;
            PrepareUnitDragObject(element, unitObj);
        }

        string rosterCountStr = LocalizationManager.Instance.LocalizeString("COMBINE_TITLE_FORMAT");
        // The title shows how many units have at least one promotion partner.
        _view.Elements.PromoteScreen_TitleLabel.label.text = string.Format(rosterCountStr, uuidRosterLookup.Count);

        _view.Elements.PromoteScreen_PromoteRosterGridView.refreshRect();
        _view.Elements.PromoteScreen_Grid.UpdateLayout(true);

        _showWaiter.Called(GetRosterSucceeded);
    }

    /// <summary>
    /// A unit is listed if it has a nonzero PromoteTo and at least one other unit, also with
    /// nonzero PromoteTo, shares its PromoteGroup; the check is quadratic in roster size.
    /// </summary>
    private void PrepRosterData() {
        List<UnitDO> sortedUnitsForPromote = new List<UnitDO>(Domain.Roster.Units);
        sortedUnitsForPromote = UnitUtil.GroupSortHelper(sortedUnitsForPromote);

        // Build list of compatible pairs for promotion
        // Note that this unit-pairing will not really scale for the combinatorial effect
        foreach (var unit1 in sortedUnitsForPromote) {
            if (unit1.UnitDef.PromoteTo == 0) {
                // Skip units that can't be promoted
                continue;
            }

            // Example: A and B share group x and both can promote, C is alone in group y; A and B
            // are each added once, C never finds a partner and is left out.
            foreach (var unit2 in sortedUnitsForPromote) {
                // Skip the same unit
                bool skipUnit = unit2 == unit1;

                // Skip units that don't have a corresponding promoteTo unit
                bool skipUnit2 = unit2.UnitDef.PromoteTo == 0;

                // Check to see if unit promote group names match
                bool isPromoteGroup = unit1.UnitDef.PromoteGroup == unit2.UnitDef.PromoteGroup;

                if (skipUnit || skipUnit2 || !isPromoteGroup) {
                    continue;
                }

                // Found a compatible pair!
                UnitDragObject dragObj = CreateUnit(unit1);
                // Keyed by UUID because the drop handlers map a placed unit's UnitStats.uuid back
                // to its drag object.
                uuidRosterLookup.Add(dragObj.Domain.UUID, dragObj);

                // Unit, don't need to check against an extra pair
                break;
            }
        }
    }

    /// <summary>
    /// Tray items on this screen show only the promotion icon, chosen by casting the definition's
    /// PromotionLevel to the icon enum, plus a squad marker when the unit is in a squad cell or is
    /// the giant unit.
    /// </summary>
    protected override void SetSpecificElementData(UnitDragObject unit) {
        string id = unit.Elements.UnitId;
        UnitSmartElements unitElement = unit.Elements;

        string promoIconTex = ResourceCacheUtil.FormatEnumAsTextureString((PromoteIconEnum) unit.Definition.PromotionLevel);

        unitElement.UnitPromoteIcon.enabled = true;
        unitElement.ProgressBarContainer.enabled = false;
        unitElement.LevelContainer.enabled = false;
        unitElement.CritImage.enabled = false;
        unitElement.InSquadImage.enabled = Domain.Squad.GetSquadCellForUnitUuid(id) != null || Domain.Squad.GiantUnitId == id;

        ResourceCacheUtil.LoadTextureIntoIGUIImage(promoIconTex, unitElement.UnitPromoteIcon, _textureHandles);
    }

    /// <summary>
    /// Filters the tray to the seed's PromoteGroup, using seed 1 when set and otherwise seed 2, so
    /// a caller must have at least one seed placed.
    /// </summary>
    private void RemoveIncompatibleRosterItems() {
        UnitStats seedUnit = _seedUnit1 ?? _seedUnit2;
        UnitDO seedUnitDO = Domain.Roster.GetUnitByUuid(seedUnit.uuid);

        Dictionary<string, UnitDragObject>.ValueCollection rosterUnits = uuidRosterLookup.Values;
        int count = 0;
        // Incompatible items are hidden through ValidForView, not removed, so clearing the seeds
        // can show them again; the placed seed counts toward the total because it shares its own
        // group.
        foreach (var rosterItem in rosterUnits) {
            bool isValid = rosterItem.Definition.PromoteGroup == seedUnitDO.UnitDef.PromoteGroup;
            rosterItem.Elements.ValidForView = isValid;
            count += isValid ? 1 : 0;
        }

        string rosterCountStr = LocalizationManager.Instance.LocalizeString("COMBINE_TITLE_FORMAT");
        _view.Elements.PromoteScreen_TitleLabel.label.text = string.Format(rosterCountStr, count);

        _view.Elements.PromoteScreen_PromoteRosterGridView.refreshRect();
        // UpdateLayout is passed false here and true after a full rebuild in GetRosterSucceeded.
        _view.Elements.PromoteScreen_Grid.UpdateLayout(false);
    }

    /// <summary>
    /// Reports under the GetRosterSucceeded delegate, because that is the step the show waiter
    /// expects.
    /// </summary>
    private void GetRosterFailed(string s) {
        Debug.Log("GetRosterFailed " + s);
        _showWaiter.Called(GetRosterSucceeded);
    }

    /// <summary>
    /// Re-arms the show waiter for the next show, and setting Initialized lets a preview unit load
    /// that finishes later keep its handle.
    /// </summary>
    private void FadeIn() {
        Initialized = true;

        _showWaiter.Wait(ReadyToShow)
                .Wait(new Action(OnShow))
                .Wait(GetRosterSucceeded)
                .OnFinished(FadeIn);

        _navBar.LocalizeStrings();
        ClickCatcher.Instance.ClearWaitMessage();
        GlobalTopUiView top = GlobalUi.Instance.Top;

        // Make sure home button is active
        top.HomeButtonActive = true;
        top.Home = OnHome;

        // Marks current promotions as seen before clearing the combine badge on the nav bar.
        Domain.Roster.UpdateNumberOfPromotionsSeen(Domain.Roster.GetNumberOfPromotions());

        _navBar.ShowCombineBadge(string.Empty);
        _navBar.ShowRuneBadge(Domain.Runes.GetNumberOfRunesToShowOnBadgeString());

        Transition.FadeIn<PromoteScreenGS>(this, _view.FadeIn, FadeInFinished, Fade.ScreenAndTopUi);
    }

    private void FadeInFinished() {
        ClickCatcher.Instance.ClearWaitMessage();
    }

    /// <summary>
    /// The top bar is shared, so its home action is reset before leaving; ClearBoard updates seed
    /// state but skips the camera move, and Unload runs when the fade-out ends.
    /// </summary>
    public override void OnExit() {
        // Make sure top bar buttons are not pointing to this screen
        GlobalUi.Instance.Top.Home = GlobalUi.Instance.Top.DefaultHomeAction;

        ClearBoard(true, false);

        base.OnExit();

        Transition.FadeOut<PromoteScreenGS>(this, _view.FadeOut, Unload, Fade.All);
    }

    /// <summary>
    /// Clearing Initialized makes a preview load that is still in flight release its handle on
    /// arrival instead of placing the unit.
    /// </summary>
    private void Unload() {
        Initialized = false;

        _view.Enabled = false;
        _navBar = null;

        // Releases the nav bar prefab collection and the three VFX handles loaded in ViewReady.
        _smartObjects.ReleaseAll();
        _smartObjects = null;

        _vfxPromoteEffectBefore1.Release();
        _vfxPromoteEffectBefore2.Release();
        _vfxPromoteEffectAfter.Release();

        _view.Shutdown();
    }

    public override void OnShutdown() {
        base.OnShutdown();

        _view.Shutdown();
    }

    /// <summary>
    /// Dropping a placed seed back on the tray empties whichever slot held it and refreshes the
    /// board; drops of units that were not seeds change nothing.
    /// </summary>
    private void OnReleaseUnitInRoster() {
        UnitDragObject releasedDragObj = GetRelevantDragUnit();

        if (releasedDragObj != null) {
            // If the droppedUnit is seed try, set it aside
            bool foundMatchingSeedUnit = false;
            var draggingUnit = draggingUnitPrefab.GetComponentInChildren<UnitStats>();

            if (_seedUnit1 == draggingUnit) {
                _seedUnit1 = null;
                foundMatchingSeedUnit = true;
            }

            if (_seedUnit2 == draggingUnit) {
                _seedUnit2 = null;
                foundMatchingSeedUnit = true;
            }

            if (foundMatchingSeedUnit) {
                RemoveUnitFromMarker(releasedDragObj.Domain.UUID);
                UpdateSeedState();
            }
        }
    }

    /// <summary>
    /// A dropped unit that is already a seed snaps back to its own marker; a new unit takes slot 1
    /// if it is empty and otherwise slot 2, displacing any unit standing there.
    /// </summary>
    private void OnReleaseUnitInWorld() {
        UnitDragObject releasedDragObj = GetRelevantDragUnit();

        if (releasedDragObj == null) {
            return;
        }

        UnitStats draggingUnit = draggingUnitPrefab.GetComponentInChildren<UnitStats>();
        if (_seedUnit1 == draggingUnit) {
            SnapUnitToMarker(releasedDragObj, _promoteGrid.seedPosition1);
        } else if (_seedUnit2 == draggingUnit) {
            SnapUnitToMarker(releasedDragObj, _promoteGrid.seedPosition2);
        } else {
            // Assess whether we have stacked units that need to be
            // put back appropriately
            //  First choose which tile we need to put the dropped unit on
            GameObject promoteDroppedUnitTile = (_seedUnit1 == null ? _promoteGrid.seedPosition1 : _promoteGrid.seedPosition2);

            //  Next, see whether we have a unit present on one of the tiles that conflicts with our new choice
            //  of tile, that we need to move
            GameObject promoteRecoveredUnitTile = null;
            // A tile for the displaced unit is only found when one of the seed fields matches the
            // dropped unit's UUID; otherwise the displaced unit is only removed from its marker.
            if (_seedUnit1 != null && _seedUnit1.uuid == draggingUnit.uuid) {
                promoteRecoveredUnitTile = _promoteGrid.seedPosition1;
            }
            if (_seedUnit2 != null && _seedUnit2.uuid == releasedDragObj.Domain.UUID) {
                promoteRecoveredUnitTile = _promoteGrid.seedPosition2;
            }

            //  Once found, snap the tile back
            UnitStats recoverableUnit = promoteDroppedUnitTile.GetComponentInChildren<UnitStats>();
            if (recoverableUnit != null) {
                UnitDragObject recoverableDO = uuidRosterLookup[recoverableUnit.uuid];

                RemoveUnitFromMarker(recoverableUnit.uuid);

                if (recoverableDO != null && promoteRecoveredUnitTile != null) {
                    SnapUnitToMarker(recoverableDO, promoteRecoveredUnitTile);
                    if (promoteRecoveredUnitTile == _promoteGrid.seedPosition1) {
                        _seedUnit1 = recoverableUnit;
                    } else {
                        _seedUnit2 = recoverableUnit;
                    }
                }
            }

            // The dropped unit's UnitStats becomes the seed for its target tile, replacing the
            // displaced unit in that field.
            if (_promoteGrid.seedPosition1 == promoteDroppedUnitTile) {
                _seedUnit1 = draggingUnitPrefab.GetComponentInChildren<UnitStats>();
            }

            if (_promoteGrid.seedPosition2 == promoteDroppedUnitTile) {
                _seedUnit2 = draggingUnitPrefab.GetComponentInChildren<UnitStats>();
            }

            SnapUnitToMarker(releasedDragObj, promoteDroppedUnitTile);
            UpdateSeedState();

            // The XP bonus message only plays when both seeds have the same promotion level.
            if (_seedUnit1 != null && _seedUnit2 != null) {
                UnitDO seedUnitDo1 = Domain.Roster.GetUnitByUuid(_seedUnit1.uuid);
                UnitDO seedUnitDo2 = Domain.Roster.GetUnitByUuid(_seedUnit2.uuid);
                if (seedUnitDo1.UnitDef.PromotionLevel == seedUnitDo2.UnitDef.PromotionLevel) {
                    _view.Elements.StartCoroutine(PlayScrollingMessage(_view.Elements.PromoteScreen_XpBonusContainer)); 
                }
            }
        }
    }

    /// <summary>
    /// Ignored while a unit is still being dragged, so the board is never cleared mid-drag.
    /// </summary>
    private void OnCancelButtonClicked(iGUIElement element) {
        if (GetRelevantDragUnit() == null) {
            // we're not dragging any units around.
            ClearBoard();
        }
    }

    private void OnInfoButtonClicked(iGUIElement element) {
        AudioPoolSystem.Instance.PlayUIInfoSound();
        FTUEManager.getInstance().ShowReactivePromote();
    }

    private void OnStoreButtonClicked(iGUIElement element) {
        PopupManager.Instance.Show<StoreTabsScreenGS>();
    }

    /// <summary>
    /// The post-promotion shortcuts hide the popup and clear the board before switching state; PVP
    /// needs at least 1 stamina, otherwise the stamina purchase popup opens instead.
    /// </summary>
    private void OnPromotePVPButtonClicked(iGUIElement element) {
        // hide popup
        PopupManager.Instance.Hide(true);
        ClearBoard(true, true);
        AudioPoolSystem.Instance.PlayUIBigButtonClick();

        if (Domain.Player.Stamina < 1) {
            PopupManager.Instance.Show<BuyStaminaPopupGS>();
        } else {
            // put up our "waiting" cursor until our state is initialized and ready
            ClickCatcher.Instance.ShowWaitMessage(ClickCatcher.ClickCatcherState.enabledInvisible);

            Hashtable data = new Hashtable();
            data.Add("battleMode", BattleMode.PVP);

            Transition.ToState<BattleMatchmakingScreenGS>(data);
        }
    }

    private void OnPromotePVEButtonClicked(iGUIElement element) {
        // hide popup
        PopupManager.Instance.Hide(true);
        ClearBoard(true, true);
        AudioPoolSystem.Instance.PlayUIBigButtonClick();
        Transition.ToState<BattleMapGS>();
    }

    private void OnPromoteHeroesButtonClicked(iGUIElement element) {
        // hide popup
        PopupManager.Instance.Hide(true);
        ClearBoard(true, true);
        AudioPoolSystem.Instance.PlayUIBigButtonClick();
        Transition.ToState<EditFormationScreenGS>();
    }

    /// <summary>
    /// The flag is cleared before the popup is hidden and the board cleared, so OnReveal does not
    /// bring the details popup back.
    /// </summary>
    private void OnPromoteAgainButtonClicked(iGUIElement element) {
        AudioPoolSystem.Instance.PlayUIButtonClick();

        PopupManager.Instance.Hide(true);
        _unitJustPromoted = false;
        ClearBoard(true);

        GlobalUi.Instance.Top.FadeIn(null, 0.1f);
    }

    /// <summary>
    /// Both buttons are disabled before sending, so the request cannot be sent twice; seed 1 is
    /// sent as the target and seed 2 as the seed consumed by it.
    /// </summary>
    private void OnPromoteButtonClicked(iGUIElement element) {
        if (GetRelevantDragUnit() == null) {
            _view.Elements.PromoteScreen_promoteButton.enabled = false;
            _view.Elements.PromoteScreen_CancelButton.enabled = false;
            
            if (_seedUnit1 != null && _seedUnit2 != null) {
                GlobalUi.Instance.Top.FadeOut(null, 0.1f);

                AudioPoolSystem.Instance.PlayUIButtonClick();

                // Put up our "wait" cursor
                ClickCatcher.Instance.ShowWaitMessage(ClickCatcher.ClickCatcherState.darkenedScreen);

                //Set the promotion params
                Services.PromoteUnit(new ServiceActions {
                    Succeeded = PromoteSucceeded,
                    Failed = PromoteFailed,
                    Completed = PromoteCompleted
                }, new Protos.PromoteUnitRequest
                {
                    TargetId = _seedUnit1.uuid, 
                    SeedId = _seedUnit2.uuid
                });
            }
        }
    }

    /// <summary>
    /// Starts the promote sequence; it needs the preview unit loaded by UpdateSeedState, which is
    /// hidden here and reappears in the materialize phase.
    /// </summary>
    private void PromoteSucceeded() {
        AudioPoolSystem.Instance.PlayUICombineSound();
        _unitJustPromoted = true;

        ShowRosterPanel(false);
        
        _view.Elements.PromoteScreen_PromoteSuccessContainer.enabled = true;
        _view.Elements.PromoteScreen_newUnitDetailsContainer.enabled = false;

        GameObject newUnitPrefab = (GameObject)_newUnitFromPool.Get();
        
        newUnitPrefab.SetActive(false);
        // Puts back the original material that SetShadowMaterial replaced, so the unit is drawn
        // normally when it materializes.
        _newUnitRenderer.material = _newUnitMaterial;
        StartVFXEffect((GameObject)_vfxPromoteEffectBefore1.Get(), _seedUnit1.gameObject.transform.position);
        StartVFXEffect((GameObject)_vfxPromoteEffectBefore2.Get(), _seedUnit2.gameObject.transform.position);
        MaterializeUnit(_seedUnit1.gameObject);
        MaterializeUnit(_seedUnit2.gameObject);

        _view.Elements.PromoteScreen_seed1DetailsContainer.enabled = false;
        _view.Elements.PromoteScreen_seed2DetailsContainer.enabled = false;
        _promoteGrid.ToggleArrowObject(_promoteGrid.ArrowOffGO1, true);
        _promoteGrid.ToggleArrowObject(_promoteGrid.ArrowOffGO2, true);
        _promoteGrid.ToggleArrowObject(_promoteGrid.ArrowOnGO1, false);
        _promoteGrid.ToggleArrowObject(_promoteGrid.ArrowOnGO2, false);

        // OnUpdate measures phase durations from this start time and state.
        _transStartTime = Time.time;
        _transitionState = TransitionState.SeedUnitsMelting;

        Domain.Roster.UpdateNumberOfPromotionsSeen(Domain.Roster.GetNumberOfPromotions());
    }

    /// <summary>
    /// The seeds stay placed, so re-enabling the buttons lets the player retry or cancel.
    /// </summary>
    private void PromoteFailed(string s) {
        Debug.Log("PromoteFailed " + s);
        _view.Elements.PromoteScreen_promoteButton.enabled = true;
        _view.Elements.PromoteScreen_CancelButton.enabled = true;
        GlobalUi.Instance.Top.FadeIn(null, 0.1f);
    }

    /// <summary>
    /// Clears the darkened wait screen put up when the request was sent.
    /// </summary>
    private void PromoteCompleted() {
        ClickCatcher.Instance.ClearWaitMessage();
    }

    /// <summary>
    /// Each frame: keeps the preview unit oriented, clamps a dragged unit near the seed markers,
    /// and advances the promote sequence.
    /// </summary>
    public override void OnUpdate() {
        base.OnUpdate();

        if (_seedUnit1 != null && _seedUnit2 != null) {
            // The controller is cached once the preview has loaded; while it is still loading,
            // this logs and returns, skipping the rest of the frame.
            if (_newUnitFromPoolUAC == null) {
                if (_newUnitFromPool == null) {
                    Debug.Log("Unit is null.");
                    return;
                }

                _newUnitFromPoolUAC = ((GameObject)_newUnitFromPool.Get()).GetComponentInChildren<UnitActionsController>();
            } else {
                _newUnitFromPoolUAC.unitCharacterBase.OrientBaseToZAxis();
            }
        } else {
            if (_view != null && _view.Elements != null && _view.Elements.PromoteScreen_promoteButton != null) {
                _view.Elements.PromoteScreen_promoteButton.setScale(1.0f);
            }
        }

        // The grid is found in OnShow, so this clamp assumes the screen has been shown before a
        // drag starts.
        if (draggingUnitPrefab != null) {
            Vector3 centerSeedPos = (_promoteGrid.seedPosition1.transform.position + _promoteGrid.seedPosition2.transform.position) / 2f;
            Vector3 dragUnitPos = draggingUnitPrefab.transform.position - centerSeedPos;

            if (dragUnitPos.magnitude < PROMOTE_DRAG_UNIT_MAX_DIST_FROM_CENTER) {
                float multiplier = Mathf.Min(dragUnitPos.magnitude, PROMOTE_DRAG_UNIT_MAX_DIST);
                dragUnitPos = dragUnitPos.normalized * multiplier;
                draggingUnitPrefab.transform.position = centerSeedPos + dragUnitPos;

                Vector3 dragPos = draggingUnitPrefab.transform.position;
                dragPos.y = _promoteGrid.seedPosition1.transform.position.y + PROMOTE_DRAG_UNIT_OFFSET;
                draggingUnitPrefab.transform.position = dragPos;
                draggingUnitPrefab.transform.rotation = _promoteGrid.seedPosition1.transform.rotation;
            }
        }

        // Melt phase over: the seeds are hidden, the promoted unit is activated and materializes
        // upward, and the after effect plays at its position.
        if (_transitionState == TransitionState.SeedUnitsMelting && (Time.time - _transStartTime > TRANSITION_TIME)) {
            _transitionState = TransitionState.NewUnitMaterialize;
            _transStartTime = Time.time;
            _seedUnit1.gameObject.SetActive(false);
            _seedUnit2.gameObject.SetActive(false);

            GameObject newUnitPrefab = (GameObject)_newUnitFromPool.Get();
            newUnitPrefab.SetActive(true);
            MaterializeUnit(newUnitPrefab, true);
            StartVFXEffect((GameObject)_vfxPromoteEffectAfter.Get(), newUnitPrefab.transform.position);
        }

        // Materialize phase over: returns to Waiting and moves the camera;
        // OnCameraTransitionComplete then shows the result.
        if (_transitionState == TransitionState.NewUnitMaterialize && (Time.time - _transStartTime > TRANSITION_TIME)) {
            _transitionState = TransitionState.Waiting;

            CameraTransitionManager.Instance.BeginTransition("PromoteScreenGSNew", Camera.main, null, OnCameraTransitionComplete);
        }
    }

    // Seed unit state machine! This is called any time a seed unit is placed or a board is cleared
    private void UpdateSeedState(bool updateCameras = true) {
        // Dragging stays unlocked unless both seeds are placed, which locks it again below.
        isDraggingLocked = false;

        // we don't show the promote unit.
        if (_newUnitFromPool != null) {
            // The original material goes back onto the renderer before the handle is released, so
            // the pooled instance is not left with the shadow material.
            _newUnitRenderer.material = _newUnitMaterial;
            _newUnitFromPool.Release();

            _newUnitDef = null;
            _newUnitMaterial = null;
            _newUnitFromPool = null;
        }

        // By default, hide these panels.
        _view.Elements.PromoteScreen_seed1DetailsContainer.enabled = false;
        _view.Elements.PromoteScreen_seed2DetailsContainer.enabled = false;

        // we have at least one seed unit.
        if (_seedUnit1 != null || _seedUnit2 != null) {
            if (_seedUnit1 != null) {
                UnitDO seedUnitDo1 = Domain.Roster.GetUnitByUuid(_seedUnit1.uuid);

                _view.Elements.PromoteScreen_seed1DetailsContainer.enabled = true;
                _view.Elements.PromoteScreen_seed1LevelLabel.label.text = string.Format(LocalizationManager.Instance.LocalizeString("COMBINE_LEVEL"), seedUnitDo1.Level, seedUnitDo1.UnitDef.MaxLevel);

                string promoIconTexSeed1 = ResourceCacheUtil.FormatEnumAsTextureString(((PromoteIconEnum) seedUnitDo1.UnitDef.PromotionLevel));
                ResourceCacheUtil.LoadTextureIntoIGUIImage(promoIconTexSeed1, _view.Elements.PromoteScreen_seed1PromoteIcon, _textureHandles);

                _promoteGrid.ToggleArrowObject(_promoteGrid.ArrowOffGO1, false);
                _promoteGrid.ToggleArrowObject(_promoteGrid.ArrowOnGO1, true);
            } else {
                _promoteGrid.ToggleArrowObject(_promoteGrid.ArrowOffGO1, true);
                _promoteGrid.ToggleArrowObject(_promoteGrid.ArrowOnGO1, false);
            }

            if (_seedUnit2 != null) {
                UnitDO seedUnitDo2 = Domain.Roster.GetUnitByUuid(_seedUnit2.uuid);

                _view.Elements.PromoteScreen_seed2DetailsContainer.enabled = true;
                _view.Elements.PromoteScreen_seed2LevelLabel.label.text = string.Format(LocalizationManager.Instance.LocalizeString("COMBINE_LEVEL"), seedUnitDo2.Level, seedUnitDo2.UnitDef.MaxLevel);

                string promoIconTexSeed2 = ResourceCacheUtil.FormatEnumAsTextureString(((PromoteIconEnum) seedUnitDo2.UnitDef.PromotionLevel));
                ResourceCacheUtil.LoadTextureIntoIGUIImage(promoIconTexSeed2, _view.Elements.PromoteScreen_seed2PromoteIcon, _textureHandles);

                _promoteGrid.ToggleArrowObject(_promoteGrid.ArrowOffGO2, false);
                _promoteGrid.ToggleArrowObject(_promoteGrid.ArrowOnGO2, true);
            } else {
                _promoteGrid.ToggleArrowObject(_promoteGrid.ArrowOffGO2, true);
                _promoteGrid.ToggleArrowObject(_promoteGrid.ArrowOnGO2, false);
            }

            // Remove all incompatible items in roster
            RemoveIncompatibleRosterItems();
        } else {
            // We have no seed units 
            _promoteGrid.ToggleArrowObject(_promoteGrid.ArrowOffGO1, true);
            _promoteGrid.ToggleArrowObject(_promoteGrid.ArrowOffGO2, true);
            _promoteGrid.ToggleArrowObject(_promoteGrid.ArrowOnGO1, false);
            _promoteGrid.ToggleArrowObject(_promoteGrid.ArrowOnGO2, false);

            // With no seeds the tray is rebuilt in full, showing every promotable unit again.
            GetRosterSucceeded();
        }

        // Defaults for the no-preview case; the preview load callback below disables the nav bar
        // and shows the action buttons.
        _navBar.SetButtonsEnabled(true);
        _view.Elements.ActionButtons.Enabled = false;

        // we have a _newUnitFromPool.
        if (_seedUnit1 != null && _seedUnit2 != null) {
            // When a new unit is available, disable drag panel and roster
            isDraggingLocked = true;

            _view.Elements.PromoteScreen_newUnitDetailsContainer.enabled = true;
            Rect newR = new Rect(_view.Elements.PromoteScreen_newUnitDetailsContainer.rect);
            newR.x = _newUnitPos1.x;
            newR.y = _newUnitPos1.y;
            _view.Elements.PromoteScreen_newUnitDetailsContainer.moveTo(newR, 0.2f);

            newR = new Rect(_view.Elements.PromoteScreen_seed1DetailsContainer.rect);
            newR.x = _seed1Pos2.x;
            newR.y = _seed1Pos2.y;
            _view.Elements.PromoteScreen_seed1DetailsContainer.moveTo(newR, 0.2f);

            newR = new Rect(_view.Elements.PromoteScreen_seed2DetailsContainer.rect);
            newR.x = _seed2Pos2.x;
            newR.y = _seed2Pos2.y;
            _view.Elements.PromoteScreen_seed2DetailsContainer.moveTo(newR, 0.2f);

            if (updateCameras) {
                CameraTransitionManager.Instance.BeginTransition("PromoteScreenGSAll", Camera.main, null, null);
            }

            UnitDO seedUnitDo1 = Domain.Roster.GetUnitByUuid(_seedUnit1.uuid);
            UnitDO seedUnitDo2 = Domain.Roster.GetUnitByUuid(_seedUnit2.uuid);

            // find the highest promotion level of the seeds
            UnitDefinitionDO u;
            // Takes the seed with the higher promotion level; on a tie, seed 2 is used. Levels 1
            // and 2 pick the level 2 seed, whose PromoteTo selects the preview definition.
            if (seedUnitDo1.UnitDef.PromotionLevel > seedUnitDo2.UnitDef.PromotionLevel) {
                u = seedUnitDo1.UnitDef;    
            } else {
                u = seedUnitDo2.UnitDef;
            }

            // PromoteTo is the key into the unit definition table.
            _newUnitDef = Domain.UnitDefinitions.UnitDefinitions[u.PromoteTo];

            // The preview prefab loads asynchronously, so the seeds can change before it arrives;
            // UpdateSeedState and ClearBoard release the current handle when they run.
            ResourceCache.Instance.GetResource(_newUnitDef.UnitPrefab, delegate(ResourceHandle newUnitHandle, List<object> payload) {
                // If unit instance was loaded after we already left screen, release the resource
                // when payload arrives
                if(Initialized == false) {
                    newUnitHandle.Release();
                    return;
                }
                _newUnitFromPool = newUnitHandle;

                GameObject newUnitPrefab = (GameObject)newUnitHandle.Get();
                newUnitPrefab.transform.position = _promoteGrid.GetNewUnitPosition().transform.position;
                newUnitPrefab.transform.rotation = _promoteGrid.GetNewUnitPosition().transform.rotation;
                // Cleared so OnUpdate fetches the controller from this new instance.
                _newUnitFromPoolUAC = null;

                _newUnitRenderer = newUnitPrefab.GetComponentInChildren<SkinnedMeshRenderer>();
                // The renderer stays hidden and its material is saved so it can be restored;
                // SetShadowMaterial swaps in the shadow material and shows it one frame later.
                _newUnitRenderer.enabled = false;
                _newUnitMaterial = _newUnitRenderer.material;

                newUnitPrefab.GetComponent<UnitCharacterBase>().SetUnitBasePrefabName(_newUnitDef.BasePrefab);
                newUnitPrefab.GetComponent<UnitCharacterBase>().SetFactionPrefabName(_newUnitDef.FactionPrefab);

                _view.Elements.PromoteScreen_CallToActionContainer.enabled = false;
                _view.Elements.PromoteScreen_promoteButton.passive = false;
                _view.Elements.PromoteScreen_promoteButton.enabled = true;

                string promoIconTexNewUnit = ResourceCacheUtil.FormatEnumAsTextureString(((PromoteIconEnum) _newUnitDef.PromotionLevel));
                ResourceCacheUtil.LoadTextureIntoIGUIImage(promoIconTexNewUnit, _view.Elements.PromoteScreen_newUnitPromoteIcon, _textureHandles);

                CoroutineCreator.Instance.StartCoroutine(SetShadowMaterial());

                //Enable these
                _navBar.SetButtonsEnabled(false);
                _view.Elements.ActionButtons.Enabled = true;
            }, null, delegate(ResourceError resourceError, List<object> extraPayload) {
                this.LogError("Error loading units. " + resourceError);
                MessageManager.Instance.ShowMessage(LocalizationManager.Instance.LocalizeString(ERROR_FAILED_UNIT_LOAD_TITLE_LOC_STRING),
                        LocalizationManager.Instance.LocalizeString(ERROR_FAILED_UNIT_LOAD_MESSAGE_LOC_STRING), () => {
                    Application.Quit();
                });
            }, null, true);
        } else {
            // Fewer than two seeds: the detail panels return to their single-seed positions and
            // the promote button becomes passive behind the call to action.
            _view.Elements.PromoteScreen_newUnitDetailsContainer.enabled = false;

            Rect newR = new Rect(_view.Elements.PromoteScreen_seed1DetailsContainer.rect);
            newR.x = _seed1Pos1.x;
            newR.y = _seed1Pos1.y;
            _view.Elements.PromoteScreen_seed1DetailsContainer.moveTo(newR, 0.2f);

            newR = new Rect(_view.Elements.PromoteScreen_seed2DetailsContainer.rect);
            newR.x = _seed2Pos1.x;
            newR.y = _seed2Pos1.y;
            _view.Elements.PromoteScreen_seed2DetailsContainer.moveTo(newR, 0.2f);

            if (updateCameras) {
                CameraTransitionManager.Instance.BeginTransition("PromoteScreenGS", Camera.main, null, null);
            }
            
            _view.Elements.PromoteScreen_CallToActionContainer.enabled = true;
            _view.Elements.PromoteScreen_promoteButton.passive = true;
            _view.Elements.PromoteScreen_promoteButton.enabled = true;
        }
    }

    /// <summary>
    /// Waits one frame before showing the preview with the grid's shadow material.
    /// </summary>
    private IEnumerator SetShadowMaterial() {
        yield return null;

        _newUnitRenderer.material = _promoteGrid.unitShadowMaterial;
        _newUnitRenderer.enabled = true;
    }

    /// <summary>
    /// Moves the effect to the position and plays every particle system under it.
    /// </summary>
    private void StartVFXEffect(GameObject vfxObject, Vector3 pos) {
        vfxObject.transform.position = pos;
        var particleSystems = vfxObject.GetComponentsInChildren<ParticleSystem> ();
        foreach(var ps in particleSystems) {
            ps.Play();
        }
    }

    /// <summary>
    /// Clear removes the live particles of each child system.
    /// </summary>
    private void StopVFXEffect(GameObject vfxObject) {
        var particleSystems = vfxObject.GetComponentsInChildren<ParticleSystem> ();
        foreach(var ps in particleSystems) {
            ps.Clear();
        }
    }

    /// <summary>
    /// Plays a sound based on the new unit's promotion level and its melee animation, then shows
    /// the details popup.
    /// </summary>
    private void OnCameraTransitionComplete() {
        AudioPoolSystem.Instance.PlayUIPromoted(_newUnitDef.PromotionLevel);
        UnitActionsController newUnitPrefab = ((GameObject)_newUnitFromPool.Get()).GetComponent<UnitActionsController>();
        newUnitPrefab.interactionHandler.PlayMeleeAnimation();
        ShowUnitDetailsPopup();
    }

    /// <summary>
    /// Reads the last promote response stored on the roster; the XP animation runs from the
    /// pre-bonus XP and level to the final values.
    /// </summary>
    private void ShowUnitDetailsPopup() {
        // Unit promote success
        Protos.PromoteUnitResponse res = Domain.Roster.lastPromotionResponse;
        UnitDO unit = Domain.Roster.GetUnitByUuid(res.Unit.Id);

        Hashtable data = new Hashtable();
        data.Add("UnitDO", unit);
        data.Add("XP_ANIMATION_DATA", new UnitDetailsPopupGS.XpAnimationData {
            xpStart = unit.XpStart,
            xpEnd = unit.XpEnd,
            xp = unit.PreBonusXp,
            level = unit.PreBonusLevel,
            power = unit.Power,
            health = unit.Health
        });

        UnitDetailsPopupGS detailsPopup;
        detailsPopup = PopupManager.Instance.Show<UnitDetailsPopupGS>(data) as UnitDetailsPopupGS;
        detailsPopup.PositionForDragPanelScreen = false;
        GlobalUi.Instance.Top.FadeIn(null, 0.1f);
    }

    /// <summary>
    /// The dissolve component is added on first use and reused later; it runs for 1 s, or 0.5 s
    /// when useHalfTime is set.
    /// </summary>
    private void MaterializeUnit(GameObject unit, bool materializeUpward = false, bool useHalfTime = false) {
        var unitAC = unit.GetComponent<UnitActionsController>();
        var diffuseMat = unitAC.UnitMesh.GetComponent<DiffuseMaterializeEffect>();
        if (diffuseMat == null) {
            diffuseMat = unitAC.UnitMesh.AddComponent<DiffuseMaterializeEffect>();
        }

        diffuseMat.Play(useHalfTime ? 0.5f : 1f, materializeUpward);
    }

    /// <summary>
    /// Reactivates seeds hidden by the melt phase before removing them from their markers, and
    /// releases the preview; with updateState false, UpdateSeedState does not run.
    /// </summary>
    private void ClearBoard(bool updateState = true, bool updateCameras = true) {
        _transitionState = TransitionState.Waiting;
        _view.Elements.PromoteScreen_PromoteSuccessContainer.enabled = false;
        _view.Elements.PromoteScreen_promoteButton.enabled = true;
        _view.Elements.PromoteScreen_CancelButton.enabled = true;
        _view.Elements.PromoteScreen_promoteButton.passive = true;
        _view.Elements.PromoteScreen_seed1DetailsContainer.enabled = false;
        _view.Elements.PromoteScreen_seed2DetailsContainer.enabled = false;
        _view.Elements.PromoteScreen_newUnitDetailsContainer.enabled = false;

        ShowRosterPanel(true);

        if (_seedUnit1 != null) {
            _seedUnit1.gameObject.SetActive(true);
            RemoveUnitFromMarker(_seedUnit1.uuid);
            _seedUnit1 = null;
        }

        if (_seedUnit2 != null) {
            _seedUnit2.gameObject.SetActive(true);
            RemoveUnitFromMarker(_seedUnit2.uuid);
            _seedUnit2 = null;
        }

        if (_newUnitFromPool != null) {
            _newUnitRenderer.material = _newUnitMaterial;
            _newUnitFromPool.Release();
            _newUnitFromPool = null;

            _newUnitRenderer = null;
            _newUnitDef = null;
            _newUnitMaterial = null;
        }

        if (updateState) {
            UpdateSeedState(updateCameras);
        }
    }

    /// <summary>
    /// Slides the message up from just below the call-to-action container to that container's top:
    /// with a container spanning y 100 to 140 and a message 30 tall, it moves from y 170 to 100.
    /// </summary>
    private IEnumerator PlayScrollingMessage(iGUIContainer messageContainer, float yOffset = 0f, bool clearMessageOnFinish = true) {
        Rect startPos = new Rect(messageContainer.positionAndSize.x,
            _view.Elements.PromoteScreen_CallToActionContainer.positionAndSize.yMax + messageContainer.positionAndSize.height + yOffset,
            messageContainer.positionAndSize.width, messageContainer.positionAndSize.height);

        Rect stationaryPos = new Rect(messageContainer.positionAndSize.x,
            _view.Elements.PromoteScreen_CallToActionContainer.positionAndSize.yMin + yOffset,
            messageContainer.positionAndSize.width, messageContainer.positionAndSize.height);

        // Stops any earlier tween and restarts from the start position, so repeated drops replay
        // the message from the beginning.
        iTweeniGUI.Stop(messageContainer.gameObject);
        messageContainer.setEnabled(false);
        messageContainer.setPositionAndSize(startPos);
        messageContainer.setOpacity(0);
        messageContainer.setEnabled(true);
        messageContainer.moveTo(stationaryPos, MOVING_MESSAGE_TRANSITION_TIME);
        messageContainer.fadeTo(1.0f, MOVING_MESSAGE_TRANSITION_TIME);

        yield return new WaitForSeconds(MESSAGE_DISPLAY_TIME);

        if (clearMessageOnFinish) {
            messageContainer.fadeTo(0f, STATIONARY_MESSAGE_TRANSITION_TIME);
        }
    }

    /// <summary>
    /// Returning true means the back press was handled; during the melt and materialize phases it
    /// is consumed and nothing happens.
    /// </summary>
    public override bool OnBackPressed() {
        if(_transitionState == TransitionState.SeedUnitsMelting ||
            _transitionState == TransitionState.NewUnitMaterialize) {
            // Don't allow us to back out right after we've promoted
            return true;
        }

        GameState popup = PopupManager.Instance.GetActivePopup();
        // With the details popup up after a promotion, back goes home if the home button is
        // active; a details popup opened otherwise is simply hidden.
        if (popup != null && popup.GetType() == typeof(UnitDetailsPopupGS)) {
            if (_unitJustPromoted) {
                if (GlobalUi.Instance.Top.HomeButtonActive) {
                    GlobalUi.Instance.Top.GoHome();
                    return true;
                }
            } else {
                PopupManager.Instance.Hide(true);
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Waiting is the idle state; the other two are the timed phases OnUpdate advances after
    /// PromoteSucceeded.
    /// </summary>
    private enum TransitionState {
        Waiting,
        SeedUnitsMelting,
        NewUnitMaterialize
    }
}
