/*
 * Bundles a unit's data, definition, elements, squad cell and position, with a copy constructor,
 * and declares a screen state over its view type.
 */
using UnityEngine;

public class UnitDragObject
{
	public UnitDO Domain;
	public UnitSmartElements Elements;
	public UnitDefinitionDO Definition;
	public bool isInUse;
	public SquadCellDO squadCellDO;
	public int position;

	public UnitDragObject()
	{
	}

	/// <summary>
	/// Domain and Definition get new objects through UnitDO's constructor and ShallowCopy, while
	/// Elements and squadCellDO stay shared with the source.
	/// </summary>
	public UnitDragObject(UnitDragObject other)
	{
		Domain = new UnitDO(other.Domain);
		Elements = other.Elements;
		Definition = other.Definition.ShallowCopy();
		isInUse = other.isInUse;
		squadCellDO = other.squadCellDO;
		position = other.position;
	}
}

public class EditFormationScreenState : ScreenState<EditFormationScreenView>
{
	public EditFormationScreenState() : base()
	{
	}
}
