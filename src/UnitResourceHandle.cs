/// <summary>
/// Handle of a unit prefab instance in the unit cache; it is kept and cloned as other prefabs.
/// </summary>
public class UnitResourceHandle : PrefabResourceHandle
{
    public UnitResourceHandle(string name, InternalResourceCache internalResourceCache) : base(name, internalResourceCache)
    {
    }

    // A unit taken again from the pool gives back the base and faction icon of its last user,
    // which then sets its own.
    public override void Clean()
    {
        if (resource != null)
        {
            resource.GetComponent<UnitCharacterBase>().CleanResources();
        }
    }
}
