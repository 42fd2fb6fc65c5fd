/*
 * Opens the King of the Hill leaderboard view for the configured event with the final-leaderboard
 * flag off, logs the transition, then reports true to the finished callback.
 */
using System;
using System.Collections;
using UnityEngine;

public class KingOfTheHillPVPEventController : PVPEventPresentationController
{
	public override void OnEnterPVPEvent(Action<bool> finishedCallback)
	{
		Hashtable transInfo = new Hashtable();
		transInfo.Add("current-game-event", _currentEvent);
		transInfo.Add(LeaderboardKingOfTheHillScreenView.SHOW_FINAL_LEADERBOARD_KEY, false);
		UIC.ShowView<LeaderboardKingOfTheHillScreenView>(transInfo);
		
		this.Log("Transitioning to King of the Hill leaderboard");
		
		finishedCallback?.Invoke(true);
	}
}
