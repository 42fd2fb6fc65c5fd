/*
 * Decodes a faction bit mask into faction queries. Bit 1 is black, 2 white, 4 red and 8 blue, and
 * 0 means none. The Value setter rebuilds the cached list in that fixed order, which isMulti and
 * AsList read.
 */
using System.Collections.Generic;

public class UnitFactionDO : DomainObject
{
	
	List<UnitFaction> list = new List<UnitFaction>();

	private int _Value; public int Value { get { return _Value; } set { _Value=value; list.Clear(); if(isNone()) list.Add(UnitFaction.NONE); else {if(isBlack()) list.Add(UnitFaction.BLACK); if(isWhite()) list.Add(UnitFaction.WHITE); if(isRed()) list.Add(UnitFaction.RED); if(isBlue()) list.Add(UnitFaction.BLUE);} Change(); } }

	public UnitFactionDO(int value)
	{
		Value = value;
	}

	public bool isNone()
	{
		return _Value == 0;
	}

	public bool isBlack()
	{
		return (1 & _Value) != 0;
	}
	public bool isWhite()
	{
		return (2 & _Value) != 0;
	}
	public bool isRed()
	{
		return (4 & _Value) != 0;
	}
	public bool isBlue()
	{
		return (8 & _Value) != 0;
	}
	public bool isMulti()
	{
		return list.Count > 1;
	}

	public bool SharesAnyFactionWith(UnitFactionDO toCompare){
		return (isBlue() && toCompare.isBlue()) ||
				(isBlack() && toCompare.isBlack()) ||
				(isRed() && toCompare.isRed()) ||
				(isWhite() && toCompare.isWhite());
	}

	/// <summary>
	/// Bit i of flags is set when this unit has bit i and the target has bit i+1. For example, own
	/// 1 and target 2 give flags 1. The first list entry whose enum value overlaps flags is
	/// returned, otherwise NONE.
	/// </summary>
	public UnitFaction getFactionAgainst(UnitFactionDO targetFaction)
	{
		var flags = _Value & (targetFaction.Value >> 1);
		foreach(var val in list)
		{
			if(((int)val & flags) != 0){
				return val;
			}
		}
		return UnitFaction.NONE;
	}

	public List<UnitFaction> AsList()
	{
		return list;
	}
}
