/*
 * Models one squad: up to three rune UUIDs, unit UUIDs placed on a 2 by 2 grid of cells, and an
 * optional giant unit kept off the grid. Cells are held both in a list and in a map keyed by grid
 * position, and AddCell, RemoveCell and SwapCells keep the two in step. A squad is built empty,
 * copied from another squad, or rebuilt from a proto, and GetSquadProto writes one back. Rune and
 * unit lookups use this._domain when set, otherwise the injected Domain.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SquadDO : DomainObject
{
	public const int MAX_NUM_RUNES = 3;

	/// <summary>
	/// With all four grid cells filled plus a giant, NumberOfUnitsInSquad reaches this value.
	/// </summary>
	public const int MAX_NUM_UNITS = 5;

	// The formation screen names the unit cap MAXIMUM_SQUAD_SIZE.
	public const int MAXIMUM_SQUAD_SIZE = MAX_NUM_UNITS;

	public const int UNITS_WIDTH = 2;

	public const int UNITS_HEIGHT = 2;

	private readonly List<string> _activeRunes = new List<string>();

	private readonly List<SquadCellDO> _cells = new List<SquadCellDO>();

	/// <summary>
	/// Mirrors _cells keyed by (x, y), so GetUnitAtLocation and SwapCells find the unit at a
	/// position without scanning the list.
	/// </summary>
	private readonly Dictionary<Vector2, SquadCellDO> _cellMap = new Dictionary<Vector2, SquadCellDO>();

	private List<Protos.Difficulty> _RelativeDifficulty = new List<Protos.Difficulty>();

	private string _GiantUnitId;

	private string _Id;

	private bool _prestigeRuneUnlocked;

	public SquadDO()
	{
	}

	/// <summary>
	/// Copies the rune UUIDs, new cell objects with the same UUID and coordinates, and the giant
	/// unit id; the cells go through AddCell, so the map is rebuilt as well.
	/// </summary>
	public SquadDO(SquadDO copy)
	{
		foreach (string item in copy._activeRunes)
		{
			this._activeRunes.Add(item);
		}
		foreach (SquadCellDO cell in copy._cells)
		{
			this.AddCell(new SquadCellDO
			{
				UUID = cell.UUID,
				x = cell.x,
				y = cell.y
			});
		}
		this.GiantUnitId = copy.GiantUnitId;
	}

	public SquadDO(Protos.Squad squad, RosterDO roster, RunesDO inventory)
	{
		foreach (string uuid in squad.RuneId)
		{
			// Runes missing from the inventory and units missing from the roster are logged and
			// skipped, so the rest of the squad still loads.
			if (inventory.ContainsRune(uuid))
			{
				this.AddRuneToSquad(uuid);
			}
			else
			{
				Debug.LogWarning("Could not find squad rune " + uuid + " in the inventory. Squad rune ignored.");
			}
		}
		foreach (Protos.SquadCell squadCell in squad.Cell)
		{
			if (roster.containsUnit(squadCell.UnitId))
			{
				this.AddCell(new SquadCellDO
				{
					UUID = squadCell.UnitId,
					x = squadCell.X,
					y = squadCell.Y
				});
			}
			else
			{
				Debug.LogWarning("Could not find squad unit " + squadCell.UnitId + " in the roster. Squad unit ignored.");
			}
		}
		this.GiantUnitId = squad.GiantUnitId;
		this.PrestigeRuneUnlocked = squad.PrestigeRuneUnlocked;
	}

	public static int ToPosition(int x, int y)
	{
		// Packs a grid cell into 0 to 3 as y + 2x: (1, 0) gives 2, and ToX(2) = (2 − 0) / 2 = 1
		// with ToY(2) = 0 reverses it. Input outside the grid gives -1.
		return (x >= 0 && x < UNITS_WIDTH && y >= 0 && y < UNITS_HEIGHT) ? (y + x * 2) : -1;
	}

	public static int ToX(int position)
	{
		return (position < 0 || position >= 4) ? -1 : ((position - ToY(position)) / 2);
	}

	public static int ToY(int position)
	{
		return (position < 0 || position >= 4) ? -1 : (position % 2);
	}

	public bool IsRuneActivated(string uuid)
	{
		return this._activeRunes.Contains(uuid);
	}

	public bool IsRuneActivated(RuneDO rune)
	{
		return this.IsRuneActivated(rune.UUID);
	}

	public bool AddRuneToSquad(string uuid)
	{
		// A duplicate UUID or a fourth rune is refused by returning false rather than throwing.
		if (_activeRunes.Contains(uuid))
		{
			return false;
		}
		if (_activeRunes.Count >= MAX_NUM_RUNES)
		{
			return false;
		}
		_activeRunes.Add(uuid);
		return true;
	}

	public bool RemoveRuneFromSquad(string uuid)
	{
		return this._activeRunes.Remove(uuid);
	}

	private void RemoveExpiredSquadRunes()
	{
		// UUIDs are gathered first and removed after the loop, since removing from _activeRunes
		// while enumerating it would throw.
		List<string> expiredRunes = new List<string>();
		foreach (string runeUuid in this._activeRunes)
		{
			RuneDO runeDO = (this._domain != null) ? this._domain.Runes.GetRuneByUuid(runeUuid) : Injector.Instance.Get<Domain>(null, null).Runes.GetRuneByUuid(runeUuid);
			// A rune that is no longer in the inventory is treated the same as an expired one.
			if (runeDO == null || runeDO.IsExpired)
			{
				expiredRunes.Add(runeUuid);
			}
		}
		foreach (string uuid in expiredRunes)
		{
			this.RemoveRuneFromSquad(uuid);
		}
	}

	public List<string> Runes
	{
		get
		{
			// Reading Runes removes expired runes from the squad as a side effect and returns a
			// copy; GetSquadProto reads _activeRunes directly without this pruning.
			this.RemoveExpiredSquadRunes();
			return new List<string>(_activeRunes);
		}
	}

	public bool IsUnitInSquad(string uuid)
	{
		if (!string.IsNullOrEmpty(this.GiantUnitId) && uuid == this.GiantUnitId)
		{
			return true;
		}
		foreach (SquadCellDO squadCellDO in this._cells)
		{
			if (!string.IsNullOrEmpty(squadCellDO.UUID) && uuid == squadCellDO.UUID)
			{
				return true;
			}
		}
		return false;
	}

	public bool IsUnitInSquad(UnitDO unit)
	{
		return this.IsUnitInSquad(unit.UUID);
	}

	/// <summary>
	/// Matches by unit definition Id, so any unit of the same kind as a squad member counts, not
	/// only that exact unit.
	/// </summary>
	public bool IsUnitInSquad(UnitDefinitionDO unit)
	{
		if (!string.IsNullOrEmpty(this.GiantUnitId))
		{
			UnitDefinitionDO unitDef = ((this._domain != null) ? this._domain : Injector.Instance.Get<Domain>(null, null)).Roster.GetUnitByUuid(this.GiantUnitId).UnitDef;
			if (unit.Id == unitDef.Id)
			{
				return true;
			}
		}
		foreach (SquadCellDO squadCellDO in this._cells)
		{
			if (!string.IsNullOrEmpty(squadCellDO.UUID))
			{
				UnitDefinitionDO unitDef2 = ((this._domain != null) ? this._domain : Injector.Instance.Get<Domain>(null, null)).Roster.GetUnitByUuid(squadCellDO.UUID).UnitDef;
				if (unit.Id == unitDef2.Id)
				{
					return true;
				}
			}
		}
		return false;
	}

	public bool RemoveUnitFromSquad(string uuid)
	{
		if (string.IsNullOrEmpty(uuid))
		{
			return false;
		}
		SquadCellDO squadCellDO = null;
		foreach (SquadCellDO squadCellDO2 in this._cells)
		{
			if (squadCellDO2.UUID == uuid)
			{
				squadCellDO = squadCellDO2;
				break;
			}
		}
		// Grid cells are searched before the giant; a giant match clears the giant id to an empty
		// string.
		if (squadCellDO != null)
		{
			this.RemoveCell(squadCellDO);
			return true;
		}
		if (!string.IsNullOrEmpty(this.GiantUnitId) && this.GiantUnitId == uuid)
		{
			this.GiantUnitId = string.Empty;
			return true;
		}
		return false;
	}

	public int NumberOfUnitsInSquad
	{
		get
		{
			int count = 0;
			foreach (SquadCellDO squadCellDO in this._cells)
			{
				if (!string.IsNullOrEmpty(squadCellDO.UUID))
				{
					count++;
				}
			}
			if (!string.IsNullOrEmpty(this.GiantUnitId))
			{
				count++;
			}
			return count;
		}
	}

	public bool IsEmpty
	{
		get
		{
			return this.NumberOfUnitsInSquad == 0;
		}
	}

	public List<Protos.Difficulty> RelativeDifficulty
	{
		get
		{
			return _RelativeDifficulty;
		}
		set
		{
			_RelativeDifficulty = value;
			this.Change();
		}
	}

	public string GiantUnitId
	{
		get
		{
			return this._GiantUnitId;
		}
		set
		{
			this._GiantUnitId = value;
			this.Change();
		}
	}

	public string Id
	{
		get
		{
			return this._Id;
		}
		set
		{
			this._Id = value;
			this.Change();
		}
	}

	public bool PrestigeRuneUnlocked
	{
		get
		{
			return this._prestigeRuneUnlocked;
		}
		set
		{
			this._prestigeRuneUnlocked = value;
		}
	}

	public List<SquadCellDO> Cells
	{
		get
		{
			return new List<SquadCellDO>(_cells);
		}
	}

	public IEnumerable<string> UnitUUIDs
	{
		get
		{
			List<string> list = new List<string>();
			foreach (SquadCellDO squadCellDO in this.Cells)
			{
				if (squadCellDO != null && !string.IsNullOrEmpty(squadCellDO.UUID))
				{
					list.Add(squadCellDO.UUID);
				}
			}
			if (!string.IsNullOrEmpty(this.GiantUnitId))
			{
				list.Add(this.GiantUnitId);
			}
			return list;
		}
	}

	public string GetUnitAtLocation(int x, int y)
	{
		SquadCellDO squadCellDO;
		// An empty position returns an empty string rather than null.
		this._cellMap.TryGetValue(new Vector2((float)x, (float)y), out squadCellDO);
		return (squadCellDO == null) ? string.Empty : squadCellDO.UUID;
	}

	public SquadCellDO GetSquadCellForUnitUuid(string uuid)
	{
		foreach (SquadCellDO squadCellDO in this._cells)
		{
			if (squadCellDO.UUID.Equals(uuid))
			{
				return squadCellDO;
			}
		}
		return null;
	}

	public void ClearCells()
	{
		this._cells.Clear();
		this._cellMap.Clear();
	}

	public bool AddCell(SquadCellDO cell)
	{
		// A UUID already in some cell, or a position outside the grid, is refused. The position
		// must also be free, because Dictionary.Add on _cellMap throws for a key that is already
		// present.
		if (!NotDuplicateUnitUUID(cell))
		{
			Debug.LogWarning("Invalid cell UUID, returning.");
			return false;
		}
		if (!this.ValidCellLocation(cell))
		{
			Debug.LogWarning("Invalid cell location, returning.");
			return false;
		}
		Vector2 key = new Vector2((float)cell.x, (float)cell.y);
		this._cells.Add(cell);
		this._cellMap.Add(key, cell);
		this.Change();
		return true;
	}

	public bool RemoveCell(SquadCellDO cell)
	{
		// Inverted check: removal goes ahead only when some cell already holds this UUID.
		if (NotDuplicateUnitUUID(cell))
		{
			return false;
		}
		if (!this.ValidCellLocation(cell))
		{
			return false;
		}
		Vector2 key = new Vector2((float)cell.x, (float)cell.y);
		SquadCellDO squadCellDO;
		if (!this._cellMap.TryGetValue(key, out squadCellDO))
		{
			return false;
		}
		// The passed object is removed from the list by reference, while the map entry is removed
		// by its position.
		this._cells.Remove(cell);
		this._cellMap.Remove(key);
		this.Change();
		return true;
	}

	public bool SwapCells(SquadCellDO cellA, SquadCellDO cellB)
	{
		if (cellA.UUID == cellB.UUID)
		{
			return false;
		}
		if (!this.ValidCellLocation(cellA) || !this.ValidCellLocation(cellB))
		{
			return false;
		}
		Vector2 key = new Vector2((float)cellA.x, (float)cellA.y);
		SquadCellDO squadCellDO;
		// Both positions must be occupied. The occupants are found by the coordinates of the
		// passed cells, then their map entries and x/y values are swapped so the list and the map
		// still agree.
		if (!this._cellMap.TryGetValue(key, out squadCellDO))
		{
			return false;
		}
		Vector2 key2 = new Vector2((float)cellB.x, (float)cellB.y);
		SquadCellDO squadCellDO2;
		if (!this._cellMap.TryGetValue(key2, out squadCellDO2))
		{
			return false;
		}
		this._cellMap[key] = squadCellDO2;
		this._cellMap[key2] = squadCellDO;
		var swapX = squadCellDO.x;
		var swapY = squadCellDO.y;
		squadCellDO.x = squadCellDO2.x;
		squadCellDO.y = squadCellDO2.y;
		squadCellDO2.x = swapX;
		squadCellDO2.y = swapY;
		this.Change();
		return true;
	}

	private bool ValidCellLocation(SquadCellDO cell)
	{
		return cell.x >= 0 && cell.x < UNITS_WIDTH && (cell.y >= 0 && cell.y < UNITS_HEIGHT);
	}

	private bool NotDuplicateUnitUUID(SquadCellDO cell)
	{
		foreach (SquadCellDO squadCellDO in this._cells)
		{
			if (squadCellDO.UUID.Equals(cell.UUID))
			{
				return false;
			}
		}
		return true;
	}

	public Protos.Squad GetSquadProto()
	{
		Protos.Squad squad = new Protos.Squad();
		foreach (SquadCellDO squadCellDO in this.Cells)
		{
			squad.Cell.Add(new Protos.SquadCell
			{
				UnitId = squadCellDO.UUID,
				X = squadCellDO.x,
				Y = squadCellDO.y
			});
		}
		foreach (string item in this._activeRunes)
		{
			squad.RuneId.Add(item);
		}
		squad.GiantUnitId = this.GiantUnitId;
		return squad;
	}
}
