using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Runs an action on a behaviour after a delay, as the engine's Invoke does for a method name.
/// </summary>
public static class MonoBehaviourExtensions
{
    public static Coroutine Invoke(this MonoBehaviour behaviour, Action action, float delaySeconds)
    {
        return behaviour.StartCoroutine(InvokeAfter(action, delaySeconds));
    }

    private static IEnumerator InvokeAfter(Action action, float delaySeconds)
    {
        yield return new WaitForSeconds(delaySeconds);
        action();
    }
}
