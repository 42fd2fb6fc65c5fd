/*
 * Holds the button and label of one country list entry.
 */
using UnityEngine;

public class CountryListSmartElements : Elements
{
	public iGUI.iGUIButton CountryButton;
	public iGUI.iGUILabel CountryLabel;
}
