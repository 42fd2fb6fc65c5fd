/*
 * Popup for buying the next squad slot for gems, or for opening the gem store when gems fall
 * short. Static text is set once when the popup is ready. UIC_Show recomputes cost, unlock level
 * and affordability on each show and rebinds the purchase button, and UIC_Hide unbinds it.
 */
using Protos;
using System.Collections;
using iGUI;

public class BuySquadSlotPopupView : PopupView
{
	private BuySquadSlotPopupElements Elements
	{
		get
		{
			return (BuySquadSlotPopupElements)BaseElements;
		}
	}
	
	public override bool UIC_Initialize(UIC_Callback callback)
	{
		SetPrefab("BuySquadSlotPopupV");
		
		return base.UIC_Initialize(callback);
	}

	public override bool UIC_LoadState(UIC_Callback callback)
	{
		return base.UIC_LoadState(callback);
	}
	
	public override void UIC_OnReadyToShow()
	{
		base.UIC_OnReadyToShow();
		
		Elements.BuySquadSlot_CloseButton.clickUpCallback = OnClose;
		Elements.BuySquadSlot_ExplanationLabel.label.text = LocalizationManager.Instance.Localize("SQUAD_SLOT_INFO");
		Elements.BuySquadSlot_CostTitleLabel.label.text = LocalizationManager.Instance.Localize("SQUAD_SLOT_COST_LABEL");
	}

	public override bool UIC_Show(UIC_Callback callback)
	{
		// Checked on every show, so a gem purchase made between shows changes the button.
		bool canAfford = _domain.Player.CurrencyOnHand(PlayerCurrency.GEMS) >= _domain.Squads.CostOfNextSquadSlot;

		Elements.BuySquadSlot_QuestionLabel.label.text = LocalizationManager.Instance.LocalizeAndFormat(
			"SQUAD_SLOT_UNLOCK_LEVEL", _domain.Squads.UnlockLevelOfNextSquadSlot) + " " +
			LocalizationManager.Instance.Localize("SQUAD_SLOT_MESSAGE");

		Elements.BuySquadSlot_PurchaseButton.label.text = LocalizationManager.Instance.Localize(canAfford ? "SQUAD_SLOT_BUY" : "SQUAD_SLOT_BUY_MORE_GEMS");
		
		if (canAfford)
		{
			// Either handler is wrapped in AsyncBlockInput before being bound.
			Elements.BuySquadSlot_PurchaseButton.clickUpCallback = AsyncBlockInput(DoBuySquadSlotRpcCall);
		}
		else
		{
			Elements.BuySquadSlot_PurchaseButton.clickUpCallback = AsyncBlockInput(OnOpenCurrencyStore);
		}
		
		Elements.BuySquadSlot_CostLabelElement.label.text = _domain.Squads.CostOfNextSquadSlot.ToString();

		return base.UIC_Show(callback);
	}

	public override bool UIC_Hide(UIC_Callback callback)
	{
		// A hidden popup keeps no purchase handler; UIC_Show binds it again.
		Elements.BuySquadSlot_PurchaseButton.clickUpCallback = null;

		return base.UIC_Hide(callback);
	}
	
	public override void UIC_OnFadeInComplete()
	{
		// Makes the purchase button clickable once the fade-in finishes.
		Elements.BuySquadSlot_PurchaseButton.passive = false;
	}

	public override bool UseScrim
	{
		get
		{
			return true;
		}
	}
	
	public override void UIC_OnScrimClicked()
	{
		OnClose();
	}
	
	private void OnOpenCurrencyStore(iGUIElement element = null)
	{
		Hashtable tabParams = new Hashtable();
		tabParams.Add("OpenTabKey", "GEMS");
		// This popup closes from the store's show callback, after the store view is shown.
		UIC.ShowView<StoreTabsPopupView>(tabParams, true, delegate {
			OnClose();
		});
	}

	private void OnClose(iGUIElement element = null)
	{
		AudioPoolSystem.Instance.PlayPopupCloseSound();
		Destroy();
	}

	private void DoBuySquadSlotRpcCall(iGUIElement element = null)
	{
		AudioPoolSystem.Instance.PlayUIButtonClick();
		// Destroy is passed as the Completed action; the coin sound plays on success.
		Services.BuySquadSlot.Invoke(new ServiceActions{Completed = Destroy, Succeeded = OnBuySquadSlotRpcCallSucceeded}, new BuySquadSlotRequest());
	}

	private void OnBuySquadSlotRpcCallSucceeded() {
		AudioPoolSystem.Instance.PlayCoinSound();
	}
}
