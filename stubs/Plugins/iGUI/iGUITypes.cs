// Stand-in for the iGUI library's delegates and enums (the iGUI runtime is not shipped with the
// project). Only what the project's files name.
using UnityEngine;

namespace iGUI
{
	public delegate void iGUIEventCallback(iGUIElement caller);

	public delegate GUIContent iGUICustomContent(iGUIElement caller);

	public enum AspectRatioFitStrategy
	{
		ScaleUp,
		ScaleDown
	}

	public enum ColorAnimationTarget
	{
		Label,
		Background,
		Both
	}

	public enum iGUIListDirection
	{
		TopToBottom,
		LeftToRight,
		BottomToTop,
		RightToLeft,
		vertical=TopToBottom,
		horizontal=LeftToRight
	}

	public enum iGUILayout
	{
		none,
		vertical,
		horizontal
	}

	public enum iGUIPushElementMode
	{
		alignByOrder,
		alignByOrderInClipSpace
	}
}
