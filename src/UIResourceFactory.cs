/*
 * Loads UI prefabs through the asset loader, instantiating each one and reporting progress, errors
 * and completion to the ResourceLoader or its originating cache. Unload returns an instance to the
 * asset loader by name, and Clone fills one handle with a copy of another's object.
 */
using System;
using UnityEngine;

public class UIResourceFactory : ResourceFactory
{
    #region stateless methods

    public override void Load(ResourceLoader resourceLoader, Action<UnityEngine.Object> objectLoadedCallback = null)
    {
        // Substituting a no-op for a null callback lets the loaded-object lambda call it without a
        // check.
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
		// With empty source contents the error is logged and dest is left untouched.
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

		// This is reached even when the object was null, so the cache is told the load completed
		// after the error is logged.
		resourceLoader.OriginatingInternalResourceCache._resourceLoadComplete(resourceLoader);
	}
}
