/*
 * Holds references to the options screen's panels and controls and has no logic of its own. Each
 * panel's container is followed by that panel's title, close button, buttons, toggles with their
 * on and off labels, and text areas. GameOptionsPopupView casts its elements to
 * GameOptionsPopupElements, a different type. So changes here do not reach that popup's code, and
 * names here such as AudioSettingsContainer differ from its GameSettingsContainer.
 */
using iGUI;
using UnityEngine;

/// <summary>
/// Elements of the game options screen (GameOptionsScreenV): the more, audio, legal, about, shared-usage and contact-us panels with their buttons, toggles and texts.
/// </summary>
public class GameOptionsScreenElements : Elements
{
    /// <summary>
    /// [HideInInspector] on every field keeps it serialized by Unity but hides it from the
    /// Inspector, so these references are not set there by hand.
    /// </summary>
    [HideInInspector]
    public iGUIImage ClickCatcherImage;

    [HideInInspector]
    public iGUIContainer MoreContainer;

    [HideInInspector]
    public iGUILabel MoreTitle;

    [HideInInspector]
    public iGUIButton MoreCloseButton;

    [HideInInspector]
    public iGUIButton HelpButton;

    [HideInInspector]
    public iGUIButton FAQButton;

    [HideInInspector]
    public iGUIButton AudioSettingsButton;

    [HideInInspector]
    public iGUIButton LegalInformationButton;

    [HideInInspector]
    public iGUIButton ContactUsButton;

    [HideInInspector]
    public iGUIButton FacebookLoginButton;

    [HideInInspector]
    public iGUIButton AboutButton;

    /// <summary>
    /// The audio panel's container and close button; in the popup their counterparts are
    /// GameSettingsContainer and GameSettingsCloseButton.
    /// </summary>
    [HideInInspector]
    public iGUIContainer AudioSettingsContainer;

    [HideInInspector]
    public iGUILabel AudioSettingsTitle;

    [HideInInspector]
    public iGUIButton AudioCloseButton;

    [HideInInspector]
    public iGUILabel MusicLabel;

    [HideInInspector]
    public iGUIToggleButton MusicToggleButton;

    [HideInInspector]
    public iGUILabel MusicOnLabel;

    [HideInInspector]
    public iGUILabel MusicOffLabel;

    [HideInInspector]
    public iGUILabel SoundFXLabel;

    [HideInInspector]
    public iGUIToggleButton SoundFXToggleButton;

    [HideInInspector]
    public iGUILabel SoundFXOnLabel;

    [HideInInspector]
    public iGUILabel SoundFXOffLabel;

    [HideInInspector]
    public iGUIContainer LegalInformationContainer;

    [HideInInspector]
    public iGUILabel LegalInfoTitle;

    [HideInInspector]
    public iGUIButton LegalCloseButton;

    [HideInInspector]
    public iGUIButton TOSButton;

    [HideInInspector]
    public iGUIButton PrivacyPolicyButton;

    [HideInInspector]
    public iGUIButton EULAButton;

    [HideInInspector]
    public iGUIButton OpenFontButton;

    /// <summary>
    /// The button that opens shared usage is listed with the legal panel's controls; its own panel
    /// starts at SharedUsageContainer.
    /// </summary>
    [HideInInspector]
    public iGUIButton SharedUsageButton;

    [HideInInspector]
    public iGUIContainer SharedUsageContainer;

    [HideInInspector]
    public iGUIButton SharedUsageCloseButton;

    [HideInInspector]
    public iGUIToggleButton SharedUsageToggleButton;

    [HideInInspector]
    public iGUILabel SharedUsageTitle;

    [HideInInspector]
    public iGUILabel SharedUsageText;

    [HideInInspector]
    public iGUILabel UsageSharingLabel;

    [HideInInspector]
    public iGUILabel SharedUsageOnLabel;

    [HideInInspector]
    public iGUILabel SharedUsageOffLabel;

    [HideInInspector]
    public iGUIContainer AboutContainer;

    [HideInInspector]
    public iGUIButton AboutCloseButton;

    [HideInInspector]
    public iGUILabel AboutTitle;

    [HideInInspector]
    public iGUILabel AboutText;

    [HideInInspector]
    public iGUILabel CreditsLabel;

    [HideInInspector]
    public iGUILabel CreditsListLabel;

    [HideInInspector]
    public iGUIContainer ContactUsContainer;

    [HideInInspector]
    public iGUILabel ContactUsTitle;

    [HideInInspector]
    public iGUIButton ContactUsCloseButton;

    [HideInInspector]
    public iGUILabel ContactEmailLabel;

    [HideInInspector]
    public iGUITextarea EmailTextArea;

    [HideInInspector]
    public iGUILabel QuestionLabel;

    [HideInInspector]
    public iGUITextarea QuestionTextArea;

    [HideInInspector]
    public iGUIButton SubmitButton;
}
