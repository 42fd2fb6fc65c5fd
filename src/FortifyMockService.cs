/*
 * Applies a fortify request locally with no server call. For each slot that names a child unit,
 * the parent's health and power grow by the slot bonus with that child minus the slot's current
 * bonus, the child leaves the roster and its definition is recorded in the slot. Only Succeeded is
 * reported, synchronously.
 */
using System;
using Protos;
using ProtoBuf;
using UnityEngine;

public class FortifyMockService : IService
{
	[Inject]
	private Domain _domain;
	
	public void Call(ServiceActions serviceActions, ProtoBuf.IExtensible request)
	{
		Protos.FortifyUnitRequest fortifyUnitRequest = (Protos.FortifyUnitRequest)request;
		UnitDO parentUnit = this._domain.Roster.GetUnitByUuid(fortifyUnitRequest.ParentUnitId);
		FortifyTableDO fortifyTable = parentUnit.FortifyTable;
		foreach (FortifySlotInput current in fortifyUnitRequest.Slot)
		{
			if (current.UnitId != null)
			{
				UnitDO unitByUuid = this._domain.Roster.GetUnitByUuid(current.UnitId);
				FortifySlotDO fortifySlotDO = fortifyTable.FindSlotAtIndex(current.Index);
				// Both deltas are taken before ChildUnitDefId changes; a with-child bonus of 30
				// over a current 10 adds 20.
				parentUnit.Health += fortifySlotDO.CalculateBonusHealthWithChild(unitByUuid.UnitDef) - fortifySlotDO.CalculateCurrentBonusHealth();
				parentUnit.Power += fortifySlotDO.CalculateBonusPowerWithChild(unitByUuid.UnitDef) - fortifySlotDO.CalculateCurrentBonusPower();
				this._domain.Roster.DeleteUnitByUuid(current.UnitId);
				fortifySlotDO.ChildUnitDefId = unitByUuid.UnitDefinitionId;
			}
		}
		serviceActions.Succeeded();
	}
}
