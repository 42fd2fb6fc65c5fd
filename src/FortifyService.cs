/*
 * Sends a fortify request through UnitRpc and, on success, applies the server's slot results to
 * the parent unit in the domain. UpdateDomain walks the returned slots, adds each slot's bonus
 * change to a health or power total, sends telemetry and records the child definition, then
 * deletes the consumed units named in the request and adds the rounded totals to the parent. The
 * IService entry accepts an untyped request, casts it and forwards it to the typed Call. Sending,
 * retrying and completion follow the shared pattern, with requestTask blocking a second request
 * while one is pending.
 */
using System;
using System.Collections.Generic;
using Protos;
using UnityEngine;

public class FortifyService : Service, IService, ILoggable
{
	public delegate bool ReturnsBoolDelegate();

	static System.Action<Protos.FortifyUnitRequest, Protos.FortifyUnitResponse, byte[]> testUpdateDomainHook;

	static FortifyService.ReturnsBoolDelegate testUseServerHook;

	static System.Action<Protos.FortifyUnitRequest, Protos.FortifyUnitResponse, byte[]> previousUpdateDomainHook;

	private System.Action<Protos.FortifyUnitRequest, Protos.FortifyUnitResponse, byte[]> updateDomainHook;

	private ReturnsBoolDelegate useServerHook = () => {return true;};
	
	private ServiceActions actions;
	
	private Protos.FortifyUnitRequest originalRequest;

	private UnitRpc.FortifyUnitResponseTask requestTask;
	
	private int retryCount;

	public FortifyService()
	{
		this.updateDomainHook = this.UpdateDomain;
	}
	
	/// <summary>
	/// Lookups and roster changes use the domain fetched from the injector, while the bonus
	/// calculator comes from the injected _domain field.
	/// </summary>
	private void UpdateDomain(Protos.FortifyUnitRequest request, Protos.FortifyUnitResponse response, byte[] resultBytes)
	{
		Domain domain = Injector.Instance.Get<Domain>(null, null);
		UnitDO unitByUuid = domain.Roster.GetUnitByUuid(request.ParentUnitId);
		// A missing parent is logged and the roster is left as it is.
		if (unitByUuid == null)
		{
			this.LogError("Not able to find parent unit with ID " + response.ParentUnitId, null);
			return;
		}
		FortifyBonusCalculatorDO fortifyBonusCalculator = this._domain.FortifyBonusCalculator;
		// healthChange collects the health change and powerChange the power change, both rounded once at the end.
		float healthChange = 0f;
		float powerChange = 0f;
		using (IEnumerator<FortifySlot> enumerator = response.FortifySlot.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				FortifySlot current = enumerator.Current;
				int unitDefId;
				// UnitDefId arrives as a string; a slot whose id fails to parse or has no
				// definition is logged and skipped, adding nothing to either total.
				if (!int.TryParse(current.UnitDefId, out unitDefId))
				{
					this.LogError("Not able to parse the child unit def ID " + current.UnitDefId, null);
				}
				else
				{
					UnitDefinitionDO unitDefinitionDO = domain.UnitDefinitions.FindUnitDefinition(unitDefId);
					if (unitDefinitionDO == null)
					{
						this.LogError("Not able to find unit def ID " + current.UnitDefId, null);
					}
					else
					{
						FortifySlotDO fortifySlotDO = unitByUuid.FortifyTable.FindSlotAtIndex(current.Index);
						int bonus = fortifyBonusCalculator.CalculateFortifyBonus(unitByUuid.UnitDef, unitDefinitionDO, fortifySlotDO);
						// Each slot feeds only its own stat: a health slot with bonus 25 and a
						// current health bonus of 10 adds 15 to healthChange, and any other slot
						// type adds to powerChange.
						if (fortifySlotDO.Type == FortifySlotType.Health)
						{
							healthChange += (float)bonus - (float)fortifySlotDO.CalculateCurrentBonusHealth();
						}
						else
						{
							powerChange += (float)bonus - (float)fortifySlotDO.CalculateCurrentBonusPower();
						}
						// Telemetry runs before ChildUnitDefId is set because it reports whether
						// the slot already held a child, and before the deletions below because it
						// looks the consumed units up in the roster.
						this.SendTelemetryForFortify(unitDefinitionDO, current, unitByUuid, request);
						fortifySlotDO.ChildUnitDefId = unitDefId;
					}
				}
			}
		}
		// Consumed units come from the request rather than the response, so they are removed even
		// when their slot was skipped above; a UUID missing from the roster is only logged.
		using (IEnumerator<FortifySlotInput> enumerator2 = request.Slot.GetEnumerator())
		{
			while (enumerator2.MoveNext())
			{
				FortifySlotInput slotInput = enumerator2.Current;
				UnitDO consumedUnit = domain.Roster.GetUnitByUuid(slotInput.UnitId);
				if (consumedUnit == null)
				{
					this.LogError("The unit " + slotInput.UnitId + " is not in the player's roster", null);
				}
				else
				{
					domain.Roster.DeleteUnitByUuid(slotInput.UnitId);
				}
			}
		}
		// Both totals are applied once after every slot is handled, so the parent's stats change
		// only at the end of the update.
		unitByUuid.Health += Mathf.RoundToInt(healthChange);
		unitByUuid.Power += Mathf.RoundToInt(powerChange);
	}

	~FortifyService()
	{
		this.updateDomainHook = delegate(Protos.FortifyUnitRequest request, Protos.FortifyUnitResponse response, byte[] resultBytes)
		{
		};
	}
	
	public void Call(ServiceActions serviceActions, ProtoBuf.IExtensible request)
	{
		// A request that is not a FortifyUnitRequest makes this cast throw InvalidCastException.
		this.Call(serviceActions, (Protos.FortifyUnitRequest)request);
	}

	/// <summary>
	/// Finds the consumed unit's definition through the request slot whose index equals the
	/// returned slot's index; if none matches, only a warning is logged and no event is sent.
	/// </summary>
	private void SendTelemetryForFortify(UnitDefinitionDO childUnitDef, FortifySlot slotOutput, UnitDO parent, Protos.FortifyUnitRequest request)
	{
		UnitDefinitionDO unitDefinitionDO = null;
		using (IEnumerator<FortifySlotInput> enumerator = request.Slot.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				FortifySlotInput current = enumerator.Current;
				if (current.Index == slotOutput.Index)
				{
					unitDefinitionDO = this._domain.Roster.GetUnitByUuid(current.UnitId).UnitDef;
					break;
				}
			}
		}
		if (unitDefinitionDO == null)
		{
			this.LogWarning("Not able to find the Fortify child unit at index " + slotOutput.Index, null);
		}
		else
		{
			FortifySlotDO fortifySlotDO = parent.FortifyTable.FindSlotAtIndex(slotOutput.Index);
			// First field: child definition id, then its base power, or its base health for a
			// health slot, then the slot's maximum bonus, joined with slashes.
			string ev = string.Concat(new object[]
			{
				childUnitDef.Id,
				"/",
				(fortifySlotDO.Type != FortifySlotType.Health) ? childUnitDef.BasePower : childUnitDef.BaseHealth,
				"/",
				this._domain.FortifyBonusCalculator.CalculateFortifyBonusMax(parent.UnitDef, parent.FortifyTable.FindSlotAtIndex(slotOutput.Index))
			});
			// Two flags: 1 if the slot already had a child, then 1 only when the new child and the
			// consumed unit share a promote group and the child's promotion level is higher, so
			// levels 3 against 2 in one group give 1 and different groups give 0.
			string value = ((!fortifySlotDO.ChildUnitDefId.HasValue) ? "0" : "1") + "/" + ((childUnitDef.PromoteGroup != unitDefinitionDO.PromoteGroup) ? "0" : ((childUnitDef.PromotionLevel <= unitDefinitionDO.PromotionLevel) ? "0" : "1"));
			// Third field: the parent's definition id and its number of unlocked slots.
			string ev2 = string.Concat(new object[]
			{
				parent.UnitDef.Id,
				"/",
				parent.FortifyTable.NumberOfSlotsUnlocked
			});
			// The event id is offset by slot index, so slot 0 sends 2679 and slot 2 sends 2681.
			this._synergyProxy.SendGameTelemetryEvent(2679 + slotOutput.Index, global::SynergyTrackingEventKey.FortifyEffect, ev, global::SynergyTrackingEventKey.FortifyEffect, value, global::SynergyTrackingEventKey.FortifyEffect, ev2);
		}
	}
	
	public void Call(ServiceActions serviceActions, Protos.FortifyUnitRequest request)
	{
		this.Start(serviceActions, request);
	}
	
	private void Start(ServiceActions serviceActions, Protos.FortifyUnitRequest request)
	{
		this.retryCount = 0;
		if (this.requestTask != null)
		{
			return;
		}
		this.actions = serviceActions;
		if (this.useServerHook())
		{
			this.originalRequest = request;
			this.requestTask = UnitRpc.Fortify(request, serviceActions);
			this.requestTask.Succeeded += new Action<UnitRpc.FortifyUnitResponseTask>(this.Succeeded);
			this.requestTask.Failed += new Action<UnitRpc.FortifyUnitResponseTask>(this.Failed);
			this.requestTask.Completed += new Action<UnitRpc.FortifyUnitResponseTask>(this.Completed);
		}
		else
		{
			ImmediatelySucceeded();
		}
	}
	
	private void Succeeded(UnitRpc.FortifyUnitResponseTask response)
	{
		this.updateDomainHook(this.originalRequest, response.Result, response.ResultBytes);
		this.actions.Succeeded();
	}

	private void Failed(UnitRpc.FortifyUnitResponseTask response)
	{
		(this._serviceErrorHandler ?? Injector.Instance.Get<ServiceErrorHandler>(null, null)).HandleServiceError(ref this.retryCount, response, new Action(this.RetrySucceeded), new Action<string>(this.RetryFailed));
	}

	private void RetrySucceeded()
	{
		this.retryCount = 0;
		this.Start(this.actions, this.originalRequest);
	}

	private void RetryFailed(string message)
	{
		this.actions.Failed(message);
	}
	
	private void Completed(UnitRpc.FortifyUnitResponseTask response)
	{
		Action completed = this.actions.Completed;
		this.requestTask.Succeeded -= new Action<UnitRpc.FortifyUnitResponseTask>(this.Succeeded);
		this.requestTask.Failed -= new Action<UnitRpc.FortifyUnitResponseTask>(this.Failed);
		this.requestTask.Completed -= new Action<UnitRpc.FortifyUnitResponseTask>(this.Completed);
		this.requestTask = null;
		completed();
	}
	
	private void ImmediatelySucceeded()
	{
		this.actions.Succeeded();
		this.ImmediatelyCompleted();
	}
	
	private void ImmediatelyCompleted()
	{
		Action completed = this.actions.Completed;
		this.requestTask = null;
		this.actions = null;
		completed();
	}
}
