/*
 * Shows and confirms one fortify request handed over by the fortify screen. UIC_LoadState must run
 * before UIC_OnReadyToShow: it reads the request, looks up the parent unit and takes the slot
 * pool, and the later steps all use them. UIC_OnReadyToShow labels and wires the buttons, then
 * ShowBonuses stores the health and power totals in fields that OnFortified later hands to the
 * celebration popup. Slot elements taken from the pool are kept in a list and given back to it in
 * UIC_Destroy.
 */
using System.Collections;
using Protos;
using iGUI;

/// <summary>
/// Asks before a fortify: shows the health and power the parent unit gains from the slotted units
/// (each split into its rarity, faction and tier parts). Confirm sends the fortify and goes back to
/// the fortify screen with the parent selected, over it the celebration; cancel goes back with the
/// slotted units still in place. The slots that change are drawn with the fortify screen's slot
/// pool, which it hands on.
/// </summary>
public class FortifyConfirmPopupView : PopupView, ILoggable
{
	private FortifyConfirmPopupElements Elements { get { return (FortifyConfirmPopupElements)_elements; } }

	/// <summary>
	/// Filled by injection; OnConfirm is its only user.
	/// </summary>
	[Inject]
	private FortifyService _fortifyService;

	/// <summary>
	/// The key under which the fortify screen passes its slot pool; without it no slots are drawn.
	/// </summary>
	public const string FORTIFY_SLOT_SMART_OBJECT_POOL = "FORTIFY_SLOT_SMART_OBJECT_POOL";

	private FortifyUnitRequest _request;
	private SmartObjectPool _slotPool;
	/// <summary>
	/// Every element taken from the pool, so UIC_Destroy can return them all.
	/// </summary>
	private readonly System.Collections.Generic.List<FortifySlotSmartElements> _slots = new System.Collections.Generic.List<FortifySlotSmartElements>();
	private UnitDO _parentUnit;
	/// <summary>
	/// Written by ShowBonuses and read by OnFortified, so the totals shown are the ones passed to
	/// the celebration.
	/// </summary>
	private int _bonusHealth;
	private int _bonusPower;

	public override bool UIC_Initialize(UIC_Callback callback)
	{
		SetPrefab("FortifyConfirmPopupV");
		return base.UIC_Initialize(callback);
	}

	public override bool UIC_LoadState(UIC_Callback callback)
	{
		// The request must be present, because the next line reads its ParentUnitId.
		_request = GetTransitionInfoItem(FortifyScreenView.FORTIFY_REQUEST) as FortifyUnitRequest;
		_parentUnit = _domain.Roster.GetUnitByUuid(_request.ParentUnitId);
		// May be null; ShowSlots then draws nothing.
		_slotPool = GetTransitionInfoItem(FORTIFY_SLOT_SMART_OBJECT_POOL) as SmartObjectPool;
		return base.UIC_LoadState(callback);
	}

	public override void UIC_OnReadyToShow()
	{
		base.UIC_OnReadyToShow();

		Elements.FortifyConfirmPopup_Title.label.text = _localizationManager.Localize("FORTIFY_CONFIRM_TITLE");
		Elements.FortifyConfirmPopup_Body.label.text = _localizationManager.Localize("FORTIFY_CONFIRM_BODY");
		Elements.FortifyConfirmPopup_ConfirmLabel.label.text = _localizationManager.Localize("FORTIFY_OK_BUTTON");
		Elements.FortifyConfirmPopup_CancelLabel.label.text = _localizationManager.Localize("FORTIFY_CANCEL_BUTTON");
		Elements.FortifyConfirmPopup_Health.label.text = _localizationManager.Localize("UNIT_DETAIL_HEALTH");
		Elements.FortifyConfirmPopup_Power.label.text = _localizationManager.Localize("UNIT_DETAIL_POWER");

		Elements.FortifyConfirmPopup_ConfirmButton.clickUpCallback = OnConfirm;
		Elements.FortifyConfirmPopup_CancelButton.clickUpCallback = OnCancel;

		ShowBonuses();
		ShowSlots();
	}

	public override bool UIC_Destroy(UIC_Callback callback = null)
	{
		// Each pooled element goes back to the pool before the list is emptied, so none is
		// returned twice.
		foreach (FortifySlotSmartElements slot in _slots)
		{
			_slotPool.CleanElement(slot.gameObject, false);
		}
		_slots.Clear();
		return base.UIC_Destroy(callback);
	}

	/// <summary>
	/// One slot element a slotted unit, showing the unit in its slot.
	/// </summary>
	private void ShowSlots()
	{
		if (_slotPool == null)
		{
			return;
		}
		foreach (FortifySlotInput input in _request.Slot)
		{
			// Each input gets a pooled element pushed into the scroll view, filled with the
			// parent's slot at the input's index and the child from the roster; unlike
			// ShowBonuses, inputs are not skipped here.
			FortifySlotSmartElements slot = SmartObjectUtil.PushListItemWithAllocatedElement<FortifySlotSmartElements>(Elements.FortifyConfirmPopup_SlotScrollView, _slotPool.GetElement());
			slot.SetSlotData(_parentUnit.FortifyTable.FindSlotAtIndex(input.Index));
			slot.SetChildUnit(_domain.Roster.GetUnitByUuid(input.UnitId));
			// Highlighting is turned off because these slots are only for display.
			slot.AllowHighlight(false);
			_slots.Add(slot);
		}
		// Called once, after every slot has been pushed.
		Elements.FortifyConfirmPopup_SlotScrollView.refreshRect();
	}

	public override void UIC_OnScrimClicked()
	{
		// Tapping the scrim behaves like the cancel button.
		OnCancel();
	}

	public override bool OnBackPressed()
	{
		// Back acts as cancel and returns true.
		OnCancel();
		return true;
	}

	/// <summary>
	/// Adds up what each slotted unit brings over what its slot gives now, on the slot's stat.
	/// </summary>
	private void ShowBonuses()
	{
		// For example, a health slot whose current rarity bonus is 2 and would be 5 with the child
		// adds 3 to rarityHealth; the total comes from the slot's own health calculation, not from
		// these three parts.
		int rarityHealth = 0, factionHealth = 0, tierHealth = 0;
		int rarityPower = 0, factionPower = 0, tierPower = 0;
		_bonusHealth = 0;
		_bonusPower = 0;
		foreach (FortifySlotInput input in _request.Slot)
		{
			FortifySlotDO slot = _parentUnit.FortifyTable.FindSlotAtIndex(input.Index);
			UnitDO child = _domain.Roster.GetUnitByUuid(input.UnitId);
			// An input whose slot or unit is not found adds nothing.
			if (slot == null || child == null)
			{
				continue;
			}
			int rarity = slot.CalculateRarityBonusWithChild(child.UnitDef) - slot.CalculateRarityBonus();
			int faction = slot.CalculateFactionBonusWithChild(child.UnitDef) - slot.CalculateFactionBonus();
			int tier = slot.CalculateTierBonusWithChild(child.UnitDef) - slot.CalculateTierBonus();
			// Any slot whose type is not Health is counted as power.
			if (slot.Type == FortifySlotType.Health)
			{
				_bonusHealth += slot.CalculateBonusHealthWithChild(child.UnitDef) - slot.CalculateCurrentBonusHealth();
				rarityHealth += rarity;
				factionHealth += faction;
				tierHealth += tier;
			}
			else
			{
				_bonusPower += slot.CalculateBonusPowerWithChild(child.UnitDef) - slot.CalculateCurrentBonusPower();
				rarityPower += rarity;
				factionPower += faction;
				tierPower += tier;
			}
		}

		Elements.FortifyConfirmPopup_BonusHealth.label.text = "+" + _bonusHealth;
		Elements.FortifyConfirmPopup_BonusPower.label.text = "+" + _bonusPower;
		Elements.FortifyConfirmPopup_RarityBonusHealth.label.text = "+" + rarityHealth;
		Elements.FortifyConfirmPopup_FactionBonusHealth.label.text = "+" + factionHealth;
		Elements.FortifyConfirmPopup_TierBonusHealth.label.text = "+" + tierHealth;
		Elements.FortifyConfirmPopup_RarityBonusPower.label.text = "+" + rarityPower;
		Elements.FortifyConfirmPopup_FactionBonusPower.label.text = "+" + factionPower;
		Elements.FortifyConfirmPopup_TierBonusPower.label.text = "+" + tierPower;
		// A stat's container is shown only when its total is nonzero, so with health slots alone
		// the power part stays hidden.
		Elements.FortifyConfirm_BonusContainerHealth.setEnabled(_bonusHealth != 0);
		Elements.FortifyConfirm_BonusContainerPower.setEnabled(_bonusPower != 0);
	}

	private void OnConfirm(iGUIElement element = null)
	{
		AudioPoolSystem.Instance.PlayUIBigButtonClick();
		// Passive blocks repeat taps while the call is pending; OnFortifyFailed turns it back off.
		Elements.FortifyConfirmPopup_ConfirmButton.passive = true;

		_fortifyService.Call(new ServiceActions()
		{
			Succeeded = OnFortified,
			Failed = OnFortifyFailed
		}, _request);
	}

	private void OnFortified()
	{
		string parentUnitId = _request.ParentUnitId;
		// Re-enters the fortify screen with the parent selected, then opens the celebration over
		// it.
		_stateController.EnterState<FortifyScreenState>(new Hashtable() { { FortifyScreenView.SELECTED_PARENT, parentUnitId } }, BusyOverlay.BusyOverlayMode.disabled);
		UIC.ShowView<FortifyCelebrationPopupView>(new Hashtable()
		{
			{ FortifyCelebrationPopupView.UNIT, _parentUnit },
			{ FortifyCelebrationPopupView.BONUS_HEALTH, _bonusHealth },
			{ FortifyCelebrationPopupView.BONUS_POWER, _bonusPower }
		});
	}

	private void OnFortifyFailed(string error)
	{
		this.LogError("Fortify failed: " + error);
		// Re-enables confirm so the player can retry or cancel.
		Elements.FortifyConfirmPopup_ConfirmButton.passive = false;
	}

	private void OnCancel(iGUIElement element = null)
	{
		AudioPoolSystem.Instance.PlayUIButtonClick();
		// Passes the request back so the fortify screen keeps its slotted units.
		_stateController.EnterState<FortifyScreenState>(new Hashtable() { { FortifyScreenView.FORTIFY_REQUEST, _request } }, BusyOverlay.BusyOverlayMode.disabled);
	}
}
