using System;
using System.Collections.Generic;
using UnityEngine;

public class BattleReplayScreenView : BattleScreenView
{
	// component handles
    private CombatGridComponent CombatGrid;
	private ResourceHandle _battleEnvironmentHandle;
	private List<ResourceHandle> PlayerUnitHandleList = new List<ResourceHandle>();
	private List<ResourceHandle> OpponentUnitHandleList = new List<ResourceHandle>();   

    //Count for Initializing Unit prefabs
    private int InitializedPlayerCount = -1;
    private int InitializedOpponentCount = -1;
    private int FailedPlayerCount = 0;
    private int FailedOpponentCount = 0;
    // Every unit of both sides has loaded (a failed load counted once, as a placeholder or a failure).
    private bool AllUnitsFinished { get { return PlayerUnitHandleList.Count + FailedPlayerCount == InitializedPlayerCount && OpponentUnitHandleList.Count + FailedOpponentCount == InitializedOpponentCount; } }

    public override bool UIC_Destroy(UIC_Callback callback)
    {
        // Each handle is released once, and clearing the list keeps a later pass from releasing it
        // again.
        CleanRelevantList(ref PlayerUnitHandleList);
        CleanRelevantList(ref OpponentUnitHandleList);

        return base.UIC_Destroy(callback);
    }

    /// <summary>
    /// Cleans the relevant list of ResourceHandles.  Releases the RH then clears the list.
    /// </summary>
    /// <param name="list">The RH list to reference.  It's a reference to the local list, so its pass by ref here obviously.</param>
    private void CleanRelevantList(ref List<ResourceHandle> list)
	{
        foreach(ResourceHandle unitHandle in list)
        {
            unitHandle.Release();
        }
        list.Clear();
	}

    public override bool UIC_LoadState(UIC_Callback callback)
    {
        return base.UIC_LoadState(callback);
    }

    public override bool UIC_LoadUIResources(UIC_Callback callback = null)
    {
        if (!base.UIC_LoadUIResources())
        {
            return false;
        }
        List<object> extraPayload = new List<object>();

        GameObject envGameObject = GameObject.Find("BattleEnvironmentMarker");
        // A missing marker ends loading with false, and the callback is never invoked.
        if (envGameObject == null)
        {
            this.LogError("BattleReplayScreenView : envGameObject inside UIC_LoadUIResources() is null!");
            return false;
        }

        extraPayload.Add(envGameObject.transform.position);
        ResourceCache.Instance.GetResource("env.circletower_01_pre",
            (handle, payload) =>
            {
                AsyncEnvironmentLoadComplete(handle, payload);

                if (callback != null)
                {
                    // The callback fires once the environment is loaded, while unit prefabs may
                    // still be loading.
                    callback(this, true);
                }
            },
            null, null, extraPayload, true);

        return true;
    }

	private void AsyncEnvironmentLoadComplete(ResourceHandle resHandle, List<object> extraPayload)
	{
        GameObject go = (GameObject)resHandle.Get();

        // Index 0 holds the marker position added just before the request.
        go.transform.position = (Vector3)extraPayload[0];
        _battleEnvironmentHandle = resHandle;
        CombatGrid = go.GetComponentInChildren<CombatGridComponent>();

        // Lists are emptied before refilling so the counts compare only this load's handles.
        PlayerUnitHandleList.Clear();
        FailedPlayerCount = 0;
		InitializedPlayerCount = InitializeUnitPrefabs(_domain.BattleReplay.AllySide, PlayerUnitHandleList, CombatGrid.GetPlayerPos, CombatGrid.PlayerGiantPosition.gameObject);
        OpponentUnitHandleList.Clear();
        FailedOpponentCount = 0;
		InitializedOpponentCount = InitializeUnitPrefabs(_domain.BattleReplay.EnemySide, OpponentUnitHandleList, CombatGrid.GetOpponentPos, CombatGrid.OpponentGiantPosition.gameObject);
        

        // Covers the case where no unit load finishes after the counts are set, for example zero
        // units on both sides. Otherwise the last UnitLoadSuccess reaches completion.
        if (AllUnitsFinished)
        {
            HandleRefreshComplete();
        }
    }

    /// <summary>
    /// Initializes the unit prefabs.
    /// </summary>
    /// <returns>Unit Count.</returns>
    /// <param name="battleRoster">Battle roster.</param>
    /// <param name="resourceHandles">Resource handles.</param>
    /// <param name="getPosFunction">Get position function.</param>
    /// <param name="giantUnitPos">Giant unit position.</param>
    private int InitializeUnitPrefabs(OpponentsDO battleRoster, List<ResourceHandle> resourceHandles, Func<int, int, GameObject> getPosFunction, GameObject giantUnitPos)
	{
		// Counts only units that were actually requested, so it matches the number of handles
		// expected back. Skipped cells are not counted.
		int unitCount = 0;
        foreach(SquadCellDO cell in battleRoster.OpponentSquads.Cells)
		{
			UnitDO unitDO = battleRoster.GetUnitByUuid(cell.UUID);
			if (unitDO == null) 
			{
				this.Log("Unit is null");
				continue;
			}

			if (unitDO.UnitDef == null)
			{
				this.Log("Unit definition is null");
				continue;
			}

			// Grid coordinates pick the spot marker for this cell.
			GameObject marker = getPosFunction(cell.x, cell.y);
			PrepareUnit(resourceHandles, unitDO, marker);

            unitCount++;
		}

		// The giant uses its own marker and counts as one more unit only if it resolves with a
		// definition.
		if(!string.IsNullOrEmpty(battleRoster.OpponentSquads.GiantUnitId))
		{
			UnitDO unitDO = battleRoster.GetUnitByUuid(battleRoster.OpponentSquads.GiantUnitId);
			if(unitDO == null)
			{
				this.Log("GIANT Unit is null");
			}
			else if(unitDO.UnitDef == null)
			{
				this.Log("GIANT Unit definition is null");
			}
			else
			{
				PrepareUnit(resourceHandles, unitDO, giantUnitPos);

                unitCount++;
			}
		}

        return unitCount;
	}

    /// <summary>
    /// Prepares the unit. Create payload with marker, unit, and backward reference to parent resource handle list.
    /// </summary>
    /// <param name="handleList">Handle list.</param>
    /// <param name="unitDO">Unit do.</param>
    /// <param name="marker">Marker.</param>
    private void PrepareUnit (List<ResourceHandle> handleList, UnitDO unitDO, GameObject marker)
	{
        //Prepare Unit for loading into BattleReplayScreen
        List<object> extraPayload = new List<object>();
        // UnitLoadSuccess reads this payload by index: 0 is the marker, 1 the unit, 2 the handle
        // list.
        extraPayload.Add(marker);
        extraPayload.Add(unitDO);
        // The list tells the success handler which side's handles to add to.
        extraPayload.Add(handleList);

        ResourceCache.Instance.GetResource(unitDO.UnitDef.UnitPrefab,
            (handle, payload) => 
            { 
                UnitLoadSuccess(handle, payload); 
            },
            null,
            (error, errPayload) => 
            { 
                UnitLoadFailure(error, errPayload); 
            }
			, extraPayload, true);
    }

    private void UnitLoadSuccess(ResourceHandle resHandle, List<object> extraPayload)
    {
        var go = (GameObject)resHandle.Get();
        GameObject marker = (GameObject)extraPayload[0];
        
        UnitDO unitDO = (UnitDO)extraPayload[1];

        List<ResourceHandle> resourceHandles = (List<ResourceHandle>)extraPayload[2];

        UnitActionsController argUnit = go.GetComponent<UnitActionsController>();

        argUnit.unitCharacterBase.SetUnitBasePrefabName(unitDO.UnitDef.BasePrefab, null);

        argUnit.unitCharacterBase.SetFactionPrefabName(unitDO.UnitDef.FactionPrefab, null);

        if(unitDO.UnitDef.Giant)
        {
            go.transform.localScale = go.transform.localScale * 2f;
        }

        // The unit becomes a child of the marker, then takes on its world position and rotation.
        go.transform.parent = marker.transform;
        go.transform.position = marker.transform.position;        
        go.transform.rotation = marker.transform.rotation;
        if(unitDO.UnitDef.Giant)
        {
            go.transform.localPosition = new Vector3(0, argUnit.BaseToCharacterOffset, 0);
        }

        //Adding Resource handle to our backwards reference list.
        resourceHandles.Add(resHandle);

        //Check if we have initialized all the prefabs, then call HandleRefreshComplete.
        bool allUnitsLoaded = AllUnitsFinished;
        if(allUnitsLoaded){
            HandleRefreshComplete();
        }
    }

    private void UnitLoadFailure(ResourceError resError, List<object> extraPayload)
    {
		this.LogError("[BattleReplayScreenView] Unable to get resource from ResourceCache.");
        // A unit that fails to load is followed by the placeholder unit through UnitLoadSuccess
        // (UnitResourceFactory), so only an error that gets no placeholder is counted.
        if (resError.ErrorType == ResourceError.ResourceErrorType.LoadingError) return;
        List<ResourceHandle> resourceHandles = (List<ResourceHandle>)extraPayload[2];
        if (resourceHandles == PlayerUnitHandleList) FailedPlayerCount++; else FailedOpponentCount++;
        if (AllUnitsFinished)
        {
            HandleRefreshComplete();
        }
    }

    private void HandleRefreshComplete()
    {
        // once we have our setup, let's load cleanup our own state
        // and setup the next step
        SetupScreen();

        // Player handles come first, then opponent handles, in the order their loads completed.
        List<ResourceHandle> unitHandles = new List<ResourceHandle>();
        unitHandles.AddRange(PlayerUnitHandleList);
        unitHandles.AddRange(OpponentUnitHandleList);
        TransitionInfo.Add("UnitHandles", unitHandles);
        TransitionInfo.Add("EnvironmentHandle", _battleEnvironmentHandle);
    }

    protected override bool isBattleWon()
    {
        // Any result other than WIN counts as not won.
        return _domain.BattleReplay.Result == Protos.Outcome.WIN;
    }
}
