using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Contract for asset loaders. Completed callbacks fire on success or error, and the progress and
/// error callbacks are optional. Unload removes instantiated copies too unless unloadAll is false.
/// UnloadObject and UnloadInstantiated each remove only one kind.
/// </summary>
public interface AssetLoader : ILoggable
{
    /// <summary>
    /// Loads an object
    /// </summary>
    /// <param name="assetName">Asset Name</param>
    /// <param name="completedCallback">Callback for when the load has completed or an error has happened</param>
    /// <param name="progressCallback">[OPTIONAL]Callback for when the load has made progress towards being completed</param>
    /// <param name="errorCallback">[OPTIONAL]Callback for when the object loaded cannot be loaded due to errors</param>
    void GetObject(string assetName, ObjectLoadedCallback completedCallback, ObjectProgressCallback progressCallback = null, ObjectErrorCallback errorCallback = null);
    /// <summary>
    /// Loads an object and instantiates it, the callback returns both the instantiated object and a reference to the original loaded object (note: this
    /// wont always be an Object, for example with Assets loaders it will be an actual asset of the resource)
    /// </summary>
    /// <param name="assetName">Asset Name</param>
    /// <param name="completedCallback">Callback for when the load has completed or an error has happened</param>
    /// <param name="progressCallback">[OPTIONAL]Callback for when the load has made progress towards being completed</param>
    /// <param name="errorCallback">[OPTIONAL]Callback for when the object loaded cannot be loaded due to errors</param>
	void GetObjectAndInstantiate(string assetName, PrefabCreatedCallback completedCallback, PrefabProgressCallback progressCallback = null, PrefabErrorCallback errorCallback = null, ObjectLoadedCallback handleOriginalObjectCallback = null);

	/// <summary>
	/// Batch form of GetObject. The progress and error callbacks default to null and are optional.
	/// </summary>
	void GetObjects(List<string> assetNames, ObjectBatchCreatedCallback completedCallback, ObjectBatchProgressCallback progressCallback = null, ObjectBatchErrorCallback errorCallback = null);
    /// <summary>
    /// Handles initialization for Asset Loaders, implementation of this method should call completed callback on success and [in the case of certain loaders such as ugui] on progress
    /// </summary>
    void Init(string assetPath, int assetVersion, System.Action completedCallback = null, AssetLoaderInitProgressCallback progressCallback = null);


    /// <summary>
    /// Unload an asset [includes any instantiated copies] from the loader's cache, normally called by a client after finished using an asset
    /// </summary>
    void Unload(string assetName, bool unloadAll = true);

    /// <summary>
    /// Unloads only the original object from the assets cache
    /// </summary>
    void UnloadObject(string assetName, UnityEngine.Object asset);

    /// <summary>
    /// Unloads only an instantiated copy of an object from the assets cache
    /// </summary>
    void UnloadInstantiated(string assetName, UnityEngine.Object asset);

    /// <summary>
    /// Unloads all assets from the loader's cache
    /// </summary>
    void UnloadAll();

}
