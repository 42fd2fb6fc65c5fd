using UnityEngine;

/// <summary>
/// One marker of a combat grid: the squad cell (column, row) a unit stands on.
/// </summary>
public class CombatPositionComponent : MonoBehaviour
{
    public int CellX;
    public int CellY;
}
