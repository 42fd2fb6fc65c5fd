// Stand-in for the iGUI library's value controls: iGUISwitch, iGUIDropDownList and
// iGUIFloatHorizontalSlider. They keep their value; a change triggers "ValueChange".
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

		public void setValue(bool newValue)
		{
			if(newValue!=value)
			{
				value=newValue;
				triggerEvent("ValueChange");
			}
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

		public void setSelectedIndex(int index)
		{
			if(index!=selectedIndex)
			{
				selectedIndex=index;
				triggerEvent("ValueChange");
			}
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
		public iGUIEventCallback dragStartCallback;
		[NonSerialized, HideInInspector]
		public iGUIEventCallback dragEndCallback;

		public override List<string> getEventNames()
		{
			base.getEventNames();
			eventNames.Add("DragStart");
			eventNames.Add("DragEnd");
			eventNames.Add("ValueChange");
			return eventNames;
		}

		protected override void afterInit()
		{
			initActions(onValueChange);
		}

		public void setValue(float newValue)
		{
			newValue=Mathf.Clamp(newValue,min,max);
			if(!Mathf.Approximately(newValue,value))
			{
				value=newValue;
				triggerEvent("ValueChange");
			}
		}
	}
}
