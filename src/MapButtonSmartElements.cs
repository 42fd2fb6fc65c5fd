/*
 * A map node's images and button; setting Selected stores the flag and shows exactly one of the
 * two node images.
 */
using UnityEngine;

public class MapButtonSmartElements : Elements {
	public iGUI.iGUIImage NodeSelectedImage = null;
	public iGUI.iGUIImage NodeUnselectedImage = null;
	public iGUI.iGUIImage MapImage = null;
	
	public iGUI.iGUIButton MapButton = null;
	
	private bool mSelected = false;
	
	public bool Selected { get{ return mSelected; } set {  mSelected = value; NodeSelectedImage.setEnabled(value); NodeUnselectedImage.setEnabled(!value); } }
}
