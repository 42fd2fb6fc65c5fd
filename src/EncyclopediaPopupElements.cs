/*
 * Holds references to the widgets of an encyclopedia help popup and has no logic of its own. Every
 * field is public, so other code reads and drives these widgets directly. Nothing in this class
 * assigns the fields, so they stay null until something outside fills them, such as Unity
 * serialization.
 */
using iGUI;

public class EncyclopediaPopupElements : Elements
{
	/// <summary>
	/// HideInInspector keeps each public field out of the Unity inspector while Unity still
	/// serializes it, so these references cannot be edited there by hand.
	/// </summary>
	[UnityEngine.HideInInspector]
	public iGUIRoot EncyclopediaPopupV;
	
	[UnityEngine.HideInInspector]
	public iGUIImage ClickCatcherImage;

	[UnityEngine.HideInInspector]
	public iGUIButton HelpCloseButton;
	
	[UnityEngine.HideInInspector]
	public iGUIButton AboutButton;
	
	[UnityEngine.HideInInspector]
	public iGUILabel HelpTabLabel;
	
	[UnityEngine.HideInInspector]
	public iGUIContainer SingularTabContainer;
	
	[UnityEngine.HideInInspector]
	public iGUIContainer DualTabContainer;
	
	[UnityEngine.HideInInspector]
	public iGUILabel TitleLabel;
	
	[UnityEngine.HideInInspector]
	public iGUILabel HelpLabel;
	
	/// <summary>
	/// The toggle buttons, markers and slide panels are each numbered one to four. Any link between
	/// items with the same number is made by the code that uses them, not here.
	/// </summary>
	[UnityEngine.HideInInspector]
	public iGUIToggleButton HelpButton1;
	
	[UnityEngine.HideInInspector]
	public iGUIToggleButton HelpButton2;
	
	[UnityEngine.HideInInspector]
	public iGUIToggleButton HelpButton3;
	
	[UnityEngine.HideInInspector]
	public iGUIToggleButton HelpButton4;
	
	[UnityEngine.HideInInspector]
	public iGUIImage HelpButtonMarker1;
	
	[UnityEngine.HideInInspector]
	public iGUIImage HelpButtonMarker2;
	
	[UnityEngine.HideInInspector]
	public iGUIImage HelpButtonMarker3;
	
	[UnityEngine.HideInInspector]
	public iGUIImage HelpButtonMarker4;
	
	[UnityEngine.HideInInspector]
	public iGUILabel HelpText;
	
	/// <summary>
	/// Image fields named for each panel follow its slide panel field: five for panels 1 and 3, six
	/// for panel 2 and seven for panel 4.
	/// </summary>
	[UnityEngine.HideInInspector]
	public iGUISlidePanel HelpSlidePanel1;
	
	[UnityEngine.HideInInspector]
	public iGUIImage Panel1Image1;
	
	[UnityEngine.HideInInspector]
	public iGUIImage Panel1Image2;
	
	[UnityEngine.HideInInspector]
	public iGUIImage Panel1Image3;
	
	[UnityEngine.HideInInspector]
	public iGUIImage Panel1Image4;
	
	[UnityEngine.HideInInspector]
	public iGUIImage Panel1Image5;
	
	[UnityEngine.HideInInspector]
	public iGUISlidePanel HelpSlidePanel2;
	
	[UnityEngine.HideInInspector]
	public iGUIImage Panel2Image1;
	
	[UnityEngine.HideInInspector]
	public iGUIImage Panel2Image2;
	
	[UnityEngine.HideInInspector]
	public iGUIImage Panel2Image3;
	
	[UnityEngine.HideInInspector]
	public iGUIImage Panel2Image4;
	
	[UnityEngine.HideInInspector]
	public iGUIImage Panel2Image5;
	
	[UnityEngine.HideInInspector]
	public iGUIImage Panel2Image6;
	
	[UnityEngine.HideInInspector]
	public iGUISlidePanel HelpSlidePanel3;
	
	[UnityEngine.HideInInspector]
	public iGUIImage Panel3Image1;
	
	[UnityEngine.HideInInspector]
	public iGUIImage Panel3Image2;
	
	[UnityEngine.HideInInspector]
	public iGUIImage Panel3Image3;
	
	[UnityEngine.HideInInspector]
	public iGUIImage Panel3Image4;
	
	[UnityEngine.HideInInspector]
	public iGUIImage Panel3Image5;
	
	[UnityEngine.HideInInspector]
	public iGUISlidePanel HelpSlidePanel4;
	
	[UnityEngine.HideInInspector]
	public iGUIImage Panel4Image1;
	
	[UnityEngine.HideInInspector]
	public iGUIImage Panel4Image2;
	
	[UnityEngine.HideInInspector]
	public iGUIImage Panel4Image3;
	
	[UnityEngine.HideInInspector]
	public iGUIImage Panel4Image4;
	
	[UnityEngine.HideInInspector]
	public iGUIImage Panel4Image5;
	
	[UnityEngine.HideInInspector]
	public iGUIImage Panel4Image6;
	
	[UnityEngine.HideInInspector]
	public iGUIImage Panel4Image7;

	[UnityEngine.HideInInspector]
	public iGUIImage Panel5Image5;
	
	/// <summary>
	/// The arrow container and the two scroll buttons are only references here; what a scroll moves
	/// is decided by whatever code assigns their callbacks.
	/// </summary>
	[UnityEngine.HideInInspector]
	public iGUIContainer PackListArrowContainer;
	
	[UnityEngine.HideInInspector]
	public iGUIButton LeftScrollButton;
	
	[UnityEngine.HideInInspector]
	public iGUIButton RightScrollButton;
	
}
