/*
 * Loads environment prefabs through the asset loader, instantiating them and sending progress,
 * errors and completion back to the ResourceLoader and its originating cache. Unload hands an
 * instance back to the asset loader, and Clone copies a loaded instance into another handle. On
 * completion the instance's name loses Unity's "(Clone)" suffix, and any
 * EnvironmentLightmapIndices under it is asked to populate its lightmaps before the cache is told
 * the load finished.
 */
using System;
using UnityEngine;

public class EnvironmentResourceFactory : ResourceFactory
{
    #region stateless methods

    public override void Load(ResourceLoader resourceLoader, Action<UnityEngine.Object> objectLoadedCallback = null)
    {
        // A null callback is swapped for a no-op so the loaded-object lambda below can call it
        // without a check.
        Action<UnityEngine.Object> objectLoaded = objectLoadedCallback == null ? (o) => { } : objectLoadedCallback;

        _assetLoaderProvider.Get().GetObjectAndInstantiate(resourceLoader.Handle.Name,
            resourceLoader._loadCompleteCallback,
            (progress, prefabName) => resourceLoader._invokeProgressCallback(progress),
            (errorCode, errorMessage, prefabName) => resourceLoader.OriginatingInternalResourceCache._resourceLoadError(resourceLoader, new ResourceError(prefabName, resourceLoader.Handle, ResourceError.ResourceErrorType.LoadingError, errorCode.ToString(), (int)errorCode)),
            (loadedObject, assetName) => objectLoaded(loadedObject));

    }
    #endregion

    public override void Unload(ResourceHandle resource)
	{
		_assetLoaderProvider.Get().UnloadInstantiated (resource.Name, resource.Get());
	}
	
	public override void Clone(ResourceHandle source, ResourceHandle dest)
	{
		// With null contents the error is logged and dest is left unchanged.
		if(source.Get() == null)
		{
			this.LogError("Could not clone a resource's contents because the contents were null. Resource name: " + source.Name);
			return;
		}
		GameObject _out = (GameObject)GameObject.Instantiate (source.Get ());
		_out.name = _out.name.Replace("(Clone)", string.Empty);
		dest._set (_out);
	}
	
	public override void _loadCompleteCallback(ResourceLoader resourceLoader)
	{
		GameObject _out = (GameObject)resourceLoader.Handle.Get();
		if(_out != null)
		{
			_out.name = _out.name.Replace("(Clone)", string.Empty);
		}
		else
		{
			this.LogError("Resource was null: " + resourceLoader.Handle.Name);
		}
		EnvironmentLightmapIndices lightmapIndices = null;
		if(_out != null)
		{
			// GetComponentInChildren also checks the root object itself, so a component placed on
			// the prefab root is found too.
			lightmapIndices = _out.GetComponentInChildren<EnvironmentLightmapIndices>();
			if(lightmapIndices != null)
			{
				lightmapIndices.PopulateRelevantLightmaps();
			}
		}
		
		resourceLoader.OriginatingInternalResourceCache._resourceLoadComplete(resourceLoader);
	}
}
