/*
 * Drives the hero screens' navigation bar. It localizes the labels, wires each button's click-up
 * to a handler, and redraws button backgrounds whenever a Set*ScreenActive call records the
 * current screen. The click handlers pass a click on to the matching public callback only when
 * interaction is enabled and the button is not for the current screen. Consume and Fortify are
 * also checked against the player's level and show a lock popup instead when the level is too low.
 * Badge methods show or hide count bubbles, and the bar's container visibility is forwarded to the
 * global top UI.
 */
using UnityEngine;
using System;

public class HeroesScreensNavSmartElements : Elements
{
    /// <summary>
    /// Keys read by LocalizeStrings; the Consume label is filled from the TRAIN key and the Gallery
    /// label from a main-screen key.
    /// </summary>
    private const string TRAIN_LABEL_LOC_STRING = "TRAIN_BUTTON_LABEL";
    private const string RUNES_LABEL_LOC_STRING = "RUNES_BUTTON_LABEL";
    private const string SQUAD_LABEL_LOC_STRING = "SQUAD_BUTTON_LABEL";
    private const string FORTIFY_LABEL_LOC_STRING = "FORTIFY_BUTTON_LABEL";
    private const string GALLERY_LABEL_LOC_STRING = "BUTTON_MAINSCREEN_GALLERY";

    /// <summary>
    /// Title and body keys for the popup shown when Fortify is clicked while locked; the body key
    /// is formatted with the unlock level.
    /// </summary>
    private const string FORTIFY_LOCK_TITLE_LOC_STRING = "FORTIFY_TITLE_LOCKED";
    private const string FORTIFY_LOCK_BODY_LOC_STRING = "FORTIFY_BODY_LOCKED";

    /// <summary>
    /// Same pair for a locked Consume click.
    /// </summary>
    private const string CONSUME_LOCK_TITLE_LOC_STRING = "CONSUME_TITLE_LOCKED";
    private const string CONSUME_LOCK_BODY_LOC_STRING = "CONSUME_BODY_LOCKED";
    
    /// <summary>
    /// Filled in Awake if still null; used to block Consume and Fortify clicks while a message is
    /// open, and to show their lock popups.
    /// </summary>
    MessageManager _messageManager = null;

    /// <summary>
    /// Which screen the bar treats as current, used by both the texture choice and the click
    /// guards; Consume is 0, so a new instance starts out in the Consume state.
    /// </summary>
    enum ActiveButtonState
    {
        Consume = 0,
        Runes,
        Squad,
        Fortify,
        Gallery,
        Combine
    }

    public iGUI.iGUIContainer NavBarContainer = null;
    public iGUI.iGUIContainer PurgatoryContainer = null;

    public iGUI.iGUIButton ConsumeButton = null;
    public iGUI.iGUIButton RunesButton = null;
    public iGUI.iGUIButton SquadButton = null;
    public iGUI.iGUIButton FortifyButton = null;
    public iGUI.iGUIButton GalleryButton = null;
    public iGUI.iGUIButton CombineButton = null;

    public iGUI.iGUILabel ConsumeLabel = null;
    public iGUI.iGUILabel RunesLabel = null;
    public iGUI.iGUILabel SquadLabel = null;
    public iGUI.iGUILabel FortifyLabel = null;
    public iGUI.iGUILabel GalleryLabel = null;

    public iGUI.iGUIContainer RuneBadgeContainer = null;
    public iGUI.iGUILabel RuneBadgeLabel = null;
    public iGUI.iGUIContainer GalleryBadgeContainer = null;
    public iGUI.iGUILabel GalleryBadgeLabel = null;
    public iGUI.iGUIContainer CombineBadgeContainer = null;
    public iGUI.iGUILabel CombineBadgeLabel = null;

    /// <summary>
    /// Backgrounds for an unselected, unlocked button in its normal and hover styles.
    /// </summary>
    public Texture2D ConsumeButtonNormalTexture = null;
    public Texture2D RunesButtonNormalTexture = null;
    public Texture2D SquadButtonNormalTexture = null;
    public Texture2D FortifyButtonNormalTexture = null;
    public Texture2D GalleryButtonNormalTexture = null;

    /// <summary>
    /// Pressed-style backgrounds for unselected buttons; Squad and Gallery do not read theirs in
    /// UpdateCurrentButtonState.
    /// </summary>
    public Texture2D ConsumeButtonActiveTexture = null;
    public Texture2D RunesButtonActiveTexture = null;
    public Texture2D SquadButtonActiveTexture = null;
    public Texture2D FortifyButtonActiveTexture = null;
    public Texture2D GalleryButtonActiveTexture = null;

    /// <summary>
    /// Backgrounds for the selected button, plus locked variants used for Consume and Fortify below
    /// their unlock level.
    /// </summary>
    public Texture2D ConsumeButtonActiveSelectedTexture = null;
    public Texture2D ConsumeButtonLockedSelectedTexture = null;
    public Texture2D RunesButtonActiveSelectedTexture = null;
    public Texture2D SquadButtonActiveSelectedTexture = null;
    public Texture2D FortifyButtonActiveSelectedTexture = null;
    public Texture2D FortifyButtonLockedSelectedTexture = null;
    public Texture2D GalleryButtonActiveSelectedTexture = null;

    /// <summary>
    /// An auto-property that starts false, so every click handler does nothing until it is set
    /// true, directly or through SetButtonsEnabled.
    /// </summary>
    public bool InteractionEnabled { get; set; }

    /// <summary>
    /// Targets of the click handlers; a null callback means clicks on that button are ignored.
    /// </summary>
    public Action ConsumeButtonClickedCallback = null;
    public Action RunesButtonClickedCallback = null;
    public Action SquadButtonClickedCallback = null;
    public Action FortifyButtonClickedCallback = null;
    public Action GalleryButtonClickedCallback = null;
    public Action CombineButtonClickedCallback = null;

    /// <summary>
    /// Defaults to Consume until one of the Set*ScreenActive methods runs, so a Consume click is
    /// ignored before then.
    /// </summary>
    private ActiveButtonState currentState;

    /// <summary>
    /// Keeps any references already assigned and asks the Injector only for those still null.
    /// </summary>
    void Awake()
    {
        _domain = _domain != null ? _domain : Injector.Instance.Get<Domain>();
        _messageManager = _messageManager != null ? _messageManager : Injector.Instance.Get<MessageManager>();
    }

	/// <summary>
	/// Runs after Awake; every button field must be assigned, or the callback wiring throws.
	/// </summary>
	void Start () 
    {
        LocalizeStrings();

        ConsumeButton.clickUpCallback = ConsumeButtonClicked;
        RunesButton.clickUpCallback = RunesButtonClicked;
        SquadButton.clickUpCallback = SquadButtonClicked;
        FortifyButton.clickUpCallback = FortifyButtonClicked;
        GalleryButton.clickUpCallback = GalleryButtonClicked;
        CombineButton.clickUpCallback = CombineButtonClicked;
	}

    /// <summary>
    /// Public so the label text and button tooltips can be rewritten after Start.
    /// </summary>
    public void LocalizeStrings()
    {
        ConsumeLabel.label.text = LocalizationManager.Instance.Localize(TRAIN_LABEL_LOC_STRING);
        RunesLabel.label.text = LocalizationManager.Instance.Localize(RUNES_LABEL_LOC_STRING);
        SquadLabel.label.text = LocalizationManager.Instance.Localize(SQUAD_LABEL_LOC_STRING);
        FortifyLabel.label.text = LocalizationManager.Instance.Localize(FORTIFY_LABEL_LOC_STRING);
        GalleryLabel.label.text = LocalizationManager.Instance.Localize(GALLERY_LABEL_LOC_STRING);

        ConsumeButton.label.tooltip = LocalizationManager.Instance.Localize("HOVER_CONSUME_1");
        FortifyButton.label.tooltip = LocalizationManager.Instance.Localize("HOVER_FORTIFY_1");
        GalleryButton.label.tooltip = LocalizationManager.Instance.Localize("HOVER_GALLERY_1");
        RunesButton.label.tooltip = LocalizationManager.Instance.Localize("HOVER_RUNES_1");
        SquadButton.label.tooltip = LocalizationManager.Instance.Localize("HOVER_SQUAD_1");
    }

    /// <summary>
    /// Each Set*ScreenActive method only records its state and redraws the bar through
    /// UpdateCurrentButtonState.
    /// </summary>
    public void SetConsumeScreenActive()
    {
        UpdateCurrentButtonState(ActiveButtonState.Consume);
    }
    public void SetRunesScreenActive()
    {
        UpdateCurrentButtonState(ActiveButtonState.Runes);
    }
    public void SetSquadScreenActive()
    {
        UpdateCurrentButtonState(ActiveButtonState.Squad);
    }
    public void SetFortifyScreenActive()
    {
        UpdateCurrentButtonState(ActiveButtonState.Fortify);
    }
    public void SetGalleryScreenActive()
    {
        UpdateCurrentButtonState(ActiveButtonState.Gallery);
    }
    /// <summary>
    /// The promote (combine) screen of the hero screens has no texture of its own on the bar.
    /// </summary>
    public void SetCombineScreenActive()
    {
        UpdateCurrentButtonState(ActiveButtonState.Combine);
    }

    /// <summary>
    /// The hero screens' older name for InteractionEnabled.
    /// </summary>
    public void SetButtonsEnabled(bool enabled)
    {
        InteractionEnabled = enabled;
    }

    /// <summary>
    /// Stores the state first, because GetConsumeButtonTexture and the click guards read it, then
    /// reassigns the normal, hover and active backgrounds of each button except Combine.
    /// </summary>
    private void UpdateCurrentButtonState(ActiveButtonState state)
    {
        currentState = state;

        // Consume goes through the helper so that selection and the level lock are both applied;
        // unselected and unlocked, hover matches normal and pressed shows the active texture.
        ConsumeButton.style.normal.background =     GetConsumeButtonTexture(currentState, ConsumeButtonNormalTexture);
        ConsumeButton.style.hover.background =      GetConsumeButtonTexture(currentState, ConsumeButtonNormalTexture);
        ConsumeButton.style.active.background =     GetConsumeButtonTexture(currentState, ConsumeButtonActiveTexture);    
        
        // Runes ignores the level and switches only between its selected texture and its normal or
        // pressed one.
        RunesButton.style.normal.background =       (state == ActiveButtonState.Runes) ? RunesButtonActiveSelectedTexture :  RunesButtonNormalTexture;
        RunesButton.style.hover.background =        (state == ActiveButtonState.Runes) ? RunesButtonActiveSelectedTexture :  RunesButtonNormalTexture;
        RunesButton.style.active.background =       (state == ActiveButtonState.Runes) ? RunesButtonActiveSelectedTexture :  RunesButtonActiveTexture;

        SquadButton.style.normal.background =       (state == ActiveButtonState.Squad) ? SquadButtonActiveSelectedTexture : SquadButtonNormalTexture;
        SquadButton.style.hover.background =        (state == ActiveButtonState.Squad) ? SquadButtonActiveSelectedTexture : SquadButtonNormalTexture;
        SquadButton.style.active.background =       (state == ActiveButtonState.Squad) ? SquadButtonActiveSelectedTexture : SquadButtonNormalTexture;

        // Selected wins over locked; otherwise the level decides. For example, with unlock level
        // 5, level 4 shows the locked texture and level 5 shows the normal one, in all three
        // styles.
        FortifyButton.style.normal.background =     (state == ActiveButtonState.Fortify) ? FortifyButtonActiveSelectedTexture : (_domain.Player.Level >= _domain.Player.FortifyFeatureUnlockLevel ? FortifyButtonNormalTexture : FortifyButtonLockedSelectedTexture);
        FortifyButton.style.hover.background =      (state == ActiveButtonState.Fortify) ? FortifyButtonActiveSelectedTexture : (_domain.Player.Level >= _domain.Player.FortifyFeatureUnlockLevel ? FortifyButtonNormalTexture : FortifyButtonLockedSelectedTexture);
        FortifyButton.style.active.background =     (state == ActiveButtonState.Fortify) ? FortifyButtonActiveSelectedTexture : (_domain.Player.Level >= _domain.Player.FortifyFeatureUnlockLevel ? FortifyButtonNormalTexture : FortifyButtonLockedSelectedTexture);

        // Gallery shows its normal texture in every state, so selecting it only changes
        // currentState.
        GalleryButton.style.normal.background =     GalleryButtonNormalTexture;
        GalleryButton.style.hover.background =      GalleryButtonNormalTexture;
        GalleryButton.style.active.background =     GalleryButtonNormalTexture;

    }

    /// <summary>
    /// Returns the selected texture when Consume is current; otherwise it returns the given texture
    /// if the player's level meets the unlock level, else the locked one.
    /// </summary>
    Texture2D GetConsumeButtonTexture(ActiveButtonState state, Texture2D normalTexture)
    {
        if(state == ActiveButtonState.Consume)
        {
            return ConsumeButtonActiveSelectedTexture;
        } 

        return _domain.Player.Level >= _domain.Player.ConsumeFeatureUnlockLevel ? normalTexture : ConsumeButtonLockedSelectedTexture;
    }

    /// <summary>
    /// A null or empty string hides the badge; any other text, such as "3", enables it and shows
    /// that text as given.
    /// </summary>
    public void ShowRuneBadge(string numberString)
    {
        if(!string.IsNullOrEmpty(numberString))
        {
            RuneBadgeContainer.enabled = true;
            RuneBadgeLabel.label.text = numberString;
        }
        else
        {
            RuneBadgeContainer.enabled = false;
        }
    }
    /// <summary>
    /// Same show-or-hide rule for the gallery badge.
    /// </summary>
    public void ShowGalleryBadge(string numberString)
    {
        if(!string.IsNullOrEmpty(numberString))
        {
            GalleryBadgeContainer.enabled = true;
            GalleryBadgeLabel.label.text = numberString;
        }
        else
        {
            GalleryBadgeContainer.enabled = false;
        }
    }

    /// <summary>
    /// Same show-or-hide rule for the combine badge.
    /// </summary>
    public void ShowCombineBadge(string numberString)
    {
        if(!string.IsNullOrEmpty(numberString))
        {
            CombineBadgeContainer.enabled = true;
            CombineBadgeLabel.label.text = numberString;
        }
        else
        {
            CombineBadgeContainer.enabled = false;
        }
    }

    /// <summary>
    /// Ignored while Combine is current, while interaction is off, or when no callback is set.
    /// </summary>
    private void CombineButtonClicked(iGUI.iGUIElement caller)
    {
        if (currentState != ActiveButtonState.Combine && InteractionEnabled && CombineButtonClickedCallback != null)
        {
            CombineButtonClickedCallback();
        }
    }

    /// <summary>
    /// The checks run in order: an open message, Consume already current, interaction off or no
    /// callback each stop the click; only after they pass is the level checked.
    /// </summary>
    private void ConsumeButtonClicked(iGUI.iGUIElement caller)
    {
        if(!_messageManager.IsMessageShowing() && currentState != ActiveButtonState.Consume &&  InteractionEnabled && ConsumeButtonClickedCallback != null)
        {
            PlayerDO player = _domain.Player;
            if(player.Level >= player.ConsumeFeatureUnlockLevel)
            {
                ConsumeButtonClickedCallback();
            }
            else
            {
                // While the first-time tutorial is overriding input, a locked click shows nothing.
                if(!FTUEManager.Instance.IsFtueOverridingInput())
                {
                    // The unlock level is passed as the single format argument of the body text.
                    _messageManager.ShowMessage( LocalizationManager.Instance.Localize(CONSUME_LOCK_TITLE_LOC_STRING),
                                                 LocalizationManager.Instance.LocalizeAndFormat(CONSUME_LOCK_BODY_LOC_STRING, new object[] {_domain.Player.ConsumeFeatureUnlockLevel}));
                }
            }
            
        }
    }

    private void RunesButtonClicked(iGUI.iGUIElement caller)
    {
        if (currentState != ActiveButtonState.Runes && InteractionEnabled && RunesButtonClickedCallback != null)
        {
            RunesButtonClickedCallback();
        }
    }

    private void SquadButtonClicked(iGUI.iGUIElement caller)
    {
        if (currentState != ActiveButtonState.Squad && InteractionEnabled && SquadButtonClickedCallback != null)
        {
            SquadButtonClickedCallback();
        }
    }

    private void FortifyButtonClicked(iGUI.iGUIElement caller)
    {
        // Same order of checks as Consume, using the Fortify unlock level and lock strings.
        if (!_messageManager.IsMessageShowing() && currentState != ActiveButtonState.Fortify && InteractionEnabled && FortifyButtonClickedCallback != null)
        {
            if(_domain.Player.Level >= _domain.Player.FortifyFeatureUnlockLevel)
            {
                FortifyButtonClickedCallback();
            }
            else
            {
                if(!FTUEManager.Instance.IsFtueOverridingInput())
                {
                    _messageManager.ShowMessage( LocalizationManager.Instance.Localize(FORTIFY_LOCK_TITLE_LOC_STRING),
                                                 LocalizationManager.Instance.LocalizeAndFormat(FORTIFY_LOCK_BODY_LOC_STRING, new object[] {_domain.Player.FortifyFeatureUnlockLevel}));
                }
            }
            
        }
    }
    /// <summary>
    /// Has no current-screen check, so clicking Gallery while it is current still fires the
    /// callback.
    /// </summary>
    private void GalleryButtonClicked(iGUI.iGUIElement caller)
    {
        if (InteractionEnabled && GalleryButtonClickedCallback != null)
        {
            GalleryButtonClickedCallback();
        }
    }

    /// <summary>
    /// Forwards to the global top UI when it exists; if Top is null, nothing happens.
    /// </summary>
    public void ShowHeroScreenNavBar(bool isEnabled)
    {
        if (GlobalUi.Instance.Top != null)
        {
            GlobalUi.Instance.Top.ToggleHeroesNavButtonContainer(isEnabled);
        }
        
    }

    /// <summary>
    /// Same null-guarded forwarding, for enabling rather than showing the container.
    /// </summary>
    public void EnableHeroScreenNavBar(bool isEnabled)
    {
        if (GlobalUi.Instance.Top != null)
        {
            GlobalUi.Instance.Top.EnableHeroesNavButtonContainer(isEnabled);
        }
    }

}
