/*
 * Checks that game messages come back equal after being written and read by GameSerializer. Each
 * test builds a message, passes it through RoundTrip, and compares fields of the copy it gets
 * back, so a field survives only if the serializer both writes and reads it.
 */
using System.IO;
using Protos;
using Xunit;

public class ProtosTests {
    /// <summary>
    /// Serializes into a memory stream, then deserializes from a new stream over the written bytes
    /// with a second serializer, and casts the result to T.
    /// </summary>
    static T RoundTrip<T>(T message) {
        MemoryStream stream = new MemoryStream();
        new GameSerializer().Serialize(stream, message);
        return (T)new GameSerializer().Deserialize(new MemoryStream(stream.ToArray()), null, typeof(T));
    }

    [Fact]
    public void RequestTheGameSendsReadsBackEqual() {
        AcceptJoinRequest back = RoundTrip(new AcceptJoinRequest { PlayerId = "player-7" });

        Assert.Equal("player-7", back.PlayerId);
    }

    [Fact]
    public void ReplyWithNestedMessagesAndListsReadsBackEqual() {
        // One nested result holding two actions, the second with only an id, so list order and
        // lists inside list items are both checked.
        BattleResponse response = new BattleResponse { Result = new BattleResult { Outcome = Outcome.LOSE, Id = "b1", CurrentServerTime = 1700000000000L } };
        BattleAction action = new BattleAction { ActionId = "a1", Crit = true };
        action.Target.Add(new Target { TargetUnitId = "u2", HealthDelta = -35 });
        action.Ailment.Add(Protos.StatusAilments.POISONED);
        response.Result.Action.Add(action);
        response.Result.Action.Add(new BattleAction { ActionId = "a2" });

        BattleResult back = RoundTrip(response).Result;

        Assert.Equal(Outcome.LOSE, back.Outcome);
        Assert.Equal(1700000000000L, back.CurrentServerTime);
        Assert.Equal(new[] { "a1", "a2" }, back.Action.ConvertAll(a => a.ActionId));
        Assert.True(back.Action[0].Crit);
        Assert.Equal(-35, back.Action[0].Target[0].HealthDelta);
        Assert.Equal(Protos.StatusAilments.POISONED, back.Action[0].Ailment[0]);
    }

    [Fact]
    public void UnitKeepsItsEmptyGearSlotsInPlace() {
        // Slot 0 holds an empty Gear. It reads back with an empty GearDefId and stays first, so
        // empty slots keep their position instead of being dropped.
        Unit unit = new Unit { Id = "u1", PrestigeGearUnlocked = true };
        unit.GearSlot.Add(new Gear());
        unit.GearSlot.Add(new Gear { GearDefId = "helm", GearId = "g1" });

        Unit back = RoundTrip(unit);

        Assert.Equal(new[] { "", "helm" }, back.GearSlot.ConvertAll(g => g.GearDefId));
        Assert.True(back.PrestigeGearUnlocked);
    }
}
