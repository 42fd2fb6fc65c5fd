/*
 * Keeps a series of missions sorted by their Order value and works out the series state from their
 * Completed and Claimed flags, such as which mission is current and whether any reward is waiting
 * to be collected.
 */
using System.Collections.Generic;

public class MissionSeriesDO : DomainObject {

	private SortedList<int, MissionDO> _groupedMissions = new SortedList<int, MissionDO>();

	public MissionSeriesDO() {}

	public void AddMission( MissionDO mission ) {
		// SortedList rejects duplicate keys, so adding a second mission with the same Order throws
		// ArgumentException.
		_groupedMissions.Add(mission.Order, mission);
	}

	public List<MissionDO> GetMissions() {
		return new List<MissionDO>(_groupedMissions.Values);
	}

	public int NumberOfMissionsClaimed() {
		int rtn = 0;
		foreach( var mission in _groupedMissions.Values ) {
			if ( mission.Claimed ) {
				rtn++;
			}
		}
		return rtn;
	}

	public bool IsSingleMission() {
		return _groupedMissions.Count == 1;
	}

	/// <summary>
	/// An empty series counts as completed, because no mission fails the check.
	/// </summary>
	public bool IsCompleted() {
		foreach( var mission in _groupedMissions.Values ) {
			if ( !mission.Completed ) {
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Returns the 'current' mission that the user can make progress on.
	/// Returns null if the user has finished all mission rewards.
	/// </summary>
	public MissionDO CurrentMission() {
		foreach( var mission in _groupedMissions.Values ) {
			if ( !mission.Claimed ) {
				return mission;
			}
		}

		// When every mission is claimed, this returns the mission with the highest Order; null
		// comes back only for an empty series.
		if ( _groupedMissions.Count > 0 ) {
			return _groupedMissions.Values[ _groupedMissions.Count - 1 ];
		}
		return null;
	}

	public bool NeedsCollection() {
		foreach( var mission in _groupedMissions.Values ) {
			if ( mission.Completed && !mission.Claimed ) {
				return true;
			}
		}
		return false;
	}

	public int GetMissionOrder() {
		// Reads MissionOrder from the mission with the lowest Order; -1 marks an empty series.
		if ( _groupedMissions.Count > 0 ) {
			return _groupedMissions.Values[0].MissionOrder;
		}
		return -1;
	}
	
}
