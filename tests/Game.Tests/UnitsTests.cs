using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using iGUI;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class UnitsTests
{
    static int FreePort()
    {
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    static bool Shown<TElements>() where TElements : Elements
    {
        return UnityEngine.Object.FindObjectsOfType<TElements>()
            .Any(e => e.gameObject.activeInHierarchy && e.GetComponent<iGUIRoot>() != null && e.GetComponent<iGUIRoot>().enabled);
    }

    static void RunUntil(Func<bool> done, int frames = 3000)
    {
        for (int frame = 0; frame < frames && !done(); frame++)
        {
            FrameLoop.RunFrame();
            Thread.Sleep(1);
        }
    }

    static bool MainScreenUp()
    {
        GameState active = StateController.Instance.TopState;
        return (active != null && active.GetType().Name == "MainScreenGS")
            || StateController.Instance.IsStateActive(Type.GetType("MainScreenState, Assembly-CSharp"));
    }

    // An element the player can see: active, and enabled together with every element above it.
    static T Shown<T>(string name) where T : iGUIElement
    {
        return UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault(e => e.gameObject.name == name && e.gameObject.activeInHierarchy
            && e.GetComponentsInParent<iGUIElement>().All(p => p.enabled));
    }

    static void Tap(string name)
    {
        Play.Tap(Shown<iGUIButton>(name));
    }

    /// <summary>
    /// A first start against a fresh server: boot, guest sign-in (name and EULA), main screen.
    /// </summary>
    static GameServer.Server StartAtTheMainScreen()
    {
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", Path.Combine(Path.GetTempPath(), "units-tests-" + Guid.NewGuid()));
        GameServer.Server server = new GameServer.Server(FreePort(), Path.Combine(AppContext.BaseDirectory, "seed.json"));
        server.Start();
        ServerSettings.BaseUrl = server.BaseUrl;
        // The game's resource cache outlives its objects, which the frame loop's reset destroys.
        ResourceCache.Instance.Reset();
        FrameLoop.Reset();
        Injector.Reset();

        new GameObject("GameStart").AddComponent<GameStart>();
        RunUntil(() =>
        {
            LoginScreenElements login = UnityEngine.Object.FindObjectsOfType<LoginScreenElements>().FirstOrDefault(e => e.gameObject.activeInHierarchy);
            if (login != null && login.GetComponent<iGUIRoot>().enabled && login.NameEntryContainer.enabled) Play.Tap(login.SetNameButton);
            if (login != null && login.GetComponent<iGUIRoot>().enabled && login.EulaContainer.enabled) Play.Tap(login.EulaAcceptButton);
            return MainScreenUp();
        }, 6000);
        Assert.True(MainScreenUp());
        // The main screen's own requests (the ally list) come back before the player moves on.
        RunUntil(() => false, 100);
        return server;
    }

    /// <summary>
    /// From the start to the squad screen (its view state) with its nav bar in the top bar.
    /// </summary>
    static GameServer.Server StartAtTheSquadScreen()
    {
        GameServer.Server server = StartAtTheMainScreen();
        StateController.Instance.EnterState<EditFormationScreenState>();
        RunUntil(() => Shown<EditFormationScreenElements>());
        Assert.True(Shown<EditFormationScreenElements>());
        return server;
    }

    /// <summary>
    /// From the start: the squad screen with one slot button a squad slot; an unlocked slot's
    /// button selects its squad, a locked one's offers the slot for gems, and buying it unlocks it.
    /// </summary>
    [Fact]
    public void SquadScreenOpensFromTheMainScreenWithTheSquadSlots()
    {
        using (StartAtTheSquadScreen())
        {
            Domain domain = Injector.Instance.Get<Domain>();
            EditFormationScreenElements elements = UnityEngine.Object.FindObjectsOfType<EditFormationScreenElements>()[0];
            Assert.NotNull(elements.SquadCollectionView.GetSquadSlotButtonAtIndex(domain.Squads.MaxSquadSlots - 1));
            Assert.Null(elements.SquadCollectionView.GetSquadSlotButtonAtIndex(domain.Squads.MaxSquadSlots));

            int unlocked = domain.Squads.NumberOfUnlockedSquads;
            Play.Tap(elements.SquadCollectionView.GetSquadSlotButtonAtIndex(unlocked - 1));
            RunUntil(() => domain.Squads.CurrentSquadIndex == unlocked - 1, 30);
            Assert.Equal(unlocked - 1, domain.Squads.CurrentSquadIndex);

            int gems = domain.Player.CurrencyOnHand(PlayerCurrency.GEMS);
            int cost = domain.Squads.CostOfNextSquadSlot;
            Assert.True(domain.Squads.CanUnlockMoreSlots && gems >= cost);
            Play.Tap(elements.SquadCollectionView.GetSquadSlotButtonAtIndex(unlocked));
            RunUntil(() => Shown<BuySquadSlotPopupElements>(), 300);
            Play.Tap(UnityEngine.Object.FindObjectsOfType<BuySquadSlotPopupElements>()[0].BuySquadSlot_PurchaseButton);
            RunUntil(() => domain.Squads.NumberOfUnlockedSquads > unlocked, 600);
            Assert.Equal(unlocked + 1, domain.Squads.NumberOfUnlockedSquads);
            Assert.Equal(gems - cost, domain.Player.CurrencyOnHand(PlayerCurrency.GEMS));
        }
    }

    /// <summary>
    /// From the second main screen, the squad screen opened again (home, then the heroes button)
    /// builds its roster again, from the unit pool its first visit loaded, with no exception.
    /// </summary>
    [Fact]
    public void TheSquadScreenOpenedAgainListsTheRoster()
    {
        using (StartAtTheMainScreen())
        {
            Play.GoHome();
            Assert.Equal(0, ExceptionsDuring(() =>
            {
                for (int visit = 0; visit < 2; visit++)
                {
                    RunUntil(() => Shown<iGUIButton>("BuiHeroesButtonElement") != null && !Play.Passive(Shown<iGUIButton>("BuiHeroesButtonElement")));
                    Tap("BuiHeroesButtonElement");
                    RunUntil(() => Shown<EditFormationScreenElements>() && Shown<iGUIButton>("UnitButton") != null && Shown<iGUIButton>("HomeButton") != null, 600);
                    AssertTheTitleCountsTheRoster();
                    Tap("HomeButton");
                }
            }));
        }
    }

    /// <summary>
    /// From the main screen, the squad screen (its game state) whose roster request gets no answer
    /// (the server is gone) still fades in and lists the roster the domain holds.
    /// </summary>
    [Fact]
    public void TheSquadScreenWhoseRosterRequestFailsListsTheRosterItHolds()
    {
        using (StartAtTheMainScreen())
        {
            ServerSettings.BaseUrl = "http://127.0.0.1:" + FreePort() + "/";
            Tap("BuiHeroesButtonElement");
            RunUntil(() => StateController.Instance.TopState is EditFormationScreenGS && StateController.Instance.TopState.Initialized && Shown<iGUIButton>("UnitButton") != null, 1200);
            Assert.True(StateController.Instance.TopState.Initialized);
            Assert.NotNull(Shown<iGUIButton>("UnitButton"));
            AssertTheTitleCountsTheRoster();
        }
    }

    /// <summary>
    /// From the main screen's heroes button the squad screen (its game state) lists the roster; a
    /// tapped portrait opens the unit's details with its name, level and stats.
    /// </summary>
    [Fact]
    public void ATappedRosterPortraitOnTheSquadScreenShowsTheUnitsDetails()
    {
        using (StartAtTheMainScreen())
        {
            Tap("BuiHeroesButtonElement");
            RunUntil(() => StateController.Instance.TopState is EditFormationScreenGS && StateController.Instance.TopState.Initialized && Shown<iGUIButton>("UnitButton") != null, 600);
            Tap("UnitButton");
            RunUntil(() => Shown<UnitDetailsPopupElements>(), 300);

            Assert.IsType<UnitDetailsPopupGS>(StateController.Instance.TopState);
            UnitDO unit = Injector.Instance.Get<Domain>().Roster.Units.First(u => LocalizationManager.Instance.Localize(u.UnitDef.DefaultName) == Shown<iGUILabel>("UnitTitleLabel").label.text);
            Assert.Equal(unit.Level.ToString(), Shown<iGUILabel>("CurrentLevel").label.text);
            Assert.Equal(unit.Health.ToString(), Shown<iGUILabel>("HPLabel").label.text);
        }
    }

    /// <summary>
    /// From the squad screen's nav bar the consume screen opens; a seed dragged onto the pad beside
    /// the target shows the consume xp it brings (with the tier, faction and combine bonuses) and
    /// the next consume level's unlock; training takes the seed out of the roster and gives the
    /// target that xp.
    /// </summary>
    [Fact]
    public void ConsumeScreenOpensFromTheNavBarAndAConsumedSeedLeavesItsPreviewedXpInTheTarget()
    {
        using (StartAtTheSquadScreen())
        {
            // Consuming opens at a player level that battles bring.
            Injector.Instance.Get<Domain>().Player.Level = Injector.Instance.Get<Domain>().Player.ConsumeFeatureUnlockLevel;
            Tap("ConsumeButton");
            RunUntil(() => Shown<ConsumeScreenElements>() && Portrait("u-4") != null, 600);
            Transform pads = GameObject.Find("TrainingGrid").transform;
            Drag(Portrait("u-3"), At(pads.Find("Target")));
            Drag(Portrait("u-4"), At(pads.Find("Seed0")));
            RunUntil(() => Shown<iGUILabel>("AspirationXPAmountLabel").label.text.Contains("(+"), 600);
            FrameLoop.RunFrames(300);
            string preview = Shown<iGUILabel>("AspirationXPAmountLabel").label.text;
            Assert.Equal("15% critical hits", Shown<iGUILabel>("ConsumeScreen_previewConsumeUnlockLabel").label.text);

            Tap("ConsumeScreen_trainButton");
            Domain domain = Injector.Instance.Get<Domain>();
            RunUntil(() => domain.Roster.GetUnitByUuid("u-4") == null, 600);
            Assert.Equal("0 XP (+" + domain.Roster.GetUnitByUuid("u-3").ConsumeXP + ")", preview);

            // Back on the squad screen, the nav bar is still there once the consume screen has gone.
            StateController.Instance.EnterState<EditFormationScreenState>();
            FrameLoop.RunFrames(30);
            Assert.NotNull(Shown<iGUIButton>("FortifyButton"));
        }
    }

    /// <summary>
    /// From the squad screen's nav bar the fortify screen opens with the default table's slots; a
    /// unit fortified into a slot through the confirmation leaves the roster and its definition fills
    /// the slot, raising the slot's stat on the parent, and the screen's roster comes back after the
    /// celebration; a squad member dropped on a slot is refused with a message, and the squad screen
    /// opened once that has gone lays out the whole roster; the slot's remove button empties it again.
    /// </summary>
    [Fact]
    public void FortifyScreenOpensFromTheNavBarAndAFortifiedUnitFillsItsSlotUntilRemoved()
    {
        using (GameServer.Server server = StartAtTheMainScreen())
        {
            // To the squad screen as a player goes, through the second main screen.
            Play.GoHome();
            RunUntil(() => Shown<iGUIButton>("BuiHeroesButtonElement") != null && !Play.Passive(Shown<iGUIButton>("BuiHeroesButtonElement")));
            Tap("BuiHeroesButtonElement");
            RunUntil(() => Shown<iGUIButton>("FortifyButton") != null, 600);
            // Fortifying opens at a player level that battles bring.
            Injector.Instance.Get<Domain>().Player.Level = Injector.Instance.Get<Domain>().Player.FortifyFeatureUnlockLevel;
            Tap("FortifyButton");
            RunUntil(() => Shown<FortifyScreenElements>(), 600);
            Assert.True(Shown<FortifyScreenElements>());

            Domain domain = Injector.Instance.Get<Domain>();
            UnitDO parent = domain.Roster.GetUnitByUuid("u-1");
            int health = parent.Health;
            Protos.FortifyUnitRequest request = new Protos.FortifyUnitRequest { ParentUnitId = "u-1" };
            request.Slot.Add(new Protos.FortifySlotInput { Index = 0, UnitId = "u-2" });
            // Confirmed in the fortify confirmation (as the screen's apply button opens it).
            StateController.Instance.EnterState<FortifyConfirmState>(new System.Collections.Hashtable { { FortifyScreenView.FORTIFY_REQUEST, request } });
            RunUntil(() => Shown<iGUIButton>("FortifyConfirmPopup_ConfirmButton") != null, 600);
            Tap("FortifyConfirmPopup_ConfirmButton");
            RunUntil(() => domain.Roster.GetUnitByUuid("u-2") == null, 600);

            Assert.Null(domain.Roster.GetUnitByUuid("u-2"));
            Assert.Equal(2, parent.FortifyTable.FindSlotAtIndex(0).ChildUnitDefId);
            Assert.True(parent.Health > health);
            // The fortify screen comes back under the celebration; once that is tapped away, the
            // roster shows again.
            RunUntil(() => Shown<iGUIImage>("FortifyCelebrationPopup_Background") != null, 600);
            FrameLoop.RunFrames(30);
            iGUIImage celebration = Shown<iGUIImage>("FortifyCelebrationPopup_Background");
            celebration.clickCallback(celebration);
            FrameLoop.RunFrames(30);
            Assert.NotNull(Shown<iGUIScrollViewExposedBeforeDraw>("FortifyScreen_RosterGridView"));

            UnitDO member = domain.Roster.Units.First(u => u.UUID != "u-1" && domain.Squads.IsInAnySquad(u));
            Rect slots = Shown<iGUIScrollViewExposedBeforeDraw>("FortifyScreen_TopSlotContainer").getAbsoluteRect();
            Drag(Portrait(member.UUID), new Vector2(slots.xMin + slots.width / 10, Screen.height - slots.center.y));
            RunUntil(() => Shown<iGUIImage>("MainContainer_BackgroundImage") != null, 300);
            Play.Tap(Shown<iGUIImage>("MainContainer_BackgroundImage"));
            Assert.Equal(0, ExceptionsDuring(() =>
            {
                FrameLoop.RunFrames(30);
                Tap("SquadButton");
                RunUntil(() => Shown<EditFormationScreenElements>() && Shown<iGUIButton>("UnitButton") != null, 600);
                FrameLoop.RunFrames(30);
            }));
            AssertTheTitleCountsTheRoster();
            Assert.Equal(domain.Roster.Units.Count(), UnityEngine.Object.FindObjectsOfType<UnitSmartElements>().Count(e => e.gameObject.activeInHierarchy && e.GetComponentsInParent<iGUIElement>().All(p => p.enabled)));

            // Back on the screen with the parent selected (as after the fortify confirmation), the
            // unfortify mode shows the filled slot's remove button, which empties it after the
            // unfortify message.
            StateController.Instance.EnterState<FortifyScreenState>(new System.Collections.Hashtable { { FortifyScreenView.SELECTED_PARENT, "u-1" } });
            RunUntil(() => Shown<iGUIButton>("FortifyScreen_FortifyModeButton") != null, 600);
            Tap("FortifyScreen_FortifyModeButton");
            FrameLoop.RunFrames(10);
            Tap("_removeButton");
            FrameLoop.RunFrames(10);
            int gems = domain.Player.CurrencyOnHand(PlayerCurrency.GEMS) - int.Parse(Shown<iGUILabel>("Unfortify_PurchaseCostLabel").label.text);
            Tap("Unfortify_RemoveOkButton");
            RunUntil(() => parent.FortifyTable.FindSlotAtIndex(0).ChildUnitDefId == null, 600);
            Assert.Null(parent.FortifyTable.FindSlotAtIndex(0).ChildUnitDefId);
            Assert.Equal(health, parent.Health);
            // The removal costs the gems its message showed.
            Assert.Equal(gems, domain.Player.CurrencyOnHand(PlayerCurrency.GEMS));
            Assert.Equal(gems, server.State.Player.Inventory.Item.First(i => i.Id == PlayerCurrency.GEMS).Quantity);
        }
    }

    /// <summary>
    /// A unit dropped on the fortify screen's second slot, beside a first slot fortified through the
    /// confirmation, and tapped in the unfortify mode asks to remove that slot's unit: the first
    /// slot keeps its unit.
    /// </summary>
    [Fact]
    public void AnUnfortifyTapOnADroppedUnitsSlotLeavesTheFortifiedSlotFilled()
    {
        using (GameServer.Server server = StartAtTheMainScreen())
        {
            Play.GoHome();
            RunUntil(() => Shown<iGUIButton>("BuiHeroesButtonElement") != null && !Play.Passive(Shown<iGUIButton>("BuiHeroesButtonElement")));
            Tap("BuiHeroesButtonElement");
            RunUntil(() => Shown<iGUIButton>("FortifyButton") != null, 600);
            Injector.Instance.Get<Domain>().Player.Level = Injector.Instance.Get<Domain>().Player.FortifyFeatureUnlockLevel;
            Tap("FortifyButton");
            RunUntil(() => Shown<FortifyScreenElements>(), 600);

            Domain domain = Injector.Instance.Get<Domain>();
            UnitDO parent = domain.Roster.GetUnitByUuid("u-1");
            Protos.FortifyUnitRequest request = new Protos.FortifyUnitRequest { ParentUnitId = "u-1" };
            request.Slot.Add(new Protos.FortifySlotInput { Index = 0, UnitId = "u-2" });
            StateController.Instance.EnterState<FortifyConfirmState>(new System.Collections.Hashtable { { FortifyScreenView.FORTIFY_REQUEST, request } });
            RunUntil(() => Shown<iGUIButton>("FortifyConfirmPopup_ConfirmButton") != null, 600);
            Tap("FortifyConfirmPopup_ConfirmButton");
            RunUntil(() => Shown<iGUIImage>("FortifyCelebrationPopup_Background") != null, 600);
            FrameLoop.RunFrames(30);
            iGUIImage celebration = Shown<iGUIImage>("FortifyCelebrationPopup_Background");
            celebration.clickCallback(celebration);
            FrameLoop.RunFrames(30);

            StateController.Instance.EnterState<FortifyScreenState>(new System.Collections.Hashtable { { FortifyScreenView.SELECTED_PARENT, "u-1" } });
            RunUntil(() => Shown<iGUIButton>("FortifyScreen_FortifyModeButton") != null, 600);
            UnitDO child = domain.Roster.Units.First(u => u.UUID != "u-1" && !domain.Squads.IsInAnySquad(u));
            RunUntil(() => Portrait(child.UUID) != null, 600);
            Rect slots = Shown<iGUIScrollViewExposedBeforeDraw>("FortifyScreen_TopSlotContainer").getAbsoluteRect();
            Drag(Portrait(child.UUID), new Vector2(slots.xMin + slots.width * 3 / 10, Screen.height - slots.center.y));
            RunUntil(() => Shown<iGUIButton>("_unitButton") != null, 60);
            Tap("FortifyScreen_FortifyModeButton");
            FrameLoop.RunFrames(10);
            Tap("_unitButton");
            FrameLoop.RunFrames(10);
            Tap("Unfortify_RemoveOkButton");
            FrameLoop.RunFrames(300);

            Assert.Equal(2, parent.FortifyTable.FindSlotAtIndex(0).ChildUnitDefId);
            Assert.Contains(server.State.Player.Unit.First(u => u.Id == "u-1").FortifySlot, s => s.Index == 0);
        }
    }

    /// <summary>
    /// A fortify reply for a parent that has left the client's roster before it came back leaves the
    /// roster as it is, consumed unit included, and the caller's success still runs.
    /// </summary>
    [Fact]
    public void AFortifyReplyForAParentNoLongerInTheRosterKeepsTheConsumedUnitAndSucceeds()
    {
        using (StartAtTheMainScreen())
        {
            Domain domain = Injector.Instance.Get<Domain>();
            Protos.FortifyUnitRequest request = new Protos.FortifyUnitRequest { ParentUnitId = "u-1" };
            request.Slot.Add(new Protos.FortifySlotInput { Index = 0, UnitId = "u-2" });
            bool succeeded = false, completed = false;
            Injector.Instance.Get<FortifyService>().Call(new ServiceActions { Succeeded = () => succeeded = true, Completed = () => completed = true }, request);
            // The server still holds the parent and answers with a normal reply.
            domain.Roster.DeleteUnitByUuid("u-1");
            RunUntil(() => completed, 600);

            Assert.True(succeeded);
            Assert.NotNull(domain.Roster.GetUnitByUuid("u-2"));
        }
    }

    /// <summary>
    /// From the squad screen's nav bar the runes popup opens; the prestige rune slot is bought with
    /// gems through the gem spend message and is then open on the current squad.
    /// </summary>
    [Fact]
    public void RunesPopupOpensFromTheNavBarAndBuysThePrestigeRuneSlotForGems()
    {
        using (StartAtTheSquadScreen())
        {
            Tap("RunesButton");
            RunUntil(() => Shown<ItemEquipPopupElements>(), 600);
            Assert.True(Shown<ItemEquipPopupElements>());

            Domain domain = Injector.Instance.Get<Domain>();
            int gems = domain.Player.CurrencyOnHand(PlayerCurrency.GEMS);
            Tap("RunesScreen_UnlockPrestigeButton");
            FrameLoop.RunFrames(10);
            Tap("ConfirmGemSpendConfirmButton");
            RunUntil(() => domain.Squads.GetSquadAtIndex(domain.Squads.CurrentSquadIndex).PrestigeRuneUnlocked, 600);

            Assert.True(domain.Squads.GetSquadAtIndex(domain.Squads.CurrentSquadIndex).PrestigeRuneUnlocked);
            Assert.True(Shown<iGUIImage>("RunesScreen_PrestigeUnlockedBackground") != null);
            Assert.True(domain.Player.CurrencyOnHand(PlayerCurrency.GEMS) < gems);
        }
    }

    /// <summary>
    /// On the squad screen the gear inventory tab lists the player's gear (loaded with the player as
    /// the combined sign-in does); a gear picked there and sold after the confirmation leaves it.
    /// </summary>
    [Fact]
    public void GearPickedInTheSquadScreensInventoryIsSoldAfterTheConfirmation()
    {
        using (StartAtTheSquadScreen())
        {
            Domain domain = Injector.Instance.Get<Domain>();
            bool loaded = false;
            Services.GetPlayer(new ServiceActions { Succeeded = () => loaded = true }, new Protos.PlayerRequest { Combined = true });
            RunUntil(() => loaded, 600);
            Assert.Equal(2, domain.GearList.FindGearForFilter(GearCategories.ALL_GEAR).Count());

            Tap("EditFormation_GearInventoryButton");
            FrameLoop.RunFrames(10);
            Tap("ClickHandler");
            FrameLoop.RunFrames(10);
            Tap("EditFormation_SellButton");
            FrameLoop.RunFrames(10);
            Tap("SellOkButton");
            RunUntil(() => domain.GearList.FindGearForFilter(GearCategories.ALL_GEAR).Count() == 1, 600);

            Assert.Single(domain.GearList.FindGearForFilter(GearCategories.ALL_GEAR));
        }
    }

    /// <summary>
    /// On the squad screen a finger's press on a roster portrait shows the unit's details with its
    /// definition's gear slots; its first slot, then a gear of the inventory, Equip and the
    /// confirmation put that gear in the unit's slot on the server and in the domain.
    /// </summary>
    [Fact]
    public void GearPickedForAUnitsEmptyGearSlotIsEquippedThere()
    {
        using (GameServer.Server server = StartAtTheSquadScreen())
        {
            PressUnit("u-3");
            Func<string, iGUIButton> clickHandlerIn = ClickHandlerIn;
            RunUntil(() => clickHandlerIn("GearSlotContainer1") != null);
            Assert.NotNull(clickHandlerIn("GearSlotContainer1"));
            Play.Tap(clickHandlerIn("GearSlotContainer1"));
            FrameLoop.RunFrames(10);
            Play.Tap(clickHandlerIn("EditFormation_GearGridView"));
            FrameLoop.RunFrames(10);
            Tap("EditFormation_EquipButton");
            FrameLoop.RunFrames(10);
            Tap("ConfirmButtonYes");
            Domain domain = Injector.Instance.Get<Domain>();
            RunUntil(() => domain.Roster.GetUnitByUuid("u-3").HasGearInSlot(0), 600);

            Assert.True(domain.Roster.GetUnitByUuid("u-3").HasGearInSlot(0));
            Protos.Unit unit = server.State.Player.Unit.First(u => u.Id == "u-3");
            Assert.Equal(domain.Roster.GetUnitByUuid("u-3").GearSlots[0].DefinitionId, unit.GearSlot[0].GearDefId);
            Assert.DoesNotContain(server.State.Player.Gear, g => g.GearDefId == unit.GearSlot[0].GearDefId);
        }
    }

    // Presses a roster unit's portrait on the squad screen (the finger held while its model loads): its details show.
    static void PressUnit(string unitId)
    {
        RunUntil(() => UnityEngine.Object.FindObjectsOfType<UnitSmartElements>().Any(e => e.UnitId == unitId), 300);
        iGUIButton portrait = UnityEngine.Object.FindObjectsOfType<UnitSmartElements>().First(e => e.UnitId == unitId).UnitButton;
        Rect rect = portrait.getAbsoluteRect();
        Vector2 at = new Vector2(rect.center.x, Screen.height - rect.center.y);
        Play.TakesFinger(portrait);
        Input.SetTouch(at, true);
        portrait.triggerEvent("ClickDown");
        RunUntil(() => false, 200);
        Input.SetTouch(at, false);
        portrait.triggerEvent("ClickUp");
        portrait.triggerEvent("Click");
        FrameLoop.RunFrames(2);
    }

    // The shown click handler under the element of that name (iGUI draws an active root's enabled
    // items whatever their own objects' active flags).
    static iGUIButton ClickHandlerIn(string parent)
    {
        return UnityEngine.Object.FindObjectsOfType<iGUIButton>(true).FirstOrDefault(b => b.gameObject.name == "ClickHandler"
            && b.GetComponentsInParent<iGUIRoot>(true).Any(r => r.gameObject.activeInHierarchy) && b.GetComponentsInParent<iGUIElement>(true).All(p => p.enabled)
            && b.GetComponentsInParent<iGUIElement>(true).Any(p => p.gameObject.name == parent));
    }

    /// <summary>
    /// From the start: the Archer, whose three gear slots hold gear, is evolved with the player's
    /// tome from its tome slot into the definition it evolves into, on the server and in the domain.
    /// </summary>
    [Fact]
    public void AUnitWhoseGearSlotsAreFullEvolvesWithATome()
    {
        using (GameServer.Server server = StartAtTheSquadScreen())
        {
            PressUnit("u-2");
            RunUntil(() => ClickHandlerIn("TomeSlotContainer") != null);
            Play.Tap(ClickHandlerIn("TomeSlotContainer"));
            FrameLoop.RunFrames(10);
            Tap("AscendOkButton");
            Domain domain = Injector.Instance.Get<Domain>();
            RunUntil(() => domain.Roster.GetUnitByUuid("u-2").UnitDef.Id == 9, 600);

            Assert.Equal("Archer Ascendant", domain.Roster.GetUnitByUuid("u-2").UnitDef.DefaultName);
            Assert.Equal(0, domain.Player.Wallet[PlayerDO.ASCENSION_ITEM_CURRENCY_TYPE]);
            Assert.Equal(9, server.State.Player.Unit.First(u => u.Id == "u-2").DefinitionId);
        }
    }

    /// <summary>
    /// From the start: the Footman's locked prestige gear slot is bought for the gems of its rarity
    /// and opens.
    /// </summary>
    [Fact]
    public void AUnitsPrestigeGearSlotIsBoughtForGems()
    {
        using (GameServer.Server server = StartAtTheSquadScreen())
        {
            Domain domain = Injector.Instance.Get<Domain>();
            int gems = domain.Player.CurrencyOnHand(PlayerCurrency.GEMS);
            PressUnit("u-1");
            RunUntil(() => ClickHandlerIn("PrestigeGearSlotContainer1") != null);
            Play.Tap(ClickHandlerIn("PrestigeGearSlotContainer1"));
            FrameLoop.RunFrames(10);
            Tap("ConfirmGemSpendConfirmButton");
            RunUntil(() => domain.Roster.GetUnitByUuid("u-1").PrestigeGearUnlocked, 600);

            Assert.True(domain.Roster.GetUnitByUuid("u-1").PrestigeGearUnlocked);
            Assert.Equal(gems - domain.PrestigeGearSlotGemCost[0], domain.Player.CurrencyOnHand(PlayerCurrency.GEMS));
            Assert.True(server.State.Player.Unit.First(u => u.Id == "u-1").PrestigeGearUnlocked);
        }
    }

    /// <summary>
    /// From the start: in the runes popup's craft mode a rune dragged onto the first slot brings
    /// its twin; crafting the pair makes one rune of the definition they craft to.
    /// </summary>
    [Fact]
    public void TwoRunesOfADefinitionAreCraftedIntoTheRuneItCraftsTo()
    {
        using (GameServer.Server server = StartAtTheSquadScreen())
        {
            DragARuneOntoTheFirstCraftSlot();
            Tap("RunesScreen_CraftButton");
            FrameLoop.RunFrames(5);
            Tap("RunesScreen_ConfirmationCraftButton");
            Domain domain = Injector.Instance.Get<Domain>();
            RunUntil(() => domain.Runes.Runes.Any(r => r.DefinitionId == "rune-2"), 600);

            Assert.Equal(new[] { "rune-2" }, domain.Runes.Runes.Select(r => r.DefinitionId));
            Assert.Equal(new[] { "rune-2" }, server.State.Player.Rune.Select(r => r.RuneDefId));
            Assert.NotNull(Shown<iGUIContainer>("RunesScreen_SinglePostCraftContainer"));
        }
    }

    /// <summary>
    /// From the start: crafting all of the pair's rarity goes through the multiple craft's own
    /// confirmation and shows the count of runes the server crafted.
    /// </summary>
    [Fact]
    public void CraftingAllOfARarityShowsHowManyRunesWereCrafted()
    {
        using (GameServer.Server server = StartAtTheSquadScreen())
        {
            DragARuneOntoTheFirstCraftSlot();
            Tap("RunesScreen_CraftMultipleButton");
            FrameLoop.RunFrames(5);
            Tap("RunesScreen_CraftRarityButton");
            FrameLoop.RunFrames(5);
            Tap("RunesScreen_CraftMultipleConfirmButton");
            RunUntil(() => Shown<iGUIContainer>("RunesScreen_MultiplePostCraftContainer") != null, 600);

            Assert.Equal(1, Injector.Instance.Get<Domain>().Runes.CraftedCount);
            Assert.Equal("Runes crafted: 1", Shown<iGUILabel>("RunesScreen_PostCraftMultipleRuneCountLabel").label.text);
            Assert.Equal(new[] { "rune-2" }, server.State.Player.Rune.Select(r => r.RuneDefId));
        }
    }

    /// <summary>
    /// From the start: the store's rune pack and gear pack deal what the seed says they hold, shown
    /// by the rune reveal and the gear reveal.
    /// </summary>
    [Fact]
    public void TheStoresRuneAndGearPacksShowTheirReveals()
    {
        using (GameServer.Server server = StartAtTheMainScreen())
        {
            Domain domain = Injector.Instance.Get<Domain>();
            foreach (string pack in new[] { "rune-pack", "gear-pack" })
            {
                UIC.ShowView<StoreTabsPopupView>(new System.Collections.Hashtable { { StoreTabsPopupView.OPEN_TAB_KEY, StoreTabsPopupView.STORE_CATEGORY_ITEMS } });
                RunUntil(() => UnityEngine.Object.FindObjectsOfType<PackSmartElements>().Any(p => p.PackId == pack && p.PackButton.enabled), 600);
                Play.Tap(UnityEngine.Object.FindObjectsOfType<PackSmartElements>().First(p => p.PackId == pack).PackButton);
                if (pack == "rune-pack")
                {
                    RunUntil(() => Shown<RuneRevealPopupElements>(), 600);
                    Assert.True(Shown<RuneRevealPopupElements>());
                    Assert.Equal("rune-1", domain.PackContents.Runes.Single().DefinitionId);
                    Tap("DoneNextButton");
                    FrameLoop.RunFrames(30);
                }
            }
            RunUntil(() => Shown<GearRevealPopupElements>(), 600);

            Assert.True(Shown<GearRevealPopupElements>());
            Assert.Equal("gear-3", domain.PackContents.Gear.Single().DefinitionId);
            Assert.Contains(server.State.Player.Gear, g => g.GearId == domain.PackContents.Gear.Single().Id);
        }
    }

    /// <summary>
    /// A development build's debug options, from the first main screen and then the second: each
    /// one's squad level-up raises every unit a level.
    /// </summary>
    [Fact]
    public void TheDebugOptionsLevelUpRaisesEveryUnitALevel()
    {
        using (StartAtTheMainScreen())
        {
            Transition.ToState<DebugOptionsScreenGS>(null);
            RunUntil(() => Shown<iGUIButton>("LevelUpButton") != null);
            Tap("LevelUpButton");
            Domain domain = Injector.Instance.Get<Domain>();
            RunUntil(() => domain.Roster.GetUnitByUuid("u-1").Level == 2, 600);
            StateController.Instance.EnterState<DebugOptionsScreenState>();
            RunUntil(() => Shown<iGUIButton>("LevelUpButton") != null);
            Tap("LevelUpButton");
            RunUntil(() => domain.Roster.GetUnitByUuid("u-1").Level == 3, 600);

            Assert.All(domain.Roster.Units, u => Assert.Equal(3, u.Level));
        }
    }

    /// <summary>
    /// After a battle in which a unit went up a level (the battle leaves the levels in the domain's
    /// leveling data), the level-up screen shows the unit with its new level and xp.
    /// </summary>
    [Fact]
    public void TheLevelUpScreenShowsAUnitThatWentUpALevel()
    {
        using (StartAtTheSquadScreen())
        {
            UnityEngine.Object.Instantiate(Resources.Load<GameObject>("first_scene"));
            Domain domain = Injector.Instance.Get<Domain>();
            UnitDO unit = domain.Roster.GetUnitByUuid("u-1");
            unit.UnitDef.LevelTable.XpTable[2] = 300;
            domain.Leveling.Units.Add(new UnitLevelingDO
            {
                id = "u-1",
                pre = new UnitLevelingStatsDO { definition_id = unit.UnitDefinitionId, level = 1, xp = 0, unitDef = unit.UnitDef },
                post = new UnitLevelingStatsDO { definition_id = unit.UnitDefinitionId, level = 2, xp = 120, unitDef = unit.UnitDef }
            });
            Transition.ToState<LevelUpScreenGS>(new System.Collections.Hashtable { { "battleMode", "pvp" } });
            RunUntil(() => Shown<iGUILabel>("LevelUpScreen_LevelLabel") != null && Shown<iGUILabel>("LevelUpScreen_LevelLabel").label.text == "2", 600);

            Assert.Equal("2", Shown<iGUILabel>("LevelUpScreen_LevelLabel").label.text);
            Assert.Equal(LocalizationManager.Instance.Localize(unit.UnitDef.DefaultName), Shown<iGUILabel>("LevelUpTitleLabel").label.text);
            Assert.Equal("120 (+120)", Shown<iGUILabel>("LevelUpXPLabel").label.text);
        }
    }

    /// <summary>
    /// On the squad screen (its view state) a finger that presses the roster portrait of a unit
    /// outside the squad and drags it onto the squad's empty cell in the scene puts the unit there;
    /// leaving the screen saves the squad on the server.
    /// </summary>
    [Fact]
    public void ARosterUnitDraggedOntoTheEmptySquadCellJoinsTheSquad()
    {
        using (GameServer.Server server = StartAtTheSquadScreen())
        {
            RunUntil(() => UnityEngine.Object.FindObjectsOfType<UnitSmartElements>().Any(e => e.UnitId == "u-4"), 300);
            Domain domain = Injector.Instance.Get<Domain>();
            Assert.True(string.IsNullOrEmpty(domain.Squads.CurrentSquad.GetUnitAtLocation(1, 1)));
            iGUIButton portrait = UnityEngine.Object.FindObjectsOfType<UnitSmartElements>().First(e => e.UnitId == "u-4").UnitButton;
            Drag(portrait, At(GameObject.Find("Cell11").transform));
            Assert.Equal("u-4", domain.Squads.CurrentSquad.GetUnitAtLocation(1, 1));

            Tap("HomeButton");
            RunUntil(() => server.State.Player.Squad[0].Cell.Any(c => c.UnitId == "u-4"), 600);
            Assert.Contains(server.State.Player.Squad[0].Cell, c => c.UnitId == "u-4" && c.X == 1 && c.Y == 1);
        }
    }

    /// <summary>
    /// From the start: the squad screen's runes screen counts both of the player's runes; a rune
    /// dragged onto the first slot and applied is active for its definition's duration, which the
    /// game reads as minutes.
    /// </summary>
    [Fact]
    public void TheRunesScreenCountsTheRunesAndAnAppliedRuneLastsItsDefinitionsMinutes()
    {
        using (StartAtTheMainScreen())
        {
            Tap("BuiHeroesButtonElement");
            RunUntil(() => StateController.Instance.ActiveState is EditFormationScreenGS && StateController.Instance.ActiveState.Initialized && Shown<iGUIButton>("RunesButton") != null, 600);
            Tap("RunesButton");
            RunUntil(() => Shown<iGUILabel>("RunesScreen_TitleLabel") != null && Shown<iGUILabel>("RunesScreen_TitleLabel").label.text != "", 600);
            Assert.Equal("Runes (2)", Shown<iGUILabel>("RunesScreen_TitleLabel").label.text);

            Drag(Shown<iGUIButton>("RuneButton"), At(Shown<iGUIContainer>("RunesScreen_ActiveRuneDropLocation1")));
            Tap("RunesScreen_ApplyButton");
            Domain domain = Injector.Instance.Get<Domain>();
            RunUntil(() => domain.Runes.Runes.Any(r => r.HasBeenActivated), 600);
            RuneDO rune = domain.Runes.Runes.Single(r => r.HasBeenActivated);
            Assert.InRange(rune.RemainingSeconds, rune.RuneDef.Duration * 60 - 5, rune.RuneDef.Duration * 60);
        }
    }

    // A finger pressing the button and dragging it to this point of the screen (pixels, y up).
    static void Drag(iGUIButton button, Vector2 to)
    {
        Vector2 from = At(button);
        Play.TakesFinger(button);
        Input.SetTouch(from, true);
        button.triggerEvent("ClickDown");
        FrameLoop.RunFrames(5);
        for (int step = 1; step <= 4; step++)
        {
            Input.SetTouch(Vector2.Lerp(from, to, step / 4f), true);
            FrameLoop.RunFrame();
        }
        Input.SetTouch(to, false);
        FrameLoop.RunFrames(5);
    }

    // How many exceptions the game logs while the action runs.
    static int ExceptionsDuring(Action action)
    {
        int exceptions = 0;
        Application.LogCallback onLog = (text, stack, type) => { if (type == LogType.Exception) exceptions++; };
        Application.logMessageReceived += onLog;
        try
        {
            action();
        }
        finally
        {
            Application.logMessageReceived -= onLog;
        }
        return exceptions;
    }

    // The squad screen's title counts the player's roster.
    static void AssertTheTitleCountsTheRoster()
    {
        Assert.Equal(LocalizationManager.Instance.LocalizeAndFormat("SQUAD_ROSTER_TITLE", Injector.Instance.Get<Domain>().Roster.Units.Count()),
            UnityEngine.Object.FindObjectsOfType<EditFormationScreenElements>()[0].TitleLabel.label.text);
    }

    // The button of the shown roster portrait of this unit (null while none is shown).
    static iGUIButton Portrait(string unitId)
    {
        return UnityEngine.Object.FindObjectsOfType<UnitSmartElements>().FirstOrDefault(e => e.UnitId == unitId && e.gameObject.activeInHierarchy)?.UnitButton;
    }

    // The centre of the element on the screen.
    static Vector2 At(iGUIElement element)
    {
        Rect rect = element.getAbsoluteRect();
        return new Vector2(rect.center.x, Screen.height - rect.center.y);
    }

    // The point of the scene object as the main camera shows it.
    static Vector2 At(Transform scene)
    {
        return Camera.main.WorldToScreenPoint(scene.position);
    }

    // From the squad screen: the runes popup in craft mode with a rune dragged onto its first craft slot (its twin follows).
    static void DragARuneOntoTheFirstCraftSlot()
    {
        Tap("RunesButton");
        RunUntil(() => Shown<iGUIButton>("RunesScreen_InactiveCraftModeButton") != null, 600);
        Tap("RunesScreen_InactiveCraftModeButton");
        FrameLoop.RunFrames(5);
        Drag(Shown<iGUIButton>("RuneButton"), At(Shown<iGUIContainer>("RunesScreen_ActiveRuneDropLocation1")));
    }

    /// <summary>
    /// From the start: on the squad screen's combine screen the two Footmen dragged onto the two
    /// pads are combined into one Footman Sergeant, on the server and in the domain, and shown.
    /// </summary>
    [Fact]
    public void TwoFootmenDraggedOntoThePadsAreCombinedIntoAFootmanSergeant()
    {
        using (GameServer.Server server = StartAtTheMainScreen())
        {
            Tap("BuiHeroesButtonElement");
            RunUntil(() => StateController.Instance.TopState is EditFormationScreenGS && StateController.Instance.TopState.Initialized && Shown<iGUIButton>("CombineButton") != null, 600);
            Tap("CombineButton");
            RunUntil(() => StateController.Instance.TopState is PromoteScreenGS && StateController.Instance.TopState.Initialized && Portrait("u-5") != null, 600);
            Transform pads = GameObject.Find("PromoteGrid").transform;
            Drag(Portrait("u-1"), At(pads.Find("Seed1")));
            Drag(Portrait("u-5"), At(pads.Find("Seed2")));
            Tap("PromoteScreen_promoteButton");
            Domain domain = Injector.Instance.Get<Domain>();
            RunUntil(() => domain.Roster.GetUnitByUuid("u-5") == null && Shown<iGUILabel>("UnitTitleLabel") != null, 900);

            Assert.Equal("Footman Sergeant", domain.Roster.GetUnitByUuid("u-1").UnitDef.DefaultName);
            Assert.Equal("Footman Sergeant", Shown<iGUILabel>("UnitTitleLabel").label.text);
            Assert.DoesNotContain(server.State.Player.Unit, u => u.Id == "u-5");
            Assert.Equal(domain.Roster.GetUnitByUuid("u-1").UnitDefinitionId, server.State.Player.Unit.First(u => u.Id == "u-1").DefinitionId);
        }
    }

    /// <summary>
    /// A combine the server refuses (the seed is gone there) leaves the promote and cancel buttons
    /// shown again, so the player can try again or leave.
    /// </summary>
    [Fact]
    public void ACombineTheServerRefusesShowsThePromoteButtonAgain()
    {
        using (GameServer.Server server = StartAtTheMainScreen())
        {
            Tap("BuiHeroesButtonElement");
            RunUntil(() => StateController.Instance.TopState is EditFormationScreenGS && StateController.Instance.TopState.Initialized && Shown<iGUIButton>("CombineButton") != null, 600);
            Tap("CombineButton");
            RunUntil(() => StateController.Instance.TopState is PromoteScreenGS && StateController.Instance.TopState.Initialized && Portrait("u-5") != null, 600);
            Transform pads = GameObject.Find("PromoteGrid").transform;
            Drag(Portrait("u-1"), At(pads.Find("Seed1")));
            Drag(Portrait("u-5"), At(pads.Find("Seed2")));
            server.State.Player.Unit.RemoveAll(u => u.Id == "u-5");
            Tap("PromoteScreen_promoteButton");
            RunUntil(() => Shown<iGUIButton>("PromoteScreen_promoteButton") != null, 900);

            Assert.NotNull(Shown<iGUIButton>("PromoteScreen_promoteButton"));
            Assert.True(UnityEngine.Object.FindObjectOfType<PromoteScreenElements>().PromoteScreen_CancelButton.enabled);
            Assert.NotNull(Injector.Instance.Get<Domain>().Roster.GetUnitByUuid("u-5"));
        }
    }

    static GearDO Gear(Domain domain, string id, RarityEnum rarity)
    {
        domain.GearDefinitions.GearDefinitions[id] = new GearDefinitionDO() { Id = id, Rarity = rarity };
        return new GearDO() { Id = "gear-" + id, DefinitionId = id };
    }

    /// <summary>
    /// Each rarity category holds only its rarity, all gear is sorted highest rarity first (then by
    /// definition id, descending), and the equippable category is empty until a check is set.
    /// </summary>
    [Fact]
    public void GearFiltersGroupByRaritySortAndAskTheEquipCheck()
    {
        FrameLoop.Reset();
        Injector.Reset();
        Domain domain = Injector.Instance.Get<Domain>();
        GearListDO gearList = new GearListDO();
        gearList.AddGear(Gear(domain, "1", RarityEnum.Common));
        gearList.AddGear(Gear(domain, "2", RarityEnum.Epic));
        gearList.AddGear(Gear(domain, "3", RarityEnum.Common));
        gearList.AddGear(Gear(domain, "4", RarityEnum.Legendary));
        GearFilterSorter sorter = gearList.FilterSorter;

        Assert.Equal(new[] { "4", "2", "3", "1" }, sorter.FindGearForFilter(GearCategories.ALL_GEAR).Select(g => g.DefinitionId));
        Assert.Equal(new[] { "3", "1" }, sorter.FindGearForFilter(GearCategories.COMMON).Select(g => g.DefinitionId));
        Assert.Equal(0, sorter.CountGearForFilter(GearCategories.MYTHIC));
        Assert.Equal(0, sorter.CountGearForFilter(GearCategories.EQUIPPABLE));

        sorter.OnCheckCanEquip = gear => gear.Rarity >= RarityEnum.Epic;
        Assert.Equal(0, sorter.CountGearForFilter(GearCategories.EQUIPPABLE));
        sorter.RebuildFilteredGear();
        Assert.Equal(new[] { "4", "2" }, sorter.FindGearForFilter(GearCategories.EQUIPPABLE).Select(g => g.DefinitionId));
    }
}
