// Stand-in for the game's iGUI scroll containers that expose their before-draw step (kept outside
// the iGUI namespace, as their callers name them). Nothing is drawn here, so they add no members.
using iGUI;

public class iGUIListBoxExposedBeforeDraw : iGUIListBox
{
}

public class iGUIScrollViewExposedBeforeDraw : iGUIScrollView
{
}
