using UnityEngine;

/// <summary>
/// A set of markers in a scene that units can be dropped on (a squad grid, a training pad).
/// </summary>
public class GridComponent : MonoBehaviour
{
    public GameObject[] dropPointObjectList;
}
