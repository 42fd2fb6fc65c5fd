/*
 * Base for gear slot UI elements that store a slot index, read-only flag and gear id, and raise
 * click and hover callbacks carrying that slot index. Setting GearId or ReadOnly calls the
 * overridable Refresh so subclasses can redraw. A nested keyframe animator scales, fades and
 * rotates one image: call Begin once, then Update each frame until it returns true. Sparkle bursts
 * are spawned as tweened images inside SparkleContainer and removed by CleanupSparkleSystem.
 */
using System;
using UnityEngine;
using iGUI;

public abstract class AnimatedGearSlotElements : Elements 
{ 
	public delegate void SlotEvent(int slotIndex);
	/// <summary>
	/// Each callback receives m_slotIndex so one handler can serve several slots.
	/// </summary>
	protected SlotEvent m_onSlotClicked;
	protected SlotEvent m_onSlotMouseOver;
	protected SlotEvent m_onSlotMouseOut;

	protected int m_slotIndex;
	protected bool m_readOnly;
	protected string m_gearId;

	public abstract bool Highlighted { get; set; }
	public abstract bool IsTapInBounds(Vector2 mousePos);


	protected class BurstAnimation
	{
		public BurstAnimation() {}
		public struct Keyframe
		{
			public float StartScale;
			public float EndScale;
			public float StartOpacity;
			public float EndOpacity;
			public float RotationSpeed;
			public float Duration;
		}

		private float m_currentTime;
		private float m_timeRemaining;
		private int m_keyFrame;

		public Keyframe[] Keyframes { get; set; }
		public iGUIImage Image { get; set; }
		public int CurrentFrame { get { return m_keyFrame; } }

		/// <summary>
		/// Reads Keyframes[0], so at least one keyframe must be set before calling; it resets the
		/// frame index and both timers.
		/// </summary>
		public void Begin()
		{
			Image.enabled = true;
			Image.setRotation(0f);
			Image.setOpacity(Keyframes[0].StartOpacity);
			Image.setScale(Keyframes[0].StartScale);
			m_timeRemaining = Keyframes[0].Duration;
			m_keyFrame = 0;
			m_currentTime = 0f;
		}

		public bool Update()
		{
			Keyframe keyframe = Keyframes[m_keyFrame];
			
			// calculate the current frame's state
			float t = 1 - m_timeRemaining / keyframe.Duration;
			Image.setScale(Mathf.Lerp(keyframe.StartScale, keyframe.EndScale, t));
			Image.setOpacity(Mathf.Lerp(keyframe.StartOpacity, keyframe.EndOpacity, t));
			// m_currentTime only advances while a keyframe rotates and is not reset between
			// keyframes, so the angle carries on from where the previous rotating keyframe
			// stopped.
			if (keyframe.RotationSpeed != 0f)
			{
				Image.setRotation(m_currentTime * keyframe.RotationSpeed);
				m_currentTime += Time.deltaTime;
			}
			m_timeRemaining -= Time.deltaTime;
			
			// Snapping to the end values covers the last frame's lerp, which used a t below 1.
			if (m_timeRemaining <= 0f)
			{
				Image.setScale(keyframe.EndScale);
				Image.setOpacity(keyframe.EndOpacity);
				// move to the next state if necessary
				NextState();
			}
			
			// True only once the final keyframe has run out; the caller should stop calling Update
			// then.
			return m_timeRemaining <= 0f && m_keyFrame >= Keyframes.Length;
		}

		private void NextState()
		{
			// Keeps the index from passing Keyframes.Length.
			if (m_keyFrame == Keyframes.Length)
			{
				return;
			}

			m_keyFrame++;
			if (m_keyFrame < Keyframes.Length)
			{
				m_timeRemaining = Keyframes[m_keyFrame].Duration;
			}
			else
			{
				// Leaving no time remaining makes Update's completion check succeed.
				m_timeRemaining = 0f;
			}
		}
	} // class BurstAnimation

	public iGUIContainer SparkleContainer { get; set; }

	#region public properties

	public int SlotIndex
	{
		get { return m_slotIndex; }
		set { m_slotIndex = value; }
	}

	public SlotEvent OnSlotClicked
	{
		get { return m_onSlotClicked; }
		set { m_onSlotClicked = value; }
	}

	public SlotEvent OnSlotMouseOver
	{
		get { return m_onSlotMouseOver; }
		set { m_onSlotMouseOver = value; }
	}

	public SlotEvent OnSlotMouseOut
	{
		get { return m_onSlotMouseOut; }
		set { m_onSlotMouseOut = value; }
	}
	
	public string GearId
	{
		get { return m_gearId; }
		set
		{
			m_gearId = value;
			Refresh();
		}
	}
	
	public bool ReadOnly
	{
		get { return m_readOnly; }
		set
		{
			m_readOnly = value;
			Refresh();
		}
	}

	#endregion

	#region protected functions

	protected virtual void Refresh() {}

	/// <summary>
	/// Initialize things related to the loot burst fx
	/// </summary>
	protected void InitializeSparkleSystem()
	{
		// Unlike the other sparkle helpers this does not check for null, so SparkleContainer must
		// be assigned first.
		SparkleContainer.setEnabled(true);
	}

	/// <summary>
	/// free up resources from the loot burst fx
	/// </summary>
	protected void CleanupSparkleSystem()
	{
		// Lets cleanup run safely even if no container was ever assigned.
		if (SparkleContainer == null)
		{
			return;
		}
		SparkleContainer.removeAll();
		SparkleContainer.setEnabled(false);
	}
	 
	/// <summary>
	/// create a sparkle burst effect on the gear
	/// </summary>
	/// <param name="count">The amount of sparkles to spawn</param>
	/// <param name="sparkleTime">Life time of each sparkle</param>
	protected void CreateSparkles(int count, float sparkleTime)
	{
		if (SparkleContainer == null)
		{
			return;
		}
		
		for (int i = 0; i < count; i++)
		{
			// center the sparkle on a random position on the gear and give it some random size
			Vector2 position = UnityEngine.Random.insideUnitCircle;
			// insideUnitCircle gives coordinates in [-1, 1], so w falls in [0, 1] and h in [0.75,
			// 0.95]; e.g. (0.4, -0.5) gives w 0.7, h 0.8.
			float w = 0.5f + 0.5f * position.x;
			float h = 0.85f + 0.1f * position.y;
			float size = UnityEngine.Random.Range(0.15f, 0.3f);
			Rect bounds = new Rect(w, h, size, size);

			// create the sparkle
			iGUIImage sparkle = SparkleContainer.addElement<iGUIImage>(bounds);
			sparkle.opacity = UnityEngine.Random.Range(0.65f, 1f);
			sparkle.setAspectRatio(1f);
			ResourceCacheUtil.LoadTextureIntoIGUIImage("tex.Gear_Sparkle", sparkle);
			sparkle.name = "1-sparkle_" + i;
			
			// tween the sparkle outwards towards its final position with some randomness to make each sparkle unique
			Rect offset = new Rect(bounds);
			float xOffset = UnityEngine.Random.Range(-0.35f, 0.35f);
			float yOffset = UnityEngine.Random.Range(-0.90f, 0.90f);
			// Shifting both edges by the same amount moves the rect without changing its size.
			offset.xMin -= xOffset;
			offset.xMax -= xOffset;
			offset.yMin -= yOffset;
			offset.yMax -= yOffset;
			// Each sparkle lives between sparkleTime - 0.25 and sparkleTime, so they do not all
			// vanish together.
			float duration = sparkleTime - UnityEngine.Random.Range(0f, 0.25f);
			sparkle.fadeTo(0f, duration, iTweeniGUI.EaseType.easeOutExpo);
			sparkle.moveTo(offset, duration, iTweeniGUI.EaseType.easeOutExpo);
			sparkle.scaleTo(0f, duration, iTweeniGUI.EaseType.easeOutExpo);
			// Fading, moving, shrinking and spinning share one duration, so each sparkle ends
			// invisible and at zero scale.
			sparkle.rotateBy(960, duration);
		}
	}

	#endregion
} // class AnimatedGearSlotElements
