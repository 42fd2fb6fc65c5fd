using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using iGUI;
using Protos;
using UnityEngine;
using Xunit;
using static Play;

[Collection("Engine")]
public class EventsTests
{
    // A tap on a button that is not shown fails the test.
    static void Tap(string name)
    {
        Play.Tap(name, true);
    }

    /// <summary>Signs in as guest from the program's start, as MainScreenTests does, up to the main screen.</summary>
    static GameServer.Server StartToMainScreen(string seed = null)
    {
        Fresh("events");
        GameServer.Server server = Play.StartToMainScreen(NewServer(seed));
        Assert.IsType<MainScreenGS>(StateController.Instance.TopState);
        return server;
    }

    [Fact]
    public void TheLeaderboardButtonShowsEveryoneRankedByTrophiesWithThePlayersOwnRank()
    {
        using (StartToMainScreen())
        {
            Tap("BuiLeaderboardButtonElement");
            RunUntil(() => Shown<iGUIRoot>("ui.LeaderboardScreenV") != null && StateController.Instance.TopState.Initialized);

            Assert.IsType<LeaderboardScreenGS>(StateController.Instance.TopState);
            // Seed: Warden Captain 850 trophies, Sparring Partner 300, the new player none.
            Assert.Equal(new[] { "Warden Captain", "Sparring Partner", "Tester" }, AllShown<iGUILabel>("NameLabel").Select(l => l.label.text));
            Assert.Equal(new[] { "1", "2", "3" }, AllShown<iGUILabel>("RankLabel").Select(l => l.label.text));
            Assert.Equal("3", Shown<iGUILabel>("PlayerRankLabel").label.text);
        }
    }

    // With the server out of reach, the leaderboard's request fails: the screen still finishes its
    // load (its wait message cleared) instead of waiting for a reply that never comes.
    [Fact]
    public void TheLeaderboardOpensWhenItsRequestFails()
    {
        using (StartToMainScreen())
        using (GameServer.Server unreachable = NewServer())
        {
            ServerSettings.BaseUrl = unreachable.BaseUrl;
            Tap("BuiLeaderboardButtonElement");
            RunUntil(() => In<LeaderboardScreenGS>() && StateController.Instance.TopState.Initialized);

            Assert.IsType<LeaderboardScreenGS>(StateController.Instance.TopState);
            Assert.True(StateController.Instance.TopState.Initialized);
            Assert.NotNull(Shown<iGUIRoot>("ui.LeaderboardScreenV"));
        }
    }

    // The second main screen's PvP hub opens the running event's popup.
    static void OpenEventPopup()
    {
        GoHome("BuiLeaderboardButtonElement");
        Tap("BuiPvpButtonElement");
        RunUntil(() => Shown<iGUIButton>("PVPEventButton") != null);
        Tap("PVPEventButton");
        RunUntil(() => Shown<iGUIRoot>("ui.PVPEventInfoPopupV") != null && Shown<iGUIButton>("CloseButton") != null);
    }

    [Fact]
    public void TheBannersButtonShowsTheRunningEventsRankLeaderboardAndRankRewards()
    {
        using (StartToMainScreen())
        {
            // Its banners tab holds the event's leaderboard.
            OpenEventPopup();
            Tap("BannersButton");
            RunUntil(() => AllShown<iGUILabel>("NameLabel").Count() == 4);

            GameEventDO running = Injector.Instance.Get<Domain>().GameEvents.CurrentActiveEvent;
            Assert.Equal("pvp-week-1", running.Id);
            Assert.NotNull(Shown<iGUIRoot>("ui.PVPEventInfoPopupV"));
            // 120 banners against the seed's 400, 250 and 90: third.
            Assert.Equal("3", Shown<iGUILabel>("PlayerRankLabel").label.text);
            Assert.Equal("120", Shown<iGUILabel>("PlayerTrophiesLabel").label.text);
            Assert.Equal(new[] { "Warden Captain", "Sparring Partner", "Tester", "Roving Blade" }, AllShown<iGUILabel>("NameLabel").Select(l => l.label.text));
            // The event's tab shows the rank rewards, the battles' tab the history.
            Tap("EventButton");
            Assert.Equal(new[] { "+1000", "+200", "+500" }, AllShown<iGUILabel>("PVPEventRankColumn_RewardLabel").Select(l => l.label.text));
            // The seed's defense was 30000 s before the server started; "ago" ends the two terms once.
            Tap("BattlesButton");
            RunUntil(() => Shown<iGUILabel>("TimeLabel") != null);
            Assert.Equal("8h 20m ago", Shown<iGUILabel>("TimeLabel").label.text);
        }
    }

    // Closing the event popup takes its reward tiers out of the list: reopened, it shows each once.
    [Fact]
    public void TheReopenedEventPopupShowsEachRewardTierOnce()
    {
        using (StartToMainScreen())
        {
            OpenEventPopup();
            Tap("CloseButton");
            RunUntil(() => Shown<iGUIRoot>("ui.PVPEventInfoPopupV") == null, 300);
            RunUntil(() => Shown<iGUIButton>("PVPEventButton") != null, 300, "BuiPvpButtonElement");
            Tap("PVPEventButton");
            RunUntil(() => Shown<iGUIRoot>("ui.PVPEventInfoPopupV") != null && Shown<iGUIButton>("CloseButton") != null);

            // The seed event's tiers: 100, 125 and 250 banners.
            Assert.Equal(new[] { 100, 125, 250 }, UnityEngine.Object.FindObjectsOfType<PVPEventRewardsListSmartElements>()
                .Where(e => e.gameObject.activeInHierarchy).Select(e => e.Banners).OrderBy(b => b));
        }
    }

    // A won event battle (the game's own event battle service) wins the opponent's banners for the
    // event, not trophies, and the banner award it passes (125: a pack voucher, kept for the rewards
    // popup); the top bar's banners (on the PvP screens) show them.
    [Fact]
    public void AWonEventBattleAddsTheOpponentsBannersToTheEvent()
    {
        Fresh("events");
        using (Play.StartToMainScreen(NewServer(), firstScene: true))
        {
            Domain domain = Injector.Instance.Get<Domain>();
            bool done = false;
            Injector.Instance.Get<DoPVPEventService>().Call(new ServiceActions { Succeeded = () => done = true }, new BattleRequest { EventId = "pvp-week-1", TargetId = "npc-1" });
            RunUntil(() => done, 600);

            Assert.Equal(Outcome.WIN, domain.BattleResult.Result);
            Assert.Equal(130, domain.GameEvents.GetGameEventUsingId("pvp-week-1").Banners);
            Assert.Equal(0, domain.Player.Trophies);
            GameEventAwardDO award = Assert.Single(domain.BattleResult.EventBannerAchievementAwards);
            Assert.Equal((125, 201, 1), (award.Banners, award.Awards.Single().CurrencyType, award.Awards.Single().Quantity));
            // The top bar shows the banners on the PvP screens.
            Tap("BuiPvpButtonElement");
            RunUntil(() => Shown<iGUILabel>("BannerQuantityLabel") != null && Shown<iGUILabel>("BannerQuantityLabel").label.text == "130", 300);
            Assert.Equal("130", Shown<iGUILabel>("BannerQuantityLabel").label.text);
        }
    }

    [Fact]
    public void AKingOfTheHillEventsEnterButtonShowsItsLeaderboard()
    {
        // The seed's running event (its first) as a king-of-the-hill one; the ended one stays as it is, or the
        // second main screen would present its final leaderboard beside the running event's.
        string seed = Path.Combine(Path.GetTempPath(), "koth-seed-" + Guid.NewGuid() + ".json");
        File.WriteAllText(seed, new System.Text.RegularExpressions.Regex("\"PVP_EVENT\"").Replace(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "seed.json")), "\"PVP_KOTH\"", 1));
        using (StartToMainScreen(seed))
        {
            OpenEventPopup();
            // The popup leaves the leaderboard to the event's own screen: its tab bar has no leaderboard tab.
            Tap("EventButtonNoLeaderboard");
            RunUntil(() => Shown<iGUIButton>("PVPEventInfoPopup_EnterButton") != null);
            Tap("PVPEventInfoPopup_EnterButton");
            Func<IEnumerable<string>> rows = () => AllShown<iGUILabel>("NameLabel").Where(l => l.transform.parent.parent.name == "ListBoxLeaderboard").Select(l => l.label.text);
            RunUntil(() => rows().Count() == 4);

            Assert.Equal(GameEventDO.GameType.KING_OF_THE_HILL, Injector.Instance.Get<Domain>().GameEvents.CurrentActiveEvent.GameEventType);
            Assert.Equal(new[] { "Warden Captain", "Sparring Partner", "Tester", "Roving Blade" }, rows());
        }
    }

    [Fact]
    public void TheQuestButtonOfTheMainScreenOpensTheHubWhereANexusEventIsUnlockedWithAKey()
    {
        using (StartToMainScreen())
        {
            // The home button of a popup opened from the first main screen leads to the main
            // screen whose quest button opens the hub.
            GoHome("BuiLeaderboardButtonElement");
            Tap("BuiPveButtonElement");
            RunUntil(() => Shown<iGUIButton>("_unlockEventButton") != null);

            Assert.Equal("1/4", Shown<iGUILabel>("PVEHubPopupElements_QuestProgressLabel").label.text);
            Domain domain = Injector.Instance.Get<Domain>();
            NexusMapEventDO nexusEvent = domain.NexusMapEventCollection.FindNexusMapEvent("nexus-1");
            Assert.True(nexusEvent.IsLocked);
            Assert.Equal(2, domain.Player.Wallet[101]);
            // The game data's key definition: the hub lists the keys held.
            Assert.Equal("2", Shown<iGUILabel>("QuantityLabel").label.text);

            Tap("_unlockEventButton");
            RunUntil(() => Shown<iGUIButton>("ConfirmButtonYes") != null, 300);
            Tap("ConfirmButtonYes");
            RunUntil(() => Shown<iGUIButton>("_enter") != null);

            Assert.False(nexusEvent.IsLocked);
            Assert.Equal(1, domain.Player.Wallet[101]);
            Assert.Null(Shown<iGUIButton>("_unlockEventButton"));
        }
    }

    [Fact]
    public void ANexusMapHoldsItsLootThroughALostBossBattleThatAPotionRevivesUntilTheLastWinCelebratesIt()
    {
        Fresh("events");
        using (Play.StartToMainScreen(NewServer(), firstScene: true))
        {
            UnlockAndEnterTheNexusMap();

            Domain domain = Injector.Instance.Get<Domain>();
            NexusMapDO map = domain.NexusMapEventCollection.FindNexusMap("nexus-1", "nexus-map-1");
            Assert.Equal(2, map.NodeCount);
            Assert.Equal("The Outer Wall", Shown<iGUILabel>("NodeTitleLabel").label.text);
            int gold = domain.Player.Wallet[(int)CurrencyEnum.Gold];
            Action won = () =>
            {
                RunUntil(() => Shown<iGUIButton>("pveContinueButton") != null, 900);
                Assert.Equal("Victory!", Shown<iGUILabel>("battleResultsTitle").label.text);
                // The node's gold is held on the map, not paid.
                Assert.Equal(gold, domain.Player.Wallet[(int)CurrencyEnum.Gold]);
                Tap("pveContinueButton");
            };
            // No pooled unit, base or health bar goes with a battle while it is still held.
            List<string> destroyedHeld = new List<string>();
            Application.LogCallback onLog = (text, stack, type) => { if (text.Contains("already destroyed")) destroyedHeld.Add(text); };
            Application.logMessageReceived += onLog;
            Tap("EnterButton");
            FightTheNexusBattle("fightButton");
            won();
            RunUntil(() => In<NexusScreenState>() && Shown<iGUIButton>("EnterButton") != null, 1500);
            Assert.True(map.Committed);

            // The gate is a boss: lost, it offers a revive for four potions, the loot held shown;
            // with three, the missing potion is bought with gems and the revive goes on.
            Tap("EnterButton");
            FightTheNexusBattle("fightButton");
            RunUntil(() => Shown<iGUIButton>("ReviveButton") != null, 900);
            Assert.Equal("3 / 5", Shown<iGUILabel>("PotionsLabel").label.text);
            Assert.Equal("-4", Shown<iGUILabel>("ReviveCostLabel").label.text);
            Assert.Equal("80", Shown<iGUILabel>("Loot0Label").label.text);
            Tap("ReviveButton");
            RunUntil(() => Shown<iGUIRoot>("ui.BuyRevivePopupV") != null, 300);
            Assert.Equal("20", Shown<iGUILabel>("CostLabel").label.text);
            Play.Tap(AllShown<iGUIButton>("ReviveButton").Last());
            RunUntil(() => Shown<iGUIButton>("ConfirmGemSpendConfirmButton") != null, 300);
            Tap("ConfirmGemSpendConfirmButton");
            RunUntil(() => UIController.Instance.FocusView() is NexusReviveConfirmationPopupView && UIController.Instance.FocusView().InputEnabled, 900);
            Assert.Equal(0, domain.Player.Wallet[13]);
            Assert.Equal(80, domain.Player.Wallet[1]);
            // A tap anywhere fights on, against the enemies' wounds.
            iGUIImage scrim = AllShown<iGUIImage>("BackgroundImage").First(i => i.transform.parent.name == "ScrimV(Clone)");
            scrim.clickCallback(scrim);
            RunUntil(() => In<BattleMatchmakingScreenState>(), 600);
            // The revived fight costs no potion: its button is the zero-cost one.
            FightTheNexusBattle("fightZeroButton");
            won();

            // The navigation shows once the rewards have come in.
            RunUntil(() => Shown<iGUIRoot>("ui.NexusRewardCelebrationPopupV") != null && Shown<iGUIButton>("ReturnToPVEHubButton") != null, 3000);
            // The last win pays out the 80 and 120 gold, the potion and the key held (in its tint).
            Assert.Equal(new[] { "+200", "+1", "1" }, AllShown<iGUILabel>("CurrencyAmount").Select(l => l.label.text).OrderByDescending(t => t.Length));
            Assert.Equal(new Color(1f, 160 / 255f, 0f, 1f), AllShown<iGUIImage>("CurrencyIcon").Single(i => i.transform.parent.name == "Keys").backgroundColor);
            Assert.Equal(gold + 200, domain.Player.Wallet[(int)CurrencyEnum.Gold]);
            Application.logMessageReceived -= onLog;
            Assert.Empty(destroyedHeld);
        }
    }

    [Fact]
    public void QuittingANexusMapAtTheLostBossBattlesReviveTearsDownThatBattle()
    {
        Fresh("events");
        using (Play.StartToMainScreen(NewServer(), firstScene: true))
        {
            UnlockAndEnterTheNexusMap();
            Tap("EnterButton");
            FightTheNexusBattle("fightButton");
            RunUntil(() => Shown<iGUIButton>("pveContinueButton") != null, 900);
            Tap("pveContinueButton");
            RunUntil(() => In<NexusScreenState>() && Shown<iGUIButton>("EnterButton") != null, 1500);

            // The lost gate leaves its battle up behind the revive; retreating and confirming ends it.
            Tap("EnterButton");
            FightTheNexusBattle("fightButton");
            RunUntil(() => Shown<iGUIButton>("ReviveButton") != null, 900);
            Assert.NotNull(GameObject.Find("VFXContainer"));
            Tap("QuitMapButton");
            RunUntil(() => Shown<iGUIButton>("ConfirmYesButton") != null, 300);
            Tap("ConfirmYesButton");
            RunUntil(() => In<MainScreenState>(), 1500);
            Assert.Null(GameObject.Find("VFXContainer"));
        }
    }

    // From the main screen, the second main screen's Quest hub unlocks the nexus event with a key
    // and enters its map, up to its node's enter button.
    static void UnlockAndEnterTheNexusMap()
    {
        GoHome("BuiLeaderboardButtonElement");
        Tap("BuiPveButtonElement");
        RunUntil(() => Shown<iGUIButton>("_unlockEventButton") != null);
        Tap("_unlockEventButton");
        RunUntil(() => Shown<iGUIButton>("ConfirmButtonYes") != null, 300);
        Tap("ConfirmButtonYes");
        RunUntil(() => Shown<iGUIButton>("_enter") != null);
        Tap("_enter");
        Func<iGUIButton> mapEnter = () => AllShown<iGUIButton>("_enter").FirstOrDefault(b => b.GetComponentsInParent<PVEHubNexusMapSmartElements>(true).Length > 0);
        // The popup takes a finger once it has faded in.
        RunUntil(() => mapEnter() != null && UIController.Instance.GetView<PVEHubNexusPopupView>(true).InputEnabled, 600);
        Play.Tap(mapEnter());
        RunUntil(() => In<NexusScreenState>() && Shown<iGUIButton>("EnterButton") != null, 1000);
    }

    // A nexus battle, started by its fight button, played out to its results' continue.
    static void FightTheNexusBattle(string fightButton)
    {
        RunUntil(() => In<BattleScreenState>(), 3000, fightButton);
        RunUntil(() => Shown<iGUIButton>("ContinueButton") != null, 9000);
        Tap("ContinueButton");
    }

    static NexusMapEventDO NexusEvent(long start, long end, int timeLimit, int maximumRuns, long lastUnlocked = 0, int remainingRuns = 0)
    {
        return new NexusMapEventDO(new NexusMapEvent
        {
            Id = "n", StartTime = start, EndTime = end, UnlockInvItemId = 101, UnlockInvItemQty = 2,
            TimeLimit = timeLimit, MaximumRuns = maximumRuns, LastUnlockedUnixTimestamp = lastUnlocked, RemainingAvailableRuns = remainingRuns
        }, new MapDefinitionCollectionDO(), Injector.Instance.Get<Domain>().DeviceInfo);
    }

    [Fact]
    public void ATimedNexusEventIsOpenForItsTimeLimitAfterTheUnlockEvenPastItsEnd()
    {
        Fresh("events");
        long now = Injector.Instance.Get<TimeInfo>().ServerAdjustedCurrentTime;

        Assert.True(NexusEvent(now - 100, now + 100, 3600, 0).IsLocked);
        NexusMapEventDO unlocked = NexusEvent(now - 7200, now - 10, 3600, 0, now - 600);
        Assert.False(unlocked.IsLocked);
        Assert.True(unlocked.CurrentlyActive);
        Assert.InRange(unlocked.TimeRemaining, 2998, 3000);
        NexusMapEventDO overTime = NexusEvent(now - 7200, now + 7200, 3600, 0, now - 3700);
        Assert.True(overTime.IsLocked);
        Assert.False(NexusEvent(now + 100, now + 200, 3600, 0).CurrentlyActive);
    }

    [Fact]
    public void ARunGatedNexusEventLocksWhenItsRunsAreSpentAndTheKeysCount()
    {
        Fresh("events");
        Domain domain = Injector.Instance.Get<Domain>();
        long now = Injector.Instance.Get<TimeInfo>().ServerAdjustedCurrentTime;
        NexusMapEventDO runs = NexusEvent(now - 100, now + 100, 0, 3, now - 50, 1);

        Assert.False(runs.IsLocked);
        runs.RemainingRuns = 0;
        Assert.True(runs.IsLocked);
        runs.Unlock(now);
        Assert.Equal(3, runs.RemainingRuns);
        Assert.False(runs.IsLocked);

        domain.Player.Wallet[101] = 1;
        Assert.False(runs.PlayerHasNeededUnlockItem);
        domain.Player.Wallet[101] = 2;
        Assert.True(runs.PlayerHasNeededUnlockItem);
    }

    [Fact]
    public void AnEndedEventsRankAwardIsTheBracketHoldingTheZeroBasedPlaceUntilClaimed()
    {
        Fresh("events");
        Domain domain = Injector.Instance.Get<Domain>();
        long now = Injector.Instance.Get<TimeInfo>().ServerAdjustedCurrentTime;
        Func<int, int, PVPEventAward> award = (rank, gems) => new PVPEventAward { Rank = rank, DisplayItemType = DisplayItemType.DISPLAY_CURRENCY, DisplayItemId = "1", InventoryDelta = new InventoryDelta { Item = { new InventoryItem { Id = PlayerCurrency.GEMS, Quantity = gems } } } };
        PVPEvent ended = new PVPEvent { Id = "ended", EventType = "PVP_EVENT", StartTime = now - 200, EndTime = now - 100, PlayerRank = new Rank { Place = 5, Size = 50 } };
        // Out of order on purpose: the brackets are 0-0, 1-9 and 10-49 whatever order they come in.
        ended.RankedEventAward.Add(award(49, 10));
        ended.RankedEventAward.Add(award(0, 500));
        ended.RankedEventAward.Add(award(9, 100));
        PVPEvent running = new PVPEvent { Id = "running", EventType = "PVP_KOTH", StartTime = now - 100, EndTime = now + 100, PlayerRank = new Rank { Place = 0, Size = 50 } };

        Injector.Instance.Get<GetGameEventHelper>().UpdateDomain(new List<PVPEvent> { ended, running });

        Assert.Equal("running", domain.GameEvents.CurrentActiveEvent.Id);
        Assert.Equal(GameEventDO.GameType.KING_OF_THE_HILL, domain.GameEvents.CurrentActiveEvent.GameEventType);
        Assert.Null(domain.GameEvents.CurrentActiveEvent.EarnedRankAward);
        GameEventDO endedEvent = domain.GameEvents.ExpiredEvents.Single();
        Assert.Equal(100, endedEvent.EarnedRankAward.Awards.Single().Quantity);
        Assert.True(endedEvent.IsRankAwardAvailable);
        Assert.Same(endedEvent, domain.GameEvents.GetUnclaimedEvents().Single());
        endedEvent.IsRankAwardClaimed = true;
        Assert.Empty(domain.GameEvents.GetUnclaimedEvents());
    }
}
