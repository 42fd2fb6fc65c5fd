/*
 * Keeps the unit definitions keyed by id and answers catalogue queries by rescanning
 * UnitDefinitions.Values on every call. Most queries skip definitions whose Rarity equals
 * RarityEnum.Unknown. The promotion-group queries also drop definitions that are not Obtainable,
 * and return each PromoteGroup id once. GetLowestTierForPromotionGroups picks one representative
 * per promotion group, and GetMaxNumberUnitsInSubcategory builds its counts on those
 * representatives. The two name queries return deduplicated, sorted strings.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

public class UnitDefinitionsDO : DomainObject
{
	public UnitDefinitionsDO() {}

	private int _GalleryBadgeCount = 0;
	private Dictionary<int, UnitDefinitionDO> _UnitDefinitions = new Dictionary<int, UnitDefinitionDO>();
	/// <summary>
	/// Only assigning a new dictionary goes through the setter and calls Change(); adding to or
	/// removing from the returned dictionary does not.
	/// </summary>
	public Dictionary<int, UnitDefinitionDO> UnitDefinitions { get { return _UnitDefinitions; } set { _UnitDefinitions=value; Change(); } }

	public UnitDefinitionDO FindUnitDefinition(int id)
	{
		UnitDefinitionDO unitDefinition = null;
		// TryGetValue leaves the out value null when the id is absent, so a missing id yields null
		// rather than an exception.
		UnitDefinitions.TryGetValue(id, out unitDefinition);
		return unitDefinition;
	}

	public int GalleryBadgeCount { get { return _GalleryBadgeCount; } set { _GalleryBadgeCount = value; Change(); } }

	public string GetNumberOfNewUnitsToShowOnBadgeString()
	{
		return UIUtils.BuildBadgeDisplayString(_GalleryBadgeCount);
	}

	/// <summary>
	/// Returns the first match in dictionary enumeration order, or null. Unlike the group-set
	/// queries, this does not check Obtainable.
	/// </summary>
	public UnitDefinitionDO GetUnitAtPromotionLevelForPromotionGroup(int promotionGroup, int promotionLevel)
	{
		foreach (UnitDefinitionDO unitDefinition in UnitDefinitions.Values)
		{
			if (unitDefinition.Rarity == (int)RarityEnum.Unknown)
				continue;

			if (unitDefinition.PromoteGroup == promotionGroup 
			    && unitDefinition.PromotionLevel == promotionLevel)
				return unitDefinition;
		}
		return null;
	}

	/// <summary>
	/// With filterObtainable left at true, unobtainable members are dropped. Passing false keeps
	/// them, but Unknown-rarity definitions are excluded either way.
	/// </summary>
	public List<UnitDefinitionDO> GetUnitsForPromotionGroup(int promotionGroup, bool filterObtainable=true)
	{
		var returnUnits = new List<UnitDefinitionDO>();
		foreach (UnitDefinitionDO unitDefinition in UnitDefinitions.Values)
		{
			if (unitDefinition.Rarity == (int)RarityEnum.Unknown)
				continue;

			if (unitDefinition.PromoteGroup == promotionGroup)
				if(!filterObtainable || unitDefinition.Obtainable)
					returnUnits.Add(unitDefinition);
		}
		return returnUnits;
	}

	public IEnumerable<int> GetPromotionGroupForGroup(string group)
	{
		// The HashSet collapses several definitions that share a promotion group into one id. The
		// ids come back in set order, not sorted.
		var groupSet = new HashSet<int>();

		foreach (UnitDefinitionDO unitDefinition in UnitDefinitions.Values)
		{
			if (!unitDefinition.Obtainable)
				continue;

			if (unitDefinition.Rarity == (int)RarityEnum.Unknown)
				continue;

			var hasGroup = unitDefinition.Groups.Contains(group);

			if( hasGroup )
				groupSet.Add( unitDefinition.PromoteGroup );
		}

		return groupSet;
	}

	public IEnumerable<int> GetPromotionGroupForRarity(RarityEnum rarity)
	{
		var rarityGroupSet = new HashSet<int>();

		foreach (UnitDefinitionDO unitDefinition in UnitDefinitions.Values)
		{
			if (!unitDefinition.Obtainable)
				continue;

			if (unitDefinition.Rarity == (int)RarityEnum.Unknown)
				continue;

			if (unitDefinition.Rarity == (int)rarity)
			{
				rarityGroupSet.Add( unitDefinition.PromoteGroup );
			}
		}

		return rarityGroupSet;
	}

	public IEnumerable<int> GetPromotionGroupForSpecialty(string specialty)
	{
		var specialtyGroupSet = new HashSet<int>();

		foreach (UnitDefinitionDO unitDefinition in UnitDefinitions.Values)
		{
			if (!unitDefinition.Obtainable)
				continue;

			if (unitDefinition.Rarity == (int)RarityEnum.Unknown)
				continue;

			if (unitDefinition.Specialties.Contains(specialty))
			{
				specialtyGroupSet.Add( unitDefinition.PromoteGroup );
			}
		}

		return specialtyGroupSet;
	}

	public IEnumerable<int> GetPromotionGroupForFaction(UnitFaction faction)
	{
		var factionGroupSet = new HashSet<int>();

		foreach (UnitDefinitionDO unitDefinition in UnitDefinitions.Values)
		{
			if (!unitDefinition.Obtainable)
				continue;

			if (unitDefinition.Rarity == (int)RarityEnum.Unknown)
				continue;

			// MULTI matches only units that carry more than one faction flag. For example, Value 5
			// builds the list [BLACK, RED], so isMulti is true. Any other faction is matched by
			// membership in the unit's list, so a multi-faction unit is also counted under each of
			// its own factions.
			if(faction == UnitFaction.MULTI)
			{
				if(unitDefinition.Faction.isMulti())
				{
					factionGroupSet.Add( unitDefinition.PromoteGroup );
				}
			}
			else{
				if(unitDefinition.Faction.AsList().Contains(faction))
				{
					factionGroupSet.Add( unitDefinition.PromoteGroup );
				}
			}
		}

		return factionGroupSet;
	}

	public IEnumerable<UnitDefinitionDO> GetLowestTierForPromotionGroups()
	{
		Dictionary<int, UnitDefinitionDO> saveLowest = new Dictionary<int, UnitDefinitionDO>();
		UnitDefinitionDO unit;

		foreach (UnitDefinitionDO unitDefinition in UnitDefinitions.Values)
		{
			if (!unitDefinition.Obtainable) continue;
			if (unitDefinition.Rarity == (int)RarityEnum.Unknown) continue;
			int promotionGroup = unitDefinition.PromoteGroup;
			// The || short-circuits, so the indexer is read only when the group is already stored.
			// The strict > keeps the first definition seen on ties. For example, group 7 seen at
			// levels 2, 1, 3 in that order ends holding level 1.
			if(!saveLowest.TryGetValue(promotionGroup, out unit) || saveLowest[promotionGroup].PromotionLevel > unitDefinition.PromotionLevel)
			{
				saveLowest[unitDefinition.PromoteGroup] = unitDefinition;
			}
		}
		
		return saveLowest.Values;
	}

	public IEnumerable<string> GetGroups()
	{
		// Every definition contributes, including Unknown-rarity and unobtainable ones. The set
		// removes duplicates before List.Sort applies the default string comparer.
		var sortedGroups = new HashSet<string>();
		foreach (UnitDefinitionDO unitDefinition in UnitDefinitions.Values)
		{
			foreach (string group in unitDefinition.Groups)
			{
				sortedGroups.Add(group);
			}
		}

		var alphaSortedGroups = new List<string>(sortedGroups);
		alphaSortedGroups.Sort();
		return alphaSortedGroups;
	}
		public IEnumerable<string> GetSpecialties()
	{
		var sortedSpecialties = new HashSet<string>();
		foreach (UnitDefinitionDO unitDefinition in UnitDefinitions.Values)
		{
			foreach (string specialty in unitDefinition.Specialties)
			{
				sortedSpecialties.Add(specialty);
			}
		}

		var alphaSortedSpecialties = new List<string>(sortedSpecialties);
		alphaSortedSpecialties.Sort();
		return alphaSortedSpecialties;
	}

	public int GetMaxNumberUnitsInSubcategory()
	{
		// Each subcategory is counted over one lowest-tier unit per promotion group, so higher
		// tiers of the same group are not counted again.
		Dictionary<string, int> specCounts = new Dictionary<string, int>();
		Dictionary<string, int> groupsCounts = new Dictionary<string, int>();
		Dictionary<RarityEnum, int> rarityCounts = new Dictionary<RarityEnum, int>();
		Dictionary<UnitFaction, int> factionCounts = new Dictionary<UnitFaction, int>();

		// The rarity and faction keys are seeded at zero so the increments below need no
		// ContainsKey check. Each unit's Rarity must be one of these five rarities, or the indexer
		// throws KeyNotFoundException. Faction lists from UnitFactionDO only ever hold the five
		// seeded factions.
		rarityCounts.Add(RarityEnum.Common, 0);
		rarityCounts.Add(RarityEnum.Uncommon, 0);
		rarityCounts.Add(RarityEnum.Rare, 0);
		rarityCounts.Add(RarityEnum.Epic, 0);
		rarityCounts.Add(RarityEnum.Legendary, 0);
		
		factionCounts.Add(UnitFaction.BLACK, 0);
		factionCounts.Add(UnitFaction.RED, 0);
		factionCounts.Add(UnitFaction.BLUE, 0);
		factionCounts.Add(UnitFaction.WHITE, 0);
		factionCounts.Add(UnitFaction.NONE, 0);

		foreach(UnitDefinitionDO unitDefinition in GetLowestTierForPromotionGroups())
		{
			if (!unitDefinition.Obtainable) continue;
			foreach (string specialty in unitDefinition.Specialties)
			{
				if(!specCounts.ContainsKey(specialty)) specCounts.Add(specialty, 0);
				specCounts[specialty]++;
			}

			foreach (string group in unitDefinition.Groups)
			{
				if(!groupsCounts.ContainsKey(group)) groupsCounts.Add(group, 0);
				groupsCounts[group]++;
			}

			rarityCounts[(RarityEnum)unitDefinition.Rarity]++;

			foreach(UnitFaction faction in unitDefinition.Faction.AsList())
			{
				factionCounts[faction]++;
			}
		}

		// The result is the largest single count across all four kinds of subcategory, and 0 when
		// there are no units. For example, 3 RED units and 2 sharing a specialty give 3.
		int maxcount = 0;
		var values = new List<int>();
		values.AddRange(specCounts.Values);
		values.AddRange(groupsCounts.Values);
		values.AddRange(rarityCounts.Values);
		values.AddRange(factionCounts.Values);
		foreach(var value in values)
			if(maxcount < value)
				maxcount = value;
		return maxcount;
	}


}
