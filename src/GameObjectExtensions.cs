using UnityEngine;

/// <summary>
/// Helpers on game objects.
/// </summary>
public static class GameObjectExtensions
{
    /// <summary>
    /// Activates or deactivates every direct child of the object (not the object itself).
    /// </summary>
    public static void SetChildrenActive(this GameObject gameObject, bool active)
    {
        foreach (Transform child in gameObject.transform)
        {
            child.gameObject.SetActive(active);
        }
    }
}
