using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BattleSystem : ILoggable
{
    private const int NUM_VFX_TO_PRECACHE = 10;
    private const int MAX_ALLOCATIONS_PER_ROUTINE = 10;
    private const string RUNE_SMART = "ui.RuneSmart";
    private static readonly CommonLogger Log = new CommonLogger();

    [Inject]
    private Domain _domain;

    [Inject]
    private CoroutineCreator _coroutineCreator;

    [Inject]
    private MissionsHelper _missionsHelper;

    public ScreenElements view = new ScreenElements();

    /// <summary>
    /// The battle screen's elements the battle writes to, from the screen view or the game state's view.
    /// </summary>
    public class ScreenElements { public BattleScreenElements Elements; }
    public ResourceCollection BattleMessageTextureCollection;
    public CombatGridComponent CombatGrid;
    private BattleSystemData _battleData;
    private List<ResourceHandle> _battleUnitHandles;
    private Action _replayComplete;
    private Action<BattleSystem> _loadVFXComplete;
    private Action<float> _setBattleTimeScaleFactor;
    private ResourceHandle _environmentHandle;
    private List<string>.Enumerator ElementEnumerator;
    private int _loadedVFXCount;

    private GameObject _vfxContainer;
    private ResourceCollection _staticResources;
    private GameObject _runePrefab;

    private Dictionary<string, ResourceHandle> _unitHealthBars;

    public TeamHealth TeamHealthValue = new TeamHealth();
    public BattleReplayCore ReplayCore = new BattleReplayCore();
    public BattleUnits Units { get { return _battleUnits; } }

    private BattleUnits _battleUnits = new BattleUnits();
    private Dictionary<string, List<GameObject>> _vfxPool = new Dictionary<string, List<GameObject>>();
    private List<ResourceHandle> _resourceHandleList = new List<ResourceHandle>();
    private List<string> ElementsToPrecache = new List<string>();
    private bool _isPrecacherReadyForNext = true;
    private Dictionary<string, RuneSmartElements> _runeElements = new Dictionary<string, RuneSmartElements>();

    private List<string> _staticPrefabsToLoad = new List<string> { RUNE_SMART };

    public bool EnableMessaging = true;

    public List<string> UpdatedMissonsIds { get; set; }

    public BattleSystem()
    {
        // Made with new, not by the injector: its own and its replay core's [Inject] fields are
        // filled here.
        this.Inject();
        ReplayCore.Inject();
        _vfxContainer = new GameObject("VFXContainer");
    }

    /// <summary>
    /// Queues the common effects NUM_VFX_TO_PRECACHE times, so each one gets 10 pooled instances.
    /// vfx_powerup_pre is listed twice per pass and gets 20. Banner and nexus auras get 20 in their
    /// own battle mode and 0 otherwise.
    /// </summary>
    public void PrecacheCommonVFX(BattleMode currentBattleMode, GameEventDO currentEvent, Action<BattleSystem> completeCallback = null)
    {
        _loadVFXComplete = completeCallback ?? _loadVFXComplete; // Update the callback if passed in

        for (int i = 0; i < NUM_VFX_TO_PRECACHE; i++)
            AddCommonVFXToPrecacheList(currentBattleMode, currentEvent);

        ElementEnumerator = ElementsToPrecache.GetEnumerator();
        (_coroutineCreator ?? Injector.Instance.Get<CoroutineCreator>()).StartCoroutine(AmortizeVFXReqeusts());
    }

    private void AddElementToPrecache(string name, int numberAvailablePerUnit = 1)
    {
        // Requests multiple instances when there is more than one instance per unit
        for (int i = 0; i < numberAvailablePerUnit; i++)
            ElementsToPrecache.Add(name);
    }

    private void AddCommonVFXToPrecacheList(BattleMode currentBattleMode, GameEventDO currentEvent)
    {
        AddElementToPrecache("vfx.vfx_crit_charge_pre");
        AddElementToPrecache("vfx.fx_crit_pre");
        AddElementToPrecache("vfx.vfx_powerup_pre");
        AddElementToPrecache("vfx.eff_initiativedown_pre");
        AddElementToPrecache("vfx.vfx_powerup_pre");
        AddElementToPrecache("vfx.vfx_powerdown_pre");
        AddElementToPrecache("vfx.vfx_stunned_pre");
        AddElementToPrecache("vfx.fx_status_curse_power_pre");
        AddElementToPrecache("vfx.fx_status_curse_health_pre");
        AddElementToPrecache("vfx.fx_heal_pre");
        AddElementToPrecache("vfx.fx_eff_target_marker_pre");
        AddElementToPrecache("vfx.fx_placeunit_noLoop_pre");

        // Add additional precached items for special scenarios
        int bannerAuraAvailability = (currentBattleMode == BattleMode.PVP_EVENT) ? 2 : 0;
        int nexusAuraAvailability = (currentBattleMode == BattleMode.PVE_NEXUS) ? 2 : 0;

        // Add Unit Auras (unit specific)
        AddElementToPrecache(UnitVFXController.FACTION_AURA_PREFAB); // Generic faction aura
        AddElementToPrecache(UnitVFXController.BLACK_FACTION_AURA_PREFAB); // Black faction aura
        AddElementToPrecache(UnitVFXController.BLUE_FACTION_AURA_PREFAB); // Blue faction aura
        AddElementToPrecache(UnitVFXController.RED_FACTION_AURA_PREFAB); // Red faction aura
        AddElementToPrecache(UnitVFXController.GENERIC_AURA_PREFAB); // Used for certain ability aura activations
        AddElementToPrecache(UnitVFXController.BANNER_AURA_PREFAB, bannerAuraAvailability); // Used for banner steal during faction attack
        AddElementToPrecache(UnitVFXController.NEXUS_AURA_PREFAB, nexusAuraAvailability); // Plus and Crosshatch aura.  Available twice max
    }

    /// <summary>
    /// Must be called before LoadBattleData or ReplayBattle, because both depend on the data,
    /// handles and combat grid stored here.
    /// </summary>
    public void SetBattleData(BattleSystemData data, List<ResourceHandle> unitHandles, Dictionary<string, ResourceHandle> unitHealthBars, ResourceHandle environmentHandle, ResourceCollection battleMessageTextureCollection,  BattleMode currentBattleMode, bool enableMessaging = true)
    {
        _unitHealthBars = unitHealthBars;
        _battleData = data;
        _battleUnitHandles = unitHandles;
        _environmentHandle = environmentHandle;
        BattleMessageTextureCollection = battleMessageTextureCollection;

        var environmentObject = _environmentHandle.Get<GameObject>();
        // Takes the first CombatGridComponent, including inactive ones. If the environment has
        // none, indexing the empty array throws.
        CombatGrid = environmentObject.GetComponentsInChildren<CombatGridComponent>(true)[0];

        EnableMessaging = enableMessaging;
        ReplayCore.CurrentBattleMode = currentBattleMode;

        EnvironmentLightmapIndices lightmapIndices = environmentObject.GetComponent<EnvironmentLightmapIndices>();
        if (lightmapIndices != null)
        {
            ResourceCache.Instance.RegisterEnvironmentLightmapIndices(lightmapIndices);
        }
        else
        {
            Log.LogWarning(this, "Environment prefab " + environmentObject.name + "did not have an EnvironmentLightmapIndices");
        }
    }

    /// <summary>
    /// Loading is a chain. Units load first, then the static prefabs, then the per-unit VFX
    /// precache, and only then is battleLoaded invoked.
    /// </summary>
    public void LoadBattleData(Action<BattleSystem> battleLoaded)
    {
        // Store the battle loaded callback
        _loadVFXComplete = battleLoaded;

        _battleUnits.LoadUnits(_battleData, _battleUnitHandles, _unitHealthBars, CombatGrid, LoadPrefabs);
    }

    /// <summary>
    /// Every status VFX is returned to the pool before the units are destroyed. Nulling the fields
    /// stops the same object being pooled twice. After this, Units is null, and a second call does
    /// nothing.
    /// </summary>
    public void CleanupUnits()
    {
        if (_battleUnits != null)
        {
            // clean up the vfx
            foreach (GameObject go in _battleUnits.UnitCollection.Values)
            {
                UnitStats unitStats = go.GetComponent<UnitStats>();
                CleanupVFX(unitStats.StunnedVFX);
                CleanupVFX(unitStats.CursePowerVFX);
                CleanupVFX(unitStats.CurseHealthVFX);
                CleanupVFX(unitStats.InitVFX);
                CleanupVFX(unitStats.PowerVFX);

                unitStats.StunnedVFX = null;
                unitStats.CursePowerVFX = null;
                unitStats.CurseHealthVFX = null;
                unitStats.InitVFX = null;
                unitStats.PowerVFX = null;

                // Clean up vfx pools on the unit actions controller
                UnitVFXController uavc = go.GetComponent<UnitVFXController>();
                uavc.Cleanup();
            }

            _battleUnits.Destroy();
            _battleUnits = null;
        }
    }

    private void LoadPrefabs()
    {
        // Load static assets (not tied to a battle) to be cached off
        ResourceCache.Instance.GetResources(_staticPrefabsToLoad,
           PrefabsLoaded,
           null,
           (ResourceError resError, List<object> payload) =>
           {
               Log.LogError(this, "Could not load map assets for battlesystem! Quit!");
           });
    }

    private void PrefabsLoaded(ResourceCollection resCollection, List<object> payload)
    {
        _staticResources = resCollection;
        _runePrefab = _staticResources.GetFirst(RUNE_SMART).Get<GameObject>();

        LoadBattleVFXAndFireLoadBattleDatCallbackWhenReady();
    }

    // Pass through method to easily be able to abstract off different loading methods for one after another

    private void LoadBattleVFXAndFireLoadBattleDatCallbackWhenReady()
    {
        // Get via ResourceCache class that is part of pre-caching and caching off each battle map VFX resource used

        int unitCount = 0;

        foreach (GameObject go in _battleUnits.UnitCollection.Values)
        {
            unitCount++;

            // Get a list of the VFX for each unit
            UnitActionsController uac = go.GetComponent<UnitActionsController>();

            if (uac != null)
            {
                // Set a callback to replace the the Resources load call for VFX when they are requested.
                // Also tell vfx controller to cache vfx to a pool dictionary for all instances and to call us back to cleanup
                List<string> vfxList = uac.vfxController.GetVFXList();
                // From here on, unit VFX come from this pool and are returned to it, rather than
                // being loaded or destroyed by the controller.
                uac.vfxController.SetObjectAllocationMethod(GetVFXFromPool);
                uac.vfxController.SetCleanupCallback(CleanupVFX);

                foreach (var vfx in vfxList)
                {
                    AddElementToPrecache(vfx);
                }
            }
        }

        ElementEnumerator = ElementsToPrecache.GetEnumerator();

        (_coroutineCreator ?? Injector.Instance.Get<CoroutineCreator>()).StartCoroutine(AmortizeVFXReqeusts());
    }

    private void EffectLoaded(ResourceHandle rh, List<object> payload)
    {
        // Skips pooling once _vfxContainer has been destroyed, which lets a load that finishes
        // after Destroy do nothing.
        if (rh != null && rh.Get() != null && _vfxContainer)
        {
            ++_loadedVFXCount;

            // Reopens the gate on every tenth finished load and on the last one. With 25 elements,
            // loads 10, 20 and 25 open it. Any failure reopens it immediately.
            if (_loadedVFXCount % NUM_VFX_TO_PRECACHE == 0 || _loadedVFXCount == ElementsToPrecache.Count)
                _isPrecacherReadyForNext = true;

            var go = rh.Get<GameObject>();
            go.transform.parent = _vfxContainer.transform;
            go.SetActive(false);

            List<GameObject> goList;
            // Pooled under the resource name. CleanupVFX later looks objects up by
            // GameObject.name, so the two must match.
            if (_vfxPool.TryGetValue(rh.Name, out goList))
            {
                goList.Add(go);
            }
            else
            {
                // Add a new list
                _vfxPool.Add(rh.Name, new List<GameObject> { go });
            }

            // The handle is kept so that Destroy can release it. The pooled object itself is never
            // destroyed individually.
            _resourceHandleList.Add(rh);
        }
        else
        {
            // A failure counts as finished too, so the last load of the list is still reached.
            ++_loadedVFXCount;
            _isPrecacherReadyForNext = true;
        }
    }

    public void InitializeTeamHealth()
    {
        // set the first value
        TeamHealthValue.playerStartingOneHealth = _battleUnits.playerOneTeamStartingHealth;
        TeamHealthValue.currentPlayerOneHealth = _battleUnits.playerOneTeamHealth;

        TeamHealthValue.playerStartingTwoHealth = _battleUnits.playerTwoTeamStartingHealth;
        TeamHealthValue.currentPlayerTwoHealth = _battleUnits.playerTwoTeamHealth;

        Units.InitializeHealthBars();
    }

    /// <summary>
    /// Returns null if the name was never pooled or if every instance is in use. Callers must
    /// handle both cases.
    /// </summary>
    public GameObject GetVFXFromPool(string name)
    {
        if (!_vfxPool.ContainsKey(name))
        {
            Log.Log(this, "GET VFX failed because pool doesn't contain: " + name);
            return null;
        }

        // Pull from the end of the queue
        int iNumObjects = _vfxPool[name].Count;
        if (iNumObjects > 0)
        {
            // Taking the last element keeps the removal cheap at the end of the list.
            GameObject go = _vfxPool[name][iNumObjects - 1];

            _vfxPool[name].Remove(go);

            go.SetActive(true);
            return go;
        }

        Log.LogWarning(this, "No pool objects remaining for: " + name);
        return null;
    }

    /// <summary>
    /// Returns an object to its pool. The indexer throws if no pool exists under vfxGO.name, so
    /// only objects that came from this pool should be passed in.
    /// </summary>
    public void CleanupVFX(GameObject vfxGO)
    {
        if (null == vfxGO)
            return;

        // Clears leftover particles and meshes so that a reused instance does not show the
        // previous effect's state.
        vfxGO.GetComponentsInChildren<ParticleSystem>().Each((ps, i) => ps.Clear());
        vfxGO.GetComponentsInChildren<MeshFilter>().Each((mf, i) => mf.mesh.Clear(false));

        vfxGO.transform.parent = _vfxContainer.transform;
        vfxGO.transform.position = new Vector3(0.0f, 0.0f, 0.0f);

        _vfxPool[vfxGO.name].Add(vfxGO);
        vfxGO.SetActive(false);
    }

    /// <summary>
    /// If playback throws, the error is logged and completedCallback is still invoked so that the
    /// caller is not left waiting.
    /// </summary>
    public void ReplayBattle(View<BattleScreenElements> battleScreenView, Action<float> battleTimeScaleFactor, Action completedCallback)
    {
        ReplayBattle(battleScreenView.Elements, battleTimeScaleFactor, completedCallback);
    }

    public void ReplayBattle(BattleScreenView battleScreenView, Action<float> battleTimeScaleFactor, Action completedCallback)
    {
        ReplayBattle(battleScreenView.Elements, battleTimeScaleFactor, completedCallback);
    }

    private void ReplayBattle(BattleScreenElements battleScreenElements, Action<float> battleTimeScaleFactor,  Action completedCallback)
    {
        try
        {
            _replayComplete = completedCallback;
            _setBattleTimeScaleFactor = battleTimeScaleFactor;
            view.Elements = battleScreenElements;

            ReplayCore.SetBattleSystem(this);
            ReplayCore.PlayBattle(_battleData, _battleUnits, _replayComplete);
        }
        catch (Exception ex)
        {
            Log.LogError(this, "Battle issue occurred: " + ex.Message);
            completedCallback();
        }
    }

    /// <summary>
    /// Zeroes both team health values and bars before stopping, so the view shows empty bars
    /// whatever the replay state is.
    /// </summary>
    public void StopBattle()
    {

        Log.Log(this, "Battle System: StopBattle");
        TeamHealthValue.currentPlayerOneHealth = 0f;
        TeamHealthValue.currentPlayerTwoHealth = 0f;


        view.Elements.LeftHealthBarValue = 0f;
        view.Elements.RightHealthBarValue = 0f;

        ReplayCore.StopReplay();
    }

    public void UpdateHealth()
    {
        TeamHealthValue.currentPlayerOneHealth = _battleUnits.playerOneTeamHealth;
        TeamHealthValue.currentPlayerTwoHealth = _battleUnits.playerTwoTeamHealth;
    }

    public void Destroy()
    {
        // Runs first because returning VFX needs the pool and _vfxContainer, and both are cleared
        // further down.
        CleanupUnits();
        
        foreach (var handle in _resourceHandleList)
            handle.Release();
        _resourceHandleList.Clear();

        _vfxPool.Clear();

        if (_environmentHandle != null)
        {
            ResourceCache.Instance.ClearEnvironmentLightmapIndices();
            _environmentHandle.Release();
            _environmentHandle = null;
        }

        if (_staticResources != null)
        {
            _staticResources.ReleaseAll();
            _staticResources = null;
        }

        UnityEngine.GameObject.Destroy(_vfxContainer);
        _vfxContainer = null;

        ReplayCore.Destroy();

        // Rewards are handed out only when mission ids were set. The ids are then nulled so the
        // rewards are given once.
        if (UpdatedMissonsIds != null && UpdatedMissonsIds.Count > 0)
        {
            var missionsHelper = _missionsHelper ?? Injector.Instance.Get<MissionsHelper>();
            var mission = _domain ?? Injector.Instance.Get<Domain>();
            List<MissionDO> completedMissions = mission.MissionStatus.GetMissionsByIds(UpdatedMissonsIds);
            missionsHelper.AddRewardsToDomainForCompletedMissions(completedMissions);
            UpdatedMissonsIds = null;
        }
    }

    /// <summary>
    /// Does nothing at all when messaging is disabled, including not touching the portraits.
    /// </summary>
    public void DisplayPrebattleMessage(string message, Color color, Texture2D image = null, string eventMessage = null, IEnumerable<Texture2D> portraitImages = null)
    {
        if (!EnableMessaging)
            return;

        view.Elements.battleTextLabel.label.text = message;
        view.Elements.battleTextLabel.labelColor = color;

        if (eventMessage != null)
        {
            view.Elements.EventBackgroundImage.enabled = true;
            view.Elements.EventBattleTextLabel.enabled = true;
            view.Elements.EventBattleTextLabel.label.text = eventMessage;
            view.Elements.EventBattleTextLabel.labelColor = color;
        }

        if (image != null)
        {
            view.Elements.InitiativeImage.enabled = true;
            view.Elements.InitiativeImage.image = image;
        }

        view.Elements.battleMessageContainer.enabled = true;

        view.Elements.BattleScreen_UnitPortraitsContainer.setEnabled(portraitImages != null);

        // The number of portraits must not exceed UnitPortraits.Length, or indexing throws. Slots
        // left over are disabled.
        if (portraitImages != null)
        {
            int unitPortraitCount = 0;
            
            foreach (var portrait in portraitImages)
            {
                view.Elements.UnitPortraits[unitPortraitCount].image = portrait;
                view.Elements.UnitPortraits[unitPortraitCount].setEnabled(true);
                unitPortraitCount++;
            }

            for (int i = unitPortraitCount; i < view.Elements.UnitPortraits.Length; i++)
            {
                view.Elements.UnitPortraits[i].setEnabled(false);
            }

            // The aspect ratio grows with the portrait count. For example, 3 portraits give 3.3.
            view.Elements.BattleScreen_UnitPortraitsContainer.setAspectRatio(unitPortraitCount * 1.1f);
            view.Elements.BattleScreen_UnitPortraitsContainer.refreshRect();
        }
    }

    /// <summary>
    /// Initiative values other than Slow, Medium or Fast display no message.
    /// </summary>
    public void DisplayInitiativeMessage(UnitStats.Initiative initiative, Texture2D tex)
    {
        if (!EnableMessaging)
            return;

        switch (initiative)
        {
            case UnitStats.Initiative.Slow:
                DisplayPrebattleMessage(LocalizationManager.Instance.Localize("INITIATIVE_SLOW"), Color.red, tex);
                break;
            case UnitStats.Initiative.Medium:
                DisplayPrebattleMessage(LocalizationManager.Instance.Localize("INITIATIVE_MEDIUM"), new Color(1f, 1f, 0f), tex);
                break;
            case UnitStats.Initiative.Fast:
                DisplayPrebattleMessage(LocalizationManager.Instance.Localize("INITIATIVE_FAST"), Color.green, tex);
                break;
        }
    }

    public void HideBattleMessage()
    {
        view.Elements.battleMessageContainer.enabled = false;
        view.Elements.InitiativeImage.enabled = false;
        view.Elements.EventBackgroundImage.enabled = false;
        view.Elements.EventBattleTextLabel.enabled = false;
    }

    /// <summary>
    /// Only teamId 1 or 2 creates a rune. Any other id is ignored.
    /// </summary>
    public void DisplayRune(int teamId, string runeId, Texture2D runeTexture)
    {
        RuneSmartElements rse = null;

        switch (teamId)
        {
            case 1:
                rse = SmartObjectUtil.PushListItem<RuneSmartElements>(view.Elements.playerRuneContainer, _runePrefab);
                break;
            case 2:
                rse = SmartObjectUtil.PushListItem<RuneSmartElements>(view.Elements.opponentRuneContainer, _runePrefab);
                break;
        }

        if (rse != null)
        {
            rse.RuneImage.image = runeTexture;

            // Add the rune elements to the dictionary for use with the replay highlight runes
            _runeElements.Add(runeId, rse);
        }
    }

    const float BURST_DELAY = 0.0f;
    const float BURST_DURATION = 1.0f;
    const float BURST_HALF_DURATION = 0.5f;
    const float BURST_SCALE = 1.6f;
    const float BURST_ROTATE = 90.0f;

    /// <summary>
    /// An unknown runeId is ignored. The highlight fades in, rotates by BURST_ROTATE, and runs two
    /// half-second scale tweens.
    /// </summary>
    public void DisplayRuneHighlight(string runeId)
    {
        RuneSmartElements rse = null;

        _runeElements.TryGetValue(runeId, out rse);

        if (null != rse)
        {
            rse.RuneHighlight.setEnabled(true);
            rse.RuneHighlight.opacity = 0.0f;
            rse.RuneHighlight.fadeTo(1.0f, 0.0f, 0f, 1.0f, iTweeniGUI.EaseType.easeInExpo);
            rse.RuneHighlight.rotateTo(0.0f, BURST_ROTATE, 0.0f, BURST_DURATION, iTweeniGUI.EaseType.linear);
            rse.RuneHighlight.scaleTo(1.5f, 1.0f, 0.0f, 0.5f, iTweeniGUI.EaseType.linear);
            rse.RuneHighlight.scaleTo(1.0f, 1.5f, 0.5f, 0.5f, iTweeniGUI.EaseType.linear);
        }
    }

    /// <summary>
    /// Polls one frame at a time so asset requests are spread over frames rather than issued all at
    /// once.
    /// </summary>
    private IEnumerator AmortizeVFXReqeusts()
    {
        while (true)
        {
            if (_isPrecacherReadyForNext)
            {
                if (!PrecacheABatchOfAssets())
                    break;
            }
            yield return null;
        }

        // Resets the precache state so that the next PrecacheCommonVFX or LoadBattleData run
        // starts from an empty list and a zero count.
        ElementEnumerator = new List<string>.Enumerator();
        ElementsToPrecache.Clear();

        _loadedVFXCount = 0;

        // Fires whichever callback was stored last. LoadBattleData replaces it, and
        // PrecacheCommonVFX replaces it only when one is passed.
        if (_loadVFXComplete != null)
            _loadVFXComplete(this);

    }

    /// <summary>
    /// Requests up to NUM_VFX_TO_PRECACHE assets, then blocks the next batch until EffectLoaded
    /// reopens the gate. Returns false only once the enumerator is exhausted at the start of a
    /// batch, and that ends the coroutine.
    /// </summary>
    private bool PrecacheABatchOfAssets()
    {
        for (int index = 0; index < NUM_VFX_TO_PRECACHE; index++)
        {
            if (!ElementEnumerator.MoveNext())
                return index > 0;

            // Closed before the request so that a callback which fires synchronously can reopen it
            // right away.
            _isPrecacherReadyForNext = false;
            string elementName = ElementEnumerator.Current;

            ResourceCache.Instance.GetResource(elementName,
                  EffectLoaded,
                  null,
                  (ResourceError error, List<object> arg2) =>
                  {
                      // A failed load is routed to EffectLoaded with null so that it reopens the
                      // gate. Without this, a failed asset would leave the precacher waiting
                      // forever.
                      EffectLoaded(null, null);
                  });
        }
        
        return true;
    }

    /// <summary>
    /// Works only after ReplayBattle has stored the delegate. Before that, it is null.
    /// </summary>
    public void SetTimeScaleWeight(float timeScale)
    {
        _setBattleTimeScaleFactor(timeScale);
    }

    #region End Battle Summary Source Data

    /// <summary>
    /// Summarized information about the battle for end of battle computations.
    /// </summary>
    /// <remarks>
    /// This could be extended with multiple MVP UnitDOs to support ties.
    /// </remarks>
    public struct BattleSummaryData
    {
        /// <summary>
        /// How much damage did the player deal?
        /// </summary>
        public int playerDamageDealt;

        /// <summary>
        /// How much damage did the opponent deal?
        /// </summary>
        public int opponentDamageDealt;

        /// <summary>
        /// Player Unit with highest damage dealt per unit.
        /// </summary>
        public UnitDO playerMVP;

        /// <summary>
        /// Opponent Unit with highest damage dealt per unit.
        /// </summary>
        public UnitDO opponentMVP;

        /// <summary>
        /// Total count of player's crit hits.
        /// </summary>
        public int playerCritHits;

        /// <summary>
        /// Total count of opponent's crit hits.
        /// </summary>
        public int opponentCritHits;

        /// <summary>
        /// Player's starting squad health.
        /// </summary>
        public float playerStartingHealth;

        /// <summary>
        /// Opponent's starting squad health.
        /// </summary>
        public float opponentStartingHealth;

        /// <summary>
        /// How many faction hits did the player land?
        /// </summary>
        public int playerFactionHits;

        /// <summary>
        /// How many faction hits did the opponent land?
        /// </summary>
        public int opponentFactionHits;

        /// <summary>
        /// Did the player win?
        /// </summary>
        public bool playerWon;

        /// <summary>
        /// Count of player's surviving units.
        /// </summary>
        public int playerSurvivors;

        /// <summary>
        /// Count of opponent's surviving units.
        /// </summary>
        public int opponentSurvivors;
    }

    /// <summary>
    /// Computes the data.
    /// </summary>
    public BattleSummaryData ComputeBattleSummaryData()
    {
        // Builds the end-of-battle summary from the recorded actions and the starting battle data.
        // The live unit state is not used, so the result is the same whenever this is called after
        // SetBattleData.
        BattleSummaryData summaryData;
        int hangingInt;

        summaryData = new BattleSummaryData();

        // Start with charted health.
        summaryData.playerStartingHealth = TeamHealthValue.playerStartingOneHealth;
        summaryData.opponentStartingHealth = TeamHealthValue.playerStartingTwoHealth;

        // Summarize by unit and by team.
        Dictionary<string, UnitDO> playerHashFriendlyUnitDO = new Dictionary<string, UnitDO>();
        Dictionary<string, int> dictPlayerDamageByUnitId = new Dictionary<string, int>();
        Dictionary<string, int> dictPlayerCurrentHealthByUnitId = new Dictionary<string, int>();

        Dictionary<string, UnitDO> playerHashHostileUnitDO = new Dictionary<string, UnitDO>();
        Dictionary<string, int> dictOpponentDamageByUnitId = new Dictionary<string, int>();
        Dictionary<string, int> dictOpponentCurrentHealthByUnitId = new Dictionary<string, int>();

        // Prepare unit property hashes for both sides.
        foreach (SquadCellDO squadCell in _battleData.playerSquadCells)
        {
            UnitDO squadUnit = _battleData.playerUnitLookup(squadCell.UUID);				// Unit lookup from replay battle system data.
            UnitBattleDataDO squadUnitBD = _battleData.playerUnitBattleDataLookup(squadCell.UUID);		// Unit battle data lookup from replay.
            // Dictionary.Add throws if the same UUID shows up twice, for example a giant unit that
            // is also listed among the squad cells.
            dictPlayerDamageByUnitId.Add(squadUnit.UUID, 0);
            dictPlayerCurrentHealthByUnitId.Add(squadUnit.UUID, squadUnitBD.Health);
            playerHashFriendlyUnitDO.Add(squadUnit.UUID, squadUnit);				// Not available in UnitStats - UnitStats.squadMemberDO.UUID lookup after replay.
        }
        if (_battleData.playerGiantUnit != null)
        {
            // Two units on the player team.
            UnitDO squadUnit = _battleData.playerUnitLookup(_battleData.playerGiantUnit.UUID);				// Unit lookup from replay battle system data.
            UnitBattleDataDO squadUnitBD = _battleData.playerUnitBattleDataLookup(_battleData.playerGiantUnit.UUID);		// Unit battle data lookup from replay.
            dictPlayerDamageByUnitId.Add(squadUnit.UUID, 0);
            dictPlayerCurrentHealthByUnitId.Add(squadUnit.UUID, squadUnitBD.Health);
            playerHashFriendlyUnitDO.Add(squadUnit.UUID, squadUnit);				// Not available in UnitStats - UnitStats.squadMemberDO.UUID lookup after replay.
        }

        // And now the opponent.
        foreach (SquadCellDO squadCell in _battleData.enemySquadCells)
        {
            UnitDO squadUnit = _battleData.enemyUnitLookup(squadCell.UUID);				// Unit lookup from replay battle system data.
            UnitBattleDataDO squadUnitBD = _battleData.enemyUnitBattleDataLookup(squadCell.UUID);		// Unit battle data lookup from replay.
            dictOpponentDamageByUnitId.Add(squadUnit.UUID, 0);
            dictOpponentCurrentHealthByUnitId.Add(squadUnit.UUID, squadUnitBD.Health);
            playerHashHostileUnitDO.Add(squadUnit.UUID, squadUnit);				// Not available in UnitStats - UnitStats.squadMemberDO.UUID lookup after replay.
        }
        if (_battleData.enemyGiantUnit != null)
        {
            // Two units on the opponent team.
            UnitDO squadUnit = _battleData.enemyUnitLookup(_battleData.enemyGiantUnit.UUID);				// Unit lookup from replay battle system data.
            UnitBattleDataDO squadUnitBD = _battleData.enemyUnitBattleDataLookup(_battleData.enemyGiantUnit.UUID);		// Unit battle data lookup from replay.
            dictOpponentDamageByUnitId.Add(squadUnit.UUID, 0);
            dictOpponentCurrentHealthByUnitId.Add(squadUnit.UUID, squadUnitBD.Health);
            playerHashHostileUnitDO.Add(squadUnit.UUID, squadUnit);				// Not available in UnitStats - UnitStats.squadMemberDO.UUID lookup after replay.
        }

        // Sum damage dealt by unit and player/opponent victory.
        foreach (BattleActionDO battleAction in _battleData.BattleActions)
        {
            // Side attribution comes from the targets, not from the acting unit. It is set by the
            // last target that took positive damage. If no target was damaged, it stays false, so
            // that action's crit or faction hit is counted for the opponent.
            bool isPlayerAction = false;
            bool isFactionHit = false;
            int runningTotalDamageDealt = 0;
            foreach (BattleTargetDO battleTarget in battleAction.Targets)
            {
                // GDD Damage formula: damageDelt = healthDelt = healthFactionDelt
                // Lower the damage (as delta) by healing or absorption.
                int trueDamage = -(battleTarget.HealthDelta + battleTarget.HealthFactionDelta);
                if (battleTarget.HealthFactionDelta != 0)
                    isFactionHit = true;
                if (dictPlayerDamageByUnitId.TryGetValue(battleTarget.UnitId, out hangingInt))
                {

                    // Target is a player squad unit.
                    if (trueDamage > 0)
                    {
                        // Player squad unit was hit, opponent has gained damage.
                        isPlayerAction = false;
                        summaryData.opponentDamageDealt += trueDamage;
                        runningTotalDamageDealt += trueDamage;
                    }

                    // Track the current health from the losses and/or gains.
                    dictPlayerCurrentHealthByUnitId[battleTarget.UnitId] -= trueDamage;

                }
                else if (dictOpponentDamageByUnitId.TryGetValue(battleTarget.UnitId, out hangingInt))
                {
                    // Target is an opponent squad unit.
                    if (trueDamage > 0)
                    {
                        // Opponent squad unit was hit, player has gained damage.
                        isPlayerAction = true;
                        summaryData.playerDamageDealt += trueDamage;
                        runningTotalDamageDealt += trueDamage;
                    }

                    // Track the current health from the losses and/or gains.
                    dictOpponentCurrentHealthByUnitId[battleTarget.UnitId] -= trueDamage;

                }

            }

            // Assign per unit damage based on whether it was the player's or opponent's squad... Careful of overwrite.
            if (dictPlayerDamageByUnitId.TryGetValue(battleAction.UnitId, out hangingInt))
            {
                dictPlayerDamageByUnitId[battleAction.UnitId] += runningTotalDamageDealt;
            }
            else if (dictOpponentDamageByUnitId.TryGetValue(battleAction.UnitId, out hangingInt))
            {
                dictOpponentDamageByUnitId[battleAction.UnitId] += runningTotalDamageDealt;
            }

            // Crit & Faction.
            if (battleAction.Crit)
            {
                if (isPlayerAction)
                {
                    summaryData.playerCritHits++;
                }
                else
                {
                    summaryData.opponentCritHits++;
                }
            }

            if (isFactionHit)
            {
                if (isPlayerAction)
                {
                    summaryData.playerFactionHits++;
                }
                else
                {
                    summaryData.opponentFactionHits++;
                }
            }
        }

        // Now find the MVP for both sides.
        int playerHighestDamage = Int32.MinValue;
        foreach (KeyValuePair<string, int> pair in dictPlayerDamageByUnitId)
        {
            if (pair.Value > playerHighestDamage)
            {
                playerHighestDamage = pair.Value;
                summaryData.playerMVP = playerHashFriendlyUnitDO[pair.Key];
            }
        }

        int opponentHighestDamage = Int32.MinValue;
        foreach (KeyValuePair<string, int> pair in dictOpponentDamageByUnitId)
        {
            if (pair.Value > opponentHighestDamage)
            {
                opponentHighestDamage = pair.Value;
                summaryData.opponentMVP = playerHashHostileUnitDO[pair.Key];
            }
        }

        // Determine how many units survived on each side.
        foreach (int currentHealth in dictPlayerCurrentHealthByUnitId.Values)
        {
            if (currentHealth > 0)
            {
                summaryData.playerSurvivors++;
            }
        }
        foreach (int currentHealth in dictOpponentCurrentHealthByUnitId.Values)
        {
            if (currentHealth > 0)
            {
                summaryData.opponentSurvivors++;
            }
        }

        // And finally, who won?
        summaryData.playerWon = _battleData.Result == Protos.Outcome.Player;

        return summaryData;
    }

    /// <summary>
    /// Determines if player won.
    /// </summary>
    public bool PlayerWon()
    {
        return _battleData.Result == Protos.Outcome.Player;
    }

    #endregion
} 
