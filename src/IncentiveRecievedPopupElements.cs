/*
 * Holds the widgets of the incentive-received popup: an OK button, a congratulations label, and a
 * message label with four shadow labels, all assigned outside code.
 */
using iGUI;
using UnityEngine;

public class IncentiveRecievedPopupElements : Elements
{

    [HideInInspector]
    public iGUIButton IncentiveRecievedPopup_OkButton;

    [HideInInspector]
    public iGUILabel IncentiveRecievedPopup_MessageLabel;

    [HideInInspector]
    public iGUILabel IncentiveRecievedPopup_CongratsLabel;

    [HideInInspector]
    public iGUILabel IncentiveRecievedPopup_MessageLabelShadow1;

    [HideInInspector]
    public iGUILabel IncentiveRecievedPopup_MessageLabelShadow2;

    [HideInInspector]
    public iGUILabel IncentiveRecievedPopup_MessageLabelShadow3;

    [HideInInspector]
    public iGUILabel IncentiveRecievedPopup_MessageLabelShadow4;

}
