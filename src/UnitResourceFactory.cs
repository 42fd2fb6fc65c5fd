/*
 * Loads unit prefabs through an asset loader that instantiates them, falls back to a configured
 * placeholder when a load fails, and unloads or clones those instances. Load passes the loader's
 * completion callback to the asset loader; _loadCompleteCallback then strips the "(Clone)" suffix
 * and hands the loader back to its originating cache. On error, the cache is told first, then a
 * preload of the placeholder reuses the loader's callbacks and payload.
 */
using System;
using UnityEngine;

public class UnitResourceFactory : ResourceFactory
{
    #region stateless methods

    public override void Load(ResourceLoader resourceLoader, Action<UnityEngine.Object> objectLoadedCallback = null)
    {
        // A missing callback becomes a no-op, so the final lambda can always invoke it.
        Action<UnityEngine.Object> objectLoaded = objectLoadedCallback == null ? (o) => { } : objectLoadedCallback;

        _assetLoaderProvider.Get()
            .GetObjectAndInstantiate(
                resourceLoader.Handle.Name,
                resourceLoader._loadCompleteCallback,
                (progress, prefabName) => resourceLoader._invokeProgressCallback(progress),
                (errorCode, errorMessage, prefabName) =>
                    {
                        // The error is reported first, then the placeholder is requested with the
                        // same callbacks and payload, so callers still receive a unit.
                        resourceLoader.OriginatingInternalResourceCache._resourceLoadError(resourceLoader, new ResourceError(prefabName, resourceLoader.Handle, ResourceError.ResourceErrorType.LoadingError, errorCode.ToString(), (int) errorCode));
                        var placeholder = _config.GetClientPlaceholderUnitPrefab();
                        // Skipped when the placeholder itself failed, to avoid requesting it again
                        // endlessly.
                        if (resourceLoader.Handle.Name != placeholder)
                        {
                            // The placeholder is preloaded through the resource cache, not through
                            // this loader, under the placeholder's own name.
                            _resourceCache.PreloadResource(placeholder,
                                resourceLoader.FinalCallback,
                                resourceLoader.ProgressCallback,
                                resourceLoader.ErrorCallback,
                                resourceLoader.ExtraPayload);
                        }
                    },
                  (loadedObject, assetName) => objectLoaded(loadedObject));

            
    }
    #endregion

    public override void Unload(ResourceHandle resource)
	{
		// The asset loader receives both the handle's name and its instantiated object.
		_assetLoaderProvider.Get().UnloadInstantiated (resource.Name, resource.Get());
	}
	
	public override void Clone(ResourceHandle source, ResourceHandle dest)
	{
		if(source.Get() == null)
		{
			this.LogError("Could not clone a resource's contents because the contents were null. Resource name: " + source.Name);
			return;
		}
		GameObject _out = (GameObject)GameObject.Instantiate (source.Get ());
		// Removes the "(Clone)" suffix added by Instantiate.
		_out.name = _out.name.Replace("(Clone)", string.Empty);
		// isArchetype stays false, so the map and UI handles keep whatever size estimates they
		// already hold.
		dest._set (_out);
	}
	
	public override void _loadCompleteCallback(ResourceLoader resourceLoader)
	{
		// The cast throws if the handle holds an object other than a GameObject.
		GameObject _out = (GameObject)resourceLoader.Handle.Get();
		if(_out != null)
		{
			_out.name = _out.name.Replace("(Clone)", string.Empty);
		}
		else
		{
			this.LogError("Resource was null: " + resourceLoader.Handle.Name);
		}
		// Completion is reported even for a null object.
		resourceLoader.OriginatingInternalResourceCache._resourceLoadComplete(resourceLoader);
	}
}
