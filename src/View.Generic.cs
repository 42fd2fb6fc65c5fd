/*
 * Loads a UI prefab and checks that its root carries an iGUIRoot and the requested Elements
 * component; only then does it call the ready callback. Startup takes the prefab either from
 * Resources at once or from ResourceCache under a "ui." name. Shutdown releases the cache handle
 * and clears Root and Elements. Enabled and the fade setters act on Root and warn instead of
 * failing while it is unset.
 */
using UnityEngine;
using System.Collections.Generic;
using iGUI;

public class View<TElements> where TElements : Elements
{
	private ResourceHandle _resHandle;

	public iGUIRoot 	Root 		{ get; private set;	}
	public TElements	Elements	{ get; private set;	}

    private FadeOp fadeOp;

    private System.Action onReadyCallback = delegate { };

    #region public methods
    public void Startup(string viewPrefab, System.Action onReady, bool useResources = false)
    {
        onReadyCallback = onReady;

        if (useResources)
        {
            // The Resources path stores no handle, so Shutdown has nothing to release for it.
            GameObject go = (GameObject)UnityEngine.Object.Instantiate(Resources.Load(viewPrefab));
            OnInstantiate(go, viewPrefab);
        }
        else
        {
            // For example, "Shop" requests "ui.Shop".
            ResourceCache.Instance.GetResource("ui." + viewPrefab,
                                         OnInstantiate,
                                         null,
                                         LoadFailure);

        }
    }

    private void OnInstantiate(ResourceHandle resHandle, List<object> extraPayload)
    {
        _resHandle = resHandle;
        OnInstantiate((GameObject)resHandle.Get(), resHandle.Name);
    }

    private void OnInstantiate(GameObject instantiatedObject, string name)
    {
        GameObject view = instantiatedObject;

        // Each failed check logs and returns, so onReady is never called, and Root may stay set
        // while Elements is null.
        if (view == null)
        {
            Debug.LogError("Attempted to create view prefab that doesn't exist: " + name);
            return;
        }
    
        Root = view.GetComponent<iGUIRoot>();
        if (Root == null)
        {
            Debug.LogError("View prefab instance did not have iGUIRoot component attached to the root: " + view.name);
            return;
        }
            
        Elements = view.GetComponent<TElements>();   
        if (Elements == null)
        {
            Debug.LogError("The root does not contain the specified Elements type: " + typeof(TElements));
            return;
        }

        onReadyCallback();
    }

    private void LoadFailure(ResourceError resError, List<object> extraPayload)
    {
        // Only logs; the ready callback is not called.
        Debug.LogError("[View] Unable to get resource from ResourceCache." + resError.ErrorMessage);
    }

    public void Shutdown()
    {
        // Null after Shutdown or on the Resources path, so a second Shutdown skips the release.
        if (_resHandle != null)
        {
            _resHandle.Release();
            _resHandle = null;
        }
		
		Root = null;
		Elements = null;
    }

    public bool Enabled
    {
		get
		{
			// Before a successful load, or after Shutdown, this reports false.
			if (Root == null) 
			{
				Debug.LogWarning("Attempted to get enablement on a View which hasn't finished initializing.");
				return false;
			}
			return Root.enabled;
		}
		set 
		{ 
			if (Root == null) 
			{
				Debug.LogWarning("Attempted to set enablement on a View which hasn't finished initializing.");
				return;
			}
			Root.setEnabled(value); 
		}
    }

    #endregion

    private void OpacitySetter(float o)
    {
        if (Root != null)
        {
            Root.opacity = o;
        }
        else
        {
            Debug.LogWarning("Root is null so opacity couldn't be set");
        }
    }
    private void EnabledSetter(bool e)
    {
        Enabled = e;
    }

    private void IgnoreClicksSetter(bool e)
    {
        if (Root != null)
        {
            Root.ignoreInput = e;
        }
        else
        {
            Debug.LogWarning("Root is null so ignoreInput couldn't be set");
        }
    }

    public void FadeIn(float duration, System.Action onFinished = null)
    {
        // fadeOp is about to be overwritten, so an unfinished earlier fade gets FinishImmediately
        // while it is still reachable.
        if (fadeOp != null && !fadeOp.Finished)
        {
            fadeOp.FinishImmediately();
        }

        // OnFinish is never null; a missing callback becomes an empty delegate.
        fadeOp = new FadeOp
        {
            OnFinish = onFinished ?? delegate { }
        };

        // Opacity runs from 0 to 1; FadeOut runs 1 to 0 with the same setters.
        fadeOp.Start(0, 1, duration, OpacitySetter, EnabledSetter, IgnoreClicksSetter);
    }
    public void FadeOut(float duration, System.Action onFinished = null)
    {
        if (fadeOp != null && !fadeOp.Finished)
        {
            fadeOp.FinishImmediately();
        }

        fadeOp = new FadeOp
        {
            OnFinish = onFinished ?? delegate { }
        };

        fadeOp.Start(1, 0, duration, OpacitySetter, EnabledSetter, IgnoreClicksSetter);
    }
}
