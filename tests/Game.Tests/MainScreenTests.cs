using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using iGUI;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class MainScreenTests
{
    static void Fresh()
    {
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", Path.Combine(Path.GetTempPath(), "main-tests-" + Guid.NewGuid()));
        // The game's resource cache outlives its objects, which the frame loop's reset destroys.
        ResourceCache.Instance.Reset();
        FrameLoop.Reset();
        Injector.Reset();
    }

    static int FreePort()
    {
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    // An element the player can see: active, and enabled together with every element above it.
    static T Shown<T>(string name) where T : iGUIElement
    {
        return UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault(e => e.gameObject.name == name && e.gameObject.activeInHierarchy
            && e.GetComponentsInParent<iGUIElement>().All(p => p.enabled));
    }

    static void Tap(string name)
    {
        iGUIButton button = Shown<iGUIButton>(name);
        if (button != null)
        {
            button.triggerEvent("click");
        }
    }

    static void Tap(iGUIElement element)
    {
        element.triggerEvent("click");
    }

    // The shown news feed row with this title.
    static NewsFeedItemSmartElements NewsItem(string titleKey)
    {
        return UnityEngine.Object.FindObjectsOfType<NewsFeedItemSmartElements>().FirstOrDefault(n => n.TitleLabel.label.text == LocalizationManager.Instance.Localize(titleKey)
            && n.gameObject.activeInHierarchy && n.GetComponentInParent<iGUIRoot>() != null && n.ActionButton.GetComponentsInParent<iGUIElement>().All(p => p.enabled));
    }

    static void RunUntil(Func<bool> done, int frames = 3000, string tap = null)
    {
        for (int frame = 0; frame < frames && !done(); frame++)
        {
            if (tap != null) Tap(tap);
            FrameLoop.RunFrame();
            Thread.Sleep(1);
        }
    }

    static GameServer.Server StartServer()
    {
        GameServer.Server server = new GameServer.Server(FreePort(), Path.Combine(AppContext.BaseDirectory, "seed.json"));
        server.Start();
        ServerSettings.BaseUrl = server.BaseUrl;
        return server;
    }

    // The program's start: guest sign-in, a name, the EULA, then the main screen.
    static void SignIn()
    {
        UnityEngine.Object.Instantiate(Resources.Load<GameObject>("first_scene")).name = "first_scene";
        new GameObject("GameStart").AddComponent<GameStart>();
        for (int frame = 0; frame < 6000 && !(StateController.Instance.ActiveState is MainScreenGS && StateController.Instance.ActiveState.Initialized); frame++)
        {
            if (StateController.Instance.ActiveState is LoginGS && Shown<iGUIContainer>("EulaContainer") != null) Tap("EulaAcceptButton");
            if (Shown<iGUIContainer>("ButtonSelectContainer") != null) Tap("GuestButton");
            iGUITextfield nameField = Shown<iGUITextfield>("NameEntryTextField");
            if (nameField != null && Shown<iGUIContainer>("NameEntryContainer") != null && nameField.value != "Tester")
            {
                nameField.value = "Tester";
                nameField.triggerEvent("ValueChange");
                Tap("SetNameButton");
            }
            FrameLoop.RunFrame();
            Thread.Sleep(1);
        }
    }

    // Home from the options screen: the top bar's home button enters the main screen's view.
    static void GoHome()
    {
        Tap("optionsButton");
        RunUntil(() => Shown<iGUIButton>("HomeButton") != null, 300);
        Tap("HomeButton");
        RunUntil(() => UIC.IsVisible<MainScreenView>() && Shown<iGUIButton>("NewsFeedButtonElement") != null);
        FrameLoop.RunFrames(60);
    }

    [Fact]
    public void GuestSignInReachesTheMainScreenWithTheTopBarTheStatCardAndTheOptions()
    {
        Fresh();
        using (GameServer.Server server = StartServer())
        {
            SignIn();

            Assert.IsType<MainScreenGS>(StateController.Instance.ActiveState);
            Domain domain = Injector.Instance.Get<Domain>();
            Assert.Equal(domain.Player.CurrencyOnHand((int)CurrencyEnum.Gold).ToString(), Shown<iGUILabel>("SoftQuantityLabel").label.text);
            Assert.Equal(domain.Player.Level.ToString(), Shown<iGUILabel>("LevelLabel").label.text);
            Assert.NotNull(Shown<iGUIButton>("BuiPveButtonElement"));

            Tap("XPStatCardButton");
            FrameLoop.RunFrames(60);
            Assert.Contains(domain.Player.Name, Shown<iGUILabel>("AccountNameLabel").label.text);
            Tap("CloseButton");
            FrameLoop.RunFrames(60);

            Tap("optionsButton");
            FrameLoop.RunFrames(60);
            Tap("AudioSettingsButton");
            FrameLoop.RunFrames(10);
            Assert.NotNull(Shown<iGUIToggleButton>("MusicToggleButton"));
            Assert.Null(Shown<iGUIButton>("AboutButton"));
            Tap("AudioCloseButton");
            Tap("MoreCloseButton");
            FrameLoop.RunFrames(60);

            // The top bar's options: the encyclopedia, its second category.
            Tap("OptionsButton");
            FrameLoop.RunFrames(60);
            Tap("EncyclopediaButton");
            RunUntil(() => StateController.Instance.ActiveState is EncyclopediaPopupGS && StateController.Instance.ActiveState.Initialized, 300);
            Tap("HelpButton2");
            Assert.Equal(LocalizationManager.Instance.Localize("HELPOVERLAY_PANEL_2_0"), Shown<iGUILabel>("HelpText").label.text);
        }
    }

    [Fact]
    public void TheNewsFeedPaysItsGiftOnceAndOpensItsAnnouncement()
    {
        Fresh();
        using (GameServer.Server server = StartServer())
        {
            SignIn();
            GoHome();
            Domain domain = Injector.Instance.Get<Domain>();
            int gold = domain.Player.CurrencyOnHand((int)CurrencyEnum.Gold);
            // The news feed asks the server again once its refresh interval (a second and more) has passed.
            Thread.Sleep(1100);

            Tap("NewsFeedButtonElement");
            RunUntil(() => NewsItem("NEWS_GIFT_TITLE") != null);
            Tap(NewsItem("NEWS_GIFT_TITLE").ActionButton);
            RunUntil(() => domain.Player.CurrencyOnHand((int)CurrencyEnum.Gold) != gold);
            Assert.Equal(gold + 500, domain.Player.CurrencyOnHand((int)CurrencyEnum.Gold));
            Assert.Equal(LocalizationManager.Instance.Localize("BUTTON_CLAIMED_LOC_KEY"), NewsItem("NEWS_GIFT_TITLE").ActionButtonLabel.label.text);

            // The announcement opens its interstitial.
            Tap("CloseButton");
            FrameLoop.RunFrames(300);
            Tap("NewsFeedButtonElement");
            RunUntil(() => NewsItem("NEWS_WELCOME_TITLE") != null);
            Tap(NewsItem("NEWS_WELCOME_TITLE").ActionButton);
            RunUntil(() => Shown<iGUILabel>("AnnouncementTitleLabel") != null);
            Assert.Equal(LocalizationManager.Instance.Localize("NEWS_WELCOME_TITLE"), Shown<iGUILabel>("AnnouncementTitleLabel").label.text);
            Assert.Equal(gold + 500, server.State.Player.Inventory.Item.First(i => i.Id == (int)CurrencyEnum.Gold).Quantity);
        }
    }

    [Fact]
    public void AnInterstitialMessageShowsOverTheMainScreenOnceAndGoesWhereItLinks()
    {
        Fresh();
        using (GameServer.Server server = StartServer())
        {
            // The interstitials show once a run of the program: this is a new run.
            typeof(MainScreenGS).GetField("_oneTimeInterstitialsShown", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, false);
            server.State.Player.InterstitialMessages.Add(new Protos.InterstitialMessage { Id = "welcome", TitleKey = "NEWS_WELCOME_TITLE", MessageKey = "NEWS_WELCOME_MESSAGE", Link = "MAIN_SCREEN" });
            SignIn();
            RunUntil(() => StateController.Instance.ActiveState is InterstitialPopupGS && StateController.Instance.ActiveState.Initialized, 300);

            Assert.Equal(LocalizationManager.Instance.Localize("NEWS_WELCOME_TITLE"), Shown<iGUILabel>("TitleLabel").label.text);
            Tap("LinkButton");
            RunUntil(() => StateController.Instance.ActiveState is MainScreenGS && StateController.Instance.ActiveState.Initialized);
            Assert.True(Injector.Instance.Get<LocalPrefs>().HasKey("welcome"));
        }
    }

    [Fact]
    public void AnAchievedMissionIsClaimedOnceAndItsSeriesGoesOn()
    {
        Fresh();
        using (GameServer.Server server = StartServer())
        {
            SignIn();
            GoHome();
            Domain domain = Injector.Instance.Get<Domain>();
            int gold = domain.Player.CurrencyOnHand((int)CurrencyEnum.Gold);

            Tap("BuiLeaderboardButtonElement");
            RunUntil(() => Shown<iGUIButton>("MissionsButton") != null);
            Tap("MissionsButton");
            RunUntil(() => Shown<iGUIButton>("MissionClaimButton") != null, 300);
            Tap("MissionClaimButton");
            RunUntil(() => domain.MissionStatus.GetMissionByID("first_win").Claimed);
            FrameLoop.RunFrames(60);

            Assert.Equal(gold + 250, domain.Player.CurrencyOnHand((int)CurrencyEnum.Gold));
            Assert.Equal("1/3", Shown<iGUILabel>("MissionsCountLabel").label.text);
            Assert.Null(Shown<iGUIButton>("MissionClaimButton"));
            Assert.Contains(UnityEngine.Object.FindObjectsOfType<iGUILabel>(), l => l.gameObject.name == "TitleLabel" && l.label.text == LocalizationManager.Instance.Localize("ACHIEVEMENT_FIVE_WINS_TITLE"));
        }
    }

    [Fact]
    public void TheAlliesButtonAsksForTheCountryFirstAndKeepsTheOneChosen()
    {
        Fresh();
        using (GameServer.Server server = StartServer())
        {
            SignIn();
            GoHome();

            Tap("BuiAllyButtonElement");
            RunUntil(() => Shown<iGUIButton>("OkButton") != null);
            CountryListSmartElements canada = UnityEngine.Object.FindObjectsOfType<CountryListSmartElements>().First(c => c.CountryLabel.label.text == LocalizationManager.Instance.Localize("COUNTRY_NAME_CA"));
            Tap(canada.CountryButton);
            Tap("OkButton");
            FrameLoop.RunFrames(60);

            Assert.Equal("CA", Injector.Instance.Get<GeolocationHelper>().GetCountryCode());
            Assert.False(UIC.IsVisible<SelectCountryPopupView>());
        }
    }

    [Fact]
    public void AGuildsLanguageIsChosenFromTheLanguageList()
    {
        Fresh();
        using (GameServer.Server server = StartServer())
        {
            SignIn();
            GoHome();

            Tap("EnabledGuildButtonElement");
            RunUntil(() => Shown<iGUIButton>("CreateGuildButton") != null);
            Tap("CreateGuildButton");
            RunUntil(() => Shown<iGUIButton>("ChooseLanguageButton") != null);
            Tap("ChooseLanguageButton");
            RunUntil(() => Shown<iGUIButton>("SelectButton") != null);
            FrameLoop.RunFrames(60);
            LanguageListSmartElements french = UnityEngine.Object.FindObjectsOfType<LanguageListSmartElements>().First(l => l.ItemLabel.label.text == LocalizationManager.Instance.Localize("LANGUAGE_FRENCH"));
            Tap(french.SelectButton);
            Tap("OkButton");
            FrameLoop.RunFrames(60);

            Assert.Equal(LocalizationManager.Instance.Localize("LANGUAGE_FRENCH"), Shown<iGUIButton>("ChooseLanguageButton").label.text);
        }
    }

    [Fact]
    public void ABattleWonPastTheNextLevelsXpShowsThePlayerLevelUpBeforeTheNodesCompletion()
    {
        Fresh();
        using (GameServer.Server server = StartServer())
        {
            server.State.Player.Xp = 95;
            SignIn();

            Tap("BuiPveButtonElement");
            RunUntil(() => StateController.Instance.ActiveState is BattleMapGS && StateController.Instance.ActiveState.Initialized, 1500);
            Tap("BMGoButton");
            RunUntil(() => StateController.Instance.ActiveState is PVEBattleScreenGS, 3000, "fightButton");
            RunUntil(() => StateController.Instance.ActiveState.Initialized && Shown<iGUIButton>("ContinueButton") != null, 12000, "fightButton");
            Tap("ContinueButton");
            RunUntil(() => StateController.Instance.ActiveState is PlayerLevelUpScreenGS && StateController.Instance.ActiveState.Initialized, 600);

            Assert.Equal(string.Format(LocalizationManager.Instance.Localize("PLAYER_LEVEL_UP_STRING"), 2), Shown<iGUILabel>("LevelUpLabel").label.text);
            Shown<iGUIImage>("ClickOverlay").triggerEvent("Click");
            RunUntil(() => StateController.Instance.ActiveState is PVENodeCompletionScreenGS, 600);
            Assert.IsType<PVENodeCompletionScreenGS>(StateController.Instance.ActiveState);
        }
    }

    [Fact]
    public void AGuildIsReportedFromItsPageOnItsOwnReportPage()
    {
        Fresh();
        using (GameServer.Server server = StartServer())
        {
            SignIn();
            GoHome();

            Tap("EnabledGuildButtonElement");
            RunUntil(() => Shown<iGUIButton>("BackgroundButton") != null);
            Tap("BackgroundButton");
            RunUntil(() => Shown<iGUIButton>("ReportAbuseButton") != null);
            Tap("ReportAbuseButton");
            RunUntil(() => Shown<iGUIButton>("GuildAbuseSexualButton") != null);
            Assert.Null(Shown<iGUIButton>("ApplicationAbuseSexualButton"));
            Tap("GuildAbuseSexualButton");
            Tap("SubmitButton");
            RunUntil(() => Shown<iGUILabel>("MainMessageTitle") != null);

            Assert.Equal(LocalizationManager.Instance.Localize("REPORT_ABUSE_SUCCESS_TITLE"), Shown<iGUILabel>("MainMessageTitle").label.text);
        }
    }

    [Fact]
    public void TheGalleryCountsTheOwnedHeroesAndShowsARaritysPortraits()
    {
        Fresh();
        using (GameServer.Server server = StartServer())
        {
            SignIn();
            GoHome();

            // The ticker's event, then its gallery button.
            Tap("MainScreen_TickerButton");
            RunUntil(() => Shown<iGUIButton>("PVPEventInfoPopup_GalleryButton") != null);
            Tap("PVPEventInfoPopup_GalleryButton");
            RunUntil(() => Shown<iGUILabel>("GalleryPopup_SummonedLabel") != null);
            Assert.Equal(string.Format(LocalizationManager.Instance.Localize("GALLERY_SUMMONED"), 4, 6), Shown<iGUILabel>("GalleryPopup_SummonedLabel").label.text);

            FrameLoop.RunFrames(120);
            Tap("GalleryPopup_CategoryRightButton");
            Tap("GalleryPopup_CategoryRightButton");
            // iGUI draws a page's portraits from the popup's root down through enabled items.
            Func<bool> archerShown = () => UnityEngine.Object.FindObjectsOfType<iGUILabel>(true).Any(l => l.gameObject.name == "GalleryPortrait_UnitName" && l.label.text == "Archer"
                && l.GetComponentsInParent<iGUIRoot>(true).Any(r => r.gameObject.activeInHierarchy) && l.GetComponentsInParent<iGUIElement>(true).All(p => p.enabled));
            RunUntil(archerShown, 300);
            Assert.Equal(LocalizationManager.Instance.Localize("GALLERY_COMMON_TITLE"), Shown<iGUILabel>("GalleryPopup_SubcategoryLabel").label.text);
            Assert.True(archerShown());
        }
    }

    [Fact]
    public void EnergyRefillsOnePointEachRegenPeriodUntilTheServersFullTime()
    {
        Fresh();
        Domain domain = Injector.Instance.Get<Domain>();
        domain.Player.EnergyMax = 30;
        domain.Player.EnergyRegenRate = 300;
        EnergyUpdater updater = EnergyUpdater.Instance;

        // 650 s until full: three points are missing, the next one comes in 50 s.
        updater.ServerUpdatedValue(1000, 1650);
        Assert.Equal(27, domain.Player.Energy);
        Assert.Equal(50.0, (double)updater.SecondsUntilNextRefill(), 1);

        float step = FrameLoop.Step;
        try
        {
            FrameLoop.Step = 10f;
            FrameLoop.RunFrames(6);
            Assert.Equal(28, domain.Player.Energy);
            FrameLoop.RunFrames(70);
            Assert.Equal(30, domain.Player.Energy);
            Assert.Equal(0.0, (double)updater.SecondsUntilFull());
        }
        finally
        {
            FrameLoop.Step = step;
        }
    }

    [Fact]
    public void StaminaAtItsFullTimeIsFull()
    {
        Fresh();
        Domain domain = Injector.Instance.Get<Domain>();
        domain.Player.StaminaMax = 10;
        domain.Player.StaminaRegenRate = 600;

        StaminaUpdater.Instance.ServerUpdatedValue(5000, 0);

        Assert.Equal(10, domain.Player.Stamina);
        Assert.Equal(0.0, (double)StaminaUpdater.Instance.SecondsUntilNextRefill());
    }

    [Fact]
    public void ALevelUpMessageShowsOnceForTheLevelThatOpensItsFeature()
    {
        Fresh();
        Domain domain = Injector.Instance.Get<Domain>();
        domain.Player.FortifyFeatureUnlockLevel = 5;
        domain.Player.ConsumeFeatureUnlockLevel = 8;
        LevelUpMessageManager manager = Injector.Instance.Get<LevelUpMessageManager>();

        domain.Player.Level = 4;
        Assert.Null(manager.ShouldWeShowLevelUpMessage());

        domain.Player.Level = 5;
        LevelUpTutorialMessage message = manager.ShouldWeShowLevelUpMessage();
        Assert.Equal(LevelUpTransitionScreen.LUTS_FortifyScreen, message.GameStateToGoTo);

        manager.ShowLevelUpMessage(null);
        Assert.Null(manager.ShouldWeShowLevelUpMessage());
    }

    [Fact]
    public void TheNewsFeedOpensByItselfOnlyWhileAMessageIsUnderItsViewLimit()
    {
        Fresh();
        Domain domain = Injector.Instance.Get<Domain>();
        InterstitialMessageDO message = new InterstitialMessageDO { Id = "news1", MaxViewCount = 2 };
        message.AddInterstitialType(InterstitialMessageDO.InterstitialTypesEnum.DEFAULT);
        domain.InterstitialMessages.InterstitialMessages = new List<InterstitialMessageDO> { message };
        InterstitialManager manager = Injector.Instance.Get<InterstitialManager>();

        Assert.True(manager.ShouldAutoShowNewsFeed());
        Assert.True(manager.ShouldAutoShowNewsFeed());
        Assert.False(manager.ShouldAutoShowNewsFeed());
    }

    [Fact]
    public void EveryLanguageGoesToItsServerCodeAndBackAndAnUnknownCodeIsEnglish()
    {
        foreach (LanguageType language in Enum.GetValues(typeof(LanguageType)))
        {
            Assert.Equal(language, LanguageUtil.ConvertLanguageStringToEnum(LanguageUtil.ConvertLanguageTypeToString(language)));
        }
        Assert.Equal(LanguageType.ENG_US, LanguageUtil.ConvertLanguageStringToEnum("xx"));
    }
}
