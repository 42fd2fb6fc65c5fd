/*
 * Holds a single inspector-hidden reference to a background image element.
 */
using iGUI;
using UnityEngine;

public class ScrimElements : Elements
{
	[HideInInspector]
	public iGUIImage BackgroundImage;
}
