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
public class StartTests
{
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
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", Path.Combine(Path.GetTempPath(), "start-tests-" + Guid.NewGuid()));
        using (GameServer.Server server = new GameServer.Server(FreePort(), Path.Combine(AppContext.BaseDirectory, "seed.json")))
        {
            server.Start();
            ServerSettings.BaseUrl = server.BaseUrl;
            FrameLoop.Reset();
            Injector.Reset();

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
}
