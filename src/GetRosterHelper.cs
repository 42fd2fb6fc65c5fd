/*
 * Rebuilds the roster and squad assignments from a roster response, refreshes gallery state on
 * unit definitions, and sends roster and squad summary telemetry. Units are cleared and re-added
 * first, because squads are then built against the freshly filled roster and runes. Rarity and
 * max-crit counts are gathered in that same pass over the units. The squad summary reads the
 * squads back from the domain after they have been placed.
 */
using Protos;
using System.Collections.Generic;
using UnityEngine;

public class GetRosterHelper
{
	[Inject]
    private Domain _domain;

	[Inject]
	private PrototypeSynergyService _synergyProxy;
	
	public void UpdateDomain(GetRosterRequest request, GetRosterResponse response)
	{
        this.UpdateDomain(response.Unit, response.Squad, response.Gallery, response.SquadSlotsAvailable);
	}
	
	/// <summary>
	/// Existing units and squad cells are cleared before anything is added, so the result mirrors
	/// the lists passed in.
	/// </summary>
	public void UpdateDomain(List<Unit> units, List<Squad> squads, Gallery gallery, int squadSlotsAvailable)
	{
        _domain.Roster.ClearUnits();
		_domain.Squads.ClearAllCellsInSquads();

		int countCommon = 0;
		int countUncommon = 0;
		int countRare = 0;
		int countEpic = 0;
		int countLegendary = 0;
		int countMythic = 0;
		int countMaxCritChance = 0;
		
        // Each unit is added to the roster even when its definition is missing. Such units are
        // logged and left out of the rarity and max-crit counts, but still count toward
        // units.Count in the telemetry below.
        foreach(Unit unit in units)
        {
			UnitDO unitDO = UnitUtil.CreateUnitDO(unit);
            _domain.Roster.AddUnit(unitDO, false);

			UnitDefinitionDO unitDefinition;
			if (_domain.UnitDefinitions.UnitDefinitions.TryGetValue(unit.DefinitionId, out unitDefinition))
			{
				// synergy stat tracking for account creation
				switch ((RarityEnum)unitDefinition.Rarity)
				{
					case RarityEnum.Common:
						countCommon++;
						break;
					case RarityEnum.Uncommon:
						countUncommon++;
						break;
					case RarityEnum.Rare:
						countRare++;
						break;
					case RarityEnum.Epic:
						countEpic++;
						break;
					case RarityEnum.Legendary:
						countLegendary++;
						break;
					case RarityEnum.Mythic:
						countMythic++;
						break;
					default:
						Debug.Log("Unknown rarity: " + unitDefinition.Rarity);
						break;
				}

				// A unit counts as max-crit only when its CritChance exactly equals the highest
				// critical chance in its definition's consume progression table.
				if (unitDO.CritChance == unitDefinition.ConsumeProgressionTable.GetMaxCriticalChance())
				{
					countMaxCritChance++;
				}
			}
			else
			{
				Debug.Log("Unit Definition not found for unit definition id: " + unit.DefinitionId);
			}
        }

		// The roster is marked changed once, after all units have been added.
		_domain.Roster.MarkChanged();

		// synergy stat tracking for account creation
		this._synergyProxy.SendGameTelemetryEvent(
			eSynergyTrackingEvents.RosterSummaryInfo,
			SynergyTrackingEventKey.Common, countCommon.ToString(),
			SynergyTrackingEventKey.Uncommon, countUncommon.ToString(),
			SynergyTrackingEventKey.Rare, countRare.ToString());

		// Each telemetry call takes three key/value pairs, so the rarity counts are split across
		// calls; this one fills its third slot with NONE and an empty string.
		this._synergyProxy.SendGameTelemetryEvent(
			eSynergyTrackingEvents.RosterSummaryInfo,
			SynergyTrackingEventKey.Epic, countEpic.ToString(),
			SynergyTrackingEventKey.Legendary, countLegendary.ToString(),
			SynergyTrackingEventKey.NONE, string.Empty);
		
		// The max-crit summary also sends the total number of units received and, under the Count
		// key, the player's level.
		this._synergyProxy.SendGameTelemetryEvent(
			eSynergyTrackingEvents.MaxCritRosterSummaryInfo,
			SynergyTrackingEventKey.MaxCritCount, countMaxCritChance.ToString(),
			SynergyTrackingEventKey.TotalRosterCount, units.Count.ToString(),
			SynergyTrackingEventKey.Count, _domain.Player.Level.ToString());

        // Squad Slot and Squad Info
        _domain.Squads.SetNumberOfUnlockedSquads(squadSlotsAvailable, SquadCollectionDO.SlotUnlockMethodType.Initialization);
        // Squads are placed at the index the server gives, after the unlocked count is set and the
        // roster is refilled, since SquadDO is built from the roster.
        foreach (Squad squad in squads)
        {
            SquadDO squadDO = new SquadDO(squad, _domain.Roster, _domain.Runes);
			_domain.Squads.SetSquadAtIndex(squad.SquadIndex, squadDO);
        }

        // Gallery ids are strings parsed as integers. A non-numeric id throws FormatException
        // after units and squads have already been written to the domain.
        foreach (GalleryEntry galleryEntry in gallery.GalleryEntry)
        {
            UnitDefinitionDO unitDefinition;
            if (_domain.UnitDefinitions.UnitDefinitions.TryGetValue(int.Parse(galleryEntry.Id), out unitDefinition))
            {
                unitDefinition.ProcessGalleryEntry(galleryEntry, true);
            }
            else
            {
                Debug.Log("Unit Definition not found for Gallery record using unit definition id: " + galleryEntry.Id);
            }
        }

		// Synergy stat tracking for initial loaded squads.
		string squadsBeingTracked = string.Empty;
		// Builds index:unitCount pairs for unlocked non-null squads, each followed by a comma.
		// Squad 0 with 3 units, a null squad at 1 and squad 2 with 5 units give "0:3,2:5,".
		for(int i=0; i<this._domain.Squads.NumberOfUnlockedSquads; i++)
		{
			SquadDO squadAtIndex = this._domain.Squads.GetSquadAtIndex(i);
			if (squadAtIndex != null)
			{
				squadsBeingTracked += i.ToString() + ":" + squadAtIndex.NumberOfUnitsInSquad.ToString() + ",";
			}
		}

		this._synergyProxy.SendGameTelemetryEvent(
			eSynergyTrackingEvents.SquadSummaryInfo,
			SynergyTrackingEventKey.Count, this._domain.Squads.NumberOfUnlockedSquads.ToString(),
			SynergyTrackingEventKey.Squads, squadsBeingTracked,
			SynergyTrackingEventKey.NONE, string.Empty);
	}
}
