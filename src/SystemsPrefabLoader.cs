using System.Collections.Generic;
using UnityEngine;

public class SystemsPrefabLoader : MonoBehaviour, IInitializable, ILoggable 
{
	public const string FTUE_PREFAB_NAME = "ui.ftue_manager";

	// To add a new systems prefab: first, put it in Resources/Systems.  Then, add its name 
	// (without the extension) to the array below.  That's it; this class will load all the
	// prefabs.  FTUE_PREFAB_NAME is a special constant that is to be used in cases where one of
	// the prefabs has to be grabbed manually by a getter.
	private readonly static string[] SYSTEM_PREFABS_TO_LOAD = { FTUE_PREFAB_NAME, "prefab.audio_pool" };
	
	/// <summary>
	/// Callback for when this has been done initializing.
	/// </summary>
	private System.Action _initializedCallback;
	
	/// <summary>
	/// The instance.
	/// </summary>
    private static SystemsPrefabLoader instance;
	public static SystemsPrefabLoader Instance
	{
		get
		{
			// Created lazily on first access, with dontDestroy false, so the loader does not
			// survive scene unloads.
			return instance ?? (instance = Singletonify.Systems<SystemsPrefabLoader>(instance, dontDestroy: false));
		}
	}

	public void Initialize(System.Action initializedCallback = null)
	{
		_initializedCallback = initializedCallback;

		// The error handler still fires the initialized callback, so startup continues even when
		// no systems prefab could be loaded.
		ResourceCache.Instance.GetResources(new List<string>(SYSTEM_PREFABS_TO_LOAD), SystemsPrefabsLoaded, null, (ResourceError resError, List<object> payload) => {
			this.LogError("Could not load systems prefabs!: " + resError);
			if (_initializedCallback != null) _initializedCallback();}
		, null, true);
	}

	private void SystemsPrefabsLoaded(ResourceCollection resCollection, List<object> payload)
	{
		//Parent all prefabs to ourself
		foreach (List<ResourceHandle> resourceList in resCollection.Values)
		{
			foreach (ResourceHandle resource in resourceList)
			{
				// Handles that failed or returned nothing are skipped, so one bad prefab does not
				// block the rest from being parented.
				if (resource == null || resource.Get() == null)
					continue;
				
				this.Log("Loaded " + resource.Name);
				
				GameObject go = (GameObject)resource.Get();
				// Parenting under the loader ties each prefab's lifetime to this object.
				go.transform.parent = transform;
			}
		}

		// This runs once, after every handle in every list has been handled.
		if (_initializedCallback != null) _initializedCallback();
	}
}
