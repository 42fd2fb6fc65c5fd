/*
 * Tests of the game's domain objects, built straight from protos and data objects with no engine
 * or server. They cover the fortify bonus calculator, a unit's XP bounds from its level table, the
 * conversion of guild replies and response codes to local enums, and the leaderboard attack range
 * of a game event. Each test builds its inputs by hand and checks the exact numbers or enum values
 * the domain code returns.
 */
using System.Collections.Generic;
using Protos;
using Xunit;

public class DomainTests {
    /// <summary>
    /// With base health 100 and 10 more per level, health at max level 11 comes to 100 + 10 × 10 =
    /// 200, the figure the fortify test reasons from.
    /// </summary>
    static UnitDefinitionDO UnitDef(int rarity, int promotionLevel, int faction) {
        return new UnitDefinitionDO { Rarity = rarity, PromotionLevel = promotionLevel, Faction = new UnitFactionDO(faction),
                                      BaseHealth = 100, HealthChangePerLevel = 10, MaxLevel = 11 };
    }

    /// <summary>
    /// Six rarity rows (0 to 5), each with two tier bonuses that grow with the row, 0.1 × (r + 1)
    /// and 0.3 × (r + 1); row 0 gives 0.1 and 0.3. The faction bonus is 0.5.
    /// </summary>
    static FortifyBonusCalculatorDO Calculator() {
        FortifyData data = new FortifyData { FactionBonus = 0.5f };
        for (int rarity = 0; rarity < 6; rarity++) {
            FortifyDataRarity row = new FortifyDataRarity();
            row.TierLevelBonus.AddRange(new[] { 0.1f * (rarity + 1), 0.3f * (rarity + 1) });
            data.RarityLevelBonus.Add(row);
        }
        FortifyBonusCalculatorDO calculator = new FortifyBonusCalculatorDO();
        calculator.Populate(data);
        return calculator;
    }

    [Fact]
    public void FortifyBonusAddsRarityTierAndSharedFactionParts() {
        // Parent health at max level 200, slot multiplier 0.5: rarity 200*0.5*0.1 = 10, tier
        // 200*0.5*(0.3-0.1) = 20, shared faction (10+20)*0.5 = 15.
        UnitDefinitionDO parent = UnitDef(3, 0, 1);
        FortifyBonusCalculatorDO calculator = Calculator();
        FortifySlotDO slot = new FortifySlotDO(parent, new FortifySlotDefinitionDO(new ArchetypeSlot { TargetAttribute = (int)FortifySlotType.Health, Value = 0.5f }), null, calculator);

        // Same faction (1 and 1): 10 + 20 + 15 = 45.
        Assert.Equal(45, calculator.CalculateFortifyBonus(parent, UnitDef(1, 1, 1), slot));
        // Faction 2 against the parent's 1 drops the shared faction part, leaving 10 + 20 = 30.
        Assert.Equal(30, calculator.CalculateFortifyBonus(parent, UnitDef(1, 1, 2), slot));
        // No child unit gives no bonus at all.
        Assert.Equal(0, calculator.CalculateFortifyBonus(parent, null, slot));
    }

    [Fact]
    public void UnitXpBoundsComeFromItsLevelTable() {
        XpTableDO table = new XpTableDO();
        table.AddRow(0, 0);
        table.AddRow(1, 100);
        table.AddRow(2, 250);
        UnitDO unit = new UnitDO { UnitDef = new UnitDefinitionDO { LevelTable = table, MaxLevel = 3 }, Level = 2 };

        // A level-2 unit is expected to span the rows for levels 1 and 2, from 100 to 250 XP.
        Assert.Equal(100, unit.XpStart);
        Assert.Equal(250, unit.XpEnd);
        // 150 XP lies between 100 and 250, so it is expected to be level 2. 1000 XP, past the last
        // row, gives 3.
        Assert.Equal(2, table.GetLevelForXp(150));
        Assert.Equal(3, table.GetLevelForXp(1000));
    }

    [Fact]
    public void GuildReplyBecomesGuildWithMembersApplicantsAndLocalEnums() {
        GuildData data = new GuildData { Id = "g1", Name = "Wolves", Status = Protos.GuildStatus.GS_APPLICATION_ONLY, Language = "fr", RequiredPlayerLevel = 12 };
        data.Members.Add(new GuildMember { Id = "p1", Name = "Ann", Rank = Protos.GuildRank.GR_LEADER });
        data.Members.Add(new GuildMember { Id = "p2", Name = "Bob", Rank = Protos.GuildRank.GR_MEMBER });
        data.PendingRequests.Add(new GuildPendingJoinRequest { Id = "p3", ApplicationText = "hi" });

        GuildDO guild = GuildHelper.GuildDataToGuildDO(data);

        // Proto enums map to the game's own enums of the same meaning, and "fr" maps to the local
        // language value.
        Assert.Equal(global::GuildStatus.APPLICATION_ONLY, guild.Status);
        Assert.Equal(LanguageType.FRE_FR, guild.Language);
        Assert.Equal(12, guild.MinimumPlayerLevel);
        Assert.Equal(new[] { global::GuildRank.LEADER, global::GuildRank.MEMBER }, guild.Members.ConvertAll(m => m.Rank));
        Assert.Equal("hi", guild.PendingRequests[0].ApplicationText);
    }

    [Fact]
    public void GuildResponseCodesKeepTheServersNumbers() {
        // Only two codes are checked, one near each end of the list, and each keeps its meaning
        // across the mapping.
        Assert.Equal(global::GuildResponseCode.GUILD_NOT_FOUND, GuildHelper.GuildResponseProtoToEnum(Protos.GuildResponseCode.GUILD_NOT_FOUND));
        Assert.Equal(global::GuildResponseCode.CHAT_MESSAGE_TOO_LONG, GuildHelper.GuildResponseProtoToEnum(Protos.GuildResponseCode.CHAT_MESSAGE_TOO_LONG));
    }

    [Fact]
    public void AttackRangePicksAbsoluteOverRelativeAndCapsAtFirstPlace() {
        GameEventDO gameEvent = new GameEventDO();
        gameEvent.AttackRanges.Add(new AttackRangeDO { StartInclusive = 1, EndInclusive = 10, AbsoluteRange = 3 });
        gameEvent.AttackRanges.Add(new AttackRangeDO { StartInclusive = 11, EndInclusive = 0, RelativeRange = 10 });

        // Rank 8 falls in 1 to 10, whose absolute range is 3.
        Assert.Equal(3, gameEvent.GetLeaderboardAttackRange(8));
        // Rank 2 with range 3 would reach past first place, so only 1 place is expected.
        Assert.Equal(1, gameEvent.GetLeaderboardAttackRange(2));
        // Rank 51 is taken by the second range, with its end of 0, as 10 percent of 51: 5.
        Assert.Equal(5, gameEvent.GetLeaderboardAttackRange(51));
    }
}
