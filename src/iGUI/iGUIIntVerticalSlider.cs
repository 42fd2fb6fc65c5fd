namespace iGUI
{
	using System;
	using System.Collections.Generic;
	using UnityEngine;
	/// <summary>
	/// Vertical slider which takes int values.
	/// <b>PRO Only</b>
	/// </summary>
	public class iGUIIntVerticalSlider : iGUIElement
	{
	#region Public Variables
		/// <summary>
		/// Function object called during <see cref="iGUIRoot.OnGUI"/> when the slider's dragging begins.
		/// </summary>
		[NonSerialized, HideInInspector]
		public iGUIEventCallback dragStartCallback;
		/// <summary>
		/// Function object called during <see cref="iGUIRoot.OnGUI"/> when the slider's dragging ends.
		/// </summary>
		[NonSerialized, HideInInspector]
		public iGUIEventCallback dragEndCallback;
		/// <summary>
		/// Function object called during <see cref="iGUIRoot.OnGUI"/> when the slider's value changes.
		/// </summary>
		[NonSerialized, HideInInspector]
		public iGUIEventCallback valueChangeCallback;
		/// <summary>
		/// If true, slider's value will not change until the dragging ends and mouse releases.
		/// </summary>
		/// <remarks>
		/// If false, <see cref="onValueChange"/> and <see cref="OnValueChange"/> will be fired while dragging the slider.
		/// If you set to true, no event will be fired while dragging slider, but fires OnValueChange when mouse button is released or the finger is removed from the screen.
		/// </remarks>
		public bool changeValueOnDragEnd;
		/// <summary>
		/// If true, the slider's value can not be modified.
		/// </summary>
		public bool readOnly;
		/// <summary>
		/// Minimum value of the slider.
		/// </summary>
		public int min;
		/// <summary>
		/// If false, the value can be changed beyond allowedMin and allowedMax.
		/// </summary>
		public bool restrictValue;
		/// <summary>
		/// The minimum allowed value.
		/// </summary>
		public int allowedMin;
		/// <summary>
		/// The current value of the slider.
		/// </summary>
		public int value;
		/// <summary>
		/// Actions performed when <see cref="OnDragStart"/> message is received.
		/// </summary>
		public iGUIAction[] onDragStart = new iGUIAction[0];
		/// <summary>
		/// Actions performed when <see cref="OnDragEnd"/> message is received.
		/// </summary>
		public iGUIAction[] onDragEnd = new iGUIAction[0];
		/// <summary>
		/// Actions performed when <see cref="OnValueChange"/> message is received.
		/// </summary>
		public iGUIAction[] onValueChange = new iGUIAction[0];
		/// <summary>
		/// The duration in seconds where the value tooltip should remain after the slider is moved.
		/// </summary>
		public float valueTipDuration = 0.5f;
		/// <summary>
		/// Height ratio of the label.
		/// </summary>
		/// <remarks>
		/// If 0 < x <= 1, the label size will be based on this element's rect height.
		/// If 1 < x, the label height will be x.
		/// </remarks>
		public float labelHeight = 25;
		/// <summary>
		/// Dynamic font size ratio. Only used if root has dynamicFontResizing enabled.
		/// </summary>
		public float labelDynamicFontSize = 0;
		/// <summary>
		/// Dynamic font size ratio. Only used if root has dynamicFontResizing enabled.
		/// </summary>
		public float tipDynamicFontSize = 0;
		/// <summary>
		/// Maximum value of the slider.
		/// </summary>
		public int max = 20;
		/// <summary>
		/// The maximum allowed value.
		/// </summary>
		public int allowedMax = 20;
		/// <summary>
		/// GUI Style used to draw the vertical slider.
		/// </summary>
		public GUIStyle sliderStyle;
		/// <summary>
		/// GUI Style used to draw the slider thumb.
		/// </summary>
		public GUIStyle thumbStyle;
		/// <summary>
		/// GUI Style used to draw the label.
		/// </summary>
		public GUIStyle labelStyle;
		/// <summary>
		/// GUI Style used to draw the value tip of the slider.
		/// </summary>
		public GUIStyle tipStyle;
		/// <summary>
		/// The new value of the slider.
		/// </summary>
		/// <value>The new value.</value>
		public int newValue { get { return m_newValue; } }
		/// <summary>
		/// Allows custom tooltip to be drawn on slider when the value changes.
		/// </summary>
		/// <value>The custom tip callback.</value>
		public iGUICustomContent customTipCallback;
	#endregion // Public Variables
	#region Private Variables
		/// <summary>
		/// Caches the label height calculated from <see cref="labelHeight"/> and defines if the label should be drawn.
		/// </summary>
		private Rect labelRect;
		/// <summary>
		/// Caches the slider rect left below the label.
		/// </summary>
		private Rect sliderRect;
		/// <summary>
		/// Content of the value tip.
		/// </summary>
		private GUIContent tipContent = new GUIContent();
		/// <summary>
		/// If true, the element will have a label.
		/// </summary>
		private bool hasLabel;
		/// <summary>
		/// The new value after rounding.
		/// </summary>
		private int m_newValue;
		/// <summary>
		/// The slider value.
		/// </summary>
		private int sliderValue;
		/// <summary>
		/// Temporary slider value used to return the returned values from GUI.VerticalSlider.
		/// </summary>
		private float newFloatValue;
		/// <summary>
		/// Temporary slider value used to prevent dragging too small unnecessarily.
		/// </summary>
		private float lastFloatValue;
		/// <summary>
		/// Timer to adjust.
		/// </summary>
		private float tipTimer;
		/// <summary>
		/// Indicates if the slider is dragged.
		/// </summary>
		private bool isPicked;
	#endregion // Private Variables
	#region Virtual Methods
		/// <summary>
		/// Shows a list of observable events in editor.
		/// </summary>
		/// <returns>Event names.</returns>
		public override List<string> getEventNames()
		{
			base.getEventNames();
			eventNames.Add("DragStart");
			eventNames.Add("DragEnd");
			eventNames.Add("ValueChange");
			return eventNames;
		}
		/// <summary>
		/// Called when the element is created. Useful if you want to manipulate inspector variables after creation.
		/// </summary>
		public override void onCreate()
		{
			// DO NOT REMOVE
			base.onCreate();
			// Copy GUI Styles.
			sliderStyle = getCopyStyle(sliderStyle, "verticalSlider");
			thumbStyle = getCopyStyle(thumbStyle, "verticalSliderThumb");
			labelStyle = getCopyStyle(labelStyle, "label");
			// The label sits above a narrow track, so it may overflow sideways instead of being
			// clipped.
			labelStyle.clipping = TextClipping.Overflow;
			labelStyle.alignment = TextAnchor.UpperCenter;
			tipStyle = getCopyStyle(tipStyle, "SliderTip", "Box");

			// Set a 1x1 background as default.
			if (Mathf.Approximately(positionAndSize.x, 0.5f) && Mathf.Approximately(positionAndSize.y, 0.5f) && Mathf.Approximately(positionAndSize.width, 0.5f) && Mathf.Approximately(positionAndSize.height, 0.5f))
			{
				positionAndSize.width = 1f;
				positionAndSize.height = 1f;
			}
		}
		/// <summary>
		/// Called after style changes.
		/// </summary>
		public override void refreshStyle()
		{
			if (sliderStyle != null && sliderStyle.fixedWidth > 0)
			{
				// A skin with a fixed slider width overrides the layout width so the track keeps
				// its shape.
				positionAndSize.width = sliderStyle.fixedWidth;
			}
			setDynamicFontSize(labelDynamicFontSize, tipDynamicFontSize);
		}
		public override void refreshRect()
		{
			base.refreshRect();
			setDynamicFontSize(labelDynamicFontSize, tipDynamicFontSize);
		}
		/// <summary>
		/// Called after the style and the rect of the element is set.
		/// </summary>
		protected override void afterInit()
		{
			//setup the rect.
			if (labelHeight > 0f)
			{
				hasLabel = true;
				labelRect = rect;
				sliderRect = rect;
				float height = labelHeight;
				// A ratio of 1 or less is a fraction of the element height: 0.2 of a 200 high
				// element gives a 40 high label; above 1 it is pixels, as with the default 25.
				if (labelHeight <= 1f)
				{
					height = rect.height * labelHeight;
				}
				int roundedHeight = (int)height;
				labelRect.height = roundedHeight;
				sliderRect.height -= roundedHeight;
				sliderRect.y += roundedHeight;
				// The 4 pixel drop moves only the label text; the slider below was already placed
				// from the unshifted label height.
				labelRect.y += 4;
			}
			else
			{
				hasLabel = false;
				sliderRect = rect;
			}
			
			initActions(onDragStart);
			initActions(onDragEnd);
			initActions(onValueChange);
			
			// The drawn position starts from the stored value so the thumb matches it on the first
			// frame.
			sliderValue = value;
		}
		/// <summary>
		/// Set the value of the slider.
		/// </summary>
		/// <param name="value">New value.</param>
		public void setValue(int value)
		{
			if (this.value != value)
			{
				this.value = value;
				this.m_newValue = value;
				newFloatValue = value;
				sliderValue = value;
				lastFloatValue = value;
				// setValue fires ValueChange even while dragging; setValueSilent is the way to
				// change the value without events.
				executeEvent("ValueChange");
				if (valueChangeCallback != null)
				{
					valueChangeCallback(this);
				}
				executeActions(onValueChange);
			}
		}
		/// <summary>
		/// Set the value of the slider without firing OnValueChange.
		/// </summary>
		/// <param name="value">New value.</param>
		public void setValueSilent(int value)
		{
			if (this.value != value)
			{
				this.value = value;
				this.m_newValue = value;
				newFloatValue = value;
				sliderValue = value;
				lastFloatValue = value;
			}
		}
		/// <summary>
		/// Immediately sets rect position of the element to the newPosition.
		/// </summary>
		/// <param name="newPosition">New position.</param>
		public override void updatePosition(Vector2 newPosition)
		{
			base.updatePosition(newPosition);
			// Moving the element does not recompute labelRect and sliderRect, so they are shifted
			// by the same offset as the base rect.
			updatePositionDiff(animPositionDiff);
		}
		/// <summary>
		/// Offsets the rect position of the element to the position offset.
		/// </summary>
		/// <param name="animPositionDiff">Position offset.</param>
		public override void updatePositionDiff(Vector2 animPositionDiff)
		{
			base.updatePositionDiff(animPositionDiff);

			labelRect.x += animPositionDiff.x;
			labelRect.y += animPositionDiff.y;
			sliderRect.x += animPositionDiff.x;
			sliderRect.y += animPositionDiff.y;
		}
		/// <summary>
		/// Called in OnGUI every frame if the element is enabled.
		/// </summary>
		internal override void draw()
		{
			beforeDraw();

			//Check if dragging starts.
			if(!isPicked)
			{
				// On touch the drag is claimed globally through _draggedElement, so only the
				// slider first touched reacts until the finger lifts.
				if (iGUIRoot.hasTouch && iGUIRoot.touch.phase == TouchPhase.Began && getAbsoluteSliderRect().Contains(iGUIRoot.mousePositionGUI2D))
				{
					iGUIRoot._draggedElement = this;
					isPicked = true;
					executeEvent("DragStart");
					if (dragStartCallback != null)
						dragStartCallback(this);
					executeActions(onDragStart);
				}
				else if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1))
				{
					if (getAbsoluteSliderRect().Contains(iGUIRoot.mousePositionGUI2D))
					{
						isPicked = true;
						executeEvent("DragStart");
						if (dragStartCallback != null)
							dragStartCallback(this);
						executeActions(onDragStart);
					}
				}
			}
			if(hasLabel)
			{
				GUI.Label(labelRect, label, labelStyle);
			}

			// max and min are passed top first, so the largest value is at the top of the track.
			newFloatValue = GUI.VerticalSlider(sliderRect, sliderValue, max, min, sliderStyle, thumbStyle);

			// Read-only sliders, and on touch any slider other than the one being dragged, still
			// draw but throw away the slider's returned value.
			if (readOnly || (iGUIRoot.hasTouch && iGUIRoot._draggedElement != this))
			{
				if(iGUIRoot.realtimeSinceStartup < tipTimer)
				{
					root.drawTooltip();
				}
				base.draw();
				return;
			}
			
			//Round the value to create the sensation of stepping
			m_newValue = Mathf.RoundToInt(newFloatValue);
			
			//Check restricted values
			if (restrictValue)
			{
				if (m_newValue < allowedMin)
				{
					m_newValue = allowedMin;
				}
				if (m_newValue > allowedMax)
				{
					m_newValue = allowedMax;
				}
			}
			// sliderValue is updated before the value compare below, so here the tooltip follows
			// changes of value, not step changes in the thumb.
			sliderValue = m_newValue;

			if(iGUIRoot.realtimeSinceStartup < tipTimer)
			{
				root.drawTooltip();
			}
			
			//Update lastValue according to newValue
			if (lastFloatValue != newFloatValue)
			{
				lastFloatValue = newFloatValue;
			}
			
			//Check events
			if (isPicked)
			{
				if (	(iGUIRoot.hasTouch && (iGUIRoot.touch.phase == TouchPhase.Ended || iGUIRoot.touch.phase == TouchPhase.Canceled))
				    || 	(iGUIRoot.isTouchPlayer && !iGUIRoot.hasTouch)	)
				{
					iGUIRoot._draggedElement = null; //Releasing dragged element anyway.
					isPicked = false;
					executeEvent("DragEnd");
					if (dragEndCallback != null)
						dragEndCallback(this);
					executeActions(onDragEnd);
					if (changeValueOnDragEnd && m_newValue != value)
					{
						value = m_newValue;
						if (!Application.isPlaying)
						{
							// In the editor the value is written but no events or callbacks run.
							return;
						}
						executeEvent("ValueChange");
						if (valueChangeCallback != null)
						{
							valueChangeCallback(this);
						}
						executeActions(onValueChange);
					}
				}
				else if (Input.GetMouseButtonUp(0) || Input.GetMouseButtonUp(1))
				{
					isPicked = false;
					executeEvent("DragEnd");
					if (dragEndCallback != null)
						dragEndCallback(this);
					executeActions(onDragEnd);
					if (changeValueOnDragEnd && m_newValue != value)
					{
						value = m_newValue;
						if (!Application.isPlaying)
						{
							return;
						}
						executeEvent("ValueChange");
						if (valueChangeCallback != null)
						{
							valueChangeCallback(this);
						}
						executeActions(onValueChange);
					}
				}
			}
			
			//call base drawing method
			base.draw();

			//Set actual value
			if(m_newValue != value)
			{
				// With changeValueOnDragEnd set, value lags behind during a drag, so this block
				// and the tooltip run on every frame until release.
				if(!changeValueOnDragEnd)
				{
					value = m_newValue;
					if (!Application.isPlaying)
					{
						return;
					}
					executeEvent("ValueChange");
					if (valueChangeCallback != null)
					{
						valueChangeCallback(this);
					}
					executeActions(onValueChange);
				}

				//fire tool-tip.
				if (valueTipDuration > 0)
				{
					if(customTipCallback == null)
					{
						tipContent.text = m_newValue.ToString();
						root.prepareTooltipFixedLeft(tipContent, getRectCenter(getAbsoluteRectNonScaled()).x);
					}
					else
					{
						root.prepareTooltipFixedLeft(customTipCallback(this), getRectCenter(getAbsoluteRectNonScaled()).x);
					}
					tipTimer = iGUIRoot.realtimeSinceStartup + valueTipDuration;
				}
			}
		}
		/// <summary>
		/// Sets the size of dynamic fonts applied to dynamic text size setting if the dynamic text size setting is enabled through Resize script.
		/// </summary>
		/// <param name="labelFontSize">Radio of label font size to this element's height.</param>
		/// <param name="tipFontSize">Radio of tip font size to this element's height.</param>
		public void setDynamicFontSize(float labelFontSize, float tipFontSize)
		{
			this.labelDynamicFontSize = labelFontSize;
			this.tipDynamicFontSize = tipFontSize;
			if(root.dynamicFontResizing)
			{
				// Font sizes follow the element height: a 200 high slider with a 0.1 ratio gets
				// size 20.
				labelStyle.fontSize = Mathf.RoundToInt(rect.height * labelFontSize);
				tipStyle.fontSize = Mathf.RoundToInt(rect.height * tipFontSize);
			}
			else if(iGUIRoot.isTouchDevice && iGUIRoot.isUnityVersionOver4_0_1 < 1)
			{
				//back compatibility.
				tipStyle.fontSize = 0;
				labelStyle.fontSize = 0;
			}
		}
	#endregion // Virtual Methods
	#region Private Methods
		private Rect getAbsoluteSliderRect()
		{
			Rect res = getAbsoluteRect(); ;
			// The label part is removed from the absolute rect in scaled pixels, so a press on the
			// label does not start a drag.
			res.y += labelRect.height * root.dpiScale;
			res.height -= labelRect.height * root.dpiScale;
			return res;
		}
	#endregion // Private Methods
	}
}
