using System;
using System.Collections.Generic;
using System.Linq;
using iGUI;
using UnityEngine;
using Xunit;
using static Play;

[Collection("Engine")]
public class BattleTests {
    // From the program's start (the first scene, guest sign-in with its name and EULA) to the main screen.
    static void StartToMainScreen(GameServer.Server server) {
        Fresh("battle");
        Play.StartToMainScreen(server, name: null, firstScene: true);
        RunUntil(() => Shown<iGUIButton>("BuiPveButtonElement") != null && Shown<iGUIContainer>("NameEntryContainer") == null, 6000);
        Assert.NotNull(Shown<iGUIButton>("BuiPveButtonElement"));
    }

    // A PvE node battle from the main screen: the map's current node is fought (the server fights it
    // out), the battle screen plays the actions to the end, and the first win goes through the
    // node's completion (its gold payout) to the results, which show the victory; a first win pays
    // the node's default and first-win gold together, as the node's rewards preview sums them.
    [Fact]
    public void PveNodeBattleFromTheMapPlaysToItsResult() {
        using (GameServer.Server server = NewServer()) {
            StartToMainScreen(server);
            Domain domain = Injector.Instance.Get<Domain>();
            int gold = domain.Player.CurrencyOnHand((int)CurrencyEnum.Gold);

            Tap("BuiPveButtonElement");
            RunUntil(() => In<BattleMapGS>() && StateController.Instance.TopState.Initialized, 1500);
            Assert.Equal("0/3", UnityEngine.Object.FindObjectsOfType<PveNodeDetailsSmartElements>().Single(e => e.gameObject.activeInHierarchy).NodeCompletionProgressLabel.label.text);
            int preview = domain.PVEStatus.CurrentMap.SelectedNode.Rewards.FindCurrencyRewardsOfType(CurrencyEnum.Gold);
            int cost = domain.PVEStatus.CurrentMap.SelectedNode.EnergyCost;

            Tap("BMGoButton");
            RunUntil(() => In<PVEBattleScreenGS>(), 3000, "fightButton");
            // The battle spent the node's energy.
            Assert.Equal(domain.Player.EnergyMax - cost, domain.Player.Energy);
            RunUntil(() => StateController.Instance.TopState.Initialized && Shown<iGUIButton>("ContinueButton") != null, 9000);
            Assert.Equal(Protos.Outcome.WIN, domain.BattleResult.Result);
            // The fight went on past its first round, as the round counter shows.
            Assert.NotEqual("1", Shown<iGUILabel>("CounterLabel").label.text);

            Tap("ContinueButton");
            RunUntil(() => In<PVENodeCompletionScreenGS>() && StateController.Instance.TopState.Initialized, 600);
            // The completion shows the node's battle award (the server sends it as BATTLE_AWARD).
            Assert.Equal(preview + " gold", Shown<iGUILabel>("GoldPayoutLabel").label.text);
            RunUntil(() => In<BattleResultsPopupGS>(), 600, "WholeScreenButton");
            RunUntil(() => Shown<iGUIButton>("mapButton") != null, 600);
            Assert.Equal("Victory!", Shown<iGUILabel>("battleResultsTitle").label.text);
            Assert.Equal(gold + preview, domain.Player.CurrencyOnHand((int)CurrencyEnum.Gold));
            Assert.Equal(2, domain.PVEStatus.CurrentMap.CurrentNodeStep);
        }
    }

    // On the second main screen's map, the boss's first win on a map whose challenge (grind) node
    // follows the boss brings the map back at that node and shows that it is unlocked (the seed's
    // first map: its steps 1 and 2 won here, the boss is step 3, the challenge node step 4).
    [Fact]
    public void ABossFirstWinShowsTheChallengeNodeAfterItUnlocked() {
        using (GameServer.Server server = NewServer()) {
            Protos.MapStatus map = server.State.Player.PveStatus.MapStatus.First(m => m.Id == "map-1");
            map.Node.Where(n => n.Step < 3).ToList().ForEach(n => n.Wins = 1);
            map.CurrentStep = 3;
            StartToMainScreen(server);
            Domain domain = Injector.Instance.Get<Domain>();

            GoHome();
            Tap("BuiPveButtonElement");
            RunUntil(() => Shown<iGUIButton>("PVEHubPopupElements_QuestContinueButton") != null);
            Tap("PVEHubPopupElements_QuestContinueButton");
            RunUntil(() => In<BattleMapScreenState>() && Shown<iGUIButton>("BMGoButton") != null, 1500);
            Tap("BMGoButton");
            RunUntil(() => In<BattleScreenState>(), 3000, "fightButton");
            RunUntil(() => Shown<iGUIButton>("ContinueButton") != null, 9000);
            Tap("ContinueButton");
            RunUntil(() => In<BattleResultsPopupState>() && Shown<iGUIButton>("pveContinueButton") != null, 1500, "WholeScreenButton");
            Assert.Equal(1, domain.PVEStatus.CurrentMap.BossNode.Wins);
            Tap("pveContinueButton");
            RunUntil(() => Shown<ChallengeNodeUnlockedPopupElements>(), 1500);

            Assert.True(Shown<ChallengeNodeUnlockedPopupElements>());
            Assert.True(domain.PVEStatus.CurrentMap.SelectedNode.IsGrindNode);
        }
    }

    // A PvP fight from the second main screen's PvP hub that the server refuses (its squad is
    // empty there) gives the screen back: input is no longer blocked, and the next fight tap,
    // once the squad is back, starts the battle.
    [Fact]
    public void ARefusedPvPHubFightGivesItsMatchmakingScreenBack() {
        using (GameServer.Server server = NewServer()) {
            StartToMainScreen(server);

            GoHome();
            Tap("BuiPvpButtonElement");
            RunUntil(() => Shown<iGUIButton>("ProvingGroundsButton") != null);
            Tap("ProvingGroundsButton");
            RunUntil(() => UIC.IsVisible<BattleMatchmakingScreenView>() && Shown<iGUIButton>("fightButton") != null && !Passive(Shown<iGUIButton>("fightButton")), 3000);
            BattleMatchmakingScreenView view = UIC.GetView<BattleMatchmakingScreenView>(true);
            RunUntil(() => view.Initialized && !view.InputBlocked, 600);
            Dictionary<Protos.Squad, List<Protos.SquadCell>> cells = server.State.Player.Squad.ToDictionary(s => s, s => s.Cell.ToList());
            server.State.Player.Squad.ToList().ForEach(s => s.Cell.Clear());

            Tap("fightButton");
            RunUntil(() => view.InputBlocked, 300);
            RunUntil(() => !view.InputBlocked, 1000);
            Assert.False(view.InputBlocked);
            Assert.True(UIC.IsVisible<BattleMatchmakingScreenView>());

            foreach (KeyValuePair<Protos.Squad, List<Protos.SquadCell>> squad in cells) {
                squad.Value.ForEach(c => squad.Key.Cell.Add(c));
            }
            Tap("fightButton");
            RunUntil(() => UIC.IsVisible<BattleScreenView>(), 3000);
            Assert.True(UIC.IsVisible<BattleScreenView>());
        }
    }

    // Revenge from the battle history: the leaderboard's My Battles tab lists the seed opponent's
    // attack; its button matches the player against that opponent, the fight is played out and the
    // results count the trophies that opponent is worth.
    [Fact]
    public void RevengeFromTheBattleHistoryFightsThatOpponentToTheResults() {
        using (GameServer.Server server = NewServer()) {
            StartToMainScreen(server);
            Domain domain = Injector.Instance.Get<Domain>();
            int trophies = domain.Player.Trophies;

            Tap("BuiLeaderboardButtonElement");
            Func<HistoryLineSmartElements> revengeLine = () => UnityEngine.Object.FindObjectsOfType<HistoryLineSmartElements>()
                .FirstOrDefault(e => e.gameObject.activeInHierarchy && e.BattleButton.enabled);
            RunUntil(() => revengeLine() != null, 1500);
            Tap("MyBattlesButton");
            Assert.Equal("Warden Captain", domain.BattleHistory.Records.Single(r => !r.PlayerInitiatedBattle).OpponentName);

            Tap(revengeLine().BattleButton);
            RunUntil(() => In<BattleScreenGS>(), 3000, "fightButton");
            RunUntil(() => StateController.Instance.TopState.Initialized && Shown<iGUIButton>("ContinueButton") != null, 9000);
            Assert.Equal(Protos.Outcome.WIN, domain.BattleResult.Result);

            Tap("ContinueButton");
            RunUntil(() => In<BattleResultsPopupGS>() && Shown<iGUIButton>("newBattleButton") != null, 900);
            Assert.Equal(trophies + 12, domain.Player.Trophies);
            // The title fits between the ally button and its mirror, untrimmed.
            Assert.Equal("Victory over Warden Captain!", Shown<iGUILabel>("battleResultsTitle").label.text);

            // The history fetched again holds the next revenge on that opponent back.
            bool loaded = false;
            Services.GetHistory(new ServiceActions { Succeeded = () => loaded = true }, null);
            RunUntil(() => loaded, 600);
            Assert.True(domain.BattleHistory.Records.Single(r => !r.PlayerInitiatedBattle).RevengeAvailableTime > domain.DeviceInfo.ServerAdjustedCurrentTime);

            // The top bar shows the trophies on the PvP screens (the results show the gems).
            Tap("newBattleButton");
            RunUntil(() => In<BattleMatchmakingScreenGS>() && Shown<iGUILabel>("TrophyQuantityLabel") != null, 900);
            Assert.Equal((trophies + 12).ToString(), Shown<iGUILabel>("TrophyQuantityLabel").label.text);
        }
    }

    // A PvP fight that the server refuses (it has no opponent left) gives the matchmaking screen
    // back: the wait message clears and the fight button takes the next tap, which fights.
    [Fact]
    public void ARefusedPvpFightGivesTheMatchmakingScreenBack() {
        using (GameServer.Server server = NewServer()) {
            StartToMainScreen(server);
            Tap("BuiPvpButtonElement");
            RunUntil(() => Entered<BattleMatchmakingScreenGS>() && Shown<iGUILabel>("opponentNameLabel") != null && !ClickCatcher.Instance.IsWaitMessageShowing(), 600);
            List<Protos.MatchedPlayer> opponents = server.State.Opponents.ToList();
            server.State.Opponents.Clear();

            Tap("fightButton", required: true);
            RunUntil(() => !Passive(Shown<iGUIButton>("fightButton")) && !ClickCatcher.Instance.IsWaitMessageShowing(), 9000);
            Assert.True(In<BattleMatchmakingScreenGS>());
            Assert.False(ClickCatcher.Instance.IsWaitMessageShowing());

            server.State.Opponents.AddRange(opponents);
            Tap("fightButton", required: true);
            RunUntil(() => In<BattleScreenGS>(), 600);
            Assert.True(In<BattleScreenGS>());
        }
    }

    // A replay from the battle history: after a PvP battle, the leaderboard's My Battles lists it
    // with its replay; the game's GetReplayService fetches it, the matchmaking screen sets it up in
    // replay mode and the battle screen plays the recorded battle to its end (health bars hidden,
    // as in replays), and its continue returns to the main screen.
    [Fact]
    public void ReplayOfAFoughtBattlePlaysItToTheEnd() {
        using (GameServer.Server server = NewServer()) {
            StartToMainScreen(server);
            Domain domain = Injector.Instance.Get<Domain>();
            Tap("BuiPvpButtonElement");
            RunUntil(() => In<BattleScreenGS>(), 3000, "fightButton");
            RunUntil(() => StateController.Instance.TopState.Initialized && Shown<iGUIButton>("ContinueButton") != null, 9000);
            Protos.Outcome outcome = domain.BattleResult.Result;
            int actions = domain.BattleResult.BattleTimeline.Count;
            Tap("ContinueButton");
            RunUntil(() => Shown<iGUIButton>("newBattleButton") != null, 900);
            Tap("newBattleButton");
            RunUntil(() => Entered<BattleMatchmakingScreenGS>() && Shown<iGUIButton>("retreatButton") != null, 1500);
            Tap("retreatButton");
            RunUntil(() => Entered<MainScreenGS>() && Shown<iGUIButton>("BuiLeaderboardButtonElement") != null, 1500);
            Tap("BuiLeaderboardButtonElement");
            RunUntil(() => domain.BattleHistory.Records.Any(r => r.ReplayAvailable), 1500);

            BattleRecordDO record = domain.BattleHistory.Records.Single(r => r.ReplayAvailable);
            Injector.Instance.Get<GetReplayService>().Call(new ServiceActions(), new Protos.BattleReplayRequest { BattleId = record.Id });
            RunUntil(() => UIC.IsVisible<BattleScreenView>() && Shown<iGUIButton>("ContinueButton") != null, 9000);
            Assert.Equal(outcome, domain.BattleReplay.Result);
            Assert.Equal(actions, domain.BattleReplay.BattleTimeline.Count);
            Assert.Null(Shown<iGUIContainer>("LeftBarContainer"));

            Tap("ContinueButton");
            RunUntil(() => UIC.IsVisible<MainScreenView>(), 900);
            Assert.True(UIC.IsVisible<MainScreenView>());
        }
    }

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
