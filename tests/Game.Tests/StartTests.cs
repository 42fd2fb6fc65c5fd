/*
 * Checks the game's start and its state machinery, each test on a fresh "start" setup. One test
 * runs GameStart against a served test server until the login state and its screen are both up.
 * The others drive StateController, PopupManager, BusyOverlay and MessageManager directly and read
 * their state back. The small GameState subclasses are states whose construction or reveal the
 * tests observe.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

public class InnerTestGS : GameState { }
/// <summary>
/// Its constructor moves on to InnerTestGS while Go is still creating it.
/// </summary>
public class OuterTestGS : GameState { public OuterTestGS() { StateController.Instance.Go<InnerTestGS>(); } }
/// <summary>
/// Keeps the popup passed to OnReveal, so a test can check which popup uncovered this state.
/// </summary>
public class BaseTestGS : GameState { public GameState Revealed; public override void OnReveal(GameState popup) { Revealed = popup; } }
public class PopupTestGS : GameState { }

[Collection("Engine")]
public class StartTests
{
    [Fact]
    public void StartGoesThroughBootAndLoadingToTheLoginScreen()
    {
        Fresh("start");
        using (GameServer.Server server = Serve(NewServer()))
        {
            new GameObject("GameStart").AddComponent<GameStart>();
            // Waits for both the state and its shown elements, since the screen can appear some
            // frames after the state is entered.
            RunUntil(() => In<LoginGS>() && Shown<LoginScreenElements>());

            Assert.IsType<LoginGS>(StateController.Instance.TopState);
            Assert.True(Shown<LoginScreenElements>());
        }
    }

    [Fact]
    public void AStateWhoseConstructorGoesOnIsNotEntered()
    {
        Fresh("start");

        // The Go made inside OuterTestGS's constructor wins: InnerTestGS ends on top, and the
        // count shows no state left pushed beneath it.
        StateController.Instance.Go<OuterTestGS>();

        Assert.IsType<InnerTestGS>(StateController.Instance.TopState);
        Assert.Equal(0, StateController.Instance.PushedStateCount);
    }

    [Fact]
    public void HidingAPopupRevealsTheStateUnderIt()
    {
        Fresh("start");
        BaseTestGS baseState = StateController.Instance.Go<BaseTestGS>();
        GameState popup = PopupManager.Instance.Show<PopupTestGS>();

        PopupManager.Instance.Hide();

        Assert.Same(baseState, StateController.Instance.TopState);
        Assert.Same(popup, baseState.Revealed);
        Assert.False(PopupManager.Instance.IsActive);
    }

    // A busy request hidden before its delay has counted nothing, so it leaves another request's
    // overlay up; shown again, only its last delay counts, so one hide clears it.
    [Fact]
    public void ABusyOverlayHiddenBeforeItsDelayLeavesAnotherRequestsOverlayUp()
    {
        Fresh("start");
        BusyOverlay shown = new BusyOverlay();
        BusyOverlay delayed = new BusyOverlay();
        shown.Inject();
        delayed.Inject();

        shown.Show();
        delayed.Show(BusyOverlay.BusyOverlayMode.darkenedScreen, 1f);
        delayed.Hide();
        FrameLoop.RunFrames(60);
        Assert.True(BusyOverlay.IsAnyShowing());

        delayed.Show(BusyOverlay.BusyOverlayMode.darkenedScreen, 1f);
        delayed.Hide();
        delayed.Show(BusyOverlay.BusyOverlayMode.darkenedScreen, 1f);
        FrameLoop.RunFrames(60);
        delayed.Hide();
        shown.Hide();
        Assert.False(BusyOverlay.IsAnyShowing());
    }

    // A message without its OK button (as most error messages are shown) closes on a tap on it.
    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void AMessageButtonClosesTheMessageAndRunsItsAction(bool showOkButton)
    {
        Fresh("start");
        bool ran = false;
        MessageManager.Instance.ShowMessage("Title", "Body", () => ran = true, string.Empty, showOkButton, false);
        FrameLoop.RunFrames(20);
        // Single also asserts that exactly one message element is active once the frames have run.
        MessageManagerElements message = UnityEngine.Object.FindObjectsOfType<MessageManagerElements>().Single(e => e.gameObject.activeInHierarchy);

        Assert.Equal(showOkButton, message.MainMessageButton.enabled);
        // With no OK button enabled, the tap goes to the background image, which must close the
        // message and run its action too.
        Tap(showOkButton ? (iGUI.iGUIElement)message.MainMessageButton : message.MainContainer_BackgroundImage);
        FrameLoop.RunFrames(20);

        Assert.True(ran);
        Assert.False(MessageManager.Instance.IsMessageShowing());
    }
}
