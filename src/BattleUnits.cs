using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The unit objects of one battle, keyed by unit id. Team 1 is the player's side and team 2 the
/// opponent's. Loading finds each squad unit on its grid marker (where the matchmaking screen put
/// it), fills its stats from the unit and its battle data, and sums each team's health.
/// </summary>
public class BattleUnits
{
    public float playerOneTeamStartingHealth;
    public float playerOneTeamHealth;
    public float playerTwoTeamStartingHealth;
    public float playerTwoTeamHealth;

    private readonly Dictionary<string, GameObject> _unitCollection = new Dictionary<string, GameObject>();
    private Dictionary<string, ResourceHandle> _unitHealthBars = new Dictionary<string, ResourceHandle>();
    private List<ResourceHandle> _unitHandles = new List<ResourceHandle>();

    public Dictionary<string, GameObject> UnitCollection
    {
        get { return _unitCollection; }
    }

    public void LoadUnits(BattleSystemData data, List<ResourceHandle> unitHandles, Dictionary<string, ResourceHandle> unitHealthBars, CombatGridComponent combatGrid, Action unitsLoaded)
    {
        _unitHealthBars = unitHealthBars ?? new Dictionary<string, ResourceHandle>();
        _unitHandles = unitHandles ?? new List<ResourceHandle>();

        foreach (SquadCellDO cell in data.playerSquadCells)
        {
            AddUnit(combatGrid.GetPlayerPos(cell.x, cell.y), data.playerUnitLookup(cell.UUID), Lookup(data.playerUnitBattleDataLookup, data.unitBattleDataLookup, cell.UUID), 1, unitHandles);
        }
        if (data.playerGiantUnit != null)
        {
            AddUnit(combatGrid.PlayerGiantPosition.gameObject, data.playerGiantUnit, Lookup(data.playerUnitBattleDataLookup, data.unitBattleDataLookup, data.playerGiantUnit.UUID), 1, unitHandles);
        }
        foreach (SquadCellDO cell in data.enemySquadCells)
        {
            AddUnit(combatGrid.GetOpponentPos(cell.x, cell.y), data.enemyUnitLookup(cell.UUID), Lookup(data.enemyUnitBattleDataLookup, data.unitBattleDataLookup, cell.UUID), 2, unitHandles);
        }
        if (data.enemyGiantUnit != null)
        {
            AddUnit(combatGrid.OpponentGiantPosition.gameObject, data.enemyGiantUnit, Lookup(data.enemyUnitBattleDataLookup, data.unitBattleDataLookup, data.enemyGiantUnit.UUID), 2, unitHandles);
        }

        if (unitsLoaded != null)
        {
            unitsLoaded();
        }
    }

    private static UnitBattleDataDO Lookup(BattleSystemData.UnitBattleDataLookup sideLookup, BattleSystemData.UnitBattleDataLookup anyLookup, string uuid)
    {
        if (sideLookup != null)
        {
            return sideLookup(uuid);
        }
        return anyLookup != null ? anyLookup(uuid) : null;
    }

    private void AddUnit(GameObject marker, UnitDO unit, UnitBattleDataDO battleData, int team, List<ResourceHandle> unitHandles)
    {
        if (marker == null || unit == null)
        {
            Log.Error("BattleUnits: no marker or unit for a squad cell of team " + team);
            return;
        }
        UnitStats stats = marker.GetComponentInChildren<UnitStats>();
        if (stats == null)
        {
            Log.Error("BattleUnits: no unit object on the marker of unit " + unit.UUID);
            return;
        }

        stats.uuid = unit.UUID;
        stats.Team = team;
        stats.UnitName = unit.UnitDef.DefaultName;
        stats.IsGiant = unit.UnitDef.Giant;
        stats.Faction = unit.UnitDef.Faction;
        stats.FactionFormationBonus = unit.UnitDef.FactionFormationBonus;
        stats.Init = (UnitStats.Initiative)(int)unit.UnitDef.Initiative;
        stats.StartInitiative = 0;
        stats.CurrentInitiative = 0;
        stats.Power = stats.StartPower = battleData != null ? battleData.Power : unit.Power;
        stats.StartHealth = battleData != null && battleData.MaxHealth > 0 ? battleData.MaxHealth : unit.Health;
        stats.Health = battleData != null ? battleData.Health : unit.Health;
        stats.Dead = stats.Health <= 0;

        _unitCollection[unit.UUID] = stats.gameObject;

        // A unit may come from the pool with its state machine set up on another screen: it takes
        // its place on the marker as its home and the battle stage as its stage.
        UnitActionsController uac = stats.GetComponent<UnitActionsController>();
        if (uac != null)
        {
            uac.InitializeFSM();
        }

        float health = Mathf.Max(0f, stats.Health);
        if (team == 1)
        {
            playerOneTeamStartingHealth += stats.StartHealth;
            playerOneTeamHealth += health;
        }
        else
        {
            playerTwoTeamStartingHealth += stats.StartHealth;
            playerTwoTeamHealth += health;
        }
    }

    /// <summary>
    /// 1 for the player's side, 2 for the opponent's, 0 for an unknown id.
    /// </summary>
    public int GetUnitTeam(string uuid)
    {
        GameObject go;
        if (uuid != null && _unitCollection.TryGetValue(uuid, out go) && go != null)
        {
            return go.GetComponent<UnitStats>().Team;
        }
        return 0;
    }

    public List<GameObject> GetTeamUnits(int team)
    {
        List<GameObject> units = new List<GameObject>();
        foreach (GameObject go in _unitCollection.Values)
        {
            if (go != null && go.GetComponent<UnitStats>().Team == team)
            {
                units.Add(go);
            }
        }
        return units;
    }

    public void InitializeHealthBars()
    {
        foreach (KeyValuePair<string, GameObject> unit in _unitCollection)
        {
            UpdateUnitHealthBar(unit.Key, unit.Value.GetComponent<UnitStats>().PercentageHealth);
        }
    }

    /// <summary>
    /// Sets the unit's health bar (0 to 100); a unit without a bar is skipped.
    /// </summary>
    public void UpdateUnitHealthBar(string uuid, float percentageHealth)
    {
        ResourceHandle handle;
        if (!_unitHealthBars.TryGetValue(uuid, out handle) || handle == null)
        {
            return;
        }
        GameObject barObject = handle.Get<GameObject>();
        CircularHealthBar bar = barObject != null ? barObject.GetComponentInChildren<CircularHealthBar>() : null;
        if (bar != null)
        {
            bar.HealthPercentage = percentageHealth;
        }
    }

    /// <summary>
    /// Resets every unit to a state with no battle and forgets them; the unit objects and their
    /// health bars, which the screen that loaded them handed to the battle, go back to their pools
    /// (before the battle environment they stand in goes).
    /// </summary>
    public void Destroy()
    {
        foreach (GameObject go in _unitCollection.Values)
        {
            if (go != null)
            {
                UnitActionsController uac = go.GetComponent<UnitActionsController>();
                if (uac != null && uac.CurrentState != null)
                {
                    uac.Clean();
                }
            }
        }
        _unitCollection.Clear();
        foreach (ResourceHandle handle in _unitHealthBars.Values)
        {
            handle.Release();
        }
        foreach (ResourceHandle handle in _unitHandles)
        {
            handle.Release();
        }
        _unitHealthBars = new Dictionary<string, ResourceHandle>();
        _unitHandles = new List<ResourceHandle>();
    }
}
