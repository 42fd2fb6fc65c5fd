using UnityEngine;

public static class InstantiatorExtensions
{
    /// <summary>
    /// Destroys the behaviour's game object with everything under it (the objects it made).
    /// </summary>
    public static void DestroyAll(this MonoBehaviour behaviour)
    {
        Object.Destroy(behaviour.gameObject);
    }
}
