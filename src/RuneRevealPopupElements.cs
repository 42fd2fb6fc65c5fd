using System;
using UnityEngine;
using System.Collections.Generic;
using iGUI;

/// <summary>
/// Holds the rune reveal popup's elements and stops its coroutines on shutdown.
/// </summary>
public class RuneRevealPopupElements : Elements, ILoggable
{
	[HideInInspector]
	public iGUIContainer
	PopupShapeContainer;
	[HideInInspector]
	public iGUILabel
	TitleLabel;
	[HideInInspector]
	public iGUIScrollView
	RuneScrollArea;
	[HideInInspector]
	public iGUIContainer
	RuneAspectContainer;
	/// <summary>
	/// Alternate navigation rows; which one shows depends on the reveal outcome.
	/// </summary>
	[HideInInspector]
	public iGUIContainer
	NavigationContainerNoChaser;
	[HideInInspector]
	public iGUIContainer
	NavigationContainerWonChaserTBD;
	[HideInInspector]
	public iGUIButton
	BuyAnotherButton;
	[HideInInspector]
	public iGUIButton
	DoneNextButton;
	[HideInInspector]
	public iGUILabel
	InstructionsLabel;
	[HideInInspector]
	public iGUIContainer
	RuneDetailsContainer;
	[HideInInspector]
	public iGUIContainer
	RuneDetailsPositioningContainer;
	[HideInInspector]
	public iGUIButton
	DismissRuneDetailsButton;
	private const float NAVIGATION_FADE_IN_TIME_IN_SECONDS = 1f;

	/// <summary>
	/// Stop all running coroutines.
	/// </summary>
	public override void Shutdown()
	{
		StopAllCoroutines();
		base.Shutdown();
	}

	/// <summary>
	/// Simple class containing a list of reward positions,
	/// indexed by the number of reward types visible at once.
	/// </summary>
	[Serializable]
	public class RewardPositionHelper
	{
		public List<float> rewardPositions;
		public int numberOfRewardTypes = 1;

		/// <summary>
		/// Gets the reward position corresponding to 
		/// a certain number of reward types visible at once.
		/// </summary>
		/// <returns>The position of the reward, or 0 if the index is out of range.</returns>
		/// <param name="index">The index representing the number of reward types.</param>
		public float GetRewardPosition(int index)
		{
			if(index >= 0 && index < rewardPositions.Count)
			{
				return rewardPositions[index];
			}
			else return 0f;
		}
	}
}
