/*
 * Drives the store and refill flows end to end, and then checks two purchase helpers on their own.
 * Each end-to-end test calls Fresh, opens a server with NewServer inside a using block and runs
 * the game to the main screen. It then taps elements by name and pumps frames with RunUntil until
 * a wallet or roster figure moves, and compares that figure with the price or quantity read from
 * domain.Store. The last two tests bind editor plugins through BindPlatform and call
 * PurchaseResultHelper and StorePurchaseHelper directly. All tests share Injector.Instance and
 * ServerSettings.BaseUrl, and the Engine collection keeps xUnit from running them in parallel.
 */
using System;
using System.Linq;
using iGUI;
using UnityEngine;
using Xunit;
using static Play;

/// <summary>
/// The store from the program's start against the server stand-in: an item bought with gems, a
/// real-money purchase refused unpaid, a unit pack opened, energy and stamina refilled for gems;
/// then the rules they rest on (purchase result handling, refusal when the balance is short).
/// </summary>
[Collection("Engine")]
public class StoreTests
{
    // Guest sign-in from the start up to the main screen, then the store opened from the top bar.
    static Domain StartAndOpenTheStore(GameServer.Server server)
    {
        StartToTheMainScreen(server);
        Tap("PremiumCurrencyButton");
        // The assert below repeats the wait's condition, so a wait that ends without the store
        // popup fails here rather than at a later tap.
        RunUntil(() => UIC.IsVisible<StoreTabsPopupView>());
        Assert.True(UIC.IsVisible<StoreTabsPopupView>());
        // This is the injector's shared Domain, and callers read wallet and store figures from it
        // after each tap.
        return Injector.Instance.Get<Domain>();
    }

    static void StartToTheMainScreen(GameServer.Server server)
    {
        StartToMainScreen(server);
        // Checking TopState makes a test fail at startup, not at its first tap, when the game
        // stops on some other screen.
        Assert.IsType<MainScreenGS>(StateController.Instance.TopState);
    }

    // Taps the shown refill popup's RefillButton: the gems drop by its cost and the bar is full.
    static void RefillForGems(Domain domain, int cost, Func<int> bar, int max)
    {
        // The balance is read before the tap so the wait below has a value to compare with. For
        // example, 500 gems and a cost of 30 should end at 470.
        int gems = domain.Player.CurrencyOnHand(CurrencyType.GEMS);
        Tap("RefillButton");
        RunUntil(() => domain.Player.CurrencyOnHand(CurrencyType.GEMS) != gems);
        // A few more frames run after the gem change is seen, before the bar is read.
        FrameLoop.RunFrames(5);

        Assert.Equal(gems - cost, domain.Player.CurrencyOnHand(CurrencyType.GEMS));
        // bar is a delegate, so the Energy or Stamina read here is the value after the refill, not
        // the one at the time of the call.
        Assert.Equal(max, bar());
    }

    [Fact]
    public void AGemPaidItemBoughtInTheStoreLowersTheGemsAndAddsTheGold()
    {
        Fresh("store");
        using (GameServer.Server server = NewServer())
        {
            Domain domain = StartAndOpenTheStore(server);
            int gems = domain.Player.CurrencyOnHand(CurrencyType.GEMS);
            int gold = domain.Player.CurrencyOnHand(CurrencyType.GOLD);
            // StoreItems is keyed by item id. The offer price and the quantity are the expected
            // changes: a price of 50 and a quantity of 1000 should turn 200 gems and 0 gold into
            // 150 and 1000.
            StoreItemDO item = domain.Store.StoreItems["gold-1000"];

            // Back to the store's landing page, then its Items page, whose one pack is the gold.
            Tap("BackButton");
            FrameLoop.RunFrames(5);
            // The category is matched by its localized label, so the match follows whatever text
            // the localization holds for this key rather than a fixed string.
            string items = Injector.Instance.Get<LocalizationManager>().Localize("STORE_CATEGORY_3_ITEMS_TEXT");
            // First throws if no landing-page element carries the Items label, which stops the
            // test here.
            Tap(UnityEngine.Object.FindObjectsOfType<LandingPageSmartElement>().First(e => e.CategoryLabel.label.text == items).CategoryButton);
            FrameLoop.RunFrames(5);
            Tap("PackButton");
            // The gem purchase is confirmed through this dialog before the balance can change.
            RunUntil(() => Shown<iGUIButton>("ConfirmGemSpendConfirmButton") != null, 300);
            Tap("ConfirmGemSpendConfirmButton");
            RunUntil(() => domain.Player.CurrencyOnHand(CurrencyType.GEMS) != gems);

            Assert.Equal(gems - item.Offer.Price, domain.Player.CurrencyOnHand(CurrencyType.GEMS));
            Assert.Equal(gold + item.Quantity, domain.Player.CurrencyOnHand(CurrencyType.GOLD));
            // Puts the base URL back to its default so that later tests do not start from the
            // address set during this one.
            ServerSettings.BaseUrl = ServerSettings.DEFAULT_BASE_URL;
        }
    }

    [Fact]
    public void ARealMoneyPurchaseIsRefusedUnpaidAndCreditsNothing()
    {
        Fresh("store");
        using (GameServer.Server server = NewServer())
        {
            Domain domain = StartAndOpenTheStore(server);
            int gems = domain.Player.CurrencyOnHand(CurrencyType.GEMS);
            // gems-100 is the real-money gem pack. Its Offer supplies the currency and product id
            // for the direct request further down.
            StoreItemDO item = domain.Store.StoreItems["gems-100"];

            // No store platform is signed in: the gem pack's purchase is refused and credits nothing.
            Tap("PurchaseButton");
            RunUntil(() => Shown<iGUILabel>("MainMessageBody") != null, 300);
            // The shared message dialog's body is compared with the localized
            // ERROR_PURCHASE_FAILED text, not with a fixed string.
            Assert.Equal(Injector.Instance.Get<LocalizationManager>().Localize("ERROR_PURCHASE_FAILED"), Shown<iGUILabel>("MainMessageBody").label.text);
            Assert.Equal(gems, domain.Player.CurrencyOnHand(CurrencyType.GEMS));

            // A receipt sent to the game server for crediting is refused as unpaid.
            string failure = null;
            // Both callbacks write failure, so the wait below ends on either reply. The "credited"
            // marker lets the assert tell a success from a refusal. The receipt is only the
            // product id as text.
            Services.BuyItem(new ServiceActions { Succeeded = () => failure = "credited", Failed = e => failure = e },
                new Protos.StoreTransactionRequest { ItemId = item.Id, PaymentCurrency = item.Offer.CurrencyType, Receipt = item.Offer.ProductId.ToString() });
            RunUntil(() => failure != null);

            Assert.NotEqual("credited", failure);
            Assert.Equal(gems, domain.Player.CurrencyOnHand(CurrencyType.GEMS));
            ServerSettings.BaseUrl = ServerSettings.DEFAULT_BASE_URL;
        }
    }

    [Fact]
    public void AUnitPackBoughtWithGoldOpensWithItsNewUnit()
    {
        Fresh("store");
        using (GameServer.Server server = NewServer())
        {
            StartToTheMainScreen(server);
            Domain domain = Injector.Instance.Get<Domain>();
            int gold = domain.Player.CurrencyOnHand(CurrencyType.GOLD);
            int units = domain.Roster.NumberOfUnits;

            // The top bar's gold opens the store on its heroes page, whose first pack is paid in gold.
            Tap("SoftCurrencyButton");
            RunUntil(() => Shown<iGUIButton>("PackButton") != null);
            Tap("PackButton");
            // The pack opening's nextButton is used as the sign that the purchase has finished and
            // the pack is open.
            RunUntil(() => Shown<iGUIButton>("nextButton") != null);

            // The bronze pack's offer price is taken in gold: 5000 gold and a price of 1000 should
            // leave 4000.
            Assert.Equal(gold - domain.Store.StoreItems["bronze-pack"].Offer.Price, domain.Player.CurrencyOnHand(CurrencyType.GOLD));
            Assert.Equal(units + 1, domain.Roster.NumberOfUnits);
            // Index 0 of PackContents is the opened unit. Its label must also be active in the
            // hierarchy, so a hidden label with the same text does not count.
            string name = domain.PackContents.Units[0].UnitDef.DefaultName;
            Assert.Contains(UnityEngine.Object.FindObjectsOfType<iGUILabel>(), l => l.gameObject.name == "UnitTitleLabel" && l.label.text == name && l.gameObject.activeInHierarchy);
            ServerSettings.BaseUrl = ServerSettings.DEFAULT_BASE_URL;
        }
    }

    [Fact]
    public void AVoucherPackIsClaimedWithAVoucherFromTheStore()
    {
        Fresh("store");
        using (GameServer.Server server = NewServer())
        {
            StartToTheMainScreen(server);
            Domain domain = Injector.Instance.Get<Domain>();
            int units = domain.Roster.NumberOfUnits;
            // The seed's voucher (game data) and the player's two of it.
            PackVoucherDefinitionDO voucher = domain.PackVoucherDefinitions.GetVoucherDefinition("BRONZE_VOUCHER");
            // The voucher's InventoryId works as a currency key, so the player's vouchers are
            // counted like any other balance.
            Assert.Equal(2, domain.Player.CurrencyOnHand(voucher.InventoryId));

            Tap("SoftCurrencyButton");
            RunUntil(() => Shown<iGUIButton>("PackButton") != null);
            // The heroes page holds more than one pack, so this one is found by its title. First
            // throws if none matches.
            Tap(UnityEngine.Object.FindObjectsOfType<PackSmartElements>().First(p => p.TitleLabel.label.text == "Voucher Pack").PackButton);
            RunUntil(() => Shown<iGUIButton>("nextButton") != null);

            // Claiming the pack spends one voucher, so 2 becomes 1.
            Assert.Equal(1, domain.Player.CurrencyOnHand(voucher.InventoryId));
            Assert.Equal(units + 1, domain.Roster.NumberOfUnits);
            ServerSettings.BaseUrl = ServerSettings.DEFAULT_BASE_URL;
        }
    }

    [Fact]
    public void SpentEnergyAndStaminaAreRefilledForGemsOneAfterTheOtherFromTheTopBar()
    {
        Fresh("store");
        using (GameServer.Server server = NewServer())
        {
            // Two energy and one stamina short of the maximum.
            server.State.Player.EnergyFullTime = DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 2 * server.State.Player.EnergyRegenRate;
            server.State.Player.StaminaFullTime = DateTimeOffset.UtcNow.ToUnixTimeSeconds() + server.State.Player.StaminaRegenRate;
            StartToTheMainScreen(server);
            Domain domain = Injector.Instance.Get<Domain>();
            // This guards the precondition: if the server's setting were ignored, the refill popup
            // below would not prove anything.
            Assert.True(domain.Player.Energy < domain.Player.EnergyMax);

            Tap("EnergyButton");
            RunUntil(() => Shown<iGUIButton>("RefillButton") != null);
            RefillForGems(domain, domain.Player.EnergyRefreshCost, () => domain.Player.Energy, domain.Player.EnergyMax);

            // The top bar takes a finger again once the energy popup has gone.
            Tap("StaminaButton", true);
            RunUntil(() => Shown<iGUIButton>("RefillButton") != null);
            RefillForGems(domain, domain.Player.StaminaRefreshCost, () => domain.Player.Stamina, domain.Player.StaminaMax);
            ServerSettings.BaseUrl = ServerSettings.DEFAULT_BASE_URL;
        }
    }

    [Fact]
    public void ANodeDearerThanTheMaximumEnergyShowsThatNoRefillCoversIt()
    {
        Fresh("store");
        using (GameServer.Server server = NewServer())
        {
            // The PvE map stands at the first scene's marker.
            StartToMainScreen(server, firstScene: true);
            GoHome();
            Tap("BuiPveButtonElement");
            RunUntil(() => UIC.IsVisible<PVEHubPopupView>() && UIC.GetView<PVEHubPopupView>(true).Initialized);
            FrameLoop.RunFrames(60);
            Tap("PVEHubPopupElements_QuestContinueButton");
            RunUntil(() => Shown<iGUIButton>("ToggleMapsButton") != null && UIC.GetView<BattleMapScreenView>(true).Initialized);
            FrameLoop.RunFrames(30);

            // The seed's second map: its node costs more than the player's maximum energy.
            Tap("ToggleMapsButton");
            FrameLoop.RunFrames(30);
            // The map button's userData holds its map number as a boxed int. The cast throws if
            // some button holds another type.
            Tap(UnityEngine.Object.FindObjectsOfType<MapButtonSmartElements>(true).First(e => (int)e.MapButton.userData == 2).MapButton);
            FrameLoop.RunFrames(30);
            // The node's details show once the tray is closed.
            Tap("ToggleMapsButton");
            // The wait also needs the node title to name MAP-2, so a title left over from the
            // first map does not satisfy it.
            RunUntil(() => Shown<iGUILabel>("NodeTitleLabel") != null && Shown<iGUILabel>("NodeTitleLabel").label.text.Contains("MAP-2"));
            Domain domain = Injector.Instance.Get<Domain>();
            // This is the precondition for the popup: the selected node's cost is above the
            // largest energy any refill could give.
            Assert.True(domain.PVEStatus.CurrentMap.SelectedNode.EnergyCost > domain.Player.EnergyMax);
            Tap("BMGoButton");
            RunUntil(() => UIC.IsVisible<EnergyExceedsMaxPopupView>());

            Assert.Equal("Not Enough Energy", Shown<iGUILabel>("_title").label.text);
            // The battle map is still visible, so no battle was started for the dearer node.
            Assert.True(UIC.IsVisible<BattleMapScreenView>());
            ServerSettings.BaseUrl = ServerSettings.DEFAULT_BASE_URL;
        }
    }

    [Fact]
    public void BattleWithoutStaminaOffersTheStaminaRefillForGems()
    {
        Fresh("store");
        using (GameServer.Server server = NewServer())
        {
            // All the stamina spent: the main screen's Battle button offers the refill instead.
            server.State.Player.StaminaFullTime = DateTimeOffset.UtcNow.ToUnixTimeSeconds() + server.State.Player.StaminaMax * server.State.Player.StaminaRegenRate;
            StartToTheMainScreen(server);
            Domain domain = Injector.Instance.Get<Domain>();
            Assert.Equal(0, domain.Player.Stamina);

            Tap("BuiPvpButtonElement");
            RunUntil(() => Shown<iGUIButton>("RefillButton") != null);
            // The Battle button pushed the stamina purchase state instead of starting a battle.
            Assert.IsType<BuyStaminaPopupGS>(StateController.Instance.TopState);
            RefillForGems(domain, domain.Player.StaminaRefreshCost, () => domain.Player.Stamina, domain.Player.StaminaMax);
            ServerSettings.BaseUrl = ServerSettings.DEFAULT_BASE_URL;
        }
    }

    [Fact]
    public void ADelayedPurchaseTheStorePaidLaterIsClaimedOnTheMainScreen()
    {
        Fresh("store");
        using (GameServer.Server server = NewServer())
        {
            Domain domain = StartAndOpenTheStore(server);
            int gems = domain.Player.CurrencyOnHand(CurrencyType.GEMS);
            GoHome();

            // The test itself stands for the store that confirms a pending payment later: the
            // server then holds the payment's message (fetched with the news) and credits it once.
            server.State.Player.InterstitialMessages.Add(new Protos.InterstitialMessage { Id = "payment-1", MessageType = "FACEBOOK_PAYMENT_UPDATE", MessageKey = "COMPLETED_FACEBOOK_PAYMENT_PURCHASE_MESSAGE_KEYgems-100" });
            // Listing the id as paid lets the server credit the payment when it is claimed.
            server.State.PaidDelayedPurchases.Add("payment-1");
            // The news asks the server again once a second has passed since the last time.
            long now = domain.DeviceInfo.ServerAdjustedCurrentTime;
            // This waits on the game's server-adjusted clock, not on frames, until it passes the
            // time read above.
            RunUntil(() => domain.DeviceInfo.ServerAdjustedCurrentTime > now);
            Tap("1-NewsFeedButton");
            RunUntil(() => domain.InterstitialMessages.GetInterstitialMessage("payment-1") != null);
            RunUntil(() => !UIC.IsVisible<NewsFeedPopupView>(), 300, "CloseButton");
            FrameLoop.RunFrames(30);
            // The main screen shows the payment when it next opens.
            Tap("BuiHeroesButtonElement");
            // Heroes opens another state. The wait needs it initialized with its HomeButton shown,
            // so the return home goes through the main screen's opening again.
            RunUntil(() => !In<MainScreenState>() && StateController.Instance.TopState != null && StateController.Instance.TopState.Initialized && Shown<iGUIButton>("HomeButton") != null);
            Tap("HomeButton");
            RunUntil(() => UIC.IsVisible<TransactionCompletePopupView>() && Shown<iGUIButton>("ClaimButton") != null);
            // The popup shows the amount before the claim, and the wallet is still unchanged at
            // this point.
            Assert.Equal("+100", Shown<iGUILabel>("CurrencyLabel").label.text);
            Tap("ClaimButton");
            RunUntil(() => domain.Player.CurrencyOnHand(CurrencyType.GEMS) != gems);
            FrameLoop.RunFrames(5);

            // The claim credits exactly once: gems rise by 100, and the popup closes.
            Assert.Equal(gems + 100, domain.Player.CurrencyOnHand(CurrencyType.GEMS));
            Assert.False(UIC.IsVisible<TransactionCompletePopupView>());
            ServerSettings.BaseUrl = ServerSettings.DEFAULT_BASE_URL;
        }
    }

    static Injector BindPlatform()
    {
        // These bindings come before any Get in the tests that use them, so the helpers resolved
        // afterwards are built with the editor plugins.
        Injector injector = Injector.Instance;
        injector.Bind<PrototypeSynergyService, SynergyEmulation>();
        injector.Bind<IPlatformSupportPlugin, EditorPlatformSupportPlugin>();
        injector.Bind<IGameServicePlugin, EditorGameServicePlugin>();
        return injector;
    }

    [Fact]
    public void AFailedPremiumPurchaseRunsItsCallbackOnceBlocksCreditingAndShowsTheError()
    {
        Fresh("store");
        Injector injector = BindPlatform();
        PurchaseResultHelper helper = injector.Get<PurchaseResultHelper>();
        PrototypeSynergyService synergy = injector.Get<PrototypeSynergyService>();
        int calls = 0;
        PrototypeSynergyService.PurchaseResult seen = PrototypeSynergyService.PurchaseResult.UNDEFINED;
        // Setting the callbacks also clears BlockMTXReceiptCrediting, which the next assert checks
        // before any result arrives.
        helper.SetPurchaseCallbacksAndUnblockReceiptProcessing(r => { calls++; seen = r; });
        Assert.False(synergy.BlockMTXReceiptCrediting);

        helper.PurchaseCompleted(PrototypeSynergyService.PurchaseResult.FAILURE_UNKNOWN);
        // The second FAILURE_UNKNOWN tests the rule that a result after the first does not run the
        // callback again.
        helper.PurchaseCompleted(PrototypeSynergyService.PurchaseResult.FAILURE_UNKNOWN);
        FrameLoop.RunFrames(5);

        Assert.Equal(1, calls);
        Assert.Equal(PrototypeSynergyService.PurchaseResult.FAILURE_UNKNOWN, seen);
        // A failed result turns receipt crediting off again.
        Assert.True(synergy.BlockMTXReceiptCrediting);
        LocalizationManager localization = injector.Get<LocalizationManager>();
        Assert.Equal(localization.Localize("ERROR_PURCHASE_FAILED"), Shown<iGUILabel>("MainMessageBody").label.text);
    }

    [Fact]
    public void AnItemDearerThanTheBalanceIsRefusedWithoutAPurchase()
    {
        Fresh("store");
        Injector injector = BindPlatform();
        Domain domain = injector.Get<Domain>();
        // Ten gems against the price of 50 set below makes the item unaffordable.
        domain.Player.Wallet[CurrencyType.GEMS] = 10;
        StoreItemDO item = new StoreItemDO { Id = "pack-dear", ItemType = (int)StoreItemType.Currency };
        item.Offers.Add(new OfferDO { CurrencyType = CurrencyType.GEMS, Price = 50 });
        domain.Store.StoreItems.Add(item.Id, item);
        AudioPoolSystem audio = AudioPoolSystem.Instance; // started before a click, as at boot
        FrameLoop.RunFrame();

        // The purchase is asked for by item id alone. With the balance short, no confirmation and
        // no PurchasingItem should follow.
        injector.Get<StorePurchaseHelper>().Purchase(item.Id, PurchaseLocationEnum.None);
        FrameLoop.RunFrames(5);

        Assert.Null(Shown<iGUIContainer>("ConfirmGemSpendContainer"));
        Assert.Null(domain.PurchasingItem.ItemId);
        Assert.Equal(10, domain.Player.CurrencyOnHand(CurrencyType.GEMS));
        // The refusal is shown as the can't-afford message title, while the wallet keeps its 10
        // gems.
        Assert.Equal(injector.Get<LocalizationManager>().Localize("MESSAGE_CANT_AFFORD_HEADER"), Shown<iGUILabel>("MainMessageTitle").label.text);
    }
}
