// Stand-in for the iGUI library's smaller controls and helper components.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace iGUI
{
	/// <summary>Marks the root of a reusable element tree and names the code component that drives it.</summary>
	public class iGUISmartObject : MonoBehaviour
	{
		public string codeTypeName;
		public string variableName;
		public string scriptRelativePath=string.Empty;
		[NonSerialized]
		public Type codeType;
		[NonSerialized]
		public MonoBehaviour codeComponent;

		/// <summary>
		/// A smart object left blank (no code type named) belongs to the code component of the
		/// element tree it sits in: the nearest behaviour up the parents that is not part of iGUI.
		/// </summary>
		void Awake()
		{
			if(!string.IsNullOrEmpty(codeTypeName))
			{
				return;
			}
			for(Transform t=transform.parent;t!=null && codeComponent==null;t=t.parent)
			{
				foreach(MonoBehaviour behaviour in t.GetComponents<MonoBehaviour>())
				{
					if(!(behaviour is iGUIElement) && !(behaviour is iGUIAction) && !(behaviour is iGUISmartObject))
					{
						codeComponent=behaviour;
						break;
					}
				}
			}
			codeType=codeComponent!=null?codeComponent.GetType():GetType();
			codeTypeName=codeType.FullName;
		}
	}

	/// <summary>A frame animation of an element's texture.</summary>
	public class iGUITextureAnimation : MonoBehaviour
	{
	}

	/// <summary>Reports when the scroll view on its object starts and stops moving.</summary>
	public class iGUIScrollListener : MonoBehaviour
	{
		public event Action StartedScrolling;
		public event Action StoppedScrolling;

		private iGUIScrollView scrollView;
		private Vector2 lastPosition;
		private bool isScrolling;

		void Update()
		{
			if(scrollView==null)
			{
				scrollView=GetComponent<iGUIScrollView>();
				if(scrollView==null)
				{
					return;
				}
				lastPosition=scrollView.scrollPosition;
			}
			bool moved=scrollView.scrollPosition!=lastPosition;
			lastPosition=scrollView.scrollPosition;
			if(moved && !isScrolling)
			{
				isScrolling=true;
				if(StartedScrolling!=null)
				{
					StartedScrolling();
				}
			}
			else if(!moved && isScrolling)
			{
				isScrolling=false;
				if(StoppedScrolling!=null)
				{
					StoppedScrolling();
				}
			}
		}
	}

	public class iGUIProgressBar : iGUIElement
	{
		public float min;
		public float max=1f;
		public float value;
		public GUIStyle fillStyle=new GUIStyle();
		public GUIStyle emptyStyle=new GUIStyle();
	}

	public class iGUILoadingIndicator : iGUIElement
	{
	}

	public class iGUIKnob : iGUIElement
	{
		public GUIStyle knobBackground=new GUIStyle();
		public GUIStyle knobIndicator=new GUIStyle();
	}

	/// <summary>Base of elements that draw themselves; customDraw runs only when drawing, so never here.</summary>
	public class iGUICustomElement : iGUIElement
	{
		protected virtual void customDraw()
		{
		}
	}
}
