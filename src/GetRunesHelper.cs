using System;
using Protos;
using System.Collections.Generic;
using UnityEngine;

public class GetRunesHelper : ILoggable
{
	[Inject]
    private Domain _domain;
	
	[Inject]
	private PrototypeSynergyService _synergyProxy;
	
	public void UpdateDomain(GetRunesRequest request, GetRunesResponse response)
	{
		UpdateDomain(response.Rune);
	}
	
	/// <summary>
	/// Replaces the rune inventory, reports newly expired runes once, and on the first load sends
	/// rune counts per rarity.
	/// </summary>
	public void UpdateDomain(List<Rune> runes)
	{
		long lastReportedRuneExpite = RuneUtil.GetLastReportedRuneExpireTime();
		
		List<RuneDO> removedRunes = new List<RuneDO>();
		
		// go through the rune list LOCALLY and see if any of those runes have expired. copy into a list and LATER
		// process them for reporting - we can't alter the list while we're iterating over it because c#
															
		foreach(RuneDO existingRune in _domain.Runes.Runes)
		{	
			// Runes that expired before the last reported expire time were already reported, so
			// only later ones are collected.
			if (existingRune.HasExpiredFromInventory && existingRune.InventoryExpireTime > lastReportedRuneExpite)
			{
				removedRunes.Add(existingRune);
			}
		}
		
		foreach (RuneDO existingRune in removedRunes)
		{
			RuneUtil.ReportRuneExpiration(existingRune);
		}
		
		// Local runes are examined before clearing, since clearing loses expired runes the reply
		// may no longer include.
		_domain.Runes.ClearRunes();

		// check if the local instance of the rune collection is empty. if so, figure out the introductory data
		bool canReportCountOfInitialRunes = !_domain.Runes.HasBeenInitialized;
		int[] initialRuneCountByRarity = null;

		if (canReportCountOfInitialRunes)
		{
			// Indexed by the RarityEnum value, which assumes the enum values run from zero without
			// gaps.
			initialRuneCountByRarity = new int[Enum.GetValues(typeof(RarityEnum)).Length];
		}
		
        foreach(Rune rune in runes)
        {
			// grab the rune from the response list
			RuneDO runeDO = RuneUtil.CreateRuneDO(rune);
			_domain.Runes.AddRune(runeDO);
			
			// if one of the runes IN THE ACTIVE LIST (the response list) is pre-expired, make sure to report that.
			if (runeDO.HasExpiredFromInventory && runeDO.InventoryExpireTime > lastReportedRuneExpite)
			{
				RuneUtil.ReportRuneExpiration(runeDO);
			}
			
			// get the stats of runes the first time the roster is initialized
			if (canReportCountOfInitialRunes)
			{
				if (_domain.RuneDefinitions.RuneDefinitions.ContainsKey(rune.RuneDefId))
				{
					RuneDefinitionDO runeDefinition = _domain.RuneDefinitions.RuneDefinitions[rune.RuneDefId];
					initialRuneCountByRarity[runeDefinition.Rarity]++;
				}
				else
				{
					// Runes without a definition are counted under index 0, which holds the
					// Undefined rarity and is never sent.
					initialRuneCountByRarity[0]++; // Undefined Rarity
					this.LogWarning("Could not find rune definition for " + rune.Id + " with definition ID " + rune.RuneDefId);
				}
			}
        }

		if (canReportCountOfInitialRunes)
		{
			foreach (RarityEnum rarity in Enum.GetValues(typeof(RarityEnum)))
			{
				if (rarity.Equals(RarityEnum.Undefined))
				{
					continue;
				}

				_synergyProxy.SendGameTelemetryEvent(
					eSynergyTrackingEvents.InitialRunesByRarity,
					SynergyTrackingEventKey.Rarity, rarity.ToString(),
					SynergyTrackingEventKey.Count, initialRuneCountByRarity[(int)rarity].ToString(),
					SynergyTrackingEventKey.Level, this._domain.Player.Level.ToString());
			}
		}
		
		// Set last, so only the first update after startup reports initial counts.
		_domain.Runes.HasBeenInitialized = true;
	}
}
