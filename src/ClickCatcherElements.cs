/*
 * Holds the click catcher's iGUI containers, labels and images for the code that shows and hides
 * its parts: the blocking window, the darkened screen, the tips and the FTUE loading art. Every
 * field is public but marked HideInInspector, so none of them appears in the Unity inspector.
 */
using iGUI;
using UnityEngine;

/// <summary>
/// Elements of the click catcher (Prefabs/ClickCatcherV): the input-blocking window, the darkened screen, the loading tips and the FTUE loading art.
/// </summary>
public class ClickCatcherElements : Elements
{
    [HideInInspector]
    public iGUIContainer ClickCatcherWindow;

    [HideInInspector]
    public iGUIContainer DarkenedScreenContainer;

    [HideInInspector]
    public iGUIContainer TipsContainer;

    [HideInInspector]
    public iGUILabel TipLabel;

    [HideInInspector]
    public iGUILabel WaitingLabel;

    [HideInInspector]
    public iGUIContainer ClickCatcherTipsImageContainer;

    [HideInInspector]
    public iGUIContainer ClickCatcherFTUEMessageContainer;

    [HideInInspector]
    public iGUILabel ClicCatcherFTUELoadingMessage;

    [HideInInspector]
    public iGUIImage ClickCatcherFTUELoadingImage;

    /// <summary>
    /// Each help overlay panel is a separate field rather than an array entry, so code reaches a
    /// panel by its field name and not by an index.
    /// </summary>
    [HideInInspector]
    public iGUIImage HelpOverlayPanel_1_3;

    [HideInInspector]
    public iGUIImage HelpOverlayPanel_2_2;

    [HideInInspector]
    public iGUIImage HelpOverlayPanel_2_3;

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
