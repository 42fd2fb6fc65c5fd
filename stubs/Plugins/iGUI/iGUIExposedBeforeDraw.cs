// Stand-in for the game's iGUI scroll containers that expose their before-draw step (kept outside
// the iGUI namespace, as their callers name them). Nothing is drawn here, so OnBeforeDraw is never
// raised.
using System;
using UnityEngine;
using iGUI;

public interface IExposedBeforeDraw
{
	event Action OnBeforeDraw;
	Rect GetScrollArea();
}

public class iGUIListBoxExposedBeforeDraw : iGUIListBox, IExposedBeforeDraw
{
	public event Action OnBeforeDraw;
}

public class iGUIScrollViewExposedBeforeDraw : iGUIScrollView, IExposedBeforeDraw
{
	public event Action OnBeforeDraw;
}
