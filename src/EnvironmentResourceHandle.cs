/*
 * Environment prefab handle whose Clean only logs an error when no resource is held and otherwise
 * leaves the object untouched.
 */
using UnityEngine;

public class EnvironmentResourceHandle : PrefabResourceHandle {
	
	public EnvironmentResourceHandle(string name, InternalResourceCache internalResourceCache) : base (name, internalResourceCache)
	{
	}

    public override void Clean()
    {
        if (resource == null)
        {
            this.LogError("Resource is null when cleaning EnvironmentResourceHandle: " + this.Name);
            return;
        }
    }
}
