/*
 * Popup shown when the player is out of revives, offering a store item, passed in as transition
 * info, for gems. Revive either starts the purchase through StorePurchaseHelper or, when gems fall
 * short, shows a cannot-afford message. Closing that message opens the gem store. Once a purchase
 * starts, the popup destroys itself on the next player change, and UIC_Destroy removes the same
 * handler so none is left subscribed.
 */
using UnityEngine;
using iGUI;
using Protos;
using System.Collections;

public class BuyRevivePopupView : PopupView
{
	[Inject]
	private StorePurchaseHelper _storePurchaseHelper;

	[Inject]
	private UIController _uiController;

	private BuyRevivePopupElements Elements
	{
		get
		{
			return (BuyRevivePopupElements)BaseElements;
		}
	}

	/// <summary>
	/// Key under which the opener must pass the StoreItemDO to buy.
	/// </summary>
	public const string ITEM_TO_PURCHASE_TRANSITION = "ITEM_TO_PURCHASE_TRANSITION";

	private const string BUY_REVIVES_TITLE = "NEXUS_NO_REVIVES_SCREEN_TITLE";
	private const string BUY_REVIVES_BODY = "NEXUS_NO_REVIVES_SCREEN_BODY";
	private const string BUY_REVIVES_COST_LABEL = "REFRESH_COST";
	private const string BUY_REVIVES_CANCEL_LABEL = "NEXUS_COMMIT_MAP_EXPLANATION_CANCEL_BUTTON";
	private const string BUY_REVIVES_REVIVE_LABEL = "NEXUS_REVIVE_UI_BUTTON";

	private StoreItemDO _itemToPurchase;

	public override bool GU_TopUIHomeButtonEnabled()
	{
		return false;
	}

	public override bool GU_TopUIEnabled()
	{
		return false;
	}
	
	public override bool UIC_Initialize(UIC_Callback callback)
	{
		SetPrefab("BuyRevivePopupV");
		
		return base.UIC_Initialize(callback);
	}

	public override void UIC_OnReadyToShow()
	{
		base.UIC_OnReadyToShow();
		
		// The title is formatted with the player's current revive count.
		Elements.TitleLabel.label.text = _localizationManager.LocalizeAndFormat (BUY_REVIVES_TITLE, _domain.Player.CurrencyOnHand (PlayerCurrency.REVIVE));
		Elements.BodyLabel.label.text = _localizationManager.Localize (BUY_REVIVES_BODY);
		Elements.CostTitleLabel.label.text = _localizationManager.Localize (BUY_REVIVES_COST_LABEL);
		Elements.CancelButton.label.text = _localizationManager.Localize (BUY_REVIVES_CANCEL_LABEL);
		Elements.ReviveButton.label.text = _localizationManager.Localize (BUY_REVIVES_REVIVE_LABEL);


		Elements.CancelButton.clickUpCallback = OnCancel;
		Elements.ReviveButton.clickUpCallback = OnRevive;

		if (HasTransitionInfoItem(ITEM_TO_PURCHASE_TRANSITION))
		{
			_itemToPurchase = (StoreItemDO)GetTransitionInfoItem (ITEM_TO_PURCHASE_TRANSITION);
		}
		else
		{
			this.LogError("BuyRevivePopupView requires the transition info item ITEM_TO_PURCHASE_TRANSITION");
		}

		// Without the item the cost reads ERROR, and OnRevive does nothing.
		if (_itemToPurchase != null)
		{
			Elements.CostLabel.label.text = _itemToPurchase.Offer.Price.ToString ();
		}
		else
		{
			Elements.CostLabel.label.text = "ERROR";
		}
	}

	public override void UIC_OnScrimClicked()
	{
		OnCancel();
	}

	public override bool OnBackPressed()
	{
		OnCancel();
		return true;
	}

	private void OnRevive(iGUIElement element = null)
	{
		AudioPoolSystem.Instance.PlayUIButtonClick();
		// Gems on hand are compared against the offer price; an exact match is enough to buy.
		if (_itemToPurchase != null && _domain.Player.CurrencyOnHand(PlayerCurrency.GEMS) < _itemToPurchase.Offer.Price)
		{
			_messageManager.ShowMessage(LocalizationManager.Instance.Localize("MESSAGE_CANT_AFFORD_HEADER"), LocalizationManager.Instance.Localize("MESSAGE_CANT_AFFORD_BODY"), OnClosedMessageBox, string.Empty, false, false);
		}
		else if (_itemToPurchase != null)
		{
			// Subscribes before purchasing, so the first player change from the purchase closes
			// the popup.
			_domain.Player.OnChange += OnPlayerChanged;
			_storePurchaseHelper.Purchase(_itemToPurchase.Id, PurchaseLocationEnum.BuyRevivePopupView);
		}
	}
	
	private void OnCancel(iGUIElement element = null)
	{
		AudioPoolSystem.Instance.PlayPopupCloseSound();
		Destroy();
	}
	
	private void OnClosedMessageBox()
	{
		//If you close the message box send user to buy currency
		_uiController.ShowView<StoreTabsPopupView>(new Hashtable
		{
			{ "OpenTabKey", "GEMS" },
			{ "disable_tab_navigation", true },
			{ "disable_store_button", true }
		});
	}
	
	private void OnPlayerChanged()
	{
		// The purchase changes the player several times; the popup goes once (each Destroy would
		// reveal the view under it again).
		_domain.Player.OnChange -= OnPlayerChanged;
		Destroy();
	}

	public override bool UIC_Destroy(UIC_Callback callback)
	{
		// Also removes the handler when the popup is closed before the purchase has changed the
		// player.
		_domain.Player.OnChange -= OnPlayerChanged;
		return base.UIC_Destroy(callback);
	}
}
