using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A pool of copies of one smart object prefab (a "ui." list item), kept under the pool's own
/// object. GetOrCreateSmartObjectPool shares one pool per prefab; a screen can also make its own
/// and Initialize it. GetElement hands out a copy (reusing a cleaned one when there is one),
/// CleanElement takes one back and Reset takes back all that were handed out.
/// </summary>
public class SmartObjectPool : MonoBehaviour, ILoggable
{
    private const string UI_PREFIX = "ui.";
    private const string POOL_NAME_PREFIX = "_SmartObjectPool_";

    private static readonly Dictionary<string, SmartObjectPool> _pools = new Dictionary<string, SmartObjectPool>();

    private string _resourceName;
    private readonly Stack<GameObject> _free = new Stack<GameObject>();
    private readonly List<GameObject> _inUse = new List<GameObject>();
    private ResourceHandle _archetype;
    private List<Action<SmartObjectPool>> _waiting;

    private static string ResourceName(string name)
    {
        return name.IndexOf('.') < 0 ? UI_PREFIX + name : name;
    }

    public static void GetOrCreateSmartObjectPool(string name, Action<SmartObjectPool> onReady)
    {
        string resourceName = ResourceName(name);
        SmartObjectPool pool;
        if (!_pools.TryGetValue(resourceName, out pool) || pool == null)
        {
            pool = new GameObject(POOL_NAME_PREFIX + resourceName).AddComponent<SmartObjectPool>();
            _pools[resourceName] = pool;
            pool.Initialize(name, onReady);
            return;
        }
        pool.WhenReady(onReady);
    }

    /// <summary>
    /// Loads the prefab; onReady runs once it is loaded (also when it could not be).
    /// </summary>
    public void Initialize(string name, Action<SmartObjectPool> onReady)
    {
        _resourceName = ResourceName(name);
        _waiting = new List<Action<SmartObjectPool>> { onReady };
        ResourceCache.Instance.GetResource(_resourceName, (handle, payload) =>
            {
                _archetype = handle;
                GameObject archetype = (GameObject)handle.Get();
                if (archetype != null)
                {
                    archetype.SetActive(false);
                    archetype.transform.parent = transform;
                }
                Ready();
            }, null,
            (error, payload) =>
            {
                this.LogError("Could not load smart object " + _resourceName + ": " + error);
                Ready();
            });
    }

    private void WhenReady(Action<SmartObjectPool> onReady)
    {
        if (_waiting != null)
        {
            _waiting.Add(onReady);
        }
        else if (onReady != null)
        {
            onReady(this);
        }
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
            _inUse.Add(element);
        }
        return element;
    }

    /// <summary>
    /// Takes a copy back: its Elements are shut down (unless shutdown is false) and it waits,
    /// inactive, under the pool. An object the pool did not hand out (another smart object in the
    /// same container) is left alone.
    /// </summary>
    public void CleanElement(GameObject element, bool shutdown = true)
    {
        if (element == null || !_inUse.Contains(element))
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
        _inUse.Remove(element);
        element.SetActive(false);
        element.transform.parent = transform;
        _free.Push(element);
    }

    /// <summary>
    /// Takes back every copy handed out.
    /// </summary>
    public void Reset()
    {
        foreach (GameObject element in _inUse.ToArray())
        {
            CleanElement(element);
        }
    }

    private GameObject NewElement()
    {
        GameObject archetype = _archetype != null ? (GameObject)_archetype.Get() : null;
        if (archetype == null)
        {
            this.LogError("No prefab for smart object " + _resourceName);
            return null;
        }
        GameObject element = Instantiate(archetype);
        element.name = archetype.name;
        return element;
    }
}
