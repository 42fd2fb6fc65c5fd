using System;

public class PurchaseResultHelper : ILifecycleAware, ILoggable
{
    private static readonly string STORE_PURCHASE_SUCCESSFUL_MESSAGE = "STORE_PURCHASE_SUCCESSFUL_MESSAGE";
    private static readonly string STORE_PURCHASE_SUCCESSFUL_TITLE = "STORE_PURCHASE_SUCCESSFUL_TITLE";

	#region  vars
	[Inject] private LocalizationManager _localizationManager;
	[Inject] private MessageManager _messageManager;
	[Inject] private Domain _domain;
	[Inject] private PrototypeSynergyService _synergyProxy;

	private Action<PrototypeSynergyService.PurchaseResult> _purchaseCompletedCallback;
	#endregion

	#region ILifecycleAware implementation
	public void Reset()
	{
	}
	#endregion

	#region public mehods
	// Encapsulates _synergyProxy.UserPurchaseItemCallback so as to be able to block receipt processing
	// until Unity UI state is set up to display newly acquired items.
	public void SetPurchaseCallbacksAndUnblockReceiptProcessing(Action<PrototypeSynergyService.PurchaseResult> callback)
	{
		_purchaseCompletedCallback = callback;
		_synergyProxy.UserPurchaseItemCallback = PurchaseCompleted;
		_synergyProxy.BlockMTXReceiptCrediting = false;
	}

	/// <summary>
	/// Blocks crediting again before the callback runs, so further receipts wait until the next
	/// SetPurchaseCallbacksAndUnblockReceiptProcessing. The callback is cleared after one use, so
	/// it fires at most once per setup. Returns whether a callback was waiting.
	/// </summary>
	private bool FireAndForgetPurchaseCompletedCallbackAndBlockReceiptProcessing(PrototypeSynergyService.PurchaseResult result)
	{
		// Pending other stuff in the client, it may or may not be a good idea to always block receipt
		// processing upon return from a purchase.
		_synergyProxy.BlockMTXReceiptCrediting = true;

		if (_purchaseCompletedCallback != null)
		{
			_purchaseCompletedCallback(result);
			_purchaseCompletedCallback = null;
			return true;
		}

		return false;
	}

	// This is the default callback used in the PrototypeSynergyService. The code in here is catching all
	// purchase logic regardless of store.
	// Use this handler to provide general purchase logic. Advise only using a custom callback if you'd like
	// purchase handling specific to your store.
	public void PurchaseCompleted(PrototypeSynergyService.PurchaseResult result)
	{
		// Runs for every result, so the one-shot callback fires and receipt crediting is blocked
		// even when the purchase failed.
		FireAndForgetPurchaseCompletedCallbackAndBlockReceiptProcessing(result);
		string message = string.Empty;
		switch (result)
		{
			case PrototypeSynergyService.PurchaseResult.SUCCESS:
				{
					if (WebPlayerSettings.IsWebPlayerMode)
					{
						// For SKU bundle purchases like the Starter Pack, the cached copy of the StoreItemDO
						// dictionary in Domain doesn't divulge the purchased ItemId.
						// For that need, we iterate over Domain's dictionary to retrieve the StoreItemDO that
						// has been popualted from the downloaded StoreItemDefs and match it against just the
						// name of the Item the user purchased.
						int itemTypeForMessage = -1;
						// itemTypeForMessage stays -1 if the item is not found, which is not
						// SPECIAL_OFFER, so the success message is still shown.
						foreach (var v in _domain.Store.StoreItems)
						{
							if (v.Value.Id == _domain.PurchasingItem.ItemId)
							{
								itemTypeForMessage = v.Value.ItemType;
								break;
							}
						}

						if (itemTypeForMessage != (int)StoreItemType.SpecialOffer)	// iOS requirements: We can't tell users to go to the store to buy special offers.
						{
							_messageManager.ShowMessage(_localizationManager.Localize(STORE_PURCHASE_SUCCESSFUL_TITLE), _localizationManager.Localize(STORE_PURCHASE_SUCCESSFUL_MESSAGE), null);
						}
					}
					// Success never reaches the error dialog below; outside web player mode it
					// shows no message at all.
					return;
				}

			case PrototypeSynergyService.PurchaseResult.FAILURE_PURCHASE_CANCELLED:
				{
					message = Client.Instance.GetPlatform() == Platform.iOS ? "STORE_PURCHASE_CANCELLED_MESSAGE_IOS" : "STORE_PURCHASE_CANCELLED_MESSAGE";
					break;
				}
			case PrototypeSynergyService.PurchaseResult.FAILURE_NOSTORE:
				{
					message = Client.Instance.GetPlatform() == Platform.Android ? "MESSAGE_GOOGLE_PLAY_NOT_CONFIGURED" : "ERROR_PURCHASE_FAILED";
					break;
				}
			case PrototypeSynergyService.PurchaseResult.FAILURE_NOMTX:
				{
					message = "CONNECTION_ERROR_MESSAGE";
					break;
				}
			case PrototypeSynergyService.PurchaseResult.FAILURE_PURCHASE_IN_PROGRESS:
				{
					message = "STORE_DELAYED_TRANSACTION_PENDING";
					break;
				}
			case PrototypeSynergyService.PurchaseResult.FAILURE_ALREADY_OWNED:
				{
					message = "STORE_FAILED_ALREADY_OWNED";
					break;
				}
			case PrototypeSynergyService.PurchaseResult.FAILURE_PAYMENT_NOT_ALLOWED:
				{
					message = "ERROR_PURCHASE_BILLING_UNAVAILABLE";
					break;
				}
			case PrototypeSynergyService.PurchaseResult.DELAYED_TRANSACTION_PENDING:
				{
					message = "STORE_DELAYED_TRANSACTION_PENDING";
					// A pending transaction still counts as a purchase of the current item: the
					// count starts at 1 or goes up by one.
					if (_domain.Player.Purchases.ContainsKey(_domain.PurchasingItem.ItemId))
					{
						_domain.Player.Purchases[_domain.PurchasingItem.ItemId] += 1;
					}
					else
					{
						_domain.Player.Purchases.Add(_domain.PurchasingItem.ItemId, 1);
					}
                    Log.Debug("PurchaseResultHelper: ItemId = " + _domain.PurchasingItem.ItemId + ". Count = " + _domain.Player.Purchases[_domain.PurchasingItem.ItemId]);

					int itemTypeToRefresh = 0;
					foreach (var v in _domain.Store.StoreItems)
					{
						if (v.Value.Id == _domain.PurchasingItem.ItemId)
						{
							itemTypeToRefresh = v.Value.ItemType;
							break;
						}
					}
					// Special offers get their store items rebuilt so that the pending offer is
					// reflected, and the view switches to the units page.
					if (itemTypeToRefresh == (int)StoreItemType.SpecialOffer)
					{
						StoreTabsPopupView storeView = UIC.GetView<StoreTabsPopupView>(true);
						if (storeView != null)
						{
							storeView.SetupStoreItems();
							storeView.SwitchToUnitsPage(false);
						}
					}

					// In web player mode the pending message is shown with no title and the method
					// returns; elsewhere it falls through to the error dialog with the error
					// title.
					if (WebPlayerSettings.IsWebPlayerMode)
					{
						_messageManager.ShowMessage(string.Empty, _localizationManager.Localize(message), null);
						return;
					}
					break;
				}
			default:
				{
					message = "ERROR_PURCHASE_FAILED";
					break;
				}
		}
		MessagePremiumPurchaseError(message);
	}

	/// <summary>
	/// Shows error message for the premium purchase failure
	/// </summary>
	private void MessagePremiumPurchaseError(string message)
	{
		_messageManager.ShowMessage(_localizationManager.Localize("ERROR_PURCHASE_TITLE"), _localizationManager.Localize(message), null);
	}
	#endregion
}
