using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The training (and consuming) pad of a scene: one marker for the unit that is trained and the
/// markers its seed units stand on. A binding effect links each occupied seed marker to the target.
/// </summary>
public class TrainingGridComponent : GridComponent
{
    public GameObject targetPosition;
    public List<GameObject> seedPositions = new List<GameObject>();

    /// <summary>
    /// One binding effect per seed marker, in the same order; may be shorter or empty.
    /// </summary>
    public GameObject[] seedBindings;

    public GameObject GetTargetPosition()
    {
        return targetPosition;
    }

    public List<GameObject> GetSeedPositions()
    {
        return seedPositions;
    }

    /// <summary>
    /// Shows the binding of the first seedUnits.Count seed markers and hides the rest.
    /// </summary>
    public void UpdateUnitBindings(List<UnitDragObject> seedUnits)
    {
        int count = seedUnits != null ? seedUnits.Count : 0;
        if (seedBindings == null)
        {
            return;
        }
        for (int i = 0; i < seedBindings.Length; i++)
        {
            if (seedBindings[i] != null)
            {
                seedBindings[i].SetActive(i < count);
            }
        }
    }

    public void ClearAllUnitBindings()
    {
        UpdateUnitBindings(null);
    }
}
