/*
 * Runs the consume screen. The player drops one roster unit on the target marker and others on
 * seed markers. The screen previews the consume XP and hero XP the target would gain, then saves
 * the squad, sends the consume request and animates the result. Loading is gated by a Waiter that
 * collects the smart object pool, seven VFX loads, the drag roster and the icons before it reports
 * ready. Each frame UIC_Update advances three Easing objects: two preview easings that step one
 * level at a time through SetupPreviewEasingForNextLevel, and a post-consume easing that replays
 * each gained level with tier-up or level-up effects. _targetUnit, _seedUnits and the
 * consume-multiple fields decide which units feed every gain formula. Confirmation prompts park
 * the dropped unit in _dragUnitToConfirm until the yes or cancel callback runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using iGUI;
using Protos;
using UnityEngine;

/// <summary>
/// Builds on the drag panel base class, which supplies the roster drag objects, the grid marker
/// snapping and the release callbacks. The fields below track one consume session (target, seeds,
/// preview easing counters, results animation). ClearBoard and UpdateScreenReadyForTraining put
/// them back to the start state.
/// </summary>
public class ConsumeScreenView : BaseUnitDragPanelScreenView
{
    /// <summary>
    /// Timings for the bonus fly-text messages in PlayScrollingMessage. The container moves and
    /// fades in over the moving time, stays until MESSAGE_DISPLAY_TIME has passed from the start,
    /// then fades out over the stationary time.
    /// </summary>
    private const float STATIONARY_MESSAGE_TRANSITION_TIME = 0.375f;
    private const float MOVING_MESSAGE_TRANSITION_TIME = 0.5f;
    private const float MESSAGE_DISPLAY_TIME = 2.0f;
    /// <summary>
    /// Base duration of one progress bar easing segment. Callers divide it by the square root of
    /// (levels still to cross + 1), so a preview spanning 3 more levels eases its first segment in
    /// 1.5 / 2 = 0.75 seconds and the last one in 1.5 seconds.
    /// </summary>
    private const float EASING_TIME = 1.5f;
    /// <summary>
    /// Scrim opacity set while the consume-multiple type and confirm messages are shown. It is
    /// cleared again by the confirm or cancel handlers and by OnViewAllDuringPreviewClicked.
    /// </summary>
    private const float CONSUME_MULTIPLE_OPACITY_OVERRIDE = 0.5f;
    /// <summary>
    /// The reward icon grows to 1.2 times its saved scale over 0.2 seconds, then shrinks back over
    /// another 0.2 seconds.
    /// </summary>
    private const float AWARD_PULSE_LERP_TIME = 0.2f;
    private const float AWARD_PULSE_SCALE_MULTIPLIER = 1.2f;

    /// <summary>
    /// Camera transition keys for the results view. The tall variant is chosen in TrainSucceeded
    /// when the target mesh's top edge is above TALL_CAMERA_HEIGHT.
    /// </summary>
    private const string CONSUME_CAMERA_KEY = "ConsumeScreenViewComplete";
    private const string CONSUME_CAMERA_TALL_KEY = "ConsumeScreenViewComplete_Tall";
    private const float TALL_CAMERA_HEIGHT = 3.0f;
    /// <summary>
    /// Localization keys resolved through _localizationManager when labels, fly texts and
    /// confirmation messages are built.
    /// </summary>
    private const string CONSUME_CTA_SEEDS_LOC_STRING = "CONSUME_CTA_SEEDS";
    private const string CONSUME_CTA_TARGET_LOC_STRING = "CONSUME_CTA_TARGET";
    private const string CONSUME_BUTTON_LOC_STRING = "CONSUME_BUTTON";
    private const string CONSUME_MULTIPLE_BUTTON_LOC_STRING = "CONSUME_MULTIPLE_BUTTON_DESC";
    private const string COMBINE_BUTTON_CANCEL_LOC_STRING = "COMBINE_BUTTON_CANCEL";
    private const string CONSUME_AGAIN_BUTTON_LOC_STRING = "CONSUME_AGAIN_BUTTON";
    private const string TAP_PORTRAIT_FOR_INFO_LOC_STRING = "TAP_PORTRAIT_FOR_INFO";
    
    /// <summary>
    /// Used in place of the tap-for-info key when WebPlayerSettings.IsWebPlayerMode is set.
    /// </summary>
    private const string TAP_PORTRAIT_FOR_INFO_WEB_LOC_STRING = "HOVER_PORTRAITS_1";
    private const string CONSUME_PROGRESS_BAR_MAX_LOC_STRING = "CONSUME_PROGRESS_BAR_MAX";
    private const string CONSUME_LEVEL_FORMAT_STRING_LOC_STRING = "CONSUME_LEVEL_FORMAT_STRING";
    private const string CONSUME_PROGRESS_BAR_INCREASED_LOC_STRING = "CONSUME_PROGRESS_BAR_INCREASED";
    private const string CONSUME_TITLE_FORMAT_LOC_STRING = "CONSUME_TITLE_FORMAT";
    private const string CONSUME_CONFIRMATION_SQUAD_WARNING_LOC_STRING = "CONSUME_CONFIRMATION_SQUAD_WARNING";
    private const string CONSUME_CONFIRMATION_EPIC_WARNING_LOC_STRING = "CONSUME_CONFIRMATION_EPIC_WARNING";
    private const string CONSUME_CONFIRMATION_LEGENDARY_WARNING_LOC_STRING = "CONSUME_CONFIRMATION_LEGENDARY_WARNING";
    private const string CONSUME_CONFIRMATION_MYTHIC_WARNING_LOC_STRING = "CONSUME_CONFIRMATION_MYTHIC_WARNING";
    private const string CONSUME_FORTIFY_CONFIRMATION_GEAR_WARNING_LOC_STRING = "CONSUME_FORTIFY_CONFIRMATION_GEAR_WARNING";
    private const string CONSUME_CONFIRMATION_DISABLE_WARNING_LOC_STRING = "CONSUME_CONFIRMATION_DISABLE_WARNING";
    private const string CONSUME_PROGRESS_BAR_MAXED_LOC_STRING = "CONSUME_PROGRESS_BAR_MAXED";
    private const string CONSUME_CONFIRMATION_FORTIFIED_WARNING_LOC_STRING = "CONSUME_CONFIRMATION_FORTIFIED_WARNING";
    private const string CONSUME_FLY_TEXT_XP_LOC_STRING = "CONSUME_FLY_TEXT_XP";
    private const string CONSUME_FLY_TEXT_TIER_BONUS_LOC_STRING = "CONSUME_FLY_TEXT_TIER_BONUS";
    private const string CONSUME_FLY_TEXT_FACTION_BONUS_LOC_STRING = "CONSUME_FLY_TEXT_FACTION_BONUS";
    private const string CONSUME_FLY_TEXT_COMBINE_BONUS_LOC_STRING = "CONSUME_FLY_TEXT_COMBINE_BONUS";
    private const string CONSUME_UI_PROGRESS_BUTTON_LOC_STRING = "CONSUME_UI_PROGRESS_BUTTON";
    private const string CONSUME_UI_HERO_XP_TITLE = "CONSUME_UI_HERO_XP_TITLE";
    private const string CONSUME_UI_CONSUME_XP_TITLE = "CONSUME_UI_CONSUME_XP_TITLE";
    /// <summary>
    /// Texture resource names loaded together by LoadIcons. IconsLoaded stores them in the four
    /// roster icon fields, which are shown as the next-unlock icon.
    /// </summary>
    private const string CHAR_TIER_ROSTER_ICO_TEX_NAME = "tex.Ico_TierUp";
    private const string FORTIFY_HEALTH_ROSTER_ICO_TEX_NAME = "tex.Ico_Health";
    private const string FORTIFY_POWER_ROSTER_ICO_TEX_NAME = "tex.Ico_Power";
    private const string CRIT_2X_ICO_TEX_NAME = "tex.Ico_CritChance";
    private const string CONSUME_CRIT_HIT_LOC_STRING = "CONSUME_UNLOCK_CRITICAL_HIT_SHORT";
    private const string CONSUME_UNLOCK_HEALTH_FORTIFY_LOC_STRING = "CONSUME_UNLOCK_HEALTH_SHORT";
    private const string CONSUME_UNLOCK_POWER_FORTIFY_LOC_STRING = "CONSUME_UNLOCK_POWER_SHORT";
    private const string CONSUME_UNLOCK_TIER_SHORT = "CONSUME_UNLOCK_TIER_SHORT";
    private const string CONSUME_UNLOCK_TIER_TWO = "CONSUME_UNLOCK_TIER_TWO";
    private const string CONSUME_UNLOCK_TIER_THREE = "CONSUME_UNLOCK_TIER_THREE";
    private const string CONSUME_UNLOCK_TIER_FOUR = "CONSUME_UNLOCK_TIER_FOUR";
    private const string CONSUME_MAXED_LOC_STRING = "CONSUME_MAXED_LOC_STRING";

    /// <summary>
    /// Level-up effect, loaded next to the six promote effects. Its success callback also counts
    /// toward PromoteVFXLoaded.
    /// </summary>
    private const string LEVEL_AFTER_VFX = "vfx.fx_levelup_2p0_base";
    
    /// <summary>
    /// Extra delay added to the preview container's opacity animation time before the
    /// call-to-action container is shown again.
    /// </summary>
    private const float EXTRA_PREVIEW_CONTAINER_ANIMATION_WAIT = 0.25f;
    /// <summary>
    /// Duration of one materialize in or out. MaterializeUnit halves it when useHalfTime is set.
    /// </summary>
    private const float MATERIALIZE_TRANSITION_TIME = 1.0f;

    /// <summary>
    /// Receives the mission ids collected during a consume and unlocks the matching achievements in
    /// TrainSucceeded.
    /// </summary>
    [Inject]
    private MissionsHelper _missionsHelper;

    /// <summary>
    /// Copy of the unit placed on the target marker, made by PlaceTargetUnit. Null while no target
    /// is placed. Most preview and gain code reads its Domain and Definition and expects it to be
    /// set.
    /// </summary>
    private UnitDragObject _targetUnit;
    /// <summary>
    /// Seeds in the order they were placed. In normal mode every gain formula iterates this list.
    /// The order matters because combine tiers are used up seed by seed.
    /// </summary>
    private List<UnitDragObject> _seedUnits = new List<UnitDragObject>();
    /// <summary>
    /// Seeds that were taken out of the main squad. ReturnSeedToSquad puts them back when the unit
    /// is dragged back to the roster or the confirm is cancelled. SaveSquadAndTrain clears the
    /// list.
    /// </summary>
    private List<UnitDragObject> _seedsRemovedFromRoster = new List<UnitDragObject>();
    /// <summary>
    /// True from TrainSucceeded until UpdateScreenReadyForTraining. While set, the train and cancel
    /// buttons are disabled, the train button leads to the main screen, and the aspiration window
    /// toggles the unit details contents.
    /// </summary>
    private bool _isShowingResults;
    /// <summary>
    /// Set by the unit tap callback. UpdateScreenReadyForTraining keeps the current target only
    /// when this is set, and then clears it.
    /// </summary>
    private bool _unitItemClicked;
    /// <summary>
    /// Which confirmation is pending for _dragUnitToConfirm. At most one is set. When none is set,
    /// the yes and cancel handlers take the squad path instead.
    /// </summary>
    private bool _confirmRare;
    private bool _confirmFortify;
    private bool _confirmGear;
    /// <summary>
    /// Unit held back while a confirmation message is open. The yes handler places it as a seed.
    /// </summary>
    private UnitDragObject _dragUnitToConfirm;
    /// <summary>
    /// True after a consume succeeds. It makes UIC_Update control swipe rotation on the target
    /// model and makes the back button go to the formation screen. OnTrainAgainButtonClicked clears
    /// it.
    /// </summary>
    private bool _unitJustConsumed;
    /// <summary>
    /// Set when the gallery popup becomes ready. UIC_Update restores the hero nav bar once the
    /// popup is no longer visible.
    /// </summary>
    private bool _wasGalleryViewShown;

    /// <summary>
    /// Easings for the preview hero XP bar, the preview consume bar, and the post-consume results
    /// bar. A null easing means that bar is idle.
    /// </summary>
    private Easing _previewXpEasing;
    private Easing _preConsumeLevelUpEasing;
    private Easing _postConsumeLevelUpEasing;

    /// <summary>
    /// Number of level boundaries the hero XP preview has crossed so far, and the XP value the
    /// current segment eases toward.
    /// </summary>
    private int _preXPEasingLoops;
    private int _preXPLevelUpTargetXP;

    /// <summary>
    /// Number of consume-level boundaries crossed by the preview and by the results animation. The
    /// post-consume count starts at the number of levels gained and counts down.
    /// </summary>
    private int _preConsumeEasingLoops;
    private int _postConsumeEasingLoops;
    private int _preConsumeLevelUpTargetXP;
    private int _postConsumeLevelUpTargetXP;

    /// <summary>
    /// Level the target would reach with the current seeds. A preview easing stops stepping once
    /// its level plus its loop count reaches this value.
    /// </summary>
    private int _preConsumePreviewLevel;
    private int _preXPPreviewLevel;

    /// <summary>
    /// Lets only one fly-text message animate at a time. Other PlayScrollingMessage coroutines poll
    /// it until it clears.
    /// </summary>
    private bool _playingScrollingMessage;

    /// <summary>
    /// False while the cursor is over or right of the open aspiration window, so dragging on that
    /// window does not rotate the consumed unit.
    /// </summary>
    private bool _validCursorPositionForRotation = true;

    /// <summary>
    /// Target unit as it was just before the consume request. TrainSucceeded compares it with the
    /// roster's current entry to find how many levels and tiers were gained.
    /// </summary>
    private UnitDO _previousUnitDo;
    /// <summary>
    /// Tier definition whose name is shown during the results animation. It moves one step along
    /// PromoteTo at each promotion the animation reaches.
    /// </summary>
    private UnitDefinitionDO _currentTierDefinitionDo;
    /// <summary>
    /// Promote effect names indexed by rarity minus one, matching the NUM_RARITY_TYPES slots in
    /// _vfxPromoteEffects.
    /// </summary>
    private readonly string[] PROMOTE_VFX = new string[]
        { "vfx.fx_tierup_common", "vfx.fx_tierup_uncommon", "vfx.fx_tierup_rare", "vfx.fx_tierup_epic", "vfx.fx_tierup_legendary", "vfx.fx_tierup_legendary" };

    /// <summary>
    /// Mission ids reported by MissionStatusUpdatedEvent since the board was last cleared.
    /// </summary>
    private List<string> _missionsUpdated = new List<string>();

    /// <summary>
    /// One-based index of the next tier-up model to show during the results animation.
    /// TrainSucceeded resets it to 1.
    /// </summary>
    private int _tierUpIndex = 1;

    /// <summary>
    /// Promote effect handles per rarity, and prefab handles for each tier gained (up to
    /// NUM_TIER_UP_MODELS). Slot 0 holds the first tier above the old one.
    /// </summary>
    private ResourceHandle[] _vfxPromoteEffects = new ResourceHandle[NUM_RARITY_TYPES];
    private ResourceHandle[] _tierUpModels = new ResourceHandle[NUM_TIER_UP_MODELS];
    /// <summary>
    /// Every tier-up handle that loaded. ReleaseTierUpResources releases them all before new loads
    /// and on teardown.
    /// </summary>
    private List<ResourceHandle> _tierUpResourcesToCleanUp = new List<ResourceHandle>();
    /// <summary>
    /// The first waiter gates the UIC_LoadUIResources callback. The second counts tier-up prefab
    /// loads.
    /// </summary>
    private readonly Waiter _loadUIResourcesWaiter = new Waiter();
    private readonly Waiter _loadTierUpResourcesWaiter = new Waiter();

    private const string CONSUME_ASPIRATION_LIST_SMART = "ui.ConsumeAspirationWindowSmart";
    /// <summary>
    /// Holds the unit details and aspiration window prefabs. UIC_Destroy releases it.
    /// </summary>
    private ResourceCollection _smartObjects;

    private ConsumeAspirationWindowSmartElements _aspirationUnlockWindow;
    private UnitDetailsSmartElements _unitDetails;
    private iGUIContainer _unitDetailsContainer;

    /// <summary>
    /// Static, so a "don't warn again" choice made in one confirmation applies to every later
    /// instance of this screen.
    /// </summary>
    private static bool disableEpicWarning;
    private static bool disableLegendaryWarning;
    private static bool disableMythicWarning;
    private static bool disableGearWarning;
    private static bool disableFortifyWarning;

    private Texture2D _charTierRosterIcon;
    private Texture2D _fortifyHealthRosterIcon;
    private Texture2D _fortifyPowerRosterIcon;
    private Texture2D _crit2xRosterIcon;
    /// <summary>
    /// Unlock shown for the level the results animation is about to cross. PROMOTION makes the next
    /// boundary play a tier-up instead of a level-up.
    /// </summary>
    private ConsumeUnlockType _nextUnlockType;

    /// <summary>
    /// In consume-multiple mode, these roster UUIDs replace _seedUnits in the gain formulas and in
    /// the consume request.
    /// </summary>
    private List<string> _consumeMultipleUUIDs = new List<string>();

    private ResourceHandle _vfxLevelEffectAfter;
    /// <summary>
    /// Index into _levelUpAudioClips. It starts at the old promotion level and is moved to each new
    /// tier as tier-ups play.
    /// </summary>
    private int _levelUpAudioIndex;
    private const int MAX_LEVEL_UP_AUDIO_CLIPS = 4;
    private AudioClip[] _levelUpAudioClips = new AudioClip[MAX_LEVEL_UP_AUDIO_CLIPS];

    /// <summary>
    /// Set once the reward icon's original scale has been captured. StopPreConsumeEasing restores
    /// the scale only after that.
    /// </summary>
    private bool _scaleSaved;
    private Vector2 _originalRewardIconScale;
    /// <summary>
    /// Pulse state. _pulsingReward keeps a second coroutine from starting. _finishedPulsingReward
    /// lets the consume preview move on to the next level.
    /// </summary>
    private bool _pulsingReward;
    private bool _finishedPulsingReward;

    /// <summary>
    /// NONE means only the placed seeds count. IDENTICAL, RARITY or FACTION means every matching
    /// roster unit counts.
    /// </summary>
    private MessageView.ConsumeMultipleType _consumeMultipleType;
    /// <summary>
    /// Snapshot of the placed seeds and, per seed, how many roster units matched it. Both are
    /// passed to the consume-multiple confirm message.
    /// </summary>
    private UnitDO[] _consumeMultipleSeeds;
    private int[] _consumeMultipleCounts;

    private const int NUM_RARITY_TYPES = 6;
    private const int NUM_TIER_UP_MODELS = 3;

    #region Initialization
    /// <summary>
    /// Lets a double tap send roster units onto the board.
    /// </summary>
    protected override bool AllowDoubleTapToReleaseUnitsToWorld
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// Typed view of the base class's element set.
    /// </summary>
    private ConsumeScreenElements Elements
    {
        get { return (ConsumeScreenElements) _elements; }
    }

    /// <summary>
    /// Binds the nav bar buttons to state changes. AsyncBlockAction wraps each one. The gallery
    /// button uses no busy overlay, and its input is unblocked in OnGalleryPopupViewReady.
    /// </summary>
    private void PrepareNavBar()
    {
        _navBar = GlobalUi.Instance.Top.GetNavBar();
        _navBar.SetConsumeScreenActive();
        _navBar.FortifyButtonClickedCallback = AsyncBlockAction(OnFortify);
        _navBar.SquadButtonClickedCallback = AsyncBlockAction(OnEditFormation);
        _navBar.RunesButtonClickedCallback = AsyncBlockAction(OnRunes);
        _navBar.GalleryButtonClickedCallback = AsyncBlockAction(OnGallery, BusyOverlay.BusyOverlayMode.disabled);
        _navBar.ShowHeroScreenNavBar(true);
        _navBar.InteractionEnabled = true;
    }

    /// <summary>
    /// Subscribes to mission updates, which are collected for achievements. UIC_Hide removes the
    /// subscription.
    /// </summary>
    public override bool UIC_Initialize(UIC_Callback callback)
    {
        SetPrefab("ConsumeScreenV");

        _domain.MissionStatus.MissionStatusUpdatedEvent += HandleMisisonsUpdated;

        _isShowingResults = false;
        _unitJustConsumed = false;

        PrepareNavBar();

        return base.UIC_Initialize(callback);
    }

    /// <summary>
    /// Tears down what loading created: the details panel, the prefab collection, the VFX handles
    /// and the tier-up handles.
    /// </summary>
    public override bool UIC_Destroy(UIC_Callback callback)
    {
        _navBar.ShowHeroScreenNavBar(false);
        _unitDetails.Shutdown();
        if (_smartObjects != null)
        {
            _smartObjects.ReleaseAll();
            _smartObjects = null;
        }

        _navBar = null;
        _aspirationUnlockWindow = null;
        ReleaseVFX();
        ReleaseTierUpResources();

        return base.UIC_Destroy(callback);
    }

    /// <summary>
    /// Moves each loaded effect back to the origin, then releases its handle and nulls the slot, so
    /// a second call finds nothing left to release.
    /// </summary>
    private void ReleaseVFX()
    {
        for (int i = 0; i < _vfxPromoteEffects.Length; i++)
        {
            if (_vfxPromoteEffects[i] != null)
            {
                GameObject vfxEffect = _vfxPromoteEffects[i].Get() as GameObject;
                if (vfxEffect != null)
                {
                    HideObject(vfxEffect);
                }
                _vfxPromoteEffects[i].Release();
                _vfxPromoteEffects[i] = null;
            }
        }

        if (_vfxLevelEffectAfter != null)
        {
            var go = _vfxLevelEffectAfter.Get() as GameObject;
            if (go != null)
            {
                HideObject(go);
            }

            _vfxLevelEffectAfter.Release();
            _vfxLevelEffectAfter = null;
        }
    }

    /// <summary>
    /// Parks an effect object at the origin. The object stays active.
    /// </summary>
    private void HideObject(GameObject go)
    {
        go.transform.position = new Vector3();
        go.transform.localPosition = new Vector3();
    }

    /// <summary>
    /// Connects the base drag-and-drop callbacks to this screen's drop-in-world, drop-in-roster and
    /// tap handlers.
    /// </summary>
    public override bool UIC_LoadState(UIC_Callback callback)
    {
        releaseUnitInWorldCallback = HandleReleaseUnitInWorld;
        releaseUnitInRosterCallback = HandleReleaseUnitInRoster;
        unitTapCallback = HandleUnitItemClicked;
        return base.UIC_LoadState(callback);
    }

    /// <summary>
    /// Runs the base loading without a callback and stops if it fails. The Waiter conditions are
    /// registered before any load starts, so even a synchronous completion is counted. The caller's
    /// callback fires only when every condition has been met.
    /// </summary>
    public override bool UIC_LoadUIResources(UIC_Callback callback = null)
    {
        if (!base.UIC_LoadUIResources(null))
        {
            return false;
        }

        // PromoteVFXLoaded must be called NUM_RARITY_TYPES + 1 times: six promote effects plus the
        // level-up effect.
        _loadUIResourcesWaiter.Wait(SmartObjectPoolReady)
            .Wait(PromoteVFXLoaded, NUM_RARITY_TYPES + 1)
            .Wait(DragRosterReady)
            .Wait(LoadIconsSucceeded)
            .OnFinished(() => callback(this, true));

        // move UI content below top bar
        Root.padding.top = (int) GlobalUi.Instance.Top.AbsoluteHeight;

        // The first load caches the details container. Later loads put the cached container back
        // into the element set, so the same container instance is reused.
        if (_unitDetailsContainer == null)
        {
            _unitDetailsContainer = Elements.ConsumeScreen_UnitDetailsContainer;
        }
        else
        {
            Elements.ConsumeScreen_UnitDetailsContainer = _unitDetailsContainer;
        }

        Elements.ConsumeScreen_UnitDetailsCloseButton.enabled = false;
        Elements.ConsumeScreen_UnitDetailsContainer.enabled = false;

        rosterContainer = Elements.ConsumeScreen_RosterSide;
        rosterTrayScrollView = Elements.ConsumeScreen_TrainingRosterGridView;

        Elements.ConsumeScreen_BonusContainer.enabled = false;
        Elements.ConsumeScreen_TierBonusContainer.enabled = false;
        Elements.ConsumeScreen_FactionBonusContainer.enabled = false;
        Elements.ConsumeScreen_CombineBonus_Container.enabled = false;
        Elements.ConsumeScreen_CallToActionContainer.enabled = true;
        Elements.ConsumeScreen_xpDataContainer.setEnabled(false);

        // A drag counts only after moving 20% of the roster panel width. A 500-pixel panel gives a
        // threshold of 100.
        DRAG_THRESHOLD = this.Elements.ConsumeScreen_RosterSide.rect.width * 0.2f;

        SmartObjectPool.GetOrCreateSmartObjectPool("UnitSmart", SmartObjectPoolInitialized);

        // The loop index travels in the payload, so each effect lands in its own rarity slot
        // whatever order the loads finish in.
        for (int i = 0; i < _vfxPromoteEffects.Length; ++i)
        {
            ResourceCache.Instance.GetResource(PROMOTE_VFX[i], delegate(ResourceHandle rh, List<object> payload)
            {
                int index = (int)payload[0];
                _vfxPromoteEffects[index] = rh;
                PromoteVFXLoaded();
            }, null, delegate(ResourceError resError, List<object> payload)
            {
                PromoteVFXLoadError(resError, (int) payload[0]);
            }, new List<object>() {i});
        }

        ResourceCache.Instance.GetResource(LEVEL_AFTER_VFX, delegate(ResourceHandle rh, List<object> payload)
        {
            _vfxLevelEffectAfter = rh;
            PromoteVFXLoaded();
        }, null, delegate(ResourceError resError, List<object> payload)
        {
            LevelVFXLoadError(resError);
        });
        
        InitializeDragRoster();

        LoadIcons();
        LoadLevelUpAudio();

        // The returned collection is assigned right away. The callback assigns it again and passes
        // both prefabs on to be instantiated.
        _smartObjects = ResourceCache.Instance.GetResources(new List<string> {"ui.UnitDetailsSmart", CONSUME_ASPIRATION_LIST_SMART},
            delegate (ResourceCollection resCollection, List<object> payload)
            {
                _smartObjects = resCollection;
                SmartObjectPrefabsObtained(_smartObjects.GetFirst("ui.UnitDetailsSmart").Get(), _smartObjects.GetFirst(CONSUME_ASPIRATION_LIST_SMART).Get());
            }, null, delegate(ResourceError resError, List<object> payload)
                {
                    this.LogError("Could not load smart objects for ConsumeScreenView!");
                }, null, true);

        // Find transform location of unit where they should be snapped to
        _consumeGrid = (TrainingGridComponent)GameObject.FindObjectOfType(typeof(TrainingGridComponent));
        gridPositionComponent = _consumeGrid;

        this.Elements.ConsumeScreen_Grid = this.Elements.ConsumeScreen_TrainingRosterGridView.GetComponent<GridLayout>();

        // Resets the board and preview state, then builds the roster with its scroll position
        // reset.
        UpdateScreenReadyForTraining();

        GetRosterSucceeded(true);

        // Captured here so StopPreConsumeEasing and the pulse coroutine always restore the same
        // scale.
        _scaleSaved = true;
        _originalRewardIconScale = this.Elements.ConsumeScreen_previewBarIcon.scale;

        return true;
    }

    /// <summary>
    /// Keeps the pool for the base class, then reports the pool condition to the waiter.
    /// </summary>
    private void SmartObjectPoolInitialized(SmartObjectPool pool)
    {
        _smartObjectPool = pool;
        SmartObjectPoolReady();
    }

    private void SmartObjectPoolReady()
    {
        _loadUIResourcesWaiter.Called(SmartObjectPoolReady);
    }


    /// <summary>
    /// Requests the four roster icons as one collection. IconsLoaded handles the result and no
    /// error callback is given.
    /// </summary>
    private void LoadIcons()
    {
        List<string> iconNames = new List<string>();
        iconNames.Add(CHAR_TIER_ROSTER_ICO_TEX_NAME);
        iconNames.Add(FORTIFY_HEALTH_ROSTER_ICO_TEX_NAME);
        iconNames.Add(FORTIFY_POWER_ROSTER_ICO_TEX_NAME);
        iconNames.Add(CRIT_2X_ICO_TEX_NAME);
        ResourceCache.Instance.GetResources(iconNames, IconsLoaded, null, null, null, false);
    }

    /// <summary>
    /// Four clips indexed by promotion level. PlayLevelUpSFX reads them through _levelUpAudioIndex.
    /// </summary>
    private void LoadLevelUpAudio()
    {
        _levelUpAudioClips[0] = AudioPoolSystem.Instance.CombineCrit_1_5;
        _levelUpAudioClips[1] = AudioPoolSystem.Instance.CombineCrit_6_10;
        _levelUpAudioClips[2] = AudioPoolSystem.Instance.CombineCrit_11_15;
        _levelUpAudioClips[3] = AudioPoolSystem.Instance.CombineCrit_16_20;
    }

    /// <summary>
    /// Takes the first handle under each icon name as a texture, then reports the icon condition.
    /// </summary>
    private void IconsLoaded(ResourceCollection rc, List<object> payload)
    {
        _charTierRosterIcon = rc.Get(CHAR_TIER_ROSTER_ICO_TEX_NAME)[0].Get() as Texture2D;
        _fortifyHealthRosterIcon = rc.Get(FORTIFY_HEALTH_ROSTER_ICO_TEX_NAME)[0].Get() as Texture2D;
        _fortifyPowerRosterIcon = rc.Get(FORTIFY_POWER_ROSTER_ICO_TEX_NAME)[0].Get() as Texture2D;
        _crit2xRosterIcon = rc.Get(CRIT_2X_ICO_TEX_NAME)[0].Get() as Texture2D;
        LoadIconsSucceeded();
    }

    private void LoadIconsSucceeded()
    {
        _loadUIResourcesWaiter.Called(LoadIconsSucceeded);
    }

    /// <summary>
    /// Reports the roster only while the load waiter is still waiting. Calls after it has finished
    /// are ignored.
    /// </summary>
    protected override void DragRosterReady()
    {
        if (_loadUIResourcesWaiter.IsWaiting())
        {
            _loadUIResourcesWaiter.Called(DragRosterReady);
        }
    }

    /// <summary>
    /// Puts the unit details and aspiration window prefabs into their containers. The details
    /// initializer moves the container back to the centre position.
    /// </summary>
    private void SmartObjectPrefabsObtained(UnityEngine.Object unitDetailsPrefab, UnityEngine.Object aspirationUnlockWindow)
    {
        _unitDetails = SmartObjectUtil
            .PushListItemWithAllocatedElement<UnitDetailsSmartElements>(
                Elements.ConsumeScreen_UnitDetailsContainer,
                (GameObject) unitDetailsPrefab);

        _unitDetails.Initialize(() => Elements.ConsumeScreen_UnitDetailsContainer.setPositionAndSize(UNIT_DETAILS_CENTER_POSITION));
        _unitDetails.ReadOnlySlots = true;

        // On screens no wider than 1.34 to 1 the details container moves to x = 0.1. A 1024x768
        // screen gives 1.333 and moves it; a 1920x1080 screen gives 1.78 and leaves it.
        float backgroundDefaultAspectRatio = (float)Screen.width/(float)Screen.height;
        if(backgroundDefaultAspectRatio<=1.34f)
            Elements.ConsumeScreen_UnitDetailsContainer.setPosition(new Vector2(0.1f,Elements.ConsumeScreen_UnitDetailsContainer.positionAndSize.y));

        Root.refreshRect();

        // The aspiration window lives in the main training container. Its show and hide callbacks
        // toggle the view-all buttons, and GetUnlockableImageAndText supplies its per-level icons
        // and text. It starts hidden.
        _aspirationUnlockWindow = SmartObjectUtil.PushListItemWithAllocatedElement<ConsumeAspirationWindowSmartElements>(Elements.ConsumeScreen_MainTrainingContainer, (GameObject) aspirationUnlockWindow);
        _aspirationUnlockWindow.ConfigureWithDelegates(AspirationWindowShown, AspirationWindowHidden, GetUnlockableImageAndText);
        HideAspirationWindow();
    }

    /// <summary>
    /// Localizes the fixed labels and binds the buttons. BlockInput and AsyncBlockInput wrap the
    /// handlers so input stays blocked while one runs.
    /// </summary>
    public override void UIC_OnReadyToShow()
    {
        base.UIC_OnReadyToShow();

        Elements.ConsumeScreen_UnitDetailsCloseButton.clickUpCallback = OnCloseUnitDetails;

        Elements.ConsumeScreen_ProgressLabel.label.text = _localizationManager.Localize(CONSUME_UI_CONSUME_XP_TITLE);
        Elements.ConsumeScreen_XPLabel.label.text = _localizationManager.Localize(CONSUME_UI_HERO_XP_TITLE);
        Elements.ConsumeScreen_XpBonusDescLabel.label.text = _localizationManager.Localize(CONSUME_FLY_TEXT_XP_LOC_STRING);
        Elements.ConsumeScreen_XpTierBonusDescLabel.label.text = _localizationManager.Localize(CONSUME_FLY_TEXT_TIER_BONUS_LOC_STRING);
        Elements.ConsumeScreen_XpFactionBonusDescLabel.label.text = _localizationManager.Localize(CONSUME_FLY_TEXT_FACTION_BONUS_LOC_STRING);
        Elements.ConsumeScreen_XpCombineBonusDescLabel.label.text = _localizationManager.Localize(CONSUME_FLY_TEXT_COMBINE_BONUS_LOC_STRING);
        Elements.ConsumeScreen_callToActionText.label.text = _localizationManager.Localize(CONSUME_CTA_TARGET_LOC_STRING);

        Elements.ConsumeScreen_trainButton.clickUpCallback = BlockInput(OnTrainButtonClicked);
        Elements.ConsumeScreen_trainButton.label.text = _localizationManager.Localize(CONSUME_BUTTON_LOC_STRING);
        Elements.ConsumeScreen_trainMultipleButton.clickUpCallback = BlockInput(OnConsumeMultipleButtonClicked);
        Elements.ConsumeScreen_trainMultipleButton.label.text = _localizationManager.Localize(CONSUME_MULTIPLE_BUTTON_LOC_STRING);
        Elements.ConsumeScreen_CancelButton.clickUpCallback = BlockInput(OnCancelButtonClicked);
        Elements.ConsumeScreen_CancelButton.label.text = _localizationManager.Localize(COMBINE_BUTTON_CANCEL_LOC_STRING);
        Elements.ConsumeScreen_InfoButton.clickUpCallback = BlockInput(OnInfoButtonClicked);
        Elements.ConsumeScreen_StoreButton.clickUpCallback = AsyncBlockInput(OnStoreButtonClicked);

        Elements.ConsumeScreen_TrainingAgainButton.clickUpCallback = BlockInput(OnTrainAgainButtonClicked);
        Elements.ConsumeScreen_TrainingAgainButton.label.text = _localizationManager.Localize(CONSUME_AGAIN_BUTTON_LOC_STRING);
        Elements.ConsumeScreen_TrainingHeroesButton.clickUpCallback = BlockInput(OnTrainHeroesButtonClicked);
        Elements.ConsumeScreen_TrainingPVEButton.clickUpCallback = BlockInput(OnTrainPVEButtonClicked);
        Elements.ConsumeScreen_TrainingPVPButton.clickUpCallback = BlockInput(OnTrainPVPButtonClicked);

        Elements.ConsumeScreen_ViewAllButtonPreview.clickUpCallback = OnViewAllDuringPreviewClicked;
        Elements.ConsumeScreen_ViewAllButtonPreview.label.text = _localizationManager.Localize(CONSUME_UI_PROGRESS_BUTTON_LOC_STRING);
        Elements.ConsumeScreen_ViewAllButtonCelebration.clickUpCallback = OnViewAllDuringCelebrationClicked;
        Elements.ConsumeScreen_ViewAllButtonCelebration.label.text = _localizationManager.Localize(CONSUME_UI_PROGRESS_BUTTON_LOC_STRING);

        // The web player uses the hover wording in place of the tap wording.
        Elements.ConsumeScreen_TapForInfoLabel.label.text = _localizationManager.Localize(WebPlayerSettings.IsWebPlayerMode ? TAP_PORTRAIT_FOR_INFO_WEB_LOC_STRING : TAP_PORTRAIT_FOR_INFO_LOC_STRING);
        Elements.ConsumeScreen_xpMaxedOutLabel.label.text = _localizationManager.Localize(CONSUME_PROGRESS_BAR_MAXED_LOC_STRING);

        Elements.ConsumeScreen_levelXpIncreasedLabel.label.text = _localizationManager.Localize(CONSUME_PROGRESS_BAR_INCREASED_LOC_STRING);
        Elements.ConsumeScreen_MaxedLevel.label.text = _localizationManager.Localize(CONSUME_PROGRESS_BAR_MAXED_LOC_STRING);

        Elements.ConsumeScreen_StoreButton.label.tooltip = _localizationManager.Localize("HOVER_STORE_1");

        Elements.ConsumeScreen_ReverseSortButton.clickUpCallback = OnReverseSort;
        // Sends the shared Home button here. UIC_Hide restores the default action.
        GlobalUi.Instance.Top.Home = OnHome;
    }

    private void OnReverseSort(iGUIElement caller = null)
    {
        ToggleReverseFilter();
    }

    /// <summary>
    /// Starts music, removes the loading screen, and hides both data containers until a target is
    /// placed.
    /// </summary>
    public override bool UIC_Show(UIC_Callback callback)
    {
        AudioPoolSystem.Instance.StartUIMusic();
        UIC.DestroyView<LoadingScreenView>();

        Elements.ConsumeScreen_xpDataContainer.enabled = false;
        Elements.ConsumeScreen_previewDataContainer.enabled = false;

        _navBar.LocalizeStrings();
        _navBar.ShowRuneBadge(_domain.Runes.GetNumberOfRunesToShowOnBadgeString());
        _navBar.ShowGalleryBadge(_domain.UnitDefinitions.GetNumberOfNewUnitsToShowOnBadgeString());
        _navBar.ShowHeroScreenNavBar(true);

        bool result = base.UIC_Show(callback);

        // Opens on the TUTORIAL category only while the consume tutorial is unfinished and the
        // roster still holds tutorial units. Otherwise it opens on ALL.
        UnitCategories category = _domain.Player.FtueCompleteConsume == false &&
                                  _domain.Roster.FindNumberOfUnitsForFilter(UnitCategories.TUTORIAL) > 0 ? UnitCategories.TUTORIAL : UnitCategories.ALL;
        ToggleUnitCategory(category);

        Elements.UnitCategoryFilter.UpdateSelectedCategory(category);

        Elements.ConsumeScreen_previewConsumeUnlockLabel.label.tooltip = _localizationManager.Localize("HOVER_CONSUME_PROGRESS_1");
        Elements.ConsumeScreen_ViewAllButtonPreview.label.tooltip = _localizationManager.Localize("HOVER_CONSUME_REWARDS_1");
        
        // Routes tooltip checks through this view's override.
        Root.IsTooltipShouldBeShown = IsTooltipShouldBeShown;
        return result;
    }

    /// <summary>
    /// The hero nav bar comes back only when this view is on top, no seeds are placed and the
    /// success panel is closed. The roster list's visibility is restored from what UIC_OnOccluded
    /// saved.
    /// </summary>
    public override void UIC_OnRevealed()
    {
        base.UIC_OnRevealed();

        if (this == UIController.Instance.TopMostView() && _seedUnits.Count == 0 && !Elements.ConsumeScreen_TrainSuccessContainer.enabled)
        {
            _navBar.ShowHeroScreenNavBar(true);
            _navBar.ShowGalleryBadge(_domain.UnitDefinitions.GetNumberOfNewUnitsToShowOnBadgeString());
        }

        Elements.RosterScrollView.setEnabled(showingUnitListBeforePopup);
        Elements.UnitCategoryFilter.ToggleCategoryListDisplay(!showingUnitListBeforePopup);
    }

    /// <summary>
    /// Remembers whether the roster list was visible, then hides it and the category list behind
    /// the popup.
    /// </summary>
    public override void UIC_OnOccluded(IView occludedBy)
    {
        base.UIC_OnOccluded(occludedBy);
        showingUnitListBeforePopup = Elements.RosterScrollView.enabled;
        Elements.UnitCategoryFilter.ToggleCategoryListDisplay(false);
        Elements.RosterScrollView.setEnabled(false);
    }

    private void PromoteVFXLoaded()
    {
        _loadUIResourcesWaiter.Called(PromoteVFXLoaded);
    }

    private void PromoteVFXLoadError(ResourceError error, int index)
    {
        this.LogError("Error loading promotion VFX at index: " + index + " " + error);
    }

    private void LevelVFXLoadError(ResourceError error)
    {
        this.LogError("Error loading level VFX " + error);
    }

    #endregion

    /// <summary>
    /// Refreshes the buttons. If units are already on the board, moves the camera to the full-board
    /// view.
    /// </summary>
    public override void UIC_OnFadeInComplete()
    {
        UpdateActionButtonState();
        if (_targetUnit != null || _seedUnits.Count > 0)
        {
            CameraTransitionManager.Instance.BeginTransition("ConsumeScreenViewAll", Camera.main);
        }
    }

    /// <summary>
    /// Turns off swipe rotation on the target model and restores the default Home action. Then
    /// clears the board without moving the camera and releases the VFX.
    /// </summary>
    public override bool UIC_Hide(UIC_Callback callback)
    {
        if (_targetUnit != null)
        {
            UnitActionsController unit = _consumeGrid.targetPosition.GetComponentInChildren<UnitActionsController>();
            if (unit.interactionHandler != null)
            {
                unit.interactionHandler.SwipeRotationEnabled = false;
            }
        }

        GlobalUi.Instance.Top.Home = GlobalUi.Instance.Top.DefaultHomeAction;
        _domain.MissionStatus.MissionStatusUpdatedEvent -= HandleMisisonsUpdated;
        _unitDetails.StopAnimatedUnitLevelUp();
        ClearBoard(true, false);
        ReleaseVFX();
        iTweeniGUI.Stop(Camera.main.gameObject);

        return base.UIC_Hide(callback);
    }

    /// <summary>
    /// With the aspiration window open, rotation is allowed only while the cursor is left of the
    /// window's left edge.
    /// </summary>
    public override void OnDragCallback(Vector3 lastPosition, Vector3 currentPosition)
    {
        base.OnDragCallback(lastPosition, currentPosition);

        if (_aspirationUnlockWindow.AspirationWindow.enabled)
        {
            _validCursorPositionForRotation = currentPosition.x < _aspirationUnlockWindow.AspirationWindow.rect.xMin;
        }
        else
        {
            _validCursorPositionForRotation = true;
        }
    }

    /// <summary>
    /// The three gauge easings advance before the base update, in a fixed order: results bar,
    /// consume preview, hero XP preview.
    /// </summary>
    public override void UIC_Update()
    {
        EasePostConsumeConsumeGauge();
        EasePreConsumeConsumeGauge();
        EaseXPGauge();

        // A dragged unit within 60 units of the target marker is pulled to at most 3 units away,
        // keeping its direction, and set to the marker's height. Ten units away becomes three
        // units in the same direction.
        if (shouldBeDragging && dragUnitSmartPrefab != null)
        {
            Vector3 targetPosition = _consumeGrid.targetPosition.transform.position;
            Vector3 difference = dragUnitSmartPrefab.transform.position - targetPosition;
            if (difference.magnitude < 60f)
            {
                float distance = Mathf.Min(difference.magnitude, 3f);
                difference = difference.normalized*distance;
                dragUnitSmartPrefab.transform.position = targetPosition + difference;
                var v = dragUnitSmartPrefab.transform.position;
                v.y = targetPosition.y;
                dragUnitSmartPrefab.transform.position = v;
            }

            // The dragged model always takes the target marker's rotation while it is dragged.
            dragUnitSmartPrefab.transform.rotation = _consumeGrid.targetPosition.transform.rotation;
        }

        // After a consume, swipe rotation on the target model follows the cursor check made in
        // OnDragCallback.
        if (_targetUnit != null && _unitJustConsumed)
        {
            UnitActionsController unit = _consumeGrid.targetPosition.GetComponentInChildren<UnitActionsController>();
            if (_validCursorPositionForRotation)
            {
                unit.interactionHandler.SwipeRotationEnabled = true;
            }
            else
            {
                unit.interactionHandler.SwipeRotationEnabled = false;
            }
        }

        // Detects that the gallery popup has closed and restores the nav bar once.
        if (_wasGalleryViewShown && !UIC.IsVisible<GalleryPopupView>())
        {
            _wasGalleryViewShown = false;
            _navBar.ShowHeroScreenNavBar(true);
        }

        base.UIC_Update();
    }

    /// <summary>
    /// Writes the same icon and text to the preview bar and to the results meter, and returns the
    /// unlock type for that consume level.
    /// </summary>
    private ConsumeUnlockType DisplayConsumePreviewIconAndText(UnitDO preConsumeUnitDo, int consumeLevel)
    {
        Texture previewIcon;
        string previewText;
        ConsumeUnlockType unlockType = ConsumeUnlockType.NONE;
        GetUnlockableImageAndText(preConsumeUnitDo, consumeLevel, out previewIcon, out previewText, out unlockType);

        Elements.ConsumeScreen_previewBarIcon.image = previewIcon;
        Elements.ConsumeScreen_previewConsumeUnlockLabel.label.text = previewText;

        Elements.ConsumeScreen_postConsumeMeterIcon.image = previewIcon;
        Elements.ConsumeScreen_consumeLevelLabel.label.text = previewText;
        return unlockType;
    }

    /// <summary>
    /// At or above the max consume level: no icon, the maxed text, and NONE. Otherwise it looks up
    /// the next unlock type and its stat in the progression table at consumeLevel, and the stat
    /// becomes the crit value, fortify slot number or tier number shown.
    /// </summary>
    public void GetUnlockableImageAndText(UnitDO unitDO, int consumeLevel, out Texture texture, out string text, out ConsumeUnlockType unlockType)
    {
        if (IsMaxConsumeLevel(unitDO, consumeLevel))
        {
            this.Log("Unit " + unitDO.UnitDef.DefaultName + " is at max consume level");
            texture = null;
            text = _localizationManager.Localize(CONSUME_PROGRESS_BAR_MAXED_LOC_STRING);
            unlockType = ConsumeUnlockType.NONE;
            return;
        }
            
        unlockType = GetNextConsumeUnlockForLevel(unitDO, consumeLevel);
        int interimLevelUnlockStat = CalculateUnlockStatForInterimLevel(unlockType, unitDO, consumeLevel);

        switch (unlockType)
        {
            case ConsumeUnlockType.CRIT:
                texture = _crit2xRosterIcon;
                text = _localizationManager.LocalizeAndFormat(CONSUME_CRIT_HIT_LOC_STRING, interimLevelUnlockStat);
                break;
            case ConsumeUnlockType.FORTIFY_SLOT:
                // For fortify unlocks the stat is a one-based slot number. The slot's type picks
                // the health or power icon and text.
                FortifySlotType fortifyType = GetFortifySlotType(unitDO, interimLevelUnlockStat);
                if (fortifyType == FortifySlotType.Health)
                {
                    texture = _fortifyHealthRosterIcon;
                    text = _localizationManager.Localize(CONSUME_UNLOCK_HEALTH_FORTIFY_LOC_STRING);
                }
                else
                {
                    texture = _fortifyPowerRosterIcon;
                    text = _localizationManager.Localize(CONSUME_UNLOCK_POWER_FORTIFY_LOC_STRING);
                }
                break;
            case ConsumeUnlockType.PROMOTION:
                texture = _charTierRosterIcon;
                text = _localizationManager.LocalizeAndFormat(CONSUME_UNLOCK_TIER_SHORT, interimLevelUnlockStat);
                break;
            // Any other unlock type logs an error and returns a null icon and null text.
            default:
                texture = null;
                text = null;
                this.LogError("Unhandled case:  Invalid unlock type " + unlockType + " for consume level: " + consumeLevel);
                break;
        }
    }

    /// <summary>
    /// Maps promotion levels 2 to 4 to their tier keys. Any other level logs an error and returns
    /// an empty string.
    /// </summary>
    private string FindTierString(int promotionLevel)
    {
        switch (promotionLevel)
        {
            case 2:
                return CONSUME_UNLOCK_TIER_TWO;
            case 3:
                return CONSUME_UNLOCK_TIER_THREE;
            case 4:
                return CONSUME_UNLOCK_TIER_FOUR;
            default:
                this.LogError("Invalid promotion level: " + promotionLevel);
                break;
        }
        
        return String.Empty;
    }

    /// <summary>
    /// Reads the nested table [consumeLevel][unlockType]. Returns 0 when either key is missing.
    /// </summary>
    private int CalculateUnlockStatForInterimLevel(ConsumeUnlockType unlockType, UnitDO preConsumeUnitDo, int consumeLevel)
    {
        int returnStat = 0;

        if(preConsumeUnitDo.UnitDef.ConsumeProgressionTable.ConsumeLevelTable.ContainsKey(consumeLevel))
            if(preConsumeUnitDo.UnitDef.ConsumeProgressionTable.ConsumeLevelTable[consumeLevel].ContainsKey(unlockType))
                returnStat = preConsumeUnitDo.UnitDef.ConsumeProgressionTable.ConsumeLevelTable[consumeLevel][unlockType];

        return returnStat;
    }

    /// <summary>
    /// Advances the consume preview by one frame. The easing is not nulled when it finishes, so the
    /// finished state is handled here. When the bar has just filled to its max, one reward pulse
    /// plays first. After that, the loop count goes up and the next level is set up. If setup
    /// refuses, it has already stopped the easing, and the count is put back.
    /// </summary>
    private void EasePreConsumeConsumeGauge()
    {
        if ((_preConsumeLevelUpEasing != null) && (_targetUnit != null))
        {
            EaseProgressBar(ref _preConsumeLevelUpEasing, ref Elements.ConsumeScreen_previewNewConsumeXpBar, _preConsumeLevelUpTargetXP, null, false);

            if (_preConsumeLevelUpEasing.Finished())
            {
                // Once we've reached max XP for the preview level, we want to do our reward pulsing animation before moving onto easing to the next preview level.
                if (Elements.ConsumeScreen_previewNewConsumeXpBar.Value == Elements.ConsumeScreen_previewNewConsumeXpBar.Max && !_finishedPulsingReward)
                {
                    if (!_pulsingReward)
                    {
                        _pulsingReward = true;
                        Elements.StartCoroutine(RewardPulseCoroutine());
                    }
                }
                else
                {
                    _finishedPulsingReward = false;
                    // If the target XP fell inside this level, the bar is not at max. The
                    // transitioning setup then finds the preview level below level + loops and
                    // stops, so the preview rests at the final value.
                    ++_preConsumeEasingLoops;

                    if (!SetupPreConsumeEasingForNextLevel(null, true))
                    {
                        --_preConsumeEasingLoops;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Replays the consume levels gained. _postConsumeEasingLoops starts at the levels gained and
    /// drops by one at each finished segment. From 1 up, another full level eases 0 to 1 while the
    /// display data maps the value to that level's XP. At 0, the last segment eases to the actual
    /// ConsumeXP. Below 0, the easing is nulled. Every boundary except the very first plays a
    /// tier-up if the unlock shown was PROMOTION, otherwise a level-up.
    /// </summary>
    private void EasePostConsumeConsumeGauge()
    {
        if (_postConsumeLevelUpEasing != null)
        {
            UnitDO targetUnitData = _domain.Roster.GetUnitByUuid(_targetUnit.Domain.UUID);

            EaseProgressBar(ref _postConsumeLevelUpEasing, ref Elements.ConsumeScreen_newXpBar, _postConsumeLevelUpTargetXP, null, false);
            if (_postConsumeLevelUpEasing.Finished())
            {
                --_postConsumeEasingLoops;
                Elements.ConsumeScreen_xpMaxedOutLabel.setEnabled(targetUnitData.ConsumeLevel == targetUnitData.UnitDef.ConsumeLevelTable.MaxLevel);

                // For 2 levels gained: segment one runs, the count becomes 1 and the second level
                // plays with an effect; the count becomes 0 and the final segment plays with an
                // effect; then -1 ends it. With 0 levels gained, the first finish goes straight to
                // -1 with no effect.
                if (_postConsumeEasingLoops >= 0)
                {
                    Elements.ConsumeScreen_oldXpBar.SetProgress(0, 1, 0);
                    Elements.ConsumeScreen_oldXpBar.refreshRect();
                }

                if (_postConsumeEasingLoops == 0)
                {
                    int startingValueForFinalAnimation = targetUnitData.UnitDef.ConsumeLevelTable.GetXpForLevel(targetUnitData.ConsumeLevel);

                    // must check this before calling set progress because set progress may set Unit.ConsumeLevel
                    int endingValueForFinalAnimation = targetUnitData.ConsumeLevel;
                    // The final bar range ends at the next level's XP, or at the current level's
                    // XP when the unit is maxed.
                    if (targetUnitData.UnitDef.ConsumeLevelTable.MaxLevel > targetUnitData.ConsumeLevel)
                    {
                        endingValueForFinalAnimation++;
                    }

                    _postConsumeLevelUpTargetXP = targetUnitData.UnitDef.ConsumeLevelTable.GetXpForLevel(endingValueForFinalAnimation);
                    _postConsumeLevelUpEasing = new Easing(EASING_TIME/(float)Math.Sqrt(_postConsumeEasingLoops + 1), startingValueForFinalAnimation, targetUnitData.ConsumeXP, null, ProgressBarEasingProgress, new ConsumeEasingDisplayData(startingValueForFinalAnimation, targetUnitData.ConsumeXP));
                    Elements.ConsumeScreen_newXpBar.SetProgress(startingValueForFinalAnimation, _postConsumeLevelUpTargetXP, startingValueForFinalAnimation);

                    if (_nextUnlockType == ConsumeUnlockType.PROMOTION)
                    {
                        _currentTierDefinitionDo = _domain.UnitDefinitions.UnitDefinitions[_currentTierDefinitionDo.PromoteTo];
                        _unitDetails.SetUnitName(_currentTierDefinitionDo.DefaultName);
                        ShowTierUp(_tierUpIndex++);
                    }
                    else
                    {
                        ShowLevelUp();
                    }

                    // Shows the unlock for the level the next segment leads into, based on the
                    // pre-consume unit.
                    _nextUnlockType = DisplayConsumePreviewIconAndText(_previousUnitDo, targetUnitData.ConsumeLevel - _postConsumeEasingLoops);
                }
                else if (_postConsumeEasingLoops >= 1)
                {
                    int startingValueForFinalAnimation = targetUnitData.UnitDef.ConsumeLevelTable.GetXpForLevel(targetUnitData.ConsumeLevel - _postConsumeEasingLoops);
                    int endingValueForFinalAnimation = targetUnitData.UnitDef.ConsumeLevelTable.GetXpForLevel(targetUnitData.ConsumeLevel - _postConsumeEasingLoops + 1);

                    _postConsumeLevelUpEasing = new Easing(EASING_TIME/(float)Math.Sqrt(_postConsumeEasingLoops + 1), 0, 1, null, ProgressBarEasingProgress, new ConsumeEasingDisplayData(startingValueForFinalAnimation, endingValueForFinalAnimation));
                    Elements.ConsumeScreen_newXpBar.SetProgress(0, 1, 0);

                    if (_nextUnlockType == ConsumeUnlockType.PROMOTION)
                    {
                        _currentTierDefinitionDo = _domain.UnitDefinitions.UnitDefinitions[_currentTierDefinitionDo.PromoteTo];
                        _unitDetails.SetUnitName(_currentTierDefinitionDo.DefaultName);
                        ShowTierUp(_tierUpIndex++);
                    }
                    else
                    {
                        ShowLevelUp();
                    }

                    _nextUnlockType = DisplayConsumePreviewIconAndText(_previousUnitDo, targetUnitData.ConsumeLevel - _postConsumeEasingLoops);
                }
                else
                {
                    _postConsumeLevelUpEasing = null;
                }
            }
        }
    }

    /// <summary>
    /// Same stepping as the consume preview without the pulse. When the last level is reached, the
    /// level labels are refreshed for the final value.
    /// </summary>
    private void EaseXPGauge()
    {
        if ((_previewXpEasing != null) && (_targetUnit != null))
        {
            EaseProgressBar(ref _previewXpEasing, ref Elements.ConsumeScreen_previewNewXpBar, _preXPLevelUpTargetXP, null, false);
            if (_previewXpEasing.Finished())
            {
                ++_preXPEasingLoops;

                if (!SetupPreXPEasingForNextLevel(null, true))
                {
                    --_preXPEasingLoops;

                    this.UpdatePreviewLevelXPLabels(_targetUnit.Domain);
                }
            }
        }
    }

    // Convenience method to handle the easing code used for many progress bars.  When we're done, easing automatically gets nulled
    // out unless nullEasingOnFinish is set to false.  This flag can be used for easings that are just going to loop.
    private void EaseProgressBar(ref Easing easing, ref iGUICGProgressBar progressBar,
        int easeEndValue, Action onValueChanged = null, bool nullEasingOnFinish = true)
    {
        // The eased value is clamped to easeEndValue, so a segment never shows past its target XP.
        if (!easing.Finished())
        {
            float value = easing.Ease(Time.deltaTime);
            progressBar.Value = Mathf.Min(value, easeEndValue);

            if (onValueChanged != null)
            {
                onValueChanged();
            }
        }
        else if (nullEasingOnFinish)
        {
            easing = null;
        }
    }

    /// <summary>
    /// Turns an easing's progress into an XP figure for the aspiration window. The fraction along
    /// the easing's own range is applied to the XP range in the display data. An easing running 0
    /// to 1 at 0.25, with data from 1000 to 2000, shows 1250. A zero-length easing shows the unit's
    /// current ConsumeXP.
    /// </summary>
    private void ProgressBarEasingProgress(float start, float end, float current, object data)
    {
        ConsumeEasingDisplayData displayData = data as ConsumeEasingDisplayData;
        float startVal = start;
        float endVal = end;
        if (displayData != null)
        {
            startVal = displayData.StartingXP;
            endVal = displayData.EndingXP;
        }

        UnitDO targetUnitData = _domain.Roster.GetUnitByUuid(_targetUnit.Domain.UUID);
        int targetUnitLevel = targetUnitData.ConsumeXP;

        int valueToDisplay;
        if (start == end)
        {
            valueToDisplay = targetUnitLevel;
        }
        else
        {
            float elapsedPercent = (current - start) / (end - start);
            valueToDisplay = (int)((endVal - startVal) * elapsedPercent + startVal);
        }

        _aspirationUnlockWindow.OnConsumeXPChanged(valueToDisplay, targetUnitLevel);
    }

    /// <summary>
    /// Carries the XP range an easing stands for when the easing itself runs over a different
    /// scale, such as 0 to 1. The float overloads truncate, so 1249.9 is stored as 1249.
    /// </summary>
    private class ConsumeEasingDisplayData
    {
        public int StartingXP;
        public int EndingXP;

        public ConsumeEasingDisplayData(int startingXP, int endingXP)
        {
            StartingXP = startingXP;
            EndingXP = endingXP;
        }

        public ConsumeEasingDisplayData(float startingXP, int endingXP) : this((int)startingXP, endingXP)
        {
        }

        public ConsumeEasingDisplayData(int startingXP, float endingXP) : this(startingXP, (int)endingXP)
        {
        }

        public ConsumeEasingDisplayData(float startingXP, float endingXP) : this((int)startingXP, (int)endingXP)
        {
        }
    }

    /// <summary>
    /// Returns true when the back press was handled. It is swallowed while the Home button is
    /// locked. After a consume it goes to the formation screen. With unit details open it closes
    /// them. Otherwise it returns false so the caller handles it.
    /// </summary>
    public override bool OnBackPressed()
    {
        if (!GlobalUi.Instance.Top.HomeButtonActive)
        {
            return true;
        }
        
        if (_unitJustConsumed)
        {
            OnTrainHeroesButtonClicked();
            return true;
        }

        // If unit has been selected, press the Cancel Button on the Unit Details
        if (IsUnitDetailsEnabled())
        {
            OnCloseUnitDetails();
            return true;
        }

        return false;
    }

    /// <summary>
    /// Two linear 0.2-second scale tweens, up then down. Then the tween component is removed and
    /// the exact saved scale is set, and the finished flag releases EasePreConsumeConsumeGauge to
    /// move to the next level.
    /// </summary>
    private IEnumerator RewardPulseCoroutine()
    {
        iGUIElement rewardIcon = Elements.ConsumeScreen_previewBarIcon;

        // First part of pulse, don't want to flash or else it looks weird between transitions.
        rewardIcon.scaleTo(_originalRewardIconScale, _originalRewardIconScale * AWARD_PULSE_SCALE_MULTIPLIER, AWARD_PULSE_LERP_TIME, iTweeniGUI.EaseType.linear);
        yield return new WaitForSeconds(AWARD_PULSE_LERP_TIME);

        // Second part of pulse
        rewardIcon.scaleTo(_originalRewardIconScale * AWARD_PULSE_SCALE_MULTIPLIER, _originalRewardIconScale, AWARD_PULSE_LERP_TIME, iTweeniGUI.EaseType.linear);
        yield return new WaitForSeconds(AWARD_PULSE_LERP_TIME);

        UnityEngine.Object.Destroy(rewardIcon.gameObject.GetComponent<iTweeniGUI>());
        rewardIcon.setScale(_originalRewardIconScale);

        _pulsingReward = false;
        _finishedPulsingReward = true;
    }

    #region Roster stuff
    /// <summary>
    /// Makes the dropped unit the target: stores a copy, sets up the aspiration window, snaps the
    /// model, fills the preview bars and moves the camera. Roster units in any squad are marked in
    /// use. The call-to-action text is set, but the container is hidden again a few lines below,
    /// once the preview container is shown.
    /// </summary>
    private void PlaceTargetUnit(UnitDragObject dragUnit)
    {
        _targetUnit = new UnitDragObject(dragUnit);

        _aspirationUnlockWindow.ConfigureWithUnit(_targetUnit.Domain);

        SnapUnitToMarker(dragUnit, _consumeGrid.GetTargetPosition());

        Elements.ConsumeScreen_CallToActionContainer.enabled = true;
        Elements.ConsumeScreen_callToActionText.label.text = _localizationManager.Localize(CONSUME_CTA_SEEDS_LOC_STRING);

        InitializePreviewBarValues(_targetUnit.Domain);

        CameraTransitionManager.Instance.BeginTransition("ConsumeScreenViewAll", Camera.main);

        foreach (var rosterUnit in _dragUnits.DragObjects)
        {
            if (_domain.Squads.IsInAnySquad(rosterUnit.Domain))
            {
                rosterUnit.isInUse = true;
            }
        }

        Elements.ConsumeScreen_previewDataContainer.setEnabled(true);
        Elements.ConsumeScreen_CallToActionContainer.setEnabled(false);

        FTUEManager.Instance.HandleStateEventForFtue(FtueScriptEvents.TargetUnitAdded);
    }

    /// <summary>
    /// Handles a unit dropped on the board. A unit already on the board snaps back to its own
    /// marker. Otherwise it is rejected when every seed marker is full, becomes the target when
    /// none is placed, or passes through the seed checks in this order: squad, gear, fortify, then
    /// rarity. Paths that open a confirmation return early, and the yes handler finishes the
    /// placement.
    /// </summary>
    private void HandleReleaseUnitInWorld()
    {
        UnitDragObject dragUnit = GetRelevantDragUnit();
        if (dragUnit == null)
        {
            return;
        }

        if (_uuidWorldLookup.Contains(dragUnit.Domain.UUID))
        {
            if (dragUnit.Domain.UUID == _targetUnit.Domain.UUID)
            {
                SnapUnitToMarker(dragUnit, _consumeGrid.GetTargetPosition());
            }
            else
            {
                // Seed markers are matched by the UUID on the UnitStats of the model they hold.
                var seedPosition = _consumeGrid.GetSeedPositions().Find(position =>
                {
                    var stats = position.GetComponentInChildren<UnitStats>();
                    return stats != null && stats.uuid.Equals(dragUnit.Domain.UUID);
                });

                if (seedPosition != null)
                {
                    SnapUnitToMarker(dragUnit, seedPosition);
                }
                else
                {
                    this.LogError("Couldn't find grid position for seed unit.");
                }
            }
        }
        else
        {
            if (_targetUnit != null && _seedUnits.Count == _consumeGrid.GetSeedPositions().Count)
            {
                _unitPlaceError = true;
                AudioPoolSystem.Instance.PlayUnitPlaceFail();
                iTweeniGUI.ShakePosition(Camera.main.gameObject, SHAKE_VECTOR, .5f);

                RemoveUnitFromMarker(dragUnit, true);
            }
            else if (_targetUnit == null)
            {
                int maxConsumeLevel = dragUnit.Domain.UnitDef.ConsumeLevelTable.MaxLevel;
                this.Log("Unit consume level: " + dragUnit.Domain.ConsumeLevel + " unit max consume level: " + maxConsumeLevel);
                // A unit can be the target unless it is at its max level and also at its max
                // consume level.
                if (dragUnit.Domain.IsMaxLevel() && IsMaxConsumeLevel(dragUnit.Domain))
                {
                    AudioPoolSystem.Instance.PlayUnitPlaceFail();
                    _unitPlaceError = true;
                    iTweeniGUI.ShakePosition(Camera.main.gameObject, SHAKE_VECTOR, .5f);
                }
                else
                {
                    PlaceTargetUnit(dragUnit);
                }
            }
            else
            {
                // Squad members are refused with a plain message. All confirm flags are cleared
                // first, so OnConfirmCancelButton takes the squad path, returns any seeds taken
                // out earlier and unblocks input.
                if (_domain.Squads.IsInAnySquad(dragUnit.Domain))
                {
                    (_messageManager ?? Injector.Instance.Get<MessageManager>()).ShowMessage(null, _localizationManager.Localize(CONSUME_CONFIRMATION_SQUAD_WARNING_LOC_STRING));
                    AudioPoolSystem.Instance.PlayUIErrorSound();
                    _unitPlaceError = true;
                    _confirmRare = false;
                    _confirmFortify = false;
                    _confirmGear = false;
                    _dragUnitToConfirm = dragUnit;
                    InputBlocked = true;

                    OnConfirmCancelButton(false);
                    return;
                }
                else if ((!disableGearWarning) && dragUnit.Domain.HasGearEquipped)
                {
                    string confirmMsg = _localizationManager.Localize(CONSUME_FORTIFY_CONFIRMATION_GEAR_WARNING_LOC_STRING);
                    string disableMsg = _localizationManager.Localize(CONSUME_CONFIRMATION_DISABLE_WARNING_LOC_STRING);

                    (_messageManager ?? Injector.Instance.Get<MessageManager>()).ShowConfirmCheckboxMessage(null, confirmMsg, disableMsg, OnConfirmYesButton, OnConfirmCancelButton);
                    _confirmRare = false;
                    _confirmFortify = false;
                    _confirmGear = true;
                    _dragUnitToConfirm = dragUnit;
                    InputBlocked = true;
                    return;
                }
                else if ((!disableFortifyWarning) && dragUnit.Domain.FortifyTable.HasAnyFortifySlotsWithChildren)
                {
                    string confirmMsg = _localizationManager.Localize(CONSUME_CONFIRMATION_FORTIFIED_WARNING_LOC_STRING);
                    string disableMsg = _localizationManager.Localize(CONSUME_CONFIRMATION_DISABLE_WARNING_LOC_STRING);

                    (_messageManager ?? Injector.Instance.Get<MessageManager>()).ShowConfirmCheckboxMessage(null, confirmMsg, disableMsg, OnConfirmYesButton, OnConfirmCancelButton);
                    _confirmRare = false;
                    _confirmFortify = true;
                    _confirmGear = false;
                    _dragUnitToConfirm = dragUnit;
                    InputBlocked = true;
                    return;
                }
                else
                {
                    bool showWarning = false;
                    string confirmMsg = String.Empty;
                    // Only rarities 4, 5 and 6 have a warning. Any other rarity is placed straight
                    // away.
                    switch (dragUnit.Definition.Rarity)
                    {
                        case 4:
                            showWarning = !disableEpicWarning;
                            confirmMsg = _localizationManager.Localize(CONSUME_CONFIRMATION_EPIC_WARNING_LOC_STRING);
                            break;
                        case 5:
                            showWarning = !disableLegendaryWarning;
                            confirmMsg = _localizationManager.Localize(CONSUME_CONFIRMATION_LEGENDARY_WARNING_LOC_STRING);
                            break;
                        case 6:
                            showWarning = !disableMythicWarning;
                            confirmMsg = _localizationManager.Localize(CONSUME_CONFIRMATION_MYTHIC_WARNING_LOC_STRING);
                            break;
                    }

                    if (showWarning)
                    {
                        (_messageManager ?? Injector.Instance.Get<MessageManager>()).ShowConfirmCheckboxMessage(null, confirmMsg, _localizationManager.Localize(CONSUME_CONFIRMATION_DISABLE_WARNING_LOC_STRING), OnConfirmYesButton, OnConfirmCancelButton);
                        _confirmRare = true;
                        _confirmFortify = false;
                        _dragUnitToConfirm = dragUnit;
                        InputBlocked = true;
                        return;
                    }
                    else
                    {
                        PlaceDragUnitToSeedPosition(dragUnit);
                        FTUEManager.Instance.HandleStateEventForFtue(FtueScriptEvents.SeedUnitAdded);
                    }
                }
            }
        }

        UpdateActionButtonState();
    }

    /// <summary>
    /// With no target, returns the target marker. Otherwise always the first seed marker, whether
    /// or not it is occupied. isGiant is not used.
    /// </summary>
    public override GameObject GetEmptyGridLocation(bool isGiant)
    {
        if (_targetUnit == null)
        {
            return _consumeGrid.GetTargetPosition();
        }
        
        return _consumeGrid.seedPositions[0]; // Consume placements only require one spot on the grid currently.
    }

    /// <summary>
    /// Sets up one preview segment for either the consume bar or the hero XP bar, through the refs
    /// and delegates passed in. It refuses and stops at max level. On a level change it refuses if
    /// the preview has no more levels, and otherwise snaps the bars to the new level's range. The
    /// segment eases to the end of this level while more levels remain, else to the final XP.
    /// </summary>
    private bool SetupPreviewEasingForNextLevel(int level, int maxLevel, int xp, XpTableDO levelTable, ref int easingLoops, ref int previewLevel, ref int targetXP, ComputeGainFromConsumingSeedUnits computeGainedXPFromSeeds, ref Easing easing, StopPreviewEasing stopEasing,
        Easing.EasingProgressCallback easingProgressCallback, iGUICGProgressBar previewBar,
        iGUICGProgressBar currentXPBar, Action completedCallback, UnitDragObject dragUnit = null, bool transitioningToNewLevel = false)
    {
        if ((level + easingLoops) >= maxLevel)
        {
            stopEasing(false);
            return false;
        }

        if (transitioningToNewLevel)
        {
            if (previewLevel < level + easingLoops)
            {
                stopEasing(false);
                return false;
            }

            // Snap the displayed bars to show the appropriate level progress
            float xpForCurrentLevel = levelTable.GetXpForLevel(level + easingLoops);
            float xpForNextLevel = levelTable.GetXpForLevel(level + easingLoops + 1);

            previewBar.SetProgress(xpForCurrentLevel, xpForNextLevel, xpForCurrentLevel);
            currentXPBar.SetProgress(0,1,0);
            currentXPBar.refreshRect();
        }
        
        // Each segment starts from the value the bar shows now, so a change made mid-ease
        // continues smoothly.
        float startPreviewingFrom = previewBar.Value;

        if (previewLevel > (level + easingLoops))
        {
            targetXP = levelTable.GetXpForLevel(level + easingLoops + 1);
        }
        else
        {
            targetXP = xp + computeGainedXPFromSeeds(dragUnit);
        }

        // Level 3, loops 0, preview level 5: the target is XP for level 4, numLevelsUp is 2, and
        // the duration is 1.5 / sqrt(3), about 0.87 s. With loops at 2 the target becomes the
        // final XP and the duration 1.5 s.
        int numLevelsUp = previewLevel - level - easingLoops;
        easing = new Easing(EASING_TIME / (float)Math.Sqrt(numLevelsUp + 1), startPreviewingFrom, targetXP, null,
            easingProgressCallback, easingProgressCallback != null ? new ConsumeEasingDisplayData(startPreviewingFrom, targetXP) : null);

        if (completedCallback != null)
        {
            completedCallback();
        }

        return true;
    }

    /// <summary>
    /// Parameterless wrapper so the method fits the Action used by
    /// HandleXPPreviewAnimationAfterRemovingSeedUnit.
    /// </summary>
    private void ComputePreConsumePreviewLevel()
    {
        ComputePreConsumePreviewLevelWithParam(null);
    }

    /// <summary>
    /// The preview level is the consume level for current ConsumeXP plus the gain from the seeds
    /// and the optional unit that is about to be added.
    /// </summary>
    private void ComputePreConsumePreviewLevelWithParam(UnitDragObject dragUnit)
    {
        UnitDO unit = _targetUnit.Domain;
        int xp = _targetUnit.Domain.ConsumeXP + GetAmountGainedFromConsumingSeedUnits(dragUnit);

        _preConsumePreviewLevel = unit.UnitDef.ConsumeLevelTable.GetLevelForXp(xp);
    }

    /// <summary>
    /// Binds the shared setup to the consume fields and bars. After each segment is set up, the
    /// unlock icon and text are refreshed for ConsumeLevel + loops.
    /// </summary>
    private bool SetupPreConsumeEasingForNextLevel(UnitDragObject dragUnit = null, bool transitioningToNewLevel = false)
    {
        UnitDO unit = _targetUnit.Domain;
        return SetupPreviewEasingForNextLevel(unit.ConsumeLevel, unit.UnitDef.ConsumeLevelTable.MaxLevel,
            unit.ConsumeXP, unit.UnitDef.ConsumeLevelTable, ref _preConsumeEasingLoops, ref _preConsumePreviewLevel,
            ref _preConsumeLevelUpTargetXP, GetAmountGainedFromConsumingSeedUnits, ref _preConsumeLevelUpEasing,
            StopPreConsumeEasing, ProgressBarEasingProgress, Elements.ConsumeScreen_previewNewConsumeXpBar,
            Elements.ConsumeScreen_previewOldConsumeXpBar, () =>
            {
                DisplayConsumePreviewIconAndText(_targetUnit.Domain,
                _targetUnit.Domain.ConsumeLevel + _preConsumeEasingLoops);
            }, dragUnit, transitioningToNewLevel);
    }

    private void ComputePreXPPreviewLevel()
    {
        ComputePreXPPreviewLevelWithParam();
    }

    /// <summary>
    /// Same as the consume version, on the hero level table, with each seed's own XP plus a rarity
    /// bonus as the gain.
    /// </summary>
    private void ComputePreXPPreviewLevelWithParam(UnitDragObject dragUnit = null)
    {
        UnitDO unit = _targetUnit.Domain;
        int xp = _targetUnit.Domain.Xp + GetXPBonusGainedFromSeedUnits(dragUnit);

        _preXPPreviewLevel = unit.UnitDef.LevelTable.GetLevelForXp(xp);
    }

    /// <summary>
    /// Passes no progress callback, so hero XP easing does not update the aspiration window.
    /// </summary>
    private bool SetupPreXPEasingForNextLevel(UnitDragObject dragUnit = null, bool transitioningToNewLevel = false)
    {
        UnitDO unit = _targetUnit.Domain;
        return SetupPreviewEasingForNextLevel(unit.Level, unit.UnitDef.MaxLevel, unit.Xp,
            unit.UnitDef.LevelTable, ref _preXPEasingLoops, ref _preXPPreviewLevel, ref _preXPLevelUpTargetXP,
            GetXPBonusGainedFromSeedUnits, ref _previewXpEasing, StopPreXPEasing, null,
            Elements.ConsumeScreen_previewNewXpBar, Elements.ConsumeScreen_previewOldXpBar, () =>
            {
                UpdatePreviewLevelXPLabels(_targetUnit.Domain);
            }, dragUnit, transitioningToNewLevel);
    }

    /// <summary>
    /// Shows level + loops, or the max level once the preview bar equals the XP for max level. The
    /// increased label shows only when not maxed and at least one level has been crossed.
    /// </summary>
    private void UpdatePreviewLevelXPLabels(UnitDO unit)
    {
        int level = unit.Level + _preXPEasingLoops;
        bool maxedLevel = Elements.ConsumeScreen_previewNewXpBar.Value == unit.UnitDef.LevelTable.GetXpForLevel(unit.UnitDef.MaxLevel);
        if (maxedLevel)
        {
            level = unit.UnitDef.MaxLevel;
        }

        Elements.ConsumeScreen_LevelLabel.label.text = level.ToString();
        Elements.ConsumeScreen_MaxedLevel.enabled = maxedLevel;
        Elements.ConsumeScreen_levelXpIncreasedLabel.enabled = !maxedLevel && _preXPEasingLoops > 0;
    }

    /// <summary>
    /// Adds a seed. It leaves consume-multiple mode first, resets the preview bars if this is the
    /// first seed, and runs both previews with the new unit counted before it is in _seedUnits.
    /// Then it finds the first empty seed marker, queues the bonus fly texts, adds the unit, snaps
    /// it and updates the projected results bar.
    /// </summary>
    private void PlaceDragUnitToSeedPosition(UnitDragObject dragUnit)
    {
        if (_consumeMultipleType != MessageView.ConsumeMultipleType.NONE)
        {
            ClearConsumeMultipleData();
            HandleConsumeXPAnimationAfterRemovingSeedUnit();
            HandleXPAnimationAfterRemovingSeedUnit();
        }

        UnitDO unit = _targetUnit.Domain;

        // Reset the values here, in case we're transitioning from preview to seed after a level up while easing
        if (_seedUnits.Count == 0)
        {
            StopPreConsumeEasing();
            int value = unit.UnitDef.ConsumeLevelTable.GetXpForLevel(unit.ConsumeLevel);
            int next = unit.UnitDef.ConsumeLevelTable.GetXpForLevel(IsMaxConsumeLevel(unit) ? unit.ConsumeLevel: unit.ConsumeLevel + 1);
            Elements.ConsumeScreen_previewNewConsumeXpBar.SetProgress(value, next, unit.ConsumeXP);

            StopPreXPEasing();
            value = unit.UnitDef.LevelTable.GetXpForLevel(unit.Level);
            next = unit.UnitDef.LevelTable.GetXpForLevel((unit.IsMaxLevel()) ? unit.Level : unit.Level + 1);
            Elements.ConsumeScreen_previewNewXpBar.SetProgress(value, next, unit.Xp);
        }

        ComputePreConsumePreviewLevelWithParam(dragUnit);
        SetupPreConsumeEasingForNextLevel(dragUnit);

        ComputePreXPPreviewLevelWithParam(dragUnit);
        SetupPreXPEasingForNextLevel(dragUnit);

        Elements.ConsumeScreen_previewDataContainer.setEnabled(true);
        Elements.ConsumeScreen_CallToActionContainer.setEnabled(false);

        GameObject nextSeedPosition = null;
        foreach (GameObject position in _consumeGrid.GetSeedPositions())
        {
            if (position.GetComponentInChildren<UnitActionsController>() == null)
            {
                nextSeedPosition = position;
                break;
            }
        }

        // With no empty marker the unit goes back to the roster, and it never enters _seedUnits.
        if (nextSeedPosition == null)
        {
            this.LogError("No empty seed position available.");
            RemoveUnitFromMarker(dragUnit, true);
            return;
        }

        // The XP gain shown is the bonus with the new unit minus the bonus without it. Seeds worth
        // 300 before and 450 with the new unit show +150.
        var flytextXP = _localizationManager.Localize(CONSUME_FLY_TEXT_XP_LOC_STRING) + "\n                +" + (GetXPBonusGainedFromSeedUnits(dragUnit) - GetXPBonusGainedFromSeedUnits(null)).ToString();
        // Coefficient × (promotion level + 1), rounded to a percent. A coefficient of 0.1 and
        // promotion level 1 give 20%. A different promotion level gives 0, and no tier message
        // plays.
        int tierBonus = (int)Math.Round(GetPercentTierBonusGainedFromSeedUnit(dragUnit.Domain) * 100);
        var flyTextTierBonus = "" + _localizationManager.Localize(CONSUME_FLY_TEXT_TIER_BONUS_LOC_STRING) + "\n                +" + tierBonus.ToString() + "%";
        var flyTextFactionBonus = "" + _localizationManager.Localize(CONSUME_FLY_TEXT_FACTION_BONUS_LOC_STRING) + "\n                +" + ((int)Math.Round(GetPercentFactionBonusGainedFromSeedUnit(dragUnit.Domain) * 100)).ToString() + "%";
        var flyTextCombineBonus = "" + _localizationManager.Localize(CONSUME_FLY_TEXT_COMBINE_BONUS_LOC_STRING) + "\n                +" + ((int)Math.Round(GetPercentCombineBonusGainedFromSeedUnit(dragUnit.Domain) * 100)).ToString() + "%";

        Elements.StartCoroutine(PlayScrollingMessage(Elements.ConsumeScreen_BonusContainer, Elements.ConsumeScreen_XpBonusDescLabel, flytextXP));

        bool samePromoteCombineGroup = dragUnit.Definition.PromoteGroup == _targetUnit.Definition.PromoteGroup;
        bool sameFaction = dragUnit.Definition.Faction.SharesAnyFactionWith(_targetUnit.Definition.Faction) ||
            (dragUnit.Definition.Giant && _targetUnit.Definition.Giant);
        bool samePromotionLevel = dragUnit.Definition.PromotionLevel == _targetUnit.Definition.PromotionLevel;

        // Each message coroutine waits on _playingScrollingMessage, so the XP, tier, faction and
        // combine messages play one after another.
        if (tierBonus > 0)
        {
            Elements.StartCoroutine(PlayScrollingMessage(Elements.ConsumeScreen_TierBonusContainer, Elements.ConsumeScreen_XpTierBonusDescLabel, flyTextTierBonus));
        }

        if (sameFaction)
        {
            var commonFactionIconAsset = UnitFactionUtil.GetCommonFactionIconAsset(dragUnit.Definition, _targetUnit.Definition);
            if (!String.IsNullOrEmpty(commonFactionIconAsset))
            {
                // Loads the faction icon the two units share into the bonus image, tracking the
                // handle in _textureHandles.
                ResourceCacheUtil.LoadTextureIntoIGUIImage(commonFactionIconAsset, Elements.ConsumeScreen_FactionBonusIconImage, _textureHandles);
            }

            Elements.StartCoroutine(PlayScrollingMessage(Elements.ConsumeScreen_FactionBonusContainer, Elements.ConsumeScreen_XpFactionBonusDescLabel, flyTextFactionBonus));
        }

        if (samePromoteCombineGroup)
        {
            Elements.StartCoroutine(PlayScrollingMessage(Elements.ConsumeScreen_CombineBonus_Container, Elements.ConsumeScreen_XpCombineBonusDescLabel, flyTextCombineBonus));
        }

        _seedUnits.Add(dragUnit);

        SnapUnitToMarker(dragUnit, nextSeedPosition);

        Elements.ConsumeScreen_UnitNameLabel.label.text = LocalizationManager.Instance.Localize(_targetUnit.Definition.DefaultName);

        // The unit is already in _seedUnits here, so this total includes it.
        int addedProgress = GetAmountGainedFromConsumingSeedUnits();

        Elements.ConsumeScreen_newXpBar.SetProgress(_targetUnit.Definition.ConsumeLevelTable.GetXpForLevel(_targetUnit.Domain.ConsumeLevel),
                                                    _targetUnit.Definition.ConsumeLevelTable.GetXpForLevel(IsMaxConsumeLevel(_targetUnit.Domain) ? _targetUnit.Domain.ConsumeLevel:_targetUnit.Domain.ConsumeLevel + 1),
                                                    _targetUnit.Domain.ConsumeXP + addedProgress);
    }

    /// <summary>
    /// Base worth comes from the giant or standard table at index rarity - 1. With the multiplier
    /// enabled it is scaled and rounded, so 100 × 1.25 gives 125.
    /// </summary>
    private int GetConsumeXPBaseWorth(UnitDO unit)
    {
        int baseWorth = 0;
        if (unit.UnitDef.Giant)
        {
            baseWorth = _domain.Player.ConsumeXpBaseWorthGiant[unit.UnitDef.Rarity - 1];
        }
        else
        {
            baseWorth = _domain.Player.ConsumeXpBaseWorthStandard[unit.UnitDef.Rarity - 1];
        }

        if (Config.Instance.GetConsumeXpMultiplierEnabled())
        {
            return (int)Math.Round((double)((float)baseWorth * unit.UnitDef.ConsumeXpWorthMultiplier));
        }
        else
        {
            return baseWorth;
        }
    }

    /// <summary>
    /// Sums each counted unit's own XP plus its rarity bonus. In consume-multiple mode the matching
    /// roster UUIDs are counted and addedUnit is ignored.
    /// </summary>
    private int GetXPBonusGainedFromSeedUnits(UnitDragObject addedUnit = null)
    {
        List<UnitDO> units = new List<UnitDO>();

        if (_consumeMultipleType == MessageView.ConsumeMultipleType.NONE)
        {
            foreach (UnitDragObject seedUnit in _seedUnits)
            {
                units.Add(seedUnit.Domain);
            }

            if (addedUnit != null)
            {
                units.Add(addedUnit.Domain);
            }
        }
        else
        {
            foreach (string consumeMultipleUUID in _consumeMultipleUUIDs)
            {
                units.Add(_domain.Roster.GetUnitByUuid(consumeMultipleUUID));
            }
        }

        int xpBonus = 0;
        foreach (UnitDO unit in units)
        {
            xpBonus += GetXPBonusGainedFromSeedUnit(unit);
        }

        return xpBonus;
    }

    /// <summary>
    /// The seed's current XP plus a fixed bonus from the giant or standard table at index rarity -
    /// 1.
    /// </summary>
    private int GetXPBonusGainedFromSeedUnit(UnitDO unit)
    {
        int xp = 0;
        xp = unit.Xp;

        if (unit.UnitDef.Giant)
        {
            xp += _domain.Player.ConsumeLevelXpBonusWorthGiant[unit.UnitDef.Rarity - 1];
        }
        else
        {
            xp += _domain.Player.ConsumeLevelXpBonusWorthStandard[unit.UnitDef.Rarity - 1];
        }
        
        return xp;
    }

    /// <summary>
    /// Applies only when the seed and target have the same promotion level. A higher level gives a
    /// larger bonus.
    /// </summary>
    private float GetPercentTierBonusGainedFromSeedUnit(UnitDO unit)
    {
        float percent = 0.0f;

        bool samePromotionLevel = unit.UnitDef.PromotionLevel == _targetUnit.Definition.PromotionLevel;
        if (samePromotionLevel)
        {
            percent = _domain.Player.ConsumeSamePromoteLevelBonusCoefficient*(unit.UnitDef.PromotionLevel + 1);
        }

        return percent;
    }

    /// <summary>
    /// Applies when the two share any faction, or when both are giants.
    /// </summary>
    private float GetPercentFactionBonusGainedFromSeedUnit(UnitDO unit)
    {
        float percent = 0.0f;

        bool sameFaction = unit.UnitDef.Faction.SharesAnyFactionWith(_targetUnit.Definition.Faction);
        if (sameFaction || (unit.UnitDef.Giant && (_targetUnit.Definition.Giant)))
        {
            percent = _domain.Player.ConsumeSameFactionBonusCoefficient;
        }

        return percent;
    }

    /// <summary>
    /// Applies for the same promote group, or for consume groups that are both set and equal. A
    /// missing consume group on either side never matches.
    /// </summary>
    private float GetPercentCombineBonusGainedFromSeedUnit(UnitDO unit)
    {
        float percent = 0.0f;

        bool samePromoteGroup = unit.UnitDef.PromoteGroup == _targetUnit.Definition.PromoteGroup;
        bool sameConsumeGroup = (unit.UnitDef.ConsumeGroup == null) || (_targetUnit.Definition.ConsumeGroup == null)
            ? false
            : unit.UnitDef.ConsumeGroup.Equals(_targetUnit.Definition.ConsumeGroup);
        if (samePromoteGroup || sameConsumeGroup)
        {
            percent = _domain.Player.ConsumeSamePromoteGroupBonusCoefficient;
        }

        return percent;
    }

    /// <summary>
    /// A seed in the target's group is worth (its promotion level + 1) tiers, capped at the tiers
    /// left before max. The running promotion level is passed by ref, so earlier seeds use up
    /// tiers. Target level 0, max 3: a level-1 seed gives 2 tiers, and a second one is capped to 1.
    /// The gain is the XP between the consume levels that unlock the old and the new tier, plus 1
    /// level.
    /// </summary>
    private int GetAmountGainedFromCombiningWithSeedUnit(UnitDO unit, ref int targetPromotionLevel)
    {
        int percentToUnitDesignTier = 0;

        int remainingTiers = _targetUnit.Definition.MaxPromotionLevel - targetPromotionLevel;
        int amount = 0;
        var targetDef = _targetUnit.Definition;

        bool samePromoteGroup = unit.UnitDef.PromoteGroup == _targetUnit.Definition.PromoteGroup;
        bool sameConsumeGroup = (unit.UnitDef.ConsumeGroup == null) || (_targetUnit.Definition.ConsumeGroup == null)
            ? false
            : unit.UnitDef.ConsumeGroup.Equals(_targetUnit.Definition.ConsumeGroup);
        if (samePromoteGroup || sameConsumeGroup)
        {
            percentToUnitDesignTier = unit.UnitDef.PromotionLevel + 1;

            if (percentToUnitDesignTier >= remainingTiers)
            {
                percentToUnitDesignTier = remainingTiers;
            }

            // if the consume group is the match and this unit's priority is higher than
            // the target unit, promote the target unit up to this unit
            if (sameConsumeGroup && unit.UnitDef.ConsumePriority > _targetUnit.Definition.ConsumePriority)
            {
                // Climbs the seed definition's PromoteTo chain by the promotion gap, stopping at
                // the max. The tables of the definition it reaches price this seed. A zero or
                // negative gap leaves the seed's own definition.
                int tiersToPromote = _targetUnit.Definition.PromotionLevel - unit.UnitDef.PromotionLevel;
               var newUnitDef = _domain.UnitDefinitions.FindUnitDefinition(unit.UnitDef.Id);
                for (int i = 0; i < tiersToPromote; ++i)
                {
                    if (newUnitDef.PromotionLevel < newUnitDef.MaxPromotionLevel)
                    {
                        newUnitDef = _domain.UnitDefinitions.FindUnitDefinition(newUnitDef.PromoteTo);
                    }
                }

                targetDef = newUnitDef;
            }

            if (percentToUnitDesignTier > 0)
            {
                ConsumeProgressionTableDO progression = targetDef.ConsumeProgressionTable;
                XpTableDO levelXpTable = targetDef.ConsumeLevelTable;

                int startAmount = levelXpTable.GetXpForLevel(progression.GetLevelForPromotionLevel(targetPromotionLevel) + 1);
                int endAmount = levelXpTable.GetXpForLevel(progression.GetLevelForPromotionLevel(targetPromotionLevel + percentToUnitDesignTier) + 1);

                amount +=  (endAmount - startAmount);
            }

            targetPromotionLevel += percentToUnitDesignTier;
        }

        return amount;
    }

    /// <summary>
    /// Picks the counted units the same way as the XP bonus. The running promotion level starts at
    /// the target's and is shared across units in order, so earlier seeds claim the combine tiers
    /// first.
    /// </summary>
    private int GetAmountGainedFromConsumingSeedUnits(UnitDragObject addedUnit = null)
    {
        List<UnitDO> units = new List<UnitDO>();

        if (_consumeMultipleType == MessageView.ConsumeMultipleType.NONE)
        {
            foreach (UnitDragObject seedUnit in _seedUnits)
            {
                units.Add(seedUnit.Domain);
            }

            if (addedUnit != null)
            {
                units.Add(addedUnit.Domain);
            }
        }
        else
        {
            foreach (string consumeMultipleUUID in _consumeMultipleUUIDs)
            {
                units.Add(_domain.Roster.GetUnitByUuid(consumeMultipleUUID));
            }
        }

        int consumeAmount = 0;
        int targetPromotionLevel = _targetUnit.Definition.PromotionLevel;
        foreach (UnitDO unit in units)
        {
            consumeAmount += GetAmountFromConsumingUnit(unit, ref targetPromotionLevel);
        }

        return consumeAmount;
    }

    /// <summary>
    /// Combine gain, plus base worth × (1 + tier + faction + combine percents), rounded. A base of
    /// 100 with 0.2, 0.1 and 0.25 adds 155.
    /// </summary>
    private int GetAmountFromConsumingUnit(UnitDO unit, ref int targetPromotionLevel)
    {
        int amount = 0;
        amount += GetAmountGainedFromCombiningWithSeedUnit(unit, ref targetPromotionLevel);

        float baseValue = 0; //extra amount for Bonus
        float percentBonus = 0;

        //Method calls to calculate bonus amounts for same-group, promote group, and faction bonuses
        baseValue = GetConsumeXPBaseWorth(unit);
        percentBonus += GetPercentTierBonusGainedFromSeedUnit(unit);
        percentBonus += GetPercentFactionBonusGainedFromSeedUnit(unit);
        percentBonus += GetPercentCombineBonusGainedFromSeedUnit(unit);

        baseValue = baseValue + (baseValue * percentBonus);
        amount += (int)Math.Round(baseValue);
        
        return (amount);
    }

    /// <summary>
    /// Handles a unit dragged back to the roster. It leaves consume-multiple mode and stops the fly
    /// text. Returning the target clears the whole board and both previews. Returning a seed puts
    /// it back in the squad if it had been taken out, removes it, and either hides the preview or
    /// recomputes it.
    /// </summary>
    private void HandleReleaseUnitInRoster()
    {
        ClearConsumeMultipleData();
        StopFlyText();
        UnitDragObject dragUnit = GetRelevantDragUnit();
        if (dragUnit == null)
        {
            return;
        }

        Elements.ConsumeScreen_MaxedLevel.enabled = false;
        Elements.ConsumeScreen_levelXpIncreasedLabel.enabled = false;

        if (_targetUnit != null && dragUnit.Domain.UUID == _targetUnit.Domain.UUID)
        {
            //If we have released a Target Unit back to the roster, reset the whole screen back to its start-up state.
            ClearBoard(true, true);
            Elements.ConsumeScreen_previewNewConsumeXpBar.SetProgress(0, 1, 0);
            StopPreConsumeEasing();
            Elements.ConsumeScreen_previewNewXpBar.SetProgress(0, 1, 0);
            StopPreXPEasing();
        }
        else
        {
            UnitDragObject unit = _seedUnits.Find(delegate (UnitDragObject testUnit) { return testUnit.Domain.UUID == dragUnit.Domain.UUID; });
            if (unit != null)
            {
                var unitInQuestion = _seedsRemovedFromRoster.Find(current => current.Domain.UUID == dragUnit.Domain.UUID);
                if (unitInQuestion != null)
                {
                    ReturnSeedToSquad(unitInQuestion);
                    _seedsRemovedFromRoster.Remove(unitInQuestion);
                }

                _seedUnits.Remove(unit);

                // Shows the call-to-action only after the preview container's fade-out has
                // finished, plus EXTRA_PREVIEW_CONTAINER_ANIMATION_WAIT.
                if (_seedUnits.Count == 0 && _targetUnit == null)
                {
                    Elements.ConsumeScreen_previewDataContainer.enabled = false;
                    iGUIOpacityAnimation opacityAnimationItem = Elements.ConsumeScreen_previewDataContainer.GetComponent<iGUIOpacityAnimation>();
                    if (opacityAnimationItem != null)
                    {
                        // To avoid a texture flash once we've finished tweening the element offscreen, we need to wait out the rest of the tween and then set the CallToAction text
                        Elements.StartCoroutine(WaitAndExecute(opacityAnimationItem.time+EXTRA_PREVIEW_CONTAINER_ANIMATION_WAIT, (() =>
                        {
                            Elements.ConsumeScreen_CallToActionContainer.setEnabled(true);
                        })));
                    }
                    else
                    {
                        Elements.ConsumeScreen_CallToActionContainer.setEnabled(true);
                    }

                    Elements.ConsumeScreen_callToActionText.label.text = _localizationManager.Localize(CONSUME_CTA_SEEDS_LOC_STRING);
                }
                else if (_targetUnit != null)
                {
                    HandleConsumeXPAnimationAfterRemovingSeedUnit();
                    HandleXPAnimationAfterRemovingSeedUnit();
                }
            }
        }

        RemoveUnitFromMarker(dragUnit, true);
        UpdateActionButtonState();
    }

    /// <summary>
    /// Recomputes a preview after seeds leave. The new XP is clamped to the XP for max level, which
    /// is then treated as max - 1 (at least 1). If the bar is below the new value, it eases forward
    /// from where it is. Otherwise it snaps down and sets loops to previewLevel - level. A target
    /// at level 2 whose bar showed level 4 and now projects level 3 snaps to the level-3 range with
    /// loops 1.
    /// </summary>
    private void HandleXPPreviewAnimationAfterRemovingSeedUnit(int level, int maxLevel, int xp, XpTableDO levelTable, ref int previewLevel, ref int easingLoops, 
        StopPreviewEasing stopEasing, SetupPreviewEasing setupEasingForNextLevel, iGUICGProgressBar animatingProgressBar,
        iGUICGProgressBar currentXPBar, ComputeGainFromConsumingSeedUnits computeGainFromSeedUnits, Action recomputePreviewLevel,
        Action completedCallback, PreviewXPAndLevelRecomputedAfterRemovingSeed onXPAndLevelRecomputed)
    {
        float currentValue = animatingProgressBar.Value;

        int modifiedXp = xp + computeGainFromSeedUnits(null);
        int modifiedLevel;

        int maxPreviewXP = levelTable.GetXpForLevel(maxLevel);

        if (modifiedXp > maxPreviewXP)
        {
            modifiedXp = maxPreviewXP;
            modifiedLevel = Math.Max(maxLevel - 1, 1);
        }
        else
        {
            modifiedLevel = levelTable.GetLevelForXp(modifiedXp);
        }

        if (currentValue < modifiedXp)
        {
            // This will need to ease from the new preview level to the new XP they're going to have with the current seeds on the screen.
            recomputePreviewLevel();
            setupEasingForNextLevel(null, false);
        }
        else
        {
            stopEasing(false);

            // Immediately set animating xp bar to new end values, there is no reason to visually pan
            animatingProgressBar.SetProgress(levelTable.GetXpForLevel(modifiedLevel), levelTable.GetXpForLevel(modifiedLevel + 1), modifiedXp);
            animatingProgressBar.refreshRect();
            previewLevel = modifiedLevel;

            easingLoops = previewLevel - level;

            if (onXPAndLevelRecomputed != null)
            {
                onXPAndLevelRecomputed(modifiedLevel, modifiedXp);
            }

            // When the preview falls back to the current level, the current bar is also reset to
            // that level's range.
            if (modifiedLevel == level)
            {
                currentXPBar.SetProgress(levelTable.GetXpForLevel(level), levelTable.GetXpForLevel(level + 1), xp);
                currentXPBar.refreshRect();
            }
        }

        if (completedCallback != null)
        {
            completedCallback();
        }
    }

    /// <summary>
    /// Consume version. The recompute callback updates the aspiration window and the unlock icon
    /// for the new preview level.
    /// </summary>
    private void HandleConsumeXPAnimationAfterRemovingSeedUnit()
    {
        UnitDO unit = _targetUnit.Domain;
        HandleXPPreviewAnimationAfterRemovingSeedUnit(unit.ConsumeLevel, unit.UnitDef.ConsumeLevelTable.MaxLevel, unit.ConsumeXP, unit.UnitDef.ConsumeLevelTable, ref _preConsumePreviewLevel, 
            ref _preConsumeEasingLoops, StopPreConsumeEasing, SetupPreConsumeEasingForNextLevel, Elements.ConsumeScreen_previewNewConsumeXpBar, 
            Elements.ConsumeScreen_previewOldConsumeXpBar, GetAmountGainedFromConsumingSeedUnits, ComputePreConsumePreviewLevel, null, 
            (newTargetLevel, newTargetXP) => { _aspirationUnlockWindow.OnConsumeXPChanged(newTargetXP, _targetUnit.Domain.ConsumeXP); DisplayConsumePreviewIconAndText(_targetUnit.Domain, newTargetLevel); });
    }

    /// <summary>
    /// Hero XP version. The completion callback refreshes the level labels.
    /// </summary>
    private void HandleXPAnimationAfterRemovingSeedUnit()
    { 
        UnitDO unit = _targetUnit.Domain;
        HandleXPPreviewAnimationAfterRemovingSeedUnit(unit.Level, unit.UnitDef.MaxLevel, unit.Xp, unit.UnitDef.LevelTable, ref _preXPPreviewLevel, 
            ref _preXPEasingLoops, StopPreXPEasing, SetupPreXPEasingForNextLevel, Elements.ConsumeScreen_previewNewXpBar, 
            Elements.ConsumeScreen_previewOldXpBar, GetXPBonusGainedFromSeedUnits, ComputePreXPPreviewLevel,
            () => { UpdatePreviewLevelXPLabels(_targetUnit.Domain); }, null);
    }

    /// <summary>
    /// Runs the callback after a delay, as a coroutine on Elements. StopFlyText stops it along with
    /// the rest.
    /// </summary>
    private IEnumerator WaitAndExecute(float delay, Action callback)
    {
        yield return new WaitForSeconds(delay);
        callback();
    }

    /// <summary>
    /// Does nothing before initialization. The action buttons need at least one seed, the hero nav
    /// bar shows only with none, and the grid bindings follow the seed list.
    /// </summary>
    private void UpdateActionButtonState()
    {
        if (!Initialized)
        {
            return;
        }

        Elements.ConsumeScreen_CancelButton.enabled = !_isShowingResults;
        Elements.ConsumeScreen_trainButton.enabled = !_isShowingResults;
        Elements.ConsumeScreen_trainMultipleButton.enabled = !_isShowingResults;
        Elements.ActionButtons.Enabled = _seedUnits.Count > 0;

        _navBar.ShowHeroScreenNavBar(_seedUnits.Count == 0);
        _consumeGrid.UpdateUnitBindings(_seedUnits);
    }

    /// <summary>
    /// Only records that a tap happened. The string argument is not read.
    /// </summary>
    private void HandleUnitItemClicked(string callback)
    {
        _unitItemClicked = true;
    }

    /// <summary>
    /// Returns early while the tutorial controls input. With no stamina it opens the stamina
    /// purchase popup. Otherwise it clears the board, keeping the camera, and enters PVP
    /// matchmaking.
    /// </summary>
    private void OnTrainPVPButtonClicked(iGUIElement element)
    {
        if (FTUEManager.Instance.IsFtueOverridingInput())
        {
            return;
        }

        _isShowingResults = false;
        AudioPoolSystem.Instance.PlayUIBigButtonClick();
        if (_domain.Player.Stamina < 1)
        {
            UIC.ShowView<BuyStaminaPopupView>(null);
        }
        else
        {
            ClearBoard(true, false);
            Hashtable inTransitionInfo = new Hashtable();
            inTransitionInfo.Add("battleMode", BattleMode.PVP);
            StateController.Instance.EnterState<BattleMatchmakingScreenState>(inTransitionInfo, BusyOverlay.BusyOverlayMode.rotatingTips);
        }
    }

    /// <summary>
    /// Goes to the main screen and asks it to open the PVE hub popup.
    /// </summary>
    private void OnTrainPVEButtonClicked(iGUIElement element)
    {
        if (FTUEManager.Instance.IsFtueOverridingInput())
        {
            return;
        }

        AudioPoolSystem.Instance.PlayUIBigButtonClick();
        Hashtable hashtable = new Hashtable();
        hashtable.Add("initMainScreenPopup", "SHOW_PVE_HUB_KEY");
        _stateController.EnterState<MainScreenState>(hashtable, BusyOverlay.BusyOverlayMode.rotatingTips);
    }

    /// <summary>
    /// The null default lets the back button and the tutorial call this without a button.
    /// </summary>
    private void OnTrainHeroesButtonClicked(iGUIElement element = null)
    {
        if (FTUEManager.Instance.IsFtueOverridingInput())
        {
            return;
        }

        _navBar.ShowHeroScreenNavBar(true);
        AudioPoolSystem.Instance.PlayUIBigButtonClick();
        StateController.Instance.EnterState<EditFormationScreenState>(null, BusyOverlay.BusyOverlayMode.disabled);
    }

    /// <summary>
    /// Starts another consume on the same target. The UUID and page are read first because the
    /// roster is rebuilt. UpdateScreenReadyForTraining then drops the old target, since no tap flag
    /// is set, and ClearBoard resets the board. The target is then found again by UUID among the
    /// new drag objects and placed.
    /// </summary>
    private void OnTrainAgainButtonClicked(iGUIElement element)
    {
        _navBar.ShowHeroScreenNavBar(true);
        AudioPoolSystem.Instance.PlayUIButtonClick();

        _unitDetails.StopAnimatedUnitLevelUp();
        Elements.ConsumeScreen_UnitDetailsContainer.setPositionAndSize(UNIT_DETAILS_CENTER_POSITION);
        Elements.ConsumeScreen_UnitDetailsContainer.setEnabled(false);
        Elements.ConsumeScreen_xpDataContainer.enabled = false;
        Elements.ConsumeScreen_previewDataContainer.enabled = false;
        
        string uuid = _targetUnit.Domain.UUID;
        int currentPageIndex = _dragUnits.CurrentPageIndex;
        GetRosterSucceeded(false);
        Elements.PaginatedGrid.ShowPage(currentPageIndex, false);

        UpdateScreenReadyForTraining();
        ShowRosterPanel();
        ClearBoard(true, true);

        UnitDragObject foundUnit = _dragUnits.FindUnitDragObject(uuid);
        PlaceTargetUnit(foundUnit);
        _unitJustConsumed = false;
    }

    /// <summary>
    /// Callback from the tutorial's reactive training overlay. Restores the nav bar, the badge and
    /// roster scrolling.
    /// </summary>
    public void Reveal()
    {
        _navBar.ShowHeroScreenNavBar(true);
        _navBar.ShowGalleryBadge(_domain.UnitDefinitions.GetNumberOfNewUnitsToShowOnBadgeString());
        _isScrollingLocked = false;
    }

    /// <summary>
    /// Hides the nav bar and locks scrolling while the tutorial overlay is up. Reveal undoes both.
    /// </summary>
    private void OnInfoButtonClicked(iGUIElement element)
    {
        _navBar.ShowHeroScreenNavBar(false);
        _isScrollingLocked = true;
        AudioPoolSystem.Instance.PlayUIInfoSound();
        FTUEManager.Instance.ShowReactiveTraining(Reveal);
    }

    /// <summary>
    /// Tells the pack opening screen to return here, adding the key only when it is absent. Input
    /// is unblocked once the store popup is ready.
    /// </summary>
    private void OnStoreButtonClicked(iGUIElement element)
    {
        AudioPoolSystem.Instance.PlayUIBigButtonClick();
        if (!_domain.PackOpenTransitionInfo.TransitionInfo.ContainsKey("PackOpeningScreenView.ReturnToConsumeScreen"))
        {
            _domain.PackOpenTransitionInfo.TransitionInfo.Add("PackOpeningScreenView.ReturnToConsumeScreen", true);
        }
        UIC.ShowView<StoreTabsPopupView>(onReadyToShowCallback: (view, result) => UnblockInput(), busyOverlayMode : BusyOverlay.BusyOverlayMode.darkenedScreen);
    }

    private void OnViewAllDuringPreviewClicked(iGUIElement caller = null)
    {
        // This is to deal with the edgecase with how we handle toggling visibility for this window state when we're leaving the aspirational window open when consuming new units
        // without closing & opening it.
        UIC.ClearScrimOpacityOverride();
        // Preview phase of the aspiration window, toggled open or closed.
        ToggleAspirationConsumeRewardWindow(ConsumeScreenElements.AspirationalUnlockWindowPlacementPhase.Preview);
    }

    private void OnViewAllDuringCelebrationClicked(iGUIElement caller = null)
    {
        ToggleAspirationConsumeRewardWindow(ConsumeScreenElements.AspirationalUnlockWindowPlacementPhase.Celebration);
    }

    /// <summary>
    /// Toggles between hidden and shown at the placement for the given phase.
    /// </summary>
    private void ToggleAspirationConsumeRewardWindow(ConsumeScreenElements.AspirationalUnlockWindowPlacementPhase phase)
    {
        if (_aspirationUnlockWindow.IsVisible())
        {
            HideAspirationWindow();
        }
        else
        {
            ShowAspirationalWindowInPhase(phase);
        }
    }

    /// <summary>
    /// Shows the details contents again after results, and turns off both view-all buttons. In
    /// consume-multiple mode the confirm message opens again, because the window was opened from
    /// that message.
    /// </summary>
    public void AspirationWindowHidden()
    {
        if (_isShowingResults)
        {
            _unitDetails.ShowContents();
        }

        Elements.ConsumeScreen_ViewAllButtonPreview.Active = false;
        Elements.ConsumeScreen_ViewAllButtonCelebration.Active = false;

        if (_consumeMultipleType != MessageView.ConsumeMultipleType.NONE)
        {
            ShowConsumeMultipleConfirm();
        }
    }

    /// <summary>
    /// Hides the details contents while results are shown, and turns on both view-all buttons.
    /// </summary>
    public void AspirationWindowShown()
    {
        if (_isShowingResults)
        {
            _unitDetails.HideContents();
        }

        Elements.ConsumeScreen_ViewAllButtonPreview.Active = true;
        Elements.ConsumeScreen_ViewAllButtonCelebration.Active = true;
    }

    /// <summary>
    /// The nav bar handlers play a click and change state, keeping the existing busy overlay.
    /// </summary>
    private void OnFortify()
    {
        AudioPoolSystem.Instance.PlayUIBigButtonClick();
        StateController.Instance.EnterState<FortifyScreenState>(null, BusyOverlay.BusyOverlayMode.existing);
    }

    private void OnEditFormation()
    {
        AudioPoolSystem.Instance.PlayUIBigButtonClick();
        StateController.Instance.EnterState<EditFormationScreenState>(null, BusyOverlay.BusyOverlayMode.existing);
    }

    private void OnRunes()
    {
        AudioPoolSystem.Instance.PlayUIBigButtonClick();
        StateController.Instance.EnterState<RunesScreenState>(null, BusyOverlay.BusyOverlayMode.existing);
    }

    private void OnGallery()
    {
        AudioPoolSystem.Instance.PlayUIBigButtonClick();

        UIC.ShowView<GalleryPopupView>(onReadyToShowCallback: OnGalleryPopupViewReady, busyOverlayMode : BusyOverlay.BusyOverlayMode.darkenedScreen);
    }

    /// <summary>
    /// Unblocks the input held by the nav bar's async action, and flags the popup so UIC_Update can
    /// restore the nav bar when it closes.
    /// </summary>
    private void OnGalleryPopupViewReady(IView view, bool result)
    {
        UnblockInput();
        _wasGalleryViewShown = true;
    }

    /// <summary>
    /// Roster portraits on this screen show the squad badge, the next consume unlock icon and a
    /// gray consume progress bar in place of the level. At max consume level the bar runs from 0 to
    /// the max level's XP, so it shows full.
    /// </summary>
    protected override void SetUnitPortraitData(UnitDragObject unit)
    {
        base.SetUnitPortraitData(unit);
        UnitSmartElements elements = unit.Elements;
        elements.InSquadImage.enabled = _domain.Squads.IsInAnySquad(unit.Domain);
        elements.UnitPromoteIcon.enabled = false;
        elements.ProgressBarContainer.enabled = true;
        elements.LevelContainer.enabled = false;
        elements.CritImage.enabled = true;

        Texture texture;
        string text;
        ConsumeUnlockType unlockType = ConsumeUnlockType.NONE;
        GetUnlockableImageAndText(unit.Domain, unit.Domain.ConsumeLevel, out texture, out text, out unlockType);

        elements.CritImage.image = texture;

        int displayedConsumeLevel = unit.Domain.ConsumeLevel;
        int progressBarStartValue;
        int progressBarEndValue;

        if (IsMaxConsumeLevel(unit.Domain))
        {
            progressBarStartValue = 0;
            progressBarEndValue = unit.Domain.UnitDef.ConsumeLevelTable.GetXpForLevel(displayedConsumeLevel);
        }
        else
        {
            progressBarStartValue = unit.Domain.UnitDef.ConsumeLevelTable.GetXpForLevel(displayedConsumeLevel);
            progressBarEndValue = unit.Domain.UnitDef.ConsumeLevelTable.GetXpForLevel(displayedConsumeLevel + 1);
        }

        elements.UseGrayProgressBar();
        elements.SetProgressBarValue(progressBarStartValue, progressBarEndValue, unit.Domain.ConsumeXP);
    }

    /// <summary>
    /// The unlock stat is one-based and the slot table is zero-based, so stat 1 gives slot 0.
    /// </summary>
    private FortifySlotType GetFortifySlotType(UnitDO unitDO, int fortifySlotIndex)
    {
        return unitDO.UnitDef.FortifyDefinitionTable.FindSlotAtIndex(fortifySlotIndex-1).Type;
    }

    /// <summary>
    /// Returns NONE when the unit, its definition or its progression table is missing.
    /// </summary>
    private ConsumeUnlockType GetNextConsumeUnlockForLevel(UnitDO unitDO, int consumeLevel)
    {
        return (unitDO == null || unitDO.UnitDef == null || unitDO.UnitDef.ConsumeProgressionTable == null
            ? ConsumeUnlockType.NONE : unitDO.UnitDef.ConsumeProgressionTable.getNextUnlockType(consumeLevel));
    }

    /// <summary>
    /// Fades the details panel in from 0 to 1 opacity over 0.2 seconds.
    /// </summary>
    protected override void ShowUnitDetails(UnitDO unit)
    {
        Elements.ConsumeScreen_UnitDetailsCloseButton.enabled = true;
        Elements.ConsumeScreen_UnitDetailsContainer.enabled = true;
        Elements.ConsumeScreen_UnitDetailsContainer.setOpacity(0.0f);
        Elements.ConsumeScreen_UnitDetailsContainer.fadeTo(1.0f, 0.2f, iTweeniGUI.EaseType.spring);
        _unitDetails.ShowSpecificUnit(unit, false);
    }

    /// <summary>
    /// A tap on the gear slots does not close the panel, and an open gear detail closes on its own
    /// first. Only otherwise is the whole panel hidden.
    /// </summary>
    protected override void OnCloseUnitDetails(iGUIElement element = null)
    {
        if (_unitDetails.enabled)
        {
            // Flips the mouse y so the tap test uses top-left coordinates. On a 1080-pixel screen
            // a mouse y of 100 becomes 980.
            Vector2 pos = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
            if (_unitDetails.IsTapOnGearSlots(pos))
            {
                return;
            }

            if (_unitDetails.GearDetailsVisible)
            {
                _unitDetails.CloseGearDetails();
                return;
            }
        }

        Elements.ConsumeScreen_UnitDetailsCloseButton.enabled = false;
        Elements.ConsumeScreen_UnitDetailsContainer.enabled = false;
        OnClearUnitDetails();
    }

    /// <summary>
    /// Suppresses tooltips that do not belong to the details panel while it is open, and all
    /// tooltips while the tutorial controls input.
    /// </summary>
    public override bool IsTooltipShouldBeShown()
    {
        if (IsUnitDetailsEnabled() && !_unitDetails.IsCurrentTooltipBelongsToUnitSmart())
        {
            return false;
        }

        if (FTUEManager.Instance.IsFtueOverridingInput())
        {
            return false;
        }

        return base.IsTooltipShouldBeShown();
    }

    protected override bool IsUnitDetailsEnabled()
    {
        return Elements.ConsumeScreen_UnitDetailsContainer.enabled;
    }
    
    /// <summary>
    /// Ignored while a message is showing, so a confirmation cannot be left behind.
    /// </summary>
    private void OnHome()
    {
        if (_messageManager.IsMessageShowing())
        {
            return;
        }

        ClearBoard(true, true);
        StateController.Instance.EnterState<MainScreenState>(null, BusyOverlay.BusyOverlayMode.rotatingTips);
    }

    private void Unload()
    {
    }

    /// <summary>
    /// Before results it disables dragging, hides the roster and starts the squad save and consume
    /// chain. After results it leaves for the main screen.
    /// </summary>
    private void OnTrainButtonClicked(iGUIElement caller = null)
    {
        AudioPoolSystem.Instance.PlayUIButtonClick();

        if (!_isShowingResults)
        {
            draggingEnabled = false;
            ShowRosterPanel(false);
            SaveSquadAndTrain();
            StopFlyText();
            HideAspirationWindow();
        }
        else
        {
            StateController.Instance.EnterState<MainScreenState>(null, BusyOverlay.BusyOverlayMode.disabled);
        }
    }

    /// <summary>
    /// Returns to normal mode: the placed seeds count again and the snapshot is dropped.
    /// </summary>
    private void ClearConsumeMultipleData()
    {
        _consumeMultipleType = MessageView.ConsumeMultipleType.NONE;
        _consumeMultipleUUIDs.Clear();
        _consumeMultipleSeeds = null;
        _consumeMultipleCounts = null;
    }

    /// <summary>
    /// Snapshots the placed seeds with every match count at zero.
    /// </summary>
    private void SetConsumeMultipleData()
    {
        _consumeMultipleSeeds = new UnitDO[_seedUnits.Count];
        _consumeMultipleCounts = new int[_seedUnits.Count];
        
        int count = 0;
        foreach (UnitDragObject seedUnit in _seedUnits)
        {
            _consumeMultipleSeeds[count] = seedUnit.Domain;
            _consumeMultipleCounts[count] = 0;
            count++;
        }
    }

    /// <summary>
    /// Opens the type chooser and takes a fresh snapshot. A type is set only when one of the
    /// chooser callbacks runs.
    /// </summary>
    private void OnConsumeMultipleButtonClicked(iGUIElement caller = null)
    {
        UIC.SetScrimOpacityOverride(CONSUME_MULTIPLE_OPACITY_OVERRIDE);

        _messageManager.ShowConsumeMultipleTypeMessage(OnConsumeMultipleTypeIdenticalClicked,
                OnConsumeMultipleTypeRarityClicked, OnConsumeMultipleTypeFactionClicked, OnConsumeMultipleTypeCancelClicked);

        ClearConsumeMultipleData();
        SetConsumeMultipleData();
    }

    private void OnConsumeMultipleTypeIdenticalClicked()
    {
        _consumeMultipleType = MessageView.ConsumeMultipleType.IDENTICAL;
        ShowConsumeMultipleConfirm();
    }

    private void OnConsumeMultipleTypeRarityClicked()
    {
        _consumeMultipleType = MessageView.ConsumeMultipleType.RARITY;
        ShowConsumeMultipleConfirm();
    }

    private void OnConsumeMultipleTypeFactionClicked()
    {
        _consumeMultipleType = MessageView.ConsumeMultipleType.FACTION;
        ShowConsumeMultipleConfirm();
    }

    private void OnConsumeMultipleTypeCancelClicked()
    {
        ClearConsumeMultipleData();
    }

    /// <summary>
    /// IDENTICAL compares definition ids, RARITY compares rarities, and FACTION needs both an equal
    /// faction value and an equal rarity. NONE or a missing unit is never a match.
    /// </summary>
    private bool IsConsumeMultipleMatch(UnitDO unitA, UnitDO unitB)
    {
        if (unitA == null || unitB == null)
        {
            return false;
        }

        switch (_consumeMultipleType)
        {
            case MessageView.ConsumeMultipleType.IDENTICAL:
                return unitA.UnitDef.Id.Equals(unitB.UnitDef.Id);
            case MessageView.ConsumeMultipleType.RARITY:
                return unitA.UnitDef.Rarity.Equals(unitB.UnitDef.Rarity);
            case MessageView.ConsumeMultipleType.FACTION:
                return unitA.UnitDef.Faction.Value.Equals(unitB.UnitDef.Faction.Value) && unitA.UnitDef.Rarity.Equals(unitB.UnitDef.Rarity);
        }

        return false;
    }

    /// <summary>
    /// Gathers every roster unit that is outside all squads and is not the target. A unit with gear
    /// or fortify children counts only if it is one of the placed seeds. Each unit counts toward
    /// the first seed it matches. The snapshot is retaken first, so reopening after the aspiration
    /// window does not double the counts. Then both previews run on the gathered units.
    /// </summary>
    private void ShowConsumeMultipleConfirm()
    {
        UIC.SetScrimOpacityOverride(CONSUME_MULTIPLE_OPACITY_OVERRIDE);

        HashSet<string> ignoredUUIDs = new HashSet<string>();
        foreach (UnitDO seedUnit in _consumeMultipleSeeds)
        {
            ignoredUUIDs.Add(seedUnit.UUID);
        }

        _consumeMultipleUUIDs.Clear();
        SetConsumeMultipleData();

        IEnumerable<UnitDO> units = _domain.Roster.Units;
        foreach (UnitDO unit in units)
        {
            if (_domain.Squads.IsInAnySquad(unit) || _targetUnit.Domain.UUID.Equals(unit.UUID))
            {
                continue;
            }

            if (unit.FortifyTable.HasAnyFortifySlotsWithChildren || unit.HasGearEquipped)
            {
                if (!ignoredUUIDs.Contains(unit.UUID))
                {
                    continue;
                }
            }

            for (int i = 0; i < _consumeMultipleSeeds.Length; i++)
            {
                if (IsConsumeMultipleMatch(unit, _consumeMultipleSeeds[i]))
                {
                    _consumeMultipleUUIDs.Add(unit.UUID);
                    _consumeMultipleCounts[i]++;
                    break;
                }
            }
        }

        ComputePreConsumePreviewLevelWithParam(null);
        SetupPreConsumeEasingForNextLevel();

        ComputePreXPPreviewLevelWithParam();
        SetupPreXPEasingForNextLevel();

        _messageManager.ShowConsumeMultipleConfirmMessage(_consumeMultipleType, _consumeMultipleSeeds,
                _consumeMultipleCounts, OnConsumeMultipleConfirmClicked, OnConsumeMultipleCancelClicked,
                () => OnViewAllDuringPreviewClicked());
    }

    /// <summary>
    /// Clears the scrim and starts the consume with the gathered UUIDs.
    /// </summary>
    private void OnConsumeMultipleConfirmClicked()
    {
        UIC.ClearScrimOpacityOverride();
        OnTrainButtonClicked();
    }

    /// <summary>
    /// Leaves consume-multiple mode and brings both previews back to the placed seeds.
    /// </summary>
    private void OnConsumeMultipleCancelClicked()
    {
        UIC.ClearScrimOpacityOverride();
        ClearConsumeMultipleData();
        HandleConsumeXPAnimationAfterRemovingSeedUnit();
        HandleXPAnimationAfterRemovingSeedUnit();
    }

    private static bool disableRareWarning = false;

    /// <summary>
    /// The checkbox state stores the "don't warn again" choice for the category that was confirmed.
    /// With no confirm flag set, the unit's main-squad cell is removed and its position kept on the
    /// drag object, so ReturnSeedToSquad can put it back. The unit is then placed as a seed.
    /// </summary>
    private void OnConfirmYesButton(bool active)
    {
        if (_confirmRare)
        {
            switch (_dragUnitToConfirm.Definition.Rarity)
            {
                case 3:
                    disableRareWarning = active;
                    break;
                case 4:
                    disableEpicWarning = active;
                    break;
                case 5:
                    disableLegendaryWarning = active;
                    break;
                case 6:
                    disableMythicWarning = active;
                    break;
            }
        }
        else if (_confirmFortify)
        {
            disableFortifyWarning = active;
        }
        else if (_confirmGear)
        {
            disableGearWarning = active;
        }

        if (!(_confirmRare || _confirmFortify || _confirmGear))
        {
            var squadCell = _domain.Squads.MainSquad.GetSquadCellForUnitUuid(_dragUnitToConfirm.Domain.UUID);
            _dragUnitToConfirm.position = SquadDO.ToPosition(squadCell.x, squadCell.y);
            _seedsRemovedFromRoster.Add(_dragUnitToConfirm);
            _domain.Squads.MainSquad.RemoveCell(squadCell);
        }

        PlaceDragUnitToSeedPosition(_dragUnitToConfirm);
        UpdateActionButtonState();
        UnblockInput();
    }

    /// <summary>
    /// On the squad path, every seed taken out of the squad goes back and the list is emptied.
    /// Input is always unblocked.
    /// </summary>
    private void OnConfirmCancelButton(bool active = false)
    {
        if (!(_confirmRare || _confirmFortify || _confirmGear))
        {
            foreach (var rosterUnit in _seedsRemovedFromRoster)
            {
                ReturnSeedToSquad(rosterUnit);
            }

            _seedsRemovedFromRoster.Clear();
        }

        UnblockInput();
    }

    private UpdateSquadRequest GetUpdateSquadRequest()
    {
        UpdateSquadRequest request = new UpdateSquadRequest();
        request.Squad.AddRange(_domain.Squads.GetSquadProtos()); //We always need to save the main squad. Don't pass arguments.

        return request;
    }

    /// <summary>
    /// Locks the UI. If seeds were taken out of the squad and the target is not a giant, the target
    /// takes the first removed seed's cell. While the consume tutorial runs, the server save is
    /// skipped and the consume request follows directly.
    /// </summary>
    private void SaveSquadAndTrain()
    {
        ToggleLockUI(true);

        if ((_seedsRemovedFromRoster.Count > 0) && !_targetUnit.Definition.Giant)
        {
            this.Log("Returning to squad");
            _targetUnit.position = _seedsRemovedFromRoster[0].position;
            ReturnSeedToSquad(_targetUnit);
        }

        _seedsRemovedFromRoster.Clear();

        if (FTUEManager.Instance.IsConsumeFtueRunning())
        {
            SaveSquadSuccess();
        }
        else
        {
            Services.UpdateSquad.Invoke(new ServiceActions(null, null, null, true, true, true) { Succeeded = SaveSquadSuccess, Failed = SaveSquadFailed }, GetUpdateSquadRequest());
        }
    }

    /// <summary>
    /// Logs the error, shows the roster again, unlocks the UI and leaves consume-multiple mode.
    /// </summary>
    private void SaveSquadFailed(string err)
    {
        this.LogError("Saving Squad Failed: " + err);
        ShowRosterPanel();
        ToggleLockUI(false);

        //The train has failed. We need to revert the consume multiple variables.
        _consumeMultipleType = MessageView.ConsumeMultipleType.NONE;
        _consumeMultipleUUIDs.Clear();
        _consumeMultipleCounts = null;
    }

    /// <summary>
    /// Builds the request from the placed seeds or from the consume-multiple UUIDs. It keeps the
    /// target as it is now for the results comparison. In the tutorial it deletes the units
    /// locally, adds the tutorial parent unit and reports success without a server call.
    /// </summary>
    private void SaveSquadSuccess()
    {
        _seedsRemovedFromRoster.Clear();
        ConsumeUnitsRequest request = new ConsumeUnitsRequest();
        request.TargetId = _targetUnit.Domain.UUID;
        if (_consumeMultipleType == MessageView.ConsumeMultipleType.NONE)
        {
            _seedUnits.ForEach(unit => request.SeedId.Add(unit.Domain.UUID));
        }
        else
        {
            request.SeedId.AddRange(_consumeMultipleUUIDs);
            ClearConsumeMultipleData();
        }

        _previousUnitDo = _targetUnit.Domain;
        _currentTierDefinitionDo = _previousUnitDo.UnitDef;
        
        if (FTUEManager.Instance.IsConsumeFtueRunning())
        {
            // send a fake response to the UI so it's optimistic
            _domain.Roster.DeleteUnitByUuid(_targetUnit.Domain.UUID);
            foreach (UnitDragObject seedUnit in _seedUnits)
            {
                _domain.Roster.DeleteUnitByUuid(seedUnit.Domain.UUID);
            }

            UnitUtil.AddLocalUnit(Config.Instance.GetConsumeFtueParentUnitId());
            TrainSucceeded();
        }
        else
        {
            Services.ConsumeUnits.Invoke(new ServiceActions(null, null, null, true, true, true) { Succeeded = TrainSucceeded, Failed = TrainFailed }, request);
        }
    }

    /// <summary>
    /// Switches to results: camera, success panel, cleared seeds, locked controls and the animated
    /// details popup. It loads a model for each tier gained and sets up the results bar easing.
    /// </summary>
    private void TrainSucceeded()
    {
        Elements.ConsumeScreen_TrainSuccessContainer.enabled = true;
        ShowRosterPanel(false);

        AudioPoolSystem.Instance.PlayCombatVictory();

        //Hack-driven camera transition. Needed to make tall units fit on screen.
        float maxY = _consumeGrid.targetPosition.GetComponentInChildren<SkinnedMeshRenderer>().bounds.max.y;
        // A mesh whose top is at y 3.4 uses the tall camera. One at 2.8 uses the normal one.
        if (maxY > TALL_CAMERA_HEIGHT)
        {
            CameraTransitionManager.Instance.BeginTransition(CONSUME_CAMERA_TALL_KEY, Camera.main);
        }
        else
        {
            CameraTransitionManager.Instance.BeginTransition(CONSUME_CAMERA_KEY, Camera.main);
        }

        FTUEManager.Instance.HandleStateEventForFtue(FtueScriptEvents.TrainingComplete);
        ClearSeedUnits();
        _consumeGrid.ClearAllUnitBindings();
        Elements.ConsumeScreen_CallToActionContainer.enabled = false;
        Elements.ConsumeScreen_callToActionText.label.text = string.Empty;

        Elements.ConsumeScreen_trainButton.enabled = false;
        Elements.ConsumeScreen_trainMultipleButton.enabled = false;
        Elements.ConsumeScreen_CancelButton.enabled = false;
        Elements.ConsumeScreen_xpDataContainer.setEnabled(true);
        Elements.ConsumeScreen_previewDataContainer.enabled = false;
        Elements.ConsumeScreen_BonusContainer.setEnabled(false);
        Elements.ConsumeScreen_levelXpIncreasedLabel.enabled = false;
        Elements.ConsumeScreen_MaxedLevel.enabled = false;

        _isShowingResults = true;
        draggingEnabled = false;
        _unitItemClicked = false;
        _unitJustConsumed = true;

        ShowUnitDetailsPopup();

        if (_missionsUpdated.Count > 0)
        {
            _missionsHelper.UnlockAchievementsForMissionIds(_missionsUpdated);
        }

        UnitDO unit = _domain.Roster.GetUnitByUuid(_targetUnit.Domain.UUID);
        LoadTierUpResources(unit.UnitDef.PromotionLevel - _previousUnitDo.UnitDef.PromotionLevel);
        _tierUpIndex = 1;
        // Level-up sounds start from the old tier's clip.
        _levelUpAudioIndex = _previousUnitDo.UnitDef.PromotionLevel;

        StopPreConsumeEasing();
        StopPreXPEasing();

        // Levels gained, from the roster's updated entry against the snapshot.
        _postConsumeEasingLoops = unit.ConsumeLevel - _previousUnitDo.ConsumeLevel;
        
        // With more than one level gained, the aspiration window opens in its celebration spot and
        // the first level eases 0 to 1. Otherwise the bar eases straight from its shown value to
        // the new ConsumeXP.
        if (_postConsumeEasingLoops > 1)
        {
            ShowAspirationalWindowInPhase(ConsumeScreenElements.AspirationalUnlockWindowPlacementPhase.Celebration);
            int startingValueToTick = unit.UnitDef.ConsumeLevelTable.GetXpForLevel(unit.ConsumeLevel - _postConsumeEasingLoops);
            int endingValueToTick = unit.UnitDef.ConsumeLevelTable.GetXpForLevel(unit.ConsumeLevel - _postConsumeEasingLoops + 1);

            _postConsumeLevelUpEasing = new Easing(EASING_TIME / (float)Math.Sqrt(_postConsumeEasingLoops + 1), 0, 1, null, ProgressBarEasingProgress, new ConsumeEasingDisplayData(startingValueToTick, endingValueToTick));
            Elements.ConsumeScreen_newXpBar.SetProgress(0, 1, 0);
        }
        else
        {
            float startingValue = Elements.ConsumeScreen_oldXpBar.Value;
            int endingValue = unit.ConsumeXP;

            float postConsumeLevelUpEasingTime = EASING_TIME / (float)Math.Sqrt(_postConsumeEasingLoops + 1);
            _postConsumeLevelUpEasing = new Easing(postConsumeLevelUpEasingTime, startingValue, (float)endingValue, null, ProgressBarEasingProgress, new ConsumeEasingDisplayData(startingValue, endingValue));
        }

        ToggleLockUI(false);
    }

    /// <summary>
    /// Does nothing for zero tiers. Otherwise it follows PromoteTo one step per tier, capped at the
    /// max promotion level, and loads each prefab into slot i. Promotion level 1 with max 3 and 4
    /// tiers gained loads 2.
    /// </summary>
    private void LoadTierUpResources(int numTiersUp)
    {
        if (numTiersUp == 0)
        {
            return;
        }

        _loadTierUpResourcesWaiter.Wait(TierUpResourceLoaded, numTiersUp);

        int tiersUp = (numTiersUp + _targetUnit.Definition.PromotionLevel > _targetUnit.Definition.MaxPromotionLevel) ?
            _targetUnit.Definition.MaxPromotionLevel - _targetUnit.Definition.PromotionLevel
            : numTiersUp;
        if (tiersUp != numTiersUp)
        {
            this.LogWarning("Attempted to go up more than max tiers???");
        }

        // Handles from an earlier consume are released before the new loads.
        ReleaseTierUpResources();

        UnitDefinitionDO unitDef = _targetUnit.Definition;
        for (int i = 0; i < tiersUp; i++)  
        {
            unitDef = _domain.UnitDefinitions.UnitDefinitions[unitDef.PromoteTo];

            ResourceCache.Instance.GetResource(unitDef.UnitPrefab, delegate(ResourceHandle rh, List<object> payload)
            {
                int index = (int)payload[0];
                _tierUpModels[index] = rh;
                _tierUpResourcesToCleanUp.Add(rh);
                TierUpResourceLoaded();
            }, null, null, new List<object>() { i});
        }
    }

    private void TierUpResourceLoaded()
    {
        _loadTierUpResourcesWaiter.Called(TierUpResourceLoaded);
    }

    /// <summary>
    /// Releases every loaded tier-up handle and empties all model slots.
    /// </summary>
    private void ReleaseTierUpResources()
    {
        foreach (ResourceHandle rh in _tierUpResourcesToCleanUp)
        {
            rh.Release();
        }
        _tierUpResourcesToCleanUp.Clear();

        for (int i = 0; i < _tierUpModels.Length; i++)
        {
            _tierUpModels[i] = null;
        }
    }

    /// <summary>
    /// modelIndex is one-based. It hides every model under the target marker and moves the shadow
    /// object found under base_loc_marker onto the new model's marker. The new model is parented in
    /// place, materializes upward, plays the promote effect for the target's rarity (slot rarity -
    /// 1) and plays a melee animation. A slot with no loaded model changes nothing.
    /// </summary>
    private void TierUpTargetUnitModel(int modelIndex)
    {
        if (modelIndex < 1)
        {
            this.LogWarning("TierUpTargetUnitModel: Attempted to tier up by invalid number of levels: " + modelIndex);
            return;
        }

        GameObject newUnitModel = null;

        int localIndex = modelIndex - 1;
        if (_tierUpModels[localIndex] != null)
        {
            newUnitModel = (GameObject) _tierUpModels[localIndex].Get();
        }

        if (newUnitModel != null)
        {
            GameObject shadowLocMarker = null;
            for (int i = 0; i < _consumeGrid.targetPosition.transform.childCount; i++)
            {
                GameObject child = _consumeGrid.targetPosition.transform.GetChild(i).gameObject;
                Transform shadowMarker = child.transform.Find("base_loc_marker");
                if (shadowMarker.childCount > 0)
                {
                    shadowLocMarker = shadowMarker.GetChild(0).gameObject;
                }

                child.SetActive(false);
            }

            newUnitModel.gameObject.transform.parent = _consumeGrid.targetPosition.transform;
            newUnitModel.gameObject.transform.position = _consumeGrid.targetPosition.transform.position;

            Transform locMarker = newUnitModel.gameObject.transform.Find("base_loc_marker");
            if (shadowLocMarker != null)
            {
                shadowLocMarker.transform.parent = locMarker;
            }
            
            MaterializeUnit(newUnitModel, true);

            int targetRarity = _targetUnit.Definition.Rarity;
            GameObject vfxPromoteEffect = null;
            if (_vfxPromoteEffects[targetRarity - 1] != null)
            {
                vfxPromoteEffect = _vfxPromoteEffects[targetRarity - 1].Get() as GameObject;
            }
            else
            {
                this.LogWarning("No promote VFX resource for rarity " + targetRarity);
            }

            if (vfxPromoteEffect != null)
            {
                StartVFXEffect(vfxPromoteEffect, _consumeGrid.targetPosition.transform.position);
            }
            else
            {
                this.LogWarning("No promote VFX game object for rarity " + targetRarity);
            }

            UnitActionsController unitActionController = newUnitModel.GetComponent<UnitActionsController>();
            unitActionController.interactionHandler.PlayMeleeAnimation();
        }
    }

    /// <summary>
    /// The last active model under the target marker materializes out.
    /// </summary>
    private void VanishOldTierUnitModel()
    {
        GameObject oldUnitModel = null;
        for (int i = 0; i < _consumeGrid.targetPosition.transform.childCount; i++)
        {
            GameObject child = _consumeGrid.targetPosition.transform.GetChild(i).gameObject;
            if (child.activeInHierarchy)
            {
                oldUnitModel = child;
            }
        }

        if (oldUnitModel != null)
        {
            MaterializeUnit(oldUnitModel, false);
        }
    }

    /// <summary>
    /// Fades the old model out, brings the next tier's model in, and plays the sound for old
    /// promotion level + tiersUp.
    /// </summary>
    private void ShowTierUp(int tiersUp)
    {
        VanishOldTierUnitModel();
        TierUpTargetUnitModel(tiersUp);
        int newTier = _targetUnit.Definition.PromotionLevel + tiersUp;
        PlayTierUpSFX(newTier);
    }

    /// <summary>
    /// Plays the level-up effect at the target marker, a projectile animation on the last active
    /// model, and the current tier's level-up sound.
    /// </summary>
    private void ShowLevelUp()
    {
        GameObject oldUnitModel = null;
        for (int i = 0; i < _consumeGrid.targetPosition.transform.childCount; i++)
        {
            GameObject child = _consumeGrid.targetPosition.transform.GetChild(i).gameObject;
            if (child.activeInHierarchy)
            {
                oldUnitModel = child;
            }
        }

        GameObject vfxLevelEffectAfter = null;
        if (_vfxLevelEffectAfter != null)
        {
            vfxLevelEffectAfter = _vfxLevelEffectAfter.Get() as GameObject;
        }
        else
        {
            this.LogWarning("No level up VFX resource");
        }

        if (vfxLevelEffectAfter != null)
        {
            StartVFXEffect(vfxLevelEffectAfter, _consumeGrid.targetPosition.transform.position);
        }
        else
        {
            this.LogWarning("No level up VFX game object");
        }

        if (oldUnitModel)
        {
            UnitActionsController unitActionController = oldUnitModel.GetComponent<UnitActionsController>();
            if (unitActionController != null)
            {
                unitActionController.interactionHandler.PlayProjectileAnimation();
            }
        }

        PlayLevelUpSFX();
    }

    /// <summary>
    /// Moves the effect to the position and plays every particle system under it.
    /// </summary>
    private void StartVFXEffect(GameObject vfxObject, Vector3 pos)
    {
        vfxObject.transform.position = pos;

        ParticleSystem[] particleSystems = vfxObject.GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem ps in particleSystems)
        {
            ps.Play();
        }
    }

    /// <summary>
    /// Adds the materialize component to the unit mesh the first time, then plays it in or out over
    /// 1 second, or 0.5 with useHalfTime.
    /// </summary>
    private void MaterializeUnit(GameObject unit, bool materializeUpward = false, bool useHalfTime = false)
    {
        UnitActionsController actionsController = unit.GetComponent<UnitActionsController>();
        DiffuseMaterializeEffect diffuseEffect = actionsController.UnitMesh.GetComponent<DiffuseMaterializeEffect>();
        if (diffuseEffect == null)
        {
            diffuseEffect = actionsController.UnitMesh.AddComponent<DiffuseMaterializeEffect>();
        }

        diffuseEffect.Play(useHalfTime ? (MATERIALIZE_TRANSITION_TIME / 2.0f) : MATERIALIZE_TRANSITION_TIME, materializeUpward);
    }

    private void TrainFailed(string error)
    {
        this.LogError("TrainFailed: " + error);
        ShowRosterPanel();
        ToggleLockUI(false);
    }

    /// <summary>
    /// Puts the unit back into its main-squad cell from the position stored on the drag object.
    /// </summary>
    private void ReturnSeedToSquad(UnitDragObject rosterUnit)
    {
        string uuid = rosterUnit.Domain.UUID;
        rosterUnit.Elements.InWorld = true;
        _domain.Squads.MainSquad.AddCell(new SquadCellDO
        {
            UUID = uuid,
            x = SquadDO.ToX(rosterUnit.position),
            y = SquadDO.ToY(rosterUnit.position)
        });
    }

    /// <summary>
    /// Stops every coroutine on Elements, including the reward pulse and delayed call-to-action,
    /// and hides all four bonus containers. The flag is cleared so the next message does not wait.
    /// </summary>
    private void StopFlyText()
    {
        Elements.StopAllCoroutines();
        this._playingScrollingMessage = false;
        Elements.ConsumeScreen_BonusContainer.setEnabled(false);
        Elements.ConsumeScreen_TierBonusContainer.setEnabled(false);
        Elements.ConsumeScreen_FactionBonusContainer.setEnabled(false);
        Elements.ConsumeScreen_CombineBonus_Container.setEnabled(false);
    }

    /// <summary>
    /// Before results it clears the board and fly text. It always leaves consume-multiple mode,
    /// closes the aspiration window and resets the consume preview.
    /// </summary>
    private void OnCancelButtonClicked(iGUIElement caller = null)
    {
        if (!_isShowingResults)
        {
            StopFlyText();
            ClearBoard(true);
        }

        ClearConsumeMultipleData();
        HideAspirationWindow();

        //Explicitly reset the XP bar to start values (in case we release the target unit while easing from level to level).
        Elements.ConsumeScreen_previewNewConsumeXpBar.SetProgress(0, 1, 0);
        Elements.ConsumeScreen_previewNewConsumeXpBar.refreshRect();

        StopPreConsumeEasing();
    }

    /// <summary>
    /// Fills the bars for a new target. The hero bars use the unit's XpStart to XpEnd range. The
    /// consume bars use the current level's range, and the results bar adds the projected gain.
    /// Both loop counts begin at their first level.
    /// </summary>
    private void InitializePreviewBarValues(UnitDO unit)
    {
        //Configure XP Preview Gauge
        Elements.ConsumeScreen_levelXpIncreasedLabel.enabled = false;

        // Get current xp from roster (returns server time-adjusted xp)
        int xp = unit.Xp;

        int displayedLevelTableMin = unit.XpStart;
        int displayedLevelTableMax = unit.XpEnd;

        Elements.ConsumeScreen_previewOldXpBar.SetProgress(displayedLevelTableMin, displayedLevelTableMax, xp);
        Elements.ConsumeScreen_previewNewXpBar.SetProgress(displayedLevelTableMin, displayedLevelTableMax, xp);

        _preXPEasingLoops = 0;
        UpdatePreviewLevelXPLabels(unit);
        _preXPLevelUpTargetXP = displayedLevelTableMax;

        // Switches to the consume level range for the consume bars.
        displayedLevelTableMin = ConsumeLevelUpStartValue;
        displayedLevelTableMax = ConsumeLevelUpEndValue;
        int currentXpValue = CurrentConsumeLevelUpValue;

        Elements.ConsumeScreen_oldXpBar.SetProgress(displayedLevelTableMin, displayedLevelTableMax, unit.ConsumeXP);
        Elements.ConsumeScreen_newXpBar.SetProgress(displayedLevelTableMin, displayedLevelTableMax, unit.ConsumeXP + GetAmountGainedFromConsumingSeedUnits());
        _preConsumeLevelUpTargetXP = displayedLevelTableMax;
        _postConsumeLevelUpTargetXP = displayedLevelTableMax;

        // Set both bars to current value
        Elements.ConsumeScreen_previewNewConsumeXpBar.SetProgress(displayedLevelTableMin, displayedLevelTableMax, currentXpValue);
        Elements.ConsumeScreen_previewOldConsumeXpBar.SetProgress(displayedLevelTableMin, displayedLevelTableMax, currentXpValue);

        Texture previewIcon;
        string previewText;
        ConsumeUnlockType unitConsumeUnlockType = ConsumeUnlockType.NONE;
        GetUnlockableImageAndText(unit, unit.ConsumeLevel, out previewIcon, out previewText, out unitConsumeUnlockType);

        Elements.ConsumeScreen_previewBarIcon.image = previewIcon;
        Elements.ConsumeScreen_previewConsumeUnlockLabel.label.text = previewText;

        Elements.ConsumeScreen_UnitNameLabel.label.text = LocalizationManager.Instance.Localize(unit.UnitDef.DefaultName);

        //Always start by hiding the "Your Next Unlock is --" label.
        Elements.ConsumeScreen_previewConsumeUnlockAmountLabel.setEnabled(false);

        if (_unitDetails != null)
        {
            _unitDetails.SetChanceToCritLevel(unit.CritChance, true);
        }
    }

    /// <summary>
    /// XP at the start of the current consume level. ConsumeLevelUpEndValue gives the next level's
    /// XP, or the same value at max, so a maxed bar has a zero-width range.
    /// </summary>
    private int ConsumeLevelUpStartValue
    {
        get
        {
            int consumeLevel = _targetUnit.Domain.ConsumeLevel;
            return _targetUnit.Domain.UnitDef.ConsumeLevelTable.GetXpForLevel(consumeLevel);
        }
    }

    private int ConsumeLevelUpEndValue
    {
        get
        {
            int consumeLevel = _targetUnit.Domain.ConsumeLevel;
            return _targetUnit.Domain.UnitDef.ConsumeLevelTable.GetXpForLevel(IsMaxConsumeLevel(consumeLevel) ? consumeLevel : consumeLevel + 1);
        }
    }

    private int CurrentConsumeLevelUpValue
    {
        get { return _targetUnit.Domain.ConsumeXP; }
    }

    /// <summary>
    /// Each overload treats any level at or above the table max as maxed.
    /// </summary>
    private bool IsMaxConsumeLevel(int consumeLevel)
    {
        return _targetUnit.Domain.UnitDef.ConsumeLevelTable.MaxLevel <= consumeLevel;
    }

    private bool IsMaxConsumeLevel(UnitDO unitDO)
    {
        return unitDO.UnitDef.ConsumeLevelTable.MaxLevel <= unitDO.ConsumeLevel;
    }

    private bool IsMaxConsumeLevel(UnitDO unitDO, int consumeLevel)
    {
        return unitDO.UnitDef.ConsumeLevelTable.MaxLevel <= consumeLevel;
    }

    /// <summary>
    /// Marks the given unit and every squad member as on the board and in use.
    /// </summary>
    private void SetRosterUnitInUse(UnitDragObject unit)
    {
        foreach (var rosterUnit in _dragUnits.DragObjects)
        {
            if (rosterUnit.Domain.UUID == unit.Domain.UUID || _domain.Squads.IsInAnySquad(rosterUnit.Domain))
            {
                rosterUnit.Elements.InWorld = true;
                rosterUnit.isInUse = true;
            }
        }
    }

    /// <summary>
    /// Drops the hero XP easing. With resetCounters false, the loop count and preview level stay,
    /// which is how the setup routine halts a finished preview without resetting its labels.
    /// </summary>
    private void StopPreXPEasing(bool resetCounters = true)
    {
        _previewXpEasing = null;
        if (resetCounters)
        {
            _preXPEasingLoops = 0;
            if (_targetUnit != null)
            {
                _preXPPreviewLevel = _targetUnit.Domain.Level;

                UpdatePreviewLevelXPLabels(_targetUnit.Domain);
            }
            else
            {
                _preXPPreviewLevel = 0;
            }
        }
    }

    /// <summary>
    /// Drops the consume easing and cancels any pulse. A near-instant tween back to the saved scale
    /// is started and its component destroyed, so the icon ends at the saved scale. This happens
    /// only once that scale has been captured.
    /// </summary>
    private void StopPreConsumeEasing(bool resetCounters = true)
    {
        iGUIElement rewardIcon = Elements.ConsumeScreen_previewBarIcon;
        if ((rewardIcon != null) && _scaleSaved)
        {
            // We need to clean up our animation and restore the original scale if we're reset in the middle of the pulse animation
            rewardIcon.scaleTo(_originalRewardIconScale, _originalRewardIconScale, 0.001f, iTweeniGUI.EaseType.linear);
            UnityEngine.Object.Destroy(rewardIcon.gameObject.GetComponent<iTweeniGUI>());
        }

        _preConsumeLevelUpEasing = null;
        _pulsingReward = false;
        _finishedPulsingReward = false;
        if (resetCounters)
        {
            _preConsumeEasingLoops = 0;
            if (_targetUnit != null)
            {
                _preConsumePreviewLevel = _targetUnit.Domain.ConsumeLevel;
            }
            else
            {
                _preConsumePreviewLevel = 0;
            }
        }
    }

    /// <summary>
    /// Keeps the target only when a tap was just recorded, marking it and its seeds in use.
    /// Otherwise it removes the target. Then it resets every easing, hides the data panels and
    /// results, and reopens the roster with dragging on.
    /// </summary>
    private void UpdateScreenReadyForTraining()
    {
        if (_targetUnit != null)
        {
            if (_unitItemClicked == true)
            {
                SetRosterUnitInUse(_targetUnit);
                foreach (UnitDragObject seedUnit in _seedUnits)
                {
                    SetRosterUnitInUse(seedUnit);
                }
                _unitItemClicked = false;
                Elements.ConsumeScreen_CallToActionContainer.enabled = true;
                Elements.ConsumeScreen_callToActionText.label.text = _localizationManager.Localize(CONSUME_CTA_SEEDS_LOC_STRING);
            }
            else
            {
                RemoveUnitFromMarker(_targetUnit);
                _targetUnit = null;
                Elements.ConsumeScreen_CallToActionContainer.enabled = true;
                Elements.ConsumeScreen_callToActionText.label.text = _localizationManager.Localize(CONSUME_CTA_TARGET_LOC_STRING);
            }
        }

        Elements.ActionButtons.Enabled = false;
        StopPreXPEasing();
        StopPreConsumeEasing();
        _postConsumeLevelUpEasing = null;
        Elements.ConsumeScreen_xpMaxedOutLabel.setEnabled(false);
        Elements.ConsumeScreen_xpDataContainer.setEnabled(false);
        Elements.ConsumeScreen_previewDataContainer.enabled = false;
        Elements.ConsumeScreen_CallToActionContainer.enabled = true;

        Elements.ConsumeScreen_TrainSuccessContainer.enabled = false;
        _isShowingResults = false;
        draggingEnabled = true;
        ShowRosterPanel();
        HideAspirationWindow();
    }

    /// <summary>
    /// Rebuilds the roster from a sorted copy of all units and puts the unit count in the title.
    /// </summary>
    private void GetRosterSucceeded(bool shouldResetScrollPosition)
    {
        List<UnitDO> filteredRoster = new List<UnitDO>(_domain.Roster.Units);

        filteredRoster.Sort(UnitUtil.UnitSortHelper);

        SetUnitCollection(filteredRoster, -1, shouldResetScrollPosition);

        Elements.ConsumeScreen_TitleLabel.label.text = (_localizationManager ?? Injector.Instance.Get<LocalizationManager>()).LocalizeAndFormat(CONSUME_TITLE_FORMAT_LOC_STRING, _dragUnits.NumberOfItems);

        Elements.ConsumeScreen_TrainingRosterGridView.refreshRect();
        Elements.ConsumeScreen_Grid.UpdateLayout(true);
    }

    /// <summary>
    /// Shows the details at the level-up position, animating from the snapshot to the current unit,
    /// under the old tier's name. The preview starts at the snapshot's consume level.
    /// </summary>
    private void ShowUnitDetailsPopup(bool prepForAnimation = true)
    {
        UnitDO targetUnitData = _domain.Roster.GetUnitByUuid(_targetUnit.Domain.UUID);

        Elements.ConsumeScreen_UnitDetailsContainer.setPositionAndSize(UNIT_DETAILS_LEVEL_UP_POSITION);
        Elements.ConsumeScreen_UnitDetailsContainer.enabled = true;
        _unitDetails.ShowAnimatedUnitLevelUp(targetUnitData, _previousUnitDo);
        _unitDetails.SetUnitName(_currentTierDefinitionDo.DefaultName);
        _nextUnlockType = DisplayConsumePreviewIconAndText(_previousUnitDo, _previousUnitDo.ConsumeLevel);
    }

    /// <summary>
    /// The shrink tween is delayed 0.5 seconds so it follows the grow tween. Inactive labels are
    /// logged and skipped.
    /// </summary>
    private void PlayPulseAnimation(iGUILabel label)
    {
        if (!label.gameObject.activeInHierarchy)
        {
            this.LogWarning("Cannot play animation on " + label.name + " because the GameObject isn't active");
            return;
        }

        label.scaleTo(label.scale, label.scale * AWARD_PULSE_SCALE_MULTIPLIER, 0.5f,
            iTweeniGUI.EaseType.easeInBack);
        label.scaleTo(label.scale * AWARD_PULSE_SCALE_MULTIPLIER, label.scale, 0.5f,
            0.5f, iTweeniGUI.EaseType.easeInBack);
    }

    /// <summary>
    /// Sends every seed back to the roster, then empties the list.
    /// </summary>
    private void ClearSeedUnits()
    {
        foreach (UnitDragObject seed in _seedUnits)
        {
            RemoveUnitFromMarker(seed, true);
        }

        _seedUnits.Clear();
    }

    /// <summary>
    /// Always releases tier-up resources. Only when clearTargetUnit is set does it reset the board:
    /// call-to-action, target, seeds, hero preview, collected missions and camera. Every roster
    /// drag object with elements is marked free again.
    /// </summary>
    private void ClearBoard(bool clearTargetUnit = false, bool updateCamera = true)
    {
        ReleaseTierUpResources();

        if (!clearTargetUnit)
        {
            return;
        }

        Elements.ConsumeScreen_CallToActionContainer.enabled = true;
        Elements.ConsumeScreen_callToActionText.label.text = _localizationManager.Localize(CONSUME_CTA_TARGET_LOC_STRING);

        Elements.ConsumeScreen_previewDataContainer.enabled = false;

        RemoveUnitFromMarker(_targetUnit);

        ClearSeedUnits();
        UpdateActionButtonState();
        _targetUnit = null;
        StopPreXPEasing();
        _missionsUpdated.Clear();

        if (updateCamera)
        {
            CameraTransitionManager.Instance.BeginTransition("ConsumeScreenView", Camera.main);
        }

        foreach (var rosterUnit in _dragUnits.DragObjects)
        {
            if (rosterUnit.Elements == null)
            {
                continue;
            }

            rosterUnit.Elements.InWorld = false;
            rosterUnit.isInUse = false;
        }
    }

    /// <summary>
    /// Plays the clip at the current index. Indexes 0 to 3 are filled.
    /// </summary>
    private void PlayLevelUpSFX()
    {
        AudioPoolSystem.Instance.PlaySoundEffect(_levelUpAudioClips[_levelUpAudioIndex]);
    }

    /// <summary>
    /// Moves the index to the new tier, so later level-ups in the same animation use that tier's
    /// clip.
    /// </summary>
    private void PlayTierUpSFX(int tier)
    {
        _levelUpAudioIndex = tier;
        PlayLevelUpSFX();
    }

    /// <summary>
    /// Collects mission ids until the next ClearBoard.
    /// </summary>
    private void HandleMisisonsUpdated(List<string> updatedMissionIds)
    {
        _missionsUpdated.AddRange(updatedMissionIds);
    }

    /// <summary>
    /// Waits in one-second steps while another message plays. The container then moves from (0.65,
    /// 0.62) to (0.65, 0.22) and fades in over 0.5 s, stays until 2 s from the start, and fades
    /// out. The flag clears as the fade-out begins, so the next message can start during it.
    /// </summary>
    private IEnumerator PlayScrollingMessage(iGUI.iGUIContainer messageContainer, iGUILabel flyLabel, String flyText)
    {
        while (_playingScrollingMessage)
        {
            yield return new WaitForSeconds(1);
        }

        _playingScrollingMessage = true;
        flyLabel.label.text = flyText;

        Rect start = new Rect(0.65f, 0.62f, messageContainer.positionAndSize.width, messageContainer.positionAndSize.height);
        Rect end = new Rect(0.65f, 0.22f, messageContainer.positionAndSize.width, messageContainer.positionAndSize.height);

        iTweeniGUI.Stop(messageContainer.gameObject);
        messageContainer.setEnabled(false);
        messageContainer.setPositionAndSize(start);
        messageContainer.setOpacity(0);
        messageContainer.setEnabled(true);

        messageContainer.moveTo(end, MOVING_MESSAGE_TRANSITION_TIME);
        messageContainer.fadeTo(1, MOVING_MESSAGE_TRANSITION_TIME);
        yield return new WaitForSeconds(MESSAGE_DISPLAY_TIME);
        messageContainer.fadeTo(0, STATIONARY_MESSAGE_TRANSITION_TIME);
        _playingScrollingMessage = false;
    }

    /// <summary>
    /// Shows the window and scrolls it to the current level. With no placement for the phase, it
    /// stays where it is.
    /// </summary>
    private void ShowAspirationalWindowInPhase(ConsumeScreenElements.AspirationalUnlockWindowPlacementPhase phase)
    {
        _aspirationUnlockWindow.Show();
        _aspirationUnlockWindow.ScrollToCurrentLevel();

        ConsumeScreenElements.AspirationalUnlockWindowPlacement placement = Elements.GetPlacementForConsumePhase(phase);
        if (placement == null)
        {
            return;
        }

        if (placement.Container == null)
        {
            this.LogError("When trying to place Aspirational Window, our placement data for phase " + phase + " contained a null container.");
            return;
        }

        // Order is important here, must move container first, or else the position will be unexpected
        _aspirationUnlockWindow.AspirationWindow.forceReparentToContainer(placement.Container);
        _aspirationUnlockWindow.AspirationWindow.setPosition(placement.PositionInContainer);
        placement.Container.refreshRect();
    }

    /// <summary>
    /// Safe to call before the window has been created.
    /// </summary>
    private void HideAspirationWindow()
    {
        if (_aspirationUnlockWindow != null)
        {
            _aspirationUnlockWindow.Hide();
        }
    }

    /// <summary>
    /// Locks or unlocks the Home button and the action buttons together, and makes the preview
    /// view-all button passive while locked.
    /// </summary>
    private void ToggleLockUI(bool isLocked)
    {
        GlobalUi.Instance.Top.HomeButtonActive = !isLocked;
        Elements.ActionButtons.Enabled = !isLocked;

        Elements.ConsumeScreen_ViewAllButtonPreview.passive = isLocked;
    }

    /// <summary>
    /// Gives the tutorial the element to highlight for each supported step, or null.
    /// </summary>
    public override MonoBehaviour GetElementForFtue(FtueHighlightedElements elementType)
    {
        if (elementType == FtueHighlightedElements.TrainingScreen_ConsumeButton)
        {
            return Elements.ConsumeScreen_trainButton;
        }

        if (elementType == FtueHighlightedElements.TrainingScreen_SquadButton)
        {
            return Elements.ConsumeScreen_TrainingHeroesButton;
        }

        if (elementType == FtueHighlightedElements.ConsumeScreen_HomeButton)
        {
            return GlobalUi.Instance.Top.Elements.HomeButton;
        }

        return null;
    }

    /// <summary>
    /// Runs the matching button handler for a tutorial step. It always reports the event as
    /// handled.
    /// </summary>
    public override bool TriggerButtonEvent(FtueHighlightedElements elementType)
    {
        if (elementType == FtueHighlightedElements.TrainingScreen_ConsumeButton)
        {
            OnTrainButtonClicked();
        }
        else if (elementType == FtueHighlightedElements.TrainingScreen_SquadButton)
        {
            OnTrainHeroesButtonClicked();
        }
        else if (elementType == FtueHighlightedElements.ConsumeScreen_HomeButton)
        {
            OnHome();
        }

        return true;
    }

    /// <summary>
    /// The roster list and the reverse sort button show only while the category list is hidden.
    /// </summary>
    private void HandleHidingCategoryList()
    {
        Elements.RosterScrollView.enabled = true;
        Elements.ConsumeScreen_ReverseSortButton.enabled = true;
    }

    private void HandleDisplayingCategoryList()
    {
        Elements.RosterScrollView.enabled = false;
        Elements.ConsumeScreen_ReverseSortButton.enabled = false;
    }
    #endregion

    /// <summary>
    /// Delegate types that let the shared preview routines work on either the consume fields or the
    /// hero XP fields.
    /// </summary>
    private delegate int ComputeGainFromConsumingSeedUnits(UnitDragObject addedUnit);

    private delegate void PreviewXPAndLevelRecomputedAfterRemovingSeed(int newPreviewLevel, int newPreviewXP);

    private delegate bool SetupPreviewEasing(UnitDragObject dragUnit, bool transitioningToNewLevel);

    private delegate void StopPreviewEasing(bool resetCounters);
}
