using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class SocialTests
{
    static int FreePort()
    {
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    static void ResetGame()
    {
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", Path.Combine(Path.GetTempPath(), "social-tests-" + Guid.NewGuid()));
        FrameLoop.Reset();
        Injector.Reset();
        Injector.Instance.Bind<PrototypeSynergyService, SynergyEmulation>();
        Injector.Instance.Bind<IPlatformSupportPlugin, EditorPlatformSupportPlugin>();
        Injector.Instance.Bind<IGameServicePlugin, EditorGameServicePlugin>();
        Injector.Instance.Bind<IEmailAndSmsPlugin, EmailAndSmsEditorPlugin>();
    }

    static GameServer.Server StartServer()
    {
        ResetGame();
        GameServer.Server server = new GameServer.Server(FreePort(), Path.Combine(AppContext.BaseDirectory, "seed.json"));
        server.Start();
        ServerSettings.BaseUrl = server.BaseUrl;
        Environment.SetEnvironmentVariable("TELEMETRY_URL", server.BaseUrl + "telemetry");
        return server;
    }

    /// <summary>Runs frames until the service call has completed (success or failure).</summary>
    static void Call(Action<ServiceActions> call)
    {
        bool done = false;
        call(new ServiceActions { Completed = () => done = true });
        for (int frame = 0; frame < 3000 && !done; frame++)
        {
            FrameLoop.RunFrame();
            Thread.Sleep(1);
        }
        Assert.True(done);
    }

    [Fact]
    public void AllyRequestFromTheListIsApproved()
    {
        using (StartServer())
        {
            Domain domain = Injector.Instance.Get<Domain>();
            Call(a => Injector.Instance.Get<GetAllyListService>().Call(a));
            AllyDO request = domain.AllyList.Allies.First(ally => ally.AllyStatus == AllyStatus.REQUEST_RECEIVED);

            Call(a => Injector.Instance.Get<ApproveAllyService>().Call(a, new Protos.AllyChangeRequest { AllyId = request.AllyId }));

            Assert.Equal(AllyStatus.ALLIED, domain.AllyList.Allies.Single(ally => ally.AllyId == request.AllyId).AllyStatus);
            Assert.Equal(1, domain.AllyList.NumberOfAllies);
        }
    }

    [Fact]
    public void CreatedGuildIsFoundByNameAndLeft()
    {
        using (StartServer())
        {
            Domain domain = Injector.Instance.Get<Domain>();
            Call(a => Injector.Instance.Get<CreateGuildService>().Call(a,
                GuildHelper.Build_CreateGuildRequest("Social Testers", "A guild", "Hello", LanguageType.ENG_US, 2, 5, GuildStatus.APPLICATION_ONLY)));
            Assert.Equal(GuildResponseCode.SUCCESS, domain.LastGuildResponseCode);
            Assert.Equal(GuildStatus.APPLICATION_ONLY, domain.Player.Guild.Status);
            Assert.Equal(GuildRank.LEADER, domain.Player.Guild.Members.Single().Rank);

            Call(a => Injector.Instance.Get<GetGuildByNameService>().Call(a, new Protos.GetGuildByNameRequest { GuildName = "social test" }));
            GuildDO found = domain.GuildListDO.GuildSearchResults.Single();
            Assert.Equal(domain.Player.Guild.Id, found.Id);
            Assert.Equal(5, found.MinimumPlayerLevel);

            Call(a => Injector.Instance.Get<LeaveGuildService>().Call(a));
            Assert.Null(domain.Player.Guild);
        }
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
}
