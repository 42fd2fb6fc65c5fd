// Stand-in for the iGUI library's iGUIButton: a clickable element with a label. Nothing is drawn;
// a click comes from triggerEvent: "Click", "ClickDown", "ClickUp", or the player stand-in's
// "click", which is a whole tap (Click, then the press and release through onclick).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace iGUI
{
	public class iGUIButton : iGUIElement
	{
		public GUIStyle style=new GUIStyle();
		public iGUIAction[] onClick=new iGUIAction[0];
		public iGUIAction[] onClickDown=new iGUIAction[0];
		public iGUIAction[] onClickUp=new iGUIAction[0];
		[NonSerialized, HideInInspector]
		public iGUIEventCallback clickCallback;
		[NonSerialized, HideInInspector]
		public iGUIEventCallback clickDownCallback;
		[NonSerialized, HideInInspector]
		public iGUIEventCallback clickUpCallback;
		/// <summary>
		/// Action list that triggerEvent("click") runs after clickCallback: it presses and
		/// releases the button, so a tap reaches clickDownCallback and clickUpCallback too.
		/// </summary>
		[NonSerialized, HideInInspector]
		public iGUIAction[] onclick;

		public override List<string> getEventNames()
		{
			base.getEventNames();
			eventNames.Add("Click");
			eventNames.Add("ClickDown");
			eventNames.Add("ClickUp");
			eventNames.Add("click");
			if(onclick==null && Application.isPlaying)
			{
				onclick=new iGUIAction[1]{gameObject.AddComponent<iGUITapAction>()};
			}
			return eventNames;
		}

		protected override void afterInit()
		{
			initActions(onClick);
			initActions(onClickDown);
			initActions(onClickUp);
		}

		public void allowMouseOver()
		{
			isParentAllowsMouseOver=true;
		}

		/// <summary>The press and release half of a tap.</summary>
		public class iGUITapAction : iGUIAction
		{
			public override void act(iGUIElement caller)
			{
				iGUIButton button=caller as iGUIButton;
				if(button==null)
				{
					return;
				}
				button.triggerEvent("ClickDown");
				button.triggerEvent("ClickUp");
			}
		}
	}
}
