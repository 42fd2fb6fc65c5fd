using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using iGUI;
using UnityEngine;
using Xunit;

public class InnerTestGS : GameState { }
public class OuterTestGS : GameState { public OuterTestGS() { StateController.Instance.Go<InnerTestGS>(); } }
public class BaseTestGS : GameState { public GameState Revealed; public override void OnReveal(GameState popup) { Revealed = popup; } }
public class PopupTestGS : GameState { }

[Collection("Engine")]
public class StartTests
{
    static void Fresh()
    {
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", Path.Combine(Path.GetTempPath(), "start-tests-" + Guid.NewGuid()));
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

    static bool LoginScreenShown()
    {
        return UnityEngine.Object.FindObjectsOfType<LoginScreenElements>()
            .Any(e => e.gameObject.activeInHierarchy && e.GetComponent<iGUIRoot>().enabled);
    }

    [Fact]
    public void StartGoesThroughBootAndLoadingToTheLoginScreen()
    {
        Fresh();
        using (GameServer.Server server = new GameServer.Server(FreePort(), Path.Combine(AppContext.BaseDirectory, "seed.json")))
        {
            server.Start();
            ServerSettings.BaseUrl = server.BaseUrl;

            new GameObject("GameStart").AddComponent<GameStart>();
            for (int frame = 0; frame < 3000 && !(StateController.Instance.ActiveState is LoginGS && LoginScreenShown()); frame++)
            {
                FrameLoop.RunFrame();
                Thread.Sleep(1);
            }

            Assert.IsType<LoginGS>(StateController.Instance.ActiveState);
            Assert.True(LoginScreenShown());
        }
    }

    [Fact]
    public void AStateWhoseConstructorGoesOnIsNotEntered()
    {
        Fresh();

        StateController.Instance.Go<OuterTestGS>();

        Assert.IsType<InnerTestGS>(StateController.Instance.ActiveState);
        Assert.Equal(0, StateController.Instance.PushedStateCount);
    }

    [Fact]
    public void HidingAPopupRevealsTheStateUnderIt()
    {
        Fresh();
        BaseTestGS baseState = StateController.Instance.Go<BaseTestGS>();
        GameState popup = PopupManager.Instance.Show<PopupTestGS>();

        PopupManager.Instance.Hide();

        Assert.Same(baseState, StateController.Instance.ActiveState);
        Assert.Same(popup, baseState.Revealed);
        Assert.False(PopupManager.Instance.IsActive);
    }

    [Fact]
    public void AMessageButtonClosesTheMessageAndRunsItsAction()
    {
        Fresh();
        bool ran = false;
        MessageManager.Instance.ShowMessage("Title", "Body", () => ran = true);
        FrameLoop.RunFrames(20);
        MessageManagerElements message = UnityEngine.Object.FindObjectsOfType<MessageManagerElements>().Single(e => e.gameObject.activeInHierarchy);

        message.MainMessageButton.triggerEvent("click");
        FrameLoop.RunFrames(20);

        Assert.True(ran);
        Assert.False(MessageManager.Instance.IsMessageShowing());
    }
}
