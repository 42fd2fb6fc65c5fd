/*
 * Applies a server battle response to the client domain model. It copies the outcome, opponent,
 * runes, action timeline, player and unit leveling, wallet, rewards and per-mode map progress, and
 * sends telemetry along the way. A second entry point loads a battle replay into the domain and
 * switches to the matchmaking screen in replay mode. Private converters turn protocol actions,
 * squads, runes and equipped runes into domain objects, and both paths use them. Order matters:
 * pre-battle player and unit values are read before they are overwritten, and the opponent must
 * exist before its units are looked up. The last player level reported to telemetry is kept per
 * instance so that level is reported only once.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Protos;

public class DoBattleHelper : ILoggable
{
    private const string BATTLE_AWARD_KEY = "BATTLE_AWARD";
    /// <summary>
    /// Prefixes for the drop-telemetry keys built in the nexus branch. Units, runes and gear get
    /// these before their definition id, while plain items use their bare numeric id.
    /// </summary>
    private const string UNIT_REWARD_TELEMETRY_PREFIX = "H-";
    private const string RUNE_REWARD_TELEMETRY_PREFIX = "R-";
    private const string GEAR_REWARD_TELEMETRY_PREFIX = "G-";
    /// <summary>
    /// Sentinel cast to SynergyTrackingEventType in SendAwardTelemetry, meaning no event applies to
    /// the awarded item.
    /// </summary>
    private const int INVALID_EVENT_TYPE = -1;

    [Inject] private TimeInfo _timeInfo;

    [Inject]
    private Domain _domain;

    [Inject]
    private MissionsHelper _missionsHelper;

    [Inject]
    private StaminaUpdater _staminaUpdater;

    [Inject]
    private EnergyUpdater _energyUpdater;

    [Inject]
    private StateController _stateController;

    [Inject]
    private BattleMapScreenContext _battleMapContext;

    [Inject]
    private NexusScreenContext _nexusContext;

    [Inject]
    private PrototypeSynergyService _synergyProxy;

    /// <summary>
    /// Last player level for which the level-completion event was sent. It starts at -1 so the
    /// first positive level always qualifies, and it lives as long as this helper instance.
    /// </summary>
    private int _lastPlayerLevelEventSent = -1;

    public DoBattleHelper() { }

    /// <summary>
    /// Main entry point for a finished battle. It rebuilds BattleResult from the response,
    /// snapshots and overwrites player and unit leveling, applies awards to the wallet, roster,
    /// runes and gear, updates PvP, event or map progress by battleMode, and syncs server timers.
    /// An early return (no actions, unknown nexus map, unknown roster unit) leaves every later step
    /// unapplied for that call.
    /// </summary>
    public void UpdateDomain(BattleRequest request, BattleResponse response, BattleMode battleMode = BattleMode.NONE)
    {
        // A response with no actions is treated as no battle. The result is reset, and player,
        // wallet and rewards are left untouched.
        if (response.Result.Action.Count <= 0)
        {
            _domain.ResetBattleResult();
            return;
        }
        _domain.BattleResult.Id = response.Result.Id;
        _domain.BattleResult.Result = response.Result.Outcome;
        _domain.BattleResult.ResultReason = response.Result.OutcomeReason;

        // The opponent is built here, before the equipped-rune lookups below, because the enemy
        // unit runes resolve their units through this opponent's unit list.
        _domain.BattleResult.Opponent = convertSquadAndUnitsToOpponentsDO(response.Result.EnemySquad, response.Result.EnemyUnit);
        _domain.BattleResult.RateThisApp = response.Result.RateThisApp;

        _domain.BattleResult.CanRequestAlly = response.Result.CanRequestAlly;

        _domain.BattleResult.XpRuneBonus = response.Result.XpRuneBonus;
        _domain.BattleResult.XpBannerAwardBonus = response.Result.XpBannerAwardBonus;
        _domain.BattleResult.TrophyBannerAwardBonus = response.Result.TrophyBannerAwardBonus;

        _domain.BattleResult.Runes.Clear();
        // Only the player's runes pass true, so only they can produce rune-drop telemetry (and
        // only in PVE).
        _domain.BattleResult.Runes.AddRange(CreateRuneDOs(response.Result.Rune, true, battleMode));

        _domain.BattleResult.EnemyRunes.Clear();
        _domain.BattleResult.EnemyRunes.AddRange(CreateRuneDOs(response.Result.EnemyRune, false));
        
        _domain.BattleResult.UnitRunes.Clear();
        // Player equipped runes resolve units from the roster, while enemy ones at the next step
        // resolve from the opponent built above. Unresolved units are skipped inside
        // CreateUnitRuneDOs.
        _domain.BattleResult.UnitRunes.AddRange(CreateUnitRuneDOs(response.Result.UnitEquippedRune, _domain.Roster.GetUnitByUuid));

        _domain.BattleResult.UnitEnemyRunes.Clear();
        _domain.BattleResult.UnitEnemyRunes.AddRange(CreateUnitRuneDOs(response.Result.EnemyUnitEquippedRune, _domain.BattleResult.Opponent.GetUnitByUuid));

        if (response.Result.LossOffer != null)
        {
            _domain.BattleResult.LossOfferInterstitialId = response.Result.LossOffer.InterstitialId;
        }
        else
        {
            _domain.BattleResult.LossOfferInterstitialId = null;
        }

        // The timeline is cleared first so a previous battle's actions never mix with this one's.
        // Actions are converted in server order.
        _domain.BattleResult.BattleTimeline.Clear();
        foreach (var action in response.Result.Action)
        {
            var battleAction = convertBattleActionToDO(action);
            _domain.BattleResult.BattleTimeline.Add(battleAction);
        }

        // Captures the player's XP, level and energy and stamina maxima before any of them are
        // overwritten below. The leveling screen compares these pre values with the post values.
        _domain.SetLevelingDO(new LevelingDO()
        {
            PlayerXpPre = _domain.Player.Xp,
            PlayerLevelPre = _domain.Player.Level,
            PlayerEnergyMaxPre = _domain.Player.EnergyMax,
            PlayerStaminaMaxPre = _domain.Player.StaminaMax
        });

        // The chained assignment stores the server level both on the player and as the leveling
        // post value, and the next line does the same for XP.
        _domain.Player.Level = _domain.Leveling.PlayerLevelPost = response.Result.PlayerLevel;
        _domain.Player.Xp = _domain.Leveling.PlayerXpPost = response.Result.PlayerXp;
        _domain.Player.LevelMinXp = response.Result.PlayerCurrentLevelXp;
        _domain.Player.LevelMaxXp = response.Result.PlayerNextLevelXp;

        if (_domain.Player.LevelMinXp == _domain.Player.LevelMaxXp)
        {
            // Tell the buddy card how much XP to show.
            _domain.Player.Xp = _domain.Player.LevelMaxXp;
        }

        NexusMapDO nexus = null;

        // Only PVP writes trophies and trophy delta onto the player. PVP_EVENT writes the same
        // response fields into the active event's banners instead.
        if (battleMode == BattleMode.PVP)
        {
            _domain.Player.Trophies = response.Result.PlayerTrophies;
            _domain.Player.TrophyDelta = response.Result.TrophiesDelta;
        }
        else if (battleMode == BattleMode.PVP_EVENT)
        {
            GameEventDO currentEvent = _domain.GameEvents.CurrentActiveEvent;
            if (currentEvent != null)
            {
                // PreviousMaxBanners keeps the old maximum so the delta against the new
                // PlayerMaxBanners can still be shown.
                currentEvent.PreviousMaxBanners = currentEvent.MaxBanners;
                currentEvent.Banners = response.Result.PlayerTrophies;
                currentEvent.MaxBanners = response.Result.PlayerMaxBanners;
                currentEvent.BannerDelta = response.Result.TrophiesDelta;
                _synergyProxy.SendGameTelemetryEvent(
                    (int)SynergyTrackingEventType.Synergy_Event_BannerEarned,
                    SynergyTrackingEventKey.Category, _domain.GameEvents.CurrentActiveEvent.Banners.ToString(),
                    SynergyTrackingEventKey.Label, currentEvent.Id,
                    SynergyTrackingEventKey.Category, _domain.Player.Level.ToString());
            }
            else
            {
                Log.Error("Not able to update the game event banners because there's no current event");
            }
            
            // A positive banner award bonus from an event battle is also added to the player's
            // trophy count.
            if (_domain.BattleResult.TrophyBannerAwardBonus > 0)
            {
                _domain.Player.Trophies += _domain.BattleResult.TrophyBannerAwardBonus;
            }
        }
        else if (battleMode == BattleMode.PVE_NEXUS)
        {
            // The nexus map is found by event id and target id from the request. If none matches,
            // the method returns here, so no wallet, reward, leveling or timer updates happen for
            // this response.
            nexus = _domain.NexusMapEventCollection.FindNexusMap(request.EventId, request.TargetId);
            if (nexus == null)
            {
                this.LogError("Received loot for map id that doesn't exist.  Event ID: " + request.EventId + " Map ID: " + request.TargetId);
                return;
            }

            // Progress counts each full completion as 100 plus the percentage of steps done,
            // counting this battle when it was won. Example: completed twice, 3 steps done, a win,
            // NodeCount 8, gives 200 + round(4 / 8 * 100) = 250. The 1f/0f literal makes the
            // division floating point.
            var progress = nexus.NumberOfTimesCompleted * 100 +
                Mathf.RoundToInt((nexus.NumberOfCompletedSteps + (response.Result.Outcome == Protos.Outcome.WIN ? 1f : 0f)) / nexus.NodeCount * 100f);

            var nexusProgress = string.Format("{0},{1}", request.PveNodeStep, request.TargetId);
            _synergyProxy.SendGameTelemetryEvent((int)SynergyTrackingEventType.Synergy_Nexus_NodeEnd,
                SynergyTrackingEventKey.Category, nexusProgress,
                SynergyTrackingEventKey.Quantity, progress.ToString(),
                SynergyTrackingEventKey.Category, (response.Result.Outcome == Protos.Outcome.WIN ? "1" : "0"));

            // Tallies the drops of this battle for the node-drop event. Units, runes and gear
            // count one per occurrence under a prefixed key, while items sum their quantities
            // under the bare id. Level-up bonus awards are left out.
            var drops = new Dictionary<string, int>();
            foreach (var prize in response.Result.BattleAward)
            {
                // The reason code arrives as a string, so it is compared against the enum member's
                // name.
                if (prize.ReasonCode == CurrencyRewardDO.RewardReasonCode.PLAYER_LEVEL_UP_BONUS.ToString())
                {
                    continue;
                }

                foreach (var unit in prize.Unit)
                {
                    int currentDrop = 0;

                    var unitRewardKey = UNIT_REWARD_TELEMETRY_PREFIX + unit.DefinitionId;
                    drops.TryGetValue(unitRewardKey, out currentDrop);

                    drops[unitRewardKey] = currentDrop + 1;
                }

                foreach (var rune in prize.Rune)
                {
                    int currentDrop = 0;

                    var runeAwardKey = RUNE_REWARD_TELEMETRY_PREFIX + rune.RuneDefId;
                    drops.TryGetValue(runeAwardKey, out currentDrop);

                    drops[runeAwardKey] = currentDrop + 1;
                }

                foreach (var gear in prize.Gear)
                {
                    int currentDrop = 0;

                    var gearAwardKey = GEAR_REWARD_TELEMETRY_PREFIX + gear.GearDefId;
                    drops.TryGetValue(gearAwardKey, out currentDrop);

                    drops[gearAwardKey] = currentDrop + 1;
                }

                foreach (var item in prize.Item)
                {
                    int currentDrop = 0;
                    drops.TryGetValue(item.Id.ToString(), out currentDrop);
                    // Items add their quantity rather than 1. An item id 3 awarded 50 then 25 ends
                    // at 75.
                    drops[item.Id.ToString()] = item.Quantity + currentDrop;
                }
            }

            // Keys and values come from the same unchanged dictionary, whose Keys and Values
            // enumerate in matching order, so the two comma-separated lists line up. Example: unit
            // 7 dropped twice and item 3 with quantity 50 give "H-7, 3" and "2, 50".
            var dropKeyBuilder = new StringBuilder();
            foreach (var key in drops.Keys)
            {
                if (dropKeyBuilder.Length == 0)
                {
                    dropKeyBuilder.Append(key);
                }
                else
                {
                    dropKeyBuilder.AppendFormat(", {0}", key);
                }
            }

            var dropValueBuilder = new StringBuilder();
            foreach (var val in drops.Values)
            {
                if (dropValueBuilder.Length == 0)
                {
                    dropValueBuilder.Append(val);
                }
                else
                {
                    dropValueBuilder.AppendFormat(", {0}", val);
                }
            }

            _synergyProxy.SendGameTelemetryEvent((int)SynergyTrackingEventType.Synergy_Nexus_NodeDrop,
                SynergyTrackingEventKey.Category, string.Format("{0},{1}", request.PveNodeStep, request.TargetId),
                SynergyTrackingEventKey.Category, dropKeyBuilder.ToString(),
                SynergyTrackingEventKey.Quantity, dropValueBuilder.ToString());
        }

        // Set for every mode, including PVE, where the server value is simply copied through.
        _domain.BattleResult.TrophyDelta = response.Result.TrophiesDelta;

        // When a nexus battle reports delayed loot, the inventory goes into the escrow wallet and
        // WalletChanged is not raised. Every other case updates the live wallet and notifies.
        if (nexus != null && response.Result.AwardDelayedLoot)
        {
            PlayerDO.UpdateWalletFromInventory(_domain.Player.EscrowWallet, response.Result.PlayerInventory);
        }
        else
        {
            PlayerDO.UpdateWalletFromInventory(_domain.Player.Wallet, response.Result.PlayerInventory);
            _domain.Player.WalletChanged();
        }

        // Fresh reward lists are created per call, so rewards from a previous battle never carry
        // over.
        _domain.BattleResult.UnitRewards = new List<UnitDO>();
        _domain.BattleResult.RuneRewards = new List<RuneDO>();
        _domain.BattleResult.GearRewards = new List<GearDO>();
        _domain.BattleResult.EventBannerAchievementAwards = new List<GameEventAwardDO>();
        _missionsHelper.UpdateMissionsFromProto(response.Result.Achievement);

        // Delayed rewards are cleared only when the server says delayed loot applies, and the loop
        // below then refills them from this response's delayed awards.
        if (nexus != null && response.Result.AwardDelayedLoot)
        {
            nexus.DelayedRewards.Clear();
        }

        // Pre proto where there is more than 1 of the rewards unit, rune, gear reset those in battle result.
        foreach (var award in response.Result.BattleAward)
        {
            // Delayed nexus awards are only stored on the map and skip all the reward processing
            // below, so they never reach the roster, runes, gear or reward lists here.
            if (battleMode == BattleMode.PVE_NEXUS && award.Delayed)
            {
                if (nexus != null)
                {
                    nexus.DelayedRewards.AddRewards(award);
                }
                continue;
            }

            CurrencyRewardDO.RewardReasonCode internalAwardReasonCode = CurrencyRewardDO.RewardReasonCode.SILENT;
            // Enum.IsDefined with a string matches member names exactly. Codes not defined in the
            // enum stay SILENT, are logged, and fall through to the general battle-award branch.
            if(Enum.IsDefined(typeof(CurrencyRewardDO.RewardReasonCode), award.ReasonCode))
            {
                internalAwardReasonCode = (CurrencyRewardDO.RewardReasonCode)Enum.Parse(typeof(CurrencyRewardDO.RewardReasonCode), award.ReasonCode);
            }
            else
            {
                this.Log("Reason code: " + award.ReasonCode + " not mapped to RewardReasonCode");
            }

            if (internalAwardReasonCode == CurrencyRewardDO.RewardReasonCode.SLOT_AWARD)
            {
                if (award.Item.Count == 0)
                {
                    this.LogWarning("A battle award of type SLOT_AWARD was received, but no items were included.");
                    continue;
                }

                // GetHashCode on an enum value returns its underlying integer, so this compares
                // the protocol item id with the CurrencyEnum member. Only the first item of the
                // award is checked and used.
                if (award.Item[0].Id != CurrencyEnum.Slot.GetHashCode())
                {
                    this.LogWarning("Unexpected item of type " + award.Item[0].Id + " received for SLOT_AWARD.");
                    continue;
                }

                // The unlocked-squad count grows by the item's quantity. The telemetry that
                // follows reports the new count minus one.
                _domain.Squads.SetNumberOfUnlockedSquads(_domain.Squads.NumberOfUnlockedSquads + award.Item[0].Quantity, SquadCollectionDO.SlotUnlockMethodType.LevelUp);
                _synergyProxy.SendRequiredTelemetryEvent(
                    (int)SynergyTrackingEventType.Synergy_AddSquadSlot,
                    SynergyTrackingEventKey.Quantity, "0",
                    SynergyTrackingEventKey.Category, (_domain.Squads.NumberOfUnlockedSquads - 1).ToString(),
                    SynergyTrackingEventKey.Category, "SquadSlot");
            }
            else if (internalAwardReasonCode == CurrencyRewardDO.RewardReasonCode.RESOURCE_MAX_INCREASE)
            {
                // Raises the stamina and energy maxima by the awarded quantities. Other item ids
                // in this award are ignored.
                foreach (var awarded in award.Item)
                {
                    if (awarded.Id == CurrencyEnum.Stamina_Max.GetHashCode())
                    {
                        _domain.Player.StaminaMax += awarded.Quantity;
                    }
                    else if (awarded.Id == CurrencyEnum.Energy_Max.GetHashCode())
                    {
                        _domain.Player.EnergyMax += awarded.Quantity;
                    }
                }
            }
            else if (internalAwardReasonCode == CurrencyRewardDO.RewardReasonCode.EVENT_BANNER_ACHIEVEMENT_AWARD)
            {
                // Each banner achievement becomes one GameEventAwardDO holding its banner
                // threshold and everything it grants. The list is sorted by threshold after the
                // loop.
                GameEventAwardDO eventBannerAchievement = new GameEventAwardDO();
                try
                {
                    // ReasonDetail carries the banner threshold as text. A non-numeric or
                    // out-of-range value throws, which is caught below and leaves the threshold at
                    // 0.
                    eventBannerAchievement.Banners = Convert.ToInt32(award.ReasonDetail);
                }
                catch (Exception e)
                {
                    Log.Error("Unable to convert banner achievement award's reason detail of " + award.ReasonDetail + " to an int: " + e.ToString());
                    eventBannerAchievement.Banners = 0;
                }

                // add the non-unit / non-rune currency awards
                foreach (var awarded in award.Item)
                {
                    CurrencyRewardDO currencyAward = new CurrencyRewardDO();
                    currencyAward.CurrencyType = awarded.Id;
                    currencyAward.Quantity = awarded.Quantity;

                    bool isNexusKey = _domain.NexusKeyDefinitions.GetKeyDefinition(awarded.Id) != null;
                    bool isPackVoucher = _domain.PackVoucherDefinitions.GetVoucherDefinition(awarded.Id) != null;
                    // Only nexus keys, pack vouchers, energy, stamina and beacons are accepted as
                    // currency here. Any other item is logged and skipped, and sends no telemetry.
                    if (!isNexusKey && !isPackVoucher
                        && awarded.Id != CurrencyEnum.Energy.GetHashCode()
                        && awarded.Id != CurrencyEnum.Stamina.GetHashCode()
                        && awarded.Id != CurrencyEnum.Beacon.GetHashCode())
                    {
                        this.LogWarning("Unexpected item of type " + awarded.Id + " received for EVENT_BANNER_ACHIEVEMENT_AWARD.");
                        continue;
                    }

                    eventBannerAchievement.Awards.Add(currencyAward);

                    SendAwardTelemetry(battleMode, awarded, award.ReasonCode);
                }

                // add the unit rewards
                foreach (var unitPO in award.Unit)
                {
                    UnitDO unit = UnitUtil.CreateUnitDO(unitPO);
                    eventBannerAchievement.UnitAwards.Add(unit);
                    _domain.Roster.AddUnit(unit, true);
                }

                // add the rune rewards
                foreach (var runePO in award.Rune)
                {
                    RuneDO rune = new RuneDO() { UUID = runePO.Id, DefinitionId = runePO.RuneDefId, ExpireTime = runePO.ExpireTime, InventoryExpireTime = runePO.InventoryExpireTime };

                    eventBannerAchievement.RuneAwards.Add(rune);

                    _domain.Runes.AddRune(rune);
                }

                foreach (var gearPO in award.Gear)
                {
                    GearDO gear = GearUtil.CreateGearDO(gearPO);
                    eventBannerAchievement.GearAwards.Add(gear);
                    _domain.GearList.AddGear(gear);
                }

                _domain.BattleResult.EventBannerAchievementAwards.Add(eventBannerAchievement);
            }
            else
            {   // Battle Awards
                // add currency rewards
                foreach (var awarded in award.Item)
                {
                    // Each item becomes a currency reward tagged with the parsed reason and
                    // ReasonDetail. Where it is stored depends on the reason: crit and
                    // opposing-faction awards are keyed by ReasonDetail, surviving-unit awards go
                    // to their own list, and all others go to the general currency list.
                    CurrencyRewardDO currencyAward = new CurrencyRewardDO();
                    currencyAward.CurrencyType = awarded.Id;
                    currencyAward.Quantity = awarded.Quantity;
                    currencyAward.RewardReason = internalAwardReasonCode;
                    currencyAward.RewardDetail = award.ReasonDetail;

                    if (internalAwardReasonCode == CurrencyRewardDO.RewardReasonCode.CRIT_AWARD)
                    {
                        try
                        {
                            // Any exception from adding under ReasonDetail is logged. That item is
                            // left out of the keyed collection, while its telemetry below is still
                            // sent.
                            _domain.BattleResult.Opponent.CritRewards.Add(award.ReasonDetail, currencyAward);
                        }
                        catch (Exception e)
                        {
                            this.LogWarning("Could not add crit award to the dictionary. Error: " + e.Message);
                        }
                    }
                    else if (internalAwardReasonCode == CurrencyRewardDO.RewardReasonCode.OPPOSING_FACTION_HIT_AWARD)
                    {
                        try
                        {
                            _domain.BattleResult.Opponent.OpposingFactionRewards.Add(award.ReasonDetail, currencyAward);
                        }
                        catch (Exception e)
                        {
                            this.LogWarning("Could not add opposing faction award to the dictionary. Error: " + e.Message);
                        }
                    }
                    else if (internalAwardReasonCode == CurrencyRewardDO.RewardReasonCode.SURVIVING_UNIT_AWARD)
                    {
                        _domain.BattleResult.Opponent.SurvivingUnitRewards.Add(currencyAward);
                    }
                    else
                    {
                        _domain.BattleResult.Opponent.CurrencyRewards.Add(currencyAward);

                        // Only general currency rewards are checked against the nexus key
                        // definitions for the key-earned event. Crit, faction and surviving-unit
                        // awards are not checked.
                        NexusKeyDefinitionDO key = _domain.NexusKeyDefinitions.GetKeyDefinition(currencyAward.CurrencyType);
                        if (key != null)
                        {
                            _synergyProxy.SendGameTelemetryEvent(
                                (int)SynergyTrackingEventType.Synergy_Nexus_Key_Earned,
                                SynergyTrackingEventKey.Category, currencyAward.CurrencyType.ToString(),
                                SynergyTrackingEventKey.Category, battleMode.ToString(),
                                SynergyTrackingEventKey.Category, currencyAward.Quantity.ToString());
                        }
                    }

                    SendAwardTelemetry(battleMode, awarded, award.ReasonCode);
                }

                // These flags are OR-ed across every award in the response. Once one award sets
                // them they stay true for the rest of this opponent, which was built fresh earlier
                // in this method.
                _domain.BattleResult.Opponent.ContainsMasteryReward = _domain.BattleResult.Opponent.ContainsMasteryReward ||
                    internalAwardReasonCode == CurrencyRewardDO.RewardReasonCode.PVE_NODE_COMPLETION ||
                    internalAwardReasonCode == CurrencyRewardDO.RewardReasonCode.PVE_NODE_MASTERY;
                _domain.BattleResult.Opponent.ContainsCompletionReward = _domain.BattleResult.Opponent.ContainsCompletionReward ||
                    internalAwardReasonCode == CurrencyRewardDO.RewardReasonCode.PVE_NODE_FIRST_WIN;

                // add the unit rewards
                foreach (var unitPO in award.Unit)
                {
                    UnitDO unit = UnitUtil.CreateUnitDO(unitPO);
                    _domain.BattleResult.UnitRewards.Add(unit);
                    _domain.Roster.AddUnit(unit, true);
                }

                // add the rune rewards
                foreach (var runePO in award.Rune)
                {
                    RuneDO rune = new RuneDO() { UUID = runePO.Id, DefinitionId = runePO.RuneDefId, ExpireTime = runePO.ExpireTime, InventoryExpireTime = runePO.InventoryExpireTime };

                    _domain.BattleResult.RuneRewards.Add(rune);

                    _domain.Runes.AddRune(rune);
                }

                foreach (var gearPO in award.Gear)
                {
                    GearDO gear = GearUtil.CreateGearDO(gearPO);
                    _domain.BattleResult.GearRewards.Add(gear);
                    _domain.GearList.AddGear(gear);
                }
            }
        }

        // Orders banner achievements by ascending banner threshold, so they are listed from the
        // lowest tier to the highest.
        _domain.BattleResult.EventBannerAchievementAwards.Sort((a1, a2) => a1.Banners.CompareTo(a2.Banners));

        // Each unit returned from battle must already be in the roster. A missing one logs an
        // error and returns, so the replay award, battle tips, timers and squad telemetry below
        // are not applied.
        foreach (Protos.Unit unit in response.Result.Unit)
        {
            var localUnit = _domain.Roster.GetUnitByUuid(unit.Id);
            if (localUnit == null)
            {
                this.LogError("UUID of unit in battle not found in Roster " + unit.Id);
                return;
            }

            // add back in any potion-granted HP/power
            unit.Health += localUnit.FortifyTable.CalculateBonusHealth();
            unit.Power += localUnit.FortifyTable.CalculateBonusPower();

            // Pre stats are read from the local unit before it is overwritten at the end of this
            // loop, which is why the copy-back comes last.
            _domain.Leveling.Units.Add(new UnitLevelingDO()
            {
                id = unit.Id,
                post = new UnitLevelingStatsDO()
                {
                    definition_id = unit.DefinitionId,
                    health = unit.Health,
                    level = unit.Level,
                    power = unit.Power,
                    xp = unit.Xp,
                    unitDef = _domain.UnitDefinitions.FindUnitDefinition(unit.DefinitionId)
                },
                pre = new UnitLevelingStatsDO()
                {
                    definition_id = localUnit.UnitDefinitionId,
                    health = localUnit.Health,
                    level = localUnit.Level,
                    power = localUnit.Power,
                    xp = localUnit.Xp,
                    unitDef = _domain.UnitDefinitions.FindUnitDefinition(localUnit.UnitDefinitionId)
                }
            });

            // XP gain and level delta are the server values minus the local pre-battle values.
            // Example: local XP 120 and server XP 180 give a gain of 60.
            var unitXpGain = unit.Xp - localUnit.Xp;
            var unitLevelDelta = unit.Level - localUnit.Level;
            _synergyProxy.SendGameTelemetryEvent((int)SynergyTrackingEventType.Synergy_LevelingHero_Iterate,
                SynergyTrackingEventKey.Category, localUnit.UnitDef.Id.ToString(),
                SynergyTrackingEventKey.Category, localUnit.Level.ToString(),
                SynergyTrackingEventKey.Quantity, unitXpGain.ToString());
            if (unitLevelDelta > 0)
            {
                // The level-up event reports the pre-battle level and how many levels were gained.
                // The completion event after it reports the new level.
                _synergyProxy.SendGameTelemetryEvent((int)SynergyTrackingEventType.Synergy_LevelingHero_LevelUp,
                    SynergyTrackingEventKey.Category, localUnit.UnitDef.Id.ToString(),
                    SynergyTrackingEventKey.Category, localUnit.Level.ToString(),
                    SynergyTrackingEventKey.Category, unitLevelDelta.ToString());
            }
            _synergyProxy.SendGameTelemetryEvent((int)SynergyTrackingEventType.Synergy_LevelingHero_Completion,
            	SynergyTrackingEventKey.Category, localUnit.UnitDef.Id.ToString(),
            	SynergyTrackingEventKey.Category, unit.Level.ToString(),
            	SynergyTrackingEventKey.Category, localUnit.UnitDef.PromotionLevel.ToString());

            localUnit.Xp = unit.Xp;
            localUnit.Health = unit.Health;
            localUnit.Power = unit.Power;
            localUnit.UnitDefinitionId = unit.DefinitionId;
            localUnit.Level = unit.Level;
        }

        // Reads the first matchmaking opponent, so at least one entry must exist. That opponent's
        // replay trophy values and replay currency rewards are replaced from this response.
        OpponentsDO opponent = _domain.Matchmaking.Opponents[0];
        opponent.Opponent.TrophiesGain = response.Result.ReplayTrophiesGain;
        opponent.Opponent.TrophiesLost = response.Result.ReplayTrophiesLoss;

        if (response.Result.ReplayAward != null)
        {
            // The reward list is replaced, not appended to, and only when a replay award is
            // present. Otherwise the earlier rewards are kept.
            opponent.CurrencyRewards = new List<CurrencyRewardDO>(response.Result.ReplayAward.Item.Count);
            foreach (var item in response.Result.ReplayAward.Item)
            {
                CurrencyRewardDO reward = new CurrencyRewardDO()
                {
                    CurrencyType = item.Id,
                    Quantity = item.Quantity
                };
                opponent.CurrencyRewards.Add(reward);
            }
        }

        _domain.BattleResult.UnitBattleDataCollection.Populate(response.Result.UnitBattleData);

        _domain.BattleResult.BattleTips.Clear();
        foreach (var battleTip in response.Result.BattleTip)
        {
            _domain.BattleResult.BattleTips.Add(new BattleTipDO { Key = battleTip.Key });
        }

        // Sends the level-completion event only when the level differs from the last one sent by
        // this instance. Repeated battles at the same level report it once, and level 0 is never
        // reported.
        if (_domain.Player != null && this._domain.Player.Level > 0 && this._lastPlayerLevelEventSent != this._domain.Player.Level)
        {
            this._lastPlayerLevelEventSent = this._domain.Player.Level;
            _synergyProxy.SendRequiredTelemetryEvent((int)SynergyTrackingEventType.Synergy_Level_Completion,
                SynergyTrackingEventKey.Label, null,
                SynergyTrackingEventKey.Category, this._lastPlayerLevelEventSent.ToString(),
                SynergyTrackingEventKey.Label, string.Empty);
        }

        // Effects are cleared every time, so a response without effects leaves the list empty.
        // Each effect's type string is parsed with HEALTH given as the default.
        _domain.BattleResult.GameChangerEffects.Clear();
        if (response.Result.GameChangerEffect != null)
        {
            foreach (var responseEffect in response.Result.GameChangerEffect)
            {
                BattleResultGameChangerDO effect = new BattleResultGameChangerDO();
                effect.EffectType = EnumUtil.Parse(responseEffect.Type, GameChangerEffectType.HEALTH);
                effect.EffectValue = responseEffect.EffectValue;
                effect.EffectValueDesc = responseEffect.EffectValueDescription;
                effect.PlayerIds = responseEffect.PlayerItemTargetId;
                effect.EnemyIds = responseEffect.EnemyItemTargetId;

                _domain.BattleResult.GameChangerEffects.Add(effect);
            }
        }

        foreach (Protos.GalleryEntry entry in response.Result.GalleryEntry)
        {
            // The gallery entry id is a numeric string used as the key into the unit definitions.
            // int.Parse throws if it is not numeric.
            UnitDefinitionDO unitDef = _domain.UnitDefinitions.UnitDefinitions[int.Parse(entry.Id)];
            unitDef.ProcessGalleryEntry(entry, false);
        }

        bool playerWins = response.Result.Outcome == Protos.Outcome.WIN;

        if (battleMode == BattleMode.PVE)
        {
            MapStatusDO mapStatus = _domain.PVEStatus.GetMapById(request.TargetId);
            // PveNodeStep counts from 1 while the node index counts from 0, so step 3 reads index
            // 2. The node's Wins are read before this battle is recorded, which the checks below
            // rely on.
            MapNodeDO mapNode = (MapNodeDO)mapStatus.GetNodeAtIndex(request.PveNodeStep - 1);

            bool isFinalNode = mapNode.Step == mapStatus.NodeCount;
            // First defeat means a win on a node with no earlier wins. Mastery is reached when
            // this win makes Wins equal WinsToMaster; with WinsToMaster 3, a win at Wins 2 masters
            // the node. The final node never triggers the progress animation.
            bool hasBeenDefeated = playerWins && mapNode.Wins == 0;
            bool hasJustBeenMastered = playerWins && mapNode.Wins == (mapNode.WinsToMaster - 1);
            _battleMapContext.SetHasPendingProgressAnimation(!isFinalNode && (hasBeenDefeated || hasJustBeenMastered));

            // When the map has a grind node, the node before it counts as the pre-final one. With
            // NodeCount 10 and a grind node, step 9 qualifies, and without one, step 10 does.
            bool isPreFinalNode = mapNode.Step == (mapStatus.NodeCount - (mapStatus.GrindNode != null ? 1 : 0));
            if (isPreFinalNode && hasBeenDefeated)
            {
                _battleMapContext.SetHasPendingGuideDialog(true);
            }
        }
        else if (battleMode == BattleMode.PVE_NEXUS)
        {
            if (nexus != null)
            {
                // The first battle on an uncommitted map commits it and, for unlockable run-gated
                // events, spends one of the remaining runs. Later battles on the same map spend
                // nothing.
                if (!nexus.Committed)
                {
                    nexus.Committed = true;

                    NexusMapEventDO nexusEvent = nexus.NexusEvent;
                    if (nexusEvent.IsUnlockableAndRunGated)
                    {
                        nexusEvent.RemainingRuns--;
                    }
                }

                // The map is flagged for reset only when the selected node costs potions and the
                // battle was lost. A win or a free node clears the flag.
                nexus.Reset = nexus.SelectedNode.PotionCost > 0 && response.Result.Outcome == Protos.Outcome.LOSE;

                bool isFinalNode = request.PveNodeStep == nexus.NodeCount;
                _nexusContext.SetHasPendingProgressAnimation(!isFinalNode && playerWins);
            }
        }

        // Both regen timers and the shared server clock take the same server timestamp from the
        // response.
        _staminaUpdater.ServerUpdatedValue(response.Result.CurrentServerTime, response.Result.StaminaFullTime);
        _energyUpdater.ServerUpdatedValue(response.Result.CurrentServerTime, response.Result.EnergyFullTime);

        _timeInfo.UpdateServerTimestamp(response.Result.CurrentServerTime);

        // Squad telemetry uses the squad at the request's index, the whole roster for lookup, and
        // the opponent built earlier in this call.
        SendBattleResultSquadTelemetry(_domain.Squads.GetSquadAtIndex(request.SquadIndex), _domain.Roster.Units, _domain.BattleResult.Opponent.OpponentSquads, _domain.BattleResult.Opponent.OpponentUnits, _domain.BattleResult.Result, battleMode, request.EventId);
    }

    /// <summary>
    /// Sends an economy-earn event only for stamina and energy items, and only in PVE, PVP or
    /// PVP_EVENT battles. PVE adds the current map id and selected step as context, and the PvP
    /// modes send an empty string.
    /// </summary>
    private void SendAwardTelemetry(BattleMode battleMode, Protos.InventoryItem item, string reasonCode)
    {
        SynergyTrackingEventType type = (SynergyTrackingEventType)INVALID_EVENT_TYPE;
        if (item.Id == CurrencyEnum.Stamina.GetHashCode())
        {
            type = SynergyTrackingEventType.Synergy_Economy_Earn_Stamina;
        }
        else if (item.Id == CurrencyEnum.Energy.GetHashCode())
        {
            type = SynergyTrackingEventType.Synergy_Economy_Earn_Energy;
        }

        if ((int)type != INVALID_EVENT_TYPE)
        {
            switch (battleMode)
            {
                case BattleMode.PVE:
                    _synergyProxy.SendRequiredTelemetryEvent((int) type,
                        SynergyTrackingEventKey.Quantity, item.Quantity.ToString(),
                        SynergyTrackingEventKey.Category, reasonCode,
                        SynergyTrackingEventKey.Category, _domain.PVEStatus.CurrentMap.Id + ":" + _domain.PVEStatus.CurrentMap.SelectedStep);
                    break;
                case BattleMode.PVP:
                case BattleMode.PVP_EVENT:
                    _synergyProxy.SendRequiredTelemetryEvent((int) type,
                        SynergyTrackingEventKey.Quantity, item.Quantity.ToString(),
                        SynergyTrackingEventKey.Category, reasonCode,
                        SynergyTrackingEventKey.Category, "");
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Loads a replay into BattleReplay, gives its timeline to BattleResult, and enters the
    /// matchmaking screen with battleMode REPLAY. Unlike UpdateDomain, an empty replay returns
    /// without clearing anything.
    /// </summary>
    public void UpdateReplayDomain(BattleReplayRequest request, BattleReplayResponse response)
    {
        if (response.BattleReplay.Action.Count <= 0)
        {
            return;
        }

        _domain.BattleReplay.BattleTimeline.Clear();
        _domain.BattleReplay.Id = request.BattleId;
        _domain.BattleReplay.Result = response.BattleReplay.Outcome;
        _domain.BattleReplay.ResultReason = response.BattleReplay.OutcomeReason;

        _domain.BattleReplay.AllySide = convertSquadAndUnitsToOpponentsDO(response.BattleReplay.AllySquad, response.BattleReplay.AllyUnit);
        _domain.BattleReplay.EnemySide = convertSquadAndUnitsToOpponentsDO(response.BattleReplay.EnemySquad, response.BattleReplay.EnemyUnit);
        _domain.BattleReplay.Runes.Clear();
        _domain.BattleReplay.Runes.AddRange(CreateRuneDOs(response.BattleReplay.Rune, false));
        _domain.BattleReplay.EnemyRunes.Clear();
        _domain.BattleReplay.EnemyRunes.AddRange(CreateRuneDOs(response.BattleReplay.EnemyRune, false));
        // The matchmaking screen reads the replayed opponent's runes (and guild) from its side's player.
        _domain.BattleReplay.EnemySide.Opponent = new OpponentPlayer() { Runes = _domain.BattleReplay.EnemyRunes };

        _domain.BattleReplay.UnitBattleDataCollection.Populate(response.BattleReplay.UnitBattleData);
        foreach (var action in response.BattleReplay.Action)
        {
            var battleAction = convertBattleActionToDO(action);
            _domain.BattleReplay.BattleTimeline.Add(battleAction);
        }

        //Make sure the domain is ready to merge into an actual battlemap screen
        _domain.BattleResult.BattleTimeline = _domain.BattleReplay.BattleTimeline;

        // The matchmaking state reads battleMode from this table to know it is showing a replay.
        Hashtable param = new Hashtable();
        param.Add("battleMode", BattleMode.REPLAY);
        _stateController.EnterState<BattleMatchmakingScreenState>(param, BusyOverlay.BusyOverlayMode.disabled, 0f, "CLICKCATCHER_WAIT");
    }

    /// <summary>
    /// Converts one protocol action into its domain form, copying the targets with their stat
    /// deltas. Target runes keep only their definition id.
    /// </summary>
    private BattleActionDO convertBattleActionToDO(Protos.BattleAction action)
    {
        BattleActionDO battleAction = new BattleActionDO();
        battleAction.ActionId = action.ActionId;
        battleAction.AbilityId = action.AbilityId;
        battleAction.UnitId = action.UnitId;
        battleAction.Crit = action.Crit;

        //Unit attack plays attack animation based on response from this flag on server. 
        // Need to check this field before play each action.
        battleAction.ReplayAttackAnimation = action.ReplayAttack;

        foreach (Protos.Target target in action.Target)
        {
            BattleTargetDO battleTarget = new BattleTargetDO();
            battleTarget.UnitId = target.TargetUnitId;
            battleTarget.HealthDelta = target.HealthDelta;
            battleTarget.PowerDelta = target.PowerDelta;
            battleTarget.InitiativeDelta = target.InitiativeDelta;
            battleTarget.HealthFactionDelta = target.HealthFactionDelta;

            foreach (Protos.Rune rune in target.Rune)
            {
                battleTarget.Runes.Add(new RuneDO() { DefinitionId = rune.RuneDefId });
            }

            battleAction.Targets.Add(battleTarget);
        }
        // Each known protocol ailment maps to the same-named client value. Values not listed in
        // the switch are dropped without a log.
        foreach (Protos.StatusAilments statusAilment in action.Ailment)
        {
            switch (statusAilment)
            {
                case Protos.StatusAilments.POISONED:
                    battleAction.GlobalStatusAilments.Add(StatusAilments.POISONED);
                    break;
                case Protos.StatusAilments.UNPOISONED:
                    battleAction.GlobalStatusAilments.Add(StatusAilments.UNPOISONED);
                    break;
                case Protos.StatusAilments.STUNNED:
                    battleAction.GlobalStatusAilments.Add(StatusAilments.STUNNED);
                    break;
                case Protos.StatusAilments.UNSTUNNED:
                    battleAction.GlobalStatusAilments.Add(StatusAilments.UNSTUNNED);
                    break;
                case Protos.StatusAilments.BURNING:
                    battleAction.GlobalStatusAilments.Add(StatusAilments.BURNING);
                    break;
                case Protos.StatusAilments.UNBURNING:
                    battleAction.GlobalStatusAilments.Add(StatusAilments.UNBURNING);
                    break;

            }
        }

        return battleAction;
    }

    /// <summary>
    /// Builds a fresh opponent from a protocol squad and its units. Each cell keeps its unit id and
    /// grid position, and the giant is kept by id. The squad must not be null, since its cells are
    /// read directly.
    /// </summary>
    private OpponentsDO convertSquadAndUnitsToOpponentsDO(Protos.Squad squad, List<Protos.Unit> units)
    {
        OpponentsDO opponent = new OpponentsDO();
        opponent.OpponentSquads = new SquadDO();
        opponent.OpponentUnits = new List<UnitDO>();

        foreach (Protos.SquadCell cell in squad.Cell)
        {
            opponent.OpponentSquads.AddCell(new SquadCellDO() { UUID = cell.UnitId, x = cell.X, y = cell.Y });
        }

        opponent.OpponentSquads.GiantUnitId = squad.GiantUnitId;

        foreach (Protos.Unit unit in units)
        {
            opponent.OpponentUnits.Add(UnitUtil.CreateUnitDO(unit));
        }

        return opponent;
    }

    /// <summary>
    /// Only PVE gives a count: the number of unit rarity previews on the current map's selected
    /// node, or 0 when no node is selected. Every other mode returns 0.
    /// </summary>
    public int GetBattleUnitRewardsCount(BattleMode currentMode)
    {
        int result = 0;

        if (currentMode == BattleMode.PVE)
        {
            return _domain.PVEStatus.CurrentMap.SelectedNode != null ? _domain.PVEStatus.CurrentMap.SelectedNode.Rewards.NumberOfUnitRarityPreviews : 0;
        }

        return result;
    }

    /// <summary>
    /// Converts protocol runes to domain runes with only id and definition id. With sendTelementry
    /// true in PVE, two rune-drop events are sent per rune, one labelled with the current node's
    /// map and step and one with an empty label.
    /// </summary>
    private IEnumerable<RuneDO> CreateRuneDOs(IEnumerable<Protos.Rune> runes, bool sendTelementry, BattleMode battleMode = BattleMode.NONE) 
    {
        var convertedRunes = new List<RuneDO>();

        foreach (var runePO in runes)
        {
            var rune = new RuneDO() { UUID = runePO.Id, DefinitionId = runePO.RuneDefId };
            convertedRunes.Add(rune);

            if (sendTelementry)
            {
                if (battleMode == BattleMode.PVE)
                {
                    IQuestMapNodeDO node = _domain.PVEStatus.CurrentMap.CurrentNode;
                    _synergyProxy.SendGameTelemetryEvent((int) SynergyTrackingEventType.Synergy_RuneDrop, 
                        SynergyTrackingEventKey.Category, rune.DefinitionId, 
                        SynergyTrackingEventKey.Category, rune.Rarity.ToString(),
                        SynergyTrackingEventKey.Category, node.MapId + "_"+ node.Step);
                }

                if (battleMode == BattleMode.PVE)
                {
                    _synergyProxy.SendGameTelemetryEvent((int) SynergyTrackingEventType.Synergy_RuneDrop,
                        SynergyTrackingEventKey.Category, rune.DefinitionId,
                        SynergyTrackingEventKey.Category, rune.Rarity.ToString(),
                        SynergyTrackingEventKey.Label, string.Empty);
                }
            }
        }

        return convertedRunes;
    }

    /// <summary>
    /// Groups equipped runes by buff type and value, which are concatenated as the key, so units
    /// sharing the same buff end up in one UnitRuneDO. Runes whose unit the lookup cannot find are
    /// logged and skipped, and the grouped values are returned.
    /// </summary>
    private IEnumerable<UnitRuneDO> CreateUnitRuneDOs(IEnumerable<Protos.UnitEquippedRune> runes, Func<string, UnitDO> unitLookup)
    {
        var unitRunes = new Dictionary<string, UnitRuneDO>();

        foreach (var unitRunePO in runes)
        {
            UnitDO pvpUnit = unitLookup(unitRunePO.UnitId);
            if (pvpUnit == null)
            {
                Log.Error("Not able to find a unit with ID " + unitRunePO.UnitId);
                continue;
            }

            UnitRuneDO rune = null;
            string key = unitRunePO.BuffType + unitRunePO.BuffValue;
            if (unitRunes.TryGetValue(key, out rune))
            {
                rune.AddUnit(pvpUnit);
            }
            else
            {
                rune = new UnitRuneDO(unitRunePO);
                rune.AddUnit(pvpUnit);

                unitRunes.Add(key, rune);
            }
        }

        return unitRunes.Values;
    }

    // These telemetry events are meant to take a snapshot of the squad composition after battle with all the unit definition ids.  We encode each squad
    // with a format of:
    // DEFIDMID|DEFIDID|DEFIDTR|DEFIDTC|DEFIDG
    // where:
    //     DEFIDMID is the ID of the middle unit on the second alley
    //     DEFIDID is the ID of the inner unit on the second alley
    //     DEFIDTR is the ID of the top-right unit on the front row
    //     DEFIDTC is the ID of the top-center unit on the front row
    //     DEFIDG is the ID of the giant
    // Each ID is _always_ five characters long.  If there is no unit, we just encode a string of 0, eg "00000".

    private void SendBattleResultSquadTelemetry(SquadDO playerSquad, IEnumerable<UnitDO> playerUnits, SquadDO enemySquad, IEnumerable<UnitDO> enemyUnits, Protos.Outcome outcome, BattleMode mode, string eventId)
    {
        // PVE and PVE_NEXUS report as "PvE", PVP and PVP_EVENT as "PvP", and any other mode as
        // "Unknown".
        var modeString = mode == BattleMode.PVE || mode == BattleMode.PVE_NEXUS
            ? "PvE" 
            : mode == BattleMode.PVP || mode == BattleMode.PVP_EVENT 
                ? "PvP" 
                : "Unknown";

        // Extra data is the outcome flag, then the mode and the event id. Example: a won nexus
        // battle with event id "e1" gives "1|PvE:e1", and with no event id, "1|PvE:none".
        var extraData = string.Format("{0}|{1}:{2}",
            outcome == Protos.Outcome.WIN ? "1" : "0",
            modeString,
            string.IsNullOrEmpty(eventId) ? "none" : eventId);

        _synergyProxy.SendGameTelemetryEvent((int) SynergyTrackingEventType.BattleResultSquads,
            SynergyTrackingEventKey.Category, FormatSquadIDs(playerSquad, playerUnits),
            SynergyTrackingEventKey.Category, FormatSquadIDs(enemySquad, enemyUnits),
            SynergyTrackingEventKey.Category, extraData);
    }

    /// <summary>
    /// Reads four squad positions, rows 1 and 0 and columns 0 and 1 of each, then the giant, in the
    /// order the event format expects.
    /// </summary>
    private string FormatSquadIDs(SquadDO squad, IEnumerable<UnitDO> units)
    {
        return string.Format("{0}|{1}|{2}|{3}|{4}",
            FormatUnitID(units, squad.GetUnitAtLocation(1, 0)),
            FormatUnitID(units, squad.GetUnitAtLocation(1, 1)),
            FormatUnitID(units, squad.GetUnitAtLocation(0, 0)),
            FormatUnitID(units, squad.GetUnitAtLocation(0, 1)),
            FormatUnitID(units, squad.GiantUnitId));
    }

    /// <summary>
    /// Looks the UUID up linearly in the given units and returns its definition id left-padded with
    /// zeros, so id 42 becomes "00042". A null or empty UUID, or one not found among the units,
    /// gives "00000".
    /// </summary>
    private string FormatUnitID(IEnumerable<UnitDO> units, string unitUUID)
    {
        var zero = string.Empty.PadLeft(5, '0');

        if (string.IsNullOrEmpty(unitUUID))
        {
            return zero;
        }

        foreach (var u in units)
        {
            if (u.UUID == unitUUID)
            {
                int defID = u.UnitDefinitionId;
                return defID.ToString().PadLeft(5, '0');
            }
        }

        return zero;
    }
}
