/*
 * Drives the top bar that shows the player's level, XP, energy, stamina, currencies and trophies,
 * and turns its buttons into purchase popups, the store, the leaderboard and the home action.
 * Startup loads the view; ViewReady then subscribes OnPlayer to player changes, wires the click
 * handlers, fills the bar once and calls the outer callback, and Shutdown removes the
 * subscription. OnPlayer writes level, XP and some labels at once but only records target energy,
 * stamina and premium amounts, which CheckForFX hands to the view's change handlers when the view
 * is enabled or becomes enabled. Every button handler stops when the tutorial is overriding input
 * and, except a forced Home, when the buttons are disabled.
 */
using System.Collections;
using System;
using Currency = Player.Currency;

public class GlobalTopUi : ILoggable
{
  // The game state code reads the domain as Domain.X; this is the injector's one.
  private static Domain Domain { get { return Injector.Instance.Get<Domain>(); } }

  public readonly View<GlobalTopUiElements> view = new View<GlobalTopUiElements>();

  /// <summary>
  /// When false, OnPlayer ignores player changes; AutoUpdateOnDomainChange sets it.
  /// </summary>
  bool _updateUI = true;
  bool _areTopUiButtonsEnabled = true;

  /// <summary>
  /// Targets recorded by OnPlayer and compared by CheckForFX with what the view currently displays.
  /// </summary>
  float _energyUpdateAmount;
  float _staminaUpdateAmount;
  int _premiumCurrencyUpdateAmount;
  /// <summary>
  /// Startup replaces a null callback with a no-op, so ViewReady can call it without a check.
  /// </summary>
  System.Action _outerCallback;

  /// <summary>
  /// Lets OnHome run while the other top buttons are disabled.
  /// </summary>
  bool _forceEnableHomeButton = false;

  public void Startup(System.Action viewReady)
  {
    _outerCallback = viewReady ?? (() => {});
    view.Startup("GlobalTopUiV", ViewReady);

    // Home is assigned after the view starts loading; it is only read when Home is pressed.
    Home = DefaultHomeAction;
  }

  public void Shutdown()
  {
    Domain.Player.OnChange -= OnPlayer;
    view.Shutdown();
  }

  void ViewReady()
  {
    view.Root.depth = -999;

    // Subscribed only once the view exists, because OnPlayer writes into view elements.
    Domain.Player.OnChange += OnPlayer;

    view.Elements.HomeButtonLabel.label.text = LocalizationManager.Instance.LocalizeString("BUTTON_TOPUI_HOME");

    PremiumCurrencyVisible = true; // let gui modify setup visibility so children are not shown if container is disabled

    view.Root.enableCallback = OnEnable;

    view.Elements.HomeButton.clickUpCallback = OnHome;

    view.Elements.PremiumCurrencyButton.clickUpCallback = OnPremiumCurrencyClick;
    view.Elements.SoftCurrencyButton.clickUpCallback = OnSoftCurrencyClick;
    view.Elements.TrophiesButton.clickUpCallback = OnTrophiesClick;

    view.Elements.EnergyButton.clickUpCallback = OnEnergyClick;
    view.Elements.StaminaButton.clickUpCallback = OnStaminaClick;

    // Fills the bar from the current player without waiting for a change event.
    OnPlayer();

    _outerCallback();
  }

  public void EnableTopUiButtons(bool enable, bool forceEnableHome = false)
  {
    // Enabling leaves Home usable; when the buttons are disabled, forceEnableHome says whether
    // Home stays usable.
    if (enable)
    {
      _forceEnableHomeButton = true;
    }
    else
    {
      _forceEnableHomeButton = forceEnableHome;
    }
    _areTopUiButtonsEnabled = enable;
  }

  bool AreTopUiButtonsDisabled()
  {
    return (_areTopUiButtonsEnabled == false);
  }

  void OnEnergyClick(iGUI.iGUIElement caller = null)
  {
    if (FTUEManager.getInstance().IsFtueOverridingInput())
      return;
    if (AreTopUiButtonsDisabled())
      return;
    if (PopupManager.Instance.IsActive)
    {
      // An open buy popup absorbs the click, so clicking energy while the stamina popup is open
      // does nothing either.
      if ((PopupManager.Instance.GetActivePopup().GetType() == typeof(BuyEnergyPopupGS)
        || PopupManager.Instance.GetActivePopup().GetType() == typeof(BuyStaminaPopupGS)))
        return;

      AudioPoolSystem.Instance.PlayUIHomeSound();
      // Any other popup is hidden first; the sound plays in both branches before rune details and
      // tutorial screens are closed.
      PopupManager.Instance.Hide(true);
    }
    else
    {
      AudioPoolSystem.Instance.PlayUIHomeSound();
    }

    CloseRuneDetailsIfOpen();

    FTUEManager.getInstance().HideAllScreens();
    PopupManager.Instance.Show<BuyEnergyPopupGS>();
  }

  /// <summary>
  /// Same gating and order as OnEnergyClick, ending in the stamina popup.
  /// </summary>
  void OnStaminaClick(iGUI.iGUIElement caller = null)
  {
    if (FTUEManager.getInstance().IsFtueOverridingInput())
      return;
    if (AreTopUiButtonsDisabled())
      return;
    if (PopupManager.Instance.IsActive)
    {
      if ((PopupManager.Instance.GetActivePopup().GetType() == typeof(BuyEnergyPopupGS)
        || PopupManager.Instance.GetActivePopup().GetType() == typeof(BuyStaminaPopupGS)))
        return;

      AudioPoolSystem.Instance.PlayUIHomeSound();
      PopupManager.Instance.Hide(true);
    }
    else
    {
      AudioPoolSystem.Instance.PlayUIHomeSound();
    }

    CloseRuneDetailsIfOpen();

    FTUEManager.getInstance().HideAllScreens();
    PopupManager.Instance.Show<BuyStaminaPopupGS>();
  }

  public bool IsVisible
  {
    // Opacity above zero counts as visible, so a faded-out bar is invisible even if enabled.
    get { return view != null && view.Root != null && view.Root.opacity > 0; }
  }

  public void FadeIn(float duration, System.Action onFinished = null)
  {
    view.FadeIn(duration, onFinished);
  }

  public void FadeOut(float duration, System.Action onFinished = null)
  {
    view.FadeOut(duration, onFinished);
  }

  /// <summary>
  /// Zero while faded out; AbsoluteHeight gives the background height regardless.
  /// </summary>
  public float Height { get { return IsVisible ? view.Elements.Background.rect.height : 0.0f; } }

  public float AbsoluteHeight
  {
    get { return view.Elements.Background.rect.height; }
  }

  public bool HomeButtonActive
  {
    // Reports false before the view has loaded; the setter only logs in that case.
    get { return view != null && view.Elements != null && view.Elements.HomeActive; }
    set
    {
      if(view != null && view.Elements != null) 
        view.Elements.HomeActive = value;
      else
        this.LogWarning("view or view.elements isn't available to set HomeButtonActive.");
    }
  }

  public bool CurrencyOnlyOverlayVisible
  {
    get { return view.Elements.CurrencyOnlyOverlay.enabled; }
    set { view.Elements.CurrencyOnlyOverlay.enabled = value; }
  }

  public bool PremiumCurrencyVisible
  {
    get { return view.Elements.PremiumCurrencyContainer.enabled; }
    set
    {
      view.Elements.PremiumCurrencyContainer.enabled = value;
      // Premium and trophy counters share a slot: showing one hides the other.
      view.Elements.TrophyCurrencyContainer.enabled = !value;

      // Refreshes the trophy badge from the player's trophy delta whenever the slot changes, so
      // Domain.Player must exist.
      ShowTrophiesBadge(Domain.Player.TrophyDelta);
    }
  }

  /// <summary>
  /// The sign decides the badge: +3 shows the up arrow, -2 the down arrow, and 0 hides the
  /// container while leaving the arrows as they were.
  /// </summary>
  public void ShowTrophiesBadge(int change)
  {
    if (change > 0)
    {
      view.Elements.TrophiesBadgeContainer.enabled = true;
      view.Elements.TrophiesBadgeImageUp.enabled = true;
      view.Elements.TrophiesBadgeImageDown.enabled = false;
    }
    else if (change < 0)
    {
      view.Elements.TrophiesBadgeContainer.enabled = true;
      view.Elements.TrophiesBadgeImageUp.enabled = false;
      view.Elements.TrophiesBadgeImageDown.enabled = true;
    }
    else 
    {
      view.Elements.TrophiesBadgeContainer.enabled = false;
    }
  }

  /// <summary>
  /// Replaceable home action; only OnHome reads it, and Startup sets DefaultHomeAction.
  /// </summary>
  public System.Action Home { private get; set; }

  public void DefaultHomeAction()
  {
    if (FTUEManager.getInstance().IsFtueOverridingInput())
      return;

    AudioPoolSystem.Instance.PlayUIHomeSound();
    Transition.ToState<MainScreenGS>();
  }

  void OnHome(iGUI.iGUIElement caller = null)
  {
    // The tutorial is told about the press before the override check, so it sees the press even
    // when the press is then blocked.
    FTUEManager.getInstance().OnHomePressed();

    if (FTUEManager.getInstance().IsFtueOverridingInput())
      return;

    // While the buttons are disabled, Home works only when EnableTopUiButtons forced it.
    if (AreTopUiButtonsDisabled() && _forceEnableHomeButton == false)
      return;

    AudioPoolSystem.Instance.PlayUIHomeSound();
    FTUEManager.getInstance().HideAllScreens();

    PopupManager.Instance.Hide(false);
    Home();
  }

	public void GoHome() 
	{
		// Does nothing while the home button is inactive; otherwise runs the same checks as a
		// click.
		if(HomeButtonActive)
		{
			OnHome(null);
		}
	}

  void CloseRuneDetailsIfOpen()
  {
    GameState activeState = StateController.Instance.ActiveState;
    // Exact type match, so a subclass of RunesScreenGS would not have its details closed.
    if(activeState != null && activeState.GetType() == typeof(RunesScreenGS))
    {
      ((RunesScreenGS)activeState).CloseRuneDetailsIfOpen();
    }
  }

  void OnPremiumCurrencyClick(iGUI.iGUIElement caller = null)
  {
    if (FTUEManager.getInstance().IsFtueOverridingInput())
      return;
    if (AreTopUiButtonsDisabled())
      return;

    if (PopupManager.Instance.IsActive)
    {
      // With the store open the click toggles: if the premium icon's selected image is enabled
      // (SetPremiumCurrencySelected(true)), the store closes, otherwise it switches to the premium
      // tab; either way nothing after this block runs.
      if (PopupManager.Instance.GetActivePopup().GetType() == typeof(StoreTabsScreenGS))
      {
        if (view.Elements.PremiumCurrencyIconSelected.enabled)
        {
          PopupManager.Instance.Hide(true);
          AudioPoolSystem.Instance.PlayPopupCloseSound();
        }
        else
        {
          ((StoreTabsScreenGS)PopupManager.Instance.GetActivePopup()).SwitchToPremiumTab(true);
        }
        return;
      }
      else
      {
        PopupManager.Instance.Hide(true);
      }
    }

    AudioPoolSystem.Instance.PlayUIHomeSound();
    CloseRuneDetailsIfOpen();
    FTUEManager.getInstance().HideAllScreens();

    // A new table each time, so Add never meets a duplicate key; the store-button flag is the
    // inverse of ShowQuestButtonInStore for the active state.
    var additionalData = new System.Collections.Hashtable();
    additionalData.Add("GemsStoreKey", true);
    additionalData.Add("disable_store_button", !ShowQuestButtonInStore(StateController.Instance.ActiveState));
    PopupManager.Instance.Show<StoreTabsScreenGS>(additionalData);
  }

  void OnSoftCurrencyClick(iGUI.iGUIElement caller = null)
  {
    if (FTUEManager.getInstance().IsFtueOverridingInput())
      return;
    if (AreTopUiButtonsDisabled())
      return;

    if (PopupManager.Instance.IsActive)
    {
      // Same toggle as the premium click, keyed on the soft currency icon and the hero tab.
      if (PopupManager.Instance.GetActivePopup().GetType() == typeof(StoreTabsScreenGS))
      {
        if (view.Elements.SoftCurrencyIconSelected.enabled)
        {
          PopupManager.Instance.Hide(true);
          AudioPoolSystem.Instance.PlayPopupCloseSound();
        }
        else
        {
          ((StoreTabsScreenGS)PopupManager.Instance.GetActivePopup()).SwitchToHeroTab(true);
        }
        return;
      }
      else
      {
        PopupManager.Instance.Hide(true);
      }
    }

    AudioPoolSystem.Instance.PlayUIHomeSound();
    CloseRuneDetailsIfOpen();
    FTUEManager.getInstance().HideAllScreens();

    var additionalData = new System.Collections.Hashtable();
    additionalData.Add("HeroesStoreKey", true);
    additionalData.Add("disable_store_button", !ShowQuestButtonInStore(StateController.Instance.ActiveState));
    PopupManager.Instance.Show<StoreTabsScreenGS>(additionalData);
  }

  private bool ShowQuestButtonInStore(GameState currentState)
  {
    // Uses is, so subclasses match too; a null active state gives false, which disables the store
    // button.
    return currentState is MainScreenGS ||
      currentState is PromoteScreenGS ||
      currentState is TrainingScreenGS ||
      currentState is EditFormationScreenGS ||
      currentState is RunesScreenGS;
  }

  void OnTrophiesClick(iGUI.iGUIElement caller = null)
  {
    if (FTUEManager.getInstance().IsFtueOverridingInput())
      return;
    if (AreTopUiButtonsDisabled())
      return;

    if (PopupManager.Instance.IsActive)
    {
      // Clicking trophies with the leaderboard open closes it; any other popup is replaced by the
      // leaderboard.
      if (PopupManager.Instance.GetActivePopup().GetType() == typeof(LeaderboardScreenGS))
      {
        PopupManager.Instance.Hide(true);
        AudioPoolSystem.Instance.PlayPopupCloseSound();
        return;
      }
      else
      {
        PopupManager.Instance.Hide(true);
      }
    }

    AudioPoolSystem.Instance.PlayUIHomeSound();
    FTUEManager.getInstance().HideAllScreens();

    PopupManager.Instance.Show<LeaderboardScreenGS>();
  }

  void OnPlayer()
  {
    if (_updateUI)
    {
      view.Elements.LevelLabel.label.text = Domain.Player.Level.ToString();

      // At max level the bar runs from zero instead of from the level's minimum XP.
      view.Elements.XpBarElement.min = Domain.Player.IsMaxLevel() ? 0 : Domain.Player.LevelMinXp;
      view.Elements.XpBarElement.max = Domain.Player.LevelMaxXp;
      view.Elements.XpBarElement.value = Domain.Player.Xp;

      // Hidden while XP sits exactly at the minimum: with min 100 and Xp 100 the bar is off, and
      // at Xp 101 it shows.
      view.Elements.XpBarElement.setEnabled(view.Elements.XpBarElement.value > view.Elements.XpBarElement.min);

      // Energy and stamina values are not written to the bars here; they are stored for
      // CheckForFX, which passes them to the view's change handlers.
      _energyUpdateAmount = Domain.Player.Energy;
      view.Elements.EnergyBarElement.min =
      view.Elements.EnergyBarFXElement.min = 0;
      view.Elements.EnergyBarElement.max =
      view.Elements.EnergyBarFXElement.max = Config.Instance.GetPlayerEnergyMax();

      _staminaUpdateAmount = Domain.Player.Stamina;
      view.Elements.StaminaBarElement.min =
      view.Elements.StaminaBarFXElement.min = 0;
      view.Elements.StaminaBarElement.max =
      view.Elements.StaminaBarFXElement.max = Config.Instance.GetPlayerStaminaMax();

      view.Elements.SoftQuantityLabel.label.text = Domain.Player.CurrencyOnHand(Currency.SOFT).ToString();
      view.Elements.TrophyQuantityLabel.label.text = Domain.Player.Trophies.ToString();
      // Premium currency is likewise deferred to CheckForFX, while soft currency and trophies are
      // written directly.
      _premiumCurrencyUpdateAmount = Domain.Player.CurrencyOnHand(Currency.PREMIUM);

      // While the view is disabled, the change waits for OnEnable, which the root's enable
      // callback runs.
      if (view.Enabled)
        CheckForFX();
    }
  }

  void OnEnable(iGUI.iGUIElement caller = null)
  {
    CheckForFX();
  }

  void CheckForFX()
  {
    // Exact float comparison: any difference, however small, triggers the change handler.
    if (view.Elements.EnergyBarElement.value != _energyUpdateAmount)
    {
      view.Elements.OnEnergyChange(_energyUpdateAmount);
    }
    if (view.Elements.StaminaBarElement.value != _staminaUpdateAmount)
    {
      view.Elements.OnStaminaChange(_staminaUpdateAmount);
    }

    // The displayed premium amount is read back from the label, so the label must hold an integer;
    // int.Parse throws otherwise.
    int displayPremiumCurrency = int.Parse(view.Elements.PremiumQuantityLabel.label.text);
    if (displayPremiumCurrency != _premiumCurrencyUpdateAmount)
    {
      // The second argument is true only for an increase from a real value: label 50 and target 80
      // give true, label 80 and target 50 give false, and label -1 gives false.
      view.Elements.OnPremiumCurrencyChange(_premiumCurrencyUpdateAmount, (displayPremiumCurrency < _premiumCurrencyUpdateAmount) && displayPremiumCurrency != -1);
    }
  }

  /// <summary>
  /// Shows either the plain frame or the selected one, never both; the selection methods below
  /// follow the same pattern for their icons.
  /// </summary>
  public void SetEnergySelected(bool setSelected)
  {
    if (setSelected)
    {
      view.Elements.EnergyFrame.setEnabled(false);
      view.Elements.EnergySelected.setEnabled(true);
    }
    else
    {
      view.Elements.EnergyFrame.setEnabled(true);
      view.Elements.EnergySelected.setEnabled(false);
    }
  }

  public void SetStaminaSelected(bool setSelected)
  {
    if (setSelected)
    {
      view.Elements.StaminaFrame.setEnabled(false);
      view.Elements.StaminaSelected.setEnabled(true);
    }
    else
    {
      view.Elements.StaminaFrame.setEnabled(true);
      view.Elements.StaminaSelected.setEnabled(false);
    }
  }

  public void SetPremiumCurrencySelected(bool setSelected)
  {
    view.Elements.PremiumCurrencyIcon.setEnabled(!setSelected);
    view.Elements.PremiumCurrencyIconSelected.setEnabled(setSelected);
  }

  public void SetSoftCurrencySelected(bool setSelected)
  {
    view.Elements.SoftCurrencyIcon.setEnabled(!setSelected);
    view.Elements.SoftCurrencyIconSelected.setEnabled(setSelected);
  }

  public void SetTrophiesSelected(bool setSelected)
  {
    view.Elements.TrophiesIcon.setEnabled(!setSelected);
    view.Elements.TrophiesIconSelected.setEnabled(setSelected);
  }

  public void AutoUpdateOnDomainChange(bool update)
  {
    _updateUI = update;
    // Turning updates back on refreshes at once, since changes that arrived while paused were
    // dropped, not queued.
    if (_updateUI)
    {
      OnPlayer();
    }
  }
}
