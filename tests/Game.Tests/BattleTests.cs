using System.Collections.Generic;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class BattleTests {
    // A unit's walk to the battle stage, which every stage ability waits on: the mover reports
    // arrival once the unit is close, and further steps set it exactly on the stage, hop gone.
    [Fact]
    public void UnitWalkingToTheStageArrivesAndEndsExactlyOnIt() {
        FrameLoop.Reset();
        new GameObject("BattleStage");
        Vector3 start = new Vector3(10f, 0f, 0f);
        GameObject unit = new GameObject("unit");
        unit.transform.position = start;

        int frames = 0;
        bool arrived = false;
        while (!arrived && frames++ < 300) {
            FrameLoop.RunFrame();
            arrived = UnitMover.GetInstance().MoveToLocation(unit, Vector3.zero, 1f, start);
        }
        Assert.True(arrived);
        Assert.True(new Vector2(unit.transform.position.x, unit.transform.position.z).magnitude < 3f);

        for (int i = 0; i < 300 && !unit.transform.position.Equals(Vector3.zero); i++) {
            FrameLoop.RunFrame();
            UnitMover.GetInstance().MoveToLocation(unit, Vector3.zero, 1f, start);
        }
        Assert.Equal(Vector3.zero, unit.transform.position);
    }

    static SquadCellDO Cell(string uuid) {
        return new SquadCellDO() { UUID = uuid };
    }

    static BattleActionDO Hit(string actor, bool crit, string target, int healthDelta, int factionDelta) {
        BattleActionDO action = new BattleActionDO() { UnitId = actor, Crit = crit };
        action.Targets.Add(new BattleTargetDO() { UnitId = target, HealthDelta = healthDelta, HealthFactionDelta = factionDelta });
        return action;
    }

    // The end-of-battle summary from the recorded actions: damage (faction damage included),
    // crits and faction hits go to the side whose target was hurt, the MVP is the unit that dealt
    // the most, survivors are the units left above 0 health, and the outcome decides the winner.
    [Fact]
    public void BattleSummaryCreditsEachSideWithWhatItDealt() {
        FrameLoop.Reset();
        UnitDO p1 = new UnitDO() { UUID = "p1" };
        UnitDO p2 = new UnitDO() { UUID = "p2" };
        UnitDO e1 = new UnitDO() { UUID = "e1" };
        Dictionary<string, UnitBattleDataDO> health = new Dictionary<string, UnitBattleDataDO> {
            { "p1", new UnitBattleDataDO() { Health = 100 } },
            { "p2", new UnitBattleDataDO() { Health = 50 } },
            { "e1", new UnitBattleDataDO() { Health = 80 } },
        };
        BattleSystemData data = new BattleSystemData() {
            playerUnitLookup = id => id == "p1" ? p1 : p2,
            enemyUnitLookup = id => e1,
            playerUnitBattleDataLookup = id => health[id],
            enemyUnitBattleDataLookup = id => health[id],
            Result = Protos.Outcome.WIN,
        };
        data.playerSquadCells.Add(Cell("p1"));
        data.playerSquadCells.Add(Cell("p2"));
        data.enemySquadCells.Add(Cell("e1"));
        data.BattleActions.Add(Hit("p1", true, "e1", -70, -10));
        data.BattleActions.Add(Hit("e1", false, "p2", -60, 0));

        GameObject environment = new GameObject("environment");
        environment.AddComponent<CombatGridComponent>();
        PrefabResourceHandle environmentHandle = new PrefabResourceHandle("env.test", null);
        environmentHandle._set(environment);
        BattleSystem battle = new BattleSystem();
        battle.SetBattleData(data, new List<ResourceHandle>(), new Dictionary<string, ResourceHandle>(), environmentHandle, null, BattleMode.PVE);

        BattleSystem.BattleSummaryData summary = battle.ComputeBattleSummaryData();

        Assert.Equal(80, summary.playerDamageDealt);
        Assert.Equal(60, summary.opponentDamageDealt);
        Assert.Same(p1, summary.playerMVP);
        Assert.Same(e1, summary.opponentMVP);
        Assert.Equal(1, summary.playerCritHits);
        Assert.Equal(0, summary.opponentCritHits);
        Assert.Equal(1, summary.playerFactionHits);
        Assert.Equal(0, summary.opponentFactionHits);
        Assert.Equal(1, summary.playerSurvivors);
        Assert.Equal(0, summary.opponentSurvivors);
        Assert.True(summary.playerWon);
        Assert.True(battle.PlayerWon());
    }
}
