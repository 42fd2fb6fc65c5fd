/*
 * Enters the matchmaking screen state in PVP-event battle mode, carrying the configured event,
 * then reports false to the finished callback.
 */
using System;
using System.Collections;
using UnityEngine;

public class GlobalBannerBasedPVPEventController : PVPEventPresentationController
{
	public override void OnEnterPVPEvent(Action<bool> finishedCallback)
	{
		Hashtable pvpData = new Hashtable();
		pvpData.Add("battleMode", BattleMode.PVP_EVENT);
		pvpData.Add("current-game-event", _currentEvent);
		StateController.Instance.EnterState<BattleMatchmakingScreenState>(pvpData);
		finishedCallback?.Invoke(false);
	}
}
