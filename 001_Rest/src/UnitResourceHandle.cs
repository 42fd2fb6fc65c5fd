/// <summary>
/// Handle of a unit prefab instance in the unit cache; it is kept and cloned as other prefabs.
/// </summary>
public class UnitResourceHandle : PrefabResourceHandle
{
    public UnitResourceHandle(string name, InternalResourceCache internalResourceCache) : base(name, internalResourceCache)
    {
    }
}
