using UnityEngine;

/// <summary>
/// Switches one piece of effect art (its child objects) on or off.
/// </summary>
public class EffectController : MonoBehaviour
{
    public bool IsOn { get; private set; }

    public void ToggleEffect(bool on)
    {
        IsOn = on;
        foreach (Transform child in transform)
        {
            child.gameObject.SetActive(on);
        }
    }
}
