/*
 * Splits a gear list into one sorted list per gear category and caches the result until
 * RebuildFilteredGear marks it stale. The lists are rebuilt lazily on the next FindGearForFilter
 * or CountGearForFilter call. Each list orders gear by rarity, then by definition id, both highest
 * first.
 */
using System.Collections.Generic;

public class GearFilterSorter
{
	public delegate bool CheckCanEquip(GearDO gear);

	GearListDO m_gearList;
	CheckCanEquip m_checkCanEquip;
	/// <summary>
	/// Starts true so the first lookup builds the lists. Setting OnCheckCanEquip does not clear the
	/// cache, so EQUIPPABLE keeps its old contents until RebuildFilteredGear runs.
	/// </summary>
	bool m_rebuildList = true;
	Dictionary<GearCategories, List<GearDO>> m_filteredGear = new Dictionary<GearCategories, List<GearDO>>();

	public GearFilterSorter( GearListDO gearList )
	{
		m_gearList = gearList;
	}

	public CheckCanEquip OnCheckCanEquip
	{
		get { return m_checkCanEquip; }
		set { m_checkCanEquip = value; }
	}

	public IEnumerable<GearDO> FindGearForFilter( GearCategories category )
	{
		// Returns the cached list itself, not a copy.
		return FilteredGear[category];
	}

	public int CountGearForFilter( GearCategories category)
	{
		return FilteredGear[category].Count;
	}

	public void RebuildFilteredGear()
	{
		m_rebuildList = true;
	}

	Dictionary<GearCategories, List<GearDO>> FilteredGear
	{
		get
		{
			if ( m_rebuildList )
			{
				IEnumerable<GearDO> gearList = m_gearList.GearList;
				foreach ( GearCategories category in EnumUtil.GetValues<GearCategories>() )
				{
					m_filteredGear[category] = FilterGearList( gearList, category );
				}
				m_rebuildList = false;
			}
			return m_filteredGear;
		}
	}

	List<GearDO> FilterGearList( IEnumerable<GearDO> gearList, GearCategories category )
	{
		List<GearDO> list = new List<GearDO>();
		foreach ( GearDO gear in gearList )
		{
			if ( MatchesFilter( gear, category ) )
			{
				list.Add( gear );
			}
		}
		list.Sort( SortGear );
		return list;
	}

	bool MatchesFilter( GearDO gear, GearCategories category )
	{
		switch ( category )
		{
			// commom - mythic are all grouped together
			case GearCategories.ALL_GEAR:
			case GearCategories.COMMON when gear.Rarity == RarityEnum.Common:
			case GearCategories.UNCOMMON when gear.Rarity == RarityEnum.Uncommon:
			case GearCategories.RARE when gear.Rarity == RarityEnum.Rare:
			case GearCategories.EPIC when gear.Rarity == RarityEnum.Epic:
			case GearCategories.LEGENDARY when gear.Rarity == RarityEnum.Legendary:
			case GearCategories.MYTHIC when gear.Rarity == RarityEnum.Mythic:
				return true;

			case GearCategories.EQUIPPABLE:
				// Without a callback, EQUIPPABLE is always empty.
				return m_checkCanEquip != null && m_checkCanEquip( gear );

			default:
				return false;
		}
	}

	int SortGear( GearDO a, GearDO b )
	{
		// Comparing b to a sorts from highest to lowest. When rarity is equal, the higher
		// definition id comes first.
		int compare = b.Rarity.CompareTo( a.Rarity );
		return compare == 0 ? b.GearDefintion.Id.CompareTo( a.GearDefintion.Id ) : compare;
	}

}
