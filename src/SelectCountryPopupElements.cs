using UnityEngine;
using iGUI;

/// <summary>
/// Holds references to a country selection popup: a title, an OK button and the list box.
/// </summary>
public class SelectCountryPopupElements : Elements {
	[HideInInspector]
	public iGUILabel
	TitleLabel;
	[HideInInspector]
	public iGUIButton
	OkButton;
	[HideInInspector]
	public iGUIListBoxExposedBeforeDraw
	MainListBox;
}
