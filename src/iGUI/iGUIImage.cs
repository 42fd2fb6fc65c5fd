namespace iGUI
{
	using System;
	using System.Collections.Generic;
	using UnityEngine;
	/// <summary>
	/// iGUI Image script uses GUI.DrawTexture to draw images.
	/// Image script is better suited for the purposes such as drawing a background image.
	/// <b>PRO Only</b>
	/// </summary>
	public class iGUIImage : iGUIElement
	{
	#region Public Variables
		/// <summary>
		/// Function object called during <see cref="iGUIRoot.OnGUI"/> when the iGUI element is clicked.
		/// If you want to remain selectable in editor, use OnClick behaviour instead.
		/// </summary>
		[NonSerialized, HideInInspector]
		public iGUIEventCallback clickCallback;
		/// <summary>
		/// Function object called during <see cref="iGUIRoot.OnGUI"/> when the iGUI element is double clicked.
		/// If double click is configured but click is not configured with native c# functions, click will be detected once before double click detected.
		/// If you do not want this behaviour, you may wish to set fireClickEventOnDoubleClick to false.
		/// </summary>
		[NonSerialized, HideInInspector]
		public iGUIEventCallback doubleClickCallback;
		/// <summary>
		/// If this parameter is checked, click event will not be fired for items registered through this iGUIImage.
		/// </summary>
		public bool consumeClicks;
		/// <summary>
		/// If this parameter is checked, click events will not fired for this iGUIImage. Useful to prepare a click-free area.
		/// </summary>
		public bool ignoreClicks;
		/// <summary>
		/// Texture to draw in this element.
		/// </summary>
		public Texture image;
		/// <summary>
		/// Texture to draw in this element when it is hovered by the mouse.
		/// </summary>
		public Texture hoverImage;
		/// <summary>
		/// ScaleMode of the texture drawn in GUI.DrawTexture.
		/// </summary>
		public ScaleMode scaleMode;
		/// <summary>
		/// Aspect ratio of the texture drawn in GUI.DrawTexture.
		/// </summary>
		public float aspectRatio;
		/// <summary>
		/// List of events to be detected and activated.
		/// "Click" event is buggy when images drawn inside scroll areas or when clipped inside window.
		/// These can be solved by simulating click event in drag event.
		/// </summary>
		public iGUIAction[] onClick = new iGUIAction[0];
		/// <summary>
		/// List of events to be detected and activated.
		/// </summary>
		public iGUIAction[] onDoubleClick = new iGUIAction[0];
		/// <summary>
		/// If set to true, Click event will be fired even if element is Double Clicked.
		/// </summary>
		public bool fireClickEventOnDoubleClick = true;
		/// <summary>
		/// Color to use when changing color in hoverImage.
		/// </summary>
		public Color hoverColor = Color.white;
		/// <summary>
		/// If set to false, draws image only in texture alpha is 1.
		/// </summary>
		public bool alpha = true;
	#endregion // Public Variables
	#region Private Variables
		/// <summary>
		/// Image hash used to find the control ID.
		/// </summary>
		private static int imageHash = "iGUIImage".GetHashCode();
		/// <summary>
		/// GUI hot control id.
		/// </summary>
		private int id;
		/// <summary>
		/// The previous time the element was clicked.
		/// </summary>
		private float lastClickTime = -10;
		/// <summary>
		/// Time threshold to regard consequtive clicks as Double Click.
		/// </summary>
		private float clickBetweenTime = 0.3f;
		/// <summary>
		/// Maximum allowed finger movement to register as click instead of drag.
		/// </summary>
		public static float maxPositionDiffSqr = 800;
		/// <summary>
		/// Position where the click started.
		/// </summary>
		private Vector2 clickStartPosition;
	#endregion // Private Variables
	#region Virtual Methods
		/// <summary>
		/// Called when the element is created. Useful if you want to manipulate inspector variables after creation.
		/// </summary>
		public override void onCreate()
		{
			// DO NOT REMOVE
			base.onCreate();
			// Set a 1x1 background as default.
			if (Mathf.Approximately(positionAndSize.x, 0.5f) && Mathf.Approximately(positionAndSize.y, 0.5f) && Mathf.Approximately(positionAndSize.width, 0.5f) && Mathf.Approximately(positionAndSize.height, 0.5f))
			{
				// An element still at the 0.5 default on all four fields is treated as freshly
				// created and widened to the full parent, so a deliberate 0.5 layout is also
				// replaced.
				positionAndSize.width = 1f;
				positionAndSize.height = 1f;
			}
			// Use window texture if texture is null to show that the element has an texture.
			if(!Application.isPlaying && image == null)
			{
				// Only in the editor: an empty image is given a placeholder so the element can be
				// seen and picked, and the label is cleared so the placeholder shows alone.
				image = iGUIRoot.getTexture("iGUILogoTransparent");
				label.text = string.Empty;
			}
		}
		/// <summary>
		/// Show a list of observable events in editor.
		/// </summary>
		public override List<string> getEventNames()
		{
			//default click event
			base.getEventNames();

			//add double click event to eventNames
			eventNames.Add("DoubleClick");
			// "Click" is added here even though the base call runs first, so the list can hold
			// "Click" twice if the base adds it too.
			eventNames.Add("Click");

			return eventNames;
		}
		/// <summary>
		/// Called after the style and the rect of the element is set.
		/// </summary>
		protected override void afterInit()
		{
			initActions(onClick);
			initActions(onDoubleClick);
		}
		/// <summary>
		/// Called in OnGUI every frame if the element is enabled.
		/// </summary>
		internal override void draw()
		{
			beforeDraw();

			//Set background color.
			Color drawColor = backgroundColor;
			drawColor.a = GUI.color.a;
			GUI.color = drawColor;

			//Event Handling code.
			id = GUIUtility.GetControlID(imageHash, FocusType.Native);
			// GetTypeForControl filters events by hot control, so MouseUp reaches this element
			// even when the release lands outside the rect.
			switch (e.GetTypeForControl(id))
			{
				// Mouse down.
				case EventType.MouseDown:
					if (!ignoreClicks && rect.Contains(e.mousePosition))
					{
						// A control on a root of lower or equal depth may take over the hot
						// control from one already held, so overlapping roots resolve by depth,
						// not by draw order.
						if (GUIUtility.hotControl == 0 || (root.depth <= iGUIElement.curGUIHotControlRootDepth))
						{
							GUIUtility.hotControl = id;
							iGUIElement.curGUIHotControlRootDepth = root.depth;
							// The main event position is stored rather than e.mousePosition, so
							// the tap-distance test below compares in the same space whatever GUI
							// matrix or scroll offset applies here.
							this.clickStartPosition = iGUIRoot.mainEventMousePosition;
							if (consumeClicks)
							{
								// Using the event stops elements drawn after this one from also
								// receiving the press.
								e.Use();
							}
						}
					}
					break;
				// Mouse up.
				case EventType.MouseUp:
					if (GUIUtility.hotControl == id)
					{
						// The hot control is released before the rect test, so dragging off and
						// releasing outside cancels the click but never leaves the control stuck.
						GUIUtility.hotControl = 0;
						if (rect.Contains(e.mousePosition))
						{
							if(iGUIRoot.hasTouch)
							{
								// With 800 as the limit, a finger that moved about 28 pixels or
								// more is treated as a drag and fires nothing.
								if (((this.clickStartPosition - iGUIRoot.mainEventMousePosition).SqrMagnitude() < maxPositionDiffSqr))
								{
									// On touch the platform's tap count decides the double tap;
									// the time window below is used only for mouse input.
									if (iGUIRoot.touch.tapCount == 2)
									{
										if(fireClickEventOnDoubleClick)
										{
											executeEvent("Click");
											if(clickCallback != null)
												clickCallback(this);
											executeActions(onClick);										
										}
										executeEvent("DoubleClick");
										if(doubleClickCallback != null)
											doubleClickCallback(this);
										executeActions(onDoubleClick);	
									}
									else if(isTapped)
									{
										executeEvent("Click");
										if(clickCallback != null)
											clickCallback(this);
										executeActions(onClick);		
									}	
								}
							}
							else
							{
								// Starting lastClickTime at -10 makes the first click always count
								// as single. Example: clicks at 1.00 and 1.25 seconds are 0.25
								// apart, under 0.3, so the second is a double click.
								if(iGUIRoot.realtimeSinceStartup - lastClickTime > clickBetweenTime)
								{
									executeEvent("Click");
									if(clickCallback != null)
										clickCallback(this);
									executeActions(onClick);
									lastClickTime = iGUIRoot.realtimeSinceStartup;
								}
								else
								{
									// Resetting the time makes a third quick click start a new
									// single click instead of chaining another double click.
									lastClickTime = -10; 
									if(fireClickEventOnDoubleClick)
									{
										executeEvent("Click"); 
										if(clickCallback != null)
											clickCallback(this);
										executeActions(onClick);
									}
									executeEvent("DoubleClick");
									if(doubleClickCallback != null)
										doubleClickCallback(this);
									executeActions(onDoubleClick);
								}
							}
						}
					}
					break;
				// Repaint.
				case EventType.Repaint:
					// The hover image is only used while playing, so the editor always shows the
					// plain image.
					if (Application.isPlaying)
					{
						if (isMouseOver)
						{
							if (hoverImage != null)
							{
								Color color = GUI.color;
								// The hover image is tinted with hoverColor, and the previous GUI
								// color is put back so later elements are not tinted.
								GUI.color = hoverColor;
								GUI.DrawTexture(rect, hoverImage, scaleMode, alpha, aspectRatio);
								GUI.color = color;
							}
							else
							{
								if (image != null)
									GUI.DrawTexture(rect, image, scaleMode, alpha, aspectRatio);
							}
						}
						else
						{
							if (image != null)
								GUI.DrawTexture(rect, image, scaleMode, alpha, aspectRatio);
						}
					}
					else
					{
						if (image != null)
							GUI.DrawTexture(rect, image, scaleMode, alpha, aspectRatio);
					}
					// The label is drawn after the texture so text stays on top of the image.
					GUI.Label(rect, label);
					break;
			}
			base.draw();
		}
	#endregion // Virtual Methods
	}
}
