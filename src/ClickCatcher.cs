/*
 * Shows a full-screen layer that catches input while the game waits, in one of four looks: nothing
 * visible, a random help tip, a darkened screen, or a tutorial image and message for players who
 * have not finished the tutorial. A lazily created singleton loads its prefab in Startup.
 * ViewReady then wires the ten tip images and calls the caller's callback, so ShowWaitMessage and
 * ClearWaitMessage must only run after that callback. Those two calls are counted: each show adds
 * one, each clear removes one, and the window is hidden only when the count returns to zero.
 */
using UnityEngine;

public class ClickCatcher
{
  // The game state code reads the domain as Domain.X; this is the injector's one.
  private static Domain Domain { get { return Injector.Instance.Get<Domain>(); } }

  const int NUMBER_OF_TIPS = 10;
  /// <summary>
  /// Pairs a localization key with a Resources path for one tutorial loading screen.
  /// </summary>
  private class FTUELoadingValues
  {
    public string messageLocKey;
    public string imageName;

    public FTUELoadingValues(string messageLocKey, string imageName)
    {
      this.messageLocKey = messageLocKey;
      this.imageName = imageName;
    }
  }

  public enum ClickCatcherState { enabledInvisible, rotatingTips, darkenedScreen, ftueTip, }

  private ClickCatcherState _currentState = ClickCatcherState.enabledInvisible;
  /// <summary>
  /// Five tutorial entries; GetNewFTUELoadingValues steps through them so that no entry repeats
  /// back to back.
  /// </summary>
  private readonly FTUELoadingValues[] BACKGROUND_NAMES = new FTUELoadingValues[] { new FTUELoadingValues("LOADING_MESSAGE_FTUE_01", "LoadingArt/loadingart1"),
                                                                           new FTUELoadingValues("LOADING_MESSAGE_FTUE_02", "LoadingArt/loadingart2"),
                                                                           new FTUELoadingValues("LOADING_MESSAGE_FTUE_03", "LoadingArt/loadingart3"),
                                                                           new FTUELoadingValues("LOADING_MESSAGE_FTUE_04", "LoadingArt/loadingart4"),
                                                                           new FTUELoadingValues("LOADING_MESSAGE_FTUE_05", "LoadingArt/loadingart5")
  };
  private readonly View<ClickCatcherElements> _view = new View<ClickCatcherElements>();
  private static ClickCatcher instance;
  private System.Action _onReadyCallback;
  /// <summary>
  /// Starts at -1, so the first step lands on index 0 to 3 (for example -1 + 3 = 2); later steps
  /// move 1 to 4 places around the five entries.
  /// </summary>
  private int _currentLoadingImageIndex = -1;
  /// <summary>
  /// Count of ShowWaitMessage calls minus ClearWaitMessage calls; ClearWaitMessage keeps it from
  /// going below zero.
  /// </summary>
  private int _count;

  public static ClickCatcher Instance
  {
    get { return instance ?? (instance = new ClickCatcher()); }
  }

  /// <summary>
  /// Reading Instance here creates the singleton if needed; the result is true once the prefab's
  /// elements exist.
  /// </summary>
  public static bool IsInitialized { get { return Instance._view.Elements != null; } }
  private iGUI.iGUIImage[] _tipImages = new iGUI.iGUIImage[NUMBER_OF_TIPS];
  /// <summary>
  /// Parallel to _tipImages: ShowTip uses one index for both the key and the image, so both arrays
  /// need NUMBER_OF_TIPS entries in matching order.
  /// </summary>
  private string[] _tipLocalizationKeys = new string[] { "HELPOVERLAY_PANEL_1_2", "HELPOVERLAY_PANEL_2_1", "HELPOVERLAY_PANEL_2_2", "HELPOVERLAY_PANEL_3_2", "HELPOVERLAY_PANEL_3_3", "HELPOVERLAY_PANEL_4_0", "HELPOVERLAY_PANEL_4_1", "HELPOVERLAY_PANEL_4_2", "HELPOVERLAY_PANEL_4_3", "HELPOVERLAY_PANEL_4_4" };

  public void Startup(System.Action onReadyCallback)
  {
    _onReadyCallback = onReadyCallback;
    _view.Startup( "Prefabs/ClickCatcherV", ViewReady, true);
  }

  void ViewReady()
  {
    _view.Enabled = true;
    // -1002 is lower than the -1001 and -999 given to the loading screen and top bar roots.
    _view.Root.depth = -1002;

    _tipImages[0] = _view.Elements.HelpOverlayPanel_1_3;
    _tipImages[1] = _view.Elements.HelpOverlayPanel_2_2;
    _tipImages[2] = _view.Elements.HelpOverlayPanel_2_3;
    _tipImages[3] = _view.Elements.HelpOverlayPanel_3_3;
    _tipImages[4] = _view.Elements.HelpOverlayPanel_3_4;
    _tipImages[5] = _view.Elements.HelpOverlayPanel_4_1;
    _tipImages[6] = _view.Elements.HelpOverlayPanel_4_2;
    _tipImages[7] = _view.Elements.HelpOverlayPanel_4_3;
    _tipImages[8] = _view.Elements.HelpOverlayPanel_4_4;
    _tipImages[9] = _view.Elements.HelpOverlayPanel_4_5;

    _view.Elements.WaitingLabel.label.text = LocalizationManager.Instance.LocalizeString("CLICKCATCHER_WAIT");
    _onReadyCallback();
  }

  public bool IsWaitMessageShowing()
  {
    // Only the tip and darkened states count; an invisible or tutorial-tip catcher reports false
    // here even while enabled.
    bool isDisplayingRequestedStates = (_currentState == ClickCatcherState.rotatingTips || _currentState == ClickCatcherState.darkenedScreen);
    return IsShowing && isDisplayingRequestedStates;
  }

  public void ShowWaitMessage(ClickCatcherState targetState = ClickCatcher.ClickCatcherState.enabledInvisible)
  {
    bool forceVisible = (_count == 0);  // mutliple calls to this method will continue to show the first view until the 1st call to Clear Wait is completed.

    // An unfinished tutorial swaps rotating tips for the tutorial tip; other requested states are
    // kept, and with no player yet, tips are shown as asked.
    if (Domain.Player != null && !Domain.Player.FTUEComplete && targetState == ClickCatcherState.rotatingTips)
    {
      targetState = ClickCatcherState.ftueTip;
    }

    // These toggles run on every call, before the switch, so a later call in another state changes
    // which tip containers are enabled even when the switch below leaves the window layout as it
    // was.
    _view.Elements.ClickCatcherFTUEMessageContainer.setEnabled(targetState == ClickCatcherState.ftueTip);
    _view.Elements.ClickCatcherFTUELoadingImage.setEnabled(targetState == ClickCatcherState.ftueTip);

    _view.Elements.ClickCatcherTipsImageContainer.setEnabled(targetState == ClickCatcherState.rotatingTips);

    switch (targetState)
    {
      case ClickCatcherState.ftueTip:
        GlobalUi.Instance.Top.Enabled = false;

        _view.Elements.ClickCatcherWindow.enabled = true;
        _view.Elements.DarkenedScreenContainer.enabled = false;
        _view.Elements.TipsContainer.enabled = true;

        // No guard here: each call in this state draws a new tutorial entry.
        ShowFtueTip();
        break;

      case ClickCatcherState.rotatingTips:
        // Repeating the call while tips already show keeps the current tip, unless the count is
        // zero.
        if (_currentState != ClickCatcherState.rotatingTips || forceVisible)
        {
          GlobalUi.Instance.Top.Enabled = false;

          _view.Elements.ClickCatcherWindow.enabled = true;
          _view.Elements.DarkenedScreenContainer.enabled = false;
          _view.Elements.TipsContainer.enabled = true;

          ShowRandomTip();
        }
        break;

      case ClickCatcherState.darkenedScreen:
        // From tips or the tutorial image, with the count above zero, the layout is left as it is,
        // yet _currentState still becomes darkenedScreen below.
        if (_currentState == ClickCatcherState.enabledInvisible || forceVisible)
        {
          _view.Elements.ClickCatcherWindow.enabled = true;
          _view.Elements.DarkenedScreenContainer.enabled = true;
          _view.Elements.TipsContainer.enabled = false;
        }
        break;

      case ClickCatcherState.enabledInvisible:
        if (forceVisible) {

          // if all you want to do is disable input, but do NOT show anything. Intended for Localization Edit Mode.
          _view.Elements.ClickCatcherWindow.enabled = true;
          _view.Elements.DarkenedScreenContainer.enabled = false;
          _view.Elements.TipsContainer.enabled = false;
        }
        break;
    }

    _currentState = targetState;
    _count++;
  }

  void ShowFtueTip()
  {
    FTUELoadingValues valuesToShow = GetNewFTUELoadingValues();
    _view.Elements.ClicCatcherFTUELoadingMessage.label.text = LocalizationManager.Instance.LocalizeString( valuesToShow.messageLocKey );

    // The old texture is unloaded only after the new one is assigned; since consecutive entries
    // differ, it is never the texture just loaded. A failed load leaves the image empty.
    Texture oldTexture = _view.Elements.ClickCatcherFTUELoadingImage.image;
    Texture image = Resources.Load(valuesToShow.imageName) as Texture;
    if (image == null) {
      Debug.LogWarning("Not able to load the new FTUE loading image " + valuesToShow.imageName);
    }
    _view.Elements.ClickCatcherFTUELoadingImage.image = image;

    if (oldTexture != null) {
      Resources.UnloadAsset(oldTexture);
    }
  }

  FTUELoadingValues GetNewFTUELoadingValues()
  {
    // Random.Range with ints excludes the upper bound, so the step is 1 to 4 and, modulo 5, never
    // zero: from index 2 a step of 4 gives 6 % 5 = 1.
    _currentLoadingImageIndex = ( _currentLoadingImageIndex + UnityEngine.Random.Range(1, BACKGROUND_NAMES.Length)) % BACKGROUND_NAMES.Length;
    return BACKGROUND_NAMES[_currentLoadingImageIndex];
  }

  void ShowRandomTip()
  {
    // Picks 0 to 9; unlike the tutorial entries, the same tip can appear twice in a row.
    int tipIndex = Random.Range(0, NUMBER_OF_TIPS);
    ShowTip(tipIndex);
  }

  void ShowTip(int tipIndex)
  {
    _view.Elements.TipLabel.label.text = LocalizationManager.Instance.LocalizeString(_tipLocalizationKeys[tipIndex]);
    for (int i = 0; i < _tipImages.Length; i++)
    {
      _tipImages[i].setEnabled(i == tipIndex);
    }
  }

  public void ClearWaitMessage()
  {
    _count--;

    // Extra clears are absorbed, so a clear with no matching show leaves the count at zero.
    if (_count < 0)
      _count = 0;

    if (_count == 0)
    {
      // The top bar is re-enabled only when the last shown state was rotatingTips; after the
      // tutorial-tip state it stays as ShowWaitMessage left it.
      if (_currentState == ClickCatcherState.rotatingTips)
      {
        GlobalUi.Instance.Top.Enabled = true;
      }
      _view.Elements.ClickCatcherWindow.enabled = false;
    }
  }

  public void Shutdown()
  {
    _view.Shutdown();
  }

  public bool IsShowing
  {
    // Follows the window's enabled flag, which ShowWaitMessage sets and the final ClearWaitMessage
    // clears.
    get { return _view.Elements.ClickCatcherWindow.enabled; }
  }
}
