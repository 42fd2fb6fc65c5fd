/*
 * Tracks progress through an ordered list of map statuses: the current step, the next unfinished
 * map and the highest completed step. CurrentMapStep counts from 1, while HighestUnlockedMapStep
 * is an index from 0. CurrentMap and HighestUnlockedMap index into the list and need it to hold at
 * least one map.
 */
using System.Collections.Generic;
using UnityEngine;

public class PVEStatusDO : DomainObject
{
	private List<MapStatusDO> _MapStatuses = new List<MapStatusDO>();
	private int _CurrentMapStep;
	private int _LastCompletedStep;

	public PVEStatusDO()
	{
	}

	public List<MapStatusDO> MapStatuses
	{
		get
		{
			return _MapStatuses;
		}
		set
		{
			_MapStatuses = value;
			Change();
		}
	}
	
	public MapStatusDO GetMapById(string mapID)
	{
		return (_MapStatuses == null) ? null : _MapStatuses.Find(map => { return map.Id.Equals(mapID); });
	}

	/// <summary>
	/// Clamps the stored step into 1..Count and keeps the clamped value, without calling Change().
	/// With 5 maps, step 0 becomes 1 and returns index 0, and step 7 becomes 5 and returns index 4;
	/// an empty list throws.
	/// </summary>
	public MapStatusDO CurrentMap
	{
		get
		{
			if (_CurrentMapStep < 1)
			{
				_CurrentMapStep = 1;
			}
			else if (_CurrentMapStep > _MapStatuses.Count)
			{
				_CurrentMapStep = _MapStatuses.Count;
			}

			return _MapStatuses[_CurrentMapStep-1]; 
		}
	}

	public int CurrentMapStep
	{
		get
		{
			return _CurrentMapStep;
		}
		set
		{
			_CurrentMapStep = value;
			Change();
		}
	}

	/// <summary>
	/// Returns the first map not yet completed, or the last map once all are done.
	/// </summary>
	public MapStatusDO HighestUnlockedMap
	{
		get
		{
			foreach (MapStatusDO map in _MapStatuses)
			{
				if (!map.Completed)
					return map;
			}
			return _MapStatuses[_MapStatuses.Count - 1];
		}
	}

	//uses zero index, so don't use to show UI
	public int HighestUnlockedMapStep
	{
		get
		{
			for (int i = 0; i < _MapStatuses.Count; i++)
			{
				if (!_MapStatuses[i].Completed)
					return i;
			}
			// With no maps this returns -1.
			return _MapStatuses.Count - 1;
		}
	}

	/// <summary>
	/// A node progression the battle map still has to animate: the node completion screen sets it,
	/// the map clears it once played.
	/// </summary>
	public bool PendingProgressAnimation { get; set; }

	public int LastCompletedStep
	{
		set
		{
			_LastCompletedStep = value;
			Change();
		}
	}

	/// <summary>
	/// The stored value is used only while the list is empty. Otherwise the result is the highest
	/// Step among completed maps, or 0 if none is completed. For example, steps 1 and 2 completed
	/// with step 3 open gives 2.
	/// </summary>
	public int GetLastCompletedStep()
	{
		if (_MapStatuses.Count == 0)
		{
			return _LastCompletedStep;
		}
		int step = 0;
		foreach (MapStatusDO map in _MapStatuses)
		{
			if (map.Completed)
				step = Mathf.Max(step, map.Step);
		}
		return step;
	}
}
