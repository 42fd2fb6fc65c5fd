/*
 * Holds references to the busy overlay's UI pieces so the overlay code can show and fill them. The
 * fields are public, so Unity still serializes them, but [HideInInspector] keeps each one out of
 * the Inspector.
 */
using iGUI;
using UnityEngine;

/// <summary>
/// Elements of the busy overlay (Prefabs/BusyOverlayV): the darkened screen, the loading tips, the FTUE loading art and the interstitial promo.
/// </summary>
public class BusyOverlayElements : Elements
{
    /// <summary>
    /// Darkened-screen group: a background image with its own loading indicator.
    /// </summary>
    [HideInInspector]
    public iGUIContainer DarkenedScreenContainer;

    [HideInInspector]
    public iGUIImage DarkenedScreen_BackgroundImage;

    [HideInInspector]
    public iGUILoadingIndicator DarkenedScreenLoadingIndicator;

    /// <summary>
    /// The tips layout has a loading indicator separate from the darkened screen's, so each layout
    /// carries its own spinner.
    /// </summary>
    [HideInInspector]
    public iGUIContainer TipsContainer;

    [HideInInspector]
    public iGUILoadingIndicator TipsLoadingIndicator;

    [HideInInspector]
    public iGUILabel TipLabel;

    [HideInInspector]
    public iGUILabel WaitingLabel;

    [HideInInspector]
    public iGUIContainer BusyOverlayTipsImageContainer;

    /// <summary>
    /// FTUE loading layout inside the click catcher: a message label and an image.
    /// </summary>
    [HideInInspector]
    public iGUIContainer ClickCatcherFTUEMessageContainer;

    [HideInInspector]
    public iGUILabel ClicCatcherFTUELoadingMessage;

    [HideInInspector]
    public iGUIImage ClickCatcherFTUELoadingImage;

    [HideInInspector]
    public iGUIContainer BusyOverlay_PleaseWaitContainer;

    /// <summary>
    /// The interstitial promo has an image plus header, text, subtext and duration labels, each
    /// filled separately.
    /// </summary>
    [HideInInspector]
    public iGUIContainer BusyOverlay_InterstitialContainer;

    [HideInInspector]
    public iGUIImage BusyOverlay_InterstitialImage;

    [HideInInspector]
    public iGUILabel BusyOverlay_InterstitialHeaderLabel;

    [HideInInspector]
    public iGUILabel BusyOverlay_InterstitialTextLabel;

    [HideInInspector]
    public iGUILabel BusyOverlay_InterstitialSubtextLabel;

    [HideInInspector]
    public iGUILabel BusyOverlay_InterstitialDurationLabel;

    /// <summary>
    /// The HelpOverlayPanel images are separate references, each named by two numbers. Nothing here
    /// groups or orders them.
    /// </summary>
    [HideInInspector]
    public iGUIImage HelpOverlayPanel_1_3;

    [HideInInspector]
    public iGUIImage HelpOverlayPanel_2_2;

    [HideInInspector]
    public iGUIImage HelpOverlayPanel_3_3;

    [HideInInspector]
    public iGUIImage HelpOverlayPanel_3_4;

    [HideInInspector]
    public iGUIImage HelpOverlayPanel_4_1;

    [HideInInspector]
    public iGUIImage HelpOverlayPanel_4_2;

    [HideInInspector]
    public iGUIImage HelpOverlayPanel_4_3;

    [HideInInspector]
    public iGUIImage HelpOverlayPanel_4_4;

    [HideInInspector]
    public iGUIImage HelpOverlayPanel_4_5;
}
