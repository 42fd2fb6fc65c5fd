// Stand-in for the iGUI library's iGUILabel: an element that shows its label text, with the
// game's helpers that size a label or its font to the text (measured by the engine's GUIStyle).
using UnityEngine;

namespace iGUI
{
	public class iGUILabel : iGUIElement
	{
		public GUIStyle style=new GUIStyle();
		public GUIStyle hoverStyle=new GUIStyle();
		/// <summary>Font size as a fraction of the element height when the root resizes fonts.</summary>
		public float dynamicFontSize;

		/// <summary>
		/// Sets the font size and an absolute width, and makes the label as tall as its wrapped
		/// text (one line more with addLine). Returns that height.
		/// </summary>
		public float ConfigureNonRelativeLabelHeight(float rectWidth,int fontSize,bool allowDynamicFontSize,bool addLine)
		{
			style.fontSize=fontSize;
			style.wordWrap=true;
			if(!allowDynamicFontSize)
			{
				dynamicFontSize=0f;
			}
			float height=style.CalcHeight(label,rectWidth);
			if(addLine)
			{
				height+=style.lineHeight;
			}
			positionAndSize.width=rectWidth;
			positionAndSize.height=height;
			return height;
		}

		/// <summary>Makes the font smaller, a point at a time, until the wrapped text fits the rect.</summary>
		public void ShrinkFontToFitWithWordWrap()
		{
			style.wordWrap=true;
			if(rect.width<=0f || rect.height<=0f)
			{
				// Not laid out yet: there is no size to fit.
				return;
			}
			if(style.fontSize<=0)
			{
				style.fontSize=Mathf.RoundToInt(style.lineHeight);
			}
			while(style.fontSize>1 && style.CalcHeight(label,rect.width)>rect.height)
			{
				style.fontSize--;
			}
		}
	}
}
