/*
 * Wraps an equipped rune from the protobuf message as a read-only rune view. It also tracks which
 * units use the rune and keeps their thumbnail images as icons.
 */
using System;
using System.Collections.Generic;

using Protos;

public class UnitRuneDO :  DomainObject, IRuneDO
{
	public UnitRuneDO (UnitEquippedRune rune)
	{
		// The buff type also forms DefinitionId and UUID, so two runes with the same buff type
		// share an id. The icon is trimmed of surrounding whitespace.
		_buffType = rune.BuffType;
		_buffValue = rune.BuffValue;
		_icon = rune.Icon;
		_buffTypeIcon = rune.BuffTypeIcon.Trim();
		_thumbIcons = new List<string>();
		_units = new List<UnitDO>();

	}

	private string _buffType; public string BuffType { get { return _buffType; } }
	/// <summary>
	/// The localized string found under the key is itself used as the format pattern for the buff
	/// value.
	/// </summary>
	public string BuffValueFormatted { get { return string.Format(LocalizationManager.Instance.Localize(string.Format("buff-type-{0}-value-format", _buffType)), _buffValue); } }
	private int _buffValue; public int BuffValue { get { return _buffValue; } }
	private string _icon; public string Icon { get { return _icon; }}
	public string ThumbImage { get { return string.Empty; } }
	private string _buffTypeIcon; public string BuffTypeIcon { get { return _buffTypeIcon; } }

	public string DefinitionId { get { return "rune-unit-"+_buffType; } }
	public string UUID { get { return DefinitionId; } }

	private List<string> _thumbIcons;
	
	private List<UnitDO> _units;
	
	/// <summary>
	/// Rebuilds the icon list from the full unit list, so the icons follow the units' order after
	/// each add or remove.
	/// </summary>
	void UpdateUnits(IEnumerable<UnitDO> units)
	{
		_thumbIcons.Clear();
		foreach(var unit in units)
		{
			_thumbIcons.Add(unit.UnitDef.ThumbImage);
		}
	}
	public void AddUnit(UnitDO unit)
	{
		_units.Add(unit);
		UpdateUnits(_units);
	}
	public void RemoveUnit(UnitDO unit)
	{
		// List.Remove drops only the first equal entry.
		_units.Remove(unit);
		UpdateUnits(_units);
	}
	public IEnumerable<string> TopIcons
	{ 
		get{
			return _thumbIcons;
		}
	}
}
