/*
 * References for a featured landing-page tile's container, button, label and image, hidden from
 * the inspector.
 */
using UnityEngine;

public class LandingPageFeaturedSmartElement : Elements {

    [HideInInspector]
    public iGUI.iGUIContainer MainContainer = null;
	[HideInInspector]
	public iGUI.iGUIButton CategoryButton = null;
    [HideInInspector]
	public iGUI.iGUILabel  CategoryLabel;
    [HideInInspector]
	public iGUI.iGUIImage CategoryImage = null;
}
