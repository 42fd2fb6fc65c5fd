/*
 * Base MonoBehaviour for immediate-mode GUI elements. It turns positionAndSize into a pixel rect
 * inside the container's rect, keeps the child elements sorted for layout and for drawing, and
 * runs tweens that push values back through setters named in iTweeniGUI hashtables. It also binds
 * each event name by reflection to a handler method on a code component, a callback field and an
 * action list. init(container, containerRect) must run before drawing: it sets the container,
 * computes the rect, attaches completion actions, initializes the action lists and event bindings,
 * then fires Init. beforeDraw saves the GUI state, applies colour, opacity, scale and rotation,
 * and tracks mouse-over and taps. draw restores that state after the subclass's afterDraw.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace iGUI
{
	/// <summary>
	/// Subclasses hook in through beforeInit, afterInit, refreshStyle, afterDraw, lateDraw,
	/// OnLabelFacetsChanged, needsRefresh and getEventNames; the base versions of most of these do
	/// nothing.
	/// </summary>
	public class iGUIElement : MonoBehaviour
	{

		/// <summary>
		/// Used to build handler names of the form variableName_EventName and to name fields on the
		/// code component; "_noname_" and "_waitingAssignment_" are treated as placeholders by
		/// draw.
		/// </summary>
		public string variableName="_noname_";
		public bool enabled=true;
		/// <summary>
		/// Each component strictly between -2 and 2 is a fraction of the container, and any other
		/// value is pixels. With an 800 px wide container, width 0.5 gives 400 px and width 120
		/// gives 120 px.
		/// </summary>
		public Rect positionAndSize=new Rect(0.5f,0.5f,0.5f,0.5f);
		/// <summary>
		/// generateRect subtracts the margins from the size and adds left/top to the position.
		/// </summary>
		public RectOffset margin=new RectOffset();
		/// <summary>
		/// While passive, beforeDraw turns GUI.enabled off and skips the MouseOver/MouseOut events,
		/// but it still tracks the hover state.
		/// </summary>
		public bool passive;
		public Vector2 scale=Vector2.one;
		public bool alwaysRelative;
		/// <summary>
		/// Degrees. beforeDraw wraps the stored value with %360 and rotates around scaledCenter
		/// whenever it is not approximately zero.
		/// </summary>
		public float rotation;
		/// <summary>
		/// Multiplied into the alpha of GUI.color in beforeDraw; getOnscreenOpacity multiplies it
		/// through the container chain.
		/// </summary>
		public float opacity=1.0f;

		public Color backgroundColor=Color.white;
		public Color labelColor=Color.white;

		/// <summary>
		/// Primary sort key for drawing order (refreshLayers); order breaks ties there and is the
		/// primary key in fetchItems.
		/// </summary>
		public int layer;
		public int order;
		/// <summary>
		/// Width divided by height. Values of zero or below turn aspect fitting off in
		/// generateRect.
		/// </summary>
		public float elementAspectRatio;
		public AspectRatioFitStrategy aspectRatioFitStrategy=AspectRatioFitStrategy.ScaleDown;

		public GUIContent label = new GUIContent();
		public bool ignoreMouseOver=false;

		/// <summary>
		/// Tween lists run instead of onEnable/onDisable when non-empty; refreshAnimations chains
		/// their completion to the plain action lists.
		/// </summary>
		public iGUITweenActionBase[] enableAnimation=new iGUITweenActionBase[0];
		public iGUITweenActionBase[] disableAnimation=new iGUITweenActionBase[0];

		/// <summary>
		/// triggerEvent finds these arrays by the field name "on"+eventName, so renaming them
		/// breaks event dispatch.
		/// </summary>
		public iGUIAction[] onInit=new iGUIAction[0];
		public iGUIAction[] onEnable=new iGUIAction[0];
		public iGUIAction[] onDisable=new iGUIAction[0];
		public iGUIAction[] onMouseOver=new iGUIAction[0];
		public iGUIAction[] onMouseOut=new iGUIAction[0];
		
		/// <summary>
		/// triggerEvent looks these up by getCamelCase(eventName)+"Callback", so each field name
		/// must match an event name from getEventNames.
		/// </summary>
		[NonSerialized]
		[HideInInspector]
		public iGUIEventCallback initCallback;
		[NonSerialized]
		[HideInInspector]
		public iGUIEventCallback enableCallback;
		[NonSerialized]
		[HideInInspector]
		public iGUIEventCallback disableCallback;
		[NonSerialized]
		[HideInInspector]
		public iGUIEventCallback mouseOverCallback;
		[NonSerialized]
		[HideInInspector]
		public iGUIEventCallback mouseOutCallback;

		/// <summary>
		/// Copied from the container into every child in initItems and fetchItems.
		/// </summary>
		[NonSerialized]
		public Rect baseRect=new Rect(0f,0f,0f,0f);

		/// <summary>
		/// Pixel rect in GUI space before DPI scaling; refreshRect rebuilds it from containerRect
		/// and positionAndSize.
		/// </summary>
		[HideInInspector]
		public Rect rect;
		
		private iGUIElement m_container;
		[HideInInspector]
		public Rect containerRect;
		protected Vector2 m_center;
		/// <summary>
		/// Compared with lastIsMouseOver each beforeDraw, so MouseOver and MouseOut fire only on
		/// the frame the state flips.
		/// </summary>
		internal bool m_isMouseOver;
		internal bool lastIsMouseOver;

		/// <summary>
		/// GUI state captured in beforeDraw and restored by draw, so an element's colour and matrix
		/// changes never leak to its siblings.
		/// </summary>
		internal Color originalColor,newColor;
		internal Matrix4x4 originalMatrix;
		internal bool isRotated=false;
		internal bool isScaled=false;
		/// <summary>
		/// Children used for drawing and layout. When fetchItems ignores disabled children, these
		/// differ from m_allItems.
		/// </summary>
		internal iGUIElement[] m_items = new iGUIElement[0];
		internal iGUIElement[] m_allItems = new iGUIElement[0];
		
		/// <summary>
		/// Guards triggerInit so the Init handler, callback and onInit actions run once per
		/// element.
		/// </summary>
		protected bool isInitCalled=false;

		/// <summary>
		/// Copy of items sorted by layer then order; drawItems walks it, so later entries paint
		/// over earlier ones.
		/// </summary>
		private iGUIElement[] itemsInDrawOrder = new iGUIElement[0];

		/// <summary>
		/// Serialized so a later rename through applyVariableName knows the name the code file
		/// currently uses.
		/// </summary>
		[SerializeField]
		[HideInInspector]
		private string lastVariableName="_noname_";

		/// <summary>
		/// Completion components added once in init; refreshAnimations appends them to the longest
		/// enable/disable tween.
		/// </summary>
		private iGUIDisableCompletedAction disableCompleted;
		private iGUIEnableCompletedAction enableCompleted;

		/// <summary>
		/// Reset to true in every LateUpdate; dontAllowMouseOver clears it for a subtree until
		/// then.
		/// </summary>
		[NonSerialized]
		[HideInInspector]
		public bool isParentAllowsMouseOver=true;

		internal bool isEnableAnimRunning;
		internal bool isDisableAnimRunning;
		/// <summary>
		/// Static cache filled by getTargetAssembly; after the first successful lookup every
		/// element reuses it.
		/// </summary>
		internal static Assembly targetAssembly=null;

		/// <summary>
		/// Scratch storage reused by getAbsoluteRect and getAbsoluteRectNonScaled.
		/// </summary>
		protected Rect absoluteRect=new Rect(0f,0f,0f,0f);

		protected Vector2 xyDiff=Vector2.zero;

		/// <summary>
		/// When set, beforeDraw snapshots colours and matrix and draw queues the element in
		/// iGUIRoot._itemsToDrawLater.
		/// </summary>
		protected bool isLateDraw;
		protected Color lateBackgroundColor,lateLabelColor,lateColor;
		protected Matrix4x4 lateMatrix;

		public static Event e;
		internal bool originalGUIEnabled=true;

		/// <summary>
		/// Reflection caches filled by initEvents: the plain handlers and the IEnumerator handlers
		/// are keyed by event name, and each has its argument array.
		/// </summary>
		protected List<string> eventNames = new List<string>();
		protected Dictionary<string, MethodInfo> methods=new Dictionary<string, MethodInfo>();
		protected Dictionary<string, MethodInfo> routineMethods=new Dictionary<string, MethodInfo>();
		protected Dictionary<string,iGUIElement[]> parameters=new Dictionary<string, iGUIElement[]>();

		/// <summary>
		/// When true, getAbsoluteRect uses rect as is; when false it adds the container chain's
		/// getXYDiff offset.
		/// </summary>
		[NonSerialized]
		public bool isRectStatic=true;

		/// <summary>
		/// Position and per-step delta tracked by the positionTo tween while it drives rect
		/// directly.
		/// </summary>
		protected Vector2 animLastPosition=Vector2.zero;
		protected Vector2 animPositionDiff=Vector2.zero;
		/// <summary>
		/// Touch-down time and position used by beforeDraw to decide whether the following MouseUp
		/// is a tap.
		/// </summary>
		protected Vector2 lastTouchDownPosition=Vector2.zero;
		protected float lastTouchDownTime;
		protected bool isTapped;
		protected static int curGUIHotControlRootDepth;

		[NonSerialized]
		public object userData;

		public iGUIElement container
		{
			get
			{
				return m_container;
			}
		}

		public iGUIElement[] items
		{
			get
			{
				return m_items;
			}
		}

		public iGUIElement[] allItems
		{
			get
			{
				return m_allItems;
			}
		}

		public Vector2 center
		{
			get{
				return m_center;
			}
		}

		public bool isMouseOver
		{
			get{
				return m_isMouseOver;
			}
		}

		protected int m_itemCount;
		public int itemCount
		{
			get{
				return m_itemCount;
			}
		}

		[HideInInspector]
		public iGUISmartObject smartObject;

		private iGUIRoot m_root;
		/// <summary>
		/// Falls back to iGUIRoot.instance whenever no root has been set or the set one is null.
		/// </summary>
		public iGUIRoot root
		{
			get
			{
				if(m_root==null)
				{
					m_root=iGUIRoot.instance;
				}

				return m_root;
			}
			set
			{
				m_root=value;
			}
		}

		/// <summary>
		/// rect and center after scaling by root.dpiScale around root.dpiCenter; refreshRect and
		/// updatePosition recompute them together with rect.
		/// </summary>
		[NonSerialized]
		public Rect scaledRect;
		[NonSerialized]
		public Vector2 scaledCenter;

		private CachedLabelData cachedLabelData=new CachedLabelData();
		/// <summary>
		/// Last label text and on-screen opacity reported to OnLabelFacetsChanged.
		/// </summary>
		private class CachedLabelData
		{
			public string cachedLabelText;
			public float cachedLabelOpacity;
		}

		/// <summary>
		/// Bit flags, so Text|Opacity equals All (3) and any combination fits in one int.
		/// </summary>
		protected enum CachedLabelFacet
		{
			None = 0x00,
			Text = 0x01,
			Opacity = 0x02,
			All = Text | Opacity
		}

		/// <summary>
		/// Runs at the end of beforeDraw and does nothing for an empty label. An empty cache
		/// reports All. Otherwise text and opacity are compared: unchanged text with opacity going
		/// from 1 to 0.5 reports Opacity (2). The cache is refreshed only after a change is
		/// reported.
		/// </summary>
		private void MonitorLabelFacets()
		{
			if(string.IsNullOrEmpty(label.text)){return;}
			int changedFacet=(int)CachedLabelFacet.None;

			if(string.IsNullOrEmpty(cachedLabelData.cachedLabelText))
			{
				changedFacet=(int)CachedLabelFacet.All;
			}
			else
			{
				if(!cachedLabelData.cachedLabelText.Equals(label.text))
				{
					changedFacet|=(int)CachedLabelFacet.Text;
				}
				if(cachedLabelData.cachedLabelOpacity!=getOnscreenOpacity())
				{
					changedFacet|=(int)CachedLabelFacet.Opacity;
				}
			}

			if(changedFacet!=(int)CachedLabelFacet.None)
			{
				OnLabelFacetsChanged(changedFacet);
				cachedLabelData.cachedLabelText=label.text;
				cachedLabelData.cachedLabelOpacity=getOnscreenOpacity();
			}
		}

		/// <summary>
		/// Hook for subclasses that rebuild cached label rendering; facets is a CachedLabelFacet
		/// bit mask.
		/// </summary>
		protected virtual void OnLabelFacetsChanged(int facets)
		{
		}

		/// <summary>
		/// Reuses and refills one shared list on every call. Overrides add names, and each name
		/// should have a matching "on"+name action field and camel-case callback field.
		/// </summary>
		public virtual List<string> getEventNames()
		{
			eventNames.Clear();
			eventNames.Add("Init");
			eventNames.Add("Enable");
			eventNames.Add("Disable");
			eventNames.Add("MouseOut");
			eventNames.Add("MouseOver");
			return eventNames;
		}

		/// <summary>
		/// eventName is an exact field name such as "onEnable" or "enableAnimation". The new
		/// component is appended to a copy of the array grown by one. Assigning an iGUIAction[] to
		/// an iGUITweenActionBase[] field throws, so the catch block rebuilds a typed array by
		/// casting each entry. An unknown field name logs a warning and returns default(T).
		/// </summary>
		public T addAction<T>(string eventName) where T:iGUIAction
		{
			FieldInfo actionListFieldInfo=this.GetType().GetField(eventName);
			if(actionListFieldInfo!=null)
			{
				T action=this.gameObject.AddComponent<T>();
				iGUIAction[] actionList=(iGUIAction[])actionListFieldInfo.GetValue(this);
				int currentLength=actionList.Length;
				Array.Resize(ref actionList, currentLength+1);
				actionList[currentLength]=action;
				try
				{
					actionListFieldInfo.SetValue(this,actionList);
				}
				catch
				{
					iGUITweenActionBase[] tempActionArray=new iGUITweenActionBase[currentLength+1];
					for(int i=0;i<=currentLength;i++)
					{
						tempActionArray[i]=(iGUITweenActionBase)actionList[i];
					}
					actionListFieldInfo.SetValue(this,tempActionArray);
				}
				action.init(this);
				// Animation lists need their completion chain rebuilt whenever they change.
				if(eventName.EndsWith("Animation"))
				{	
					refreshAnimations();
				}
				return action;
			}
			else
			{
				Debug.LogWarning("An action or animation list with name "+eventName+" cannot be found");
				return default(T);
			}
		}

		/// <summary>
		/// Same as the generic version, but the component comes from a type name: a failed
		/// AddComponent logs a warning and returns null. The tween-array case is detected from the
		/// field's element type instead of by catching an exception.
		/// </summary>
		public iGUIAction addAction(string actionTypeName,string eventName)
		{
			FieldInfo actionListFieldInfo=this.GetType().GetField(eventName);
			if(actionListFieldInfo!=null)
			{
				iGUIAction action;
				try{
					action=(iGUIAction)this.gameObject.AddComponent(actionTypeName);
				}catch
				{
					Debug.LogWarning(actionTypeName+" is not an iGUI action");
					return null;
				}
				iGUIAction[] actionList=(iGUIAction[])actionListFieldInfo.GetValue(this);
				int currentLength=actionList.Length;
				Array.Resize(ref actionList, currentLength+1);
				actionList[currentLength]=action;
				if(actionListFieldInfo.FieldType.GetElementType()==typeof(iGUITweenActionBase))
				{
					iGUITweenActionBase[] tempActionArray=new iGUITweenActionBase[currentLength+1];
					for(int i=0;i<=currentLength;i++)
					{
						tempActionArray[i]=(iGUITweenActionBase)actionList[i];
					}
					actionListFieldInfo.SetValue(this,tempActionArray);
				}
				else
				{
					actionListFieldInfo.SetValue(this,actionList);
				}
				
				action.init(this);
				if(eventName.EndsWith("Animation"))
				{	
					refreshAnimations();
				}
				return action;
			}
			else
			{
				Debug.LogWarning("An action or animation list with name "+eventName+" cannot be found in "+this.GetType().Name);
				return null;
			}
		}

		/// <summary>
		/// Shifts every entry after the destroyed action one slot left, then shrinks the array by
		/// one. For [A,B,C] with B removed, it becomes [A,C,C] and then [A,C]. The result is copied
		/// into an array of the field's own element type, so tween lists keep their type.
		/// </summary>
		public void removeAction(iGUIAction action,string actionListName)
		{
			FieldInfo actionListFieldInfo=this.GetType().GetField(actionListName);
			if(actionListFieldInfo!=null)
			{
				iGUIAction[] actionList=(iGUIAction[])actionListFieldInfo.GetValue(this);
				int currentLength=actionList.Length;
				bool isRemoved=false;
				for(int i=0;i<currentLength;i++)
				{
					if(!isRemoved)
					{
						if(actionList[i]==action)
						{
							UnityEngine.Object.DestroyImmediate(action);
							isRemoved=true;
							if(i!=currentLength-1)
							{
								actionList[i]=actionList[i+1];
							}
						}
					}
					else
					{
						if(i!=currentLength-1)
						{
							actionList[i]=actionList[i+1];
						}
					}
				}
				Array.Resize(ref actionList, currentLength-1);
				Array storedList=Array.CreateInstance(actionListFieldInfo.FieldType.GetElementType(),actionList.Length);
				Array.Copy(actionList,storedList,actionList.Length);
				actionListFieldInfo.SetValue(this,storedList);
			}
		}

		/// <summary>
		/// Scans the loaded assemblies for the first one that defines the root's code type name and
		/// caches it; it returns null when none does.
		/// </summary>
		internal static Assembly getTargetAssembly()
		{
			if(targetAssembly==null)
			{
				Assembly[] assemblies=AppDomain.CurrentDomain.GetAssemblies();
				
				foreach(Assembly assembly in assemblies)
				{
					if(assembly.GetType(iGUIRoot.getCodeTypeName())!=null)
					{
						targetAssembly=assembly;
						return targetAssembly;
					}
				}
			}
			
			return targetAssembly;
		}

		/// <summary>
		/// Binds the element to the current root singleton when it is first created.
		/// </summary>
		public virtual void onCreate()
		{
			root=iGUIRoot.instance;
		}

		/// <summary>
		/// For each event name, looks up a public method named variableName_EventName, for example
		/// okButton_Enable. Without a smart object it searches the root's runtime code type;
		/// otherwise it searches the smart object's type in the target assembly. Methods returning
		/// IEnumerator are stored as coroutines and the others as plain calls. Each gets this
		/// element as its single argument. The caches are cleared first, so calling this again
		/// after a rename rebinds cleanly.
		/// </summary>
		protected void initEvents()
		{
			List<string> methodNames=this.getEventNames();

			methods.Clear();
			routineMethods.Clear();
			parameters.Clear();

			if(smartObject==null)
			{
				foreach(string methodName in methodNames)
				{
					MethodInfo methodInfo=root.codeTypeRuntime.GetMethod(variableName+"_"+methodName);
					if(methodInfo!=null)
					{
						if(methodInfo.ReturnType==typeof(IEnumerator))
						{
							routineMethods.Add(methodName,methodInfo);
						}
						else
						{
							methods.Add(methodName,methodInfo);
						}
						parameters.Add(methodName,new iGUIElement[1]{this});
					}
				}
			}
			else
			{
				foreach(string methodName in methodNames)
				{
					MethodInfo methodInfo=getTargetAssembly().GetType(smartObject.codeTypeName).GetMethod(variableName+"_"+methodName);
					if(methodInfo!=null)
					{
						if(methodInfo.ReturnType==typeof(IEnumerator))
						{
							routineMethods.Add(methodName,methodInfo);
						}
						else
						{ 
							methods.Add(methodName,methodInfo);
						}
						parameters.Add(methodName,new iGUIElement[1]{this});
					}
				}
			}
		}

		/// <summary>
		/// Does nothing outside play mode. It invokes the cached handler on the root's runtime code
		/// component or on the smart object's code component, starting coroutine handlers on this
		/// element.
		/// </summary>
		protected void executeEvent(string eventName)
		{
			if(!Application.isPlaying)
			{
				return;
			}
			if(smartObject==null)
			{
				if(methods.ContainsKey(eventName))
				{
					methods[eventName].Invoke(root.codeComponentRuntime,parameters[eventName]);
				}
				else if(routineMethods.ContainsKey(eventName))
				{
					StartCoroutine((IEnumerator)routineMethods[eventName].Invoke(root.codeComponentRuntime ,parameters[eventName]));
				}
			}
			else
			{
				if(methods.ContainsKey(eventName))
				{
					methods[eventName].Invoke(smartObject.codeComponent,parameters[eventName]);
				}
				else if(routineMethods.ContainsKey(eventName))
				{
					StartCoroutine((IEnumerator)routineMethods[eventName].Invoke(smartObject.codeComponent ,parameters[eventName]));
				}
			}
		}

		/// <summary>
		/// Runs the event in a fixed order: the reflected handler, then the callback field, then
		/// the action list. An event name that getEventNames does not list only logs a warning.
		/// </summary>
		public void triggerEvent(string eventName)
		{
			if(!getEventNames().Contains(eventName))
			{
				Debug.LogWarning("An event with name "+eventName+" cannot be found for "+this.GetType().Name);
				return;
			}
			executeEvent(eventName);

			// "MouseOver" becomes mouseOverCallback and "Init" becomes initCallback.
			FieldInfo callbackInfo=this.GetType().GetField(getCamelCase(eventName)+"Callback");
			if(callbackInfo!=null)
			{
				iGUIEventCallback callback=(iGUIEventCallback)callbackInfo.GetValue(this);
				if(callback!=null)
				{
					callback(this);
				}
			}

			FieldInfo actionListFieldInfo=this.GetType().GetField("on"+eventName);
			if(actionListFieldInfo!=null)
			{
				object actionList=actionListFieldInfo.GetValue(this);
				if(actionList!=null)
				{
					executeActions((iGUIAction[])actionList);
				}
			}
		}

		/// <summary>
		/// Stores this element into the root code component field named by the camel-case form of
		/// the new name, if that field exists, then rebinds the event handlers to the new name.
		/// </summary>
		public void setVariableName(string variableName)
		{
			this.variableName=variableName;
			FieldInfo field=iGUIRoot.codeType.GetField(getCamelCase(variableName));
			if(field!=null)
			{
				field.SetValue(root.codeComponentRuntime,this);
			}
			initEvents();
		}

		/// <summary>
		/// Each fadeTo builds an iTweeniGUI hashtable with ignoretimescale, so it still runs when
		/// time is scaled or paused. "onUpdate" names setOpacity, which receives every interpolated
		/// value. Overloads without a delay start at once from the current opacity.
		/// </summary>
		public void fadeTo(float toOpacity,float time)
		{
			Hashtable ht=new Hashtable();
			ht.Add("time",time);
			ht.Add("ignoretimescale",true);
			ht.Add("from",opacity);
			ht.Add("to",toOpacity);
			ht.Add("onUpdate","setOpacity");
			
			iTweeniGUI.ValueTo(this.gameObject,ht);
		}
		
		/// <summary>
		/// Leaves "from" out, so the coroutine reads opacity after the delay rather than at call
		/// time.
		/// </summary>
		public void fadeTo(float toOpacity,float delay,float time)
		{
			Hashtable ht=new Hashtable();
			ht.Add("time",time);
			ht.Add("ignoretimescale",true);
			ht.Add("to",toOpacity);
			ht.Add("onUpdate","setOpacity");
			
			StartCoroutine(fadeTo(this.gameObject,ht,delay,false));
			
		}
		
		public void fadeTo(float fromOpacity,float toOpacity,float delay,float time)
		{
			Hashtable ht=new Hashtable();
			ht.Add("time",time);
			ht.Add("ignoretimescale",true);
			ht.Add("from",fromOpacity);
			ht.Add("to",toOpacity);
			ht.Add("onUpdate","setOpacity");
			
			StartCoroutine(fadeTo(this.gameObject,ht,delay,true));
		}
		
		public void fadeTo(float toOpacity,float time,iTweeniGUI.EaseType easeType)
		{
			Hashtable ht=new Hashtable();
			ht.Add("time",time);
			ht.Add("ignoretimescale",true);
			ht.Add("from",opacity);
			ht.Add("to",toOpacity);
			ht.Add("onUpdate","setOpacity");
			ht.Add("easetype",easeType);
			
			iTweeniGUI.ValueTo(this.gameObject,ht);
		}
		
		public void fadeTo(float toOpacity,float delay,float time,iTweeniGUI.EaseType easeType)
		{
			Hashtable ht=new Hashtable();
			ht.Add("time",time);
			ht.Add("ignoretimescale",true);
			ht.Add("to",toOpacity);
			ht.Add("onUpdate","setOpacity");
			ht.Add("easetype",easeType);
			
			StartCoroutine(fadeTo(this.gameObject,ht,delay,false));
			
		}
		
		public void fadeTo(float fromOpacity,float toOpacity,float delay,float time,iTweeniGUI.EaseType easeType)
		{
			Hashtable ht=new Hashtable();
			ht.Add("time",time);
			ht.Add("ignoretimescale",true);
			ht.Add("from",fromOpacity);
			ht.Add("to",toOpacity);
			ht.Add("onUpdate","setOpacity");
			ht.Add("easetype",easeType);
			
			StartCoroutine(fadeTo(this.gameObject,ht,delay,true));
		}
		
		/// <summary>
		/// Waits on real time, unaffected by Time.timeScale. It adds "from" only when the caller
		/// did not supply one, then starts the tween.
		/// </summary>
		private IEnumerator fadeTo(GameObject go,Hashtable ht,float delay,bool hasFrom)
		{
			float timer=Time.realtimeSinceStartup+delay;
			while(Time.realtimeSinceStartup<timer)
			{
				yield return null;
			}
			if(!hasFrom)
			{
				ht.Add("from",opacity);
			}
			iTweeniGUI.ValueTo(go,ht);
		}

		/// <summary>
		/// Same pattern as fadeTo, but it tweens rotation through setRotation.
		/// </summary>
		public void rotateTo(float toAngle,float time)
		{
			Hashtable ht=new Hashtable();
			ht.Add("time",time);
			ht.Add("ignoretimescale",true);
			ht.Add("from",rotation);
			ht.Add("to",toAngle);
			ht.Add("onUpdate","setRotation");
			
			iTweeniGUI.ValueTo(this.gameObject,ht);
		}
		
		public void rotateTo(float toAngle,float delay,float time)
		{
			Hashtable ht=new Hashtable();
			ht.Add("time",time);
			ht.Add("ignoretimescale",true);
			ht.Add("to",toAngle);
			ht.Add("onUpdate","setRotation");
			
			StartCoroutine(rotateTo(this.gameObject,ht,delay,false));
			
		}
		
		public void rotateTo(float fromAngle,float toAngle,float delay,float time)
		{
			Hashtable ht=new Hashtable();
			ht.Add("time",time);
			ht.Add("ignoretimescale",true);
			ht.Add("from",fromAngle);
			ht.Add("to",toAngle);
			ht.Add("onUpdate","setRotation");
			
			StartCoroutine(rotateTo(this.gameObject,ht,delay,true));
		}
		
		public void rotateTo(float toAngle,float time,iTweeniGUI.EaseType easeType)
		{
			Hashtable ht=new Hashtable();
			ht.Add("time",time);
			ht.Add("ignoretimescale",true);
			ht.Add("from",rotation);
			ht.Add("to",toAngle);
			ht.Add("onUpdate","setRotation");
			ht.Add("easetype",easeType);
			
			iTweeniGUI.ValueTo(this.gameObject,ht);
		}
		
		public void rotateTo(float toAngle,float delay,float time,iTweeniGUI.EaseType easeType)
		{
			Hashtable ht=new Hashtable();
			ht.Add("time",time);
			ht.Add("ignoretimescale",true);
			ht.Add("to",toAngle);
			ht.Add("onUpdate","setRotation");
			ht.Add("easetype",easeType);
			
			StartCoroutine(rotateTo(this.gameObject,ht,delay,false));
			
		}
		
		public void rotateTo(float fromAngle,float toAngle,float delay,float time,iTweeniGUI.EaseType easeType)
		{
			Hashtable ht=new Hashtable();
			ht.Add("time",time);
			ht.Add("ignoretimescale",true);
			ht.Add("from",fromAngle);
			ht.Add("to",toAngle);
			ht.Add("onUpdate","setRotation");
			ht.Add("easetype",easeType);
			
			StartCoroutine(rotateTo(this.gameObject,ht,delay,true));
		}
		
		/// <summary>
		/// Delayed start for rotateTo; when no start angle was given, it reads rotation only once
		/// the delay ends.
		/// </summary>
		private IEnumerator rotateTo(GameObject go,Hashtable ht,float delay,bool hasFrom)
		{
			float timer=Time.realtimeSinceStartup+delay;
			while(Time.realtimeSinceStartup<timer)
			{
				yield return null;
			}
			if(!hasFrom)
			{
				ht.Add("from",rotation);
			}
			iTweeniGUI.ValueTo(go,ht);
		}

		/// <summary>
		/// Converts the relative angle into an absolute target at call time. With rotation at 30
		/// and angle 90 it tweens from 30 to 120. The delayed versions also capture the start angle
		/// at call time, not after the delay.
		/// </summary>
		public void rotateBy(float angle,float time,iTweeniGUI.EaseType easeType)
		{
			rotateTo(rotation+angle,time,easeType);
		}
		
		public void rotateBy(float angle,float delay,float time,iTweeniGUI.EaseType easeType)
		{
			rotateTo(rotation,rotation+angle,delay,time,easeType);
			
		}
		
		public void rotateBy(float angle,float time)
		{
			rotateTo(rotation+angle,time);
		}
		
		public void rotateBy(float angle,float delay,float time)
		{
			rotateTo(rotation,rotation+angle,delay,time);
			
		}
		
		/// <summary>
		/// Waits the delay in real time, then rotates by angle starting from the rotation current
		/// at that moment.
		/// </summary>
		private IEnumerator rotateBy(float angle,float delay,float time,bool hasFrom)
		{
			float timer=Time.realtimeSinceStartup+delay;
			while(Time.realtimeSinceStartup<timer)
			{
				yield return null;
			}
			rotateTo(rotation+angle,time);
		}
		
		/// <summary>
		/// setColor writes both the background and label colours; when no start colour is given, it
		/// starts from backgroundColor.
		/// </summary>
		public void colorTo(Color toColor, float time)
		{
			Hashtable ht=new Hashtable();
			ht.Add("time",time);
			ht.Add("ignoretimescale",true);
			ht.Add("from",backgroundColor);
			ht.Add("to",toColor);
			ht.Add("onUpdate","setColor");
			
			iTweeniGUI.ValueTo(this.gameObject,ht);
		}
		
		public void colorTo(Color toColor,float delay,float time)
		{
			Hashtable ht=new Hashtable();
			ht.Add("time",time);
			ht.Add("ignoretimescale",true);
			ht.Add("to",toColor);
			ht.Add("onUpdate","setColor");
			
			StartCoroutine(colorTo(this.gameObject,ht,delay,false));
			
		}
		
		public void colorTo(Color fromColor,Color toColor,float time)
		{
			Hashtable ht=new Hashtable();
			ht.Add("time",time);
			ht.Add("ignoretimescale",true);
			ht.Add("from",fromColor);
			ht.Add("to",toColor);
			ht.Add("onUpdate","setColor");
			
			iTweeniGUI.ValueTo(this.gameObject,ht);
		}
		
		public void colorTo(Color fromColor,Color toColor,float delay,float time)
		{
			Hashtable ht=new Hashtable();
			ht.Add("time",time);
			ht.Add("ignoretimescale",true);
			ht.Add("from",fromColor);
			ht.Add("to",toColor);
			ht.Add("onUpdate","setColor");
			
			StartCoroutine(colorTo(this.gameObject,ht,delay,true));
		}
		
		public void colorTo(Color toColor,float time,iTweeniGUI.EaseType easeType)
		{
			Hashtable ht=new Hashtable();
			ht.Add("time",time);
			ht.Add("ignoretimescale",true);
			ht.Add("from",backgroundColor);
			ht.Add("to",toColor);
			ht.Add("onUpdate","setColor");
			ht.Add("easetype",easeType);
			
			iTweeniGUI.ValueTo(this.gameObject,ht);
		}
		
		public void colorTo(Color toColor,float delay,float time,iTweeniGUI.EaseType easeType)
		{
			Hashtable ht=new Hashtable();
			ht.Add("time",time);
			ht.Add("ignoretimescale",true);
			ht.Add("to",toColor);
			ht.Add("onUpdate","setColor");
			ht.Add("easetype",easeType);
			
			StartCoroutine(colorTo(this.gameObject,ht,delay,false));
			
		}
		
		public void colorTo(Color fromColor,Color toColor,float time,iTweeniGUI.EaseType easeType)
		{
			Hashtable ht=new Hashtable();
			ht.Add("time",time);
			ht.Add("ignoretimescale",true);
			ht.Add("from",fromColor);
			ht.Add("to",toColor);
			ht.Add("onUpdate","setColor");
			ht.Add("easetype",easeType);
			
			iTweeniGUI.ValueTo(this.gameObject,ht);
		}
		
		public void colorTo(Color fromColor,Color toColor,float delay,float time,iTweeniGUI.EaseType easeType)
		{
			Hashtable ht=new Hashtable();
			ht.Add("time",time);
			ht.Add("ignoretimescale",true);
			ht.Add("from",fromColor);
			ht.Add("to",toColor);
			ht.Add("onUpdate","setColor");
			ht.Add("easetype",easeType);
			
			StartCoroutine(colorTo(this.gameObject,ht,delay,true));
		}

		/// <summary>
		/// targetColorType picks which setter each tween step calls; a value matching none of the
		/// three leaves "onUpdate" unset.
		/// </summary>
		public void colorTo(Color fromColor,Color toColor,float delay,float time,iTweeniGUI.EaseType easeType,ColorAnimationTarget targetColorType)
		{
			Hashtable ht=new Hashtable();
			ht.Add("time",time);
			ht.Add("ignoretimescale",true);
			ht.Add("from",fromColor);
			ht.Add("to",toColor);
			if(targetColorType==ColorAnimationTarget.Label)
			{
				ht.Add("onUpdate","setLabelColor");
			}
			else if(targetColorType==ColorAnimationTarget.Background)
			{
				ht.Add("onUpdate","setBackgroundColor");
			}
			else if(targetColorType==ColorAnimationTarget.Both)
			{
				ht.Add("onUpdate","setColor");
			}
			ht.Add("easetype",easeType);
			
			StartCoroutine(colorTo(this.gameObject,ht,delay,true));
		}
		
		/// <summary>
		/// Delayed start for colorTo; a missing start colour is read from backgroundColor after the
		/// delay.
		/// </summary>
		private IEnumerator colorTo(GameObject go,Hashtable ht,float delay,bool hasFrom)
		{
			float timer=Time.realtimeSinceStartup+delay;
			while(Time.realtimeSinceStartup<timer)
			{
				yield return null;
			}
			if(!hasFrom)
			{
				ht.Add("from",backgroundColor);
			}
			iTweeniGUI.ValueTo(go,ht);
		}

		/// <summary>
		/// Vector2 overloads tween both axes independently through setScale(Vector2).
		/// </summary>
		public void scaleTo(Vector2 toScale,float time)
		{
			Hashtable ht=new Hashtable();
			ht.Add("time",time);
			ht.Add("ignoretimescale",true);
			ht.Add("from",scale);
			ht.Add("to",toScale);
			ht.Add("onUpdate","setScale");
			
			iTweeniGUI.ValueTo(this.gameObject,ht);
		}
		
		public void scaleTo(Vector2 toScale,float delay,float time)
		{
			Hashtable ht=new Hashtable();
			ht.Add("time",time);
			ht.Add("ignoretimescale",true);
			ht.Add("to",toScale);
			ht.Add("onUpdate","setScale");
			
			StartCoroutine(scaleTo(this.gameObject,ht,delay,false));
			
		}
		
		public void scaleTo(Vector2 fromScale,Vector2 toScale,float time)
		{
			Hashtable ht=new Hashtable();
			ht.Add("time",time);
			ht.Add("ignoretimescale",true);
			ht.Add("from",fromScale);
			ht.Add("to",toScale);
			ht.Add("onUpdate","setScale");
			
			iTweeniGUI.ValueTo(this.gameObject,ht);
		}
		
		public void scaleTo(Vector2 fromScale,Vector2 toScale,float delay,float time)
		{
			Hashtable ht=new Hashtable();
			ht.Add("time",time);
			ht.Add("ignoretimescale",true);
			ht.Add("from",fromScale);
			ht.Add("to",toScale);
			ht.Add("onUpdate","setScale");
			
			StartCoroutine(scaleTo(this.gameObject,ht,delay,true));
		}
		
		public void scaleTo(Vector2 toScale,float time,iTweeniGUI.EaseType easeType)
		{
			Hashtable ht=new Hashtable();
			ht.Add("time",time);
			ht.Add("ignoretimescale",true);
			ht.Add("from",scale);
			ht.Add("to",toScale);
			ht.Add("onUpdate","setScale");
			ht.Add("easetype",easeType);
			
			iTweeniGUI.ValueTo(this.gameObject,ht);
		}
		
		public void scaleTo(Vector2 toScale,float delay,float time,iTweeniGUI.EaseType easeType)
		{
			Hashtable ht=new Hashtable();
			ht.Add("time",time);
			ht.Add("ignoretimescale",true);
			ht.Add("to",toScale);
			ht.Add("onUpdate","setScale");
			ht.Add("easetype",easeType);
			
			StartCoroutine(scaleTo(this.gameObject,ht,delay,false));
			
		}
		
		public void scaleTo(Vector2 fromScale,Vector2 toScale,float time,iTweeniGUI.EaseType easeType)
		{
			Hashtable ht=new Hashtable();
			ht.Add("time",time);
			ht.Add("ignoretimescale",true);
			ht.Add("from",fromScale);
			ht.Add("to",toScale);
			ht.Add("onUpdate","setScale");
			ht.Add("easetype",easeType);
			
			iTweeniGUI.ValueTo(this.gameObject,ht);
		}
		
		public void scaleTo(Vector2 fromScale,Vector2 toScale,float delay,float time,iTweeniGUI.EaseType easeType)
		{
			Hashtable ht=new Hashtable();
			ht.Add("time",time);
			ht.Add("ignoretimescale",true);
			ht.Add("from",fromScale);
			ht.Add("to",toScale);
			ht.Add("onUpdate","setScale");
			ht.Add("easetype",easeType);
			
			StartCoroutine(scaleTo(this.gameObject,ht,delay,true));
		}
		
		/// <summary>
		/// Delayed start for the Vector2 scale tween; it reads scale after the delay when no start
		/// is given.
		/// </summary>
		private IEnumerator scaleTo(GameObject go,Hashtable ht,float delay,bool hasFrom)
		{
			float timer=Time.realtimeSinceStartup+delay;
			while(Time.realtimeSinceStartup<timer)
			{
				yield return null;
			}
			if(!hasFrom)
			{
				ht.Add("from",scale);
			}
			iTweeniGUI.ValueTo(go,ht);
		}
		
		/// <summary>
		/// Float overloads tween a uniform scale through setScale(float), starting from the larger
		/// axis: scale (0.5, 2) starts at 2.
		/// </summary>
		public void scaleTo(float toScale,float time)
		{
			Hashtable ht=new Hashtable();
			ht.Add("time",time);
			ht.Add("ignoretimescale",true);
			ht.Add("from",Mathf.Max(scale.x,scale.y));
			ht.Add("to",toScale);
			ht.Add("onUpdate","setScale");
			
			iTweeniGUI.ValueTo(this.gameObject,ht);
		}
		
		public void scaleTo(float toScale,float delay,float time)
		{
			Hashtable ht=new Hashtable();
			ht.Add("time",time);
			ht.Add("ignoretimescale",true);
			ht.Add("to",toScale);
			ht.Add("onUpdate","setScale");
			
			StartCoroutine(scaleToF(this.gameObject,ht,delay,false));
			
		}
		
		public void scaleTo(float fromScale,float toScale,float delay,float time)
		{
			Hashtable ht=new Hashtable();
			ht.Add("time",time);
			ht.Add("ignoretimescale",true);
			ht.Add("from",fromScale);
			ht.Add("to",toScale);
			ht.Add("onUpdate","setScale");
			
			StartCoroutine(scaleToF(this.gameObject,ht,delay,true));
		}
		
		public void scaleTo(float toScale,float time,iTweeniGUI.EaseType easeType)
		{
			Hashtable ht=new Hashtable();
			ht.Add("time",time);
			ht.Add("ignoretimescale",true);
			ht.Add("from",Mathf.Max(scale.x,scale.y));
			ht.Add("to",toScale);
			ht.Add("onUpdate","setScale");
			ht.Add("easetype",easeType);
			
			iTweeniGUI.ValueTo(this.gameObject,ht);
		}
		
		public void scaleTo(float toScale,float delay,float time,iTweeniGUI.EaseType easeType)
		{
			Hashtable ht=new Hashtable();
			ht.Add("time",time);
			ht.Add("ignoretimescale",true);
			ht.Add("to",toScale);
			ht.Add("onUpdate","setScale");
			ht.Add("easetype",easeType);
			
			StartCoroutine(scaleToF(this.gameObject,ht,delay,false));
			
		}
		
		public void scaleTo(float fromScale,float toScale,float delay,float time,iTweeniGUI.EaseType easeType)
		{
			Hashtable ht=new Hashtable();
			ht.Add("time",time);
			ht.Add("ignoretimescale",true);
			ht.Add("from",fromScale);
			ht.Add("to",toScale);
			ht.Add("onUpdate","setScale");
			ht.Add("easetype",easeType);
			
			StartCoroutine(scaleToF(this.gameObject,ht,delay,true));
		}
		
		/// <summary>
		/// Float counterpart of the scale coroutine; a missing start is the larger axis of scale at
		/// the end of the delay.
		/// </summary>
		private IEnumerator scaleToF(GameObject go,Hashtable ht,float delay,bool hasFrom)
		{
			float timer=Time.realtimeSinceStartup+delay;
			while(Time.realtimeSinceStartup<timer)
			{
				yield return null;
			}
			if(!hasFrom)
			{
				ht.Add("from",Mathf.Max(scale.x,scale.y));
			}
			iTweeniGUI.ValueTo(go,ht);
		}

		/// <summary>
		/// Tweens positionAndSize itself, so every step goes through setPositionAndSize and a full
		/// refreshRect. Overloads without a delay pass 0, and the coroutine then adds "from" and
		/// starts the tween before StartCoroutine returns.
		/// </summary>
		public void moveTo(Rect from,Rect to,float delay,float time)
		{
			Hashtable ht=new Hashtable();
			ht.Add("time",time);
			ht.Add("ignoretimescale",true);
			ht.Add("from",from);
			ht.Add("to",to);
			ht.Add("onUpdate","setPositionAndSize");
			
			StartCoroutine(moveTo(this.gameObject,ht,delay,true));
			
		}
		
		public void moveTo(Rect to,float delay,float time)
		{
			Hashtable ht=new Hashtable();
			ht.Add("time",time);
			ht.Add("ignoretimescale",true);
			ht.Add("to",to);
			ht.Add("onUpdate","setPositionAndSize");
			
			StartCoroutine(moveTo(this.gameObject,ht,delay,false));
			
		}
		
		public void moveTo(Rect from,Rect to,float time)
		{
			Hashtable ht=new Hashtable();
			ht.Add("time",time);
			ht.Add("ignoretimescale",true);
			ht.Add("from",from);
			ht.Add("to",to);
			ht.Add("onUpdate","setPositionAndSize");
			
			StartCoroutine(moveTo(this.gameObject,ht,0f,true));
			
		}
		
		public void moveTo(Rect to,float time)
		{
			Hashtable ht=new Hashtable();
			ht.Add("time",time);
			ht.Add("ignoretimescale",true);
			ht.Add("to",to);
			ht.Add("onUpdate","setPositionAndSize");
			
			StartCoroutine(moveTo(this.gameObject,ht,0f,false));
			
		}
		
		public void moveTo(Rect from,Rect to,float delay,float time,iTweeniGUI.EaseType easeType)
		{
			Hashtable ht=new Hashtable();
			ht.Add("time",time);
			ht.Add("ignoretimescale",true);
			ht.Add("from",from);
			ht.Add("to",to);
			ht.Add("onUpdate","setPositionAndSize");
			ht.Add("easetype",easeType);
			
			StartCoroutine(moveTo(this.gameObject,ht,delay,true));
			
		}
		
		public void moveTo(Rect to,float delay,float time,iTweeniGUI.EaseType easeType)
		{
			Hashtable ht=new Hashtable();
			ht.Add("time",time);
			ht.Add("ignoretimescale",true);
			ht.Add("to",to);
			ht.Add("onUpdate","setPositionAndSize");
			ht.Add("easetype",easeType);
			
			StartCoroutine(moveTo(this.gameObject,ht,delay,false));
			
		}
		
		public void moveTo(Rect from,Rect to,float time,iTweeniGUI.EaseType easeType)
		{
			Hashtable ht=new Hashtable();
			ht.Add("time",time);
			ht.Add("ignoretimescale",true);
			ht.Add("from",from);
			ht.Add("to",to);
			ht.Add("onUpdate","setPositionAndSize");
			ht.Add("easetype",easeType);
			
			StartCoroutine(moveTo(this.gameObject,ht,0f,true));
			
		}
		
		public void moveTo(Rect to,float time,iTweeniGUI.EaseType easeType)
		{
			Hashtable ht=new Hashtable();
			ht.Add("time",time);
			ht.Add("ignoretimescale",true);
			ht.Add("to",to);
			ht.Add("onUpdate","setPositionAndSize");
			ht.Add("easetype",easeType);
			
			StartCoroutine(moveTo(this.gameObject,ht,0f,false));
			
		}
		
		/// <summary>
		/// A missing start is taken from positionAndSize, in the same relative-or-pixel units as
		/// the target.
		/// </summary>
		private IEnumerator moveTo(GameObject go,Hashtable ht,float delay,bool hasFrom)
		{
			float timer=Time.realtimeSinceStartup+delay;
			while(Time.realtimeSinceStartup<timer)
			{
				yield return null;
			}
			if(!hasFrom)
			{
				ht.Add("from",positionAndSize);
			}
			iTweeniGUI.ValueTo(go,ht);
		}

		/// <summary>
		/// Converts from and to into absolute pixel positions at call time with getTargetPosition,
		/// then moves rect directly through updatePosition without re-running layout. When the
		/// tween completes, the original unconverted target goes back into positionAndSize through
		/// the "oncomplete" setter.
		/// </summary>
		public void positionTo(Vector2 from,Vector2 to,float delay,float time)
		{
			Hashtable ht=new Hashtable();
			ht.Add("time",time);
			ht.Add("ignoretimescale",true);
			ht.Add("from",getTargetPosition(from));
			ht.Add("to",getTargetPosition(to));
			ht.Add("onUpdate","updatePosition");
			ht.Add("oncompleteparams",to);
			
			StartCoroutine(positionTo(this.gameObject,ht,delay,true,false));
		}
		
		public void positionTo(Vector2 to,float delay,float time)
		{
			Hashtable ht=new Hashtable();
			ht.Add("time",time);
			ht.Add("ignoretimescale",true);
			ht.Add("to",getTargetPosition(to));
			ht.Add("onUpdate","updatePosition");
			ht.Add("oncompleteparams",to);
			
			StartCoroutine(positionTo(this.gameObject,ht,delay,false,false));
		}
		
		public void positionTo(Vector2 from,Vector2 to,float time)
		{
			Hashtable ht=new Hashtable();
			ht.Add("time",time);
			ht.Add("ignoretimescale",true);
			ht.Add("from",getTargetPosition(from));
			ht.Add("to",getTargetPosition(to));
			ht.Add("onUpdate","updatePosition");
			ht.Add("oncompleteparams",to);
			
			StartCoroutine(positionTo(this.gameObject,ht,0f,true,false));
		}
		
		public void positionTo(Vector2 to,float time)
		{
			Hashtable ht=new Hashtable();
			ht.Add("time",time);
			ht.Add("ignoretimescale",true);
			ht.Add("to",getTargetPosition(to));
			ht.Add("onUpdate","updatePosition");
			ht.Add("oncompleteparams",to);
			
			StartCoroutine(positionTo(this.gameObject,ht,0f,false,false));
		}
		
		public void positionTo(Vector2 from,Vector2 to,float delay,float time,iTweeniGUI.EaseType easeType)
		{
			Hashtable ht=new Hashtable();
			ht.Add("time",time);
			ht.Add("ignoretimescale",true);
			ht.Add("from",getTargetPosition(from));
			ht.Add("to",getTargetPosition(to));
			ht.Add("onUpdate","updatePosition");
			ht.Add("easetype",easeType);
			ht.Add("oncompleteparams",to);
			
			StartCoroutine(positionTo(this.gameObject,ht,delay,true,false));
		}

		public void positionTo(Vector2 from,Vector2 to,float delay,float time,iTweeniGUI.EaseType easeType,bool manualRefreshRect)
		{
			Hashtable ht=new Hashtable();
			ht.Add("time",time);
			ht.Add("ignoretimescale",true);
			ht.Add("from",getTargetPosition(from));
			ht.Add("to",getTargetPosition(to));
			ht.Add("onUpdate","updatePosition");
			ht.Add("easetype",easeType);
			ht.Add("oncompleteparams",to);
			
			StartCoroutine(positionTo(this.gameObject,ht,delay,true,false));
		}
		
		public void positionTo(Vector2 to,float delay,float time,iTweeniGUI.EaseType easeType)
		{
			Hashtable ht=new Hashtable();
			ht.Add("time",time);
			ht.Add("ignoretimescale",true);
			ht.Add("to",getTargetPosition(to));
			ht.Add("onUpdate","updatePosition");
			ht.Add("easetype",easeType);
			ht.Add("oncompleteparams",to);
			
			StartCoroutine(positionTo(this.gameObject,ht,delay,false,false));
		}
		
		public void positionTo(Vector2 from,Vector2 to,float time,iTweeniGUI.EaseType easeType)
		{
			Hashtable ht=new Hashtable();
			ht.Add("time",time);
			ht.Add("ignoretimescale",true);
			ht.Add("from",getTargetPosition(from));
			ht.Add("to",getTargetPosition(to));
			ht.Add("onUpdate","updatePosition");
			ht.Add("easetype",easeType);
			ht.Add("oncompleteparams",to);
			
			StartCoroutine(positionTo(this.gameObject,ht,0f,true,false));
		}
		
		public void positionTo(Vector2 to,float time,iTweeniGUI.EaseType easeType)
		{
			Hashtable ht=new Hashtable();
			ht.Add("time",time);
			ht.Add("ignoretimescale",true);
			ht.Add("to",getTargetPosition(to));
			ht.Add("onUpdate","updatePosition");
			ht.Add("easetype",easeType);
			ht.Add("oncompleteparams",to);
			
			StartCoroutine(positionTo(this.gameObject,ht,0f,false,false));
		}
		
		/// <summary>
		/// Records the current rect position as the tween's starting point and resets the step
		/// delta before the first update. manualRefreshRect chooses setPositionSilent, which does
		/// not re-layout, over setPosition.
		/// </summary>
		private IEnumerator positionTo(GameObject go,Hashtable ht,float delay,bool hasFrom,bool manualRefreshRect)
		{
			float timer=Time.realtimeSinceStartup+delay;
			while(Time.realtimeSinceStartup<timer)
			{
				yield return null;
			}
			animLastPosition=new Vector2(rect.x,rect.y);
			animPositionDiff=Vector2.zero;
			if(!hasFrom)
			{
				ht.Add("from",animLastPosition);
			}
			if(manualRefreshRect)
			{
				ht.Add("oncomplete","setPositionSilent");
			}
			else
			{
				ht.Add("oncomplete","setPosition");
			}
			iTweeniGUI.ValueTo(go,ht);
		}

		/// <summary>
		/// Keeps the per-step movement in animPositionDiff; a step from (100,50) to (110,55) leaves
		/// (10,5). It moves rect and recomputes the centre and the DPI-scaled values without
		/// touching positionAndSize.
		/// </summary>
		public virtual void updatePosition(Vector2 newPosition)
		{
			animPositionDiff=newPosition-animLastPosition;
			animLastPosition=newPosition;
			rect.x=newPosition.x;
			rect.y=newPosition.y;
			
			m_center=getRectCenter(rect);
			scaledRect=iGUIUtil.scaleRect(rect,root.dpiCenter,root.dpiScale);
			scaledCenter=iGUIUtil.scalePoint(m_center,root.dpiCenter,root.dpiScale);
		}

		/// <summary>
		/// Shifts rect by a delta rather than to a position and keeps the derived centre and scaled
		/// values in step.
		/// </summary>
		public virtual void updatePositionDiff(Vector2 animPositionDiff)
		{
			rect.x+=animPositionDiff.x;
			rect.y+=animPositionDiff.y;

			m_center=getRectCenter(rect);
			scaledRect=iGUIUtil.scaleRect(rect,root.dpiCenter,root.dpiScale);
			scaledCenter=iGUIUtil.scalePoint(m_center,root.dpiCenter,root.dpiScale);
		}
		
		/// <summary>
		/// Writes the layout-unit position into positionAndSize and relayouts. It is called by name
		/// when a positionTo tween completes.
		/// </summary>
		public void setPosition(Vector2 newPosition)
		{
			positionAndSize.x=newPosition.x;
			positionAndSize.y=newPosition.y;
			setPositionAndSize(positionAndSize);
		}
		
		/// <summary>
		/// Updates positionAndSize only, leaving rect where the tween put it until something calls
		/// refreshRect.
		/// </summary>
		public void setPositionSilent(Vector2 newPosition)
		{
			positionAndSize.x=newPosition.x;
			positionAndSize.y=newPosition.y;
		}

		/// <summary>
		/// Returns false when any component is relative in one rect and pixels in the other; it
		/// logs a warning only when the original side is the relative one. Original x 0.5 against
		/// target x 300 warns and returns false.
		/// </summary>
		private bool isRelativenessMatch(Rect original,Rect target)
		{
			if(isRelative(original.x)!=isRelative(target.x))
			{
				if(isRelative(original.x))
				{
					Debug.LogWarning("moveTo() mismatch warning : Original x is relative but target x is absolute");
				}
				return false;
			}
			if(isRelative(original.y)!=isRelative(target.y))
			{
				if(isRelative(original.y))
				{
					Debug.LogWarning("moveTo() mismatch warning : Original y is relative but target y is absolute");
				}
				return false;
			}
			if(isRelative(original.width)!=isRelative(target.width))
			{
				if(isRelative(original.width))
				{
					Debug.LogWarning("moveTo() mismatch warning : Original width is relative but target width is absolute");
				}
				return false;
			}
			if(isRelative(original.height)!=isRelative(target.height))
			{
				if(isRelative(original.height))
				{
					Debug.LogWarning("moveTo() mismatch warning : Original height is relative but target height is absolute");
				}
				return false;
			}
			return true;
		}

		/// <summary>
		/// The tweens call these setters by the names stored in "onUpdate", so renaming them or
		/// changing their parameter types breaks those animations.
		/// </summary>
		public void setRotation(float rotation)
		{
			this.rotation=rotation;
		}
		
		public void setOpacity(float opacity)
		{
			this.opacity=opacity;
		}

		public void setColor(Color color)
		{
			this.backgroundColor=color;
			this.labelColor=color;
		}
		
		public void setLabelColor(Color color)
		{
			this.labelColor=color;
		}
		
		public void setBackgroundColor(Color color)
		{
			this.backgroundColor=color;
		}
		
		/// <summary>
		/// isScaled is cleared only when both axes are approximately 1. Each axis with a magnitude
		/// below 0.01 is pushed to 0.01 with its sign kept: 0.004 becomes 0.01 and -0.004 becomes
		/// -0.01. Mathf.Sign(0) is 1, so 0 becomes 0.01.
		/// </summary>
		public void setScale(Vector2 scale)
		{
			isScaled=true;
			if(Mathf.Approximately(scale.x,1)&&Mathf.Approximately(scale.y,1))
			{
				isScaled=false;
			}
			if(Mathf.Abs(scale.x)<0.01f)
			{
				scale.x=Mathf.Sign(scale.x)*0.01f;
			}
			if(Mathf.Abs(scale.y)<0.01f)
			{
				scale.y=Mathf.Sign(scale.y)*0.01f;
			}
			this.scale=scale;
		}
		
		/// <summary>
		/// Any magnitude below 0.01, negative ones included, becomes +0.01: -0.005 ends as (0.01,
		/// 0.01).
		/// </summary>
		public void setScale(float scale)
		{
			isScaled=true;
			if(Mathf.Approximately(scale,1))
			{
				isScaled=false;
			}
			if(Mathf.Abs(scale)<0.01f)
			{
				scale=0.01f;
			}
			this.scale.x=scale;
			this.scale.y=scale;
		}

		/// <summary>
		/// Sets up an element inside container. Outside play mode it only ensures a variable name.
		/// refreshStyle runs before layout. The container and containerRect must be set before
		/// refreshRect, which reads them. In play mode it adds the completion components once,
		/// initializes every action list, and binds the events if that has not happened yet.
		/// </summary>
		public void init(iGUIElement container,Rect containerRect)
		{
			if(!Application.isPlaying)
			{
				iGUIRoot.assignVariableName(this);
			}
			root=iGUIRoot.instance;
			refreshStyle();
			if(Application.isPlaying)
			{
				beforeInit();
			}
			this.m_container = container;
			this.containerRect = containerRect;
			refreshRect();
			// Seeds the hover state from the current pointer, so an element that appears under the
			// cursor does not fire MouseOver on its first frame.
			lastIsMouseOver=getAbsoluteRect().Contains(iGUIRoot.mousePositionGUI);
			// In play mode setEnabled acts only on a change, so passing the current value fires
			// nothing; setScale recomputes isScaled from the stored scale.
			setEnabled(enabled);
			setScale(scale);
			if(Application.isPlaying)
			{
				disableCompleted=GetComponent<iGUIDisableCompletedAction>();
				if(disableCompleted==null)
				{
					disableCompleted=gameObject.AddComponent<iGUIDisableCompletedAction>();
					disableCompleted.targets=new iGUIElement[1];
					disableCompleted.targets[0]=this;
				}
				enableCompleted=GetComponent<iGUIEnableCompletedAction>();
				if(enableCompleted==null)
				{
					enableCompleted=gameObject.AddComponent<iGUIEnableCompletedAction>();
					enableCompleted.targets=new iGUIElement[1];
					enableCompleted.targets[0]=this;
				}
				initActions(enableAnimation);
				initActions(disableAnimation);
				refreshAnimations();
				initActions(onInit);
				initActions(onEnable);
				initActions(onDisable);
				initActions(onMouseOver);
				initActions(onMouseOut);

				// An empty eventNames list means getEventNames, and therefore initEvents, has not
				// run yet for this element.
				if(eventNames.Count==0)
				{
					initEvents();
				}
			}
			afterInit();
			// While the root is in its first run the Init event is not fired here.
			if(!root.isFirstRun)
			{
				triggerInit();
			}
		}

		/// <summary>
		/// Points every enable tween's completion at onEnable and every disable tween's completion
		/// at onDisable. The disable tween with the strictly largest time, the first one on a tie,
		/// also gets disableCompleted appended; enable tweens get enableCompleted the same way.
		/// With disable times 0.3, 0.5 and 0.5, the first 0.5 tween is chosen. When every time is 0
		/// none is.
		/// </summary>
		public void refreshAnimations()
		{
			foreach(iGUITweenActionBase enableTween in enableAnimation)
			{
				if(enableTween==null){continue;}
				
				enableTween.onComplete = onEnable;
			}
			iGUITweenActionBase lastDisableTween=null;
			float lastDisalbeTweenTime=0f;
			foreach(iGUITweenActionBase disableTween in disableAnimation)
			{
				if(disableTween==null){continue;}
				
				disableTween.onComplete = onDisable;
				if(lastDisalbeTweenTime<disableTween.time)
				{
					lastDisableTween=disableTween;
					lastDisalbeTweenTime=disableTween.time;
				}
			}
			if(lastDisableTween!=null)
			{
				// appendToArrayLast resizes into a new array, so the element's own onDisable list
				// is not lengthened by this.
				appendToArrayLast(ref lastDisableTween.onComplete,(iGUIAction)disableCompleted);
			}
			lastDisableTween=null;
			lastDisalbeTweenTime=0;
			
			foreach(iGUITweenActionBase enableTween in enableAnimation)
			{
				if(enableTween==null){continue;}
				
				enableTween.onComplete = onEnable;
				if(lastDisalbeTweenTime<enableTween.time)
				{
					lastDisableTween=enableTween;
					lastDisalbeTweenTime=enableTween.time;
				}
			}
			if(lastDisableTween!=null)
			{
				appendToArrayLast(ref lastDisableTween.onComplete,(iGUIAction)enableCompleted);
			}
		}

		/// <summary>
		/// Runs this element's Init handler, callback and onInit once, then recurses into items on
		/// every call; each child relies on its own guard.
		/// </summary>
		public void triggerInit()
		{
			if(!isInitCalled)
			{
				executeEvent("Init");
				if(initCallback!=null)
				{
					initCallback(this);
				}
				executeActions(onInit);
				isInitCalled=true;
			}
			foreach(iGUIElement item in items)
			{
				item.triggerInit();
			}
		}

		protected virtual void beforeInit()
		{

		}

		/// <summary>
		/// Lays the element out inside the container's current rect.
		/// </summary>
		protected internal void init(iGUIElement container)
		{
			init(container,container.rect);
		}
		
		protected virtual void afterInit()
		{
			
		}
		
		/// <summary>
		/// In play mode, enabling sets enabled, refreshes the container if it asks for it, fires
		/// Enable, then runs enableAnimation if present and otherwise onEnable. Disabling without
		/// animations clears enabled at once and fires Disable and onDisable. With animations,
		/// enabled stays true here, isDisableAnimRunning is set, and disableAnimation runs. Outside
		/// play mode the flag is only assigned.
		/// </summary>
		public void setEnabled(bool val)
		{
			if(Application.isPlaying)
			{
				if(val && !enabled)
				{
					enabled = true;
					
					if(m_container != null && m_container.needsRefresh())
					{
						m_container.refreshRect();
					}
					
					executeEvent("Enable");
					if(enableCallback!=null)
					{
						enableCallback(this);
					}
					
					if(enableAnimation.Length>0)
					{
						isEnableAnimRunning=true;
						executeActions(enableAnimation);
					}
					else
					{
						executeActions(onEnable);
					}
				}
				else if(!val && enabled)
				{
					if(disableAnimation.Length==0)
					{
						enabled = false;
						
						if(m_container != null && m_container.needsRefresh())
						{
							m_container.refreshRect();
						}
						
						executeEvent("Disable");
						if(disableCallback!=null)
						{
							disableCallback(this);
						}
						executeActions(onDisable);
					}
					else
					{
						isDisableAnimRunning=true;
						
						executeEvent("Disable");
						if(disableCallback!=null)
						{
							disableCallback(this);
						}
						executeActions(disableAnimation);
					}
				}
			}
			else
			{
				enabled=val;
			}
		}
		
		/// <summary>
		/// A no-op outside play mode. Null entries are skipped, and each action is started with
		/// this element as its target.
		/// </summary>
		protected internal void executeActions(iGUIAction[] actions)
		{
			if(!Application.isPlaying)
			{
				return;
			}
			else
			{
				foreach(iGUIAction action in actions)
				{
					if(action!=null)
					{
						action.startActRoutine(this);
					}
				}
			}
		}
		
		/// <summary>
		/// Tolerates a null list and null entries and gives each action this element as its owner.
		/// </summary>
		public void initActions(iGUIAction[] actions)
		{
			if(actions==null)
			{
				actions=new iGUIAction[0];
			}
			foreach(iGUIAction action in actions)
			{
				if(action!=null)
				{
					action.init(this);
				}
			}
		}
		
		/// <summary>
		/// Same null tolerance as initActions, but calls refresh on each action instead of init.
		/// </summary>
		public void refreshActions(Component[] actions)
		{
			if(actions==null)
			{
				actions=new iGUIAction[0];
			}
			foreach(iGUIAction action in actions)
			{
				if(action!=null)
				{
					action.refresh(this);
				}
			}
		}

		public virtual void refreshStyle()
		{

		}

		protected internal virtual void lateDraw()
		{

		}

		/// <summary>
		/// Captures GUI.color and GUI.matrix for draw to restore. Opacity multiplies the alpha of
		/// the colour already in effect, so nested opacities compound. GUI.enabled stays false if
		/// an ancestor set it false. The scale pivot is scaledCenter minus the container offset
		/// times (1 - dpiScale), divided by dpiScale. With dpiScale 1 it is plain scaledCenter.
		/// </summary>
		protected virtual void beforeDraw()
		{
			originalColor=GUI.color;
			originalMatrix=GUI.matrix;
			GUI.backgroundColor=backgroundColor;
			GUI.contentColor=labelColor;
			newColor=originalColor;
			newColor.a*=opacity;
			GUI.color=newColor;
			originalGUIEnabled=GUI.enabled;
			GUI.enabled=originalGUIEnabled && !passive;

			if(isScaled)
			{
				GUIUtility.ScaleAroundPivot(scale,(scaledCenter-getXYDiff(false)*(1f-root.dpiScale))/root.dpiScale);
			}
			if(!Mathf.Approximately(rotation,0f))
			{
				// Keeps the stored angle within (-360, 360): 370 becomes 10 and -370 becomes -10.
				rotation%=360;
				GUIUtility.RotateAroundPivot(rotation, scaledCenter-getXYDiff(false)*(1f-root.dpiScale));
				isRotated=true;
			}
			// Late-drawn elements keep the colours and matrix in effect now so lateDraw can
			// reproduce them after the normal pass.
			if(isLateDraw)
			{
				lateBackgroundColor=backgroundColor;
				lateLabelColor=labelColor;
				lateColor=newColor;
				lateMatrix=GUI.matrix;
			}
			
			// Hover tracking runs on non-touch devices, in the editor, or when the root forces it
			// on mobile. Every hovered element writes mouseOverElement, so the last one drawn
			// under the pointer ends up there.
			if(!iGUIRoot.isTouchDevice || root.forceMouseOverOnMobile || Application.isEditor)
			{
				m_isMouseOver=false;
				if(!ignoreMouseOver && isParentAllowsMouseOver)
				{
					if(getAbsoluteRect().Contains(iGUIRoot.mousePositionGUI))
					{
						m_isMouseOver=true;
						iGUIRoot.mouseOverElement=this;
					}
				}
				if(!passive)
				{
					if(!lastIsMouseOver && m_isMouseOver)
					{
						executeEvent("MouseOver");
						if(mouseOverCallback!=null)
						{
							mouseOverCallback(this);
						}
						executeActions(onMouseOver);
					}
					else if(lastIsMouseOver && !m_isMouseOver)
					{
						executeEvent("MouseOut");
						if(mouseOutCallback!=null)
						{
							mouseOutCallback(this);
						}
						executeActions(onMouseOut);
					}
				}
				lastIsMouseOver=m_isMouseOver;
			}

			// On a touch device, a MouseUp counts as a tap when it follows MouseDown within 0.5 s.
			// The finger must also move less, in |dx|+|dy|, than 0.2 times the DPI clamped to
			// 150..300. A 400 DPI screen clamps to 300 and allows 60 px; a 100 DPI screen clamps
			// to 150 and allows 30 px.
			if(iGUIRoot.isTouchDevice && !Application.isEditor)
			{
				if(Event.current.type==EventType.MouseDown)
				{
					lastTouchDownTime=iGUIRoot.realtimeSinceStartup;
					lastTouchDownPosition=iGUIRoot.touch.position;
				}
				else if(Event.current.type==EventType.MouseUp)
				{
					isTapped=false;
					if(iGUIRoot.realtimeSinceStartup-lastTouchDownTime<0.5f) // tap time period is 500ms
					{
						Vector2 screenDiff=iGUIRoot.touch.position-lastTouchDownPosition;
						if((Mathf.Abs(screenDiff.x)+Mathf.Abs(screenDiff.y))<0.2f*Mathf.Clamp(iGUIRoot.dpi,150f,300f)) // tap position range according to screen DPI
						{
							isTapped=true;
						}
					}
				}
			}

			MonitorLabelFacets();
		}

		/// <summary>
		/// In the editor it records the first real name, replacing only an empty or placeholder
		/// lastVariableName, so later renames have a source name; an exception there skips drawing
		/// for this pass. It inherits the container's root, registers with iGUIRoot.drawnItems,
		/// runs afterDraw, and restores the GUI state captured in beforeDraw.
		/// </summary>
		internal virtual void draw()
		{
			if(!Application.isPlaying)
			{
				try
				{
					if(lastVariableName!=variableName)
					{
						if(lastVariableName==string.Empty || lastVariableName=="_noname_" || lastVariableName=="_waitingAssignment_")
						{
							if(variableName!="_noname_" && variableName!="_waitingAssignment_" && variableName!=string.Empty)
							{
								lastVariableName=variableName;
							}
						}
					}
				}
				catch
				{
					return;
				}
			}
			if(container!=null)
			{
				root=container.root;
			}
			iGUIRoot.drawnItems.Add(this);
			afterDraw();
			GUI.backgroundColor=Color.white;
			GUI.contentColor=Color.white;
			GUI.color=originalColor;
			GUI.enabled=originalGUIEnabled;
			GUI.matrix=originalMatrix;
			if(isLateDraw)
			{
				iGUIRoot._itemsToDrawLater.Add(this);
			}
		}
		
		/// <summary>
		/// Values strictly between -2 and 2 are fractions of parentValue, and others are pixels
		/// unless alwaysRelative forces the fraction. The result is rounded up: 0.5 of 301 gives
		/// 151, -0.5 of 300 gives -150, 2 gives 2 px and 1.5 of 100 gives 150.
		/// </summary>
		protected static int inputValueToRectValue(float parentValue, float inputValue, bool alwaysRelative=false)
		{
			if(inputValue>-2 && inputValue<2)
			{
				return Mathf.CeilToInt(parentValue*inputValue);
			}
			if(!alwaysRelative)
			{
				return Mathf.CeilToInt(inputValue);
			}
			else
			{
				return Mathf.CeilToInt(parentValue*inputValue);
			}
		}
		
		protected static bool isRelative(float inputValue)
		{
			return (inputValue>-2 && inputValue<2);
		}
		
		/// <summary>
		/// Size comes first, minus the margins, then aspect fitting. Position is a share of the
		/// space left over (parent minus own size), so x 0 is flush left, 0.5 centres and 1 is
		/// flush right. In an 800x600 parent at (0,0), source (0.5,0.5,0.5,0.5) gives 400x300 at
		/// (200,150). The parent's origin is added last.
		/// </summary>
		protected Rect generateRect(Rect parentRect,Rect source,bool alwaysRelative=false)
		{
			Rect tempRect = new Rect();
			tempRect.width=inputValueToRectValue(parentRect.width,source.width,alwaysRelative);
			tempRect.height=inputValueToRectValue(parentRect.height,source.height,alwaysRelative);

			tempRect.width-=margin.left+margin.right;
			tempRect.height-=margin.top+margin.bottom;

			// rectAspectRatio is the width the current height would need. For ratio 2 in a 400x300
			// box, the needed width is 600: ScaleDown keeps the width and sets height 200, while
			// ScaleUp widens to 600x300.
			if(elementAspectRatio>0)
			{
				float rectAspectRatio=tempRect.height*elementAspectRatio;
				switch (aspectRatioFitStrategy)
				{
				case AspectRatioFitStrategy.ScaleUp:
					if(rectAspectRatio>tempRect.width)
					{
						tempRect.width=rectAspectRatio;
					}
					else
					{
						tempRect.height=tempRect.width/elementAspectRatio;
					}
					break;
				case AspectRatioFitStrategy.ScaleDown:
					if(rectAspectRatio<tempRect.width)
					{
						tempRect.width=rectAspectRatio;
					}
					else
					{
						tempRect.height=tempRect.width/elementAspectRatio;
					}
					break;
				}
			}

			tempRect.x=inputValueToRectValue(parentRect.width-tempRect.width,source.x,alwaysRelative);
			tempRect.y=inputValueToRectValue(parentRect.height-tempRect.height,source.y,alwaysRelative);

			tempRect.x+=margin.left;
			tempRect.y+=margin.top;

			tempRect.x+=parentRect.x;
			tempRect.y+=parentRect.y;

			return tempRect;
		}

		/// <summary>
		/// Uses the same position math as generateRect with the current rect size and
		/// containerRect, so a positionTo target lands where layout would put it; aspect fitting is
		/// not re-applied.
		/// </summary>
		protected internal Vector2 getTargetPosition(Vector2 target)
		{
			Vector2 tempVector=Vector2.zero;
			tempVector.x=inputValueToRectValue(containerRect.width-rect.width,target.x);
			tempVector.y=inputValueToRectValue(containerRect.height-rect.height,target.y);
			tempVector.x+=margin.left;
			tempVector.y+=margin.top;

			tempVector.x+=containerRect.x;
			tempVector.y+=containerRect.y;

			return tempVector;
		}

		/// <summary>
		/// Rect version of the same conversion; only target.x and target.y are read.
		/// </summary>
		protected internal Vector2 getTargetPosition(Rect target)
		{
			Vector2 tempVector=Vector2.zero;
			tempVector.x=inputValueToRectValue(containerRect.width-rect.width,target.x);
			tempVector.y=inputValueToRectValue(containerRect.height-rect.height,target.y);
			tempVector.x+=margin.left;
			tempVector.y+=margin.top;

			tempVector.x+=containerRect.x;
			tempVector.y+=containerRect.y;

			return tempVector;
		}

		/// <summary>
		/// Both overloads relayout at once with the new ratio.
		/// </summary>
		public void setAspectRatio(float elementAspectRatio)
		{
			this.elementAspectRatio=elementAspectRatio;
			refreshRect();
		}

		public void setAspectRatio(float elementAspectRatio,AspectRatioFitStrategy aspectRatioFitStrategy)
		{
			this.elementAspectRatio=elementAspectRatio;
			this.aspectRatioFitStrategy=aspectRatioFitStrategy;
			refreshRect();
		}
		
		public static Vector2 getRectCenter(Rect source)
		{
			return new Vector2(source.x+source.width*0.5f,source.y+source.height*0.5f);
		}
		
		/// <summary>
		/// The base element adds no offset of its own and defers to its container; self is not used
		/// here.
		/// </summary>
		public virtual Vector2 getXYDiff(bool self)
		{
			return container.getXYDiff(false);
		}
		
		/// <summary>
		/// Returns the DPI-scaled screen rect used for mouse hit tests. For non-static rects it
		/// adds the container chain's offset from getXYDiff before scaling.
		/// </summary>
		public virtual Rect getAbsoluteRect()
		{
			if(isRectStatic)
			{
				return iGUIUtil.scaleRect(rect,root.dpiCenter,root.dpiScale);
			}
			else
			{
				absoluteRect=rect;
				xyDiff=container.getXYDiff(false);
				absoluteRect.x+=xyDiff.x;
				absoluteRect.y+=xyDiff.y;
				
				return iGUIUtil.scaleRect(absoluteRect,root.dpiCenter,root.dpiScale);
			}
		}
		
		/// <summary>
		/// Same as getAbsoluteRect but in unscaled GUI pixels.
		/// </summary>
		public virtual Rect getAbsoluteRectNonScaled()
		{
			if(isRectStatic)
			{
				return rect;
			}
			else
			{
				absoluteRect=rect;
				xyDiff=container.getXYDiff(false);
				absoluteRect.x+=xyDiff.x;
				absoluteRect.y+=xyDiff.y;
				
				return absoluteRect;
			}
		}

		/// <summary>
		/// Sorts by order, then by the integer before the first '-' in the GameObject name when
		/// both names have one, so "2-label" precedes "10-image". When either prefix is not a
		/// number, it compares the full names as strings.
		/// </summary>
		private static int compareElements(iGUIElement x, iGUIElement y)
		{
			int orderComp=x.order.CompareTo(y.order);
			if(orderComp!=0)
			{
				return orderComp;
			}
			string[] xNameParts=x.name.Split(new char[]{'-'});
			string[] yNameParts=y.name.Split(new char[]{'-'});
			
			int intX,intY;
			if(xNameParts.Length>0 && yNameParts.Length>0 && int.TryParse(xNameParts[0],out intX) && int.TryParse(yNameParts[0],out intY))
			{
				return intX.CompareTo(intY);
			}
			else
			{
				return x.name.CompareTo(y.name);
			}
		}
		
		/// <summary>
		/// Layer first; equal layers fall back to compareElements.
		/// </summary>
		private static int compareElementsLayer(iGUIElement x, iGUIElement y)
		{
			int layerComp=x.layer.CompareTo(y.layer);
			if(layerComp==0)
			{
				return compareElements(x,y);
			}
			else
			{
				return layerComp;
			}
		}

		protected internal void fetchItems()
		{
			fetchItems(false);
		}

		/// <summary>
		/// Collects every iGUIElement on direct children only, several per child allowed, and sorts
		/// them. With ignoreDisabled, disabled children stay in allItems but leave items; in play
		/// mode they are still initialized under this container and their names rebound, so they
		/// are ready once enabled. The draw order is rebuilt at the end.
		/// </summary>
		protected internal void fetchItems(bool ignoreDisabled)
		{
			int childCount=transform.childCount;
			List<iGUIElement> _m_items = new List<iGUIElement>();
			for(int i=0;i<childCount;i++)
			{
				_m_items.AddRange(transform.GetChild(i).GetComponents<iGUIElement>());
			}
			_m_items.Sort(compareElements);

			this.m_allItems=_m_items.ToArray();

			if(ignoreDisabled)
			{
				List<iGUIElement> disabledItems = new List<iGUIElement>();
				foreach(var ele in _m_items)
				{
					if(!ele.enabled)
					{
						disabledItems.Add(ele);
					}
				}
				foreach(var ele in disabledItems)
				{
					_m_items.Remove(ele);

					if(Application.isPlaying)
					{
						ele.baseRect = this.baseRect;
						ele.isRectStatic=this.isRectStatic;
						
						ele.init(this);
						ele.setVariableName(ele.variableName);
					}
				}
			}

			m_items=_m_items.ToArray();

			m_itemCount=items.Length;

			refreshLayers();
		}

		/// <summary>
		/// Passes baseRect and isRectStatic to each child and inits it with this.rect as its
		/// container rect, so this element's own rect must be current first. Outside play mode
		/// children are forced non-static, so their absolute rect includes container offsets.
		/// </summary>
		protected internal virtual void initItems()
		{
			m_itemCount=items.Length;
			if(Application.isPlaying)
			{
				for(int i=0; i<itemCount; i++)
				{
					if(items[i]!=null)
					{
						items[i].baseRect = this.baseRect;
						items[i].isRectStatic=this.isRectStatic;
						items[i].init(this);
					}
				}
			}
			else
			{
				for(int i=0; i<itemCount; i++)
				{
					if(items[i]!=null)
					{
						items[i].baseRect = this.baseRect;
						items[i].isRectStatic=false;
						items[i].init(this);
					}
				}
			}
		}

		/// <summary>
		/// -1 means no child slot maps to the position; containers that place children by position
		/// override this.
		/// </summary>
		public virtual int positionToChildOrder(Vector2 position)
		{
			return -1;
		}

		/// <summary>
		/// Copies only the first itemCount entries of items, so m_itemCount must match items.Length
		/// before this runs.
		/// </summary>
		public void refreshLayers()
		{
			itemsInDrawOrder=new iGUIElement[itemCount];
			System.Array.Copy(items,itemsInDrawOrder,itemCount);
			System.Array.Sort(itemsInDrawOrder,compareElementsLayer);
		}
		
		/// <summary>
		/// Re-sorts the container's draw order; the container must already be set.
		/// </summary>
		public void setLayer(int layer)
		{
			this.layer=layer;
			container.refreshLayers();
		}
		
		/// <summary>
		/// Triggers the container's refreshRect rather than refreshLayers.
		/// </summary>
		public void setOrder(int order)
		{
			this.order=order;
			container.refreshRect();
		}
		
		/// <summary>
		/// Checks enabled every frame, so a disabled child that is still in items is skipped
		/// without refetching.
		/// </summary>
		protected void drawItems()
		{
			for(int j=0;j<itemCount;j++)
			{
				if(itemsInDrawOrder[j].enabled)
				{
					itemsInDrawOrder[j].draw();
				}
			}
		}
		
		/// <summary>
		/// Takes a ready-made rect without running generateRect, then re-inits children inside it.
		/// </summary>
		protected internal void updateRect(Rect newRect)
		{
			rect=newRect;
			
			initItems();
			afterInit();
		}
		
		/// <summary>
		/// Rebuilds rect, centre and scaled values from containerRect and positionAndSize, then
		/// runs afterInit so subclasses can follow; children are not re-initialized here.
		/// </summary>
		public virtual void refreshRect()
		{
			rect=generateRect(containerRect, positionAndSize);
			m_center=getRectCenter(rect);
			scaledRect=iGUIUtil.scaleRect(rect,root.dpiCenter,root.dpiScale);
			scaledCenter=iGUIUtil.scalePoint(m_center,root.dpiCenter,root.dpiScale);
			afterInit();
		}
		
		protected internal Rect generateRect(Rect source)
		{
			return generateRect(containerRect, source);
		}

		/// <summary>
		/// For smart objects the first 7 characters of the script path are dropped, so a shorter
		/// path throws.
		/// </summary>
		public string getCodeFilePath()
		{
			if(smartObject==null)
			{
				return root.codeFilePath;
			}
			else
			{
				return smartObject.scriptRelativePath.Substring(7,smartObject.scriptRelativePath.Length-7);
			}
		}
		
		/// <summary>
		/// Without a smart object, each child goes into the root code component's field named
		/// exactly by its variableName, or its smart object's code component into the field named
		/// after that smart object. The name is not camel-cased, unlike setVariableName. With a
		/// smart object, its code type is resolved lazily, then children and this element are
		/// written into its code component. The first null found logs an error and stops.
		/// </summary>
		protected void injectVariables()
		{
			if(smartObject==null)
			{
				foreach(iGUIElement item in items)
				{
					if (iGUIRoot.codeType == null)
					{
						Debug.LogError("iGUIError 0001 : codeType is null");
						return;
					}
					if (item == null)
					{
						Debug.LogError("iGUIError 0002 : element in items is null");
						return;
					}
					if (root.codeComponentRuntime == null)
					{
						Debug.LogError("iGUIError 0003 : codeComponent is null");
						return;
					}

					if(item.smartObject==null)
					{
						FieldInfo field=iGUIRoot.codeType.GetField(item.variableName);
						if(field!=null)
						{
							field.SetValue(root.codeComponentRuntime,item);
						}
					}
					else
					{
						FieldInfo field=iGUIRoot.codeType.GetField(item.smartObject.variableName);
						if(field!=null)
						{
							field.SetValue(root.codeComponentRuntime,item.smartObject.codeComponent);
						}
					}
				}
			}
			else
			{
				if(smartObject.codeType==null)
				{
					smartObject.codeType=TypeHelper.findType(smartObject.codeTypeName);
				}

				if(smartObject.codeType==null)
				{
					Debug.LogError("iGUIError 0001 : codeType is null");
					return;
				}

				if(smartObject.codeComponent==null)
				{
					Debug.LogError("iGUIError 0003 : codeComponent is null");
					return;
				}
				
				foreach(iGUIElement item in items)
				{
					if (item == null)
					{
						Debug.LogError("iGUIError 0002 : element in items is null");
						return;
					}
					FieldInfo field=smartObject.codeType.GetField(item.variableName);
					if(field!=null)
					{
						field.SetValue(smartObject.codeComponent,item);
					}
				}
				
				FieldInfo selfField=smartObject.codeType.GetField(variableName);
				if(selfField!=null)
				{
					selfField.SetValue(smartObject.codeComponent,this);
				}
			}
		}
		
		/// <summary>
		/// Lowercases only the first character: "OkButton" gives "okButton" and an empty string
		/// stays empty.
		/// </summary>
		public static string getCamelCase(string variableName)
		{
			if(variableName.Length>0)
			{
				return variableName.Substring(0,1).ToLower()+variableName.Substring(1);
			}
			return string.Empty;
		}
		
		/// <summary>
		/// Prefers the root's skin. Otherwise it uses GUI.skin and turns any exception from that
		/// lookup into null.
		/// </summary>
		protected static GUIStyle getStyle(string styleName)
		{
			GUIStyle style;
			if(iGUIRoot.skin==null)
			{
				try
				{
					style=GUI.skin.FindStyle(styleName);
				}
				catch
				{
					style=null;
				}
			}
			else
			{
				style=iGUIRoot.skin.FindStyle(styleName);
			}
			return style;
		}
		
		/// <summary>
		/// Always returns a new GUIStyle, so callers can change it without touching the skin. It
		/// tries styleName, then alternative, then returns an empty style.
		/// </summary>
		public static GUIStyle getCopyStyle(string styleName,string alternative)
		{
			GUIStyle a=getStyle(styleName);
			if (a==null)
			{
				a=getStyle(alternative);
				if (a==null)
				{
					return new GUIStyle();
				}
				return new GUIStyle(a);
			}
			return new GUIStyle(a);
		}
		
		/// <summary>
		/// Logs a warning and returns an empty style when the name is missing from the skin.
		/// </summary>
		public static GUIStyle getCopyStyle(string styleName)
		{
			GUIStyle a=getStyle(styleName);
			if (a==null)
			{
				Debug.LogWarning("iGUI Warning : Any GUIStyle named "+styleName+" cannot be found in skin file.");
				return new GUIStyle();
			}
			return new GUIStyle(a);
		}
		
		/// <summary>
		/// Looks the original's name up in the current skin and copies that skin entry, not the
		/// passed object; a missing name falls back to the name-based lookup.
		/// </summary>
		public static GUIStyle getCopyStyle(GUIStyle originalStyle,string styleName,string alternative)
		{
			if (originalStyle==null)
			{
				return getCopyStyle(styleName,alternative);
			}
			GUIStyle a=getStyle(originalStyle.name);
			if (a==null)
			{
				return getCopyStyle(styleName,alternative);
			}
			return new GUIStyle(a);
		}
		
		public static GUIStyle getCopyStyle(GUIStyle originalStyle,string styleName)
		{
			if (originalStyle==null)
			{
				return getCopyStyle(styleName);
			}
			GUIStyle a=getStyle(originalStyle.name);
			if (a==null)
			{
				return getCopyStyle(styleName);
			}
			return new GUIStyle(a);
		}

		/// <summary>
		/// Each setter writes into positionAndSize or margin and relayouts immediately; children
		/// are not re-initialized by these calls.
		/// </summary>
		public void setMargin(RectOffset margin)
		{
			this.margin=margin;
			refreshRect();
		}

		public void setX(float x)
		{
			positionAndSize.x=x;
			refreshRect();
		}

		public void setWidth(float width)
		{
			positionAndSize.width=width;
			refreshRect();
		}

		public void setY(float y)
		{
			positionAndSize.y=y;
			refreshRect();
		}

		public void setHeight(float height)
		{
			positionAndSize.height=height;
			refreshRect();
		}

		public void setPositionAndSize(Rect positionAndSize)
		{
			this.positionAndSize=positionAndSize;
			refreshRect();
		}

		/// <summary>
		/// Array.Resize allocates a new array and assigns it through ref, so any other reference to
		/// the old array keeps its old contents.
		/// </summary>
		private static void appendToArrayLast<T>(ref T[] array, T item)
		{
			int currentLength=array.Length;
			Array.Resize(ref array,currentLength+1);
			array[currentLength]=item;
		}

		/// <summary>
		/// Editor context-menu action. It asks the root's rename delegate to rename
		/// lastVariableName to variableName in the code file, and records the new name only if that
		/// call returns true. An empty name reverts to the last one.
		/// </summary>
		[ContextMenu("Apply new variableName")]
		protected void applyVariableName()
		{
			if(lastVariableName!=variableName)
			{
				if(lastVariableName!=string.Empty && variableName!=string.Empty)
				{
					if(iGUIRoot._changeVariableName!=null && iGUIRoot._changeVariableName(getCodeFilePath(),lastVariableName,variableName))
					{
						lastVariableName=variableName;
					}
				}
				else
				{
					Debug.LogWarning("variableName cannot be empty.");
					variableName=lastVariableName;
				}
			}
		}

		protected virtual void afterDraw()
		{
		}
		
		/// <summary>
		/// Product of opacities up the container chain: 0.5 inside a 0.8 container gives 0.4.
		/// </summary>
		protected float getOnscreenOpacity()
		{
			if(m_container!=null)
			{
				return opacity*m_container.getOnscreenOpacity();
			}
			else
			{
				return opacity;
			}
		}
		
		/// <summary>
		/// True only when this element and every ancestor are enabled.
		/// </summary>
		public bool isVisible()
		{
			if(m_container!=null)
			{
				return enabled && m_container.isVisible();
			}
			else
			{
				return enabled;
			}
		}
		
		[ContextMenu("Generate SmartObject")]
		protected void convertToSmartObject()
		{
			iGUIRoot._convertToSmartObject(this);
		}

		/// <summary>
		/// Refetches children first so the assignment reaches every current descendant recursively.
		/// </summary>
		public void _setSmartObject(iGUISmartObject smartObject)
		{
			this.smartObject=smartObject;
			fetchItems();
			foreach(iGUIElement ele in items)
			{
				ele._setSmartObject(smartObject);
			}
		}
		
		/// <summary>
		/// Returns this element when the root treats it as a container, otherwise its parent.
		/// </summary>
		public iGUIElement getTargetContainer()
		{
			if(iGUIRoot.isContainer(this))
			{
				return this;
			}
			else
			{
				return container;
			}
		}
		
		/// <summary>
		/// Updates the container, containerRect and transform parent, then refetches children on
		/// the old and new parents. It does not call init; rect changes only when includeRefresh is
		/// set.
		/// </summary>
		public void forceReparentToContainer(iGUIContainer newParent,bool includeRefresh=false)
		{
			iGUIElement oldParent=m_container;
			m_container=newParent;
			containerRect=newParent.rect;
			transform.parent=m_container.transform;
			if(oldParent!=null)
			{
				oldParent.fetchItems();
			}
			m_container.fetchItems();
			
			if(includeRefresh)
			{
				refreshRect();
			}
		}

		/// <summary>
		/// Runs once per frame, so a dontAllowMouseOver call lasts only until the next LateUpdate
		/// and must be repeated to keep hover off.
		/// </summary>
		void LateUpdate()
		{
			isParentAllowsMouseOver=true;
		}
		
		/// <summary>
		/// Walks m_items, so children filtered out of items keep their hover state.
		/// </summary>
		public void dontAllowMouseOver()
		{
			isParentAllowsMouseOver=false;
			foreach(iGUIElement ele in this.m_items)
			{
				ele.dontAllowMouseOver();
			}
		}

		/// <summary>
		/// Containers override this to ask for a refreshRect when a child is enabled or disabled.
		/// </summary>
		protected virtual bool needsRefresh()
		{
			return false;
		}

		public virtual Rect GetContentBounds()
		{
			return rect;
		}

		/// <summary>
		/// Returns the first texture animation component whose name equals animationName, or null.
		/// </summary>
		public iGUITextureAnimation getTextureAnimation(string animationName)
		{
			iGUITextureAnimation[] anims=GetComponents<iGUITextureAnimation>();
			foreach(iGUITextureAnimation anim in anims)
			{
				if(anim.name==animationName)
				{
					return anim;
				}
			}
			
			return null;
		}
		
		[ContextMenu("Add texture animation")]
		public iGUITextureAnimation addTextureAnimation()
		{
			iGUITextureAnimation anim=gameObject.AddComponent<iGUITextureAnimation>();
			
			return anim;
		}
	}
}
