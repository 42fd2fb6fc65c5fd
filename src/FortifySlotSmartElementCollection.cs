/*
 * Keeps the ordered list of slot elements shown on the Fortify screen, borrowing each element from
 * a pool that the context supplies and handing it back on Clear. SetContext has to come first,
 * because Clear and SetFortifySlots call into that context. SetFortifySlots releases the old
 * elements and takes one new element per table slot, in slot index order. The other members answer
 * queries over that list: lookups by index, unit id or screen point, whether any slot has
 * unconfirmed changes, the summed health and power change those edits would make, and the gem cost
 * of removing every slotted unit.
 */
using System.Collections.Generic;
using UnityEngine;

// This class takes care of the SmartElement management on the Fortify Screen.
public class FortifySlotSmartElementCollection : ILoggable
{
	private IFortifySlotSmartElementCollectionContext _context;
	private readonly List<FortifySlotSmartElements> _smartElements = new List<FortifySlotSmartElements>();

	public FortifySlotSmartElementCollection()
	{
	}

	// This has to be externally set before anything happens.
	public void SetContext(IFortifySlotSmartElementCollectionContext context)
	{
		_context = context;
	}

	// This just updates the content of the SmartElements.
	public void RefreshUI()
	{
		// Just refresh.
		foreach (FortifySlotSmartElements slot in _smartElements)
		{
			if (slot == null)
			{
				continue;
			}

			slot.RefreshUI();
		}
	}

	public void Clear()
	{
		foreach (FortifySlotSmartElements slot in _smartElements)
		{
			if (slot == null)
			{
				continue;
			}

			_context.ReleaseSmartElementToPool(slot);
		}

		_smartElements.Clear();
	}

	public void SetFortifySlots(FortifyTableDO fortifyTable)
	{
		// Releases the previous elements to the pool before building, so a null table leaves the
		// collection empty rather than holding stale slots.
		Clear();

		if (fortifyTable == null)
		{
			return;
		}

		// List order follows slot index, so FindSLotAtIndex(i) and FindIndexForSlot give positions
		// that line up with the table's slots.
		for (int index = 0; index < fortifyTable.NumberOfSlots; index++)
		{
			FortifySlotSmartElements slot = _context.GetSmartElementFromPool();

			// Setup slot.
			slot.SetSlotData(fortifyTable.FindSlotAtIndex(index));

			// Append to list.
			_smartElements.Add(slot);
		}
	}

	public bool HasChanged
	{
		get
		{
			foreach (FortifySlotSmartElements slot in _smartElements)
			{
				if (slot.HasUnconfirmedChanges)
				{
					return true;
				}
			}

			return false;
		}
	}

	public int TotalBonusHealthDelta()
	{
		int total = 0;
		foreach (FortifySlotSmartElements slot in _smartElements)
		{
			// Only slots with pending edits count. For example, a slot going from 10 to 25 bonus
			// health adds 15, and a lowered value adds a negative amount.
			if (slot == null || slot.HasUnconfirmedChanges == false)
			{
				continue;
			}

			total += slot.UnconfirmedBonusSlotHealth - slot.BonusSlotHealth;
		}

		return total;
	}

	public int TotalBonusPowerDelta()
	{
		int total = 0;
		foreach (FortifySlotSmartElements slot in _smartElements)
		{
			if (slot == null || slot.HasUnconfirmedChanges == false)
			{
				continue;
			}

			total += slot.UnconfirmedBonusSlotPower - slot.BonusSlotPower;
		}

		return total;
	}

	public int Count
	{
		get { return _smartElements.Count; }
	}

	public int FindIndexForSlot(FortifySlotSmartElements slot)
	{
		return slot != null ? _smartElements.IndexOf(slot) : -1;
	}

	public FortifySlotSmartElements FindSLotAtIndex(int index)
	{
		return index < 0 || index >= _smartElements.Count ? null : _smartElements[index];
	}

	public bool HasSlotForUnit(string uuid)
	{
		return FindSlotForUnit(uuid) != null;
	}

	public FortifySlotSmartElements FindSlotForUnit(string uuid)
	{
		// Null or empty ids return null at once, without scanning the slots.
		if (string.IsNullOrEmpty(uuid))
		{
			return null;
		}

		foreach (FortifySlotSmartElements element in _smartElements)
		{
			if (element == null)
			{
				continue;
			}

			if (element.CurrentChildUnitId == uuid)
			{
				return element;
			}
		}

		return null;
	}

	public FortifySlotSmartElements FindSlotAtScreenLocation(Vector2 dropPoint)
	{
		foreach (FortifySlotSmartElements slot in _smartElements)
		{
			if (slot.DropLocation.Contains(dropPoint))
			{
				return slot;
			}
		}

		return null;
	}

	/// <summary>
	/// Checks if uuid is already inserted in any slot.
	/// </summary>
	/// <returns><c>true</c>, if the unit is currently in a fortify slot, <c>false</c> otherwise.</returns>
	/// <param name="uuid">Uuid.</param>
	public bool CurrentlyInFortifySlot(string uuid)
	{
		foreach (FortifySlotSmartElements slot in _smartElements)
		{
			if (slot == null)
			{
				continue;
			}

			if (slot.CurrentChildUnitId == uuid)
			{
				return true;
			}
		}

		return false;
	}

	public int TotalUnfortificationCost()
	{
		// Costs are indexed by Rarity minus one, so a unit of rarity 3 adds costs[2]. Slots with
		// no unit add nothing.
		int[] costs = Config.Instance.GetRemoveFortifyGemCostByRarity();
		int total = 0;
		foreach (FortifySlotSmartElements slot in _smartElements)
		{
			if(slot == null)
			{
				continue;
			}

			if(slot.CurrentChildUnitDef == null)
			{
				continue;
			}

			total += costs[slot.CurrentChildUnitDef.Rarity - 1];
		}

		return total;
	}
}
