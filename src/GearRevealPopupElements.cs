/*
 * Holds the widget references for a gear reveal popup. Shutdown stops any running coroutines on
 * this object before the base shutdown runs. A serializable helper looks up reward positions by
 * index.
 */
using System.Collections.Generic;

using iGUI;

using UnityEngine;


using Object = UnityEngine.Object;

public class GearRevealPopupElements : Elements, ILoggable
{
	[HideInInspector] public iGUIContainer PopupShapeContainer;
	[HideInInspector] public iGUILabel TitleLabel;
	[HideInInspector] public iGUIScrollView GearScrollArea;
	[HideInInspector] public iGUIContainer GearAspectContainer;

	[HideInInspector] public iGUIContainer NavigationContainerNoChaser;
	[HideInInspector] public iGUIContainer NavigationContainerWonChaserTBD;
	[HideInInspector] public iGUIButton BuyAnotherButton;
	[HideInInspector] public iGUIButton DoneNextButton;
	[HideInInspector] public iGUILabel InstructionsLabel;

	[HideInInspector] public iGUIContainer GearDetailsContainer;
	[HideInInspector] public iGUIContainer GearDetailsPositioningContainer;
	[HideInInspector] public iGUIButton DismissGearDetailsButton;

	private const float NAVIGATION_FADE_IN_TIME_IN_SECONDS = 1f;

	/// <summary>
	/// Coroutines are stopped first, so none of them keeps running against widgets the base
	/// shutdown takes down.
	/// </summary>
	public override void Shutdown()
	{
		StopAllCoroutines();
		
		base.Shutdown();
	}

	[System.Serializable]
	public class RewardPositionHelper
	{
		public List<float> rewardPositions;
		public int numberOfRewardTypes = 1;

		/// <summary>
		/// Indexes outside the list return 0, so index 5 with three positions gives 0 rather than
		/// throwing.
		/// </summary>
		public float GetRewardPosition(int index)
		{
			if (index >= 0 && index < rewardPositions.Count)
			{
				return rewardPositions[index];
			}

			return 0;
		}
	}
}
