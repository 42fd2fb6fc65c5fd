using UnityEngine;

/// <summary>
/// The squad grid of a battle environment: a marker for each squad cell of both sides and one for
/// each side's giant. The player's markers are also its drop points.
/// </summary>
public class CombatGridComponent : GridComponent
{
    public CombatPositionComponent[] PlayerPositions;
    public CombatPositionComponent[] OpponentPositions;
    public CombatPositionComponent PlayerGiantPosition;
    public CombatPositionComponent OpponentGiantPosition;
    /// <summary>
    /// The plugs that close the player's cells; the formation screen shows them when the squad is full.
    /// </summary>
    public GameObject[] Plugs;

    public void ShowAllPlugs()
    {
        foreach (GameObject plug in Plugs) plug.SetActive(true);
    }

    public void HideAllPlugs()
    {
        foreach (GameObject plug in Plugs) plug.SetActive(false);
    }

    /// <summary>
    /// The player's marker for the cell, or null when the grid has none there.
    /// </summary>
    public GameObject GetPlayerPos(int x, int y)
    {
        return Find(PlayerPositions, x, y);
    }

    public GameObject GetOpponentPos(int x, int y)
    {
        return Find(OpponentPositions, x, y);
    }

    private static GameObject Find(CombatPositionComponent[] positions, int x, int y)
    {
        if (positions == null)
        {
            return null;
        }
        foreach (CombatPositionComponent position in positions)
        {
            if (position != null && position.CellX == x && position.CellY == y)
            {
                return position.gameObject;
            }
        }
        return null;
    }
}
