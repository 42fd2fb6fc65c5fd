/*
 * Base for PVP event presenters; Configure stores the event that each subclass's OnEnterPVPEvent
 * reads.
 */
using System;
using UnityEngine;

public abstract class PVPEventPresentationController: ElementsController
{
	protected GameEventDO _currentEvent;

	public void Configure(GameEventDO currentEvent)
	{
		_currentEvent = currentEvent;
	}

	public abstract void OnEnterPVPEvent(Action<bool> finishedCallback);
}
