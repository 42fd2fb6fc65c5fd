/*
 * Sends game and Mars telemetry to a local HttpListener, whose requests TelemetryCollector records
 * as batches, then finds events in those batches by a unique value. Each test gets a fresh data
 * directory, frame loop and injector from the constructor, and reaches the listener through
 * TELEMETRY_URL. Dispose closes the listener, which ends the serving thread, and resets again.
 * Events are awaited by running frames under a ten-second limit. Other tests check LogEventCache's
 * ordering and persistence, the first scene's systems, and local notifications scheduled on pause.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.Json.Nodes;
using System.Threading;
using Rest;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class TelemetryTests : IDisposable
{
    private readonly HttpListener _listener = new HttpListener();
    /// <summary>
    /// xUnit builds a new instance for each test, so a new GUID keeps one test's saved caches from
    /// being read by another.
    /// </summary>
    private readonly string _dataDir = Path.Combine(Path.GetTempPath(), "telemetry-tests-" + Guid.NewGuid());

    public TelemetryTests()
    {
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", _dataDir);
        FrameLoop.Reset();
        Injector.Reset();
        string url = "http://127.0.0.1:" + Play.FreePort() + "/";
        _listener.Prefixes.Add(url);
        _listener.Start();
        // A background thread, so a GetContext that is still blocked cannot keep the test process
        // alive.
        new Thread(Serve) { IsBackground = true }.Start();
        // The game posts to the /telemetry path; Serve answers 404 to any request the collector
        // does not handle.
        Environment.SetEnvironmentVariable("TELEMETRY_URL", url + "telemetry");
    }

    public void Dispose()
    {
        // Closing makes the blocked GetContext throw, which ends Serve's loop.
        _listener.Close();
        Environment.SetEnvironmentVariable("TELEMETRY_URL", null);
        FrameLoop.Reset();
        Injector.Reset();
    }

    private void Serve()
    {
        while (true)
        {
            HttpListenerContext ctx;
            try
            {
                ctx = _listener.GetContext();
                if (!TelemetryCollector.TryHandle(ctx))
                {
                    ctx.Response.StatusCode = 404;
                    ctx.Response.Close();
                }
            }
            catch (Exception) { return; }
        }
    }

    private static bool RunFramesUntil(Func<bool> done)
    {
        // A ten-second wall-clock limit makes a missing event fail the assertion instead of
        // hanging. The one-millisecond sleep gives the listener thread time to receive posts.
        DateTime end = DateTime.UtcNow.AddSeconds(10);
        while (!done())
        {
            if (DateTime.UtcNow > end) return false;
            FrameLoop.RunFrame();
            Thread.Sleep(1);
        }
        return true;
    }

    private static JsonObject FindEvent(string value)
    {
        // Batches list their events under "events" or "adEvents", and an event keeps its value
        // under "eventValue01" or "eventKeyValue01". The first match wins, or null when none has
        // arrived.
        return TelemetryCollector.Batches
            .SelectMany(b => ((JsonArray)(b["events"] ?? b["adEvents"])).OfType<JsonObject>())
            .FirstOrDefault(e => (string)(e["eventValue01"] ?? e["eventKeyValue01"]) == value);
    }

    [Fact]
    public void EventTrackedByTheGameReachesTheCollectorInABatch()
    {
        Injector.Instance.Bind<IGameContext, GameContext>();
        Injector.Instance.Bind<IGameServicePlugin, EditorGameServicePlugin>();
        Injector.Instance.Bind<PrototypeSynergyService, SynergyEmulation>();
        Injector.Instance.Get<Domain>().Player.SynergyId = "1001";
        // A fresh GUID as the item id makes the event found here belong to this test alone.
        string itemId = Guid.NewGuid().ToString();

        Injector.Instance.Get<NewsFeedTelemetryHelper>().SendNewsFeedItemTappedTelemetry(itemId);

        Assert.True(RunFramesUntil(() => FindEvent(itemId) != null));
        JsonObject tracked = FindEvent(itemId);
        Assert.Equal(((int)GameTelemetrics.Feature.NEWSFEED).ToString(), (string)tracked["eventType"]);
        Assert.Equal(((int)SynergyTrackingEventKey.ClickType).ToString(), (string)tracked["eventKeyType01"]);
        // The session's begin and app-start events come first in the same session.
        Assert.Equal("3", (string)tracked["step"]);
    }

    [Fact]
    public void MarsEventReachesTheCollectorInABatchAfterTheSetupChain()
    {
        REST.MarsModule mars = new REST.MarsModule();
        mars.Initialize();
        string value = Guid.NewGuid().ToString();

        mars.AddEventToCache(new LogEvent((int)REST.MarsTrackingEventType.EVENT_USER_REGISTERED, "1", value));

        Assert.True(RunFramesUntil(() => FindEvent(value) != null));
        Assert.Equal("EVENT_USER_REGISTERED", (string)FindEvent(value)["eventName"]);
        // The session's first start of this install is posted ahead of it, in the same batch.
        JsonArray batch = (JsonArray)TelemetryCollector.Batches.Last(b => b["adEvents"] != null)["adEvents"];
        Assert.Equal("EVENT_APPSTARTED_AFTERINSTALL", (string)batch[0]["eventName"]);
    }

    [Fact]
    public void FirstSceneSystemsRunFromTheStart()
    {
        Environment.SetEnvironmentVariable("DEVELOPMENT_BUILD", "1");
        try
        {
            Play.Fresh("telemetry");
            using (GameServer.Server server = Play.StartToMainScreen(Play.NewServer(), firstScene: true))
            {
                Assert.True(Play.Entered<MainScreenGS>());
                Assert.NotNull(DeepLinkingSupport.Instance);
                Assert.NotNull(GameObject.Find("_Systems").GetComponent<FPS>());
                // The log callback hands the game's log lines to the development build's console.
                Debug.LogWarning("telemetry test line");
                Assert.Contains("Warning: telemetry test line", Console.Instance.Lines);
            }
        }
        finally
        {
            // Cleared in finally, so a failing test leaves no development build flag for later
            // tests.
            Environment.SetEnvironmentVariable("DEVELOPMENT_BUILD", null);
        }
    }

    [Fact]
    public void EventsWaitInTheCacheUntilThePlayerIsKnown()
    {
        WebPlayerTelemetryManager telemetry = new WebPlayerTelemetryManager();
        string value = Guid.NewGuid().ToString();

        telemetry.SendLogEvent(2440, SynergyTrackingEventKey.Misc, value);
        // Frames, a pause and more frames give a post every chance to arrive, so the null below
        // shows that the event was held back.
        FrameLoop.RunFrames(300);
        Thread.Sleep(200);
        FrameLoop.RunFrames(300);
        Assert.Null(FindEvent(value));

        Injector.Instance.Get<Domain>().Player.SynergyId = "1001";
        Assert.True(RunFramesUntil(() => FindEvent(value) != null));
    }

    [Fact]
    public void FailedBundleGoesBackAheadOfNewerEvents()
    {
        LogEventCache cache = new LogEventCache("TEST");
        cache.AddEvent(new LogEvent(1));
        // Taking the bundle leaves event 1 out for sending until it is cleared.
        Assert.Single(cache.GetBundleOfEventsForSending());

        cache.AddEvent(new LogEvent(2));
        Assert.False(cache.IsReadyToSendBundleOfEvents());
        // False marks the send as failed: event 1 returns to the front, so the next bundle is 1
        // then 2.
        cache.ClearProcessedEvents(false);

        Assert.Equal(new[] { 1, 2 }, cache.GetBundleOfEventsForSending().Select(e => e.type));
    }

    [Fact]
    public void UnsentEventsAreKeptForTheNextRun()
    {
        LogEventCache cache = new LogEventCache("TEST");
        cache.AddEvent(new LogEvent(7, "3", "kept"));
        cache.GetBundleOfEventsForSending();
        // Deinitialize stores the cache under its name, including the event that was taken but not
        // cleared; a new cache named TEST loads it back.
        cache.Deinitialize();

        LogEvent restored = new LogEventCache("TEST").GetBundleOfEventsForSending().Single();
        Assert.Equal(7, restored.type);
        Assert.Equal("kept", restored.value1);
    }

    [Fact]
    public void NotificationsQueuedOnPauseAreHeldByThePlugin()
    {
        // The factory's plugin here is the Android one, whose Scheduled list records what was
        // queued.
        LocalNotificationAndroidPlugin plugin = (LocalNotificationAndroidPlugin)LocalNotificationPluginFactory.GetPlugin();
        Injector.Instance.Bind<ILocalNotificationPlugin>(plugin);
        NotificationManager manager = NotificationManager.Instance;
        manager.Initialize();

        // Unity's SendMessage calls OnApplicationPause(true) on the manager, as a real pause
        // would.
        manager.SendMessage("OnApplicationPause", true);

        Assert.Contains(plugin.Scheduled, n => n.Reason == "REASON_INACTIVE_INVITE" && n.FireDate > DateTime.Now);
    }
}
