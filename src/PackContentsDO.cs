/*
 * Lists what an opened pack holds: units, runes, gear, keys and vouchers as lists, tome and potion
 * counts, and whether the pack can be bought again. Setters replace values and call Change(),
 * while lists returned by the getters are live and editing them does not.
 */
using System.Collections.Generic;

public class PackContentsDO : DomainObject
{
	private List<UnitDO> _Units = new List<UnitDO>();
	private List<RuneDO> _Runes = new List<RuneDO>();
	private List<GearDO> _Gear = new List<GearDO>();
	private int _TomeCount;
	private List<Item> _Keys = new List<Item>();
	private List<Item> _Vouchers = new List<Item>();
	private int _PotionCount;
	private bool _CanPurchaseAgain;

	public PackContentsDO()
	{
	}

	public List<UnitDO> Units
	{
		get
		{
			return _Units;
		}
		set
		{
			_Units = value;
			Change();
		}
	}

	public List<RuneDO> Runes
	{
		get
		{
			return _Runes;
		}
		set
		{
			_Runes = value;
			Change();
		}
	}

	public List<GearDO> Gear
	{
		get
		{
			return _Gear;
		}
		set
		{
			_Gear = value;
			Change();
		}
	}

	public int TomeCount
	{
		get
		{
			return _TomeCount;
		}
		set
		{
			_TomeCount = value;
			Change();
		}
	}

	public List<Item> Keys
	{
		get
		{
			return _Keys;
		}
		set
		{
			_Keys = value;
			Change();
		}
	}

	public List<Item> Vouchers
	{
		get
		{
			return _Vouchers;
		}
		set
		{
			_Vouchers = value;
			Change();
		}
	}

	public int PotionCount
	{
		get
		{
			return _PotionCount;
		}
		set
		{
			_PotionCount = value;
			Change();
		}
	}

	public bool CanPurchaseAgain
	{
		get
		{
			return _CanPurchaseAgain;
		}
		set
		{
			_CanPurchaseAgain = value;
			Change();
		}
	}

	/// <summary>
	/// A bare id and quantity pair used for keys and vouchers; its public fields carry no change
	/// notification.
	/// </summary>
	public class Item
	{
		public int Id;
		public int Quantity;
		public Item(int id, int quantity)
		{
			Id = id;
			Quantity = quantity;
		}
	}
}
