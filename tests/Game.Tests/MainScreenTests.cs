/*
 * Drives the game through its start and main screen against a local game server, using the helpers
 * in Play to tap buttons by name and to run frames until a condition holds. Most tests call Fresh,
 * build a server, sign in as a guest and often go home to the second main screen; the caller's
 * using block disposes the server. Some tests skip the server and check domain objects, updaters
 * and managers directly after Fresh. Static flags that last for a whole run are reset by
 * reflection before the tests that depend on them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using iGUI;
using UnityEngine;
using Xunit;
using static Play;

/// <summary>
/// xUnit runs tests of one collection one at a time, and these tests share singletons (Injector,
/// StateController, FrameLoop, static flags), so they must not overlap.
/// </summary>
[Collection("Engine")]
public class MainScreenTests
{
    // The shown news feed row with this title.
    static NewsFeedItemSmartElements NewsItem(string titleKey)
    {
        // Finds the row whose title equals the localized key, is active, sits under an iGUIRoot
        // and has every element above its action button enabled, the same visibility rule as
        // Shown. Returns null when none matches, so callers poll it with RunUntil and look it up
        // again instead of keeping an older result.
        return UnityEngine.Object.FindObjectsOfType<NewsFeedItemSmartElements>().FirstOrDefault(n => n.TitleLabel.label.text == LocalizationManager.Instance.Localize(titleKey)
            && n.gameObject.activeInHierarchy && n.GetComponentInParent<iGUIRoot>() != null && n.ActionButton.GetComponentsInParent<iGUIElement>().All(p => p.enabled));
    }

    // The program's start (the first scene, guest sign-in, a name, the EULA) to the main screen.
    static void SignIn(GameServer.Server server)
    {
        // Runs StartToMainScreen with its default name, "Tester", which is typed into the name
        // field when that field shows.
        StartToMainScreen(server, firstScene: true);
    }

    // The main screen's PvE map: its node fought and won, the battle played to its end and continued.
    static void WinTheMapsNode()
    {
        Tap("BuiPveButtonElement");
        // RunUntil returns silently when its frame budget runs out, so a missed state shows up
        // only as a failure in a later step.
        RunUntil(() => Entered<BattleMapGS>(), 1500);
        Tap("BMGoButton");
        // The fight button is tapped on each frame in which it is shown and takes a finger, until
        // the battle screen is the top state.
        RunUntil(() => In<PVEBattleScreenGS>(), 3000, "fightButton");
        // The 12000-frame budget covers the whole battle, with the fight button still tapped
        // whenever it appears.
        RunUntil(() => StateController.Instance.TopState.Initialized && Shown<iGUIButton>("ContinueButton") != null, 12000, "fightButton");
        // Tap without required does nothing when the button is missing, so the caller's next wait
        // is what fails.
        Tap("ContinueButton");
    }

    // A fresh start to the main screen, then the second main screen.
    static GameServer.Server StartAtHome()
    {
        Fresh("main");
        // The server is only built here; SignIn starts it through Serve and points the game at its
        // URL.
        GameServer.Server server = NewServer();
        SignIn(server);
        // GoHome taps the options button, then the top bar's home button, and waits until exactly
        // one main screen root and the news feed button are shown.
        GoHome();
        return server;
    }

    // Taps the button, then runs until the next one is shown.
    static void TapUntilShown(string name, string next, int frames = 3000)
    {
        Tap(name);
        // If the next button never appears within the frame budget, this simply returns, and the
        // test's following tap or assert fails.
        RunUntil(() => Shown<iGUIButton>(next) != null, frames);
    }

    [Fact]
    public void GuestSignInReachesTheMainScreenWithTheTopBarTheStatCardAndTheOptions()
    {
        Fresh("main");
        using (GameServer.Server server = NewServer())
        {
            SignIn(server);

            Assert.IsType<MainScreenGS>(StateController.Instance.TopState);
            Domain domain = Injector.Instance.Get<Domain>();
            // The gold label must equal the plain ToString of the amount on hand, so a value of
            // 1200 reads "1200" with no separators.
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
            // While the audio panel is open, the About button is expected not to be shown.
            Assert.Null(Shown<iGUIButton>("AboutButton"));
            Tap("AudioCloseButton");
            Tap("MoreCloseButton");
            FrameLoop.RunFrames(60);

            // The top bar's options: the encyclopedia, its second category.
            Tap("OptionsButton");
            FrameLoop.RunFrames(60);
            Tap("EncyclopediaButton");
            RunUntil(() => Entered<EncyclopediaPopupGS>(), 300);
            Tap("HelpButton2");
            // HelpButton2 must show the first panel of the second help category.
            Assert.Equal(LocalizationManager.Instance.Localize("HELPOVERLAY_PANEL_2_0"), Shown<iGUILabel>("HelpText").label.text);
        }
    }

    [Fact]
    public void TheNewsFeedPaysItsGiftOnceAndOpensItsAnnouncement()
    {
        using (GameServer.Server server = StartAtHome())
        {
            Domain domain = Injector.Instance.Get<Domain>();
            // The gold baseline is read before the claim, so the checks below compare against it.
            int gold = domain.Player.CurrencyOnHand((int)CurrencyEnum.Gold);
            // The news feed asks the server again once its refresh interval (a second and more) has passed.
            Thread.Sleep(1100);

            Tap("1-NewsFeedButton");
            RunUntil(() => NewsItem("NEWS_GIFT_TITLE") != null);
            Tap(NewsItem("NEWS_GIFT_TITLE").ActionButton);
            // Waits until any change in gold, then checks the exact amount; a second payment would
            // make the total 1000 higher instead of 500 and fail.
            RunUntil(() => domain.Player.CurrencyOnHand((int)CurrencyEnum.Gold) != gold);
            Assert.Equal(gold + 500, domain.Player.CurrencyOnHand((int)CurrencyEnum.Gold));
            // The row's button label switching to the claimed text is what blocks a second claim.
            Assert.Equal(LocalizationManager.Instance.Localize("BUTTON_CLAIMED_LOC_KEY"), NewsItem("NEWS_GIFT_TITLE").ActionButtonLabel.label.text);

            // The announcement opens its interstitial. A close while the popup still grows is not taken: tapped until it goes.
            RunUntil(() => !UIC.IsVisible<NewsFeedPopupView>(), 300, "CloseButton");
            // Gives the closed popup 300 frames before the feed is opened again.
            FrameLoop.RunFrames(300);
            Tap("1-NewsFeedButton");
            RunUntil(() => NewsItem("NEWS_WELCOME_TITLE") != null);
            Tap(NewsItem("NEWS_WELCOME_TITLE").ActionButton);
            RunUntil(() => Shown<iGUILabel>("AnnouncementTitleLabel") != null);
            Assert.Equal(LocalizationManager.Instance.Localize("NEWS_WELCOME_TITLE"), Shown<iGUILabel>("AnnouncementTitleLabel").label.text);
            // Reads the server's own inventory, so the gift must have been paid exactly once on
            // the server too.
            Assert.Equal(gold + 500, server.State.Player.Inventory.Item.First(i => i.Id == (int)CurrencyEnum.Gold).Quantity);
        }
    }

    // An announcement with a link shows its footer bar with the link's button.
    [Fact]
    public void AnAnnouncementWithALinkShowsItsFooterButton()
    {
        using (GameServer.Server server = StartAtHome())
        {
            // Changes the seed's news item on the server before the feed asks again, so the next
            // fetch carries the link.
            server.State.News.First(n => n.Id == "news_welcome").UrlLink = "http://127.0.0.1/welcome";
            // The news feed asks the server again once its refresh interval (a second and more) has passed.
            Thread.Sleep(1100);

            Tap("1-NewsFeedButton");
            RunUntil(() => NewsItem("NEWS_WELCOME_TITLE") != null);
            Tap(NewsItem("NEWS_WELCOME_TITLE").ActionButton);
            RunUntil(() => Shown<iGUILabel>("AnnouncementTitleLabel") != null);
            Assert.NotNull(Shown<iGUIButton>("FooterButton"));
        }
    }

    // After a tap on an expired gem promo (refused), the feed's other rows still take taps.
    [Fact]
    public void AnExpiredGemPromosTapLeavesTheFeedsOtherRowsTakingTaps()
    {
        using (GameServer.Server server = StartAtHome())
        {
            // Times are the server's seconds: this promo ended an hour ago.
            server.State.News.Add(new Protos.InterstitialMessage { Id = "news_gems", TitleKey = "NEWS_GEMS_EXPIRED_TITLE", Link = "GEM_STORE", InterstitialType = { 9 }, ExpireTime = DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 3600 });
            // The news feed asks the server again once its refresh interval (a second and more) has passed.
            Thread.Sleep(1100);

            Tap("1-NewsFeedButton");
            // Both rows must be shown before any tap.
            RunUntil(() => NewsItem("NEWS_GEMS_EXPIRED_TITLE") != null && NewsItem("NEWS_WELCOME_TITLE") != null);
            // No frames run between the two taps. The second Tap waits up to 300 frames for the
            // welcome row to take a finger and fails the test if it stays passive after the
            // refused promo.
            Tap(NewsItem("NEWS_GEMS_EXPIRED_TITLE").ActionButton);
            Tap(NewsItem("NEWS_WELCOME_TITLE").ActionButton);
            RunUntil(() => Shown<iGUILabel>("AnnouncementTitleLabel") != null);
            // The null-conditional gives a failed Equal instead of a NullReferenceException when
            // the label never appeared.
            Assert.Equal(LocalizationManager.Instance.Localize("NEWS_WELCOME_TITLE"), Shown<iGUILabel>("AnnouncementTitleLabel")?.label.text);
        }
    }

    [Fact]
    public void AnInterstitialMessageShowsOverTheMainScreenOnceAndGoesWhereItLinks()
    {
        Fresh("main");
        using (GameServer.Server server = NewServer())
        {
            // The interstitials show once a run of the program: this is a new run.
            typeof(MainScreenGS).GetField("_oneTimeInterstitialsShown", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, false);
            // Added to the player's state before sign-in, so the start delivers it with the
            // player's data.
            server.State.Player.InterstitialMessages.Add(new Protos.InterstitialMessage { Id = "welcome", TitleKey = "NEWS_WELCOME_TITLE", MessageKey = "NEWS_WELCOME_MESSAGE", Link = "MAIN_SCREEN" });
            SignIn(server);
            RunUntil(() => Entered<InterstitialPopupGS>(), 300);

            Assert.Equal(LocalizationManager.Instance.Localize("NEWS_WELCOME_TITLE"), Shown<iGUILabel>("TitleLabel").label.text);
            Tap("LinkButton");
            RunUntil(() => Entered<MainScreenGS>());
            // A LocalPrefs key equal to the message id records that the message has been shown.
            Assert.True(Injector.Instance.Get<LocalPrefs>().HasKey("welcome"));
        }
    }

    // The link shows the input-blocking overlay until the store has shown, with nothing to scroll to.
    [Fact]
    public void AUnitStoreLinkToAPackTheStoreDoesNotHoldOpensTheStoreAndLeavesInputFree()
    {
        using (GameServer.Server server = StartAtHome())
        {
            // Added straight to the client's domain, with no server round trip, and with a pack id
            // that is not in the store.
            Injector.Instance.Get<Domain>().InterstitialMessages.InterstitialMessages.Add(new InterstitialMessageDO { Id = "unit_pack", TitleKey = "NEWS_WELCOME_TITLE", MessageKey = "NEWS_WELCOME_MESSAGE", Link = InterstitialLink.UNIT_STORE, PackID = "no_such_pack" });
            InterstitialManager.Instance.ShowInterstitial("unit_pack");
            RunUntil(() => Shown<iGUIButton>("InterstitialPopup_LinkButton") != null, 300);

            // With required set, a missing link button fails the test here instead of passing
            // silently.
            Tap("InterstitialPopup_LinkButton", required: true);
            RunUntil(() => UIC.IsVisible<StoreTabsPopupView>() && !BusyOverlay.IsAnyShowing());
            // Asserted again because the RunUntil above ends without failing when its frames run
            // out.
            Assert.False(BusyOverlay.IsAnyShowing());
            Assert.True(UIC.IsVisible<StoreTabsPopupView>());
        }
    }

    [Fact]
    public void AnAchievedMissionIsClaimedOnceAndItsSeriesGoesOn()
    {
        using (GameServer.Server server = StartAtHome())
        {
            Domain domain = Injector.Instance.Get<Domain>();
            int gold = domain.Player.CurrencyOnHand((int)CurrencyEnum.Gold);

            // The leaderboard screen holds the missions button.
            TapUntilShown("BuiLeaderboardButtonElement", "MissionsButton");
            TapUntilShown("MissionsButton", "MissionClaimButton", 300);
            Tap("MissionClaimButton");
            // Polls the domain until the first_win mission is marked claimed.
            RunUntil(() => domain.MissionStatus.GetMissionByID("first_win").Claimed);
            FrameLoop.RunFrames(60);

            // The claim must add exactly 250 gold to the baseline.
            Assert.Equal(gold + 250, domain.Player.CurrencyOnHand((int)CurrencyEnum.Gold));
            Assert.Equal("1/3", Shown<iGUILabel>("MissionsCountLabel").label.text);
            // The claim button is gone after the claim, so the mission cannot be claimed twice.
            Assert.Null(Shown<iGUIButton>("MissionClaimButton"));
            // Searches every label, shown or not, for the next mission's title in the series.
            Assert.Contains(UnityEngine.Object.FindObjectsOfType<iGUILabel>(), l => l.gameObject.name == "TitleLabel" && l.label.text == LocalizationManager.Instance.Localize("ACHIEVEMENT_FIVE_WINS_TITLE"));
        }
    }

    [Fact]
    public void TheAlliesButtonAsksForTheCountryFirstAndKeepsTheOneChosen()
    {
        using (GameServer.Server server = StartAtHome())
        {
            TapUntilShown("BuiAllyButtonElement", "OkButton");
            // First throws when no row shows Canada's localized name, which fails the test.
            CountryListSmartElements canada = UnityEngine.Object.FindObjectsOfType<CountryListSmartElements>().First(c => c.CountryLabel.label.text == LocalizationManager.Instance.Localize("COUNTRY_NAME_CA"));
            Tap(canada.CountryButton);
            Tap("OkButton");
            FrameLoop.RunFrames(60);

            // The chosen country must stay as the geolocation helper's code after the popup
            // closes.
            Assert.Equal("CA", Injector.Instance.Get<GeolocationHelper>().GetCountryCode());
            Assert.False(UIC.IsVisible<SelectCountryPopupView>());
        }
    }

    [Fact]
    public void AGuildsLanguageIsChosenFromTheLanguageList()
    {
        using (GameServer.Server server = StartAtHome())
        {
            TapUntilShown("EnabledGuildButtonElement", "CreateGuildButton");
            TapUntilShown("CreateGuildButton", "ChooseLanguageButton");
            TapUntilShown("ChooseLanguageButton", "SelectButton");
            // Gives the language list 60 frames before its rows are searched.
            FrameLoop.RunFrames(60);
            LanguageListSmartElements french = UnityEngine.Object.FindObjectsOfType<LanguageListSmartElements>().First(l => l.ItemLabel.label.text == LocalizationManager.Instance.Localize("LANGUAGE_FRENCH"));
            Tap(french.SelectButton);
            Tap("OkButton");
            FrameLoop.RunFrames(60);

            // The guild form's button must show the chosen language's name.
            Assert.Equal(LocalizationManager.Instance.Localize("LANGUAGE_FRENCH"), Shown<iGUIButton>("ChooseLanguageButton").label.text);
        }
    }

    [Fact]
    public void ABattleWonPastTheNextLevelsXpShowsThePlayerLevelUpBeforeTheNodesCompletion()
    {
        Fresh("main");
        using (GameServer.Server server = NewServer())
        {
            // XP starts 5 short of the next level, so a won battle that grants at least 5 XP
            // raises the level; nextLevel is read before sign-in from the same server state.
            server.State.Player.Xp = server.State.Player.NextLevelXp - 5;
            int nextLevel = server.State.Player.Level + 1;
            SignIn(server);

            WinTheMapsNode();
            RunUntil(() => Entered<PlayerLevelUpScreenGS>(), 600);

            Assert.Equal(string.Format(LocalizationManager.Instance.Localize("PLAYER_LEVEL_UP_STRING"), nextLevel), Shown<iGUILabel>("LevelUpLabel").label.text);
            // The level-up refilled the energy the battle spent, to the maximum the seed's levels raise.
            Domain domain = Injector.Instance.Get<Domain>();
            // LevelEnergyMax is indexed by level; the new maximum is the seed's value for
            // nextLevel.
            Assert.Equal(server.State.LevelEnergyMax[nextLevel], domain.Player.EnergyMax);
            Assert.Equal(domain.Player.EnergyMax, domain.Player.Energy);
            // ClickOverlay is an image, so Tap sends it the Click event.
            Tap(Shown<iGUIImage>("ClickOverlay"));
            RunUntil(() => In<PVENodeCompletionScreenGS>(), 600);
            Assert.IsType<PVENodeCompletionScreenGS>(StateController.Instance.TopState);
        }
    }

    [Fact]
    public void AWonBattlesResultsAskForARatingUntilThePlayerAnswers()
    {
        Fresh("main");
        using (GameServer.Server server = NewServer())
        {
            // Resets the once-a-run flag, since an earlier test in the run may already have shown
            // the reminder.
            typeof(RateReminderSmartElements).GetField("_rateReminderAlreadyShown", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, false);
            SignIn(server);
            WinTheMapsNode();
            RunUntil(() => In<PVENodeCompletionScreenGS>(), 600);
            // The whole-screen button is tapped each frame until the reminder's title shows.
            RunUntil(() => Shown<iGUILabel>("RateReminderMessageTitle") != null, 1200, "WholeScreenButton");

            Assert.Equal(LocalizationManager.Instance.Localize("RATE_REMINDER_TITLE"), Shown<iGUILabel>("RateReminderMessageTitle").label.text);
            Tap("RateReminderButtonLater");
            Assert.Null(Shown<iGUIButton>("RateReminderButtonYes"));
            // Answering "later" must leave the reminder element saying it should no longer be
            // shown.
            Assert.False(UnityEngine.Object.FindObjectOfType<RateReminderSmartElements>().ShouldShowRateReminderMessage);
        }
    }

    [Fact]
    public void AGuildIsReportedFromItsPageOnItsOwnReportPage()
    {
        using (GameServer.Server server = StartAtHome())
        {
            TapUntilShown("EnabledGuildButtonElement", "BackgroundButton");
            TapUntilShown("BackgroundButton", "ReportAbuseButton");
            TapUntilShown("ReportAbuseButton", "GuildAbuseSexualButton");
            // The report page for a guild is expected not to offer the application report options.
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
        using (GameServer.Server server = StartAtHome())
        {
            // The ticker's event, then its gallery button.
            TapUntilShown("MainScreen_TickerButton", "PVPEventInfoPopup_GalleryButton");
            Tap("PVPEventInfoPopup_GalleryButton");
            RunUntil(() => Shown<iGUILabel>("GalleryPopup_SummonedLabel") != null);
            // The label must equal the localized format filled with the seed's counts.
            Assert.Equal(string.Format(LocalizationManager.Instance.Localize("GALLERY_SUMMONED"), 4, 6), Shown<iGUILabel>("GalleryPopup_SummonedLabel").label.text);

            FrameLoop.RunFrames(120);
            Tap("GalleryPopup_CategoryRightButton");
            // Two taps to the right move the gallery two categories along.
            Tap("GalleryPopup_CategoryRightButton");
            // iGUI draws a page's portraits from the popup's root down through enabled items.
            Func<bool> archerShown = () => UnityEngine.Object.FindObjectsOfType<iGUILabel>(true).Any(l => l.gameObject.name == "GalleryPortrait_UnitName" && l.label.text == "Archer"
                && l.GetComponentsInParent<iGUIRoot>(true).Any(r => r.gameObject.activeInHierarchy) && l.GetComponentsInParent<iGUIElement>(true).All(p => p.enabled));
            // Polls with the visibility rule above; the Assert below checks it once more, because
            // RunUntil may have timed out.
            RunUntil(archerShown, 300);
            Assert.Equal(LocalizationManager.Instance.Localize("GALLERY_COMMON_TITLE"), Shown<iGUILabel>("GalleryPopup_SubcategoryLabel").label.text);
            Assert.True(archerShown());
        }
    }

    [Fact]
    public void EnergyRefillsOnePointEachRegenPeriodUntilTheServersFullTime()
    {
        Fresh("main");
        Domain domain = Injector.Instance.Get<Domain>();
        // No server: values are set on the domain, and the updater then works from them alone.
        domain.Player.EnergyMax = 30;
        domain.Player.EnergyRegenRate = 300;
        EnergyUpdater updater = EnergyUpdater.Instance;

        // 650 s until full: three points are missing, the next one comes in 50 s.
        updater.ServerUpdatedValue(1000, 1650);
        // Tracing the call: 650 s to full at 300 s a point means ceil(650 / 300) = 3 points
        // missing, so 30 − 3 = 27, and the next point comes in 650 − 2 × 300 = 50 s.
        Assert.Equal(27, domain.Player.Energy);
        Assert.Equal(50.0, (double)updater.SecondsUntilNextRefill(), 1);

        // FrameLoop.Step is shared by every later test, so it is saved here and restored in the
        // finally block.
        float step = FrameLoop.Step;
        try
        {
            FrameLoop.Step = 10f;
            // Six frames at 10 s each make 60 s, past the 50 s refill, so one point comes in: 28.
            FrameLoop.RunFrames(6);
            Assert.Equal(28, domain.Player.Energy);
            // Seventy more frames make 700 s, 760 s in all, past the 650 s full time, so energy
            // stops at the maximum of 30.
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
        Fresh("main");
        Domain domain = Injector.Instance.Get<Domain>();
        domain.Player.StaminaMax = 10;
        domain.Player.StaminaRegenRate = 600;

        // The full time (0) is already behind the given time (5000), so stamina is set straight to
        // its maximum with no refill pending.
        StaminaUpdater.Instance.ServerUpdatedValue(5000, 0);

        Assert.Equal(10, domain.Player.Stamina);
        Assert.Equal(0.0, (double)StaminaUpdater.Instance.SecondsUntilNextRefill());
    }

    [Fact]
    public void ALevelUpMessageShowsOnceForTheLevelThatOpensItsFeature()
    {
        Fresh("main");
        Domain domain = Injector.Instance.Get<Domain>();
        domain.Player.FortifyFeatureUnlockLevel = 5;
        domain.Player.ConsumeFeatureUnlockLevel = 8;
        LevelUpMessageManager manager = Injector.Instance.Get<LevelUpMessageManager>();

        domain.Player.Level = 4;
        // Level 4 is below both unlock levels, so no message is due.
        Assert.Null(manager.ShouldWeShowLevelUpMessage());

        domain.Player.Level = 5;
        LevelUpTutorialMessage message = manager.ShouldWeShowLevelUpMessage();
        // Level 5 equals the fortify unlock level, so the message leads to the fortify screen.
        Assert.Equal(LevelUpTransitionScreen.LUTS_FortifyScreen, message.GameStateToGoTo);

        manager.ShowLevelUpMessage(null);
        // After the message is shown, asking again at the same level gives null, which is the
        // "once".
        Assert.Null(manager.ShouldWeShowLevelUpMessage());
    }

    [Fact]
    public void APlayerWhoFinishedTheTutorialGoesFromTheSquadScreensQuestToTheHubNotTheFirstTimeRoute()
    {
        using (GameServer.Server server = StartAtHome())
        {
            Tap("BuiHeroesButtonElement");
            RunUntil(() => Shown<iGUIButton>("EditFormationQuestButton") != null);
            // Gives the squad screen 60 frames before its quest button is tapped.
            FrameLoop.RunFrames(60);
            Tap("EditFormationQuestButton");
            RunUntil(() => Shown<iGUIButton>("PVEHubPopupElements_QuestContinueButton") != null);

            // The first-time route would open the map itself.
            Assert.NotNull(Shown<iGUIButton>("PVEHubPopupElements_QuestContinueButton"));
            Assert.False(UIC.IsVisible<BattleMapScreenView>());
        }
    }

    [Fact]
    public void TheNewsFeedOpensByItselfOnlyWhileAMessageIsUnderItsViewLimit()
    {
        Fresh("main");
        Domain domain = Injector.Instance.Get<Domain>();
        InterstitialMessageDO message = new InterstitialMessageDO { Id = "news1", MaxViewCount = 2 };
        message.AddInterstitialType(InterstitialMessageDO.InterstitialTypesEnum.DEFAULT);
        domain.InterstitialMessages.InterstitialMessages = new List<InterstitialMessageDO> { message };
        InterstitialManager manager = Injector.Instance.Get<InterstitialManager>();

        // Nothing else happens between these calls, so the false on the third shows that each call
        // counts toward the limit of 2.
        Assert.True(manager.ShouldAutoShowNewsFeed());
        Assert.True(manager.ShouldAutoShowNewsFeed());
        Assert.False(manager.ShouldAutoShowNewsFeed());
    }

    [Fact]
    public void EveryLanguageGoesToItsServerCodeAndBackAndAnUnknownCodeIsEnglish()
    {
        foreach (LanguageType language in Enum.GetValues(typeof(LanguageType)))
        {
            // Each enum value must convert to its server string and back to itself.
            Assert.Equal(language, LanguageUtil.ConvertLanguageStringToEnum(LanguageUtil.ConvertLanguageTypeToString(language)));
        }
        // An unknown code such as "xx" falls back to ENG_US.
        Assert.Equal(LanguageType.ENG_US, LanguageUtil.ConvertLanguageStringToEnum("xx"));
    }

    [Fact]
    public void TheKeysCheatCreditsNexusKeysThatTheWalletShows()
    {
        Fresh("main");
        using (GameServer.Server server = NewServer())
        {
            SignIn(server);
            // Seed: the nexus event unlocks with key 101, of which the player holds 2.
            Domain domain = Injector.Instance.Get<Domain>();
            string failure = null;
            bool done = false;
            // The service answers through these callbacks, which set the flags polled below;
            // Failed passes back its error text.
            Injector.Instance.Get<GetKeysCheatService>().Call(new ServiceActions { Succeeded = () => done = true, Failed = e => failure = e }, new Protos.GetKeysCheatRequest());
            RunUntil(() => done || failure != null);
            Assert.Null(failure);
            // The player started with 2 keys, so reaching 12 means the cheat credited 10.
            Assert.Equal(12, domain.Player.Wallet[101]);
        }
    }
}
