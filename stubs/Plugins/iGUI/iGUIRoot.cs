// Stand-in for the iGUI library's iGUIRoot: the top of an iGUI tree. It lays its child elements
// out on a screen-sized rect when it starts and wires them to the code component on its object.
// Nothing is drawn; the shared input and screen state keeps the values an idle touch screen has.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace iGUI
{
	public class iGUIRoot : iGUIContainer
	{
		private static iGUIRoot s_instance;
		// The started roots, in the order they started; a destroyed one leaves the list.
		private static readonly List<iGUIRoot> s_started=new List<iGUIRoot>();
		/// <summary>The root elements attach to when they are set up: the last root that started and is still there.</summary>
		public static iGUIRoot instance
		{
			get
			{
				if(s_instance==null)
				{
					s_instance=new GameObject("iGUIRoot").AddComponent<iGUIRoot>();
				}
				return s_instance;
			}
			set
			{
				s_instance=value;
			}
		}

		public static Type codeType;
		public static GUISkin skin;
		public static bool isTouchDevice;
		public static bool hasTouch;
		public static bool isTouchPlayer;
		public static Touch touch;
		public static float dpi=160f;
		public static float labelHeight=20f;
		public static int isUnityVersionOver4_0_1=1;
		public static Vector2 mousePositionGUI=new Vector2(-10000f,-10000f);
		public static Vector2 mousePositionGUI2D=new Vector2(-10000f,-10000f);
		public static Vector2 mainEventMousePosition=new Vector2(-10000f,-10000f);
		public static iGUIElement mouseOverElement;
		public static iGUIElement _draggedElement;
		public static List<iGUIElement> drawnItems=new List<iGUIElement>();
		public static List<iGUIElement> _itemsToDrawLater=new List<iGUIElement>();
		public static Func<string,string,string,bool> _changeVariableName;
		public static Action<iGUIElement> _convertToSmartObject=delegate(iGUIElement element){};

		public static float realtimeSinceStartup
		{
			get{ return Time.realtimeSinceStartup; }
		}

		public static int screenWidth
		{
			get{ return Screen.width; }
		}

		public static int screenHeight
		{
			get{ return Screen.height; }
		}

		public GUISkin guiSkin;
		public string codeFilePath=string.Empty;
		[NonSerialized]
		public Type codeTypeRuntime;
		[NonSerialized]
		public MonoBehaviour codeComponentRuntime;
		public int depth;
		public float dpiScale=1f;
		public Vector2 dpiCenter=Vector2.zero;
		public bool dynamicFontResizing;
		public bool forceMouseOverOnMobile;
		public bool ignoreInput;
		/// <summary>Asked before a tooltip is shown; tooltips are not drawn here.</summary>
		[NonSerialized]
		public Func<bool> IsTooltipShouldBeShown;
		[NonSerialized]
		public bool isFirstRun=true;
		private bool isStarted;
		private GUIContent tooltipContent;

		public static string getCodeTypeName()
		{
			return s_instance!=null && s_instance.codeTypeRuntime!=null?s_instance.codeTypeRuntime.FullName:typeof(iGUIRoot).FullName;
		}

		public static void assignVariableName(iGUIElement element)
		{
			if(string.IsNullOrEmpty(element.variableName) || element.variableName=="_noname_")
			{
				element.variableName=element.name;
			}
		}

		public static Texture2D getTexture(string textureName)
		{
			return Resources.Load(textureName,typeof(Texture2D)) as Texture2D;
		}

		public static bool isContainer(iGUIElement element)
		{
			return element is iGUIContainer;
		}

		void Start()
		{
			startRoot();
		}

		/// <summary>
		/// Finds the code component (the first behaviour on this object that is not an iGUI
		/// element), lays the tree out on the screen and runs every element's Init once.
		/// </summary>
		public void startRoot()
		{
			if(isStarted)
			{
				return;
			}
			isStarted=true;
			// The GUI event the elements read between their GUI passes: the current (idle) one.
			if(e==null)
			{
				e=Event.current;
			}
			if(variableName=="_noname_")
			{
				variableName=name;
			}
			foreach(MonoBehaviour behaviour in GetComponents<MonoBehaviour>())
			{
				if(!(behaviour is iGUIElement) && !(behaviour is iGUIAction) && !(behaviour is iGUISmartObject))
				{
					codeComponentRuntime=behaviour;
					break;
				}
			}
			if(codeComponentRuntime==null)
			{
				codeComponentRuntime=this;
			}
			codeTypeRuntime=codeComponentRuntime.GetType();
			if(guiSkin==null)
			{
				guiSkin=skin!=null?skin:ScriptableObject.CreateInstance<GUISkin>();
			}
			codeType=codeTypeRuntime;
			instance=this;
			s_started.Add(this);
			root=this;
			isFirstRun=true;
			init(null,new Rect(0f,0f,Screen.width,Screen.height));
			isFirstRun=false;
			triggerInit();
		}

		public override void refreshRect()
		{
			containerRect=new Rect(0f,0f,Screen.width,Screen.height);
			base.refreshRect();
		}

		public override Vector2 getXYDiff(bool self)
		{
			return Vector2.zero;
		}

		public void prepareTooltipFixedBottom(GUIContent content,float y)
		{
			tooltipContent=content;
		}

		public void prepareTooltipFixedLeft(GUIContent content,float x)
		{
			tooltipContent=content;
		}

		public void drawTooltip()
		{
		}

		void OnDestroy()
		{
			s_started.Remove(this);
			if(s_instance==this)
			{
				s_instance=s_started.Count>0?s_started[s_started.Count-1]:null;
			}
		}
	}
}
