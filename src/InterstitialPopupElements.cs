/*
 * Gives the interstitial popup's view its widgets as public fields, one per label, image, button
 * or container. Each field is hidden from the Unity Inspector, so its value is not set by hand in
 * the editor.
 */
using iGUI;
using UnityEngine;

/// <summary>
/// Elements of the interstitial popup (InterstitialPopupV): title, message and picture of the message, its link and close buttons, and the featured pack and announcement layouts.
/// </summary>
public class InterstitialPopupElements : Elements
{
    [HideInInspector]
    public iGUIImage ClickCatcher;

    [HideInInspector]
    public iGUILabel TitleLabel;

    [HideInInspector]
    public iGUILabel InterstitialMessage;

    [HideInInspector]
    public iGUIImage InterstitialImage;

    [HideInInspector]
    public iGUIButton LinkButton;

    [HideInInspector]
    public iGUIButton CloseButton;

    /// <summary>
    /// From here the widget names carry the InterstitialPopup_ prefix. TitleLabel and
    /// InterstitialPopup_TitleLabel, for example, are separate fields, so setting one does not
    /// touch the other.
    /// </summary>
    [HideInInspector]
    public iGUIContainer InterstitialPopup_StandardContainer;

    [HideInInspector]
    public iGUIImage InterstitialPopup_BannerBG;

    [HideInInspector]
    public iGUILabel InterstitialPopup_TitleLabel;

    [HideInInspector]
    public iGUILabel InterstitialPopup_SubtitleLabel;

    [HideInInspector]
    public iGUILabel InterstitialPopup_HeaderLabel;

    [HideInInspector]
    public iGUILabel InterstitialPopup_InterstitialMessage;

    [HideInInspector]
    public iGUIImage InterstitialPopup_InterstitialImage;

    [HideInInspector]
    public iGUIButton InterstitialPopup_LinkButton;

    [HideInInspector]
    public iGUIButton InterstitialPopup_CloseButton;

    [HideInInspector]
    public iGUIContainer InterstitialPopup_FeaturedContainer;

    [HideInInspector]
    public iGUIImage InterstitialPopup_FeaturedIcon;

    /// <summary>
    /// These two fields hold whole groups of widgets (smart elements), not single widgets.
    /// </summary>
    [HideInInspector]
    public FeaturedPackSmartElements FeaturedPackSmartElements;

    [HideInInspector]
    public AnnouncementSmartElements AnnouncementSmartElements;
}
