/*
 * Debug options screen that binds every control to a handler once the view is ready to show. On
 * each show it fills the language list, switch values and ID labels from current client and player
 * state. Handlers save local preferences, flip client dev flags, or send server requests. Each
 * server action first shows the one shared busy overlay and sends its request only from the
 * overlay's show callback. The request's Completed callback hides the overlay, and some successes
 * also return to the main screen. Cheat actions are wired only when the config reports debug mode;
 * otherwise their buttons are made passive. A static callback list lets other code hear when the
 * dev store switch changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using iGUI;

public class DebugOptionsScreenView : ScreenView
{
    /// <summary>
    /// Shared local-prefs key for the day/time dropdown index. UIC_Show reads it and
    /// HandleDayTimeSelectedValueChanged writes it.
    /// </summary>
    public const string DAY_TIME_SETTING = "DAY_TIME_SETTING";
    /// <summary>
    /// The dropdown index itself is saved, so these values must stay in the same order as the
    /// dropdown options. 0 is also the fallback when nothing has been saved.
    /// </summary>
    public enum DayTimeSetting
    {
        DontOverride = 0,
        Day,
        Night
    }

    [Inject]
    private FPS _fps;

    [Inject]
    private BuildInfo _buildInfo;

    [Inject]
    private LocalPrefs _localPrefs;

    [Inject]
    private IGameServicePlugin _gameServicePlugin;

    [Inject]
    private PrototypeSynergyService _synergyProxy;

    /// <summary>
    /// Screen size captured once at initialization, used as the base for resolution scaling.
    /// </summary>
    private Vector2 _BaseRes;
    /// <summary>
    /// One overlay for all server actions. Each action's Completed callback hides it, whether the
    /// request succeeded or failed.
    /// </summary>
    private BusyOverlay _sharedActionBO = new BusyOverlay();

    public DebugOptionsScreenView()
    {
    }
    
    private DebugOptionsScreenElements Elements
    {
        get { return _elements as DebugOptionsScreenElements; }
    }

    public override int InitialDepth
    {
        get
        {
            return 200;
        }
    }

    public override bool UIC_Initialize( UIC_Callback callback )
    {
        SetPrefab( "DebugOptionsScreenV" );

        // Captured before any resolution change. Each OnResolutionToggle therefore scales from the
        // starting size instead of compounding on an already scaled one.
        _BaseRes.x = Screen.width;
        _BaseRes.y = Screen.height;

        return base.UIC_Initialize(callback);
    }

    public override void UIC_OnReadyToShow()
    {
        base.UIC_OnReadyToShow();

        Elements.ExitButton.clickUpCallback = OnExitButtonClick;
        Elements.ResetProfile.clickUpCallback = OnResetButtonClick;
        Elements.FPSButton.clickUpCallback = OnFPSButtonClick;
        Elements.FPSButton.label.text = "Toggle FPS/MEMORY";
        Elements.ShowNativeLeaderboardButton.clickUpCallback = OnShowNativeLeaderboardClick;
        Elements.ResetAchievementProgress.clickUpCallback = OnResetAchievementProgressClick;
        Elements.DayTimeDropDownList.valueChangeCallback = HandleDayTimeSelectedValueChanged;
        Elements.AllyRequestButton.clickUpCallback = OnAllyRequestClick;
        Elements.EnableSkipButton.clickUpCallback = OnSkipButtonClick;

        // Cheat actions get handlers only in debug mode. Otherwise their buttons turn passive and
        // the unit-grant container is disabled, so they stay on screen but do nothing.
        if( _config.GetDebugModeEnabled() )
        {
            Elements.RunesButton.clickUpCallback = OnGiveMeRunesButtonClick;
            Elements.CreamButton.clickUpCallback = OnMakeMeRichButtonClick;
            Elements.UnitsButton.clickUpCallback = OnGiveMeUnitsButtonClick;
            Elements.LevelUpButton.clickUpCallback = OnLevelUpButtonClick;
            Elements.HighEndSquadButton.clickUpCallback = OnHighEndSquadButtonClick;
            // This one uses clickCallback rather than clickUpCallback like the other buttons.
            Elements.ToggleEFAButton.clickCallback = OnToggleEFAButtonClick;
        }
        else
        {
            Elements.RunesButton.passive = true;
            Elements.CreamButton.passive = true;
            Elements.UnitsButton.passive = true;
            Elements.HighEndSquadButton.passive = true;
            Elements.LevelUpButton.passive = true;
            Elements.GrantUnitsContainer.enabled = false;
            Elements.ToggleEFAButton.passive = true;
        }
    }

    public override bool UIC_Show( UIC_Callback callback )
    {
        // Restores the saved day/time choice. With nothing saved it gets 0, which selects
        // DontOverride.
        Elements.DayTimeDropDownList.selectedIndex = _localPrefs.GetSharedInt(DAY_TIME_SETTING, 0);

        Elements.ToggleResolution.clickUpCallback = OnResolutionToggle;
        // Runs as a coroutine, so the squad button shows its text until the download finishes and
        // LoadButtonImage replaces it with the image.
        _coroutineCreator.StartCoroutine(LoadButtonImage("http://mtv.mtvnimages.com/onair/pimp_my_ride/season6/NEW_main_image_6_07/pimp-my-ride_281x211.jpg?quality=0.85", Elements.HighEndSquadButton));
        Elements.DevStoreSwitch.valueChangeCallback = DevStoreSwitchChanged;
        // Switch positions are reread from the client on every show, so they match the current dev
        // flags even if those changed elsewhere.
        Elements.DevStoreSwitch.value = _client.GetDevStoreEnabled();
        Elements.DevSuspendPurchaseProcessingSwitch.valueChangeCallback = DevSuspendPurchasesSwitchChanged;
        Elements.DevSuspendPurchaseProcessingSwitch.value = _client.GetDevSuspendPurchasesEnabled();
        UpdatePurchaseOptions();

        Elements.LogErrorPopupSwitch.valueChangeCallback = DebugLogErrorChanged;
        Elements.LogErrorPopupSwitch.value = _messageManager.GetDebugLogErrorAsPopup();

        // Rebuilt on every show. Index 0 is "NONE", then the codes follow in order, so option i
        // above 0 is AllLanguageCodes[i - 1].
        Elements.LanguageDropDownList.removeAll();
        Elements.LanguageDropDownList.addOption( "NONE" );
        for( int i = 0; i < LocalizationManager.AllLanguageCodes.Length; i++ )
        {
            Elements.LanguageDropDownList.addOption( LocalizationManager.AllLanguageCodes[i]);
            this.Log("SystemLanguage language " + LocalizationManager.AllLanguageCodes[i]);
        }
        Elements.LanguageDropDownList.valueChangeCallback = LanguageChanged;

        // The override language's enum name is compared with each option's text to preselect it.
        // If nothing matches, the selected index is left as it was.
        string longCode = _localizationManager.GetOverrideLanguage().ToString();
        
        for( int i = 0; i < Elements.LanguageDropDownList.options.Count; i++ )
        {
            if(longCode == Elements.LanguageDropDownList.options[i].text)
            {
                Elements.LanguageDropDownList.selectedIndex = i;
            }
        }

        // Uses the player's stored synergy ID and falls back to the proxy's only when the stored
        // one is null or empty.
        Elements.SynergyIDLabel.label.text = "SynergyID: " + ( !string.IsNullOrEmpty(_domain.Player.SynergyId) ? _domain.Player.SynergyId : _synergyProxy.GetSynergyID() );
        Elements.SellIDLabel.label.text = "SellID: " + _synergyProxy.GetSellID();

        Elements.LanguageDropDownList.passive = true;

        return base.UIC_Show( callback );
    }

    private void HandleDayTimeSelectedValueChanged(iGUIElement caller = null)
    {
        // Saves the raw index, which UIC_Show later restores directly. Reordering DayTimeSetting
        // or the options would change what saved values mean.
        _localPrefs.SetSharedInt(DAY_TIME_SETTING, Elements.DayTimeDropDownList.selectedIndex, true);
    }

    private void UpdatePurchaseOptions()
    {
    }

    private void OnResolutionToggle(iGUIElement caller = null)
    {
        // Scales the captured base size by the slider value and truncates. For example, 1920x1080
        // at 0.5 becomes 960x540, fullscreen, with 40 as the refresh rate.
        Screen.SetResolution((int)(_BaseRes.x * (Elements.ResolutionScale.value)), (int)(_BaseRes.y * (Elements.ResolutionScale.value)), true, 40);
    }

    /// <summary>
    /// Yields until the download completes, then copies the image into a new texture;
    /// LoadImageIntoTexture resizes it from its 128x128 placeholder. The image replaces the label
    /// text. Disposing the WWW afterwards does not affect the texture.
    /// </summary>
    private IEnumerator LoadButtonImage(string url, iGUIButton button)
    {
        using(WWW www = new WWW(url))
        {
            yield return www;
            Texture2D tex = new Texture2D(128, 128);
            www.LoadImageIntoTexture(tex);
            button.label.image = tex;
            button.label.text = string.Empty;
        }
    }
    
    private void DebugLogErrorChanged( iGUIElement element = null )
    {
        // The caller is cast to a switch, so these handlers expect to be attached only to
        // iGUISwitch elements.
        iGUISwitch uiSwitch = element as iGUISwitch;
        _messageManager.SetDebugLogErrorAsPopup( uiSwitch.value );
    }

    private void DevStoreSwitchChanged( iGUIElement element = null )
    {
        iGUISwitch uiSwitch = element as iGUISwitch;
        _client.SetDevStoreEnabled( uiSwitch.value );

        UpdatePurchaseOptions();
        // Listeners are told only after the client flag is set, so they can read the new value.
        NotifyDevModeChangeListeners();
    }

    private void DevSuspendPurchasesSwitchChanged( iGUIElement element = null )
    {
        iGUISwitch uiSwitch = element as iGUISwitch;
        _client.SetDevSuspendPurchasesEnabled( uiSwitch.value );
    }

    private void LanguageChanged( iGUIElement element = null )
    {
        // Shown on every change, including a switch back to NONE, because the new language only
        // fully applies after a restart.
        _messageManager.ShowMessage( "Language Changed", "You must restart the app for language changes to take effect", null, string.Empty,false,false);

        iGUIDropDownList dropDownElement = element as iGUIDropDownList;

        // A negative index (no selection) is treated as choosing NONE.
        if(dropDownElement.selectedIndex < 0)
        {
            dropDownElement.selectedIndex = 0;
        }

        if( dropDownElement.selectedIndex > 0 )
        {
            // Option text must be an exact LanguageType name; Enum.Parse throws ArgumentException
            // for any other string.
            string lang = dropDownElement.options[dropDownElement.selectedIndex].text;
            
            this.Log("LanguageChanged ( " + lang + " )");
            _localizationManager.LoadLanguage((LanguageType)Enum.Parse(typeof(LanguageType), lang),false);
        }
        else
        {
            // Index 0 ("NONE") restores the default language.
            _localizationManager.LoadDefaultLanguage();
        }
    }

    private void OnExitButtonClick( iGUIElement element = null )
    {
        // Returns to the main screen with the busy overlay disabled.
        _stateController.EnterState<MainScreenState>(null, BusyOverlay.BusyOverlayMode.disabled, 0f, "CLICKCATCHER_WAIT");
    }

    private void OnResetButtonClick(iGUIElement element = null)
    {
        // The reset request is only sent from this callback, after the darkened overlay is up, so
        // no further input reaches the screen meanwhile.
        _sharedActionBO.Show(BusyOverlay.BusyOverlayMode.darkenedScreen, 0f, "CLICKCATCHER_WAIT",
            delegate (IView view, bool result)
        {
            // Achievement progress is reset only for non-guest accounts. The player reset then
            // runs with HardReset false, and the result is only logged; the screen stays open.
            if ( !_domain.Authentication.IsGuest)
            {
                _gameServicePlugin.ResetAchievementProgress();
            }

            Services.ResetPlayer( new ServiceActions(){
                Completed = () =>
                    {
                        _sharedActionBO.Hide();
                    },
                    Succeeded = () =>
                    {
                        this.Log("ResetPlayer RPC succeeded");
                    },
                    Failed = ( string error ) =>
                    {
                        this.Log("ResetPlayer RPC failed: " + error);
                    } }, new Protos.PlayerRequest{
                        HardReset = false
                    } );
        });

    }


    private void OnMakeMeRichButtonClick(iGUIElement element = null)
    {
        _sharedActionBO.Show(BusyOverlay.BusyOverlayMode.darkenedScreen, 0f, "CLICKCATCHER_WAIT",
            delegate (IView view, bool result)
        {
            // Takes no request object. On success it returns to the main screen; on failure it
            // only logs and stays here.
            Services.MakeMeRich( new ServiceActions(){
                    Completed = () =>
                        {
                            _sharedActionBO.Hide();
                        },
                        Succeeded = () =>
                        {
                            this.Log("MakeMeRich RPC succeeded");
                            _stateController.EnterState<MainScreenState>(null, BusyOverlay.BusyOverlayMode.disabled, 0f, "CLICKCATCHER_WAIT");
                        },
                        Failed = ( string error ) =>
                        {
                            this.Log("MakeMeRich RPC failed: " + error);
                        } } );
        });

    }
    
    private void OnFPSButtonClick(iGUIElement element = null)
    {
        // Build info and the FPS display are toggled together by the one button.
        _buildInfo.Toggle();
        _fps.Toggle();
        _sharedActionBO.Hide();
    }

    private void OnToggleEFAButtonClick(iGUIElement element = null)
    {
        // Asks the server to set early feature access to the opposite of the player's current
        // flag. Only failure is handled, by logging it.
        Services.SetEarlyFeatureAccess( new ServiceActions {
            Failed = (error) => 
            {
                this.Log("Failed " + error);
            } }, new Protos.SetEarlyFeatureAccessRequest { EarlyFeatureAccess = !_domain.Player.EarlyFeatureAccess });
    }

    private void OnShowNativeLeaderboardClick(iGUIElement element = null)
    {
        _gameServicePlugin.ShowLeaderboard(LeaderboardType.Trophies);
    }

    private void OnResetAchievementProgressClick(iGUIElement element = null)
    {
        // Wired even without debug mode and, unlike the profile reset, sent without a guest check.
        _gameServicePlugin.ResetAchievementProgress();
    }
    
    private void OnGiveMeRunesButtonClick(iGUIElement element = null)
    {
        _sharedActionBO.Show(BusyOverlay.BusyOverlayMode.darkenedScreen, 0f, "CLICKCATCHER_WAIT",
            delegate (IView view, bool result)
        {
            // Grants runes without a request body and returns to the main screen on success.
            Services.GrantAllRunes( new ServiceActions(){
                Completed = () =>
                    {
                        _sharedActionBO.Hide();
                    },
                    Succeeded = () =>
                    {
                        this.Log("GiveMeRunes RPC succeeded");
                        _stateController.EnterState<MainScreenState>(null, BusyOverlay.BusyOverlayMode.disabled, 0f, "CLICKCATCHER_WAIT");
                    },
                    Failed = ( string error ) =>
                    {
                        this.Log("GiveMeRunes RPC failed: " + error);
                    } } );
        });
    }
    
    private void OnGiveMeUnitsButtonClick(iGUIElement element = null)
    {
        _sharedActionBO.Show(BusyOverlay.BusyOverlayMode.darkenedScreen, 0f, "CLICKCATCHER_WAIT",
            delegate (IView view, bool result)
        {
            // The unit definition text field is sent as it stands as the list of units to grant.
            Services.GrantAllUnits( new ServiceActions(){
                Completed = () =>
                    {
                        _sharedActionBO.Hide();
                    },
                    Succeeded = () =>
                    {
                        this.Log("GiveMeUnits RPC succeeded");
                        _stateController.EnterState<MainScreenState>(null, BusyOverlay.BusyOverlayMode.disabled, 0f, "CLICKCATCHER_WAIT");
                    },
                    Failed = ( string error ) =>
                    {
                        this.Log("GiveMeUnits RPC failed: " + error);
                    } },
                new Protos.GetRosterRequest{
                        UnitDefList = Elements.UnitDefField.value
                    } );
        });

    }

    private void OnLevelUpButtonClick(iGUIElement element = null)
    {
        _sharedActionBO.Show(BusyOverlay.BusyOverlayMode.darkenedScreen, 0f, "CLICKCATCHER_WAIT",
            delegate(IView view, bool result)
        {
            // Unlike the grant actions, success stays on this screen and only logs.
            Services.IncreaseSquadLevel(new ServiceActions() {
                Completed = () =>
                    {
                        _sharedActionBO.Hide();
                    },
                    Succeeded = () =>
                    {
                        this.Log("IncreaseSquadLevel RPC succeeded");
                    },
                    Failed = (string error) =>
                    {
                        this.Log("IncreaseSquadLevel RPC failed: " + error);
                    }
            }, new Protos.IncreaseSquadLevelRequest());
        });
    }
    
    private void OnBagOfGemsButtonClick(iGUIElement element = null)
    {
        _sharedActionBO.Show(BusyOverlay.BusyOverlayMode.darkenedScreen, 0f, "CLICKCATCHER_WAIT",
            delegate(IView view, bool result)
        {
            Services.BuyItem(new ServiceActions() {
                Completed = () =>
                    {
                        _sharedActionBO.Hide();
                    },
                    Succeeded = () =>
                    {
                        this.Log("BuyItem RPC succeeded");
                        _stateController.EnterState<MainScreenState>(null, BusyOverlay.BusyOverlayMode.disabled, 0f, "CLICKCATCHER_WAIT");
                    },
                    Failed = (string error) =>
                    {
                        this.Log("BuyItem RPC failed: " + error);
                    } },
            new Protos.StoreTransactionRequest { Receipt = "863030", PaymentCurrency = CurrencyEnum.Real_World_Currency.GetHashCode() });
        });

    }

    private void OnHighEndSquadButtonClick(iGUIElement element = null)
    {
        _sharedActionBO.Show(BusyOverlay.BusyOverlayMode.darkenedScreen, 0f, "CLICKCATCHER_WAIT",
            delegate (IView view, bool result)
        {
            // A fixed comma-separated definition list in the same format as the text field. It
            // goes to the same GrantAllUnits request as OnGiveMeUnitsButtonClick.
            string highEndUnitIDs = "41,121,125,157,161,225,229,233,333,337,341,345,357,361,365,369,377,381,385,389,393,401,405";
            Services.GrantAllUnits( new ServiceActions() {
                Completed = () =>
                    {
                        _sharedActionBO.Hide();
                    },
                    Succeeded = () =>
                    {
                        this.Log("GranAllUnits RPC succeeded");
                        _stateController.EnterState<MainScreenState>(null, BusyOverlay.BusyOverlayMode.disabled, 0f, "CLICKCATCHER_WAIT");
                    },
                    Failed = ( string error ) =>
                    {
                        this.Log("GranAllUnits RPC failed: " + error);
                    } },
                new Protos.GetRosterRequest{
                        UnitDefList = highEndUnitIDs
                    } );
        });

    }

    private void OnAllyRequestClick(iGUIElement element = null)
    {
        // An empty field sends nothing. The request's actions are empty, so its result is ignored.
        if(!string.IsNullOrEmpty(Elements.AllyIDField.value))
        {
            Services.RequestAlly( new ServiceActions() , new Protos.AllyChangeRequest { AllyId = Elements.AllyIDField.value });
        }
    }

    private void OnSkipButtonClick(iGUIElement element = null)
    {
        // Sets the flag on the shared domain object, so it stays set for later battle replays
        // after leaving this screen.
        _domain.BattleReplay.AllowSkipBattle = true;
    }
    
    public delegate void DevModeChangeCallback();

    /// <summary>
    /// Static, so every instance of this view shares one list. A callback stays registered until
    /// RemoveDevModeChangeNotification is called with the same delegate.
    /// </summary>
    private static List<DevModeChangeCallback> _onDevModeChange = new List<DevModeChangeCallback>();

    public static void AddDevModeChangeNotification(DevModeChangeCallback callback)
    {
        _onDevModeChange.Add(callback);
    }

    public static void RemoveDevModeChangeNotification(DevModeChangeCallback callback)
    {
        _onDevModeChange.Remove(callback);
    }

    private static void NotifyDevModeChangeListeners()
    {
        // Callbacks run in the order they were added. This is called only from the dev store
        // switch handler.
        foreach (DevModeChangeCallback callback in _onDevModeChange)
        {
            callback.Invoke();
        }
    }
}
