/*
 * Holds references to a popup's widgets: a congratulations label, a message label with four
 * separate shadow labels, and an OK button. The class has no behaviour of its own.
 */
using UnityEngine;
using iGUI;

public class AddAllyIncentivePopupElements : Elements {
	[HideInInspector]
	public iGUILabel
	AddAllyIncentivePopup_CongratsLabel;
	[HideInInspector]
	public iGUILabel
	AddAllyIncentivePopup_MessageLabel;
	[HideInInspector]
	public iGUIButton
	AddAllyIncentivePopup_OkButton;
	[HideInInspector]
	public iGUILabel
	AddAllyIncentivePopup_MessageLabelShadow1;
	[HideInInspector]
	public iGUILabel
	AddAllyIncentivePopup_MessageLabelShadow2;
	[HideInInspector]
	public iGUILabel
	AddAllyIncentivePopup_MessageLabelShadow3;
	[HideInInspector]
	public iGUILabel
	AddAllyIncentivePopup_MessageLabelShadow4;
}
