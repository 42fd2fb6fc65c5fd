using System;
using Protos;

// contains a blob of data to transition from whatever is needed to start a battle
public class BattleTransitionInfo : ILoggable
{
	private GameEventDO _pvpEvent;

    public Outcome Outcome;

	public BattleTransitionInfo() { }

	public IQuestMapDO Map { get; set; }

	/// <summary>
	/// Reading this property may swap the stored event for the domain's current one, so two reads
	/// can return different instances.
	/// </summary>
	public GameEventDO PvpEvent
	{
		get
		{
			ValidateCurrentPVPEvent();

			return _pvpEvent;	
		}

		set
		{
			_pvpEvent = value;
		}
	}

	public BattleMode BattleMode { get; set; }

	public BattleScreenView BattleScreen { get; set; }

	public bool MasteredNode { get; set; }

	public bool FirstWin { get; set; }

	public int RetryCount { get; set; }

	private void ValidateCurrentPVPEvent()
	{
		if(_pvpEvent == null)
		{
			return;
		}

		GameEventDO currEvent = Injector.Instance.Get<Domain>().GameEvents.CurrentActiveEvent;
		// With no active event in the domain, the stored event is kept as it is.
		if(currEvent == null)
		{
			// if we don't have a current event active, then this one is probably 
			// our best shot, so let's not try and fix things.
			return;
		}

		if(!currEvent.Id.Equals(_pvpEvent.Id))
		{
			// if this event is not the current event, then it must have ended and we should update the info.
			this.LogError("The PVP Event " + _pvpEvent.TitleKey + " in BattleTransitionInfo has expired.  Replacing with current Pvp Event.");
			// The setter only stores, so this assignment does not re-run the validation.
			PvpEvent = currEvent;
		}
		else if(currEvent.Id.Equals(_pvpEvent.Id) && currEvent != _pvpEvent)
		{
			// if the id matches but the instance is not the same, then we are holding onto an old instance, update it.
			this.LogWarning("We are holding on to an expired instance of " + _pvpEvent.TitleKey + ".  Updating the newer version in the domain.");
			PvpEvent = currEvent;
		}
	}
}
