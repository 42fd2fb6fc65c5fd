using System.Collections.Generic;

/// <summary>
/// The gear the player owns and does not wear. The filter sorter keeps its lists until
/// RebuildFilteredGear is called, so it is told whenever the list changes.
/// </summary>
public class GearListDO : DomainObject
{
    List<GearDO> _gearList = new List<GearDO>();
    GearFilterSorter _filterSorter;

    public GearListDO()
    {
        _filterSorter = new GearFilterSorter(this);
    }

    public IEnumerable<GearDO> GearList
    {
        get { return _gearList; }
    }

    public GearFilterSorter FilterSorter
    {
        get { return _filterSorter; }
    }

    /// <summary>
    /// A null gear (an empty slot from the server) is not added.
    /// </summary>
    public void AddGear(GearDO gear)
    {
        if (gear == null)
        {
            return;
        }
        _gearList.Add(gear);
        Changed();
    }

    /// <summary>
    /// Removes the gear with that id; an unknown id changes nothing.
    /// </summary>
    public void RemoveGear(string gearId)
    {
        if (_gearList.RemoveAll(gear => gear.Id == gearId) > 0)
        {
            Changed();
        }
    }

    public void Clear()
    {
        _gearList.Clear();
        Changed();
    }

    void Changed()
    {
        _filterSorter.RebuildFilteredGear();
        Change();
    }

    public IEnumerable<GearDO> FindGearForFilter(GearCategories category)
    {
        return _filterSorter.FindGearForFilter(category);
    }

    public int CountGearForFilter(GearCategories category)
    {
        return _filterSorter.CountGearForFilter(category);
    }

    /// <summary>
    /// Like the roster's limit: filling up to exactly the maximum is allowed.
    /// </summary>
    public bool PutsOverMaxGearSizeLimit(int gearToAdd)
    {
        return _gearList.Count + gearToAdd > Config.Instance.GetPlayerMaxGearSize();
    }
}
