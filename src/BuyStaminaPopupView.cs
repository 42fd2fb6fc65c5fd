/*
 * Sets up the stamina refill popup when it is ready to show. It localizes the labels and compares
 * the player's gems with the refresh cost. If affordable, the refill button sends the stamina
 * refresh request; otherwise it opens the gem store. A one-second coroutine chain refreshes the
 * countdown while _timerUpdating is true. Hiding clears the flag, and so does reaching full
 * stamina, which also makes the refill button passive. The close button, scrim, back key, store
 * route and refill all end in OnClose, which plays a sound and destroys the view.
 */
using System;
using System.Collections;
using UnityEngine;
using iGUI;

/// <summary>
/// Popup offering a gem-paid stamina refill, with a once-per-second countdown to the next stamina
/// point (the view form of BuyStaminaPopupGS, beside BuyEnergyPopupView).
/// </summary>
public class BuyStaminaPopupView : PopupView
{
	[Inject]
	private GlobalUi _globalUi;

	[Inject]
	private StaminaUpdater _staminaUpdater;

	/// <summary>
	/// Keeps the timer chain alive. It is set when the popup is ready to show and cleared by
	/// UIC_Hide or by UpdateTimer at full stamina.
	/// </summary>
	private bool _timerUpdating;

	private BuyStaminaPopupElements Elements
	{
		get
		{
			return (BuyStaminaPopupElements)BaseElements;
		}
	}

	public override bool UIC_Initialize(UIC_Callback callback)
	{
		SetPrefab("BuyStaminaPopupV");

		return base.UIC_Initialize(callback);
	}

	public override void UIC_OnReadyToShow()
	{
		base.UIC_OnReadyToShow();

		Elements.CloseButton.clickUpCallback = OnClose;
		Elements.QuestButton.clickUpCallback = OnQuest;

		Elements.CostTitleLabel.label.text = _localizationManager.Localize("REFRESH_COST");
		Elements.QuestButton.label.text = _localizationManager.Localize("REFRESH_QUEST");
		Elements.NextStaminaLabel.label.text = _localizationManager.Localize("REFRESH_TIME_NEXT_STAMINA");

		Elements.RefillButton.passive = false;
		// The quest button becomes passive when the top bar does not allow navigating away from
		// this popup.
		Elements.QuestButton.passive = !_globalUi.Top.AllowNavigationAwayByStaminaAndEnergyPopups;

		var gems = _domain.Player.CurrencyOnHand(PlayerCurrency.GEMS);
		var cost = _domain.Player.StaminaRefreshCost;
		// Equal counts as affordable. With 30 gems and a cost of 30, the button refills; with 20
		// gems, it becomes "buy gems" and opens the store.
		var canAfford = gems >= cost;
		Elements.QuestionLabel.label.text = _localizationManager.Localize(canAfford ? "REFRESH_STAMINA_PROMPT" : "REFRESH_MORE_GEMS_STAMINA");
		Elements.RefillButton.label.text = _localizationManager.Localize(canAfford ? "REFRESH_REFILL" : "REFRESH_BUY_GEMS");
		if (canAfford)
		{
			Elements.RefillButton.clickUpCallback = DoRefreshStaminaRpcCall;
		}
		else
		{
			Elements.RefillButton.clickUpCallback = OnOpenCurrencyStore;
		}

		Elements.CostLabelElement.label.text = cost.ToString();

		// The flag is set before the first UpdateTimer because that call may clear it straight
		// away at full stamina. The first coroutine tick then sees false after its wait and stops.
		_timerUpdating = true;
		UpdateTimer();
		_coroutineCreator.StartCoroutine(IncrementTimer());
	}

	public override bool UIC_Show(UIC_Callback callback)
	{
		_globalUi.Top.SetStaminaSelected(true);

		return base.UIC_Show(callback);
	}

	public override bool UIC_Hide(UIC_Callback callback)
	{
		_timerUpdating = false;
		_globalUi.Top.SetStaminaSelected(false);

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

	private IEnumerator IncrementTimer()
	{
		yield return new WaitForSeconds(1.0f);

		// The flag is checked after the wait, so a hide within the second ends the chain. The next
		// tick is started before UpdateTimer; if that update finds full stamina, the new tick
		// stops after its own wait.
		if (_timerUpdating)
		{
			_coroutineCreator.StartCoroutine(IncrementTimer());
			UpdateTimer();
		}
	}

	private void UpdateTimer()
	{
		if (_domain.Player.Stamina >= _domain.Player.StaminaMax)
		{
			Elements.RefillButton.passive = true;
			Elements.TimerLabel.label.text = "00:00:00";
			_timerUpdating = false;
		}
		else
		{
			// Seconds are rounded to whole seconds and formatted as a time of day. For example,
			// 125.4 seconds rounds to 125, which becomes "00:02:05".
			long ticks = (long)Mathf.RoundToInt(_staminaUpdater.SecondsUntilNextRefill()) * TimeSpan.TicksPerSecond;
			Elements.TimerLabel.label.text = new DateTime(ticks).ToString("HH:mm:ss");
		}
	}

	private void OnQuest(iGUIElement element = null)
	{
		AudioPoolSystem.Instance.PlayUIButtonClick();

		Hide();

		// On the battle map already, the popup is only hidden; otherwise the game switches there
		// behind a rotating-tips busy overlay.
		if (!(_stateController.ActiveState is BattleMapScreenState))
		{
			_stateController.EnterState<BattleMapScreenState>(null, BusyOverlay.BusyOverlayMode.rotatingTips);
		}
	}

	private void OnOpenCurrencyStore(iGUIElement element = null)
	{
		OnClose();

		Hashtable tabParams = new Hashtable();
		// The store opens on its GEMS tab through the "OpenTabKey" parameter.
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
		// The request is sent and the popup closes at once without waiting. The success handler
		// only plays a sound and logs, and the failure handler only logs.
		Services.RefreshStamina.Invoke(new ServiceActions{Failed = OnRefreshStaminaRpcCallFailed, Succeeded = OnRefreshStaminaRpcCallSucceeded});
		OnClose();
	}

	private void OnRefreshStaminaRpcCallSucceeded()
	{
		AudioPoolSystem.Instance.PlayStaminaRefreshSound();

		this.Log("BuyStaminaPopupView RefreshStamina OnSucceeded");
	}

	private void OnRefreshStaminaRpcCallFailed(String s)
	{
		this.Log("BuyStaminaPopupView RefreshStamina OnFailed");
	}
}
