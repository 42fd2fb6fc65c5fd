/*
 * References for a landing-page category tile's container, button, label and image.
 */
using UnityEngine;

public class LandingPageSmartElement : Elements {
    [HideInInspector]
	public iGUI.iGUIContainer MainContainer = null;
	[HideInInspector]
	public iGUI.iGUIButton CategoryButton = null;
    [HideInInspector]
	public iGUI.iGUILabel  CategoryLabel;
    [HideInInspector]
	public iGUI.iGUIImage CategoryImage = null;
}
