/*
 * Popup that offers an energy refill for gems, or sends the player to the gem store when gems fall
 * short of EnergyRefreshCost. UIC_OnReadyToShow wires the buttons and starts a once-per-second
 * countdown to the next energy point, which UIC_Hide stops by clearing _timerUpdating. UIC_Show
 * and UIC_Hide toggle the energy highlight in the top bar.
 */
using System;
using System.Collections;
using UnityEngine;
using iGUI;

public class BuyEnergyPopupView : PopupView
{
	[Inject]
	private GlobalUi _globalUi;

	[Inject]
	private EnergyUpdater _energyUpdater;

	/// <summary>
	/// True while the countdown coroutine chain should keep rescheduling itself; cleared on hide or
	/// once energy is full.
	/// </summary>
	private bool _timerUpdating;

	private BuyEnergyPopupElements Elements
	{
		get
		{
			return (BuyEnergyPopupElements)BaseElements;
		}
	}
	
	public override bool UIC_Initialize(UIC_Callback callback)
	{
		SetPrefab("BuyEnergyPopupV");
		
		return base.UIC_Initialize(callback);
	}

	public override void UIC_OnReadyToShow()
	{
		base.UIC_OnReadyToShow();

		Elements.CloseButton.clickUpCallback = OnClose;
		Elements.BattleButton.clickUpCallback = OnBattle;

		Elements.CostTitleLabel.label.text = _localizationManager.Localize("REFRESH_COST");
		Elements.BattleButton.label.text = _localizationManager.Localize("REFRESH_BATTLE");
		Elements.NextEnergyLabel.label.text = _localizationManager.Localize("REFRESH_TIME_NEXT_ENERGY");

		Elements.RefillButton.passive = false;
		// Battle is clickable only when the top bar allows these popups to navigate away.
		Elements.BattleButton.passive = !_globalUi.Top.AllowNavigationAwayByStaminaAndEnergyPopups;

		var gems = _domain.Player.CurrencyOnHand(PlayerCurrency.GEMS);
		var cost = _domain.Player.EnergyRefreshCost;
		// Having exactly the cost is enough. Affordability picks both the prompt text and what the
		// refill button does.
		var canAfford = gems >= cost;
		Elements.QuestionLabel.label.text = _localizationManager.Localize((canAfford ? "REFRESH_ENERGY_PROMPT" : "REFRESH_MORE_GEMS_ENERGY"));
		Elements.RefillButton.label.text = _localizationManager.Localize(canAfford ? "REFRESH_REFILL" : "REFRESH_BUY_GEMS");
		if(canAfford)
		{
			Elements.RefillButton.clickUpCallback = DoRefreshStaminaRpcCall;
		}
		else
		{
			Elements.RefillButton.clickUpCallback = OnOpenCurrencyStore;
		}

		Elements.CostLabelElement.label.text = cost.ToString();

		_timerUpdating = true;
		UpdateTimer();
		_coroutineCreator.StartCoroutine(IncrementTimer());
	}

	public override bool UIC_Show(UIC_Callback callback)
	{
		 _globalUi.Top.SetEnergySelected(true);

		return base.UIC_Show(callback);
	}
	
	public override bool UIC_Hide(UIC_Callback callback)
	{
		_timerUpdating = false;
		_globalUi.Top.SetEnergySelected(false);
		
		return base.UIC_Hide(callback);
	}

	public override void UIC_OnScrimClicked()
	{
		OnClose();
	}

	public override bool OnBackPressed()
	{
		OnClose();
		return true;
	}

	/// <summary>
	/// Each tick starts the next coroutine before updating, and the flag is checked only after the
	/// one-second wait. The chain therefore continues until a tick wakes to find _timerUpdating
	/// false.
	/// </summary>
	private IEnumerator IncrementTimer()
	{
		yield return new WaitForSeconds(1.0f);

		if (_timerUpdating)
		{
			_coroutineCreator.StartCoroutine(IncrementTimer());
			UpdateTimer();
		}
	}

	private void UpdateTimer()
	{
		// At full energy the refill button goes passive, the timer reads zero and the countdown
		// stops.
		var full = _domain.Player.Energy >= _domain.Player.EnergyMax;

		if (full)
		{
			Elements.RefillButton.passive = true;
			Elements.TimerLabel.label.text = "00:00:00";
			_timerUpdating = false;
		}
		else
		{
			// Whole seconds are turned into DateTime ticks so the duration can be formatted; e.g.
			// 90 seconds shows 00:01:30.
			long ticks = ((long)Mathf.RoundToInt(_energyUpdater.SecondsUntilNextRefill()))*TimeSpan.TicksPerSecond;
			Elements.TimerLabel.label.text = new DateTime(ticks).ToString("HH:mm:ss");
		}
	}

	private void OnBattle(iGUIElement element = null)
	{
		AudioPoolSystem.Instance.PlayUIButtonClick();

		// Hides rather than destroys, then enters PvP matchmaking behind the rotating-tips
		// overlay.
		Hide();

		Hashtable parms = new Hashtable ();
		parms.Add("battleMode", BattleMode.PVP);
		_stateController.EnterState<BattleMatchmakingScreenState>(parms, BusyOverlay.BusyOverlayMode.rotatingTips);
	}

	private void OnOpenCurrencyStore(iGUIElement element = null)
	{
		OnClose();

		Hashtable tabParams = new Hashtable();
		tabParams.Add("OpenTabKey", "GEMS");
		UIC.ShowView<StoreTabsPopupView>(tabParams);
	}

	private void OnClose(iGUIElement element = null)
	{
		AudioPoolSystem.Instance.PlayPopupCloseSound();
		Destroy();
	}

	private void DoRefreshStaminaRpcCall(iGUIElement element = null)
	{
		// The popup closes right after the request is sent, without waiting for either result.
		Services.RefreshEnergy.Invoke(new ServiceActions{Failed = OnRefreshStaminaRpcCallFailed, Succeeded = OnRefreshStaminaRpcCallSucceeded});
		OnClose();
	}

	private void OnRefreshStaminaRpcCallSucceeded()
	{
		AudioPoolSystem.Instance.PlayStaminaRefreshSound();

		this.Log("BuyEnergyPopupView RefreshStamina OnSucceeded");
	}

	private void OnRefreshStaminaRpcCallFailed(String s)
	{
		this.Log("BuyEnergyPopupView RefreshStamina OnFailed");
	}
}
