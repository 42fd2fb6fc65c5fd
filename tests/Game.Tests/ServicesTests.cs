/*
 * Runs the game's services against a local GameServer and checks what their callbacks report. The
 * constructor resets the frame loop and injector, binds the editor plugins, starts the server on a
 * free loopback port, and points ServerSettings.BaseUrl and TELEMETRY_URL at it. Dispose undoes
 * each of these steps. Callbacks only fire while frames run, so every test drives FrameLoop
 * through the local RunUntil and RunFrames helpers. The xUnit "Engine" collection keeps these
 * tests from running in parallel with others that share this static state.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// Server calls through the game's own services and TaskBase, against the server stand-in started
/// here on a free loopback port.
/// </summary>
[Collection("Engine")]
public class ServicesTests : IDisposable
{
    private readonly GameServer.Server _server;

    public ServicesTests()
    {
        // A new data dir for each test instance, so player data saved by another test is never
        // read.
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", Path.Combine(Path.GetTempPath(), "services-tests-" + Guid.NewGuid()));
        FrameLoop.Reset();
        Injector.Reset();
        Injector injector = Injector.Instance;
        // Bound after Injector.Reset, so the services resolve the editor implementations of these
        // plugins.
        injector.Bind<PrototypeSynergyService, SynergyEmulation>();
        injector.Bind<IPlatformSupportPlugin, EditorPlatformSupportPlugin>();
        injector.Bind<IGameServicePlugin, EditorGameServicePlugin>();
        injector.Bind<IEmailAndSmsPlugin, EmailAndSmsEditorPlugin>();
        _server = new GameServer.Server(Play.FreePort(), Path.Combine(AppContext.BaseDirectory, "seed.json"));
        _server.Start();
        ServerSettings.BaseUrl = _server.BaseUrl;
        // Telemetry goes to the same server, so nothing leaves the machine.
        Environment.SetEnvironmentVariable("TELEMETRY_URL", _server.BaseUrl + "telemetry");
    }

    public void Dispose()
    {
        _server.Dispose();
        // Restored so that later tests do not call this server's port after it has closed.
        ServerSettings.BaseUrl = ServerSettings.DEFAULT_BASE_URL;
        Environment.SetEnvironmentVariable("TELEMETRY_URL", null);
        FrameLoop.Reset();
        Injector.Reset();
    }

    [Fact]
    public void GuestSignInThenGetPlayerFillTheDomain()
    {
        Domain domain = Injector.Instance.Get<Domain>();
        // The game loads its definitions (InitialLoadGS) before the login.
        bool dataLoaded = false;
        // Initialize only reports completion through its callback, which fires during frames, so
        // RunUntil waits for it.
        GameDataLoader.Instance.Initialize(() => dataLoaded = true);
        RunUntil(() => dataLoaded);
        string failure = null;
        bool signedIn = false;
        Services.AuthenticateUser(new ServiceActions { Succeeded = () => signedIn = true, Failed = e => failure = e }, AuthenticationService.AuthType.Guest, "Guest");
        RunUntil(() => signedIn || failure != null);
        Assert.Null(failure);
        // This id and the player values below come from the seed.json that the server was started
        // with.
        Assert.Equal("p-1000", domain.Authentication.AuthId);
        Assert.False(string.IsNullOrEmpty(domain.Authentication.AuthToken));

        bool loaded = false;
        Services.GetPlayer(new ServiceActions { Succeeded = () => loaded = true, Failed = e => failure = e }, new Protos.PlayerRequest { Combined = true });
        RunUntil(() => loaded || failure != null);
        Assert.Null(failure);
        Assert.Equal("Guest", domain.Player.Name);
        Assert.NotNull(domain.Roster.GetUnitByUuid("u-4"));
        Assert.Equal(5000, domain.Player.Wallet[4]);
    }

    [Fact]
    public void ARefusedCallIsReportedOnceWithTheServersReasonAndNotResent()
    {
        // A purchase paid with real money: the server refuses it as unpaid.
        int succeeded = 0, completed = 0;
        string failure = null;
        Injector.Instance.Get<BuyItemService>().Call(
            new ServiceActions { Succeeded = () => succeeded++, Failed = e => failure = e, Completed = () => completed++, RetryOperationOnTimeout = true },
            new Protos.StoreTransactionRequest { ItemId = "gems-100", Receipt = "receipt" });
        // Once the call completes, 60 more frames give any resend time to happen. The counts stay
        // at one completion and no successes even though RetryOperationOnTimeout is set, so a
        // refusal is not retried.
        RunUntil(() => completed > 0);
        RunFrames(60);
        Assert.Equal(0, succeeded);
        Assert.Equal(1, completed);
        Assert.Contains("INVALIDRECEIPT", failure);
    }

    [Fact]
    public void ACallWithoutReplyIsResentOnlyWhenAskedAndThenReported()
    {
        // Nothing listens on a port that was just free, so every attempt gets no reply.
        ServerSettings.BaseUrl = "http://127.0.0.1:" + Play.FreePort() + "/";
        int completed = 0, failed = 0;
        Injector.Instance.Get<AuthGuestService>().Call(
            new ServiceActions { Failed = e => failed++, Completed = () => completed++, RetryOperationOnTimeout = true },
            new Protos.AuthGuestRequest());
        RunUntil(() => failed > 0);
        Assert.Equal(1, failed);
        // Completed fires once for each attempt, while Failed fires only once at the end. With
        // retry on, that is the first attempt plus MAX_RESENDS resends; if MAX_RESENDS were 2,
        // completed would be 3.
        Assert.Equal(ServiceErrorHandler.MAX_RESENDS + 1, completed);

        // Without RetryOperationOnTimeout the same call is tried once, so it both completes and
        // fails exactly once.
        completed = failed = 0;
        Injector.Instance.Get<AuthGuestService>().Call(
            new ServiceActions { Failed = e => failed++, Completed = () => completed++ },
            new Protos.AuthGuestRequest());
        RunUntil(() => failed > 0);
        RunFrames(60);
        Assert.Equal(1, failed);
        Assert.Equal(1, completed);
    }

    /// <summary>
    /// Bounded by wall-clock time instead of a frame count because the server answers in real time.
    /// Sleep(1) gives the server's thread room to reply, and after 20 seconds the test fails.
    /// </summary>
    private static void RunUntil(Func<bool> done)
    {
        Stopwatch clock = Stopwatch.StartNew();
        while (!done())
        {
            Assert.True(clock.Elapsed.TotalSeconds < 20, "timed out");
            FrameLoop.RunFrame();
            Thread.Sleep(1);
        }
    }

    private static void RunFrames(int n)
    {
        for (int i = 0; i < n; i++)
        {
            FrameLoop.RunFrame();
            Thread.Sleep(1);
        }
    }
}
