/*
 * Drives the game's top bar. It mirrors player level, XP, currencies, energy, stamina and PvP
 * progress from the domain, and turns clicks on the bar into popups or a trip home.
 * UIC_Initialize, UIC_OnReadyToShow and UIC_Show run in that order: they load the prefab, localize
 * the tooltips and subscribe to focus and domain events, and UIC_Hide and Reset drop those
 * subscriptions. Domain changes pass through OnPlayerDomainUpdated, which writes the labels and
 * stores target currency amounts; CheckForFX later pushes those targets to the elements and
 * animates rises unless a caller holds them. Each focus change rebinds every button callback and
 * applies that view's visibility and button settings.
 */
using System.Collections;
using System;
using UnityEngine;
using iGUI;

public class GlobalTopUiView : GlobalView 
{	
	/// <summary>
	/// BannerRankSwap waits this many seconds before the first swap between the banner count and
	/// the event rank, and again between later swaps.
	/// </summary>
	private const float BANNER_RANK_FLIP_DELAY = 5f;
	/// <summary>
	/// Seconds each cross-fade between the banner count and the rank label takes.
	/// </summary>
	private const float BANNER_RANK_FLIP_DURATION = 0.5f;

	/// <summary>
	/// Target amounts written by OnPlayerDomainUpdated; CheckForFX compares them with the displayed
	/// _current* values and copies them across once the counter is updated.
	/// </summary>
	private int _premiumCurrencyUpdateAmount;
	private int _softCurrencyUpdateAmount;

	/// <summary>
	/// While set, CheckForFX leaves the premium counter at its old value. The spawn source is the
	/// element whose screen position a released animation starts from; CheckForFX uses it once and
	/// then clears it.
	/// </summary>
	private bool _holdPremiumCurrencyAnimation;
	private iGUIElement _premiumCurrencySpawnSource;

	private bool _holdSoftCurrencyAnimation;
	private iGUIElement _softCurrencySpawnSource;

	private GameEventDO _currentGameEvent;
	private bool _initialized;

	public GlobalTopUiView() : base() {}

	public HeroesScreensNavSmartElements GetNavBar()
	{
		return Elements.HeroesNavBar;
	}

	public float MaxDurationForCurrencyAnimation
	{
		get
		{ return Elements.MaxDurationForCurrencyAnimation; }
	}

	/// <summary>
	/// Cleared through AutoUpdateOnDomainChange to freeze the player labels and the trophy label;
	/// the domain's OnReset event sets it back to true.
	/// </summary>
	private bool _updateUI = true;
	/// <summary>
	/// Set from the focused view's GU_TopUIEnabled. Every press, release and click handler on the
	/// bar returns at once while it is false.
	/// </summary>
	private bool _areTopUiButtonsEnabled = true;
	public enum PVPProgressDisplayMode
	{
		Trophies,
		Banners,
		LeaderboardRank
	}
	/// <summary>
	/// Starts as Trophies, the first enum value, until the property setter runs.
	/// </summary>
	private PVPProgressDisplayMode _pvpProgressMode;

	public GameEventDO CurrentGameEvent
	{
		set {
			_currentGameEvent = value;
		}
		get {
			return _currentGameEvent;
		}
	}

	/// <summary>
	/// Amounts currently shown on the bar. -1 means nothing has been shown yet, and CheckForFX
	/// never animates from that state.
	/// </summary>
	private int _currentPremiumCurrency = -1;
	private int _currentSoftCurrency = -1;

	private bool _allowNavigationAwayByStaminaAndEnergyPopups = true;
	public bool AllowNavigationAwayByStaminaAndEnergyPopups
	{
		get { return _allowNavigationAwayByStaminaAndEnergyPopups; }
		set { _allowNavigationAwayByStaminaAndEnergyPopups = value; }
	}
	public GlobalTopUiElements Elements
	{
		get { return _elements as GlobalTopUiElements; }
	}

	/// <summary>
	/// The game states reach the bar's elements as GlobalUi.Instance.Top.view.Elements; the bar is
	/// its own view.
	/// </summary>
	public GlobalTopUiView view
	{
		get { return this; }
	}

	public bool ViewHasElements
	{
		get { return Elements != null; }
	}

	/// <summary>
	/// Home is set before the base call, so OnHome always has a delegate to run unless a caller
	/// replaces it with null.
	/// </summary>
	public override bool UIC_Initialize(UIC_Callback callback)
	{
		SetPrefab("GlobalTopUiV");
		Home = DefaultHomeAction;
		return base.UIC_Initialize(callback);
	}

	public override void UIC_OnReadyToShow ()
	{
		base.UIC_OnReadyToShow ();
		Elements.HomeButtonLabel.label.text = _localizationManager.Localize ("BUTTON_TOPUI_HOME");
		Elements.HomeButton.label.tooltip = _localizationManager.Localize("HOVER_RETURN_CAMP_1");
		Elements.ProgressBarFrame.label.tooltip = _localizationManager.Localize("HOVER_PLAYER_LEVEL_1");
		Elements.EnergyFrame.label.tooltip = _localizationManager.Localize("HOVER_ENERGY_1");
		Elements.StaminaFrame.label.tooltip = _localizationManager.Localize("HOVER_STAMINA_1");
		Elements.PremiumCurrencyButton.label.tooltip = _localizationManager.Localize("HOVER_BUY_GEMS_1");
		Elements.OptionsButton.label.tooltip = _localizationManager.Localize("HOVER_SETTINGS_1");

		// This focus subscription is made here, not in UIC_Show, but UIC_Hide and Reset remove it
		// together with the domain subscriptions made in UIC_Show.
		UIC.OnNewFocusViewEvent += OnNewFocusView;
	}

	public override bool UIC_Show(UIC_Callback callback)
	{
		_domain.Player.OnChange += OnPlayerDomainUpdated;
		_domain.Leaderboard.OnChange += OnLeaderboard;
		_domain.OnReset += OnReset;
		ToggleHeroesNavButtonContainer(false);
 		PremiumCurrencyVisible = true;
		Root.enableCallback = OnEnable;
		// Seeding the displayed amounts from the domain before OnPlayerDomainUpdated runs makes
		// the targets equal to them, so showing the bar puts up the real totals without a count-up
		// animation.
		_currentPremiumCurrency = _domain.Player.CurrencyOnHand(Player.Currency.PREMIUM);
		_currentSoftCurrency = _domain.Player.CurrencyOnHand(Player.Currency.SOFT);
		Elements.SoftQuantityLabel.label.text =  _currentSoftCurrency.ToString();
		Elements.PremiumQuantityLabel.label.text = _currentPremiumCurrency.ToString();
		OnPlayerDomainUpdated();
		// Narrows the background by 2 and moves it, but only while it still sits at x 0.
		if(Elements.Background.rect.x == 0f)
		{
			Elements.Background.setWidth( Elements.Background.rect.width-2);
			Elements.Background.setX( (Elements.Background.rect.width-2)/Elements.Background.rect.width);
		}
		Root.IsTooltipShouldBeShown = IsTooltipShouldBeShown;
		// From here on OnNewFocusView stops ignoring focus events.
		_initialized = true;
		this.Log("Initializing HUD");
		return base.UIC_Show(callback);
	}

	/// <summary>
	/// Re-enabling the root applies any currency targets held back while the bar was disabled,
	/// because OnPlayerDomainUpdated calls CheckForFX only while Enabled is true.
	/// </summary>
	private void OnEnable(iGUIElement caller = null)
	{
		CheckForFX();
	}
	
	public override void UIC_OnFadeInComplete()
	{
		CheckForFX();
	}

	public override bool UIC_Hide(UIC_Callback callback)
	{
		UIC.OnNewFocusViewEvent -= OnNewFocusView;
		_domain.Player.OnChange -= OnPlayerDomainUpdated;
		_domain.Leaderboard.OnChange-= OnLeaderboard;
		_domain.OnReset -= OnReset;
		return base.UIC_Hide(callback);
	}

	public override bool IsTooltipShouldBeShown()
	{
		if (FTUEManager.Instance.IsFtueOverridingInput()) {
			return false;
		}
		return true;
	}

	/// <summary>
	/// Drops the same four subscriptions as UIC_Hide without running the base hide logic.
	/// </summary>
	public void Reset()
	{
		UIC.OnNewFocusViewEvent -= OnNewFocusView;
		_domain.Player.OnChange -= OnPlayerDomainUpdated;
		_domain.Leaderboard.OnChange-= OnLeaderboard;
		_domain.OnReset -= OnReset;
	}

	/// <summary>
	/// Passing true also refreshes the labels at once, so values that changed while updates were
	/// off appear right away. The refresh still does nothing if EnableUpdateOnPlayerDomainChange
	/// has turned the other flag off.
	/// </summary>
	public void AutoUpdateOnDomainChange( bool update )
	{
		_updateUI = update;
		if( _updateUI )
			OnPlayerDomainUpdated();
	}
	public bool GetUpdatUIValue()
	{
		return _updateUI;
	}
	public void OnReset()
	{
		_updateUI = true;
	}

	/// <summary>
	/// Works as a toggle. With no options popup it opens one. If one exists below another view, it
	/// is brought forward. If it is already topmost, it is destroyed and the method returns before
	/// the home sound and the FTUE screens are touched.
	/// </summary>
	private void OnOptionsClick(iGUIElement element = null)
	{
		if (!_areTopUiButtonsEnabled)
		{
			return;
		}
		
		ToggleHeroesNavButtonContainer(false);
		GameOptionsPopupView gameOptionsPopupView = UIC.GetView<GameOptionsPopupView> (true);

		if (gameOptionsPopupView == null)
		{
			UIC.ShowView<GameOptionsPopupView>(null, true);
		}
		else if (gameOptionsPopupView != UIC.TopMostView())
		{
			UIC.BringToForeground(gameOptionsPopupView);
		}
		else
		{
			gameOptionsPopupView.Destroy();
			AudioPoolSystem.Instance.PlayPopupCloseSound();
			return;
		}
		AudioPoolSystem.Instance.PlayUIHomeSound();
		FTUEManager.Instance.HideAllScreens();
	}

	/// <summary>
	/// Holding delays the premium counter update until ReleasePremiumCurrencyAnimation runs. Domain
	/// changes during the hold still update the target amount.
	/// </summary>
	public void HoldPremiumCurrencyAnimation()
	{
		_holdPremiumCurrencyAnimation = true;
	}

	/// <summary>
	/// spawnSource sets where the animation starts. skipCurrencyAnimations makes the counter jump
	/// to the new amount. It also applies to any soft-currency change that is pending and not held.
	/// </summary>
	public void ReleasePremiumCurrencyAnimation(iGUIElement spawnSource = null, bool skipCurrencyAnimations = false)
	{
		_holdPremiumCurrencyAnimation = false;
		_premiumCurrencySpawnSource = spawnSource;
		CheckForFX(skipCurrencyAnimations);
	}

	public void HoldSoftCurrencyAnimation()
	{
		_holdSoftCurrencyAnimation = true;

	}	

	public void ReleaseSoftCurrencyAnimation(iGUIElement spawnSource = null, bool skipCurrencyAnimations = false)
	{
		_holdSoftCurrencyAnimation = false;
		_softCurrencySpawnSource = spawnSource;
		CheckForFX (skipCurrencyAnimations);

	}	

	/// <summary>
	/// Energy and stamina are refreshed on every call. Each currency is pushed only when its target
	/// differs from the shown amount and it is not held. It animates only when rising from a known
	/// value: 50 to 80 animates, 80 to 50 jumps, and -1 to 80 jumps.
	/// </summary>
	private void CheckForFX(bool skipCurrencyAnimations = false)
	{
		Elements.UpdateEnergyAndStamina(_domain.Player.Energy, _domain.Player.Stamina);

		if (_currentPremiumCurrency != _premiumCurrencyUpdateAmount && !_holdPremiumCurrencyAnimation)
		{	
			bool animate = _currentPremiumCurrency < _premiumCurrencyUpdateAmount && _currentPremiumCurrency != -1 && !skipCurrencyAnimations;

			Vector2 spawnSource;
			if (_premiumCurrencySpawnSource != null)
			{
				Rect absRect = _premiumCurrencySpawnSource.getAbsoluteRect();
				spawnSource = new Vector2(absRect.x, absRect.y);
				// Cleared so that a later, unrelated change starts from the screen centre and not
				// from this stale element.
				_premiumCurrencySpawnSource = null;
			}
			else
			{
				spawnSource = new Vector2(Screen.width / 2.0f, Screen.height / 2.0f);
			}

			// The last argument marks whether the change is premium (true) or soft (false)
			// currency.
			Elements.OnCurrencyChange(_premiumCurrencyUpdateAmount, animate, spawnSource, true);
			_currentPremiumCurrency = _premiumCurrencyUpdateAmount;
		}

		if (_currentSoftCurrency != _softCurrencyUpdateAmount && !_holdSoftCurrencyAnimation)
		{
			bool animate = _currentSoftCurrency < _softCurrencyUpdateAmount && _currentSoftCurrency != -1 && !skipCurrencyAnimations;

			Vector2 spawnSource;
			if (_softCurrencySpawnSource != null)
			{
				Rect absRect = _softCurrencySpawnSource.getAbsoluteRect();
				spawnSource = new Vector2(absRect.x, absRect.y);
				_softCurrencySpawnSource = null;
			}
			else
			{
				spawnSource = new Vector2(Screen.width / 2.0f, Screen.height / 2.0f);
			}

			Elements.OnCurrencyChange(_softCurrencyUpdateAmount, animate, spawnSource, false);
			_currentSoftCurrency = _softCurrencyUpdateAmount;
		}
	}


	public void PlayXPCelebrationSparkle()
	{
		Elements.PlayXPCelebrationSparkle();
	}

	/// <summary>
	/// Reports 0 while the bar is hidden, so layouts can reserve space only when it shows;
	/// AbsoluteHeight gives the background height whatever the visibility.
	/// </summary>
	public float Height
	{
		get
		{
			return Visible ? Elements.Background.rect.height : 0;
		}
	}

	public float AbsoluteHeight
	{
		get
		{
			return Elements.Background.rect.height;
		}
	}

	/// <summary>
	/// Press and mouse-out swap the energy frame for its selected image and back. The click itself
	/// is handled by OnEnergyClick.
	/// </summary>
	private void OnEnergyDown(iGUIElement caller = null)
	{
		if (!_areTopUiButtonsEnabled)
		{
			return;
		}
		
		SetEnergySelected(true);
	}

	private void OnEnergyUp(iGUIElement caller = null)
	{
		if (!_areTopUiButtonsEnabled)
		{
			return;
		}
		
		SetEnergySelected(false);
	}
	
	/// <summary>
	/// Toggles the buy-energy popup like the options button. When the stamina popup is already
	/// visible, the tab sound plays in place of the home sound, because the player is switching
	/// between the two popups.
	/// </summary>
	private void OnEnergyClick(iGUIElement caller = null)
	{
		if (!_areTopUiButtonsEnabled)
		{
			return;
		}
		
		ToggleHeroesNavButtonContainer(false);
		BuyEnergyPopupView buyEnergyPopup = UIC.GetView<BuyEnergyPopupView>(true);

		if (buyEnergyPopup == null)
		{
			UIC.ShowView<BuyEnergyPopupView>(null, true);
		}
		else if (buyEnergyPopup != UIC.TopMostView())
		{
			UIC.BringToForeground(buyEnergyPopup);
		}
		else
		{
			buyEnergyPopup.Destroy();
			AudioPoolSystem.Instance.PlayPopupCloseSound();
			return;
		}

		if (UIC.IsVisible<BuyStaminaPopupView>())
		{
			AudioPoolSystem.Instance.PlayUITabSound();
		}
		else
		{
			AudioPoolSystem.Instance.PlayUIHomeSound();
		}

		FTUEManager.Instance.HideAllScreens();
	}

	/// <summary>
	/// Exactly one of EnergyFrame and EnergySelected is enabled after each call.
	/// </summary>
	public void SetEnergySelected(bool setSelected)
	{
		if (setSelected)
		{
			Elements.EnergyFrame.setEnabled(false);
			Elements.EnergySelected.setEnabled(true);
		}
		else
		{
			Elements.EnergyFrame.setEnabled(true);
			Elements.EnergySelected.setEnabled(false);
		}
	}

	private void OnStaminaDown(iGUIElement caller = null)
	{
		if (!_areTopUiButtonsEnabled)
		{
			return;
		}
		
		SetStaminaSelected(true);
	}

	private void OnStaminaUp(iGUIElement caller = null)
	{
		if (!_areTopUiButtonsEnabled)
		{
			return;
		}
		
		SetStaminaSelected(false);
	}

	/// <summary>
	/// Unlike the energy click, this also returns while the FTUE overrides input.
	/// </summary>
	private void OnStaminaClick(iGUIElement caller = null)
	{
		if(FTUEManager.Instance.IsFtueOverridingInput())
		{ 	return; 	}
		
		if (!_areTopUiButtonsEnabled)
		{
			return;
		}
		
		ToggleHeroesNavButtonContainer (false);
		BuyStaminaPopupView buyStaminaPopup = UIC.GetView<BuyStaminaPopupView> (true);

		if (buyStaminaPopup == null)
		{
			UIC.ShowView<BuyStaminaPopupView>(null, true);
		}
		else if (buyStaminaPopup != UIC.TopMostView())
		{
			UIC.BringToForeground(buyStaminaPopup);
		}
		else
		{
			buyStaminaPopup.Destroy();
			AudioPoolSystem.Instance.PlayPopupCloseSound();
			return;
		}

		if (UIC.IsVisible<BuyEnergyPopupView>())
		{
			AudioPoolSystem.Instance.PlayUITabSound();
		}
		else
		{
			AudioPoolSystem.Instance.PlayUIHomeSound();
		}

		FTUEManager.Instance.HideAllScreens();
	}

	public void SetStaminaSelected(bool setSelected)
	{
		if (setSelected)
		{
			Elements.StaminaFrame.setEnabled(false);
			Elements.StaminaSelected.setEnabled(true);
		}
		else
		{
			Elements.StaminaFrame.setEnabled(true);
			Elements.StaminaSelected.setEnabled(false);
		}
	}

	public void SetTrophiesSelected(bool setSelected)
	{
		Elements.TrophiesIcon.setEnabled(!setSelected);
		Elements.TrophiesIconSelected.setEnabled(setSelected);
	}

	/// <summary>
	/// If popups are open, an open leaderboard popup is closed and nothing more happens; any other
	/// popups are all destroyed first. Banners mode then opens the event info for CurrentGameEvent,
	/// Trophies mode opens the leaderboard, and LeaderboardRank mode opens nothing.
	/// </summary>
	private void OnTrophiesClick(iGUIElement caller = null)
	{
		if (!_areTopUiButtonsEnabled)
		{
			return;
		}

		if (UIC.ArePopupsVisible())
		{
			LeaderboardPopupView lvPopup = UIC.GetView<LeaderboardPopupView>(true);
			if (lvPopup == null)
			{
				UIC.DestroyAllPopups();
			}
			else
			{
				lvPopup.Destroy();
				AudioPoolSystem.Instance.PlayPopupCloseSound();
				return;
			}
		}

		AudioPoolSystem.Instance.PlayUIHomeSound();
		FTUEManager.Instance.HideAllScreens();

		if(PVPProgressMode == PVPProgressDisplayMode.Banners)
		{
			Hashtable table = new Hashtable();
			table.Add("current-game-event", CurrentGameEvent);
			UIC.ShowView<PVPEventInfoPopupView> (table, true);
		} 
		else if(PVPProgressMode == PVPProgressDisplayMode.Trophies)
		{
			Hashtable table = new Hashtable();
			table.Add("GO_TO_LEADERBOARD", true);
			UIC.ShowView<LeaderboardPopupView>(table, true);
		}
	}

	/// <summary>
	/// The sign of change picks the badge: +3 shows the up arrow, -2 the down arrow, and 0 hides
	/// the whole badge container.
	/// </summary>
	public void ShowTrophiesBadge(int change)
	{
		if (change > 0)
		{
			Elements.TrophiesBadgeContainer.enabled = true;
			Elements.TrophiesBadgeImageUp.enabled = true;
			Elements.TrophiesBadgeImageDown.enabled = false;
		}
		else if (change < 0)
		{
			Elements.TrophiesBadgeContainer.enabled = true;
			Elements.TrophiesBadgeImageUp.enabled = false;
			Elements.TrophiesBadgeImageDown.enabled = true;
		}
		else
		{
			Elements.TrophiesBadgeContainer.enabled = false;
		}
	}

	private void OnExperienceClick(iGUIElement caller = null)
	{
		if (!_areTopUiButtonsEnabled)
		{
			return;
		}

		PlayerStatCardPopupView statCardPopup = UIC.GetView<PlayerStatCardPopupView>(true);
		if (statCardPopup != null)
		{
			statCardPopup.Close();
			return;
		}

		AudioPoolSystem.Instance.PlayUIHomeSound();
		UIC.ShowView<PlayerStatCardPopupView>(null, true);
	}

	/// <summary>
	/// Setting the mode rebuilds the PvP area of the bar and restarts the banner/rank swap.
	/// </summary>
	public PVPProgressDisplayMode PVPProgressMode 
	{
		get 
		{
			return _pvpProgressMode;
		}
		set
		{
			_pvpProgressMode = value;
			// Stops any earlier BannerRankSwap so that only one swap loop drives the two labels.
			Elements.BannerRankLabel.StopAllCoroutines();

			bool trophyMode = true;
			// Both flags start true, so LeaderboardRank keeps trophyMode true. When the event is
			// not King of the Hill, that mode therefore falls back to showing trophies.
			bool leaderboardRankMode = true;
			switch (_pvpProgressMode)
			{
			case PVPProgressDisplayMode.Trophies:
				leaderboardRankMode = false;
				trophyMode = true;
				break;
			case PVPProgressDisplayMode.Banners:
				leaderboardRankMode = false;
				trophyMode = false;
				break;
			case PVPProgressDisplayMode.LeaderboardRank:
				leaderboardRankMode = true;
				break;
			}

			// The leaderboard position container is shown only during a King of the Hill event,
			// whatever mode was asked for.
			if (CurrentGameEvent == null || CurrentGameEvent.GameEventType != GameEventDO.GameType.KING_OF_THE_HILL)
			{
				leaderboardRankMode = false;
			}

			if (leaderboardRankMode)
			{
				Elements.TrophyCurrencyContainer.setEnabled(false);
				Elements.LeaderboardPositionContainer.setEnabled(true);
			}
			else
			{
				Elements.TrophyCurrencyContainer.setEnabled(true);
				Elements.LeaderboardPositionContainer.setEnabled(false);

				Elements.BannersIcon.setEnabled(!trophyMode);
				Elements.BannerQuantityLabel.setEnabled(!trophyMode);
				Elements.BannerRankLabel.setEnabled(!trophyMode);
				Elements.BannersButtonTopUI.setEnabled(!trophyMode);

				Elements.TrophiesIcon.setEnabled(trophyMode);
				Elements.TrophyQuantityLabel.setEnabled(trophyMode);
				Elements.TrophiesButton.setEnabled(trophyMode);


				if (!trophyMode)
				{
					Elements.BannerRankLabel.StartCoroutine(BannerRankSwap());	
				}
			}
		}
	}

	/// <summary>
	/// Starts with the banner count showing. A negative event rank means there is no rank to show,
	/// so the loop never starts. Otherwise, 5 s in, the rank fades in over 0.5 s while the count
	/// fades out; at 10 s they swap back, and so on until the coroutine is stopped.
	/// </summary>
	IEnumerator BannerRankSwap()
	{
		Elements.BannerRankLabel.opacity = 0f;
		Elements.BannerQuantityLabel.opacity = 1f;

		if (_domain.GameEvents.CurrentEventPlayerRank < 0)
		{
			yield break;
		}

		bool flipped = false;
		yield return new WaitForSeconds(BANNER_RANK_FLIP_DELAY);

		while(true)
		{
			if (flipped)
			{
				Elements.BannerRankLabel.opacity = 1f;
				Elements.BannerQuantityLabel.opacity = 0f;
				Elements.BannerRankLabel.fadeTo(0f, BANNER_RANK_FLIP_DURATION);
				Elements.BannerQuantityLabel.fadeTo(1f, BANNER_RANK_FLIP_DURATION);
			}
			else
			{
				Elements.BannerRankLabel.opacity = 0f;
				Elements.BannerQuantityLabel.opacity = 1f;
				Elements.BannerRankLabel.fadeTo(1f, BANNER_RANK_FLIP_DURATION);
				Elements.BannerQuantityLabel.fadeTo(0f, BANNER_RANK_FLIP_DURATION);
			}

			flipped = !flipped;
			yield return new WaitForSeconds(BANNER_RANK_FLIP_DELAY);
		}
	}

	public void SetBannersSelected(bool setSelected)
	{
		Elements.BannersIcon.setEnabled(!setSelected);
		Elements.BannersIconSelected.setEnabled(setSelected);
	}

	/// <summary>
	/// Closes the event info popup if it is open; otherwise clears other popups and opens the event
	/// info on its leaderboard page for the domain's current active event, with the busy overlay
	/// disabled.
	/// </summary>
	private void OnBannersClick(iGUIElement caller = null)
	{
		if (!_areTopUiButtonsEnabled)
		{
			return;
		}

		if (UIC.ArePopupsVisible())
		{
			PVPEventInfoPopupView pvpPopup = UIC.GetView<PVPEventInfoPopupView>(true);
			if (pvpPopup != null)
			{
				pvpPopup.Destroy();
				AudioPoolSystem.Instance.PlayPopupCloseSound();
				return;
			}
			else
			{
				UIC.DestroyAllPopups();
			}
		}

		AudioPoolSystem.Instance.PlayUIHomeSound();
		FTUEManager.Instance.HideAllScreens();
		
		Hashtable table = new Hashtable();
		table.Add("current-game-event", _domain.GameEvents.CurrentActiveEvent);
		table.Add("GO_TO_LEADERBOARD", true);
		UIC.ShowView<PVPEventInfoPopupView> (table, true, null, BusyOverlay.BusyOverlayMode.disabled);
	}

	/// <summary>
	/// Enables or disables the nav container itself. EnableHeroesNavButtonContainer below only
	/// toggles passive and leaves it enabled.
	/// </summary>
	public void ToggleHeroesNavButtonContainer(bool isEnabled)
	{
		Elements.HeroesNavButtonContainer.setEnabled(isEnabled);
		Elements.HeroesNavButtonContainer.refreshRect();
	}

	public void EnableHeroesNavButtonContainer(bool isEnabled)
	{
		Elements.HeroesNavButtonContainer.passive = !isEnabled;
		Elements.HeroesNavButtonContainer.refreshRect();
	}

	/// <summary>
	/// Replaceable action run by OnHome after its guards pass. Only this class can read it, and
	/// UIC_Initialize sets it to DefaultHomeAction.
	/// </summary>
	public Action Home
	{
		private get;
		set;
	}

	/// <summary>
	/// Outside the main screen this enters that state with the rotating-tips busy overlay; inside
	/// it, home only clears the open popups.
	/// </summary>
	public void DefaultHomeAction()
	{
		AudioPoolSystem.Instance.PlayUIHomeSound();
		

		if (!_stateController.IsStateActive(typeof(MainScreenState)))
		{
			_stateController.EnterState<MainScreenState>(null, BusyOverlay.BusyOverlayMode.rotatingTips, 0f, "CLICKCATCHER_WAIT");
		}
		else
		{
			UIC.DestroyAllPopups();
		}

	}

	private IView _curFocusView;
	/// <summary>
	/// Ignores repeats of the current focus, null views, views flagged Custom1, and calls made
	/// before UIC_Show has run. For any other view it rebinds every button and takes the bar's
	/// visibility, button enabling and home-button state from that view.
	/// </summary>
	public void OnNewFocusView(IView view)
	{
		if (view == _curFocusView || view == null)
		{
			return;
		}
		
		if ((view.ViewType & ViewType.Custom1) != 0)
		{
			return;
		}

		if (!_initialized)
		{
			this.Log ("OnNewFocus received before GlobalTopUiView has been initialized, ignoring");
			return;
		}

		_curFocusView = view;
		bool enabled = (_curFocusView!=null);
		if(enabled)
		{
			// Click-up handlers are wrapped in BlockInput. Press and mouse-out handlers are bound
			// directly, so they only swap each button's selected image.
			Elements.HomeButton.clickUpCallback = BlockInput(OnHome);
			Elements.PremiumCurrencyButton.clickUpCallback = BlockInput(OnPremiumCurrencyClick);
			Elements.PremiumCurrencyButton.clickDownCallback = OnPremiumCurrencyDown;
			Elements.PremiumCurrencyButton.mouseOutCallback = OnPremiumCurrencyUp;
			Elements.SoftCurrencyButton.clickUpCallback = BlockInput(OnSoftCurrencyClick);
			Elements.SoftCurrencyButton.clickDownCallback = OnSoftCurrencyDown;
			Elements.SoftCurrencyButton.mouseOutCallback = OnSoftCurrencyUp;
			Elements.TrophiesButton.clickUpCallback = BlockInput(OnTrophiesClick);
			Elements.BannersButtonTopUI.clickUpCallback = BlockInput(OnBannersClick);
			Elements.EnergyButton.clickUpCallback = BlockInput(OnEnergyClick);
			Elements.EnergyButton.clickDownCallback = OnEnergyDown;
			Elements.EnergyButton.mouseOutCallback = OnEnergyUp;
			Elements.StaminaButton.clickUpCallback = BlockInput(OnStaminaClick);
			Elements.StaminaButton.clickDownCallback = OnStaminaDown;
			Elements.StaminaButton.mouseOutCallback = OnStaminaUp;
			Elements.OptionsButton.clickUpCallback = BlockInput(OnOptionsClick);
			Elements.XPStatCardButton.clickUpCallback = BlockInput(OnExperienceClick);

			EnableTopUiButtons(view.GU_TopUIEnabled());
			HomeButtonActive = view.GU_TopUIHomeButtonEnabled();
			Enabled = view.GU_TopUIVisible();
		}
		else
		{
			Elements.HomeButton.clickUpCallback = null;
			Elements.PremiumCurrencyButton.clickUpCallback = null;
			Elements.PremiumCurrencyButton.clickDownCallback = null;
			Elements.PremiumCurrencyButton.mouseOutCallback = null;
			Elements.SoftCurrencyButton.clickUpCallback = null;
			Elements.SoftCurrencyButton.clickDownCallback = Elements.SoftCurrencyButton.mouseOutCallback = null;
			Elements.TrophiesButton.clickUpCallback = null;
			Elements.BannersButtonTopUI.clickUpCallback = null;
			Elements.EnergyButton.clickUpCallback = null;
			Elements.EnergyButton.clickDownCallback = Elements.EnergyButton.mouseOutCallback = null;
			Elements.StaminaButton.clickUpCallback = null;
			Elements.StaminaButton.clickDownCallback = Elements.StaminaButton.mouseOutCallback = null;
			Elements.OptionsButton.clickUpCallback = null;
			Elements.XPStatCardButton.clickUpCallback = null;
			
			Enabled = true;
			EnableTopUiButtons(false);
			HomeButtonActive = false;
		}
		
		// A view that hides the bar gets it fully transparent. Input is unblocked only when the
		// bar is visible.
		Opacity = Enabled ? 1:0;
		if (Enabled)
		{
			UnblockInput();
		}
	}

	public void EnableTopUiButtons(bool enable)
	{
		_areTopUiButtonsEnabled = enable;
	}

	/// <summary>
	/// Safe to use before the elements exist: reading gives false, and writing only logs a warning.
	/// </summary>
	public bool HomeButtonActive
	{
		get 
		{ 
			return Elements != null && Elements.HomeActive;
		}
		set 
		{ 
			if (Elements != null)
			{
				Elements.HomeActive = value;
			}
			else
			{
				this.LogWarning("view or view.elements isn't available to set HomeButtonActive.");				
			}
		}
	}

	/// <summary>
	/// The FTUE manager hears about the press before the checks. Home then does nothing while the
	/// FTUE overrides input or while the focused view has input blocked.
	/// </summary>
	private void OnHome(iGUIElement caller = null)
	{
		FTUEManager.Instance.OnHomePressed();
		if(FTUEManager.Instance.IsFtueOverridingInput())
		{ return; }
		IView topView = UIC.FocusView();
		if(topView!=null)
		{
			if(topView.InputBlocked)
			{
				return;
			}
		}
		AudioPoolSystem.Instance.PlayUIHomeSound();
		FTUEManager.Instance.HideAllScreens();
		Home();

	}

	/// <summary>
	/// Lets other code trigger home only when the home button is active, with the same guards as a
	/// real press.
	/// </summary>
	public void GoHome()
	{
		if( HomeButtonActive )
		{
			OnHome();
		}
	}

	private void CloseRuneDetailsIfOpen()
	{
		ItemEquipPopupView itemEquipPopup = UIC.GetView<ItemEquipPopupView> (false);
		
		if (itemEquipPopup != null)
		{
			itemEquipPopup.CloseRuneDetailsIfOpen();
		}
	}

	public void SetPremiumCurrencySelected(bool setSelected)
	{
		Elements.PremiumCurrencyIcon.setEnabled(!setSelected);
		Elements.PremiumCurrencyIconSelected.setEnabled(setSelected);
	}

	public void SetSoftCurrencySelected(bool setSelected)
	{
		Elements.SoftCurrencyIcon.setEnabled(!setSelected);
		Elements.SoftCurrencyIconSelected.setEnabled(setSelected);
	}

	public bool CurrencyOnlyOverlayVisible
	{
		get { return Elements.CurrencyOnlyOverlay.enabled; }
		set { Elements.CurrencyOnlyOverlay.enabled = value; }
	}
	/// <summary>
	/// Premium currency and the trophy/leaderboard area share one slot: showing one hides the
	/// other. The leaderboard container stays off outside King of the Hill events. The badge then
	/// shows the banner delta in Banners mode and the trophy delta in Trophies mode.
	/// </summary>
	public bool PremiumCurrencyVisible
	{
		get { return Elements.PremiumCurrencyContainer.enabled; }
		set 
		{ 
			Elements.PremiumCurrencyContainer.enabled = value;
			Elements.TrophyCurrencyContainer.enabled = !value;
			Elements.LeaderboardPositionContainer.enabled = !value;

			if (CurrentGameEvent == null || CurrentGameEvent.GameEventType != GameEventDO.GameType.KING_OF_THE_HILL)
			{
				Elements.LeaderboardPositionContainer.enabled = false;
			}

			if(PVPProgressMode == PVPProgressDisplayMode.Banners)
			{
				ShowTrophiesBadge(_domain.GameEvents.CurrentEventBannersDelta);
			}
			else if(PVPProgressMode == PVPProgressDisplayMode.Trophies)
			{
				ShowTrophiesBadge(_domain.Player.TrophyDelta);
			}
		}
	}

	private void OnPremiumCurrencyDown(iGUIElement caller = null)
	{
		if (!_areTopUiButtonsEnabled)
		{
			return;
		}
		
		SetPremiumCurrencySelected(true);
	}

	private void OnPremiumCurrencyUp(iGUIElement caller = null)
	{
		if (!_areTopUiButtonsEnabled)
		{
			return;
		}
		
		SetPremiumCurrencySelected(false);
	}

	/// <summary>
	/// With a store already open: if it is topmost and the gem icon shows as selected, the store is
	/// closed. Otherwise it is brought forward if needed and switched to the gems page, and no new
	/// store opens. Only when no store exists is one opened on the GEMS tab.
	/// </summary>
	private void OnPremiumCurrencyClick(iGUIElement caller = null)
	{
		if (!_areTopUiButtonsEnabled)
		{
			return;
		}
		
		ToggleHeroesNavButtonContainer (false);
		StoreTabsPopupView storePopup = UIC.GetView<StoreTabsPopupView> (true);
		if (storePopup != null)
		{
			if (storePopup == UIC.TopMostView() && Elements.PremiumCurrencyIconSelected.enabled)
			{
				storePopup.Destroy();
				AudioPoolSystem.Instance.PlayPopupCloseSound();
			}
			else
			{
				if (storePopup != UIC.TopMostView())
				{
					UIC.BringToForeground(storePopup);
				}
				storePopup.SwitchToGemsPage(true);
			}
			
			return;
		}

		AudioPoolSystem.Instance.PlayUIHomeSound();
		FTUEManager.Instance.HideAllScreens();

		ShowStore("GEMS");
	}

	/// <summary>
	/// The rank passed here is 1-based, as shown to the player; the icon colour is set from the
	/// same value.
	/// </summary>
	public void SetLeaderboardRankLabel(int rank)
	{
		Elements.LeaderboardPositionLabel.label.text = LocalizationManager.Instance.LocalizeAndFormat("PVP_EVENT_RANK", rank);
		SetLeaderboardPositionIconColorBasedOnRank (rank);
	}
	/// <summary>
	/// Colour used when FindRewardBracketColor gets a bracket index it has no colour for.
	/// </summary>
	private readonly Color _leaderboardIconColorNoBracket = new Color(0.25f, 0.25f, 0.25f);
	
	private void OnSoftCurrencyDown(iGUIElement caller = null)
	{
		if (!_areTopUiButtonsEnabled)
		{
			return;
		}
		
		SetSoftCurrencySelected(true);
	}
	
	private void OnSoftCurrencyUp(iGUIElement caller = null)
	{
		if (!_areTopUiButtonsEnabled)
		{
			return;
		}
		
		SetSoftCurrencySelected(false);
	}
	
	/// <summary>
	/// Mirror of OnPremiumCurrencyClick for soft currency: it uses the units page and the UNITS tab
	/// key.
	/// </summary>
	private void OnSoftCurrencyClick(iGUIElement caller = null)
	{
		if (!_areTopUiButtonsEnabled)
		{
			return;
		}
		
		ToggleHeroesNavButtonContainer (false);

		StoreTabsPopupView storePopup = UIC.GetView<StoreTabsPopupView> (true);
		if (storePopup != null)
		{
			if (storePopup == UIC.TopMostView() && Elements.SoftCurrencyIconSelected.enabled)
			{
				storePopup.Destroy();
				AudioPoolSystem.Instance.PlayPopupCloseSound();
			}
			else
			{
				if (storePopup != UIC.TopMostView())
				{
					UIC.BringToForeground(storePopup);
				}
				storePopup.SwitchToUnitsPage(true);
			}
			
			return;
		}
		
		AudioPoolSystem.Instance.PlayUIHomeSound();
		FTUEManager.Instance.HideAllScreens();
		
		ShowStore("UNITS");
	}
	
	/// <summary>
	/// Does nothing if an initialized store popup already exists. The disable_store_button flag is
	/// true only while the battle map state is active.
	/// </summary>
	private void ShowStore(string tabKey)
	{
		StoreTabsPopupView storePopup = UIC.GetView<StoreTabsPopupView> (false);
		if (storePopup != null && (storePopup as IPopupView).Initialized)
		{	
			return;
		}
		
		Hashtable table = new Hashtable();
		table.Add("OpenTabKey", tabKey);
		table.Add("disable_store_button", ShouldHideQuestButtonInStore());
		UIC.ShowView<StoreTabsPopupView>(table, true);
	}
	
	private bool ShouldHideQuestButtonInStore()
	{
		return _stateController.IsStateActive(typeof(BattleMapScreenState));
	}

	public void FadeForFtue(bool fade, float duration = 0f, float toOpacity = 0f)
	{
		Elements.FadeForFtue(fade, duration, toOpacity);
	}

	public iGUIImage GetEnergyFtueGlow()
	{
		return Elements.EnergyFtueGlow;
	}
	
	public iGUIImage GetStaminaFtueGlow()
	{
		return Elements.StaminaFtueGlow;

	}

	/// <summary>
	/// Second gate on OnPlayerDomainUpdated, next to _updateUI; both must be true for the labels to
	/// refresh. OnDomainReset turns this one back on.
	/// </summary>
	bool _updateOnPlayerDomainChange = true;
	public void EnableUpdateOnPlayerDomainChange( bool enable )
	{
		_updateOnPlayerDomainChange = enable;
		if( _updateOnPlayerDomainChange )
			OnPlayerDomainUpdated();

	}
	/// <summary>
	/// Trophy label updates from the leaderboard obey only _updateUI, not
	/// _updateOnPlayerDomainChange.
	/// </summary>
	private void OnLeaderboard()
	{
		if( !_updateUI )
			return;
		Elements.TrophyQuantityLabel.label.text = _domain.Leaderboard.PlayerTrophies.ToString();
	}
	/// <summary>
	/// When the domain gets updated sets the labels and the pending currency amounts.
	/// </summary>
	private void OnPlayerDomainUpdated()
	{
		if( _updateOnPlayerDomainChange == true && _updateUI == true)
		{
			Elements.LevelLabel.label.text = _domain.Player.Level.ToString();
			// At max level the bar's minimum becomes 0, so it measures XP from zero. The fill is
			// disabled when XP equals the minimum: with a level minimum of 100 and 100 XP the bar
			// shows empty.
			Elements.XpBarElement.min = _domain.Player.IsMaxLevel() ? 0 : _domain.Player.LevelMinXp;
			Elements.XpBarElement.max = _domain.Player.LevelMaxXp;
			Elements.XpBarElement.value = _domain.Player.Xp;
			Elements.XpBarElement.setEnabled (Elements.XpBarElement.value > Elements.XpBarElement.min);

			Elements.TrophyQuantityLabel.label.text = _domain.Player.Trophies.ToString();
			Elements.BannerQuantityLabel.label.text = _domain.GameEvents.CurrentEventBanners.ToString();
			// CurrentEventPlayerRank is zero-based, so rank 0 is shown as 1. A rank of -1 would
			// show 0, but BannerRankSwap never reveals this label in that case.
			Elements.BannerRankLabel.label.text = LocalizationManager.Instance.LocalizeAndFormat("PVP_EVENT_RANK", _domain.GameEvents.CurrentEventPlayerRank + 1);
			if(PVPProgressMode == PVPProgressDisplayMode.LeaderboardRank)
			{
				SetLeaderboardRankLabel(_domain.GameEvents.CurrentEventPlayerRank + 1);
				SetLeaderboardPositionIconColorBasedOnRank(_domain.GameEvents.CurrentEventPlayerRank + 1);
			}

			// Only the targets are stored here. The counters change in CheckForFX, which runs now
			// if the bar is enabled and otherwise on enable or fade-in.
			_premiumCurrencyUpdateAmount = _domain.Player.CurrencyOnHand(Player.Currency.PREMIUM);
			_softCurrencyUpdateAmount = _domain.Player.CurrencyOnHand(Player.Currency.SOFT);

			Elements.XPAmountLabel.label.text = _domain.Player.Xp.ToString() + "/" + _domain.Player.LevelMaxXp;
			if (Enabled) {
				CheckForFX();
			
			}
		}
	}
	public void OnDomainReset()
	{
		_updateOnPlayerDomainChange = true;
	}
	/// <summary>
	/// Maps the rank's reward bracket to an icon colour. Without a current event it logs an error
	/// and leaves the icon unchanged.
	/// </summary>
	private void SetLeaderboardPositionIconColorBasedOnRank(int rank)
	{
		GameEventRankAwardDO rewardData;
		
		if(CurrentGameEvent == null)
		{
			this.LogError ("CurrentGameEvent is null in SetLeaderboardPositionIconColorBasedOnRank()");
			return;
		}
		
		int currentRewardIndex = CurrentGameEvent.FindCurrentRankBracket(rank, out rewardData);
		
		Color iconColor = UIUtils.FindRewardBracketColor(currentRewardIndex, _leaderboardIconColorNoBracket);
		
		Elements.LeaderboardPositionIcon.backgroundColor = iconColor;
		Elements.LeaderboardPositionIcon.refreshRect();
	}

	public void ByPassAnimation(bool byPass = false){
		Elements.BypassAnimation = byPass;
	}
}
