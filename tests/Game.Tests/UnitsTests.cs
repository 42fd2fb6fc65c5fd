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
        GameState active = StateController.Instance.ActiveState;
        return (active != null && active.GetType().Name == "MainScreenGS")
            || StateController.Instance.IsStateActive(Type.GetType("MainScreenState, Assembly-CSharp"));
    }

    /// <summary>
    /// From the start: boot, guest sign-in, main screen, then the squad screen with one slot button
    /// a squad slot; an unlocked slot's button selects its squad, a locked one's offers the slot for
    /// gems, and buying it unlocks it.
    /// </summary>
    [Fact]
    public void SquadScreenOpensFromTheMainScreenWithTheSquadSlots()
    {
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", Path.Combine(Path.GetTempPath(), "units-tests-" + Guid.NewGuid()));
        using (GameServer.Server server = new GameServer.Server(FreePort(), Path.Combine(AppContext.BaseDirectory, "seed.json")))
        {
            server.Start();
            ServerSettings.BaseUrl = server.BaseUrl;
            // The game's resource cache outlives its objects, which the frame loop's reset destroys.
            ResourceCache.Instance.Reset();
            FrameLoop.Reset();
            Injector.Reset();

            // A first start signs in as guest by itself and asks for a name and the EULA.
            new GameObject("GameStart").AddComponent<GameStart>();
            RunUntil(() =>
            {
                LoginScreenElements login = UnityEngine.Object.FindObjectsOfType<LoginScreenElements>().FirstOrDefault(e => e.gameObject.activeInHierarchy);
                if (login != null && login.GetComponent<iGUIRoot>().enabled && login.NameEntryContainer.enabled) login.SetNameButton.triggerEvent("click");
                if (login != null && login.GetComponent<iGUIRoot>().enabled && login.EulaContainer.enabled) login.EulaAcceptButton.triggerEvent("click");
                return MainScreenUp();
            }, 6000);
            Assert.True(MainScreenUp());

            StateController.Instance.EnterState<EditFormationScreenState>();
            RunUntil(() => Shown<EditFormationScreenElements>());
            Assert.True(Shown<EditFormationScreenElements>());

            Domain domain = Injector.Instance.Get<Domain>();
            EditFormationScreenElements elements = UnityEngine.Object.FindObjectsOfType<EditFormationScreenElements>()[0];
            Assert.NotNull(elements.SquadCollectionView.GetSquadSlotButtonAtIndex(domain.Squads.MaxSquadSlots - 1));
            Assert.Null(elements.SquadCollectionView.GetSquadSlotButtonAtIndex(domain.Squads.MaxSquadSlots));

            int unlocked = domain.Squads.NumberOfUnlockedSquads;
            elements.SquadCollectionView.GetSquadSlotButtonAtIndex(unlocked - 1).triggerEvent("click");
            RunUntil(() => domain.Squads.CurrentSquadIndex == unlocked - 1, 30);
            Assert.Equal(unlocked - 1, domain.Squads.CurrentSquadIndex);

            if (domain.Squads.CanUnlockMoreSlots && domain.Player.CurrencyOnHand(PlayerCurrency.GEMS) >= domain.Squads.CostOfNextSquadSlot)
            {
                elements.SquadCollectionView.GetSquadSlotButtonAtIndex(unlocked).triggerEvent("click");
                RunUntil(() => Shown<BuySquadSlotPopupElements>(), 300);
                UnityEngine.Object.FindObjectsOfType<BuySquadSlotPopupElements>()[0].BuySquadSlot_PurchaseButton.triggerEvent("click");
                RunUntil(() => domain.Squads.NumberOfUnlockedSquads > unlocked, 600);
                Assert.Equal(unlocked + 1, domain.Squads.NumberOfUnlockedSquads);
            }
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
