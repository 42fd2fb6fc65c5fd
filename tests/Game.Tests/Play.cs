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

/// <summary>
/// What the tests through the program's start share: a fresh game and server, the player's view of
/// the screens (shown elements, taps), frames run until something holds, the start to the main
/// screen and the second main screen that the top bar's home button enters.
/// </summary>
static class Play
{
    public static int FreePort()
    {
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    // A fresh player data dir ("<name>-tests-..."), resource cache, frame loop and injector.
    public static void Fresh(string name)
    {
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", Path.Combine(Path.GetTempPath(), name + "-tests-" + Guid.NewGuid()));
        // The game's resource cache outlives its objects, which the frame loop's reset destroys.
        ResourceCache.Instance.Reset();
        FrameLoop.Reset();
        Injector.Reset();
    }

    // A game server on a free port with the shipped seed (or this one), not started yet.
    public static GameServer.Server NewServer(string seed = null)
    {
        return new GameServer.Server(FreePort(), seed ?? Path.Combine(AppContext.BaseDirectory, "seed.json"));
    }

    // Starts the server and points the game at it.
    public static GameServer.Server Serve(GameServer.Server server)
    {
        server.Start();
        ServerSettings.BaseUrl = server.BaseUrl;
        return server;
    }

    // Every element of this name the player can see: active, and enabled together with every element above it.
    public static IEnumerable<T> AllShown<T>(string name) where T : iGUIElement
    {
        return UnityEngine.Object.FindObjectsOfType<T>().Where(e => e.gameObject.name == name && e.gameObject.activeInHierarchy
            && e.GetComponentsInParent<iGUIElement>().All(p => p.enabled));
    }

    public static T Shown<T>(string name) where T : iGUIElement
    {
        return AllShown<T>(name).FirstOrDefault();
    }

    // A screen (its elements' root) the player can see.
    public static bool Shown<TElements>() where TElements : Elements
    {
        return UnityEngine.Object.FindObjectsOfType<TElements>()
            .Any(e => e.gameObject.activeInHierarchy && e.GetComponent<iGUIRoot>() != null && e.GetComponent<iGUIRoot>().enabled);
    }

    // Taps the shown button of this name; none shown: nothing happens, or with required the test fails.
    public static void Tap(string name, bool required = false)
    {
        iGUIButton button = Shown<iGUIButton>(name);
        if (required)
        {
            Assert.True(button != null, "no shown button " + name);
        }
        if (button != null)
        {
            Tap(button);
        }
    }

    public static void Tap(iGUIElement element)
    {
        TakesFinger(element);
        // An image answers a tap with its Click event, as for the player.
        element.triggerEvent(element is iGUIImage ? "Click" : "click");
    }

    // Waits, as a player would, for the element to take a finger (a popup fading in is passive); a passive
    // element, or one inside a passive element, takes none (as for the player): then the test fails.
    public static void TakesFinger(iGUIElement element)
    {
        RunUntil(() => !Passive(element), 300);
        Assert.False(Passive(element), "passive element " + element.gameObject.name);
    }

    public static bool Passive(iGUIElement element)
    {
        iGUIImage image = element as iGUIImage;
        return element.GetComponentsInParent<iGUIElement>(true).Any(e => e.passive) || (image != null && image.ignoreClicks);
    }

    // Types as the player does: the field takes focus, the text goes in (on a keyboard its screen opened too), the field is left.
    public static void Type(iGUITextfield field, string text)
    {
        field.focus();
        TouchScreenKeyboard.Type(text);
        field.value = text;
        field.triggerEvent("ValueChange");
        field.blur();
    }

    public static bool In<TState>()
    {
        return StateController.Instance.TopState is TState;
    }

    // In this state, and done entering it.
    public static bool Entered<TState>()
    {
        return In<TState>() && StateController.Instance.TopState.Initialized;
    }

    // Runs frames (the server answers in real time; the named button is tapped each frame it is shown and takes a finger, if one is given) until done.
    public static void RunUntil(Func<bool> done, int frames = 3000, string tap = null)
    {
        for (int frame = 0; frame < frames && !done(); frame++)
        {
            if (tap != null && Shown<iGUIButton>(tap) != null && !Passive(Shown<iGUIButton>(tap))) Tap(tap);
            FrameLoop.RunFrame();
            Thread.Sleep(1);
        }
    }

    // The program's start against this server (started here): the first scene if asked, guest
    // sign-in, the name (typed, or the one offered when null), the EULA, then the main screen.
    public static GameServer.Server StartToMainScreen(GameServer.Server server, string name = "Tester", bool firstScene = false)
    {
        Serve(server);
        if (firstScene)
        {
            UnityEngine.Object.Instantiate(Resources.Load<GameObject>("first_scene")).name = "first_scene";
        }
        new GameObject("GameStart").AddComponent<GameStart>();
        for (int frame = 0; frame < 6000 && !Entered<MainScreenGS>(); frame++)
        {
            if (In<LoginGS>() && Shown<iGUIContainer>("EulaContainer") != null) Tap("EulaAcceptButton");
            if (Shown<iGUIContainer>("ButtonSelectContainer") != null) Tap("GuestButton");
            iGUITextfield nameField = Shown<iGUITextfield>("NameEntryTextField");
            if (name == null && Shown<iGUIContainer>("NameEntryContainer") != null)
            {
                Tap("SetNameButton");
            }
            else if (name != null && nameField != null && Shown<iGUIContainer>("NameEntryContainer") != null && nameField.value != name)
            {
                Type(nameField, name);
                Tap("SetNameButton");
            }
            FrameLoop.RunFrame();
            Thread.Sleep(1);
        }
        return server;
    }

    // Home from the screen this button opens: the top bar's home button enters the main screen's second view.
    public static void GoHome(string from = "optionsButton")
    {
        Tap(from);
        RunUntil(() => Shown<iGUIButton>("HomeButton") != null && StateController.Instance.TopState.Initialized);
        Tap("HomeButton");
        RunUntil(() => UIC.IsVisible<MainScreenView>() && UIC.GetView<MainScreenView>(true).Initialized && !UIC.GetView<MainScreenView>(true).InputBlocked
            && AllShown<iGUIRoot>("ui.MainScreenV").Count() == 1 && Shown<iGUIButton>("1-NewsFeedButton") != null);
        FrameLoop.RunFrames(60);
    }
}
