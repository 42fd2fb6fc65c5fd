/*
 * Loads and unloads prefab GameObjects by name through the asset loader from _assetLoaderProvider.
 * Load hands the asset loader the resource loader's completion callback, forwards progress, and
 * turns asset errors into a LoadingError reported to the originating cache. _loadCompleteCallback
 * then checks the object and reports completion to that cache.
 */
using UnityEngine;

public class CommonResourceFactory : ResourceFactory {

	public CommonResourceFactory() {}

	override public void Load(ResourceLoader resourceLoader, System.Action<Object> objectLoadedCallback = null) {
		_assetLoaderProvider.Get().GetObject(resourceLoader.Handle.Name, resourceLoader._loadCompleteCallback, delegate(float progress, string prefabName) {
				resourceLoader._invokeProgressCallback(progress);
		}, delegate(AssetErrorCode errorCode, string errorMessage, string prefabName) {
				resourceLoader.OriginatingInternalResourceCache._resourceLoadError(resourceLoader, new ResourceError(prefabName, resourceLoader.Handle, ResourceError.ResourceErrorType.LoadingError, errorCode.ToString(), (int) errorCode));
			});
	}

	override public void Unload(ResourceHandle resource) {
		_assetLoaderProvider.Get().UnloadObject(resource.Name, resource.Get());
	}

	override public void Clone(ResourceHandle source, ResourceHandle dest) {
		throw new System.NotImplementedException("A CommonResourceHandle cannot be cloned!");
	}

	override public void _loadCompleteCallback(ResourceLoader resourceLoader) {
		// The cast throws on a non-GameObject; a null result is only logged, and completion still
		// follows.
		GameObject go = (GameObject) resourceLoader.Handle.Get();
		
		if (go == null) {
			this.LogError("Resource was null: " + resourceLoader.Handle.Name);
		}
		
		resourceLoader.OriginatingInternalResourceCache._resourceLoadComplete(resourceLoader);
	}

}
