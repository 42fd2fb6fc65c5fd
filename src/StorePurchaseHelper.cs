/*
 * Runs store purchases from the clicked item to the result. Purchase looks up the item, runs
 * CanMakePurchase, asks for confirmation when the price is in gems, and FinishPurchase records the
 * item in _domain.PurchasingItem. That record then goes to the platform store for real money or to
 * Services.BuyItem for other currencies. Success ends in the callback set by SetHelperCallback
 * when there is one, or else in the pack-opening screen. The failure paths shown call
 * UnblockStorePopupInput, since the store popup's input stays blocked until then.
 * _purchaseLocation, _storeItemTemp and _completionCallback carry state between these asynchronous
 * steps.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.ObjectModel;
using Protos;

public class StorePurchaseHelper : ILifecycleAware, IStorePurchaseHelper, ILoggable
{
	/// <summary>
	/// Pack opening only starts when one of these exact view types is open. The match is on the
	/// exact type, so subclasses do not count.
	/// </summary>
	static readonly ReadOnlyCollection<Type> OPEN_PACK_SAFE_LOCATIONS = new ReadOnlyCollection<Type>(new Type[] {
		typeof(MainScreenView),
		typeof(PackOpeningScreenView),
		typeof(StoreTabsPopupView),
		typeof(BattleResultsPopupView)
	});

	[Inject]
	private Domain _domain;
	
	[Inject]
	private MessageManager _messageManager;

    [Inject]
    private PurchaseResultHelper _purchaseResultHelper;
	
	[Inject]
	private LocalizationManager _localizationManager;
	
	[Inject]
	private ConsumeScreenHelper _consumeScreenHelper;

	[Inject]
	private StateController _stateController;

	[Inject]
	private PrototypeSynergyService _synergyProxy;

	private PurchaseLocationEnum _purchaseLocation;

	/// <summary>
	/// Holds one pending gem confirmation; a second gem Purchase before the answer replaces it.
	/// </summary>
	private StoreItemDO _storeItemTemp; // for confirm gem spend

	private Action _completionCallback = null;
	private static StorePurchaseHelper _instance;
	/// <summary>
	/// Created lazily from the injector; Reset clears it, so the next access fetches a fresh one.
	/// </summary>
	public static StorePurchaseHelper Instance
	{
		get
		{
			if (_instance != null)
				return _instance;
			else
				_instance = Injector.Instance.Get<StorePurchaseHelper>();
			return _instance;
		}
	}

	public void Reset()
	{
		_instance = null;
	}

	public void Purchase(string itemId, PurchaseLocationEnum purchaseLocation)
	{
		// play confirm store item purchase sound
		AudioPoolSystem.Instance.PlayUIButtonClick();

		// Kept for the telemetry sent once the purchase completes.
		_purchaseLocation = purchaseLocation;

		// We grab the current currency type before purchase so that we can know to reopen to the right tab.
		if (_purchaseLocation == PurchaseLocationEnum.StoreTabsPopupView)
		{
			var storeTabs = UIC.GetView<StoreTabsPopupView>(false);
			if (storeTabs != null)
			{
				_domain.PackOpenTransitionInfo.Add("OpenTabKey", storeTabs.CurrentStoreCategory);
			}	
		}

		StoreItemDO storeItem = null;
		if (!_domain.Store.StoreItems.TryGetValue(itemId, out storeItem))
		{
			LogExtensions.LogError(this, "Clicked a store item that does not exist. Something was setup or shutdown incorrectly.");
			UnblockStorePopupInput();
			return;
		}
			
		// CanMakePurchase shows its own message, so here only the popup input is restored.
		if (!CanMakePurchase(storeItem))
		{
			UnblockStorePopupInput();
			return;
		}

		if (storeItem.Offer.CurrencyType == CurrencyType.GEMS)
		{
			// Confirm purchase with player
			_storeItemTemp = storeItem;
			// The purchase goes on only in GemSpendConfirmed, using the item saved just above.
			_messageManager.ShowConfirmGemSpendMessage(storeItem.Offer.Price.ToString(), GemSpendConfirmed, GemSpendCanceled);
		}
		else
		{
			FinishPurchase(storeItem);
		}
	}

	private void GemSpendConfirmed()
	{
		StoreItemDO storeItem = _storeItemTemp;
		_storeItemTemp = null;
		FinishPurchase(storeItem);
	}
	
	private void GemSpendCanceled()
	{
		_storeItemTemp = null;
		UnblockStorePopupInput();
	}

	private void FinishPurchase(StoreItemDO storeItem)
	{
		// play the cash register sound
		AudioPoolSystem.Instance.PlayCoinSound();
		
		_domain.PurchasingItem.ItemId			 = storeItem.Id;
		_domain.PurchasingItem.CurrencyType		 = storeItem.Offer.CurrencyType;
		_domain.PurchasingItem.Price			 = storeItem.Offer.Price;
		_domain.PurchasingItem.Quantity			 = 1;
		_domain.PurchasingItem.StoreItem		 = storeItem;
		// CurrencySuperType keeps the offer's own currency, while CurrencyType is the one sent on;
		// OnPackPurchaseSucceeded reads it to spot voucher currencies.
		_domain.PurchasingItem.CurrencySuperType = storeItem.Offer.CurrencyType;
		
		if (storeItem.Offer.CurrencyType == CurrencyType.MTX)
		{
			DoRealMoneyPurchase(storeItem);
		}
		else
		{
			DoSoftCurrencyPurchase();
		}
	}

	/// <summary>
	/// The FTUE form skips CanMakePurchase and the gem confirmation. It sets only currency, id and
	/// quantity, so other PurchasingItem fields keep earlier values, and an unlisted type leaves
	/// the id unchanged.
	/// </summary>
	public void Purchase(StoreManager.FtuePackType type)
	{
		switch (type)
		{
			case StoreManager.FtuePackType.Bronze:
				_domain.PurchasingItem.CurrencyType = CurrencyType.GOLD;
				_domain.PurchasingItem.ItemId = "item-bronze-ftue-pack";
				break;

			case StoreManager.FtuePackType.Silver:
				_domain.PurchasingItem.CurrencyType = CurrencyType.GOLD;
				_domain.PurchasingItem.ItemId = "item-silver-ftue-pack";
				break;

			case StoreManager.FtuePackType.Gold:
				_domain.PurchasingItem.CurrencyType = CurrencyType.GEMS;
				_domain.PurchasingItem.ItemId = "item-gold-ftue-pack";
				break;
		}

		_domain.PurchasingItem.Quantity = 1;

		AudioPoolSystem.Instance.PlayCoinSound();

		DoSoftCurrencyPurchase();
	}
	
	private bool CanMakePurchase(StoreItemDO storeItem)
	{
		// The first failing check wins, and every later check plays the error sound before showing
		// its message.
		if (_synergyProxy.IsTransactionInProgress())
		{
			this.Log("Purchase request ignored. Transaction already in progress");
			return false;
		}
			
		// Roster and gear room are checked only for packs, using the item's MinRosterSpace and
		// MinGearSpace.
		if (storeItem.ItemType == (int)StoreItemType.Pack && _domain.Roster.PutsOverMaxRosterSizeLimit(storeItem.MinRosterSpace))
		{
			AudioPoolSystem.Instance.PlayUIErrorSound();
			_consumeScreenHelper.RosterFullMessage();
			return false;
		}

		if (storeItem.ItemType == (int)StoreItemType.Pack && _domain.GearList.PutsOverMaxGearSizeLimit(storeItem.MinGearSpace))
		{
			AudioPoolSystem.Instance.PlayUIErrorSound();
			_messageManager.ShowMessage(_localizationManager.Localize("MESSAGE_TOO_MANY_HEADER"), _localizationManager.Localize("MESSAGE_TOO_MANY_GEAR"));
			return false;
		}

        // Real-money offers skip the balance check; the platform store charges them.
        if (storeItem.Offer.CurrencyType != CurrencyType.MTX && storeItem.Offer.Price > _domain.Player.CurrencyOnHand(storeItem.Offer.CurrencyType))
		{
			AudioPoolSystem.Instance.PlayUIErrorSound();
			var voucher = _domain.PackVoucherDefinitions.GetVoucherDefinition(storeItem.Offer.CurrencyType);
			if (voucher != null)
			{
			    // The item's localized id replaces "#" to form a key: an id of "starter" gives
			    // "starter_PACK_NAME".
			    var packTitle = _localizationManager.Localize("#_PACK_NAME".Replace("#", storeItem.GetLocalizedId()));
				_messageManager.ShowMessage(_localizationManager.LocalizeAndFormat(voucher.InsufficientFundsTitleLocKey, packTitle), _localizationManager.LocalizeAndFormat(voucher.InsufficientFundsMessageLocKey, packTitle));
			}
			else
			{
				// When dismissed, this message takes the player to the gem store through
				// CantAffordTransitionHandler.
				_messageManager.ShowMessage(_localizationManager.Localize("MESSAGE_CANT_AFFORD_HEADER"), _localizationManager.Localize("MESSAGE_CANT_AFFORD_BODY"), CantAffordTransitionHandler);
			}
			return false;
		}
        
		return true;
	}

	private void DoRealMoneyPurchase(StoreItemDO item)
	{
		// Is MTX functionality enabled in this version of the app?
		if (! Config.Instance.GetClientMtxEnabled())
		{
			_messageManager.ShowErrorMessage(_localizationManager.Localize("ERROR_MTX_DISABLED_TITLE"), _localizationManager.Localize("ERROR_MTX_DISABLED_MESSAGE"), UnblockStorePopupInput);
			return; 
		}
		
		// Stored on the domain so HandlePremiumPurchaseCompleted can read the transaction back
		// when the result arrives.
		_domain.SetCurrentPremiumCurrencyTransactionDO(new CurrentPremiumCurrencyTransactionDO
		{
			PaymentCurrency = item.Offer.CurrencyType,
			ItemType = item.ItemType,
			ProductId = item.Offer.ProductId.ToString(),
			PaymentAmountInCents = item.Offer.Price,
		});

        // Set up before the platform purchase starts, so any result, including the immediate
        // failure below, reaches HandlePremiumPurchaseCompleted.
        _purchaseResultHelper.SetPurchaseCallbacksAndUnblockReceiptProcessing(HandlePremiumPurchaseCompleted);
        // A purchase the platform store does not start (no store signed in) is handed on as a failed one.
        if (!_synergyProxy.PurchaseItem(_domain.CurrentPremiumCurrencyTransaction.ProductId))
        {
            _purchaseResultHelper.PurchaseCompleted(PrototypeSynergyService.PurchaseResult.FAILURE_NOSTORE);
        }
	}

    private void HandlePremiumPurchaseCompleted(PrototypeSynergyService.PurchaseResult result)
    {
        if(result == PrototypeSynergyService.PurchaseResult.SUCCESS)
        {
            // Domain is fetched again from the injector before the transaction is read back.
            _domain = Injector.Instance.Get<Domain>();
            CurrentPremiumCurrencyTransactionDO purchasedItem = _domain.CurrentPremiumCurrencyTransaction;

            _synergyProxy.SendGameTelemetryEvent(TelemetryEvent.MTXBundleOpened, TelemetryEventKey.ItemLocation, _purchaseLocation.ToString(), TelemetryEventKey.ProductID, purchasedItem.Id, TelemetryEventKey.PlayerLevel, _domain.Player.Level.ToString());

            // Only a pack that produced units leads to pack opening; other premium items just
            // unblock input and run the callback.
            if (purchasedItem.ItemType == (int) StoreItemType.Pack && _domain.PackContents.Units.Count > 0)
            {
                if (_completionCallback != null)
                {
                    UnblockStorePopupInput();
                    _completionCallback();
                }
                else
                {
					ContinueToPackOpeningScreen();
                }
            }
            else
            {
                UnblockStorePopupInput();

                // These are gems -> gold purchases you can make with real money, but no pack.
                // There were no pack results to show but also we need to run the helper callback!
                if (_completionCallback != null)
                {
                    UnblockStorePopupInput();
                    _completionCallback();
                }
            }
        }
        else
        {
            UnblockStorePopupInput();
        }
    }

	private void DoSoftCurrencyPurchase()
	{
		var purchasingItem = _domain.PurchasingItem;
		// The request carries the item id and the converted currency; the result returns through
		// the two callbacks below.
		var req = new StoreTransactionRequest
		{
			ItemId = purchasingItem.ItemId,
			PaymentCurrency = ConvertCurrencyType(purchasingItem.CurrencyType),
		};

		var sa = new ServiceActions
		{
			Succeeded = OnPackPurchaseSucceeded,
			Failed = OnPackPurchaseFailed
		};
		Services.BuyItem(sa, req);
	}

	/// <summary>
	/// Maps a specific voucher or key currency to its general kind for the request; vouchers are
	/// checked first, and any other currency passes through unchanged.
	/// </summary>
	private int ConvertCurrencyType(int currencyType)
	{
		if (_domain.PackVoucherDefinitions.GetVoucherDefinition(currencyType) != null)
			return CurrencyType.PACK_VOUCHER;
		if (_domain.NexusKeyDefinitions.GetKeyDefinition(currencyType) != null)
			return CurrencyType.NEXUS_KEY;
		return currencyType;
	}

	private void CantAffordTransitionHandler()
	{
		// Treating a Store purchase as ALMOST like a transition should support all of the transition data -- 
		// this isn't just confusing, because I think we should change how the unit preview is generated so there is only one way transition data is passed instead of two.
		if(UIC.IsVisible<PackOpeningScreenView>())
		{
			Hashtable transitionData = null;
			
			transitionData = new Hashtable();
			transitionData.Add("IgnoreChimeKey", true);
			transitionData.Add("OpenTabKey", "GEMS");
			transitionData.Add("initMainScreenPopup", "StoreTabsPopupView");

			_stateController.EnterState<MainScreenState>(transitionData, BusyOverlay.BusyOverlayMode.rotatingTips, 0, "CLICKCATCHER_WAIT");
		}
		else
		{
			StoreTabsPopupView storeTabs = UIC.GetView<StoreTabsPopupView>(true);
			
			if(storeTabs != null)
			{
				storeTabs.SwitchToGemsPage();
			}
			else
			{
				Hashtable transitionData = null;
				
				transitionData = new Hashtable();
				transitionData.Add("OpenTabKey", "GEMS");

				UIC.ShowView<StoreTabsPopupView>(transitionData);
			}
		}
	}

	private void OnPackPurchaseSucceeded()
	{
        _domain = Injector.Instance.Get<Domain>();
        PurchasingItemDO purchasingItem = _domain.PurchasingItem;

		// send tracking event for purchased item
		if (purchasingItem.CurrencyType == CurrencyType.GOLD)
		{
			_synergyProxy.SendRequiredTelemetryEvent(TelemetryEvent.StoreItemPurchased_Gold, TelemetryEventKey.TransactionValue, purchasingItem.Price.ToString(), TelemetryEventKey.ProductID, purchasingItem.ItemId, TelemetryEventKey.ProductType, "Pack");
		}
		else if (purchasingItem.CurrencyType == CurrencyType.GEMS)
		{
		    _synergyProxy.SendRequiredTelemetryEvent(TelemetryEvent.StoreItemPurchased_Gem, TelemetryEventKey.TransactionValue, purchasingItem.Price.ToString(), TelemetryEventKey.ProductID, purchasingItem.ItemId, TelemetryEventKey.ProductType, "Pack");
		}
        else if (_domain.PackVoucherDefinitions.GetVoucherDefinition(purchasingItem.CurrencySuperType) != null)
        {
            var amount = 1;
		    _synergyProxy.SendGameTelemetryEvent(TelemetryEvent.PotentialBattleOpponent_PackVoucher, TelemetryEventKey.ProductType, purchasingItem.CurrencyType.ToString(), TelemetryEventKey.ItemLocation, _purchaseLocation.ToString(), TelemetryEventKey.Quantity, amount.ToString());
        }
				
		_synergyProxy.SendGameTelemetryEvent(TelemetryEvent.MTXBundleOpened, TelemetryEventKey.ItemLocation, _purchaseLocation.ToString(), TelemetryEventKey.ProductID, purchasingItem.ItemId, TelemetryEventKey.PlayerLevel, _domain.Player.Level.ToString());

		FTUEManager.Instance.HandleStateEventForFtue(FtueScriptEvents.UnitPurchaseSucceeded);
	
        // A helper callback takes over completely; without one the flow moves to pack opening.
        if (_completionCallback != null)
        {
            UnblockStorePopupInput();
            _completionCallback();
        }
        else
        {
			ContinueToPackOpeningScreen();
        }
	}

	private void OnPackPurchaseFailed(string s)
	{
		AudioPoolSystem.Instance.PlayUIErrorSound();

		UnblockStorePopupInput();
	}

	/// <summary>
	/// The callback stays set for every later purchase until ClearHelperCallback is called.
	/// </summary>
	public void SetHelperCallback(Action callback)
	{
		_completionCallback = callback;
	}

	public void ClearHelperCallback()
	{
		_completionCallback = null;
	}
	
	private void ContinueToPackOpeningScreen()
	{
		// With no safe view open nothing happens, and input is not unblocked on this path.
		var storePurchaseSafeLocations = UIC.Views(ViewType.PopupOrScreen, true).Find(view => OPEN_PACK_SAFE_LOCATIONS.Contains(view.GetType()));
		if(storePurchaseSafeLocations != null)
		{
			_stateController.EnterState<PackOpeningScreenState>(null, BusyOverlay.BusyOverlayMode.rotatingTips, 0.0f, "CLICKCATCHER_WAIT");
		}
	}
	
	private void UnblockStorePopupInput()
	{
		// Does nothing when the store popup is not open.
		var storeTabs = UIC.GetView<StoreTabsPopupView>(true);
		if(storeTabs != null)
		{
			storeTabs.UnblockInput();
		}
	}
}
