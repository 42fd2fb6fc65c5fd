/*
 * Loads, unloads and clones prefab instances through the asset loader taken from
 * _assetLoaderProvider. Load passes the handle name to GetObjectAndInstantiate and sends progress
 * to the loader, errors to the originating cache's _resourceLoadError, and the loaded object to
 * the optional callback. Completion arrives through _loadCompleteCallback, which trims the
 * instance name and tells the originating cache to finish the load.
 */
using System;
using UnityEngine;

public class PrefabResourceFactory : ResourceFactory {
	public override void Load(ResourceLoader resourceLoader, Action<UnityEngine.Object> objectLoadedCallback = null) {
		// An empty lambda replaces a null callback, so the loaded-object handler below can call it
		// without a check.
		Action<UnityEngine.Object> objectLoaded = (objectLoadedCallback == null) ? (UnityEngine.Object o) => { } : objectLoadedCallback;

		this._assetLoaderProvider.Get().GetObjectAndInstantiate(resourceLoader.Handle.Name
			, resourceLoader._loadCompleteCallback
			, (progress, prefabName) => { resourceLoader._invokeProgressCallback(progress); }
			, (errorCode, errorMessage, prefabName) => {
				resourceLoader.OriginatingInternalResourceCache._resourceLoadError(resourceLoader, new ResourceError(prefabName, resourceLoader.Handle, ResourceError.ResourceErrorType.LoadingError, errorCode.ToString(), (int)errorCode));
			}
			, (loadedObject, assetName) => { objectLoaded(loadedObject);});
	}
	
	public override void Unload(ResourceHandle resource) {
		var loader = this._assetLoaderProvider.Get();
		loader.UnloadInstantiated(resource.Name, resource.Get());
	}
	
	public override void Clone(ResourceHandle source, ResourceHandle dest) {
		if (source.Get() == null) 
		{
			this.LogError("Could not clone a resource's contents because the contents were null. Resource name: " + source.Name);
			return;
		}
		GameObject clone = (GameObject)GameObject.Instantiate(source.Get());
		// Unity appends "(Clone)" to instantiated names; stripping it turns "Door(Clone)" into
		// "Door", so clones keep the prefab's name.
		clone.name = clone.name.Replace("(Clone)", string.Empty);
		dest._set(clone, false);
	}
	
	public override void _loadCompleteCallback(ResourceLoader resourceLoader) {
		GameObject go = (GameObject)resourceLoader.Handle.Get();
		if (go != null) {
			// Applies the same name trimming to the first loaded instance, and if the object is
			// null it logs but still reports completion.
			go.name = go.name.Replace("(Clone)", string.Empty);
		}
		else {
			this.LogError("Resource was null: " + resourceLoader.Handle.Name);
		}
		resourceLoader.OriginatingInternalResourceCache._resourceLoadComplete(resourceLoader);
	}
}
