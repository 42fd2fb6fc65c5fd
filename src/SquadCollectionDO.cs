/*
 * Manages a list of squad slots, of which the first NumberOfUnlockedSquads can be used, tracks
 * which slot is selected and turns squads into protos. SetNumberOfSquadSlots must run first, since
 * the slot list starts unassigned and most members read it. Changes to the unlock count and the
 * selection raise NumberOfSlotsChanged and SelectedSquadChanged. The selected index is saved to
 * LocalPrefs and read back lazily. Slot costs and unlock levels come from the PlayerDO given to
 * the constructor.
 */
using System;
using System.Collections.Generic;

public class SquadCollectionDO : DomainObject
{
	public enum SlotUnlockMethodType
	{
		Initialization,
		Purchase,
		LevelUp
	}

	private List<SquadDO> m_backupSquads = new List<SquadDO>();

	private readonly PlayerDO _player;

	private List<SquadDO> _squads;

	private int _numberOfUnlockedSquads;

	/// <summary>
	/// -1 means not yet loaded; CurrentSquadIndex replaces it with the stored value, default 0, on
	/// first read.
	/// </summary>
	private int _selectedSquadIndex = -1;

	private const string SELECTED_SQUAD_INDEX_KEY = "SELECTED_SQUAD_INDEX_KEY";

	public event Action SelectedSquadChanged;

	public event Action<int, SlotUnlockMethodType> NumberOfSlotsChanged;

	public SquadCollectionDO(PlayerDO player) 
	{
		_player = player;
	}

	public SquadCollectionDO() : this(null) 
	{
	}

	public void SetNumberOfSquadSlots(int numberSquadSlots)
	{
		// Replaces any existing slots with that many empty squads; the unlocked count is left
		// unchanged.
		_squads = new List<SquadDO>(numberSquadSlots);
		for (int i = 0; i < numberSquadSlots; i++)
		{
			_squads.Add(new SquadDO());
		}
	}

	public void BackupSquads()
	{
		m_backupSquads.Clear();
		foreach (SquadDO squadDO in _squads)
		{
			// Copies each squad through the copy constructor, so later edits to the live squads do
			// not reach the backup.
			m_backupSquads.Add(new SquadDO(squadDO));
		}
	}

	public void RestoreSquads()
	{
		_squads.Clear();
		// The live list then holds the backup instances themselves, so edits made after a restore
		// also change the backup until BackupSquads runs again.
		_squads.AddRange(m_backupSquads);
	}

	public int CostOfNextSquadSlot
	{
		get
		{
			if (_player == null || !this.CanUnlockMoreSlots)
			{
				return -1;
			}
			// The unlocked count doubles as the index of the next locked slot: with 2 slots
			// unlocked, entry 2 of SquadSlotCosts is the third slot's price.
			return _player.SquadSlotCosts[_numberOfUnlockedSquads];
		}
	}

	public bool CanUnlockMoreSlots
	{
		get
		{
			return this.NumberOfUnlockedSquads < _squads.Count;
		}
	}

	public int UnlockLevelOfNextSquadSlot
	{
		get
		{
			if (_player == null || !this.CanUnlockMoreSlots)
			{
				return -1;
			}
			return _player.SquadSlotLevels[_numberOfUnlockedSquads];
		}
	}

	public IEnumerable<Protos.Squad> GetSquadProtos()
	{
		List<Protos.Squad> squadProtos = new List<Protos.Squad>();
		for (int i = 0; i < _squads.Count; i++)
		{
			// Null slots are skipped and SquadIndex records the list position, so the emitted
			// indexes can have gaps.
			if (_squads[i] != null)
			{
				Protos.Squad squadProto = _squads[i].GetSquadProto();
				squadProto.SquadIndex = i;
				squadProtos.Add(squadProto);
			}
		}
		return squadProtos;
	}

	public bool IsInAnySquad(UnitDO unit)
	{
		foreach (SquadDO squadDO in _squads)
		{
			if (squadDO != null && squadDO.IsUnitInSquad(unit))
			{
				return true;
			}
		}
		return false;
	}

	public bool IsInAnySquad(UnitDefinitionDO unit)
	{
		foreach (SquadDO squadDO in _squads)
		{
			if (squadDO != null && squadDO.IsUnitInSquad(unit))
			{
				return true;
			}
		}
		return false;
	}

	public void ClearAllCellsInSquads()
	{
		foreach (SquadDO squadDO in _squads)
		{
			if (squadDO != null)
			{
				squadDO.ClearCells();
			}
		}
	}

	public SquadDO GetSquadAtIndex(int index)
	{
		// Passes false, so an out-of-range query returns null without logging a warning.
		return (!this.IsInsideOfSquadBounds(index, false)) ? null : _squads[index];
	}

	public void SetSquadAtIndex(int index, SquadDO squad)
	{
		if (!this.IsInsideOfSquadBounds(index, true))
		{
			return;
		}
		// Change is raised only when a different instance is stored in the slot.
		if (_squads[index] != squad)
		{
			this.Change();
		}
		_squads[index] = squad;
	}

	private bool IsInsideOfSquadBounds(int index, bool assertInBounds = true)
	{
		// Only unlocked slots count as valid, not the whole slot list: with 5 slots and 2
		// unlocked, index 2 is rejected.
		if (index < 0 || index >= this.NumberOfUnlockedSquads)
		{
			if (assertInBounds)
			{
				Log.Warning("Index is out of bounds, " + index, null);
			}
			return false;
		}
		return true;
	}

	public void SelectMainSquad()
	{
		this.SetCurrentSelectedSquad(0);
	}

	public int NumberOfUnlockedSquads
	{
		get
		{
			return this._numberOfUnlockedSquads;
		}
	}

	public SquadDO CurrentSquad
	{
		get
		{
			return (!this.IsInsideOfSquadBounds(this.CurrentSquadIndex, true)) ? null : _squads[this.CurrentSquadIndex];
		}
	}

	public SquadDO MainSquad
	{
		get
		{
			return (!this.IsInsideOfSquadBounds(0, true)) ? null : _squads[0];
		}
	}

	public SquadDO DefenseSquad
	{
		get
		{
			return (!this.IsInsideOfSquadBounds(1, true)) ? null : _squads[1];
		}
	}

	public void SetCurrentSelectedSquad(int clickedIndex)
	{
		if (!this.IsInsideOfSquadBounds(clickedIndex, true))
		{
			return;
		}
		if (clickedIndex == this.CurrentSquadIndex)
		{
			return;
		}
		this.CurrentSquadIndex = clickedIndex;
		// Saves the choice before notifying, so listeners that read CurrentSquadIndex or the
		// stored key see the new value.
		Injector.Instance.Get<LocalPrefs>(null, null).SetInt(SELECTED_SQUAD_INDEX_KEY, this.CurrentSquadIndex, true);
		if (this.SelectedSquadChanged != null)
		{
			this.SelectedSquadChanged();
		}
	}

	public void SetNumberOfUnlockedSquads(int numberOfSquds, SlotUnlockMethodType unlockType)
	{
		// Accepts 0 through the slot count inclusive; the event fires only when the count actually
		// changes.
		if (numberOfSquds < 0 || numberOfSquds > _squads.Count)
		{
			Log.Error("Not able to set the number of unlocked squads to " + numberOfSquds, null);
			return;
		}
		if (this._numberOfUnlockedSquads != numberOfSquds)
		{
			this._numberOfUnlockedSquads = numberOfSquds;
			this.Change();
			if (this.NumberOfSlotsChanged != null)
			{
				this.NumberOfSlotsChanged(numberOfSquds, unlockType);
			}
		}
	}

	public int CurrentSquadIndex
	{
		get
		{
			if (this._selectedSquadIndex == -1)
			{
				this._selectedSquadIndex = Injector.Instance.Get<LocalPrefs>(null, null).GetInt(SELECTED_SQUAD_INDEX_KEY, 0);
			}
			return this._selectedSquadIndex;
		}
		private set
		{
			this._selectedSquadIndex = value;
		}
	}

	public int MaxSquadSlots
	{
		get
		{
			return this._squads.Count;
		}
	}
}
