/*
 * Sorts the roster's units into one list per UnitCategories value and hands those lists out on
 * request. On its first read, the FilteredUnits property builds every category's list by running
 * each roster unit through MatchesFilter and then sorting. The lists are kept until
 * MarkThatRosterHasChanged clears the built flag. FindUnitsForFilter and
 * FindNumberOfUnitsForFilter both read through that property, so roster changes appear only after
 * the flag is cleared and the next read rebuilds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;


public class UnitFilterSorter : ILoggable
{
	private RosterDO _roster;
	private GameEventsDO _gameEvents;
	private Config _config;
	/// <summary>
	/// Once built, this holds a list for each enum value; a rebuild replaces each entry rather than
	/// clearing it.
	/// </summary>
	private Dictionary<UnitCategories, List<UnitDO>> _filteredUnits = new Dictionary<UnitCategories, List<UnitDO>>();
	/// <summary>
	/// This stays false until the first FilteredUnits read, and MarkThatRosterHasChanged sets it
	/// back to false.
	/// </summary>
	private bool _hasBuildCategoryLists;

	[Inject]
	private Domain _domain;

	//constructor
	public UnitFilterSorter(RosterDO roster, GameEventsDO gameEvents, Config config)
	{
		_roster = roster;
		_gameEvents = gameEvents;
		_config = config;

		_hasBuildCategoryLists = false;

		// The domain is set straight from the injector, so MatchesFilter can read squads as soon
		// as the constructor returns.
		_domain = Injector.Instance.Get<Domain>();
	}

	public IEnumerable<UnitDO> FindUnitsForFilter(UnitCategories category, bool reverse = false)
	{
		List<UnitDO> units;

		if (reverse)
		{
			// A fresh copy is reversed so the cached order stays as it was; reversing NEWEST lists
			// the oldest of the kept page first.
			units = new List<UnitDO>();
			units.AddRange(FilteredUnits[category]);
			units.Reverse();
			return units;
		}
		else
		{
			// The cached list itself is returned, so callers should not change it.
			return FilteredUnits[category];
		}
	}

	public int FindNumberOfUnitsForFilter(UnitCategories category)
	{
		// Any read may set off a rebuild of every category list, not just this one.
		return FilteredUnits[category].Count;
	}

	/// <summary>
	/// build all the filtered lists
	/// </summary>
	private Dictionary<UnitCategories, List<UnitDO>> FilteredUnits
	{
		get
		{
			if (!_hasBuildCategoryLists)
			{
				// The roster is read when the lists are built, so units added later show only
				// after the next rebuild.
				IEnumerable<UnitDO> unsortedRoster = _roster.Units;

				foreach (UnitCategories filter in EnumUtil.GetValues<UnitCategories>())
				{
					// Every enum value gets a list, even an empty one, so indexing by any defined
					// category cannot throw once built.
					_filteredUnits[filter] = new List<UnitDO>(GetFilterList(unsortedRoster, filter));
				}
				_hasBuildCategoryLists = true;
			}

			return _filteredUnits;
		}
	}

	/// <summary>
	/// Only marks the cache stale; lists are rebuilt on the next read.
	/// </summary>
	public void MarkThatRosterHasChanged()
	{
		_hasBuildCategoryLists = false;
	}

	private List<UnitDO> GetFilterList(IEnumerable<UnitDO> roster, UnitCategories category)
	{
		List<UnitDO> filteredList = new List<UnitDO>();
		foreach (UnitDO unit in roster)
		{
			if (MatchesFilter(unit, category))
			{
				filteredList.Add(unit);
			}
		}

		if (category != UnitCategories.NEWEST)
		{
			// All categories except NEWEST share one ordering from UnitUtil.
			filteredList.Sort(UnitUtil.UnitSortHelper);
		}
		else
		{
			// NEWEST is ordered by creation time, newest first, and cut to one roster page; with
			// 30 per page, 45 units give 30.
			filteredList.Sort((a, b) => b.CreatedTimeUtc.CompareTo(a.CreatedTimeUtc));// Sorts Newest first
			if (filteredList.Count > _config.GetNumberOfUnitsPerRosterPage())
			{
				filteredList.RemoveRange(_config.GetNumberOfUnitsPerRosterPage(), filteredList.Count - _config.GetNumberOfUnitsPerRosterPage());
			}
		}

		return filteredList;
	}


	/// <summary>
	/// Ascending, oldest first, despite the name.
	/// </summary>
	public static int SortNewestUnitsFirst(UnitDO a, UnitDO b)
	{
		return a.CreatedTimeUtc.CompareTo(b.CreatedTimeUtc);
	}

	/// <summary>
	/// returns true if this unit matches the filter
	/// </summary>
	private bool MatchesFilter(UnitDO unit, UnitCategories category)
	{
		// Each call tests a single category, so one unit can land in many lists; ALL, ALL_HEROES
		// and NEWEST accept every unit.
		if (category == UnitCategories.ASSIGNED && _domain.Squads.IsInAnySquad(unit))
		{
			return true;
		}
		if(category == UnitCategories.BLACK_FACTION && unit.UnitDef.Faction.isBlack())
		{
			return true;
		}
		if (category == UnitCategories.RED_FACTION && unit.UnitDef.Faction.isRed())
		{
			return true;
		}
		if (category == UnitCategories.WHITE_FACTION && unit.UnitDef.Faction.isWhite())
		{
			return true;
		}
		if (category == UnitCategories.BLUE_FACTION && unit.UnitDef.Faction.isBlue())
		{
			return true;
		}
		if (category == UnitCategories.LARGE_CREATURES && unit.UnitDef.Giant)
		{
			return true;
		}
		if (category == UnitCategories.DUAL_FACTION && unit.UnitDef.Faction.isMulti())
		{
			return true;
		}
		if (category == UnitCategories.ALL_HEROES)
		{
			return true;
		}
		if (category == UnitCategories.TUTORIAL && unit.LocallyCreated)
		{
			return true;
		}
		if (category == UnitCategories.ALL)
		{
			return true;
		}
		if (category == UnitCategories.EVENT)
		{
			// EVENT matches nothing when no event is active.
			if(_gameEvents.HasCurrentActiveEvent && _gameEvents.CurrentActiveEvent.UnitMatchesGameChanger(unit))
			{
				return true;
			}
		}
		if (category == UnitCategories.NEWEST)
		{
			return true;
		}
		// A unit is a FORTIFY match only when its fortify table has a slot with children.
		if (category == UnitCategories.FORTIFY && unit.FortifyTable.HasAnyFortifySlotsWithChildren)
		{
			return true;
		}
		// Rarity 1 to 6 maps to COMMON through MYTHIC; other values match no rarity category.
		if (category == UnitCategories.COMMON && unit.UnitDef.Rarity == (int)RarityEnum.Common)
		{
			return true;
		}
		if (category == UnitCategories.UNCOMMON && unit.UnitDef.Rarity == (int)RarityEnum.Uncommon)
		{
			return true;
		}
		if (category == UnitCategories.RARE && unit.UnitDef.Rarity == (int)RarityEnum.Rare)
		{
			return true;
		}
		if (category == UnitCategories.EPIC && unit.UnitDef.Rarity == (int)RarityEnum.Epic)
		{
			return true;
		}
		if (category == UnitCategories.LEGENDARY && unit.UnitDef.Rarity == (int)RarityEnum.Legendary)
		{
			return true;
		}
		if (category == UnitCategories.MYTHIC && unit.UnitDef.Rarity == (int)RarityEnum.Mythic)
		{
			return true;
		}
		if (category == UnitCategories.NO_GEAR && !unit.HasGearEquipped)
		{
			return true;
		}
		// A WISP match needs the group name "Wisp" among the definition's groups.
		if (category == UnitCategories.WISP && unit.UnitDef.Groups.Contains("Wisp"))
		{
			return true;
		}

		// A unit that fails the rule for its category, or whose category has no rule here, falls
		// through to false.
		return false;
	}

}
