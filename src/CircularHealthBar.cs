using UnityEngine;

/// <summary>
/// The ring-shaped health bar that hangs over a unit in battle; HealthPercentage runs from 0 to
/// 100 and Reset fills it.
/// </summary>
public class CircularHealthBar : MonoBehaviour
{
    public float HealthPercentage = 100f;

    public void Reset()
    {
        HealthPercentage = 100f;
    }
}
