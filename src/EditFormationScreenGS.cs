/*
 * Lets the player arrange a squad of up to five regular units on a two-by-three board, plus one
 * separate giant slot, by dragging units between a roster tray and world markers. The constructor
 * and OnEnter begin loading the view, the unit smart-object pool, the nav bar, the aura VFX and
 * the units already in the squad. Two Waiter objects hold back roster loading and fade-in until
 * each of their prerequisites has reported through Called. After that, the drag callbacks from
 * BaseUnitDragPanelScreen edit Domain.Squad and set _changeOccurred, and each edit queues
 * row-bonus and faction-bonus messages that OnUpdate plays one at a time. Leaving the screen saves
 * the squad first if anything changed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EditFormationScreenGS : BaseUnitDragPanelScreen
{
    /// <summary>
    /// Resolved through the injector on every access, so each use reads the current Domain
    /// instance.
    /// </summary>
    private static Domain Domain { get { return Injector.Instance.Get<Domain>(); } }
    private const int MIN_SQUAD_SIZE = 1;
    private const int MAX_SQUAD_SIZE = 5;
    /// <summary>
    /// The board has 2 x-columns by 3 y-rows, so ToPosition maps cells to slots 0 through 5.
    /// </summary>
    private const int SQUAD_X_COUNT = 2;
    private const int SQUAD_Y_COUNT = 3;
    private const int SQUAD_POSITION_COUNT = 6;
    /// <summary>
    /// Scales the incremental faction label's height into an extra vertical offset, so it scrolls
    /// below the total; with a height of 30 the offset is 19.8.
    /// </summary>
    private const float INITIATIVE_INCREMENT_OFFSET_MULTIPLIER = 0.66f;

    private const string FRONT_ROW_BONUS_VFX_NAME = "vfx.fx_heal_pre";
    private const string BACK_ROW_BONUS_VFX_NAME = "vfx.fx_crit_pre";
    private const string PLUS_HEALTH_ICO_TEX_NAME = "tex.rowbonus_front_health";
    private const string CRIT_CHANCE_ICO_TEX_NAME = "tex.rowbonus_back_critchance";

    private const string SQUAD_ROW_BONUS_LOC_STRING = "SQUAD_ROW_BONUS";
    private const string SQUAD_FACTION_BONUS_LOC_STRING = "SQUAD_FACTION_BONUS";

    private const float FRONT_ROW_BONUS_HEALTH_AMOUNT = 50;
    private const float BACK_ROW_BONUS_CRIT_AMOUNT = 50f;
    /// <summary>
    /// Formats a percentage with no decimals and a leading plus; 50 gives "+50%".
    /// </summary>
    private const string PERCENT_AMOUNT_FORMAT = "+{0:N0}%";

    private const float STATIONARY_MESSAGE_TRANSITION_TIME = 0.375f;
    private const float MOVING_MESSAGE_TRANSITION_TIME = 0.5f;

    private const float MESSAGE_DISPLAY_TIME = 2;
    private const float FACTION_INCREMENTAL_MESSAGE_DISPLAY_TIME = 0.625f;

    private const string HEROES_SCREENS_NAV_SMART = "ui.HeroesScreensNavSmart";
    
    private readonly View<EditFormationScreenElements> _view = new View<EditFormationScreenElements>();
    private readonly Waiter _loadWaiter = new Waiter();
    private readonly Waiter _rosterWaiter = new Waiter();

    /// <summary>
    /// Owns the aura, row-bonus and icon resources loaded in OnEnter; OnExit releases all of them.
    /// </summary>
    private ResourceCollection _vfxResCollection;

    private ResourceCollection _smartObjects;

    /// <summary>
    /// Inactive aura VFX instances keyed by resource name; the vfx controllers take from it through
    /// GetVFXFromPool and hand back through CleanupVFX.
    /// </summary>
    private Dictionary<string, List<GameObject>> _auraVfxPool = new Dictionary<string, List<GameObject>>();

    /// <summary>
    /// Set by every squad edit; SaveAndGoToScreen and OnExit send Services.UpdateSquad only while
    /// it is true, and FadeInFinished and GoToScreen reset it.
    /// </summary>
    private bool _changeOccurred;

    /// <summary>
    /// Messages wait here until UpdateUnitMessageQueue starts them; only one plays at a time,
    /// tracked by _currentUnitMessage.
    /// </summary>
    private List<UnitMessage> _unitMessageQueue = new List<UnitMessage>();

    private Texture2D _plusHealthIcon;
    private Texture2D _critChanceIcon;

    private CombatGridComponent _combatGrid;
    /// <summary>
    /// Non-null while a message's coroutine is running; the coroutine sets it back to null when it
    /// finishes, which lets the next queued message start.
    /// </summary>
    private UnitMessage _currentUnitMessage;

    public EditFormationScreenGS()
    {
        Initialized = false;
        // FadeIn is registered to run only after ViewReady, SmartObjectPoolReady, NavBarReady and
        // SetRoster have each reported to this waiter.
        this._loadWaiter.Wait(this.ViewReady).Wait(this.SmartObjectPoolReady).Wait(this.NavBarReady)
            .Wait(this.SetRoster).OnFinished(this.FadeIn);

        // Roster loading needs the view, the smart-object pool and base.OnShow to have reported;
        // ReadyToLoadRoster then requests the roster from the server.
        this._rosterWaiter.Wait(this.ViewReady).Wait(this.SmartObjectPoolReady).Wait(base.OnShow)
            .OnFinished(this.ReadyToLoadRoster);

        // The pool arrives asynchronously through SmartObjectPoolInitialized, which reports
        // readiness to both waiters.
        SmartObjectPool.GetOrCreateSmartObjectPool("UnitSmart", this.SmartObjectPoolInitialized);

        // The base drag screen raises these callbacks when a dragged unit is dropped on the board
        // or in the roster, when unit data changes, and when the panel is toggled.
        base.releaseUnitInWorldCallback = HandleReleaseUnitInWorld;
        base.releaseUnitInRosterCallback = HandleReleaseUnitInRoster;
        base.updateUnitDataCallback = HandleUnitDataUpdate;
        base.panelToggledCallback = HandlePanelToggled;
    }
    
    public override void OnEnter()
    {
        base.OnEnter();
        // The rotating-tips wait message stays up until SetRoster or FadeInFinished clears it.
        ClickCatcher.Instance.ShowWaitMessage(ClickCatcher.ClickCatcherState.rotatingTips);

        this._view.Startup("EditFormationScreenV", ViewReady);

        // grab reference components
        this._combatGrid = WorldSceneSystem.Instance.RosterGrid;
        // The base class uses gridPositionComponent to locate markers while dragging.
        this.gridPositionComponent = this._combatGrid;

        //Load Squad Units
        for (int i = 0; i < Domain.Squad.Cells.Count; i++)
        {
            // Empty cells have no unit, so there is nothing to load for them.
            if (string.IsNullOrEmpty(Domain.Squad.Cells[i].UUID))
            {
                continue;
            }
            SquadCellDO squadCell = Domain.Squad.Cells[i];
            string unitUUID = squadCell.UUID;
            UnitDO unitDO = Domain.Roster.GetUnitByUuid(unitUUID);
            // Units without a definition or prefab name are skipped, so they never appear on the
            // board here.
            if (unitDO.UnitDef == null || string.IsNullOrEmpty(unitDO.UnitDef.UnitPrefab))
            {
                continue;
            }
            // The callback parents the loaded prefab to the marker for the cell's x and y and
            // copies the marker's pose; squadCell is declared inside the loop, so each closure
            // keeps its own cell.
            this.RequestNewUnitPrefab(unitDO,
                delegate(GameObject unitPrefab, ResourceHandle handle)
                {
                    GameObject marker = this._combatGrid.GetPlayerPos(squadCell.x, squadCell.y);
                    unitPrefab.transform.parent = marker.transform;
                    unitPrefab.transform.position = marker.transform.position;
                    unitPrefab.transform.rotation = marker.transform.rotation;
                });
        }

        // The giant is stored apart from the cells, in GiantUnitId, and sits on its own marker.
        if (!string.IsNullOrEmpty(Domain.Squad.GiantUnitId))
        {
            UnitDO unitDO = Domain.Roster.GetUnitByUuid(Domain.Squad.GiantUnitId);
            if (unitDO.UnitDef != null && string.IsNullOrEmpty(unitDO.UnitDef.UnitPrefab) == false)
            {
                this.RequestNewUnitPrefab(unitDO,
                    delegate(GameObject unitPrefab, ResourceHandle handle)
                    {
                        GameObject marker = this._combatGrid.PlayerGiantPosition.gameObject;
                        unitPrefab.transform.parent = marker.transform;
                        unitPrefab.transform.position = marker.transform.position;
                        unitPrefab.transform.rotation = marker.transform.rotation;

                        UnitActionsController uac = unitPrefab.GetComponent<UnitActionsController>();
                        // The vertical base offset is applied one frame later by
                        // UpdateGiantUnitOffset, not right away.
                        CoroutineCreator.Instance.StartCoroutine(UpdateGiantUnitOffset(unitPrefab, uac));
                    });
            }
        }

        // Builds the 21 resources requested here: five copies each of the three aura prefabs (15),
        // two copies each of the front and back row VFX (4), and the two row-bonus icons.
        List<string> resourcesToLoad = new List<string>();
        for (int i = 0; i < 5; i++)
        {
            resourcesToLoad.Add(UnitVFXController.FACTION_AURA_PREFAB);
            resourcesToLoad.Add(UnitVFXController.BLACK_FACTION_AURA_PREFAB);
            resourcesToLoad.Add(UnitVFXController.GENERIC_AURA_PREFAB);
        }

        for (int i = 0; i < SQUAD_X_COUNT; i++)
        {
            resourcesToLoad.Add(FRONT_ROW_BONUS_VFX_NAME);
            resourcesToLoad.Add(BACK_ROW_BONUS_VFX_NAME);
        }
        
        resourcesToLoad.Add(PLUS_HEALTH_ICO_TEX_NAME);
        resourcesToLoad.Add(CRIT_CHANCE_ICO_TEX_NAME);

        // EffectLoaded receives the collection once every resource in the list has loaded.
        ResourceCache.Instance.GetResources(resourcesToLoad, EffectLoaded, null, null, null, false);
    }

    /// <summary>
    /// Fills the aura pool with deactivated instances, 5 per aura name, and keeps the two icon
    /// textures for row-bonus messages.
    /// </summary>
    private void EffectLoaded(ResourceCollection rc, List<object> payload)
    {

        this._vfxResCollection = rc;

        List<string> namesToIter = new List<string>();
        namesToIter.Add(UnitVFXController.FACTION_AURA_PREFAB);
        namesToIter.Add(UnitVFXController.BLACK_FACTION_AURA_PREFAB);
        namesToIter.Add(UnitVFXController.GENERIC_AURA_PREFAB);

        foreach (string name in namesToIter)
        {
            List<ResourceHandle> auraVfxResList = rc.Get(name);
            foreach (ResourceHandle auraVfxRes in auraVfxResList)
            {
                GameObject newVfx = (GameObject)auraVfxRes.Get();
                newVfx.SetActive(false);

                List<GameObject> vfxDefs;
                // The pool key is the handle's Name; CleanupVFX later returns objects under the
                // GameObject's own name, so the two must be the same string.
                if (this._auraVfxPool.TryGetValue(auraVfxRes.Name, out vfxDefs))
                {
                    vfxDefs.Add(newVfx);
                }
                else
                {
                    this._auraVfxPool.Add(auraVfxRes.Name, new List<GameObject> { newVfx});
                }
            }
        }

        // Only the first handle of each icon is used; each icon was requested once.
        this._plusHealthIcon = rc.Get(PLUS_HEALTH_ICO_TEX_NAME)[0].Get() as Texture2D;
        this._critChanceIcon = rc.Get(CRIT_CHANCE_ICO_TEX_NAME)[0].Get() as Texture2D;
    }

    public override void OnShow()
    {
        base.OnShow();
        // Reports to the roster waiter using the base method as its key, matching the key
        // registered in the constructor.
        this._rosterWaiter.Called(base.OnShow);
    }

    public override void OnExit()
    {
        base.OnExit();

        // Stops any camera shake tween still running from a failed placement.
        iTweeniGUI.Stop(Camera.main.gameObject);

        this.StopAndClearExistingMessages();

        // Once the root is passive, OnUpdate returns early, so units stop being reoriented and no
        // queued messages start.
        this._view.Root.passive = true;

        if (this._vfxResCollection != null)
        {
            this._vfxResCollection.ReleaseAll();
            this._vfxResCollection = null;
        }
        // Only the inactive instances still in the pool are dropped from the dictionary; their
        // resources were released just above.
        this._auraVfxPool.Clear();

        this._plusHealthIcon = null;
        this._critChanceIcon = null;

        // Unlike SaveAndGoToScreen, this save does not wait for the reply before leaving; only
        // failure is handled, by SaveSquadFailed.
        if (this._changeOccurred)
        {
            Services.UpdateSquad(new ServiceActions
            {
                Failed = SaveSquadFailed
            }, this.GetUpdateSquadRequest());
        }

        // Unload runs after the view fade-out completes.
        Transition.FadeOut(this, this._view.FadeOut, this.Unload, Fade.All);
    }

    public override void OnShutdown()
    {
        base.OnShutdown();
        this._view.Shutdown();
    }

    /// <summary>
    /// Reuses a prefab already in unitPrefabs and calls the callback right away; otherwise the base
    /// class loads it, and the wrapper callback wires VFX callbacks, doubles giant units' scale and
    /// then forwards to the caller.
    /// </summary>
    protected override void RequestNewUnitPrefab(UnitDO unitDO, UnitLoadedCallback completedCallback = null)
    {
        string unitUUID = unitDO.UUID;
        if (this.unitPrefabs.ContainsKey(unitUUID))
        {
            ResourceHandle resource = this.unitPrefabs[unitUUID];
            // Cached prefabs are wired to the pool again, because a prefab may have been created
            // by another screen or before the pool existed.
            SetCleanupCallbacks((GameObject)resource.Get());
            completedCallback((GameObject)resource.Get(), resource);
        }
        else
        {
            UnitLoadedCallback callOnCompletion = completedCallback;
            base.RequestNewUnitPrefab(unitDO,
                delegate(GameObject unit, ResourceHandle handle)
                {
                    this.SetCleanupCallbacks(unit);
                    try
                    {
                        UnitDefinitionDO unitDef = Domain.Roster.GetUnitByUuid(unitUUID).UnitDef;
                        // Scaling happens only on first load, so a cached giant is not doubled
                        // again when reused.
                        if (unitDef.Giant)
                        {
                            unit.transform.localScale *= 2;
                        }
                    }
                    catch (System.Exception ex)
                    {
                        Debug.LogError("Error fetching unit DO to check if giant-sized scaling is needed. " + ex);
                    }
                    if (callOnCompletion != null)
                    {
                        callOnCompletion(unit, handle);
                    }
                });
        }
    }

    /// <summary>
    /// Routes the unit's aura VFX allocation and cleanup through this screen's pool; every unit
    /// placed on the board needs this before its vfx controller asks for effects.
    /// </summary>
    private void SetCleanupCallbacks(GameObject unitGO)
    {
        UnitActionsController uac = unitGO.GetComponent<UnitActionsController>();
        uac.vfxController.SetObjectAllocationMethod(this.GetVFXFromPool);
        uac.vfxController.SetCleanupCallback(this.CleanupVFX);
    }

    /// <summary>
    /// Runs once loading finishes: it makes the view interactive, wires the global Home button,
    /// refreshes nav-bar badges, marks the screen Initialized and starts the screen fade-in.
    /// </summary>
    private void FadeIn()
    {
        this._loadWaiter.Wait(ViewReady).Wait(NavBarReady).Wait(SetRoster).OnFinished(FadeIn);

        AudioPoolSystem.Instance.StartUIMusic(true);
        this._navBar.LocalizeStrings();
        LoadingScreenController.Instance.Active = false;
        this._view.Root.passive = false;

        // Resets the base class tap timer to its threshold when the screen becomes usable.
        base.tapTime = TAP_THRESHOLD;

        GlobalTopUiView topUi = GlobalUi.Instance.Top;
        topUi.HomeButtonActive = true;
        topUi.Home = OnHome;

        this._navBar.ShowCombineBadge(Domain.Roster.GetNumberOfPromotionsToShowOnBadgeString());
        this._navBar.ShowRuneBadge(Domain.Runes.GetNumberOfRunesToShowOnBadgeString()); 
        this.Initialized = true;
        Profile.EndProfile(base.GetType().Name);

        // FadeInFinished runs after the fade and resets _changeOccurred, so setup during loading
        // does not count as a player edit.
        Transition.FadeIn(this, this._view.FadeIn, FadeInFinished, Fade.ScreenAndTopUi);
    }

    /// <summary>
    /// Runs after the OnExit fade-out; it releases the nav-bar smart object and shuts down the
    /// view.
    /// </summary>
    private void Unload()
    {
        this.Initialized = false;
        this._view.Enabled = false;
        this._smartObjects.ReleaseAll();
        this._smartObjects = null;
        this._navBar = null;
        this._view.Shutdown();
    }
    
    /// <summary>
    /// Runs every frame while the view is interactive: it keeps every loaded unit facing along the
    /// Z axis, then advances the message queue.
    /// </summary>
    public override void OnUpdate()
    {
        if (this._view.Root.passive)
        {
            return;
        }
        //Orient all on-screen units correctly
        foreach (ResourceHandle unitPrefab in this.unitPrefabs.Values)
        {
            GameObject go = (GameObject)unitPrefab.Get();
            UnitActionsController uac = go.GetComponentInChildren<UnitActionsController>();
            if (uac != null)
            {
                uac.unitCharacterBase.OrientBaseToZAxis();   
            }
        }

        UpdateUnitMessageQueue();

        base.OnUpdate();
    }

    /// <summary>
    /// Starts the oldest queued message when none is playing, fading out the instructions box first
    /// if it is visible. Once the queue is empty and nothing is playing, it fades the instructions
    /// back in, but only if they were disabled.
    /// </summary>
    public void UpdateUnitMessageQueue()
    {
        if (this._unitMessageQueue.Count > 0)
        {
            if (this._currentUnitMessage == null)
            {
                if (this._view.Elements.InstructionsContainer.opacity > 0)
                {
                    this._view.Elements.StartCoroutine(FadeOutInstructionsBox());
                }
                this._currentUnitMessage = this._unitMessageQueue[0];
                // Removing before invoking means the callback can queue new messages without
                // seeing itself again.
                this._unitMessageQueue.Remove(this._currentUnitMessage);
                // The callback starts the message's coroutine, and that coroutine later clears
                // _currentUnitMessage.
                this._currentUnitMessage.UnitVfxCallback();
            }
        }
        else
        {
            if (this._currentUnitMessage == null && this._view.Elements.InstructionsContainer.enabled == false)
            {
                FadeInInstructionsBox();
            }
        }
    }

    /// <summary>
    /// Ends loading: edits made while the screen was setting up do not mark the squad as changed.
    /// </summary>
    private void FadeInFinished()
    {
        this._changeOccurred = false;

        ClickCatcher.Instance.ClearWaitMessage();
    }

    /// <summary>
    /// Configures the freshly started view while it stays hidden (opacity 0, disabled) until
    /// FadeIn. It pushes the root below the global top bar, hands the roster containers to the base
    /// class, localizes and wires buttons, and starts the nav-bar load.
    /// </summary>
    private void ViewReady()
    {
        this._view.Root.opacity = 0;
        this._view.Enabled = false;
        this._view.Root.padding.top = (int)GlobalUi.Instance.Top.AbsoluteHeight;

        base.rosterContainer = this._view.Elements.RosterSide;
        base.rosterTrayScrollView = this._view.Elements.EditFormationRosterGridView;
        this._view.Elements.EditFormationQuestButton.label.text =
            LocalizationManager.Instance.LocalizeString("BUTTON_MAINSCREEN_QUEST");
        this._view.Elements.EditFormationBattleButton.label.text =
            LocalizationManager.Instance.LocalizeString("BUTTON_MAINSCREEN_BATTLE");
        this._view.Elements.TapForInfoLabel.label.text =
            LocalizationManager.Instance.LocalizeString("TAP_PORTRAIT_FOR_INFO");

        this._view.Elements.EditFormationQuestButton.clickUpCallback = OnQuest;
        this._view.Elements.EditFormationBattleButton.clickUpCallback = OnBattle;
        this._view.Elements.Grid = this._view.Elements.EditFormationRosterGridView.GetComponent<GridLayout>();

        this._view.Elements.InfoButton.clickUpCallback = OnInfo;
        this._view.Elements.StoreButton.clickUpCallback = OnStore;

        // Drag threshold is 20% of the roster panel width; a 300-unit-wide panel gives 60.
        DRAG_THRESHOLD = this._view.Elements.RosterSide.rect.width * 0.20f;

        this._view.Elements.FactionBonusContainer.enabled = false;
        this._view.Elements.RowBonusContainer.enabled = false;
        this._view.Elements.FactionIncrementalBonusContainer.enabled = false;
        // Bonus containers start hidden and the instructions start shown; the message queue
        // toggles between them later.
        this._view.Elements.InstructionsContainer.enabled = true;

        this._view.Elements.FactionBonusDescLabel.label.text = LocalizationManager.Instance.LocalizeString(SQUAD_FACTION_BONUS_LOC_STRING);
        this._view.Elements.RowBonusDescLabel.label.text = LocalizationManager.Instance.LocalizeString(SQUAD_ROW_BONUS_LOC_STRING);


        // Loaded asynchronously; the success callback reassigns _smartObjects with the loaded
        // collection and builds the nav bar, which in turn reports NavBarReady.
        this._smartObjects = ResourceCache.Instance.GetResources(new List<string>(new []
		{
            HEROES_SCREENS_NAV_SMART
		}), delegate(ResourceCollection resCollection, List<object> payload)
         {
             this._smartObjects = resCollection;
             string prefabName = HEROES_SCREENS_NAV_SMART;
             this.NavBarObtained(this._smartObjects.GetFirst(prefabName).Get(), prefabName);
         }, null, delegate(ResourceError resError, List<object> payload)
         {
             Debug.LogError("Could not load smart objects for EditFormationScreenGS!");
         }, null, true);
        
        // Reports ViewReady to both waiters only after the view is configured, so roster building
        // can rely on Elements being wired.
        this._loadWaiter.Called(ViewReady);
        this._rosterWaiter.Called(ViewReady);

    }

    /// <summary>
    /// Fetches the roster from the server; success and failure both go on to build the roster UI
    /// from Domain.
    /// </summary>
    private void ReadyToLoadRoster()
    {
        this._rosterWaiter.Wait(this.ViewReady).Wait(base.OnShow).OnFinished(this.ReadyToLoadRoster);
        Services.GetRoster(new ServiceActions
        {
            Succeeded = GetRosterSucceeded,
            Failed = GetRosterFailed
        });
    }

    private void NavBarObtained(UnityEngine.Object prefab, string prefabName)
    {
        // Inserts the nav-bar smart object into the view root and keeps its elements for button
        // callbacks and badges.
        this._navBar = SmartObjectUtil.PushListItemWithAllocatedElement<HeroesScreensNavSmartElements>(
            this._view.Root, (GameObject)prefab, -2);
        this._navBar.SetSquadScreenActive();
        this._navBar.ConsumeButtonClickedCallback = OnTraining;
        this._navBar.CombineButtonClickedCallback = OnPromote;
        this._navBar.RunesButtonClickedCallback = OnRunes;        
        this._navBar.InteractionEnabled = true;
        this._view.Root.refreshRect();
        NavBarReady();
    }

    private void NavBarReady()
    {
        this._loadWaiter.Called(NavBarReady);
    }

    private void SmartObjectPoolInitialized(SmartObjectPool pool)
    {
        // SetRoster draws the roster tray's unit elements from this pool.
        this._smartObjectPool = pool;
        SmartObjectPoolReady();
    }

    private void SmartObjectPoolReady()
    {
        this._loadWaiter.Called(SmartObjectPoolReady);
        this._rosterWaiter.Called(SmartObjectPoolReady);
    }

    /// <summary>
    /// Wraps the current Domain.Squad as a protobuf update request through the repeated-field
    /// collection initializer.
    /// </summary>
    private Protos.UpdateSquadRequest GetUpdateSquadRequest()
    {
        var squad = Domain.Squad.GetSquadProto();
        return new Protos.UpdateSquadRequest
        {
            Squad = { squad }
        };
    }

    private void OnHome()
    {
        // Each navigation handler ignores input while the tutorial is overriding input.
        if (FTUEManager.getInstance().IsFtueOverridingInput())
        {
            return;
        }

        SaveAndGoToScreen<MainScreenGS>();
    }

    private void OnQuest(iGUI.iGUIElement element = null)
    {
        if (FTUEManager.getInstance().IsFtueOverridingInput())
        {
            return;
        }

        AudioPoolSystem.Instance.PlayUIButtonClick();

        SaveAndGoToScreen<BattleMapGS>();
    }

    private void OnBattle(iGUI.iGUIElement element)
    {
        if (FTUEManager.getInstance().IsFtueOverridingInput())
        {
            return;
        }

        AudioPoolSystem.Instance.PlayUIButtonClick();

        //if player has no stamina, buy stamina
        if (Domain.Player.Stamina < 1)
        {
            PopupManager.Instance.Show<BuyStaminaPopupGS>();
            return;
        }

        var td = new Hashtable();
        // The matchmaking screen reads the battle mode from this transition data.
        td.Add("battleMode", BattleMode.PVP);
        SaveAndGoToScreen<BattleMatchmakingScreenGS>(td);
    }

    private void OnPromote()
    {
        if (FTUEManager.getInstance().IsFtueOverridingInput())
        {
            return;
        }

        AudioPoolSystem.Instance.PlayUIBigButtonClick();

        SaveAndGoToScreen<PromoteScreenGS>();
    }

    private void OnTraining()
    {
        if (FTUEManager.getInstance().IsFtueOverridingInput())
        {
            return;
        }

        AudioPoolSystem.Instance.PlayUIBigButtonClick();

        SaveAndGoToScreen<TrainingScreenGS>();
    }

    private void OnRunes()
    {
        if (FTUEManager.getInstance().IsFtueOverridingInput())
        {
            return;
        }

        AudioPoolSystem.Instance.PlayUIBigButtonClick();

        // The runes screen receives the loaded unit prefab handles through the transition data
        // built in GoToScreen.
        base.shouldPassUnitsToNextScreen = true;
        SaveAndGoToScreen<RunesScreenGS>();
    }

    private void OnInfo(iGUI.iGUIElement element)
    {
        if (FTUEManager.getInstance().IsFtueOverridingInput())
        {
            return;
        }

        AudioPoolSystem.Instance.PlayUIHelpSound();
        // Darkens the screen and disables Home while the encyclopedia popup is open.
        ClickCatcher.Instance.ShowWaitMessage(ClickCatcher.ClickCatcherState.darkenedScreen);
        GlobalUi.Instance.Top.HomeButtonActive = false;
        PopupManager.Instance.Show<EncyclopediaPopupGS>();
    }

    private void OnStore(iGUI.iGUIElement element)
    {
        if (FTUEManager.getInstance().IsFtueOverridingInput())
        {
            return;
        }

        PopupManager.Instance.Show<StoreTabsScreenGS>();
    }

    /// <summary>
    /// Navigates right away when nothing changed. Otherwise it blocks input with an invisible click
    /// catcher, saves the squad and navigates only on success. On failure SaveSquadFailed sends the
    /// player to the main screen, and the catcher is cleared either way.
    /// </summary>
    private void SaveAndGoToScreen<TScreen>(Hashtable transitionData = null) where TScreen : GameState, new()
    {
        Hashtable transitionInfoForNewScreen = transitionData ?? new Hashtable();

        if (!this._changeOccurred)
        {
            GoToScreen<TScreen>(transitionInfoForNewScreen);
        }
        else
        {
            ClickCatcher.Instance.ShowWaitMessage(ClickCatcher.ClickCatcherState.enabledInvisible);
            Services.UpdateSquad(new ServiceActions
            {
                Succeeded = delegate
                {
                    GoToScreen<TScreen>(transitionInfoForNewScreen);
                },
                Failed = SaveSquadFailed,
                Completed = delegate
                {
                    ClickCatcher.Instance.ClearWaitMessage();
                }
            }, this.GetUpdateSquadRequest());
        }
    }
    private void GoToScreen<TScreen>(Hashtable transitionData = null) where TScreen : GameState, new()
    {
        // Clearing the flag first stops OnExit from sending a second squad save for an edit that
        // was already saved.
        this._changeOccurred = false;

        //If there is no transition data, let's create some and pass it
        if (transitionData == null)
        {
            transitionData = new Hashtable();
        }

        if (base.shouldPassUnitsToNextScreen)
        {
            //Now pass the resource handles
            List<ResourceHandle> unitResourceHandles = new List<ResourceHandle>();
            // Hands the loaded unit prefabs to the next screen under
            // UNIT_RESOURCE_HANDLES_INFO_KEY.
            unitResourceHandles.AddRange(base.unitPrefabs.Values);
            transitionData.Add(UNIT_RESOURCE_HANDLES_INFO_KEY, unitResourceHandles);
        }
        Transition.ToState<TScreen>(transitionData);
    }

    private void SaveSquadFailed(string err)
    {
        Debug.LogError("Saving Squad Failed: " + err);
        // After a failed save the player lands on the main screen whatever the intended
        // destination was.
        Transition.ToState<MainScreenGS>();
    }

    private void GetRosterSucceeded()
    {
        // Reports to the load waiter, then rebuilds the roster and refreshes the board markers.
        this._loadWaiter.Called(this.GetRosterSucceeded);
        this.SetRoster();
        this.HandleUnitDataUpdate();
    }

    /// <summary>
    /// Rebuilds both lookups from Domain and fills the roster tray with one smart element per unit.
    /// The title shows the roster count, and the call finally reports SetRoster to the load waiter.
    /// </summary>
    private void SetRoster()
    {
        this._view.Elements.EditFormationRosterGridView.setScrollPosition(Vector2.zero);
        // ClearLists runs first because PrepRosterData and SetSquad use Dictionary.Add, which
        // throws on a UUID that is already present.
        ClearLists();
        PrepRosterData();
        SetSquad();

        foreach (UnitDragObject unit in uuidRosterLookup.Values)
        {
            UnitSmartElements element = SmartObjectUtil.PushListItemWithAllocatedElement<UnitSmartElements>(
                this._view.Elements.EditFormationRosterGridView, this._smartObjectPool.GetElement(), -2);

            element.RelevantRoot = this._view.Root;
            base.PrepareUnitDragObject(element, unit);
        }
        string title = LocalizationManager.Instance.LocalizeString("SQUAD_ROSTER_TITLE");
        // The localized title takes the roster size as its first format argument.
        this._view.Elements.TitleLabel.label.text = string.Format(title, this.uuidRosterLookup.Count);
        this._view.Elements.EditFormationRosterGridView.refreshRect();
        this._view.Elements.Grid.UpdateLayout(true);
        ClickCatcher.Instance.ClearWaitMessage();

        this._loadWaiter.Called(this.SetRoster);
    }

    /// <summary>
    /// Fills the unit tile's squad marker, level and XP bar for this screen; the crit and promote
    /// icons are hidden.
    /// </summary>
    protected override void SetSpecificElementData(UnitDragObject unit)
    {
        UnitSmartElements smartElements = unit.Elements;
        string uuid = unit.Elements.UnitId;
        // A unit counts as in the squad if it occupies a cell or is the giant.
        smartElements.InSquadImage.enabled = Domain.Squad.GetSquadCellForUnitUuid(uuid) != null || Domain.Squad.GiantUnitId == uuid;
        smartElements.UnitPromoteIcon.enabled = false;
        smartElements.ProgressBarContainer.enabled = true;
        smartElements.LevelContainer.enabled = true;
        smartElements.CritImage.enabled = false;
        smartElements.UnitLevelLabel.label.text = unit.Domain.Level.ToString();
        // At max level the bar starts at 0 instead of XpStart. The bar is enabled only when Xp is
        // above min: with XpStart 100 and Xp 100 it stays disabled, while Xp 150 enables it.
        smartElements.UnitProgressBar.min = unit.Domain.IsMaxLevel() ? 0 : unit.Domain.XpStart;
        smartElements.UnitProgressBar.max = unit.Domain.XpEnd;
        smartElements.UnitProgressBar.value = unit.Domain.Xp;
        smartElements.UnitProgressBar.setEnabled(smartElements.UnitProgressBar.value > smartElements.UnitProgressBar.min);
    }

    /// <summary>
    /// Creates a world-side drag object for each squad cell, with its cell and board slot, and one
    /// for the giant if set, which gets no cell or slot. It then refreshes the deployed-count
    /// label.
    /// </summary>
    private void SetSquad()
    {
        List<UnitDO> unitDOs = new List<UnitDO>(Domain.Roster.Units);
        List<SquadCellDO> cells = Domain.Squad.Cells;

        foreach (SquadCellDO cell in cells)
        {
            UnitDragObject unit = this.CreateUnit(FindUnitDoByUuid(unitDOs, cell.UUID));
            unit.isInUse = true;
            unit.squadCellDO = cell;
            // The slot index comes from the cell coordinates: x 1, y 2 gives 2 + 1 * 3 = 5.
            unit.position = ToPosition(cell.x, cell.y);
            this.uuidWorldLookup.Add(unit.Domain.UUID, unit);
        }

        if (!string.IsNullOrEmpty(Domain.Squad.GiantUnitId))
        {
            UnitDragObject unit = this.CreateUnit(FindUnitDoByUuid(unitDOs, Domain.Squad.GiantUnitId));
            unit.isInUse = true;
            // Adding the giant to uuidWorldLookup means it counts toward the deployed total and
            // toward the five-unit limit.
            this.uuidWorldLookup.Add(unit.Domain.UUID, unit);
        }

        this.UpdateDeployedUnitsLabel();
    }

    private void PrepRosterData()
    {
		List<UnitDO> unitDOs = new List<UnitDO>(Domain.Roster.Units);
        // Sorts a copy of the roster's units; Domain.Roster keeps its own order.
        unitDOs.Sort(UnitUtil.UnitSortHelper);
		
		// Every roster unit gets a tray entry, including units already in the squad; the tray
		// order is the sorted order.
		foreach (UnitDO unitDO in unitDOs)
		{
            UnitDragObject unit = this.CreateUnit(unitDO);
            this.uuidRosterLookup.Add(unit.Domain.UUID, unit);
		}
	}

    private void GetRosterFailed(string s)
    {
        Debug.LogError("Getting Roster Failed: " + s);
        // When the request fails, the roster is still built from the Domain data already held.
        this.SetRoster();
        this.HandleUnitDataUpdate();
    }

    /// <summary>
    /// Hides the combat grid plugs while the squad has room or when the update comes from a unit on
    /// the board, and shows them once five units are deployed.
    /// </summary>
    public void HandleUnitDataUpdate(bool unitFromBoard = false)
    {
        if (this.uuidWorldLookup.Count < MAX_SQUAD_SIZE || unitFromBoard)
        {
            this._combatGrid.HideAllPlugs();
        }
        else
        {
            this._combatGrid.ShowAllPlugs();
        }
    }


    private void HandlePanelToggled(bool visible)
    {
        if (visible == false)
        {
            // Hiding the panel moves the camera to the wider view; showing it returns to the view
            // named after this screen type.
            CameraTransitionManager.Instance.BeginTransition("EditFormationScreenGSAll", Camera.main, null, null);
        }
        else
        {
            CameraTransitionManager.Instance.BeginTransition(typeof(EditFormationScreenGS).ToString(), Camera.main, null, null);
        }
    }

    #region Movement

    /// <summary>
    /// Loads the roster unit's prefab if needed, then places it through
    /// MoveRosterToSquadUnitLoadedCallback; the parameters are copied to locals for the closure.
    /// </summary>
    private void MoveRosterToSquad(UnitDragObject rosterUnit, int squadPosition)
    {
        this._changeOccurred = true;

        UnitDragObject rosterUnitLocal = rosterUnit;
        int squadPositionLocal = squadPosition;
        string uuid = rosterUnit.Domain.UUID;
        if (!base.unitPrefabs.ContainsKey(uuid))
        {
            this.RequestNewUnitPrefab(rosterUnit.Domain,
                delegate(GameObject unit, ResourceHandle handle)
                {
                    this.MoveRosterToSquadUnitLoadedCallback(unit, rosterUnitLocal, squadPositionLocal);
                });
        }
        else
        {
            MoveRosterToSquadUnitLoadedCallback((GameObject)base.unitPrefabs[uuid].Get(), rosterUnitLocal, squadPositionLocal);
        }
    }

    /// <summary>
    /// Adds the unit to Domain.Squad at the slot's cell, creates a world drag object that shares
    /// the roster tile's elements, snaps the prefab to the marker and queues the bonus messages.
    /// </summary>
    private void MoveRosterToSquadUnitLoadedCallback(GameObject unitPrefab, UnitDragObject rosterUnit, int squadPosition)
    {
        rosterUnit.Elements.InSquadImage.enabled = Domain.Squad.GetSquadCellForUnitUuid(rosterUnit.Domain.UUID) != null || Domain.Squad.GiantUnitId == rosterUnit.Domain.UUID;

        UnitDragObject unit = this.CreateUnit(rosterUnit.Domain);
        unit.position = squadPosition;
        // The slot is split back into cell coordinates: slot 4 gives y = 4 % 3 = 1 and x = (4 - 1)
        // / 3 = 1.
        Domain.Squad.AddCell(new SquadCellDO { UUID = rosterUnit.Domain.UUID, x = ToX(squadPosition), y = ToY(squadPosition) });
        // The cell must be added before messages are queued, because the row-bonus message looks
        // up this cell by UUID.
        unit.squadCellDO = this.FindCell(unit);
        unit.Elements = rosterUnit.Elements;
        unit.Elements.InSquadImage.enabled = true;
        this.SnapUnitToMarker(unit, this._combatGrid.GetPlayerPos(ToX(squadPosition), ToY(squadPosition)));

        UnitMessageType messageType;
        // Slots 0 and 1 get the front-row health message and every other slot gets the back-row
        // crit message.
        if (squadPosition == 1 || squadPosition == 0)
        {
            messageType = UnitMessageType.INITIATIVE_MESSAGE_FRONT_ROW_BONUS;
        }
        else
        {
            messageType = UnitMessageType.INITIATIVE_MESSAGE_BACK_ROW_BONUS;
        }

        UnitActionsController uac = ((GameObject)base.unitPrefabs[rosterUnit.Domain.UUID].Get()).GetComponent<UnitActionsController>();

        uac.vfxController.SetObjectAllocationMethod(this.GetVFXFromPool);
        uac.vfxController.SetCleanupCallback(this.CleanupVFX);

        this.QueueInitiativeAndFactionMessages(rosterUnit, unitPrefab, messageType);

    }

    /// <summary>
    /// Hands out the most recently pooled instance under that name and activates it. It returns
    /// null, with a log, when the name has no pool or the pool is empty.
    /// </summary>
    public GameObject GetVFXFromPool(string name)
    {
        if (!this._auraVfxPool.ContainsKey(name))
        {
            Debug.Log("GET VFX failed because pool doesn't contain: " + name);
            return null;
        }
        int i = this._auraVfxPool[name].Count;
        if (i > 0)
        {
            GameObject vfxObject = this._auraVfxPool[name][i - 1];
            this._auraVfxPool[name].Remove(vfxObject);
            vfxObject.SetActive(true);
            return vfxObject;
        }

        Debug.LogWarning("No pool objects remaing for: " + name);

        return null;
    }


    /// <summary>
    /// Resets an effect and returns it to the pool: it deactivates it, clears particles, empties
    /// mesh vertices and moves it to the origin. Null is ignored.
    /// </summary>
    private void CleanupVFX(GameObject vfxGO)
    {
        if (vfxGO == null)
        {
            return;
        }
        vfxGO.SetActive(false);

        ParticleSystem[] particleSystems = vfxGO.GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem ps in particleSystems)
        {
            ps.Clear();
        }
        MeshFilter[] mfs = vfxGO.GetComponentsInChildren<MeshFilter>();
        if (mfs.Length > 0)
        {
            Vector3[] emptyv = new Vector3[0];
            for (int i = 0; i < mfs.Length; i++)
            {
                mfs[i].mesh.vertices = emptyv;
            }
        }
        vfxGO.transform.position = new Vector3(0, 0, 0);

        // The object's name must match a pool key, because the Dictionary indexer throws for
        // unknown keys.
        this._auraVfxPool[vfxGO.name].Add(vfxGO);
    }

    /// <summary>
    /// Ends any playing message at once: the queue is emptied, all coroutines on the view elements
    /// are stopped and every bonus container is hidden.
    /// </summary>
    private void StopAndClearExistingMessages()
    {
        this._unitMessageQueue.Clear();
        // This also stops an instructions fade-out still in progress, since it runs on the same
        // element.
        this._view.Elements.StopAllCoroutines();

        // With no current message and an empty queue, the next update fades the instructions back
        // in if they were disabled.
        this._currentUnitMessage = null;

        this._view.Elements.FactionBonusContainer.enabled = false;
        this._view.Elements.RowBonusContainer.enabled = false;
        this._view.Elements.FactionIncrementalBonusContainer.enabled = false;
    }

    /// <summary>
    /// Replaces any pending messages with a row-bonus message, when a front or back row type is
    /// given, followed by a faction-bonus message when the squad's group faction grants a bonus
    /// above zero. Giant deployment passes no row type, so only the faction message can follow.
    /// </summary>
    private void QueueInitiativeAndFactionMessages(UnitDragObject rosterUnit, GameObject unitPrefab, UnitMessageType initiativeMessageType = UnitMessageType.INITIATIVE_NONE)
    {
        this.StopAndClearExistingMessages();

        if (initiativeMessageType == UnitMessageType.INITIATIVE_MESSAGE_FRONT_ROW_BONUS || initiativeMessageType == UnitMessageType.INITIATIVE_MESSAGE_BACK_ROW_BONUS)
        {
            List<ResourceHandle> vfxCollection;

            UnitMessage rowBonusMessage = new UnitMessage();
            rowBonusMessage.MessageType = initiativeMessageType;
            if (initiativeMessageType == UnitMessageType.INITIATIVE_MESSAGE_FRONT_ROW_BONUS)
            {
                vfxCollection = this._vfxResCollection[FRONT_ROW_BONUS_VFX_NAME];

                rowBonusMessage.Messages.Add(string.Format(PERCENT_AMOUNT_FORMAT, FRONT_ROW_BONUS_HEALTH_AMOUNT));
                rowBonusMessage.MessageImages.Add(this._plusHealthIcon);
            }
            else
            {
                vfxCollection = this._vfxResCollection[BACK_ROW_BONUS_VFX_NAME];

                rowBonusMessage.Messages.Add(string.Format(PERCENT_AMOUNT_FORMAT, BACK_ROW_BONUS_CRIT_AMOUNT));
                rowBonusMessage.MessageImages.Add(this._critChanceIcon);
            }

            //Take row from the squad
            SquadCellDO squadCell = Domain.Squad.GetSquadCellForUnitUuid(rosterUnit.Domain.UUID);
            rowBonusMessage.UnitVfxCallback = () =>
            {
                GameObject marker = this._combatGrid.GetPlayerPos(squadCell.x, squadCell.y);
                // Only the first handle of the row VFX is moved and replayed each time.
                GameObject vfxGO = vfxCollection[0].Get() as GameObject;

                // initialize the vfx and play the effects
                vfxGO.SetActive(false);
                vfxGO.transform.position = marker.transform.position;
                vfxGO.SetActive(true);

                this._view.Elements.StartCoroutine(this.PlayRowBonusMessage(rowBonusMessage));
            };

            this._unitMessageQueue.Add(rowBonusMessage);
        }

        UnitFactionUtil.Result groupFactionResult = UnitFactionUtil.GetGroupFaction();
        // With no faction bonus, only the row message, if any, is queued.
        if (groupFactionResult.factionBonusPercent > 0)
        {
            UnitMessage factionMessage = new UnitMessage();
            factionMessage.MessageType = UnitMessageType.FACTION_BONUS_MESSAGE;
            factionMessage.Faction = groupFactionResult.groupFaction;
            factionMessage.UnitVfxCallback = () =>
            {
                this._view.Elements.StartCoroutine(this.PlayFactionBonusMessages(factionMessage));
            };
            this._unitMessageQueue.Add(factionMessage);
        }
    }

    /// <summary>
    /// Shows the faction total starting at "+0%". For each squad cell it scrolls in that unit's
    /// share, waits 0.5 s, adds the share to the total and plays the faction effect on the unit,
    /// then waits 0.625 s. About 1.125 s per unit, so five units take about 5.6 s.
    /// </summary>
    private IEnumerator PlayFactionBonusMessages(UnitMessage factionMessage)
    {
        this._view.Elements.FactionBonusContainer.setEnabled(false);
        this._view.Elements.FactionBonusAmountLabel.label.text = string.Format(PERCENT_AMOUNT_FORMAT, 0);
        this._view.Elements.FactionBonusContainer.setOpacity(0);
        this._view.Elements.FactionBonusContainer.setEnabled(true);
        this._view.Elements.FactionBonusContainer.fadeTo(1, STATIONARY_MESSAGE_TRANSITION_TIME);

        float totalBonus = 0;
        foreach (SquadCellDO squadCellDO in Domain.Squad.Cells)
        {
            // Every squad cell's UUID must already be in unitPrefabs; the giant is not part of
            // Cells and gets no step.
            GameObject unitGO = (GameObject)unitPrefabs[squadCellDO.UUID].Get();

            UnitDO unitDO = Domain.Roster.GetUnitByUuid(squadCellDO.UUID);
            // FactionFormationBonus is a fraction, so 0.1 becomes 10 and is shown as "+10%".
            float incrementalBonusAmount = unitDO.UnitDef.FactionFormationBonus * 100;
            this._view.Elements.FactionIncrementalBonusLabel.label.text = string.Format(PERCENT_AMOUNT_FORMAT, incrementalBonusAmount);
            // The incremental label scrolls in without clearing the current message; only the end
            // of this coroutine releases the queue.
            this._view.Elements.StartCoroutine(this.PlayScrollingMessage(this._view.Elements.FactionIncrementalBonusContainer,
                this._view.Elements.FactionIncrementalBonusContainer.positionAndSize.height * INITIATIVE_INCREMENT_OFFSET_MULTIPLIER, false));
            yield return new WaitForSeconds(MOVING_MESSAGE_TRANSITION_TIME);

            totalBonus += incrementalBonusAmount;
            this._view.Elements.FactionBonusAmountLabel.label.text = string.Format(PERCENT_AMOUNT_FORMAT, totalBonus);

            UnitVFXController uvfxc = unitGO.GetComponent<UnitVFXController>();
            uvfxc.PlayFactionEffect(factionMessage.Faction);

            yield return new WaitForSeconds(FACTION_INCREMENTAL_MESSAGE_DISPLAY_TIME);
        }

        this._view.Elements.FactionIncrementalBonusContainer.fadeTo(0, STATIONARY_MESSAGE_TRANSITION_TIME);
        this._view.Elements.FactionBonusContainer.fadeTo(0, STATIONARY_MESSAGE_TRANSITION_TIME);

        // Lets UpdateUnitMessageQueue start the next message.
        this._currentUnitMessage = null;
    }

    /// <summary>
    /// Not an iterator itself: the image and label are set as soon as it is called, and the
    /// returned enumerator is the scrolling animation.
    /// </summary>
    private IEnumerator PlayRowBonusMessage(UnitMessage initiativeMessage)
    {
        this._view.Elements.RowBonusBgImage.image = initiativeMessage.MessageImages[0];
        this._view.Elements.RowBonusAmountLabel.label.text = initiativeMessage.Messages[0];
        return this.PlayScrollingMessage(this._view.Elements.RowBonusContainer, 0, true);
    }

    /// <summary>
    /// Slides the container up from just below the instructions box into the instructions box's
    /// place, offset by yOffset, while fading in over 0.5 s. It holds for 2 s, then, if asked,
    /// fades out and frees the queue.
    /// </summary>
    private IEnumerator PlayScrollingMessage(iGUI.iGUIContainer messageContainer, float yOffset = 0, bool clearMessageOnFinish = true)
    {
        Rect start = new Rect(this._view.Elements.InstructionsContainer.positionAndSize.xMin,
            this._view.Elements.InstructionsContainer.positionAndSize.yMax + messageContainer.positionAndSize.height + yOffset,
            messageContainer.positionAndSize.width, messageContainer.positionAndSize.height);

        Rect target = new Rect(this._view.Elements.InstructionsContainer.positionAndSize.xMin,
            this._view.Elements.InstructionsContainer.positionAndSize.yMin + yOffset,
            messageContainer.positionAndSize.width, messageContainer.positionAndSize.height);

        // Stops any earlier tween on this container so a replayed message does not fight an old
        // move.
        iTweeniGUI.Stop(messageContainer.gameObject);

        messageContainer.setEnabled(false);
        messageContainer.setPositionAndSize(start);
        messageContainer.setOpacity(0);
        messageContainer.setEnabled(true);
        messageContainer.moveTo(target, MOVING_MESSAGE_TRANSITION_TIME);
        messageContainer.fadeTo(1, MOVING_MESSAGE_TRANSITION_TIME);

        yield return new WaitForSeconds(MESSAGE_DISPLAY_TIME);


        if (clearMessageOnFinish)
        {
            messageContainer.fadeTo(0, STATIONARY_MESSAGE_TRANSITION_TIME);
            // Cleared when the fade-out starts, not when it ends, so the next message can begin
            // during the fade.
            this._currentUnitMessage = null;
        }
    }

    /// <summary>
    /// Restarts the instructions fade-in from opacity 0, after stopping any tween still running on
    /// it.
    /// </summary>
    private void FadeInInstructionsBox()
    {
        iTweeniGUI.Stop(this._view.Elements.InstructionsContainer.gameObject);
        this._view.Elements.InstructionsContainer.setOpacity(0);
        this._view.Elements.InstructionsContainer.setEnabled(true);
        this._view.Elements.InstructionsContainer.fadeTo(1, STATIONARY_MESSAGE_TRANSITION_TIME);
    }

    private IEnumerator FadeOutInstructionsBox()
    {
        iTweeniGUI.Stop(this._view.Elements.InstructionsContainer.gameObject);
        this._view.Elements.InstructionsContainer.setOpacity(1);
        this._view.Elements.InstructionsContainer.setEnabled(true);
        this._view.Elements.InstructionsContainer.fadeTo(0, STATIONARY_MESSAGE_TRANSITION_TIME);
        // Disabled only after the fade completes; UpdateUnitMessageQueue treats the disabled state
        // as the sign to fade the instructions back in.
        yield return new WaitForSeconds(STATIONARY_MESSAGE_TRANSITION_TIME);
        this._view.Elements.InstructionsContainer.setEnabled(false);
    }

    /// <summary>
    /// Takes a deployed unit off the board: its cell leaves Domain.Squad, its squad marker is
    /// hidden and the base class removes it from its marker; a missing cell is only logged.
    /// </summary>
    private void MoveSquadToRoster(UnitDragObject squadUnit)
    {
        this.StopAndClearExistingMessages();

        this._changeOccurred = true;
        bool removed = Domain.Squad.RemoveCell(squadUnit.squadCellDO);
        if (!removed)
        {
            Debug.Log("Failed to remove unit from squad");
        }

        squadUnit.Elements.InSquadImage.enabled = false;

        RemoveUnitFromMarker(squadUnit, true);
    }

    private void MoveSquadToSquad(UnitDragObject squadUnit, int squadPosition)
    {
        this._changeOccurred = true;
        // Moving within the board is done as a removal plus a fresh placement through the roster
        // entry, so the bonus messages for the new slot are queued again.
        MoveSquadToRoster(squadUnit);

        UnitDragObject rosterUnit = FindUnit(squadUnit.Domain.UUID, false);
        MoveRosterToSquad(rosterUnit, squadPosition);
    }

    private void SwapSquadToSquad(UnitDragObject squadUnit1, UnitDragObject squadUnit2)
    {
        this._changeOccurred = true;
        // Slots are read before either removal, since removal drops the units' cells; with A in
        // slot 0 and B in slot 4, A ends in 4 and B in 0.
        int position1 = squadUnit1.position;
        int position2 = squadUnit2.position;

        this.MoveSquadToRoster(squadUnit1);
        var rosterUnit1 = FindUnit(squadUnit1.Domain.UUID, false);

        this.MoveSquadToRoster(squadUnit2);
        var rosterUnit2 = FindUnit(squadUnit2.Domain.UUID, false);

        this.MoveRosterToSquad(rosterUnit2, position1);
        this.MoveRosterToSquad(rosterUnit1, position2);
    }

    private void SwapRosterToSquad(UnitDragObject rosterUnit, UnitDragObject squadUnit)
    {
        this._changeOccurred = true;
        // The slot is read before MoveSquadToRoster removes the occupant's cell.
        int position = squadUnit.position;

        //Move squad unit to roster:
        MoveSquadToRoster(squadUnit);

        //Move roster unit to squad:
        MoveRosterToSquad(rosterUnit, position);
    }


    /// <summary>
    /// Removes the current giant from its marker, deploys the new one in its slot and records the
    /// new giant's UUID in Domain.Squad.
    /// </summary>
    private void SwapGiantUnits(UnitDragObject unit, UnitDragObject existingGiant)
    {
        this._changeOccurred = true;
        //Move existingGiant to roster
        existingGiant.Elements.InSquadImage.enabled = false;
        this.RemoveUnitFromMarker(existingGiant, true);

        //Move giant unit to squad
        DeployGiantUnit(unit);
        GameObject giantGO = (GameObject)unitPrefabs[unit.Domain.UUID].Get();
        giantGO.transform.localPosition = new Vector3(0, giantGO.GetComponent<UnitActionsController>().BaseToCharacterOffset, 0);

        Domain.Squad.GiantUnitId = unit.Domain.UUID;
    }

    /// <summary>
    /// Snaps the giant to the giant marker, lifts it by BaseToCharacterOffset, queues faction
    /// messages only, wires pooled VFX and records it as the squad's giant.
    /// </summary>
    private void DeployGiantUnit(UnitDragObject unit)
    {
        this._changeOccurred = true;
        SnapUnitToMarker(unit, this._combatGrid.PlayerGiantPosition.gameObject);
        unit.Elements.InSquadImage.enabled = true;

        GameObject giantGO = (GameObject)unitPrefabs[unit.Domain.UUID].Get();
        giantGO.transform.localPosition = new Vector3(0, giantGO.GetComponent<UnitActionsController>().BaseToCharacterOffset, 0);
        QueueInitiativeAndFactionMessages(unit, giantGO);

        UnitActionsController uac = giantGO.GetComponent<UnitActionsController>();

        uac.vfxController.SetObjectAllocationMethod(this.GetVFXFromPool);
        uac.vfxController.SetCleanupCallback(this.CleanupVFX);

        Domain.Squad.GiantUnitId = unit.Domain.UUID;
    }

    /// <summary>
    /// Clears the giant slot in Domain.Squad and removes the unit from its marker.
    /// </summary>
    private void WithdrawGiantUnit(UnitDragObject unit)
    {
        this._changeOccurred = true;
        unit.Elements.InSquadImage.enabled = false;
        this.RemoveUnitFromMarker(unit, true);
        Domain.Squad.GiantUnitId = null;
    }

    /// <summary>
    /// Linear search of the squad cells by UUID; returns null when the unit has no cell, as for the
    /// giant.
    /// </summary>
    private SquadCellDO FindCell(UnitDragObject unit)
    {
        List<SquadCellDO> cells = Domain.Squad.Cells;
        foreach (SquadCellDO cell in cells)
        {
            if (unit.Domain.UUID == cell.UUID)
            {
                return cell;
            }
        }
        return null;
    }

    /// <summary>
    /// Looks in the world lookup when inSquad is true and in the roster lookup otherwise; returns
    /// null when the UUID is not there.
    /// </summary>
    private UnitDragObject FindUnit(string uuid, bool inSquad)
    {
        Dictionary<string, UnitDragObject> lookup = inSquad ? this.uuidWorldLookup : this.uuidRosterLookup;
        UnitDragObject unit;
        lookup.TryGetValue(uuid, out unit);
        return unit;
    }
    #endregion

    /// <summary>
    /// Runs when a drag ends over the roster tray. Board units go back to the roster, except the
    /// last deployed unit, which is refused with a fail sound and a camera shake and snapped back.
    /// Roster units dropped there are simply taken off their marker.
    /// </summary>
    private void HandleReleaseUnitInRoster()
    {
        UnitDragObject dragUnit = this.GetRelevantDragUnit();
        if (dragUnit == null)
        {
            return;
        }

        if (dragUnit.isInUse) //UnitDragObject from the world
        {
            // A count of 1 means the dragged unit is the only deployed one, the giant included, so
            // the squad is never emptied here.
            if (this.uuidWorldLookup.Count == 1)
            {
                AudioPoolSystem.Instance.PlayUnitPlaceFail();
                iTweeniGUI.ShakePosition(Camera.main.gameObject, BaseUnitDragPanelScreen.SHAKE_VECTOR, 0.5f);
                GameObject markerObject = null;
                if (dragUnit.Definition.Giant)
                {
                    markerObject = this._combatGrid.PlayerGiantPosition.gameObject;
                    if (this.unitPrefabs.ContainsKey(dragUnit.Domain.UUID))
                    {
                        GameObject giantGO = (GameObject)unitPrefabs[dragUnit.Domain.UUID].Get();
                        UnitActionsController uac = giantGO.GetComponent<UnitActionsController>();
                        // The giant's vertical offset is reapplied one frame later, as it is on
                        // first placement.
                        this._view.Elements.StartCoroutine(UpdateGiantUnitOffset(giantGO, uac));
                    }
                }
                else
                {
                    markerObject = this._combatGrid.GetPlayerPos(ToX(dragUnit.position), ToY(dragUnit.position));
                }
                this.SnapUnitToMarker(dragUnit, markerObject);
                dragUnit.Elements.InSquadImage.enabled = true;
            }
            else
            {
                if (dragUnit.Definition.Giant)
                {
                    this.WithdrawGiantUnit(dragUnit);
                }
                else
                {
                    this.MoveSquadToRoster(dragUnit);
                }
            }
        }
        else  //UnitDragObject from the roster
        {
            dragUnit.Elements.InSquadImage.enabled = false;
            this.RemoveUnitFromMarker(dragUnit, true);
        }

        this.UpdateDeployedUnitsLabel();
    }

    /// <summary>
    /// Runs when a drag ends over the board. Giants either replace the current giant or fill the
    /// empty slot. Other units go to the marker nearest the dragged prefab: they swap with a
    /// different occupant, move there if they were already deployed or the squad has room, and
    /// otherwise are refused.
    /// </summary>
    private void HandleReleaseUnitInWorld()
    {
        UnitDragObject dragUnit = this.GetRelevantDragUnit();
        if (dragUnit == null)
        {
            return;
        }

        if (dragUnit.Definition.Giant)
        {
            // Only a different unit counts as an existing giant; dropping the current giant again
            // just redeploys it.
            if (!string.IsNullOrEmpty(Domain.Squad.GiantUnitId) && !Domain.Squad.GiantUnitId.Equals(dragUnit.Domain.UUID))
            {
                UnitDragObject existingGiant = this.uuidWorldLookup[Domain.Squad.GiantUnitId];
                this.SwapGiantUnits(dragUnit, existingGiant);
            }
            else
            {
                this.DeployGiantUnit(dragUnit);
            }
            FTUEManager.getInstance().HandleGameStateEventForFtue(FtueScriptEvents.GiantUnitAddedToSquad);
        }
        else
        {
            GameObject markerGO = FindClosestUnitMarker(this.draggingUnitPrefab.transform.position);
            CombatPositionComponent cpc = markerGO.GetComponent<CombatPositionComponent>();
            int x = cpc.CellX;
            int y = cpc.CellY;
            string occupyingUnitUuid = Domain.Squad.GetUnitAtLocation(x, y);

            // Dropping on the unit's own cell is not a swap and falls through to a move.
            if (!string.IsNullOrEmpty(occupyingUnitUuid) && !dragUnit.Domain.UUID.Equals(occupyingUnitUuid)) //there is a unit existing in this spot, so swap positions 
            {
                UnitDragObject occupyingUnit = this.uuidWorldLookup[occupyingUnitUuid];

                if (dragUnit.isInUse)
                {
                    this.SwapSquadToSquad(dragUnit, occupyingUnit);
                }
                else
                {
                    this.SwapRosterToSquad(dragUnit, occupyingUnit);
                }
            }
            else if (dragUnit.isInUse || this.uuidWorldLookup.Count < MAX_SQUAD_SIZE)
            {
                if (dragUnit.isInUse)
                {
                    this.MoveSquadToSquad(dragUnit, ToPosition(x, y));
                }
                else
                {
                    this.MoveRosterToSquad(dragUnit, ToPosition(x, y));
                }
            }
            else
            {
                RemoveUnitFromMarker(dragUnit, true);

                AudioPoolSystem.Instance.PlayUnitPlaceFail();
                iTweeniGUI.ShakePosition(Camera.main.gameObject, BaseUnitDragPanelScreen.SHAKE_VECTOR, 0.5f);
            }

            // The tutorial is notified on every non-giant drop, including refused ones.
            FTUEManager.getInstance().HandleGameStateEventForFtue(FtueScriptEvents.UnitAddedToSquad);
        }
        this.UpdateDeployedUnitsLabel();
    }

    #region FTUE        
    /// <summary>
    /// For the new-unit highlight it returns the button of the roster unit with the highest rarity;
    /// strict comparison keeps the first unit found on a tie.
    /// </summary>
    public override iGUI.iGUIElement GetElementForFtue(FtueHighlightedElements elementType)
    {
        if (elementType == FtueHighlightedElements.EditFormation_NewUnitButton)
        {
            int highRarity = -1;
            UnitDragObject highRarityUnitDragObj = null;

            foreach (UnitDragObject iUnitDragObj in this.uuidRosterLookup.Values)
            {
                if (iUnitDragObj.Definition.Rarity > highRarity)
                {
                    highRarity = iUnitDragObj.Definition.Rarity;
                    highRarityUnitDragObj = iUnitDragObj;
                }
            }
            return highRarityUnitDragObj.Elements.UnitButton;
        }
        else if (elementType == FtueHighlightedElements.EditFormation_RuneButton)
        {
            return this._navBar.RunesButton;
        }
        else if (elementType == FtueHighlightedElements.EditFormation_QuestButton)
        {
            return this._view.Elements.EditFormationQuestButton;
        }
        else if (elementType == FtueHighlightedElements.EditFormation_CombineButton)
        {
            return this._navBar.CombineButton;
        }
        return null;
    }

    /// <summary>
    /// Performs the action of the highlighted element for the tutorial, opening the highest-rarity
    /// unit's panel for the new-unit case, and reports true for every element type.
    /// </summary>
    public override bool TriggerButtonEvent(FtueHighlightedElements elementType)
    {
        if (elementType == FtueHighlightedElements.EditFormation_NewUnitButton)
        {
            int highRarity = -1;
            string uuid = string.Empty;

            foreach (UnitDragObject iUnitDragObj in this.uuidRosterLookup.Values)
            {
                if (iUnitDragObj.Definition.Rarity > highRarity)
                {
                    highRarity = iUnitDragObj.Definition.Rarity;
                    uuid = iUnitDragObj.Domain.UUID;
                }
            }
            DisplayUnitPanel(uuid);
        }
        else if (elementType == FtueHighlightedElements.EditFormation_RuneButton)
        {
            OnRunes();
        }
        else if (elementType == FtueHighlightedElements.EditFormation_QuestButton)
        {
            OnQuest();
        }
        else if (elementType == FtueHighlightedElements.EditFormation_CombineButton)
        {
            OnPromote();
        }

        return true;
    }
    #endregion

    #region Helper methods
    /// <summary>
    /// Slot = y + x * 3; for example x 1, y 0 gives slot 3.
    /// </summary>
    private int ToPosition(int x, int y)
    {
        return y + (x * SQUAD_Y_COUNT);
    }

    /// <summary>
    /// Inverse of ToPosition: slot 5 gives (5 - 2) / 3 = 1.
    /// </summary>
    private int ToX(int position)
    {
        return (position - ToY(position)) / SQUAD_Y_COUNT;
    }

    private int ToY(int position)
    {
        return position % SQUAD_Y_COUNT;
    }

    /// <summary>
    /// Shows the deployed count against the maximum of five, such as 3 of 5, through the localized
    /// SQUAD_CTA format.
    /// </summary>
    private void UpdateDeployedUnitsLabel()
    {
        string ctaLocString = LocalizationManager.Instance.LocalizeString("SQUAD_CTA");
        this._view.Elements.InstructionsLabel.label.text = string.Format(ctaLocString, uuidWorldLookup.Count, MAX_SQUAD_SIZE);
    }

    /// <summary>
    /// Waits for the end of the current frame, then lifts the unit by its BaseToCharacterOffset
    /// within its parent marker.
    /// </summary>
    private IEnumerator UpdateGiantUnitOffset(GameObject unitPrefab, UnitActionsController uac)
    {
        yield return new WaitForEndOfFrame();
        unitPrefab.transform.localPosition = new Vector3(0, uac.BaseToCharacterOffset, 0);
    }

    /// <summary>
    /// One queued message: row-bonus messages use the first text and image, and faction messages
    /// use Faction; UnitVfxCallback starts its playback.
    /// </summary>
    private class UnitMessage
    {
        public UnitMessageType MessageType;
        public UnitFaction Faction;
        public System.Action UnitVfxCallback;
        public List<string> Messages = new List<string>(2);
        public List<Texture2D> MessageImages = new List<Texture2D>(2);
    }
    #endregion

    public enum UnitMessageType
    {
        INITIATIVE_NONE,
        INITIATIVE_MESSAGE_FRONT_ROW_BONUS,
        INITIATIVE_MESSAGE_BACK_ROW_BONUS,
        FACTION_BONUS_MESSAGE,
    }

    private delegate void Move(UnitDragObject unit, int position);
}
