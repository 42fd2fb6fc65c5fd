using System;
using UnityEngine;

/// <summary>
/// Base of the components that hold a view prefab's iGUI elements (one public field each, filled
/// in the prefab). Smart objects (list items) set themselves up in Initialize and clean up in
/// Shutdown.
/// </summary>
public class Elements : MonoBehaviour, IInitializable
{
    // Set when the elements are injected (this.Inject()); null until then.
    [Inject]
    protected Domain _domain;

    public virtual void Initialize(Action initializedCallback = null)
    {
        if (initializedCallback != null)
        {
            initializedCallback();
        }
    }

    public virtual void Shutdown()
    {
    }
}

/// <summary>
/// Logic that works a set of Elements on their behalf.
/// </summary>
public abstract class ElementsController : ILoggable
{
    protected Elements _elements;

    public virtual void Init(Elements elements)
    {
        _elements = elements;
    }
}
