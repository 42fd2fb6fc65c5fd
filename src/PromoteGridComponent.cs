using UnityEngine;

/// <summary>
/// The promotion pad of a scene: the two markers of the units that are promoted together, and
/// the arrows under each that light up when a unit stands there, and the marker of the new unit.
/// </summary>
public class PromoteGridComponent : GridComponent
{
    public GameObject seedPosition1;
    public GameObject seedPosition2;
    public GameObject ArrowOffGO1;
    public GameObject ArrowOffGO2;
    public GameObject ArrowOnGO1;
    public GameObject ArrowOnGO2;
    /// <summary>
    /// Where the promoted unit appears.
    /// </summary>
    public GameObject newUnitPosition;
    /// <summary>
    /// The silhouette material the promoted unit shows before it is revealed.
    /// </summary>
    public Material unitShadowMaterial;

    public GameObject GetNewUnitPosition()
    {
        return newUnitPosition;
    }

    public void ToggleArrowObject(GameObject arrow, bool on)
    {
        if (arrow != null)
        {
            arrow.SetActive(on);
        }
    }
}
