using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using iGUI;
using UnityEngine;
using Xunit;
using static Play;

[Collection("Engine")]
public class SocialTests
{
    static void ResetGame()
    {
        Fresh("social");
        Injector.Instance.Bind<PrototypeSynergyService, SynergyEmulation>();
        Injector.Instance.Bind<IPlatformSupportPlugin, EditorPlatformSupportPlugin>();
        Injector.Instance.Bind<IGameServicePlugin, EditorGameServicePlugin>();
        Injector.Instance.Bind<IEmailAndSmsPlugin, EmailAndSmsEditorPlugin>();
    }

    // Newest screen first (a popup over the screens under it).
    static IEnumerable<iGUIElement> ShownElements()
    {
        return UnityEngine.Object.FindObjectsOfType<iGUIRoot>().Reverse().SelectMany(root => root.GetComponentsInChildren<iGUIElement>(true))
            .Where(e => e.GetComponentsInParent<iGUIElement>(true).All(p => p.enabled));
    }

    static T Shown<T>(string name) where T : iGUIElement
    {
        return ShownElements().OfType<T>().FirstOrDefault(e => e.gameObject.name == name || e.gameObject.name.EndsWith("-" + name));
    }

    static void Tap(string name, int frames = 100)
    {
        iGUIElement element = Shown<iGUIElement>(name);
        Assert.True(element != null, "no shown " + name);
        Play.Tap(element);
        Run(frames);
    }

    static void Type(string name, string text)
    {
        iGUITextfield field = Shown<iGUITextfield>(name);
        Assert.True(field != null, "no shown " + name);
        Play.Type(field, text);
    }

    static void Run(int frames)
    {
        for (int frame = 0; frame < frames; frame++)
        {
            FrameLoop.RunFrame();
            Thread.Sleep(1);
        }
    }

    /// <summary>Starts the game against a fresh server and runs it to the main screen, answering the name entry and EULA.</summary>
    static GameServer.Server StartAtMainScreen()
    {
        Fresh("social");
        GameServer.Server server = StartToMainScreen(NewServer(), name: null);
        Assert.IsType<MainScreenGS>(StateController.Instance.TopState);
        return server;
    }

    [Fact]
    public void AnAllyRequestIsAcceptedOnTheAllyScreen()
    {
        using (StartAtMainScreen())
        {
            Tap("BuiAllyButtonElement", 150);
            Assert.Equal("Requests (1)", Shown<iGUIButton>("AllyRequestButton").label.text);
            Tap("AllyRequestButton", 10);
            Tap("AcceptButton", 150);
            Assert.Equal("Allies (1/30)", Shown<iGUIButton>("AllyListButton").label.text);
            Assert.Equal("Requests (0)", Shown<iGUIButton>("AllyRequestButton").label.text);
            // Closing the ally screen updates the main screen's request badge under it.
            Assert.Equal("1", Shown<iGUILabel>("AllyBadgeLabel").label.text);
            Tap("CloseButton", 30);
            Assert.Null(Shown<iGUIContainer>("AllyBadgeContainer"));
            Tap("BuiAllyButtonElement", 150);

            // The text-message plug-in of this machine reports the invite sent.
            Tap("InviteSMSButton");
            Assert.Equal("Invites Sent", Shown<iGUILabel>("MainMessageTitle").label.text);
        }
    }

    [Fact]
    public void AnAllyCodeEnteredOnTheAllyPopupSendsARequestAndEarnsTheEntryIncentive()
    {
        using (StartAtMainScreen())
        {
            // The main screen that home enters opens the ally popup, after the country is chosen.
            GoHome("BuiAllyButtonElement");
            Tap("BuiAllyButtonElement", 150);
            Tap("CountryButton", 30);
            Tap("OkButton", 300);
            Tap("AllyPopup_AddAlliesButton", 30);
            // The add allies tab opens on its Facebook page; "More" goes to the ally code page.
            Tap("AllyPopup_AddAlliesMoreInviteOptionsButton", 30);
            // A code no player has, and that of a player whose request waits, get the popup's own
            // answers (each message closes on a tap on it).
            foreach (var (code, title) in new[] { ("999999999", "Not Found"), ("222222222", "Request Waiting"), ("111111111", "Request Sent") })
            {
                Type("AllyPopup_EnterAllyCodeBox", code);
                Tap("AllyPopup_RedeemAllyCodeButton", 150);
                Assert.Equal(title, Shown<iGUILabel>("MainMessageTitle").label.text);
                Tap("MainContainer_BackgroundImage", 30);
            }
            Domain domain = Injector.Instance.Get<Domain>();
            Assert.Equal(AllyStatus.REQUEST_SENT, domain.AllyList.Allies.Single(a => a.AllyId == "npc-1").AllyStatus);

            // The code earned the seed player's entry incentive: an ally-code message, fetched with
            // the news, that the main screen claims when it next opens (the seed's Ranger).
            int units = domain.Roster.NumberOfUnits;
            Tap("AllyPopup_CloseButton", 30);
            // The news asks the server again once a second has passed since the last time.
            long now = domain.DeviceInfo.ServerAdjustedCurrentTime;
            RunUntil(() => domain.DeviceInfo.ServerAdjustedCurrentTime > now);
            Tap("1-NewsFeedButton", 150);
            Tap("CloseButton", 30);
            Tap("BuiHeroesButtonElement", 300);
            Tap("HomeButton", 10);
            RunUntil(() => Shown<iGUIButton>("IncentiveRecievedPopup_OkButton") != null);
            Tap("IncentiveRecievedPopup_OkButton", 10);
            // The unit's details hold the title (the pack opening's own title, beside them, stays blank here).
            RunUntil(() => AllShown<iGUILabel>("UnitTitleLabel").Any(l => l.label.text != ""));
            Assert.Equal("Ranger", AllShown<iGUILabel>("UnitTitleLabel").Single(l => l.label.text != "").label.text);
            Assert.Equal(units + 1, domain.Roster.NumberOfUnits);
        }
    }

    [Fact]
    public void RandomAlliesGrantedByTheServerReplaceTheAllyList()
    {
        using (StartAtMainScreen())
        {
            // Seed: npc-2 has sent a request; npc-1, the server's other player, is not on the list.
            string failure = null;
            bool done = false;
            Injector.Instance.Get<GrantRandomAlliesService>().Call(new ServiceActions { Succeeded = () => done = true, Failed = e => failure = e });
            RunUntil(() => done || failure != null);
            Assert.Null(failure);
            AllyListDO allies = Injector.Instance.Get<Domain>().AllyList;
            Assert.Equal(AllyStatus.ALLIED, allies.Allies.Single(a => a.AllyId == "npc-1").AllyStatus);
            Assert.Equal("Sparring Partner", allies.Allies.Single(a => a.AllyId == "npc-1").AllyName);
            Assert.Equal(AllyStatus.REQUEST_RECEIVED, allies.Allies.Single(a => a.AllyId == "npc-2").AllyStatus);
            Assert.Equal(2, allies.Allies.Count);
        }
    }

    /// <summary>The guild button is the main screen's that the top bar's home button enters (from a popup that shows it).</summary>
    static void OpenGuilds()
    {
        GoHome("BuiAllyButtonElement");
        Tap("EnabledGuildButtonElement", 150);
    }

    [Fact]
    public void ACreatedGuildsApplicantIsAcceptedPromotedAndRemovedItsSettingsChangedAndTheGuildLeft()
    {
        using (GameServer.Server server = StartAtMainScreen())
        {
            Domain domain = Injector.Instance.Get<Domain>();
            OpenGuilds();
            Tap("CreateGuildButton", 150);
            Type("GuildNameTextfield", "Testers");
            Tap("EmblemButton", 10);
            Tap("StatusApplicationOnlyButton", 10);
            Tap("CreateGuildButton", 30);
            Tap("PurchaseOkButton", 150);
            Assert.Equal("Testers", Shown<iGUILabel>("GuildNameLabel").label.text);
            Assert.Equal("Members 1/30", Shown<iGUILabel>("MemberCountLabel").label.text);

            // The seeded player's application is accepted; that player is then the first row.
            Tap("ApplicationsButton", 30);
            Tap("AcceptButton", 150);
            Tap("ApplicationsBackButton", 30);
            Assert.Equal("Members 2/30", Shown<iGUILabel>("MemberCountLabel").label.text);
            // The applicant's row (the rows stand in the guild's order, which may put the player first).
            Func<GuildMemberSmartElements> applicant = () => UnityEngine.Object.FindObjectsOfType<GuildMemberSmartElements>(true)
                .First(row => row.NameLabel.label.text == "Sparring Partner" && ShownElements().Contains(row.NameLabel));
            Play.Tap(applicant().RolloutButton);
            Run(30);
            Play.Tap(applicant().PromoteButton);
            Run(30);
            Tap("ConfirmButtonYes", 150);
            Assert.Equal("Officer", applicant().GuildRankLabel.label.text);
            Play.Tap(applicant().RolloutButton);
            Run(30);
            Play.Tap(applicant().KickButton);
            Run(30);
            Tap("ConfirmButtonYes", 150);
            Assert.Equal(domain.Player.Name, Shown<iGUILabel>("NameLabel").label.text);

            // The save sends only the changed description; the other settings stay.
            Protos.GuildData saved = server.State.Player.GuildData;
            string language = saved.Language;
            int icon = saved.Icon, level = saved.RequiredPlayerLevel;
            Tap("GuildSettingsButton", 150);
            Type("GuildDescriptionTextfield", "New words");
            Tap("SaveButton", 150);
            Assert.Equal("New words", Shown<iGUILabel>("GuildDescriptionLabel").label.text);
            Assert.Equal((language, icon, level), (saved.Language, saved.Icon, saved.RequiredPlayerLevel));

            Tap("LeaveGuildButton", 30);
            Tap("ConfirmButtonYes", 150);
            Assert.Equal("Find a Guild", Shown<iGUILabel>("TitleLabel").label.text);
            Assert.Null(domain.Player.Guild);
        }
    }

    [Fact]
    public void AGuildsMinimumLevelTypedInItsSettingsIsSavedAndShownAgain()
    {
        using (GameServer.Server server = StartAtMainScreen())
        {
            OpenGuilds();
            Tap("CreateGuildButton", 150);
            Type("GuildNameTextfield", "Testers");
            Tap("EmblemButton", 10);
            Tap("CreateGuildButton", 30);
            Tap("PurchaseOkButton", 150);
            Tap("GuildSettingsButton", 150);
            // The level is read when the field is left.
            Type("MinimumLevelTextfield", "5");
            Tap("SaveButton", 150);
            Assert.Equal(5, server.State.Player.GuildData.RequiredPlayerLevel);
            Tap("GuildSettingsButton", 150);
            Assert.Equal("5", Shown<iGUITextfield>("MinimumLevelTextfield").value);
        }
    }

    [Fact]
    public void AGuildFoundByNameIsJoinedAndItsChatTakesAMessage()
    {
        using (StartAtMainScreen())
        {
            OpenGuilds();
            Type("GuildNameTextfield", "iron");
            Tap("FindGuildButton", 150);
            Assert.Equal("Search Results", Shown<iGUILabel>("ListBoxTitleLabel").label.text);
            Tap("BackgroundButton", 150);
            Tap("JoinGuildButton", 150);
            Tap("FanfareMessageButton", 30);
            Assert.Equal("Iron Wardens", Shown<iGUILabel>("GuildNameLabel").label.text);
            Assert.Equal("Members 2/30", Shown<iGUILabel>("MemberCountLabel").label.text);
            Assert.Equal(GuildRank.MEMBER, Injector.Instance.Get<GuildHelper>().GetGuildRank());

            Tap("ChatButton", 150);
            Type("ChatTextfield", "Hello guild");
            Tap("SendButton");
            Assert.Equal("Hello guild", Shown<iGUILabel>("MessageLabel").label.text);
        }
    }

    [Fact]
    public void TheGuildWarRanksTheGuildsByTheirMembersBannersInTheRunningGuildEvent()
    {
        using (StartAtMainScreen())
        {
            OpenGuilds();
            Type("GuildNameTextfield", "iron");
            Tap("FindGuildButton", 150);
            Tap("BackgroundButton", 150);
            Tap("JoinGuildButton", 150);
            Tap("FanfareMessageButton", 30);
            Tap("GuildWarButton", 300);

            // Seed: the guild event's banners are the player's 60 and Warden Captain's 400 (Iron
            // Wardens), Silver Herald's 250 (Silver Circle).
            Assert.Equal("Guild event running now", Shown<iGUILabel>("OnslaughtStatusMessage").label.text);
            IEnumerable<iGUILabel> rows = ShownElements().OfType<iGUILabel>().Where(l => l.gameObject.name == "GuildNameLabel" && l.transform.parent.name.EndsWith("GuildLeaderboardSmart"));
            Assert.Equal(new[] { "Iron Wardens", "Silver Circle" }, rows.Select(l => l.label.text).ToArray());
            Assert.Equal("460", Shown<iGUILabel>("PlayerGuildBannersLabel").label.text);
            Assert.Equal("1", Shown<iGUILabel>("PlayerGuildEventRankLabel").label.text);
        }
    }

    [Fact]
    public void GuildRepliesConvertWithTheServersRanksStatusesAndResponseCodes()
    {
        foreach (Protos.GuildResponseCode code in Enum.GetValues(typeof(Protos.GuildResponseCode)))
        {
            Assert.Equal(code.ToString(), GuildHelper.GuildResponseProtoToEnum(code).ToString());
        }
        Protos.GuildData data = new Protos.GuildData { Id = "g", Name = "G", Language = "en", RequiredPlayerLevel = 7, Status = Protos.GuildStatus.GS_APPLICATION_ONLY };
        data.Members.Add(new Protos.GuildMember { Id = "a", Rank = Protos.GuildRank.GR_LEADER });
        data.Members.Add(new Protos.GuildMember { Id = "b", Rank = Protos.GuildRank.GR_OFFICER });
        data.PendingRequests.Add(new Protos.GuildPendingJoinRequest { Id = "c", ApplicationText = "hi" });

        GuildDO guild = GuildHelper.GuildDataToGuildDO(data);

        Assert.Equal(GuildStatus.APPLICATION_ONLY, guild.Status);
        Assert.Equal(7, guild.MinimumPlayerLevel);
        Assert.Equal(new[] { GuildRank.LEADER, GuildRank.OFFICER }, guild.Members.Select(m => m.Rank));
        Assert.Equal("hi", guild.PendingRequests.Single().ApplicationText);
        // Promotion takes a member one rank up (the guild home relies on the order).
        Assert.Equal(GuildRank.OFFICER, GuildRank.MEMBER + 1);
        Assert.Equal(Protos.GuildRank.GR_OFFICER, GuildHelper.GuildRankToProto(GuildRank.MEMBER + 1));
    }

    [Fact]
    public void RankChangesSinceTheLastVisitAreReportedAsGuildEvents()
    {
        ResetGame();
        Domain domain = Injector.Instance.Get<Domain>();
        GuildHelper guildHelper = Injector.Instance.Get<GuildHelper>();
        domain.Player.Id = "me";
        GuildMemberDO me = new GuildMemberDO { Id = "me", Rank = GuildRank.OFFICER };
        GuildDO guild = new GuildDO { Id = "g1", Name = "G" };
        guild.Members.Add(me);
        domain.Player.Guild = guild;
        guildHelper.PersistGuildEventState();

        me.Rank = GuildRank.MEMBER;
        Assert.Equal(GuildHelper.PendingGuildEvent.DEMOTED, guildHelper.GetPendingGuildEvent());
        me.Rank = GuildRank.LEADER;
        Assert.Equal(GuildHelper.PendingGuildEvent.PROMOTED_TO_LEADER, guildHelper.GetPendingGuildEvent());
        domain.Player.Guild = null;
        Assert.Equal(GuildHelper.PendingGuildEvent.KICKED, guildHelper.GetPendingGuildEvent());

        // An application (pending request, no membership) that is gone counts as denied.
        guild.Members.Clear();
        guild.PendingRequests.Add(new GuildPendingJoinRequestDO { Id = "me" });
        domain.Player.Guild = guild;
        guildHelper.PersistGuildEventState();
        domain.Player.Guild = null;
        Assert.Equal(GuildHelper.PendingGuildEvent.APPLICATION_DENIED, guildHelper.GetPendingGuildEvent());
    }

    [Fact]
    public void AGuildMemberWithNoSavedGuildStateHasNoPendingGuildEvent()
    {
        ResetGame();
        Domain domain = Injector.Instance.Get<Domain>();
        GuildHelper guildHelper = Injector.Instance.Get<GuildHelper>();
        domain.Player.Id = "me";
        GuildDO guild = new GuildDO { Id = "g1", Name = "G" };
        guild.Members.Add(new GuildMemberDO { Id = "me", Rank = GuildRank.MEMBER });
        domain.Player.Guild = guild;

        // Nothing saved yet: no application was made, so none is reported as accepted.
        Assert.Equal(GuildHelper.PendingGuildEvent.NONE, guildHelper.GetPendingGuildEvent());

        // A saved application (no membership) that became a membership is.
        guild.Members.Clear();
        guild.PendingRequests.Add(new GuildPendingJoinRequestDO { Id = "me" });
        guildHelper.PersistGuildEventState();
        guild.PendingRequests.Clear();
        guild.Members.Add(new GuildMemberDO { Id = "me", Rank = GuildRank.MEMBER });
        Assert.Equal(GuildHelper.PendingGuildEvent.APPLICATION_ACCEPTED, guildHelper.GetPendingGuildEvent());
    }
}
