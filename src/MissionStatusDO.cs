/*
 * Keeps the loaded missions in two views: a case-insensitive lookup by ID, and series grouped by
 * mission order value. AddMission fills both views together and ClearMissions empties both
 * together. The queries read these views to return completed, unclaimed or ID-matched missions,
 * and the series in display order. MissionStatusUpdated only forwards a list of changed IDs to
 * subscribers of the event.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MissionStatusDO : DomainObject, ILoggable
{
	public delegate void MissionStatusUpdatedHandler(List<string> updatedMissionIds);

	private Dictionary<string, MissionDO> _missionsByID = new Dictionary<string, MissionDO>();
	private SortedList<int, MissionSeriesDO> _missionsByMissionOrder = new SortedList<int, MissionSeriesDO>();

	/// <summary>
	/// The empty delegate initializer lets MissionStatusUpdated raise the event without a null
	/// check, even when nobody has subscribed.
	/// </summary>
	public event MissionStatusUpdatedHandler MissionStatusUpdatedEvent = delegate{};

	// ------------------------------------------------------------------------
	public MissionStatusDO()
	{
	}

	// ------------------------------------------------------------------------
	public void AddMission(MissionDO mission)
	{
		// Keys are lowercased here and in GetMissionByID, so "Abc" and "abc" count as the same
		// mission. The first one added wins, and a later duplicate is neither indexed nor put in a
		// series.
		if (_missionsByID.ContainsKey(mission.Id.ToLower()))
		{
			this.LogWarning("Domain already has a definition for this mission; this one will be discarded.");
			return;
		}
		_missionsByID.Add(mission.Id.ToLower(), mission);

		MissionSeriesDO missionSeries;
		// Missions that share a MissionOrder value go into one MissionSeriesDO, and the SortedList
		// keeps series ascending by that value. For example, orders 3, 1, 3 give two series: order
		// 1, then order 3 holding two missions.
		if (!_missionsByMissionOrder.TryGetValue(mission.MissionOrder, out missionSeries))
		{
			missionSeries = new MissionSeriesDO();
			_missionsByMissionOrder.Add(mission.MissionOrder, missionSeries);
		}
		missionSeries.AddMission(mission);
	}

    // ------------------------------------------------------------------------
    public void ClearMissions()
    {
        _missionsByID.Clear();
        _missionsByMissionOrder.Clear();
    }

    // ------------------------------------------------------------------------
    public MissionDO GetMissionByID(string missionID)
	{
		MissionDO mission;
		// Returns null when the ID is unknown, because TryGetValue leaves the out value at its
		// default.
		_missionsByID.TryGetValue(missionID.ToLower(), out mission);
		return mission;
	}

    // ------------------------------------------------------------------------
    public List<MissionDO> GetMissionsByIds(List<string> missonsIds)
    {
        List<MissionDO> result = new List<MissionDO>();

        MissionDO missionDO;
        foreach (string missionId in missonsIds)
        {
			missionDO = GetMissionByID(missionId);
			// Unknown IDs are skipped, so the result can be shorter than the input list and
			// follows its order.
			if (missionDO != null)
			{
				result.Add(missionDO);
			}            
        }

        return result;
    }

    // ------------------------------------------------------------------------
    public void MissionStatusUpdated(List<string> updatedMissionIds)
	{
		MissionStatusUpdatedEvent(updatedMissionIds);
	}

	// ------------------------------------------------------------------------
	public List<MissionSeriesDO> GetMissionSeriesByDisplayOrder()
	{
		List<MissionSeriesDO> returnList = new List<MissionSeriesDO>();

		// Two passes run over the ascending series: first those that need collection, then the
		// rest, with each group keeping its mission order. With orders 1, 2, 3 where only 3 needs
		// collection, the result is 3, 1, 2.
		foreach (MissionSeriesDO missionSeries in _missionsByMissionOrder.Values)
		{
			if (missionSeries.NeedsCollection())
			{
				returnList.Add(missionSeries);
			}
		}
	
		foreach (MissionSeriesDO missionSeries in _missionsByMissionOrder.Values)
		{
			if (!missionSeries.NeedsCollection())
			{
				returnList.Add(missionSeries);
			}
		}

		return returnList;
	}

	// ------------------------------------------------------------------------
	public List<MissionDO> GetCompletedMissions()
	{
		List<MissionDO> completedMissions = new List<MissionDO>();

		foreach (MissionDO mission in _missionsByID.Values)
		{
			if (mission.Completed)
				completedMissions.Add(mission);
		}

		return completedMissions;
	}

	// ------------------------------------------------------------------------
	public List<MissionDO> GetUnclaimedMissions(bool includeSeenMissions = true)
	{
		List<MissionDO> unclaimedMissions = new List<MissionDO>();

		foreach (MissionDO mission in _missionsByID.Values)
		{
			// Only completed missions that are not yet claimed qualify, and passing false also
			// drops those already marked seen.
			if (!mission.Claimed && mission.Completed)
			{
				if (includeSeenMissions || !mission.Seen)
				{
					unclaimedMissions.Add(mission);
				}
			}				
		}

		return unclaimedMissions;
	}

	// ------------------------------------------------------------------------
	public void LogMissions()
	{
		// DEBUG...
		Debug.Log("BY ID:");
		foreach (KeyValuePair<string, MissionDO> entry in _missionsByID)
		{
			Debug.Log("\t"+entry.Key + " ---> " + entry.Value.Id);
		}
		Debug.Log("BY MISSION ORDER:");
		foreach (KeyValuePair<int, MissionSeriesDO> entry in _missionsByMissionOrder)
		{
			Debug.Log("\tMission Order="+entry.Key);
			foreach (MissionDO mission in entry.Value.GetMissions())
			{
				Debug.Log("\t\t" + mission.Order +" ---> " + mission.Id);
			}
		}
	}
}
