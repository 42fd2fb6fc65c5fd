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

    [Fact]
    public void GuestSignInReachesTheMainScreenWithTheTopBarTheStatCardAndTheOptions()
    {
        Fresh();
        using (GameServer.Server server = new GameServer.Server(FreePort(), Path.Combine(AppContext.BaseDirectory, "seed.json")))
        {
            server.Start();
            ServerSettings.BaseUrl = server.BaseUrl;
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
            Assert.NotNull(Shown<iGUIButton>("AudioSettingsButton"));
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
