// Stand-in for the iGUI library's iGUILabel: an element that shows its label text.
using UnityEngine;

namespace iGUI
{
	public class iGUILabel : iGUIElement
	{
		public GUIStyle style=new GUIStyle();
		public GUIStyle hoverStyle=new GUIStyle();
		/// <summary>Font size as a fraction of the element height when the root resizes fonts.</summary>
		public float dynamicFontSize;
	}
}
