/*
 * Turns server PVP and proving-grounds event messages into GameEventDO objects and stores them in
 * the injected domain. Each public entry point builds a fresh list and fills in each event's
 * awards. It then sorts the award lists and derives each rank bracket's upper bound from the
 * bracket before it. Only after that does the whole list go to the domain in one SetEvents call.
 * The event type comes from a string switch that falls back to a global leaderboard.
 */
using Protos;
using System.Collections.Generic;
using UnityEngine;

public class GetGameEventHelper : ILoggable
{
	[Inject]
    private Domain _domain;
	
	/// <summary>
	/// The request is not read; only the response's PvpEvent list is passed on.
	/// </summary>
	public void UpdateDomain(GameEventRequest request, GameEventResponse response)
	{
		this.UpdateDomain(response.PvpEvent);
	}
	
	/// <summary>
	/// Replaces the domain's PVP event set with one GameEventDO per entry in gameEvents, kept in
	/// input order; an empty list yields an empty set.
	/// </summary>
	public void UpdateDomain(List<PVPEvent> gameEvents) {
		List<GameEventDO> gameEventDOs = new List<GameEventDO>();
		
		foreach(PVPEvent gameEvent in gameEvents)
		{
			GameEventDO.GameType eventType = this.DeterminePVPGameEventTypeFromTypeString(gameEvent);
			
			//Parse game changers
			List<GameChangerDO> gameChangerDOs = new List<GameChangerDO>();
			// Game changers are converted first and attached through SetGameChangers once the DO
			// exists, not through the initializer.
			foreach(GameChanger gameChanger in gameEvent.GameChanger)
			{
				gameChangerDOs.Add(new GameChangerDO(gameChanger));
			}
			
			GameEventDO gameEventDO = new GameEventDO {
				Id = gameEvent.Id,
				GameEventType = eventType,
				TitleKey = gameEvent.TitleKey,
				DescriptionKey = gameEvent.DescriptionKey,
				TextureKey = gameEvent.TextureKey,
				StartTime = gameEvent.StartTime,
				EndTime = gameEvent.EndTime,
				Completed = gameEvent.Completed,
				PlayerRank = gameEvent.PlayerRank.Place,
				TotalPlayers = gameEvent.PlayerRank.Size,
				IsRankAwardClaimed = gameEvent.ClaimedReward,
                Banners = gameEvent.Banners,
                MaxBanners = gameEvent.MaxBanners,
				InstructionsKey = gameEvent.EventInstructionsKey,
				RankSummaryCount = gameEvent.RewardColumnsToDisplay,
				GuildEvent = gameEvent.GuildEvent,
				ClaimedGuildReward = gameEvent.ClaimedGuildReward,
				GuildEventMinimumBanners = gameEvent.GuildEventMinimumBanners,
			};
			
			// Guild rank fields are copied only when the message carries a guild rank; otherwise
			// GuildRank and TotalGuilds keep whatever the new DO starts with.
			if(gameEvent.GuildRank != null)
			{
				gameEventDO.GuildRank = gameEvent.GuildRank.Place;
				gameEventDO.TotalGuilds = gameEvent.GuildRank.Size;
			}
			
			gameEventDO.SetGameChangers(gameChangerDOs);
			
			// Tiered awards are keyed by banner threshold and also carry rarity previews plus XP
			// and trophy gains, alongside the inventory rewards below.
			foreach(PVPEventAward tieredAward in gameEvent.EventAward) {
				GameEventAwardDO gameEventAwardDO = new GameEventAwardDO();
				
				// Banner thresholds
				gameEventAwardDO.Banners = tieredAward.Banners;
				
				// rarities / preview arrays
				gameEventAwardDO.UnitRarityPreviews = tieredAward.UnitRarityPreview;
				gameEventAwardDO.RuneRarityPreviews = tieredAward.RuneRarityPreview;

				// proving grounds-specific / server business logic sharing
				gameEventAwardDO.XpGain = tieredAward.XpGain;
				gameEventAwardDO.TrophyGain = tieredAward.TrophyGain;
				
				//Currencies
				foreach(InventoryItem CurrencyDelta in tieredAward.InventoryDelta.Item)
				{
					gameEventAwardDO.Awards.Add(new CurrencyRewardDO{CurrencyType = CurrencyDelta.Id, Quantity = CurrencyDelta.Quantity});
				}
				
				//Units
				foreach(Unit UnitDelta in tieredAward.InventoryDelta.Unit)
				{
					gameEventAwardDO.UnitAwards.Add(UnitUtil.CreateUnitDO(UnitDelta));
				}
				
				//Runes
				foreach(Rune RuneDelta in tieredAward.InventoryDelta.Rune)
				{
					gameEventAwardDO.RuneAwards.Add(RuneUtil.CreateRuneDO(RuneDelta));
				}
				
				//Gears
				List<int> gearRarityPreviews = new List<int>();
				
				// Gear rarity previews are derived here rather than read from the message: each
				// distinct rarity is kept once in first-seen order, so gears of rarity 3, 3 and 5
				// give [3, 5].
				foreach(Gear GearDelta in tieredAward.InventoryDelta.Gear)
				{
					GearDO newGear = GearUtil.CreateGearDO(GearDelta);
					gameEventAwardDO.GearAwards.Add(newGear);
					if(gearRarityPreviews.Contains((int)newGear.Rarity) == false)
					{
						gearRarityPreviews.Add((int)newGear.Rarity);
					}
				}

				gameEventAwardDO.GearRarityPreviews = gearRarityPreviews;
				gameEventDO.EventAwards.Add(gameEventAwardDO);
			}
			
			// Each rank award stores the message's Rank as LowestRank; HighestRank is filled in
			// only after the list is sorted further down.
			foreach (PVPEventAward rankedPvpAward in gameEvent.RankedEventAward) {
				GameEventRankAwardDO gameEventRankAwardDO = new GameEventRankAwardDO();

				gameEventRankAwardDO.LowestRank = rankedPvpAward.Rank;
				gameEventRankAwardDO.TitleKey = rankedPvpAward.TitleKey;
				
				//Currencies
				foreach(InventoryItem CurrencyDelta in rankedPvpAward.InventoryDelta.Item)
				{
					gameEventRankAwardDO.Awards.Add(new CurrencyRewardDO{CurrencyType = CurrencyDelta.Id, Quantity = CurrencyDelta.Quantity});
				}
				
				//Units
				foreach(Unit UnitDelta in rankedPvpAward.InventoryDelta.Unit)
				{
					gameEventRankAwardDO.UnitAwards.Add(UnitUtil.CreateUnitDO(UnitDelta));
				}
				
				//Runes
				foreach(Rune RuneDelta in rankedPvpAward.InventoryDelta.Rune)
				{
					gameEventRankAwardDO.RuneAwards.Add(RuneUtil.CreateRuneDO(RuneDelta));
				}
				
				//Gears
				foreach(Gear GearDelta in rankedPvpAward.InventoryDelta.Gear)
				{
					gameEventRankAwardDO.GearAwards.Add(GearUtil.CreateGearDO(GearDelta));
				}

				// Picks the single reward shown as this bracket's headline. Unit and currency ids
				// are parsed as integers, so a non-numeric DisplayItemId throws FormatException
				// and ends the whole update before the domain is written. Any other display type
				// leaves no top award set.
				switch(rankedPvpAward.DisplayItemType)
				{
				case Protos.DisplayItemType.DISPLAY_UNIT:
					gameEventRankAwardDO.SetTopUnitAward(int.Parse(rankedPvpAward.DisplayItemId));
					break;
				case Protos.DisplayItemType.DISPLAY_RUNE:
					gameEventRankAwardDO.SetTopRuneAward(rankedPvpAward.DisplayItemId);
					break;
				case Protos.DisplayItemType.DISPLAY_GEAR:
					gameEventRankAwardDO.SetTopGearAward(rankedPvpAward.DisplayItemId);
					break;
				case Protos.DisplayItemType.DISPLAY_CURRENCY:
					gameEventRankAwardDO.SetTopCurrencyAward(int.Parse(rankedPvpAward.DisplayItemId));
					break;
				default:
					break;
				}
				
				gameEventDO.RankAwards.Add(gameEventRankAwardDO);
			}
			
			// Guild awards go through the same conversion as rank awards but get no top display
			// item.
			if(gameEvent.GuildAward != null &&  gameEvent.GuildAward.Count > 0)
			{
				foreach (PVPEventAward rankedGuildAward in gameEvent.GuildAward) {
					GameEventRankAwardDO GuildRankAwardDO = new GameEventRankAwardDO();
					
					GuildRankAwardDO.LowestRank = rankedGuildAward.Rank;
					GuildRankAwardDO.TitleKey = rankedGuildAward.TitleKey;
					
					//Currencies
					foreach(InventoryItem CurrencyDelta in rankedGuildAward.InventoryDelta.Item)
					{
						GuildRankAwardDO.Awards.Add(new CurrencyRewardDO{CurrencyType = CurrencyDelta.Id, Quantity = CurrencyDelta.Quantity});
					}
					
					//Units
					foreach(Unit UnitDelta in rankedGuildAward.InventoryDelta.Unit)
					{
						GuildRankAwardDO.UnitAwards.Add(UnitUtil.CreateUnitDO(UnitDelta));
					}
					
					//Runes
					foreach(Rune RuneDelta in rankedGuildAward.InventoryDelta.Rune)
					{
						GuildRankAwardDO.RuneAwards.Add(RuneUtil.CreateRuneDO(RuneDelta));
					}
					
					//Gears
					foreach(Gear GearDelta in rankedGuildAward.InventoryDelta.Gear)
					{
						GuildRankAwardDO.GearAwards.Add(GearUtil.CreateGearDO(GearDelta));
					}
					
					gameEventDO.GuildRankAwards.Add(GuildRankAwardDO);
				}
			}
			

			// Attack ranges are copied as received. A missing or empty list only matters for King
			// of the Hill events, which log an error and get one catch-all range instead.
			if (gameEvent.AttackRanges != null && gameEvent.AttackRanges.Count > 0)
			{
				foreach (AttackRange attackRange in gameEvent.AttackRanges)
				{
					AttackRangeDO attackRangeDO = new AttackRangeDO();

					attackRangeDO.StartInclusive = attackRange.StartInclusive;
					attackRangeDO.EndInclusive = attackRange.EndInclusive;
					attackRangeDO.AbsoluteRange = attackRange.AbsoluteRange;
					attackRangeDO.RelativeRange = attackRange.RelativeRange;

					gameEventDO.AttackRanges.Add(attackRangeDO);
				}
			}
			else
			{
                // the leaderboard formula comes from the server.
				if (eventType == GameEventDO.GameType.KING_OF_THE_HILL)
				{
					this.LogError("When creating a King of the Hill Event, we did not receive a formula for leaderboard attack ranges.");

                    // if we get a response that is garbage, just defer to some massive range on the player's rank.
                    var fakeAttackRange = new AttackRangeDO();
                    // The catch-all spans ranks 1 through int.MaxValue, with an absolute range of
                    // int.MaxValue and a relative range of 0.
                    fakeAttackRange.StartInclusive = 1;
                    fakeAttackRange.EndInclusive = int.MaxValue;
                    fakeAttackRange.RelativeRange = 0;
                    fakeAttackRange.AbsoluteRange = int.MaxValue;

					gameEventDO.AttackRanges.Add(fakeAttackRange);
				}
			}

			// protobuf does NOT guarantee ordering, should not assume - let's just be vigilant.
			// sort rank awards from low to high
            gameEventDO.RankAwards.Sort(
                delegate(GameEventRankAwardDO a1, GameEventRankAwardDO a2) {return a1.LowestRank.CompareTo(a2.LowestRank);}
            );

			// specificially for this case:
			// set awarded rank range from 1 to the next rank above the awarded rank
			// ranks set in the proto actually represent the high end of the awarded rank range
			for (int i=1; i<gameEventDO.RankAwards.Count; i++) {
				// This needs the sort above, because each bracket's upper bound is the previous
				// bracket's rank plus one. Ranks 1, 10 and 50 give HighestRank 2 for the second
				// entry and 11 for the third, so the brackets are 2 to 10 and 11 to 50. The loop
				// starts at i = 1, so the first bracket's HighestRank is not set here.
				gameEventDO.RankAwards[i].HighestRank = gameEventDO.RankAwards[i - 1].LowestRank + 1;
			}
			
			// Guild brackets get the same sort and upper-bound derivation, but only when guild
			// awards were received.
			if(gameEvent.GuildAward != null &&  gameEvent.GuildAward.Count > 0)
			{
				gameEventDO.GuildRankAwards.Sort(
					delegate(GameEventRankAwardDO a1, GameEventRankAwardDO a2) {return a1.LowestRank.CompareTo(a2.LowestRank);}
					);
				
				for (int i=1; i<gameEventDO.GuildRankAwards.Count; i++) {
					gameEventDO.GuildRankAwards[i].HighestRank = gameEventDO.GuildRankAwards[i - 1].LowestRank + 1;
				}
			}
			
			// protobuf does NOT guarantee ordering, should not assume - let's just be vigilant.
			// sort tiered awards from low to high
            gameEventDO.EventAwards.Sort(
                delegate(GameEventAwardDO a1, GameEventAwardDO a2) {return a1.Banners.CompareTo(a2.Banners);}
            );
			// Converted events are only collected here; nothing is written to the domain until
			// every event has been processed.
			gameEventDOs.Add(gameEventDO);
		}
		
		// One SetEvents call with the full list. Nothing in this method touches _domain before
		// this line, so an exception while converting any event leaves the previous events in
		// place.
		_domain.GameEvents.SetEvents(gameEventDOs);
	}

    /// <summary>
    /// Maps the server's event-type string to a GameType. Any other string, including an empty one,
    /// is logged as a warning and treated as a global leaderboard. Such an event therefore never
    /// gets the King of the Hill attack-range fallback.
    /// </summary>
    private GameEventDO.GameType DeterminePVPGameEventTypeFromTypeString(PVPEvent gameEvent)
    {
        switch (gameEvent.EventType)
        {
            case "PVP_EVENT":
                return GameEventDO.GameType.GLOBAL_LEADERBOARD;
            case "PVP_KOTH":
                return GameEventDO.GameType.KING_OF_THE_HILL;
            default:
                this.LogWarning("Unable to determine PVP event type for event " + gameEvent.TitleKey + ". Event type string = \"" + gameEvent.EventType + "\". Assuming a normal banner-based PVP event");
                return GameEventDO.GameType.GLOBAL_LEADERBOARD;
        }
    }

	/// <summary>
	/// Does the same conversion for proving-grounds events, with a fixed PROVING_GROUNDS type and
	/// only rank awards. Results go to ProvingGroundsEventsDO rather than GameEvents, so the two
	/// sets are replaced separately.
	/// </summary>
	public void UpdateDomainWithProvingGroundsEvents(List<ProvingGroundsEvent> provingGroundsEvents)
	{
		List<GameEventDO> gameEventDOs = new List<GameEventDO>();
		
		foreach(ProvingGroundsEvent provingGroundsEvent in provingGroundsEvents)
		{
			GameEventDO gameEventDO = new GameEventDO {
				Id = provingGroundsEvent.Id,
				GameEventType = GameEventDO.GameType.PROVING_GROUNDS,
				StartTime = provingGroundsEvent.StartTime,
				EndTime = provingGroundsEvent.EndTime,
				Completed = provingGroundsEvent.Completed,
				PlayerRank = provingGroundsEvent.PlayerRank.Place,
				TotalPlayers = provingGroundsEvent.PlayerRank.Size,
				IsRankAwardClaimed = provingGroundsEvent.ClaimedReward
			};
			
			// These ranked awards get no top display item, no guild data and no attack ranges.
			foreach (PVPEventAward rankedPvpAward in provingGroundsEvent.RankedAward) {
				GameEventRankAwardDO gameEventRankAwardDO = new GameEventRankAwardDO();

				gameEventRankAwardDO.LowestRank = rankedPvpAward.Rank;
				gameEventRankAwardDO.TitleKey = rankedPvpAward.TitleKey;
				
				//Currencies
				foreach(InventoryItem CurrencyDelta in rankedPvpAward.InventoryDelta.Item)
				{
					gameEventRankAwardDO.Awards.Add(new CurrencyRewardDO{CurrencyType = CurrencyDelta.Id, Quantity = CurrencyDelta.Quantity});
				}
				
				//Units
				foreach(Unit UnitDelta in rankedPvpAward.InventoryDelta.Unit)
				{
					gameEventRankAwardDO.UnitAwards.Add(UnitUtil.CreateUnitDO(UnitDelta));
				}
				
				//Runes
				foreach(Rune RuneDelta in rankedPvpAward.InventoryDelta.Rune)
				{
					gameEventRankAwardDO.RuneAwards.Add(RuneUtil.CreateRuneDO(RuneDelta));
				}
				
				//Gears
				foreach(Gear GearDelta in rankedPvpAward.InventoryDelta.Gear)
				{
					gameEventRankAwardDO.GearAwards.Add(GearUtil.CreateGearDO(GearDelta));
				}
				
				gameEventDO.RankAwards.Add(gameEventRankAwardDO);
			}
			
			// protobuf does NOT guarantee ordering, should not assume - let's just be vigilant.
			// sort rank awards from low to high
			gameEventDO.RankAwards.Sort(
				delegate(GameEventRankAwardDO a1, GameEventRankAwardDO a2) {return a1.LowestRank.CompareTo(a2.LowestRank);}
			);

			// specificially for this case:
			// set awarded rank range from 1 to the next rank above the awarded rank
			// ranks set in the proto actually represent the high end of the awarded rank range
			for (int i=1; i<gameEventDO.RankAwards.Count; i++) {
				// Same upper-bound derivation as for PVP events: after sorting ranks 5 and 20, the
				// second bracket gets HighestRank 6.
				gameEventDO.RankAwards[i].HighestRank = gameEventDO.RankAwards[i - 1].LowestRank + 1;
			}

			// protobuf does NOT guarantee ordering, should not assume - let's just be vigilant.
			// sort tiered awards from low to high
			gameEventDO.EventAwards.Sort(
				delegate(GameEventAwardDO a1, GameEventAwardDO a2) {return a1.Banners.CompareTo(a2.Banners);}
			);
			gameEventDOs.Add(gameEventDO);
		}
		
		_domain.ProvingGroundsEventsDO.SetEvents(gameEventDOs);
	}
}
