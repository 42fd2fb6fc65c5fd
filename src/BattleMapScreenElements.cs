/*
 * Drives the battle map screen. It forwards map node data and show/hide requests to two child
 * element groups, the node details and the node rewards. It also fades the previous-map and
 * next-map indicators in and out, and makes them pulse. The fade direction setters only start a
 * fade. Update then steps each active fade every frame until it finishes and sets the direction
 * back to NONE. While either indicator is visible, Update scales both indicators with a shared
 * sine pulse.
 */
using UnityEngine;
using iGUI;

public class BattleMapScreenElements : Elements {
	/// <summary>
	/// Private serialized fields expose the two child groups as read-only properties. The Set and
	/// Toggle methods below pass their arguments straight to these groups.
	/// </summary>
	[SerializeField]
	private MapNodeDetailsElements _mapNodeDetails;
	public MapNodeDetailsElements MapNodeDetails { get { return _mapNodeDetails; } }
	[SerializeField]
	private MapNodeRewardsElements _mapNodeRewards;
	public MapNodeRewardsElements MapNodeRewards { get { return _mapNodeRewards; } }
	
	public void SetMapNodeDetails(IQuestMapDO status, IQuestMapNodeDO node)
	{
		_mapNodeDetails.SetData( status, node );
	}
	
	public void SetMapNodeRewards(IQuestMapNodeRewardsDO rewards )
	{
		_mapNodeRewards.SetData( rewards );
	}
	
	public void ToggleMapNodeDetails( bool display )
	{
		_mapNodeDetails.ToggleDisplay( display );
	}
	
	public void ToggleMapNodeRewards( bool display )
	{
		_mapNodeRewards.ToggleDisplay( display );
	}
	
	/// <summary>
	/// Sets the fade duration in seconds. Update also uses it as the amplitude of the scale pulse,
	/// so changing it changes both the fade speed and the pulse size.
	/// </summary>
	private const float MAP_INDICATOR_FADE_TIME = 0.25f;
	private const float MAX_OPACITY = 1f;
	private const float MIN_OPACITY = 0f;
	
	/// <summary>
	/// A non-null easing means a fade is in progress. Update advances it and sets it back to null
	/// when it finishes.
	/// </summary>
	private Easing _previousMapOpacityEasing;
	private Easing _nextMapOpacityEasing;
	
	private FadeDirection _previousMapFadeDirection;
	public FadeDirection PreviousMapIndicatorFadeDirection
	{
		get{ return _previousMapFadeDirection; }
		set
		{
			// The setter ignores a request for the direction already set. It also ignores every
			// request once the FTUE state is Complete; a fade already running still finishes in
			// Update.
			if(value == _previousMapFadeDirection || FTUEManager.Instance.FtueState == FTUEManager.FTUEState.Complete)
				return;
			switch(value)
			{
			case FadeDirection.UP:
				// A fade up starts only below full opacity. If the indicator is already at 1, the
				// stored direction stays as it was. For example, at opacity 0.4 this eases from
				// 0.4 to 1 over 0.25 seconds.
				if(PreviousMapIndicatorContainer.opacity < MAX_OPACITY)
				{
					_previousMapFadeDirection = value;
					_previousMapOpacityEasing = new Easing( MAP_INDICATOR_FADE_TIME, PreviousMapIndicatorContainer.opacity, MAX_OPACITY );
				}
				break;
			case FadeDirection.DOWN:
				if(PreviousMapIndicatorContainer.opacity > MIN_OPACITY )
				{
					_previousMapFadeDirection = value;
					_previousMapOpacityEasing = new Easing( MAP_INDICATOR_FADE_TIME, PreviousMapIndicatorContainer.opacity, MIN_OPACITY );
				}
				break;
			// Any other direction, such as NONE, drops the running easing and leaves the opacity
			// wherever it currently is.
			default:
				_previousMapFadeDirection = value;
				_previousMapOpacityEasing = null;
				break;
			}
		}
	}
	
	[HideInInspector]
	public iGUIContainer
	MainContainer;
	[HideInInspector]
	public iGUIButton
	BMGoButton;
	[HideInInspector]
	public iGUIButton
	InfoButton;
	[HideInInspector]
	public iGUIButton
	ToggleMapsButton;
	[HideInInspector]
	public iGUIContainer
	BottomButtonsContainer;
	[HideInInspector]
	public iGUILabel
	MapButtonLabel;
	[HideInInspector]
	public iGUILabel
	CallToActionTextLabel;
	[HideInInspector]
	public iGUILabel
	CallToActionTitleLabel;
	[HideInInspector]
	public iGUIImage
	CallToActionIcon;
	[HideInInspector]
	public iGUIImage
	BMGSFtueScrim;
	[HideInInspector]
	public iGUIContainer
	CallToActionTextContainer;
	[HideInInspector]
	public iGUIListBox
	MapSelectListBox;
	[HideInInspector]
	public iGUIFloatHorizontalSlider
	MapSelect_HorizontalSlider;
	[HideInInspector]
	public iGUIButton
	MapSelect_LeftScrollButton;
	[HideInInspector]
	public iGUIButton
	MapSelect_RightScrollButton;
	[HideInInspector]
	public iGUIContainer
	MapsContainer;
	[HideInInspector]
	public iGUIContainer
	IndicatorMovementContainer;
	[HideInInspector]
	public iGUIContainer
	NextMapIndicatorContainer;
	[HideInInspector]
	public iGUIContainer
	PreviousMapIndicatorContainer;
	/// <summary>
	/// Counts the seconds that either indicator has been visible. Update sets it back to 0 once
	/// both indicators are fully transparent, so the next pulse starts again from scale 1.
	/// </summary>
	private float _mapIndicatorScaleTimer;
	private FadeDirection _nextMapFadeDirection;
	public FadeDirection NextMapIndicatorFadeDirection
	{
		get{ return _nextMapFadeDirection; }
		set
		{
			// Follows the same rules as the previous-map setter: a repeated value is ignored,
			// changes stop once the FTUE is Complete, UP works only below 1, DOWN only above 0,
			// and any other value cancels the fade.
			if(value == _nextMapFadeDirection || FTUEManager.Instance.FtueState == FTUEManager.FTUEState.Complete)
				return;
			switch(value)
			{
			case FadeDirection.UP:
				if(NextMapIndicatorContainer.opacity < MAX_OPACITY)
				{
					_nextMapFadeDirection = value;
					_nextMapOpacityEasing = new Easing( MAP_INDICATOR_FADE_TIME, NextMapIndicatorContainer.opacity, MAX_OPACITY  );
				}
				break;
			case FadeDirection.DOWN:
				if(NextMapIndicatorContainer.opacity > MIN_OPACITY )
				{
					_nextMapFadeDirection = value;
					_nextMapOpacityEasing = new Easing( MAP_INDICATOR_FADE_TIME, NextMapIndicatorContainer.opacity, MIN_OPACITY );
				}
				break;
				default:
				_nextMapFadeDirection = value;
				_nextMapOpacityEasing = null;
				break;
			}
		}
	}
	
	/// <summary>
	/// Steps each active easing by the frame's delta time and applies the returned opacity to its
	/// container.
	/// </summary>
	private void Update()
	{
		if(_previousMapOpacityEasing != null)
		{
			PreviousMapIndicatorContainer.setOpacity(_previousMapOpacityEasing.Ease(Time.deltaTime) );
			if(_previousMapOpacityEasing.Finished())
			{
				// The direction must go back to NONE here, because the setter rejects a value
				// equal to the current one; without this, the same direction could never be
				// requested again.
				_previousMapFadeDirection = FadeDirection.NONE;
				_previousMapOpacityEasing = null;
			}
		}
		if(_nextMapOpacityEasing != null)
		{
			NextMapIndicatorContainer.setOpacity(_nextMapOpacityEasing.Ease(Time.deltaTime));
			if(_nextMapOpacityEasing.Finished())
			{
				_nextMapFadeDirection = FadeDirection.NONE;
				_nextMapOpacityEasing = null;
			}
		}
		
		// Scale is sin(timer) times 0.25, plus 1, so it swings between 0.75 and 1.25. For example,
		// at a timer of about 1.57 seconds the scale is 1.25. Both indicators get the same scale,
		// even if only one of them is visible.
		if(NextMapIndicatorContainer.opacity > MIN_OPACITY || PreviousMapIndicatorContainer.opacity > MIN_OPACITY)
		{
			_mapIndicatorScaleTimer += Time.deltaTime;
			Vector2 scale = Vector2.one * (Mathf.Sin(_mapIndicatorScaleTimer) * MAP_INDICATOR_FADE_TIME + 1 );
			NextMapIndicatorContainer.setScale( scale );
			PreviousMapIndicatorContainer.setScale( scale );
		}
		else if(_mapIndicatorScaleTimer > 0)
		{
			_mapIndicatorScaleTimer = 0;
		}
	}
}
