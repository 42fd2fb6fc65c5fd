// Stand-in for the iGUI library's value controls: iGUISwitch, iGUIDropDownList and
// iGUIFloatHorizontalSlider. They keep their value and options; nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace iGUI
{
	public class iGUISwitch : iGUIElement
	{
		public bool value;
		public iGUIAction[] onValueChange=new iGUIAction[0];
		[NonSerialized, HideInInspector]
		public iGUIEventCallback valueChangeCallback;

		public override List<string> getEventNames()
		{
			base.getEventNames();
			eventNames.Add("ValueChange");
			return eventNames;
		}

		protected override void afterInit()
		{
			initActions(onValueChange);
		}
	}

	public class iGUIDropDownList : iGUIElement
	{
		public List<GUIContent> options=new List<GUIContent>();
		public int selectedIndex=-1;
		public GUIStyle style=new GUIStyle();
		public iGUIAction[] onValueChange=new iGUIAction[0];
		[NonSerialized, HideInInspector]
		public iGUIEventCallback valueChangeCallback;

		public override List<string> getEventNames()
		{
			base.getEventNames();
			eventNames.Add("ValueChange");
			return eventNames;
		}

		protected override void afterInit()
		{
			initActions(onValueChange);
		}

		public void addOption(string text)
		{
			options.Add(new GUIContent(text));
		}

		public void removeAll()
		{
			options.Clear();
			selectedIndex=-1;
		}
	}

	public class iGUIFloatHorizontalSlider : iGUIElement
	{
		public float min;
		public float max=1f;
		public float value;
		[NonSerialized]
		public bool isDragging;
		public iGUIAction[] onValueChange=new iGUIAction[0];
		[NonSerialized, HideInInspector]
		public iGUIEventCallback valueChangeCallback;
		[NonSerialized, HideInInspector]
		public iGUIEventCallback dragEndCallback;

		public override List<string> getEventNames()
		{
			base.getEventNames();
			eventNames.Add("DragEnd");
			eventNames.Add("ValueChange");
			return eventNames;
		}

		protected override void afterInit()
		{
			initActions(onValueChange);
		}
	}
}
