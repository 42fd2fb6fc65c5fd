using UnityEngine;

/// <summary>
/// The darkening filter in front of the battle camera, shown behind the units of a critical
/// action.
/// </summary>
public class BattleFilterController : MonoBehaviour
{
    public bool EnableFilter
    {
        get { return GetComponent<Renderer>() != null && GetComponent<Renderer>().enabled; }
        set
        {
            Renderer filterRenderer = GetComponent<Renderer>();
            if (filterRenderer != null)
            {
                filterRenderer.enabled = value;
            }
        }
    }
}
