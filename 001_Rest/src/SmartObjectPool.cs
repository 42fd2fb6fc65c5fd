using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A pool of copies of one smart object prefab (a "ui." list item). One pool per prefab is made on
/// first request; GetElement hands out a copy (reusing a cleaned one when there is one) and
/// CleanElement takes it back.
/// </summary>
public class SmartObjectPool : ILoggable
{
    private const string UI_PREFIX = "ui.";

    private static readonly Dictionary<string, SmartObjectPool> _pools = new Dictionary<string, SmartObjectPool>();

    private readonly string _resourceName;
    private readonly Stack<GameObject> _free = new Stack<GameObject>();
    private ResourceHandle _archetype;
    private GameObject _poolRoot;
    private List<Action<SmartObjectPool>> _waiting = new List<Action<SmartObjectPool>>();

    private SmartObjectPool(string resourceName)
    {
        _resourceName = resourceName;
    }

    public static void GetOrCreateSmartObjectPool(string name, Action<SmartObjectPool> onReady)
    {
        string resourceName = name.IndexOf('.') < 0 ? UI_PREFIX + name : name;
        SmartObjectPool pool;
        if (!_pools.TryGetValue(resourceName, out pool))
        {
            pool = new SmartObjectPool(resourceName);
            _pools.Add(resourceName, pool);
            pool._waiting.Add(onReady);
            pool.Load();
            return;
        }
        if (pool._waiting != null)
        {
            pool._waiting.Add(onReady);
        }
        else if (onReady != null)
        {
            onReady(pool);
        }
    }

    private void Load()
    {
        ResourceCache.Instance.GetResource(_resourceName, (handle, payload) =>
            {
                _archetype = handle;
                GameObject archetype = (GameObject)handle.Get();
                _poolRoot = new GameObject("_SmartObjectPool_" + _resourceName);
                if (archetype != null)
                {
                    archetype.SetActive(false);
                    archetype.transform.parent = _poolRoot.transform;
                }
                Ready();
            }, null,
            (error, payload) =>
            {
                this.LogError("Could not load smart object " + _resourceName + ": " + error);
                Ready();
            });
    }

    private void Ready()
    {
        List<Action<SmartObjectPool>> waiting = _waiting;
        _waiting = null;
        foreach (Action<SmartObjectPool> onReady in waiting)
        {
            if (onReady != null)
            {
                onReady(this);
            }
        }
    }

    /// <summary>
    /// Makes copies ahead of time until count are waiting in the pool.
    /// </summary>
    public void Preallocate(int count)
    {
        while (_free.Count < count)
        {
            GameObject element = NewElement();
            if (element == null)
            {
                return;
            }
            element.SetActive(false);
            _free.Push(element);
        }
    }

    public GameObject GetElement()
    {
        GameObject element = null;
        while (element == null && _free.Count > 0)
        {
            element = _free.Pop();
        }
        if (element == null)
        {
            element = NewElement();
        }
        if (element != null)
        {
            element.transform.parent = null;
            element.SetActive(true);
        }
        return element;
    }

    /// <summary>
    /// Takes a copy back: its Elements are shut down and it waits, inactive, under the pool.
    /// </summary>
    public void CleanElement(GameObject element, bool shutdown = true)
    {
        if (element == null)
        {
            return;
        }
        if (shutdown)
        {
            Elements elements = element.GetComponent<Elements>();
            if (elements != null)
            {
                elements.Shutdown();
            }
        }
        element.SetActive(false);
        element.transform.parent = _poolRoot != null ? _poolRoot.transform : null;
        _free.Push(element);
    }

    private GameObject NewElement()
    {
        GameObject archetype = _archetype != null ? (GameObject)_archetype.Get() : null;
        if (archetype == null)
        {
            this.LogError("No prefab for smart object " + _resourceName);
            return null;
        }
        GameObject element = (GameObject)UnityEngine.Object.Instantiate(archetype);
        element.name = archetype.name;
        return element;
    }
}
