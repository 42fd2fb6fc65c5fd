/*
 * Loads and unloads audio clips by name through the asset loader from _assetLoaderProvider. Load
 * hands the asset loader the resource loader's completion callback, forwards progress, and turns
 * asset errors into a LoadingError sent to the originating cache. _loadCompleteCallback checks the
 * clip and reports completion to that same cache.
 */
using UnityEngine;

public class AudioResourceFactory : ResourceFactory {

	public AudioResourceFactory() {}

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
		throw new System.NotImplementedException("An AudioResourceHandle cannot be cloned!");
	}

	override public void _loadCompleteCallback(ResourceLoader resourceLoader) {
		// The cast to AudioClip throws on any other object type; a null clip is only logged, and
		// completion is still reported below.
		AudioClip clip = (AudioClip) resourceLoader.Handle.Get();
		
		if (clip == null) {
			this.LogError("Resource was null: " + resourceLoader.Handle.Name);
		}
		
		resourceLoader.OriginatingInternalResourceCache._resourceLoadComplete(resourceLoader);
	}

}
