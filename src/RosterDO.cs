/*
 * Holds the player's units twice: in a list that keeps insertion order for enumeration and index
 * lookup, and in a dictionary keyed by UUID for lookup and membership tests. Adding, deleting and
 * clearing update both collections. Filtered and sorted views go to the UnitFilterSorter built in
 * the constructor, and mutating methods call MarkThatRosterHasChanged so it rebuilds from fresh
 * data. Promotion counting compares eligible units against a seen count kept in LocalPrefs to
 * build a badge string.
 */
using System.Collections.Generic;

public class RosterDO : DomainObject
{
    private UnitFilterSorter _filterSorter;
    private readonly Dictionary<string, UnitDO> unitsMap = new Dictionary<string, UnitDO>();
    private readonly List<UnitDO> units = new List<UnitDO>();

    public RosterDO(GameEventsDO gameEvents, Config config)
    {
	    _filterSorter = new UnitFilterSorter(this, gameEvents, config);
    }

    public IEnumerable<UnitDO> Units
    {
        // The list itself is returned, so adding or deleting units while a caller enumerates it
        // makes the enumeration throw.
        get { return units; }
    }

    public IEnumerable<UnitDO> FindAll(System.Predicate<UnitDO> query)
    {
        return units.FindAll(query);
    }

    public int NumberOfUnits
    {
        get { return units.Count; }
    }

    public UnitDO FindUnitAtIndex(int index)
    {
        // Throws when index is outside 0 to NumberOfUnits - 1.
        return units[index];
    }

    public IEnumerable<UnitDO> FindUnitsForFilter(UnitCategories category, bool reverse = false)
    {
	    return _filterSorter.FindUnitsForFilter(category, reverse);
    }

	public int FindNumberOfUnitsForFilter(UnitCategories category)
    {
	    return _filterSorter.FindNumberOfUnitsForFilter(category);
    }

    public void ClearUnits()
    {
        unitsMap.Clear();
        units.Clear();
        Change();
    }

    public void AddUnit(UnitDO unit, bool markChanged = true)
    {
        // A repeated UUID overwrites the map entry, but the list still appends, so the list then
        // holds both instances.
        unitsMap[unit.UUID] = unit;
        units.Add(unit);

		// Passing false skips both notifications, so a batch of adds can be followed by one
		// MarkChanged call.
		if (markChanged)
		{
			Change();

			_filterSorter.MarkThatRosterHasChanged();
		}
    }

	public void MarkChanged()
    {
	    Change();
		_filterSorter.MarkThatRosterHasChanged();
    }

    public void DeleteUnitByUuid(string uuid)
    {
        if (unitsMap.ContainsKey(uuid))
        {
            // The instance from the map is the one removed from the list, keeping both collections
            // in step.
            UnitDO unit = GetUnitByUuid(uuid);
            units.Remove(unit);

            unitsMap.Remove(uuid);

			Change();

			_filterSorter.MarkThatRosterHasChanged();
        }
    }
    public int GetNumberOfPromotions()
    {
        Dictionary<int, int> possiblePromotions = new Dictionary<int, int>();
        // Only units that still have a PromoteTo and sit below MaxLevel are counted. A unit counts
        // only when another unit in its PromoteGroup is promotable. The loops read the Roster of
        // the injected Domain, not this object's list.
        foreach(UnitDO u in (_domain ?? Injector.Instance.Get<Domain>(null, null)).Roster.Units)
        {

            if(u.UnitDef.PromoteTo ==0 )
            {
                continue;
            }
            if(u.Level >= u.UnitDef.MaxLevel)
            {
                continue;
            }

            bool canPromote = false;
            foreach(UnitDO u2 in (_domain ?? Injector.Instance.Get<Domain>(null, null)).Roster.Units)
            {
                // u2's own level is not checked; only a nonzero PromoteTo is needed.
                bool diffUnit = !ReferenceEquals(u, u2);
                bool promotable = u2.UnitDef.PromoteTo != 0;
                bool promoteGroupMatches = u.UnitDef.PromoteGroup == u2.UnitDef.PromoteGroup;

                if(diffUnit && promotable && promoteGroupMatches)
                {
                    canPromote = true;
                }
            }

            if(canPromote)
            {
                int numberOfUnits=0;
                if(possiblePromotions.TryGetValue(u.UnitDef.PromoteGroup, out numberOfUnits))
                {
                  // Remove then Add raises the group's count by one.
                  possiblePromotions.Remove(u.UnitDef.PromoteGroup);
                  possiblePromotions.Add(u.UnitDef.PromoteGroup, numberOfUnits + 1);
                }
                else
                {
                  possiblePromotions.Add(u.UnitDef.PromoteGroup, 1);
                }
            }
        }

        int sum=0;
        foreach (KeyValuePair<int, int> possibleUnit in possiblePromotions)
        {
            // A group with n counted units gives n - 1 promotions. For example, three eligible
            // units in group 5 add 2. Every stored count is at least 1, so no group subtracts.
            sum += possibleUnit.Value-1;
        }

        return sum;
    }
    public UnitDO GetUnitByUuid(string uuid)
    {
        UnitDO unit;
        unitsMap.TryGetValue(uuid, out unit);

        return unit;
    }

    public void EvoUpgradeUnit(string uuid, UnitDO newUnit)
    {
        UnitDO unit = GetUnitByUuid(uuid);
		// The data is copied into the existing instance, so the list and map entries stay valid.
		// An unknown UUID leaves unit null, and the call throws.
		unit.Copy(newUnit);

        _filterSorter.MarkThatRosterHasChanged();
    }

    public void UnitEquippedGear(string uuid, UnitDO newUnit)
    {
        UnitDO unit = GetUnitByUuid(uuid);
        unit.Copy(newUnit);

        _filterSorter.MarkThatRosterHasChanged();
    }

    public void UnitUnlockedPrestigeSlot(string uuid, UnitDO newUnit)
    {
        UnitDO unit = GetUnitByUuid(uuid);
        unit.Copy(newUnit);

        _filterSorter.MarkThatRosterHasChanged();
    }

	public bool containsUnit(string uuid)
	{
		return unitsMap.ContainsKey(uuid);
	}

    private int SortUnits(UnitDO A, UnitDO B)
    {
        // B is compared to A, so the order is descending by rarity, with ties broken by descending
        // level.
        int comparison = B.UnitDef.Rarity.CompareTo(A.UnitDef.Rarity);
        return comparison == 0 ? B.Level.CompareTo(A.Level) : comparison;
    }

	public bool PutsOverMaxRosterSizeLimit(int UnitsToAdd)
	{
        int maxPlayerRosterSize = Config.Instance.GetPlayerMaxRosterSize();

		// Strictly greater, so reaching the cap is allowed. With a cap of 100, 98 units plus 2
		// gives false.
		return NumberOfUnits + UnitsToAdd > maxPlayerRosterSize;
	}

    public bool MaxRosterSizeOverflowed()
    {
        int maxPlayerRosterSize = Config.Instance.GetPlayerMaxRosterSize();

        // True already at exactly the cap, unlike PutsOverMaxRosterSizeLimit.
        return NumberOfUnits >= maxPlayerRosterSize;
    }

    // Added for the unit screens: the combine badge shows the possible promotions not yet seen
    // (as the runes badge does), and the promote screen reads the last promotion's reply.
    private const string NUMBER_OF_PROMOTIONS_SEEN_KEY = "NumberOfPromotionsSeen";

    public Protos.PromoteUnitResponse lastPromotionResponse;

    public string GetNumberOfPromotionsToShowOnBadgeString()
    {
        int num = GetNumberOfPromotions();
        // A stored seen count above the current total makes num negative before it is formatted.
        if (Injector.Instance.Get<LocalPrefs>(null, null).HasKey(NUMBER_OF_PROMOTIONS_SEEN_KEY))
        {
            num -= Injector.Instance.Get<LocalPrefs>(null, null).GetInt(NUMBER_OF_PROMOTIONS_SEEN_KEY, 0);
        }
        return UIUtils.BuildBadgeDisplayString(num);
    }

    public void UpdateNumberOfPromotionsSeen(int numberOfPromotions)
    {
        Injector.Instance.Get<LocalPrefs>(null, null).SetInt(NUMBER_OF_PROMOTIONS_SEEN_KEY, numberOfPromotions, true);
    }
}
