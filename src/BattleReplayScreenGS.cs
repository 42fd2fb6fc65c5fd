using System.Collections.Generic;
using UnityEngine;

//core state to instantiate battle scenes for recorded playback
public class BattleReplayScreenGS : BattleScreenGS
{
    /// <summary>
    /// Found under the loaded environment; the unit markers for both sides come from this grid.
    /// </summary>
    private CombatGridComponent CombatGrid;
    private ResourceHandle _battleEnvironmentHandle;

    List<ResourceHandle> PlayerUnitHandleList = new List<ResourceHandle>();
    List<ResourceHandle> OpponentUnitHandleList = new List<ResourceHandle>();

    /// <summary>
    /// Start at -1 so the all-loaded check cannot pass before the counts are known, since an empty
    /// handle list has Count 0.
    /// </summary>
    int InitializedPlayerCount = -1;
    int InitializedOpponentCount = -1;
    int FailedPlayerCount = 0;
    int FailedOpponentCount = 0;
    // Every unit of both sides has loaded (a failed load counted once, as a placeholder or a failure).
    bool AllUnitsFinished { get { return PlayerUnitHandleList.Count + FailedPlayerCount == InitializedPlayerCount && OpponentUnitHandleList.Count + FailedOpponentCount == InitializedOpponentCount; } }

    public BattleReplayScreenGS() : base()
    {
    }

    public override void OnEnter()
    {
        // Block input invisibly while the environment and units load asynchronously.
        ClickCatcher.Instance.ShowWaitMessage(ClickCatcher.ClickCatcherState.enabledInvisible);

        List<object> extraPayLoad = new List<object>();

        //we grab the position of the battle environment marker to place the battleground
        Transform environmentMarker = GameObject.Find("BattleEnvironmentMarker").transform;
        extraPayLoad.Add(environmentMarker.position);

        // The marker position rides in the payload as element 0 and is read back in
        // AsyncEnvironmentLoadComplete.
        ResourceCache.Instance.GetResource("env.circletower_01_pre", AsyncEnvironmentLoadComplete, null, null, extraPayLoad, true);
    }

    private void AsyncEnvironmentLoadComplete(ResourceHandle resHandle, List<object> extraPayload)
    {
        GameObject environmentPrefab = (GameObject)resHandle.Get();
        environmentPrefab.transform.position = (Vector3)extraPayload[0];

        _battleEnvironmentHandle = resHandle;
        CombatGrid = environmentPrefab.GetComponentInChildren<CombatGridComponent>();            

        PlayerUnitHandleList.Clear();
        FailedPlayerCount = 0;
        // The counts are set after the loads are requested, so a unit load that finishes before
        // this line returns still sees -1 and does not trigger completion; the check below covers
        // that case.
        InitializedPlayerCount = InitializeUnitPrefabs(Domain.BattleReplay.AllySide, PlayerUnitHandleList, CombatGrid.GetPlayerPos, CombatGrid.PlayerGiantPosition.gameObject);

        OpponentUnitHandleList.Clear();
        FailedOpponentCount = 0;
        InitializedOpponentCount = InitializeUnitPrefabs(Domain.BattleReplay.EnemySide, OpponentUnitHandleList, CombatGrid.GetOpponentPos, CombatGrid.OpponentGiantPosition.gameObject);

        //we are checking for *all* units to be loaded before activating
        if (AllUnitsFinished)
        {
            HandleRefreshComplete();
        }
    }

    /// <summary>
    /// Returns how many unit loads were requested, skipping cells whose unit or definition is
    /// missing, plus one if a valid giant is set. A side with three valid cells and a giant returns
    /// 4.
    /// </summary>
    private int InitializeUnitPrefabs(OpponentsDO battleRoster, List<ResourceHandle> resourceHandles, System.Func<int,int,GameObject> getPosFunction, GameObject giantUnitPos)
    {
        int unitCount = 0;

        // load all the units in prefab versions into the scene
        foreach (SquadCellDO squadCell in battleRoster.OpponentSquads.Cells)
        {
            UnitDO unitDO = battleRoster.GetUnitByUuid(squadCell.UUID);
        
            if (unitDO == null)
            {
                Debug.Log("Unit is null");
                continue;
            }

            if (unitDO.UnitDef == null)
            {
                Debug.Log("Unit definition is null");
                continue;
            }

            // The position function maps squad grid x and y to a marker object on the combat grid.
            GameObject placement = getPosFunction.Invoke(squadCell.x,squadCell.y);

            PrepareUnit(resourceHandles, unitDO, placement);
            unitCount++;

        }

        //only if we have an assigned GIANT Unit should we place it
        if (!string.IsNullOrEmpty(battleRoster.OpponentSquads.GiantUnitId))
        {

            UnitDO giantUnitDO = battleRoster.GetUnitByUuid(battleRoster.OpponentSquads.GiantUnitId);

            if (giantUnitDO == null)
            {
                Debug.Log("GIANT Unit is null");
            }
            else if (giantUnitDO.UnitDef == null)
            {
                Debug.Log("GIANT Unit definition is null");
            }
            else
            {

                PrepareUnit(resourceHandles, giantUnitDO, giantUnitPos);
                unitCount++;
            }
        }

        return unitCount;
    }
    
    /// <summary>
    /// Payload order is fixed: marker, unit, then the side's handle list; UnitLoadSuccess casts by
    /// index, so the two must change together.
    /// </summary>
    private void PrepareUnit(List<ResourceHandle> handleList, UnitDO unitDO, GameObject marker)
    {
        List<object> extraPayload = new List<object>();
        extraPayload.Add(marker);
        extraPayload.Add(unitDO);
        extraPayload.Add(handleList);
        ResourceCache.Instance.GetResource(unitDO.UnitDef.UnitPrefab, UnitLoadSuccess, null, UnitLoadFailure, extraPayload, true);
    }

    /// <summary>
    /// Runs once per loaded unit, in whatever order the loads finish.
    /// </summary>
    private void UnitLoadSuccess(ResourceHandle resHandle, List<object> extraPayload)
    {
        GameObject unitPrefabGO = (GameObject)resHandle.Get();
        GameObject gridMarker = (GameObject)extraPayload[0];
        UnitDO unitDO = (UnitDO)extraPayload[1];
        List<ResourceHandle> handleList = (List<ResourceHandle>)extraPayload[2];
        
        UnitActionsController uac = unitPrefabGO.GetComponent<UnitActionsController>();
        uac.unitCharacterBase.SetUnitBasePrefabName(unitDO.UnitDef.BasePrefab, null);
        uac.unitCharacterBase.SetFactionPrefabName(unitDO.UnitDef.FactionPrefab);

        // Giants are drawn at twice their scale and lifted by the base-to-character offset; the
        // parenting below then places it at that offset from the marker.
        if (unitDO.UnitDef.Giant)
        {
            unitPrefabGO.transform.localScale = unitPrefabGO.transform.localScale * 2;
            unitPrefabGO.transform.localPosition = new Vector3(0, uac.BaseToCharacterOffset, 0);
        }

        unitPrefabGO.transform.parent = gridMarker.transform;
        unitPrefabGO.transform.position = gridMarker.transform.TransformPoint(unitDO.UnitDef.Giant ? new Vector3(0, uac.BaseToCharacterOffset, 0) : Vector3.zero);
        unitPrefabGO.transform.rotation = gridMarker.transform.rotation;

        // Adding the handle is what moves the side toward its requested count, so it must happen
        // before the check below.
        handleList.Add(resHandle);

        // Only the last unit of both sides to finish passes this check. A failed load adds the
        // placeholder's handle, or is counted in UnitLoadFailure when no placeholder follows.
        bool success = AllUnitsFinished;
        if (success)
        {
            HandleRefreshComplete();
        }
    }

    private void UnitLoadFailure(ResourceError resError, List<object> extraPayload)
    {
        Debug.LogError("[BattleReplayScreenGS] Unable to get resource from ResourceCache.");
        // A unit that fails to load is followed by the placeholder unit through UnitLoadSuccess
        // (UnitResourceFactory), so only an error that gets no placeholder is counted.
        if (resError.ErrorType == ResourceError.ResourceErrorType.LoadingError) return;
        if ((List<ResourceHandle>)extraPayload[2] == PlayerUnitHandleList) FailedPlayerCount++; else FailedOpponentCount++;
        if (AllUnitsFinished)
        {
            HandleRefreshComplete();
        }
    }

    /// <summary>
    /// Sets up audio, unit controllers and icons once every unit is in the scene, then hands the
    /// handles on through the transition info.
    /// </summary>
    private void HandleRefreshComplete()
    {
        //the next state should have all the components it requires to initiate the battle seen in this offline version
        //while all the action handling should be done by the battlesystem
        SetupScreen();

        //collect all the loaded resource handles to clean them up afterwards, since we use their instanced GameObjects
        List<ResourceHandle> totalUnitHandles = new List<ResourceHandle>();
        totalUnitHandles.AddRange(PlayerUnitHandleList);
        totalUnitHandles.AddRange(OpponentUnitHandleList);
        
        //we pass on the current lists, so our secondary class can do the cleanups when exiting this battle screen
        TransitionInfo = new System.Collections.Hashtable();
        // The same handles stay in the player and opponent lists, which Unload releases too.
        TransitionInfo.Add("UnitHandles", totalUnitHandles);
        TransitionInfo.Add("EnvironmentHandle", _battleEnvironmentHandle);
    }

    //we call the BattleScreenGS version first and then release the unit resources of this replay

    protected override void Unload()
    {
        base.Unload();
        CleanRelevantList(ref PlayerUnitHandleList);
        CleanRelevantList(ref OpponentUnitHandleList);
    }

    /// <summary>
    /// Passed by ref, but it only releases and clears the list in place.
    /// </summary>
    private void CleanRelevantList(ref List<ResourceHandle> list)
    {
        foreach (ResourceHandle rh in list)
        {
            rh.Release();
        }
        list.Clear();
    }

    //The duplicate battle system
    protected void SetupBattleResultData()
    {
        BattleSystemData battleData = new BattleSystemData();
        battleData.Id = Domain.BattleReplay.Id;
        battleData.Opponent = Domain.BattleReplay.EnemySide;
        battleData.enemySquadCells = Domain.BattleReplay.EnemySide.OpponentSquads.Cells;
        battleData.enemyUnitLookup = Domain.BattleReplay.EnemySide.GetUnitByUuid;
        battleData.playerSquadCells = Domain.BattleReplay.AllySide.OpponentSquads.Cells;
        // A missing giant id gives a null giant instead of a lookup.
        battleData.playerGiantUnit = string.IsNullOrEmpty(Domain.BattleReplay.AllySide.OpponentSquads.GiantUnitId) ? null : Domain.BattleReplay.AllySide.GetUnitByUuid(Domain.BattleReplay.AllySide.OpponentSquads.GiantUnitId);
        battleData.playerUnitLookup = Domain.BattleReplay.AllySide.GetUnitByUuid;
        battleData.BattleActions = Domain.BattleReplay.BattleTimeline;
        battleData.Result = Domain.BattleReplay.Result;
        battleData.ResultReason = Domain.BattleReplay.ResultReason;
        battleData.PlayerRunes = Domain.BattleReplay.Runes;
        battleData.OpponentRunes = Domain.BattleReplay.EnemyRunes;
    }

    /// <summary>
    /// Replays end on the main screen with the leaderboard, skipping the level-up and result flow
    /// of the base class.
    /// </summary>
    protected override void OnContinue()
    {
        //start the cooldown message
        ClickCatcher.Instance.ShowWaitMessage(ClickCatcher.ClickCatcherState.rotatingTips);
        CloseWinLossPrefab();

        Transition.ToState<MainScreenGS>(null);

        //before leaving this battle screen show the leaderboard
        PopupManager.Instance.Show<LeaderboardScreenGS>(null);
    }

    /// <summary>
    /// Decided by the stored replay result, not by the live battle result.
    /// </summary>
    protected override bool isBattleWon()
    {
        return (Domain.BattleReplay.Result == Protos.Outcome.WIN);
    }
}
