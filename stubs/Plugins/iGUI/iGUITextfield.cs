// Stand-in for the iGUI library's text inputs iGUITextfield and iGUITextarea: they keep the typed
// text in value. Typing (the player stand-in's "type") focuses the field, sets value, triggers
// "ValueChange" and blurs it.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace iGUI
{
	public class iGUITextfield : iGUIElement
	{
		public string value=string.Empty;
		public int maxLength;
		public TouchScreenKeyboardType keyboardType=TouchScreenKeyboardType.Default;
		[NonSerialized]
		public bool isFocused;
		public GUIStyle style=new GUIStyle();
		public iGUIAction[] onValueChange=new iGUIAction[0];
		public iGUIAction[] onFocus=new iGUIAction[0];
		public iGUIAction[] onBlur=new iGUIAction[0];
		[NonSerialized, HideInInspector]
		public iGUIEventCallback valueChangeCallback;
		[NonSerialized, HideInInspector]
		public iGUIEventCallback focusCallback;
		[NonSerialized, HideInInspector]
		public iGUIEventCallback blurCallback;

		public override List<string> getEventNames()
		{
			base.getEventNames();
			eventNames.Add("ValueChange");
			eventNames.Add("Focus");
			eventNames.Add("Blur");
			return eventNames;
		}

		protected override void afterInit()
		{
			initActions(onValueChange);
			initActions(onFocus);
			initActions(onBlur);
		}

		/// <summary>Gives the field the keyboard focus.</summary>
		public void focus()
		{
			if(!isFocused)
			{
				isFocused=true;
				triggerEvent("Focus");
			}
		}

		/// <summary>Takes the keyboard focus away, as a tap elsewhere does.</summary>
		public void blur()
		{
			if(isFocused)
			{
				isFocused=false;
				triggerEvent("Blur");
			}
		}

		/// <summary>Sets the text as typing does: cut to maxLength, then ValueChange when it differs.</summary>
		public void setValue(string newValue)
		{
			if(newValue==null)
			{
				newValue=string.Empty;
			}
			if(maxLength>0 && newValue.Length>maxLength)
			{
				newValue=newValue.Substring(0,maxLength);
			}
			if(newValue!=value)
			{
				value=newValue;
				triggerEvent("ValueChange");
			}
		}
	}

	public class iGUITextarea : iGUITextfield
	{
	}
}
