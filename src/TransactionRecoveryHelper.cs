using System.Collections;
using UnityEngine;

public class TransactionRecoveryHelper: MonoBehaviour, ILoggable
{
	// Inject instances from Injector
	[Inject]
	private LocalizationManager _localizationManager;
	[Inject]
	private MessageManager _messageManager;
	[Inject]
	private Domain _domain;
	[Inject]
	private PurchaseResultHelper _purchaseResultHelper;
	[Inject]
	private GlobalUi _globalUi;
	[Inject]
	private StateController _stateController;
	[Inject]
	private Config _config;
	[Inject]
	private PrototypeSynergyService _synergyProxy;
	private static readonly string TRANSACTION_RECOVERY_GENERIC_MESSAGE_PLURAL_KEY = "TRANSACTION_RECOVERY_GENERIC_MESSAGE_PLURAL";
	private static readonly string BUTTON_STORE_GEMS_TAB_KEY = "BUTTON_STORE_GEMS_TAB";
	private static readonly string TRANSACTION_RECOVERY_GENERIC_MESSAGE_KEY = "TRANSACTION_RECOVERY_GENERIC_MESSAGE";
	private static readonly string TRANSACTION_RECOVERY_GENERIC_TITLE_KEY = "TRANSACTION_RECOVERY_GENERIC_TITLE";
	private static readonly string PENDING_TRANSACTION_MESSAGE_TITLE_KEY = "PENDING_TRANSACTION_MESSAGE_TITLE";
	private static readonly string PENDING_TRANSACTION_MESSAGE_KEY = "PENDING_TRANSACTION_MESSAGE";
	private static readonly string TRANSACTION_RECOVERY_UNKNOWN_GENERIC_MESSAGE_KEY = "TRANSACTION_RECOVERY_UNKNOWN_GENERIC_MESSAGE";

	public void HandleUnprocessedTransactions()
	{
		// Register for MTX events if we haven't yet
		if (_synergyProxy.GetMTXNotificationCallback() == null)
		{
			// The callback is installed only once, so repeated calls on every resume never
			// register it twice.
			_synergyProxy.SetMTXNotificationCallback(OnMTXNotification);
		}

		// If a transaction is currently in progress, the user cannot receive
		// notification that the transaction previously had an error. Similarly,
		// if the client MTX flag is disabled, this cannot be true.
		if (_synergyProxy.IsTransactionInProgress() ||
			!_config.GetClientMtxEnabled())
		{
			// The callback registration above still happens on this early return, so a
			// notification arriving later can rerun this check once the current purchase ends.
			return;
		}

		// If the user purchased an item previously that results in a pending transaction the
		// user must be given the option to either wait or restore purchases
		if (_synergyProxy.IsPurchaseActionPending())
		{
			// The receipt callback is installed before the message is shown, so any receipt that
			// arrives while the player decides goes through MessageQueuedReceipt.
			_synergyProxy.SetBlockedMTXReceiptCallbackAndBlockReceiptProcessing(MessageQueuedReceipt);

			_messageManager.ShowErrorMessage (
                _localizationManager.Localize(PENDING_TRANSACTION_MESSAGE_TITLE_KEY),
				_localizationManager.Localize(PENDING_TRANSACTION_MESSAGE_KEY),
				_synergyProxy.RestorePurchases);
		}
		else
		{
			// Get the number of queued transactions. Anything we missed earlier
			// will have been queued up by the plugin as soon as a connection was
			// reestablished.
			int numberOfTransactions = _synergyProxy.CheckForRecoveredTransactions();

			// A zero or negative count falls through to the queue check, which still claims
			// receipts left over from an earlier run.
			if (numberOfTransactions > 0)
			{
				// Take over responsibility for processing incoming MTX receipts
				_synergyProxy.SetBlockedMTXReceiptCallbackAndBlockReceiptProcessing(MessageQueuedReceipt);

				// Kick off receipt recovery, which will iterate
				_synergyProxy.ProcessNextRecoveredTransaction();
			}
			else if (!_synergyProxy.ReceiptQueueIsEmpty()) {
				// Make sure a callback is set before we unblock incoming receipts
				// This ensures we take responsibility over receipts if we left unprocessed receipts in the queue,
				// even if no new receipts were added by the plugin
				_synergyProxy.SetBlockedMTXReceiptCallbackAndBlockReceiptProcessing(MessageQueuedReceipt);
			}
		}
	}

	/// <summary>
	/// Displays an error message that some transaction went on unprocessed
	/// because of a client or cloud error. On OK, give the user the ability
	/// to move forward or retry.
	/// </summary>
	/// <remarks>
	/// If a transaction went on unprocessed because of an error, that
	/// transaction will continue to be queued and loaded. The user should not
	/// receive an error message for any transaction that has already returned
	/// an error.
	/// </remarks>
	/// <param name="productId">The product id of the transaction that did not go through.</param>
	private void MessageQueuedReceipt(string productId) {
		// Stays null when no store item matches the product id; that case gets the unknown-item
		// message and no PurchasingItem or transaction data is set.
		StoreItemDO storeItem = null;

		foreach (var currentStoreItem in _domain.Store.StoreItems.Values) {
			// Compares the offer's product id as a string, so the incoming id must match its
			// ToString form exactly; the first match wins if ids repeat.
			if (currentStoreItem.Offer.ProductId.ToString() == productId) {
				storeItem = currentStoreItem;
				break;
			}
		}

		string genericMessage;

		System.Action<PrototypeSynergyService.PurchaseResult> completeCallback;

		if (storeItem != null) {
			// PurchasingItem and the current premium transaction are filled in before crediting
			// starts, so the purchase result handling sees the recovered item as the one being
			// bought.
			_domain.PurchasingItem.ItemId = storeItem.Id;
			_domain.PurchasingItem.CurrencyType = storeItem.Offer.CurrencyType;
			_domain.PurchasingItem.Price = storeItem.Offer.Price;
			// A recovered receipt always stands for a single purchase, so the quantity is fixed at
			// 1.
			_domain.PurchasingItem.Quantity = 1;

			_domain.SetCurrentPremiumCurrencyTransactionDO(new CurrentPremiumCurrencyTransactionDO
			{
				PaymentCurrency = storeItem.Offer.CurrencyType,
				ItemType = storeItem.ItemType,
				ProductId = storeItem.Offer.ProductId.ToString(),
				PaymentAmountInCents = storeItem.Offer.Price
			});

			// Currency items name the amount plus the gems tab label, for example "500" followed
			// by the localized tab name; other items name the pack instead.
			if (storeItem.ItemType == (int)StoreItemType.Currency)
			{
				genericMessage = _localizationManager.LocalizeAndFormat(TRANSACTION_RECOVERY_GENERIC_MESSAGE_PLURAL_KEY,
					storeItem.Quantity.ToString() + " " + _localizationManager.Localize(BUTTON_STORE_GEMS_TAB_KEY));
			}
			else
			{
				genericMessage = _localizationManager.LocalizeAndFormat(TRANSACTION_RECOVERY_GENERIC_MESSAGE_KEY,
					_localizationManager.Localize("#_PACK_NAME".Replace("#", storeItem.GetLocalizedId())));
			}

			// knownItem is true only here, which lets HandleCreditingComplete open the pack view;
			// unknown items never reach that branch.
			completeCallback = (result) => HandleCreditingComplete(result, true);
		}
		else
		{
			// This can only happen if we came up with an unhandled ItemDO
			genericMessage = _localizationManager.Localize(TRANSACTION_RECOVERY_UNKNOWN_GENERIC_MESSAGE_KEY);

			completeCallback = (result) => HandleCreditingComplete(result, false);
		}

		// Receipt processing stays blocked until the player confirms this message, so crediting
		// starts only after OK.
		_messageManager.ShowErrorMessage (_localizationManager.Localize(TRANSACTION_RECOVERY_GENERIC_TITLE_KEY),
			genericMessage,
			() =>
			{
				// Trap responsibility for incoming transactions, and begin processing immediately
				_purchaseResultHelper.SetPurchaseCallbacksAndUnblockReceiptProcessing(completeCallback);
			});
	}

	/// <summary>
	/// Handles what to do once all transactions have been recovered. On a success,
	/// process and consume the transaction. If there are still recovered transactions
	/// remaining, repeat transaction recovery. On a failure, do nothing.
	/// </summary>
	/// <remarks>
	/// On a success, the plugin will automatically acknowledge the success to the
	/// platform. Platforms other than iOS will also consume the transaction.
	///
	/// If a transaction fails to recover because a pack cannot be opened for
	/// contents, the UI will transition to that state and give the user the ability
	/// to retry opening the pack.
	/// </remarks>
	/// <param name="result">The result of crediting the transaction.</param>
	private void HandleCreditingComplete(PrototypeSynergyService.PurchaseResult result, bool knownItem) {
		// Failed results do nothing here; the player does not get a second message for a receipt
		// that has already failed.
		if (result == PrototypeSynergyService.PurchaseResult.SUCCESS) {
			// Follow-up work runs only while the main screen or the store popup is visible, so
			// recovery never interrupts other screens.
			if (UIC.IsVisible<MainScreenView>() || UIC.IsVisible<StoreTabsPopupView>()) {
				// The pack view opens only for a known pack that actually has units; otherwise the
				// next queued transaction is checked.
				if (knownItem &&
					_domain.CurrentPremiumCurrencyTransaction.ItemType == (int)StoreItemType.Pack &&
					_domain.PackContents.Units.Count > 0)
				{
					Hashtable paramTable = new Hashtable();
					// Only the presence of these keys matters; their values are left empty.
					paramTable.Add("PackOpeningScreenView.HideBuyAnother", string.Empty);
					paramTable.Add("PackOpeningScreenView.CleanExit", string.Empty);
					// Entering the pack state ends this chain, so any further recovered
					// transactions wait for the next resume or notification.
					_stateController.EnterState<PackOpeningScreenState>(paramTable, BusyOverlay.BusyOverlayMode.rotatingTips, 0f, "CLICKCATCHER_WAIT");
				} else {
					// Check for more recovered transactions
					HandleUnprocessedTransactions();
				}
			}
		}
	}

	#region Mtx callbacks
	void OnMTXNotification(string name)
	{
		switch (name)
		{
		// Both finishing a restore and recovering transactions lead to the same check of pending
		// and queued receipts.
		case "nimble.notification.mtx.restorepurchasedtransactionsfinished":
		case "nimble.notification.mtx.transactionsrecovered":
			// Actually, the purchase receipt handler will pick this up for us.
			HandleUnprocessedTransactions();
			break;
		}
	}
	#endregion

	/// <summary>
	/// Handles the app state going into the background. Sets a flag.
	/// </summary>
	/// <remarks>
	/// Necessary because Unity deals with background/foreground
	/// pause/unpause events.
	/// </remarks>
	void OnApplicationPause(bool paused)
	{
		// Unity sends both going to the background and coming back through this single pause
		// callback.
		HandleApplicationStateChange(paused);
	}

	// Handle on pause/unpause
	void HandleApplicationStateChange(bool paused)
	{
		// Only resuming triggers the check; going to the background does nothing.
		if (!paused)
		{
            HandleUnprocessedTransactions();
		}
	}
}
