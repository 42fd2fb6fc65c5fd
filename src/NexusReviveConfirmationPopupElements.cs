using iGUI;
using UnityEngine;

/// <summary>
/// Controls of the popup that confirms a nexus revive.
/// </summary>
public class NexusReviveConfirmationPopupElements : Elements
{
    [HideInInspector]
    public iGUILabel WindowTitle;
    [HideInInspector]
    public iGUILabel WindowMessage;
    [HideInInspector]
    public iGUILabel TapAnywhereToContinue;
}
