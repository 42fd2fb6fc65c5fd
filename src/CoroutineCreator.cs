/*
 * Starts coroutines on one shared behaviour, so plain classes can run an action after a delay,
 * after one frame or at the end of the frame. Each method returns the Coroutine, which the caller
 * can stop through StopCoroutine on this same instance.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Runs coroutines and delayed actions for classes that are not behaviours themselves.
/// </summary>
public class CoroutineCreator : MonoBehaviour
{
    private static CoroutineCreator _instance;

    public static CoroutineCreator Instance
    {
        get { return _instance != null ? _instance : (_instance = Injector.Instance.Get<CoroutineCreator>()); }
    }

    public Coroutine DelayAction(Action action, float delaySeconds)
    {
        return StartCoroutine(RunAfter(new WaitForSeconds(delaySeconds), action));
    }

    public Coroutine DelayActionOneFrame(Action action)
    {
        return StartCoroutine(RunAfter(null, action));
    }

    public Coroutine DelayActionEndOfFrame(Action action)
    {
        return StartCoroutine(RunAfter(new WaitForEndOfFrame(), action));
    }

    /// <summary>
    /// Yielding null waits one frame. A null action is skipped, so the coroutine simply ends after
    /// the wait.
    /// </summary>
    private static IEnumerator RunAfter(object wait, Action action)
    {
        yield return wait;
        if (action != null)
        {
            action();
        }
    }
}
