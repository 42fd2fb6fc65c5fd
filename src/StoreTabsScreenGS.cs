using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using iGUI;
using Protos;
using static EASP.Tracking;

#region Variable Objects

public class StoreTabsScreenGS : GameState
{
	private static Domain Domain { get { return Injector.Instance.Get<Domain>(); } }

	private const string	STORE_FAILED_TITLE_LOC_STRING					= "ERROR_PURCHASE_TITLE";
	private const string	STORE_FAILED_MESSAGE_LOC_STRING					= "ERROR_PURCHASE_FAILED";
	private const string	CONNECTION_FAILED_MESSAGE_LOC_STRING				= "CONNECTION_ERROR_MESSAGE";
	private const string	STORE_PREMIUM_CREDIT_FAILED_MESSAGE_LOC_STRING	= "ERROR_PREMIUM_SERVER_CREDIT_FAILED";
	private const string	STORE_PURCHASE_MESSAGE_TITLE_LOC_STRING			= "STORE_PURCHASE_MESSAGE_TITLE";
	private const string	STORE_PURCHASE_CANCELED_MESSAGE_LOC_STRING		= "PURCHASE_CANCELED_MESSAGE_TITLE";

	#region Transition Keys

	public const string STORE_IGNORE_CHIME_KEY	= "IgnoreChimeKey";
	public const string STORE_HEROES_TAB_KEY	= "HeroesStoreKey";
	public const string STORE_GEMS_TAB_KEY 		= "GemsStoreKey";
	public const string DISABLE_QUEST_BUTTON 	= "disable_store_button";

	#endregion

	private const float QUEST_BUTTON_DISABLED_OPACITY		= 0.5f;
	private const float FREEGEMS_BURSTLY_UNAVAIL_OPACITY	= 0.5f;
	private const float PREMIUM_SYNERGY_UNAVAIL_OPACITY		= 0.5f;

	private readonly View<StoreTabsScreenElements> view = new View<StoreTabsScreenElements>();

	#region Smart Object

	private const string				PACK_SMART	= "ui.PackSmart";
	private Object						packPrefab;
	private bool						succeeded;
	/// <summary>
	/// Static so the static callbacks can read the transaction state without an instance. It is
	/// shared by every instance and is not reset on exit.
	/// </summary>
	private static PremiumStoreState	premiumStoreState;
	#endregion

	/// <summary>
	/// This is set only in CancelPremiumPurchaseTransaction and cleared at the start of each native
	/// purchase. It lets a cancel that happened out of focus run when focus returns.
	/// </summary>
	private bool						cancelPremiumPurchaseTransactionCalled;
	private bool						isAppInFocus		= true;

	private ResourceCollection		   _smartObjects;

	//this holds handles for all the textures loaded
	//so that we can release all the handles when transitioning out of this state
	private List<ResourceHandle> _textureHandles = new List<ResourceHandle>();

    #region Waiters

	private readonly Waiter loadWaiter = new Waiter();
	private readonly Waiter showWaiter = new Waiter();

	#endregion

#endregion Variable Objects

	///////////////////////////////
	#region Control Flow

	public StoreTabsScreenGS()
	{
		//NOTE: if you add any state variable, make sure to initialize it
		//or have it's initialization be safe in another function
		//Because this constructor won't be called again.
		//Constructor functions will only run once at the start of the application.
		_instance = this;
		Initialized = false;

		// Declare the Load Waiter so that we can get ready
		loadWaiter.Wait(ViewReady)
				  .Wait(SmartObjectReady)
				  .Wait(AllDataInitialized)
				  .OnFinished(ReadyToShow);

		// Declare the Show Waiter so that we can fade in
		showWaiter.Wait(ReadyToShow)
				  .Wait(StorePopulated)
				  .Wait(OnShow)
				  .OnFinished(FadeIn);

		// Grab the Smart Objects we want
		_smartObjects = ResourceCache.Instance.GetResources(new List<string>() { PACK_SMART }, ( ResourceCollection resCollection, List<object> payload ) => {
			_smartObjects = resCollection;
			SmartObjectReady();
		}, 
		null, 
		( ResourceError resError, List<object> payload ) => {
			Debug.LogError("Could not load smart objects for RunesScreenGS!");
		});
	}

	private static StoreTabsScreenGS _instance = null;
	public static bool hasInstance() { return _instance != null; }
	public static StoreTabsScreenGS getInstance() { return _instance; }

	// Runs AFTER the Smart Object is setup
	void ViewReady() 
	{
		view.Enabled = false;
		view.Root.depth = -1000;

		// By default, always active the cards tab 
		SwitchToHeroTab(false);

		// Setup other callbacks
		view.Elements.ApplicationFocus += HandleApplicationFocus;
		view.Elements.ClickCatcher.clickCallback = OnClose;

		view.Elements.CloseButton.clickUpCallback	   = OnClose;
		view.Elements.BuyCardPacksButton.clickUpCallback = OnBuyCardsTabHit;
		view.Elements.BuyGemsButton.clickUpCallback = OnBuyGemsTabHit;
		view.Elements.QuestModeButton.clickUpCallback = HandleQuestModeButtonClick;

		view.Elements.TitleLabel.label.text	 = LocalizationManager.Instance.LocalizeString("STORE_TITLE");
		view.Elements.BuyGemsButton.label.text = LocalizationManager.Instance.LocalizeString("BUTTON_STORE_GEMS_TAB");
		view.Elements.BuyCardPacksButton.label.text = LocalizationManager.Instance.LocalizeString("BUTTON_STORE_HERO_TAB");
		view.Elements.QuestLabel.label.text = LocalizationManager.Instance.LocalizeString("STORE_QUEST_FOR_GEMS");

		object o = GetTransitionObject(DISABLE_QUEST_BUTTON);
		if (o != null && (bool)o)
		{
			view.Elements.QuestModeContainer.setOpacity(0.5f);
			view.Elements.QuestModeButton.setEnabled(false);
		}
		else
		{
			view.Elements.QuestModeContainer.setOpacity(1f);
			view.Elements.QuestModeButton.setEnabled(true);
		}
		view.Elements.PackListBox.enabled = true;

		// Set our initial state on synergy, so buttons handle correctly the first time.
		if (!EASPProxy.IsSynergyAvail())
			OnSynergyAvailNotification(false); //calling the function instead of awaiting callback


		GlobalUi.Instance.Top.HomeButtonActive = true;
		EASPProxy.AddSynergyAvailNotification(OnSynergyAvailNotification); // sync valueince works off of callback

		loadWaiter.Called(ViewReady);
	}

	private void HandleQuestModeButtonClick(iGUIElement element)
	{
		if (FTUEManager.getInstance().IsFtueOverridingInput())
		{
			return;
		}

		AudioPoolSystem.Instance.PlayUIBigButtonClick();

		Transition.ToState<BattleMapGS>(null);
		PopupManager.Instance.Hide(true);
	}

	// Runs AFTER the Smart Object is loaded and BEFORE the Setup of the smart object
	void SmartObjectReady()
	{
		packPrefab = _smartObjects.GetFirst( PACK_SMART ).Get();

		loadWaiter.Called(SmartObjectReady);
	}

	/// <summary>
	/// Kick off some services for duty
	/// </summary>
	public override void OnEnter()
	{
		ClickCatcher.Instance.ShowWaitMessage(ClickCatcher.ClickCatcherState.darkenedScreen);

		// Get the View Ready
		view.Startup("StoreTabsScreenV", ViewReady, false);

		// Get our store if stale (the store's cache asks the server only when it is stale)
		Domain.Store.RefreshStoreItems(GetStoreSucceeded, GetStoreFailed);
	}

	/// <summary>
	/// Called in the move to the tutorial state
	/// </summary>
	override public iGUIElement GetElementForFtue(FtueHighlightedElements elementType) 
	{
		if (!Initialized)
		{
			UnityEngine.Debug.LogWarning("GetElementForFtue requested an element before initialized");
			return null;
		}

		if (view.Elements.PackListBox == null || view.Elements.PackListBox.allItems == null)
		{
			UnityEngine.Debug.LogWarning("view.Elements.PackListBox == null || view.Elements.PackListBox.allItems == null");
			return null;
		}

		// The indexes below go up to 2, so fewer than three items in the list would throw.
		if (view.Elements.PackListBox.allItems.Length <= 0)
		{
			UnityEngine.Debug.LogWarning("view.Elements.PackListBox.allItems.Length <= 0");
			return null;
		}

		if (elementType == FtueHighlightedElements.StoreTabsScreen_BronzePack)
			return view.Elements.PackListBox.allItems[0];

		if (elementType == FtueHighlightedElements.StoreTabsScreen_SilverPack)
			return view.Elements.PackListBox.allItems[1];

		if (elementType == FtueHighlightedElements.StoreTabsScreen_GoldPack)
			return view.Elements.PackListBox.allItems[2];

		if(elementType == FtueHighlightedElements.StoreTabsScreen_SilverPackButton)
			return view.Elements.PackListBox.allItems[1].GetComponentInChildren<iGUIButton>();

		if (elementType == FtueHighlightedElements.StoreTabsScreen_GoldPackButton)
			return view.Elements.PackListBox.allItems[2].GetComponentInChildren<iGUIButton>();

		if (elementType == FtueHighlightedElements.StoreTabsScreen_BronzePackButton)
			return view.Elements.PackListBox.allItems[0].GetComponentInChildren<iGUIButton>();

		return null;
	}
	
	/// <summary>
	/// Called when the tutorial engine wants to click a button.
	/// </summary>
	public override bool TriggerButtonEvent(FtueHighlightedElements elementType) 
	{
		if (elementType == FtueHighlightedElements.StoreTabsScreen_BronzePackButton)
			DoFTUEBronzePurchase();
		else if (elementType == FtueHighlightedElements.StoreTabsScreen_SilverPackButton)
			DoFTUESilverPurchase();
		else if (elementType == FtueHighlightedElements.StoreTabsScreen_GoldPackButton)
			DoFTUEGoldPurchase();

		// This returns true even for element types it does not handle.
		return true;
    }

	// Runs when we get a succeeded in the get store service
	// Continue to AllDataInitialized
	private void GetStoreSucceeded()
	{
		AllDataInitialized();
	}

	// Runs when we get a failed in the get store service
	// Handle the error
	private void GetStoreFailed(string s)
	{
		ClickCatcher.Instance.ClearWaitMessage();
		// If the store cannot be fetched, the screen is left before the waiters finish, so FadeIn
		// never runs.
		Transition.ToState<MainScreenGS>(null);
		Debug.LogError("GetStore() failed!");
	}

	// Continues the reference to ViewReady when the data has been initialized
	void AllDataInitialized()
	{
		loadWaiter.Called(AllDataInitialized);
	}

	/// <summary>
	/// Runs if the store didn't load
	/// </summary>
	private void HandleStoreFailure(string error)
	{
		succeeded = false;
		MessageManager.Instance.ShowMessage(LocalizationManager.Instance.LocalizeString(STORE_FAILED_TITLE_LOC_STRING), LocalizationManager.Instance.LocalizeString(STORE_FAILED_MESSAGE_LOC_STRING), null);
		ClickCatcher.Instance.ClearWaitMessage();
	}

	// Sets up the store items and calls ready to show
	void ReadyToShow()
	{
		// Declare all the Loader Inistilizers to we do this properly.
		loadWaiter.Wait( ViewReady ).Wait( AllDataInitialized ).OnFinished( ReadyToShow );

		// Setup our store items after we are loaded
		SetupStoreItems();
		
		showWaiter.Called( ReadyToShow );
	}

	void StorePopulated()
	{
		showWaiter.Called( StorePopulated );
	}

	public override void OnShow()
	{
        showWaiter.Called(OnShow);
	}

	void FadeIn()
	{
		if (GetTransitionInfo(STORE_GEMS_TAB_KEY) != null)
		{
			SwitchToPremiumTab();
		}
		if(FTUEManager.getInstance().IsFtueOverridingInput())
		{
			view.Elements.PackListBox.isLocked = true;
		}
		else
		{
			view.Elements.PackListBox.isLocked = false;
		}

		// The showWaiter is declared again so the next OnEnter waits for the same three signals
		// before fading in.
		showWaiter.Wait(ReadyToShow).Wait(OnShow).Wait(StorePopulated).OnFinished(FadeIn);
		view.Enabled = true;

		if (GetTransitionInfo(STORE_IGNORE_CHIME_KEY) == null)
		{
			AudioPoolSystem.Instance.PlayStoreOpenClip();
		}

		ClickCatcher.Instance.ClearWaitMessage();
		Initialized = true;

		Profile.EndProfile(GetType().Name);
	}

	// Swaps to the premium store
	private void OnBuyGemsTabHit(iGUIElement caller = null)
	{
		// Swap our state
		SwitchToPremiumTab(true);
	}

	/// <summary>
	/// Switch to the premium tab.
	/// </summary>
	/// <param name="playUITabSound">If set to <c>true</c> play UI tab sound.</param>
	public void SwitchToPremiumTab(bool playUITabSound = false)
	{
		GlobalUi.Instance.Top.SetPremiumCurrencySelected(true);
		GlobalUi.Instance.Top.SetSoftCurrencySelected(false);

		if (playUITabSound)
		{
			AudioPoolSystem.Instance.PlayUITabSound();
		}

		view.Elements.BuyGemsButton.setColor(Color.white);

		view.Elements.BuyCardPacksButton.setColor(Color.gray);

		view.Elements.OfferContainer.enabled  = true;
		view.Elements.PackListBox.enabled	  = false;

		view.Elements.TabsBackground.setScale(new Vector2(-1f, 1f));
		view.Elements.SubtextLabel.label.text = LocalizationManager.Instance.LocalizeString("STORE_SUBTEXT_GEMS");
	}

	// Swaps to the cards store
	private void OnBuyCardsTabHit(iGUIElement caller = null)
	{
		SwitchToHeroTab(true);
	}

	public void SwitchToHeroTab(bool playUITabSound = false)
	{
		GlobalUi.Instance.Top.SetPremiumCurrencySelected(false);
		GlobalUi.Instance.Top.SetSoftCurrencySelected(true);

		if (playUITabSound)
		{
			AudioPoolSystem.Instance.PlayUITabSound();
		}

		view.Elements.BuyCardPacksButton.setColor(Color.white);

		view.Elements.BuyGemsButton.setColor(Color.gray);

		view.Elements.OfferContainer.enabled  = false;
		view.Elements.PackListBox.enabled	  = true;

		view.Elements.TabsBackground.setScale(new Vector2(1f, 1f));
		view.Elements.SubtextLabel.label.text = LocalizationManager.Instance.LocalizeString("STORE_SUBTEXT_PACKS");
	}

	// Runs on window close
	private void OnClose(iGUIElement caller = null)
    {
		AudioPoolSystem.Instance.PlayPopupCloseSound();
        PopupManager.Instance.Hide(true);
    }
    
    // Cleans up after OnEnter()
    public override void OnExit()
    {
		// Elements may be null if the view never finished loading, so the detach and clear steps
		// are guarded.
		if(view.Elements != null)
		{
			view.Elements.ApplicationFocus -= HandleApplicationFocus;
		}

        // Without this removal, availability changes would reach a view that has already been shut
        // down.
        EASPProxy.RemoveSynergyAvailNotification(OnSynergyAvailNotification);

		GlobalUi.Instance.Top.SetPremiumCurrencySelected(false);
		GlobalUi.Instance.Top.SetSoftCurrencySelected(false);

		if(view.Elements != null)
		{
			view.Elements.PackListBox.removeAll();
		}
		
	    Initialized = false;
		view.Enabled = false;
		view.Shutdown();
    }

	public override void OnShutdown()
	{
		view.Shutdown();
	}

	#endregion Control Flow

	///////////////////////////////

	#region MainView

	// Sets up the store items so that they can be displayed
	void SetupStoreItems()
	{
		//Clearing all previous texture handles so that they dont conflict
		ResourceCacheUtil.ReleaseAndClearResourceHandles(_textureHandles);
		
		// Cache the store items
		List<StoreItemDO> storeItems = new List<StoreItemDO>(Domain.Store.StoreItems.Count);
		
		// Iterate through them
		foreach (var storeItem in Domain.Store.StoreItems)
		{
			// Find the max packs 
			if (storeItem.Value.PurchaseLimit > 0)
			{
				// Get the count of packs we own
				int count = Domain.Player.GetPurchaseCount(storeItem.Key);

				// If we don't own too many packs, lets add it the list
				if (count >= storeItem.Value.PurchaseLimit)
					continue;
			}
			
			// If we make it here, lets add the item to the list
			storeItems.Add(storeItem.Value);
		}
		
		// Sort the items before we set them up (Not really needed now, but won't hurt to keep in case
		// we want to modify the sorting)
		storeItems.Sort(SortPacks);
		
		// Setup our list
		view.Elements.PackListBox.removeAll();
		int gemPackCount = 0;

		GameObjectContainer container = view.Elements.OfferContainer.gameObject.GetComponent<GameObjectContainer>();
		
		// Iterate through and push all the items in the list
		foreach (var storeItem in storeItems)
		{
			// Item type 1 goes into the fixed gem slots in OfferContainer, and every other type
			// becomes a pack in the list. There must be no more type-1 items than slots, or the
			// slot index runs past the array.
			if (storeItem.ItemType == (int)StoreItemType.Currency)
			{
				SetupGemPack(container.relevantObjects[gemPackCount], storeItem);
				gemPackCount++;
			}
			else
			{
				PackSmartElements pack = SmartObjectUtil.PushListItemSilent<PackSmartElements>( view.Elements.PackListBox, packPrefab, null, -2 );
			
				SetupPack(pack, storeItem);
			}
		}

		//disable all extra objects we didnt use
		for (int i = 0; i < container.relevantObjects.Length; ++i)
		{
			GameObject obj = container.relevantObjects[i];
			iGUIContainer contObj = obj.GetComponent<iGUIContainer>();
			contObj.setEnabled(i < gemPackCount);
        }

		view.Elements.PackListBox.refreshRect();
		ClickCatcher.Instance.ClearWaitMessage();
		StorePopulated();
	}

	// Converts a product id to it's localized id
	private string ToLocalized(string id) { return id.ToUpper().Replace("-", "_"); }

	// Sets up the pack visually using the store item
	void SetupPack(PackSmartElements pack, StoreItemDO storeItem)
	{
		// Cache references and values
		string itemId = storeItem.Id;
		string localizedId = ToLocalized(itemId);

		// Setup the pack
		pack.gameObject.SetActive(true);
		pack.PackId = itemId;
		pack.Init();

		// Set us up the elements
		pack.TitleLabel.label.text = LocalizationManager.Instance.LocalizeString("#_PACK_NAME".Replace("#", localizedId));
		pack.DescriptionLabel.label.text = LocalizationManager.Instance.LocalizeString("#_PACK_DESCRIPTION".Replace("#", localizedId));
		pack.DetailsLabel.label.text = LocalizationManager.Instance.LocalizeString("#_PACK_INFO".Replace("#", localizedId));

		ResourceCacheUtil.LoadTextureIntoIGUIImage(storeItem.UiHeaderBg, pack.TopBarImage, _textureHandles);
		ResourceCacheUtil.LoadTextureIntoIGUIImage(storeItem.UiIcon, pack.PackIcon, _textureHandles);

		// Packs sold for money use the app store flow and show a localized price, while currency
		// packs go through OnClickPack with a numeric price.
		if ( storeItem.Offer.CurrencyType == (int)CurrencyEnum.MONEY )
		{
			pack.PriceLabel.enabled = false;
			pack.CurrencyIcon.enabled = false;

			pack.FullPriceLabel.enabled = true;

			SetupRealMoneyPurchaseButton(storeItem, pack.PackButton, pack.FullPriceLabel);
		}
		else
		{
			pack.PriceLabel.enabled = true;
			pack.CurrencyIcon.enabled = true;

			pack.FullPriceLabel.enabled = false;

			// Set us up the events
			pack.PackButton.userData = pack.PackId;
			pack.PackButton.clickUpCallback = OnClickPack;

			pack.PriceLabel.label.text = storeItem.Offer.Price.ToString();
			string iconPath = CurrencyEnumHelper.GetIconFromEnum( (CurrencyEnum) storeItem.Offer.CurrencyType );
			ResourceCacheUtil.LoadTextureIntoIGUIImage(iconPath, pack.CurrencyIcon, _textureHandles);
		}
	}

	/// <summary>
	/// Sets up the gem pack visually using the store item.
	/// </summary>
	/// <param name="gemPackObject">the game object created from the prefab</param>
	/// <param name="storeItem">the item from the store</param>
	private void SetupGemPack(GameObject gemPackObject, StoreItemDO storeItem)
	{
		//each game object prefab has 2 labels on them
		iGUILabel[] labels = gemPackObject.GetComponentsInChildren<iGUILabel>();

		// This relies on the gem prefab's child label order: the first label is the gem count and
		// the second is the price.
		iGUILabel gemsCountLabel = labels[0];
		iGUILabel dollarCostLabel = labels[1];

		//get the button from the gem object, and we'll setup the callback like we do in Iap's ButtonManager.cs
		iGUIButton button = gemPackObject.GetComponentInChildren<iGUIButton>();

		gemsCountLabel.label.text = storeItem.Quantity.ToString(); //the gem count number
		//dollar cost text field was set in the function below.

		SetupRealMoneyPurchaseButton(storeItem, button, dollarCostLabel);	}

	/// <summary>
	/// Sets up a store item so that it is purchasable with real money.  Use on
	/// gem purchase buttons in the quest store and generic store.
	/// 
	/// together, these conditions guarantee a web request opening the iTunes store
	/// and charging money: iap bool is false and synergy avail bool is true.
	/// </summary>
	/// <param name="storeItem">the store item</param>
	/// <param name="purchaseButton">the button that the player clicks on to make the purchase</param>
	/// <param name="priceLabel">the price label (that shows 99 cents, etc...)</param>
	private void SetupRealMoneyPurchaseButton(StoreItemDO storeItem, iGUIButton purchaseButton, iGUILabel priceLabel)
	{
		StoreItemButtonData data = new StoreItemButtonData();
		data.itemID = storeItem.Id;
		data.paymentCurrency = storeItem.Offer.CurrencyType;
		data.itemType = storeItem.ItemType;
		data.productID = storeItem.Offer.ProductId.ToString();
		data.paymentAmountInCents = storeItem.Offer.Price;

		//set the price label.
		priceLabel.label.text = LocalizationManager.Instance.LocalizeString(storeItem.Id.Replace("-", "_") + "_cost");

		purchaseButton.clickUpCallback = PremiumButtonClicked;
		purchaseButton.userData = data;
	}

	public void OnSynergyAvailNotification(bool avail)
	{
		GameObjectContainer container = view.Elements.OfferContainer.gameObject.GetComponent<GameObjectContainer>();

		foreach (GameObject gemStoreItem in container.relevantObjects)
		{
			iGUIButton button = gemStoreItem.GetComponentInChildren<iGUIButton>();
			iGUIContainer contObj = gemStoreItem.GetComponent<iGUIContainer>();

			// The gem buttons are disabled only when the platform store is unavailable and the dev
			// store is off, matching the check in PremiumButtonClicked.
			if (!avail && !Client.Instance.GetDevStoreEnabled())
			{
				button.clickUpCallback = null;
				contObj.opacity = 0.5f;
			}
			else
			{
				button.clickUpCallback = PremiumButtonClicked;
				contObj.opacity = 1f;
			}
		}
	}

	public static void RefreshUI()
	{
		if ( StateController.Instance.ActiveState is StoreTabsScreenGS )
		{
			StoreTabsScreenGS store = (StoreTabsScreenGS)StateController.Instance.ActiveState;
			store.OnSynergyAvailNotification(EASPProxy.IsSynergyAvail());
		}
	}

	// Compares 
	int SortPacks(StoreItemDO a, StoreItemDO b) { return a.Order.CompareTo(b.Order); }

	/// <summary>
	/// The tutorial purchases bypass the roster and affordability checks in OnClickPack and go
	/// straight to the server.
	/// </summary>
	private void DoFTUEBronzePurchase()
	{
		Domain.PurchasingItem.ItemId		= "item-bronze-ftue-pack";
		Domain.PurchasingItem.CurrencyType	= (int)CurrencyEnum.SOFT;
		Domain.PurchasingItem.Quantity		= 1;

		AudioPoolSystem.Instance.PlayUIButtonClick();
		AudioPoolSystem.Instance.PlayCoinSound();

		DoPackPurchase();
	}

	private void DoFTUESilverPurchase()
	{
		Domain.PurchasingItem.ItemId = "item-silver-ftue-pack";
		Domain.PurchasingItem.CurrencyType = (int)CurrencyEnum.SOFT;
		Domain.PurchasingItem.Quantity = 1;

		AudioPoolSystem.Instance.PlayUIButtonClick();
		AudioPoolSystem.Instance.PlayCoinSound();

		DoPackPurchase();
	}

	private void DoFTUEGoldPurchase()
	{
		Domain.PurchasingItem.ItemId = "item-gold-ftue-pack";
		Domain.PurchasingItem.CurrencyType = (int)CurrencyEnum.PREMIUM;
		Domain.PurchasingItem.Quantity = 1;

		AudioPoolSystem.Instance.PlayUIButtonClick();
		AudioPoolSystem.Instance.PlayCoinSound();

		DoPackPurchase();
	}

	#endregion MainView

	///////////////////////////////

	#region In-App Purchases

	private void PremiumButtonClicked(iGUIElement caller = null)
	{
		AudioPoolSystem.Instance.PlayCoinSound();

		// This is set before the availability and roster checks. If either check returns early,
		// the state stays BEGINNING_TRANSACTION, which is neither pending nor awaiting the server.
		premiumStoreState = PremiumStoreState.BEGINNING_TRANSACTION;

		// If we don't have a synergy avail
		if (!Client.Instance.GetDevStoreEnabled() && !EASPProxy.IsSynergyAvail())
		{
			Debug.Log("Purchase request cancelled. Synergy not available");
			MessageManager.Instance.ShowMessage(
				LocalizationManager.Instance.LocalizeString("ERROR_DEVICE_STORE_UNAVAIL_TITLE"),
				LocalizationManager.Instance.LocalizeString("ERROR_DEVICE_STORE_UNAVAIL_MESSAGE"),
				null);

			return;
		}

		StoreItemButtonData data = caller.userData as StoreItemButtonData;

		// If any of the roster slots are locked, prompt the player with a message instead of 
		// making the in-app purchase.
		if (data.itemType == (int)StoreItemType.RosterSizeExpansion && 
			Domain.Roster.MaxRosterSizeOverflowed())
		{
			AudioPoolSystem.Instance.PlayUIErrorSound();

			// Prompt player to unlock another roster slot if any are locked.
			MessageManager.Instance.ShowMessage( 
				LocalizationManager.Instance.LocalizeString("MESSAGE_TOO_MANY_HEADER"), 
				LocalizationManager.Instance.LocalizeString("MESSAGE_TOO_MANY_BODY"), null );

			return;
		}

		// Start the clickcatcher
		ClickCatcher.Instance.ShowWaitMessage( ClickCatcher.ClickCatcherState.darkenedScreen );

		// Setup domain for purchase
		Domain.PurchasingItem.ItemId = data.itemID;
		Domain.PurchasingItem.CurrencyType = data.paymentCurrency;
		Domain.PurchasingItem.Quantity = 1;

		//setup the current premium currency transaction info  
		Domain.SetCurrentPremiumCurrencyTransactionDO(new CurrentPremiumCurrencyTransactionDO());
		Domain.CurrentPremiumCurrencyTransaction.PaymentCurrency = data.paymentCurrency;
		Domain.CurrentPremiumCurrencyTransaction.ItemType = data.itemType;
		Domain.CurrentPremiumCurrencyTransaction.ProductId = data.productID;
		Domain.CurrentPremiumCurrencyTransaction.PaymentAmountInCents = data.paymentAmountInCents;

		DoPremiumPurchase();
	}

	private void DoPremiumPurchase()
	{
		premiumStoreState = PremiumStoreState.WAITING_ON_NATIVE_STORE;

		// This is set to false at the beginning of the transaction, and only set
		// to true by the callback method CancelPremiumTransaction that gets
		// called in the route for the purchase avoided/cancelled event.
		cancelPremiumPurchaseTransactionCalled = false;

		// Kick off the send to the platform store purchase item event.
		if (!Client.Instance.GetDevStoreEnabled())
		{
			Profile.StartProfile("PremiumPurchase-EASP");
			// A fresh GUID per purchase ties the native store callback and the queued receipt to
			// this transaction.
			Domain.CurrentPremiumCurrencyTransaction.Id = System.Guid.NewGuid().ToString();

			EASPProxy.Instance().PurchaseItem(Domain.CurrentPremiumCurrencyTransaction.ProductId,
				Domain.CurrentPremiumCurrencyTransaction.Id,
				OnNativeStorePurchaseCompleted); // callback is stateful and controls whole transaction.
		}
		else
		{
			// With the dev store there is no native step. The product id is sent as the receipt
			// and the state goes straight to awaiting the server.
			premiumStoreState = PremiumStoreState.WAITING_ON_GAME_SERVER;
			Domain.CurrentPremiumCurrencyTransaction.Receipt = Domain.CurrentPremiumCurrencyTransaction.ProductId;
			EASPProxy.CreditPremiumPurchaseOnGameServer(Domain.CurrentPremiumCurrencyTransaction.PaymentCurrency,
																		 Domain.CurrentPremiumCurrencyTransaction.Receipt,
																		 Domain.CurrentPremiumCurrencyTransaction.Signature,
                                                                         Domain.Store.Version);
			ClickCatcher.Instance.ClearWaitMessage();
		}
	}

	// Callback for EASPProxy.PurchaseItem -- state machine progresses from here.
	private void OnNativeStorePurchaseCompleted(int requestID, EASPProxy.EaspPurchaseItemResult result, string receipt = "", string signature = "")
	{
		Profile.EndProfile("PremiumPurchase-EASP");

		if (!IsStorePurchaseInProgress())
		{
			return; // early out if we've already canceled this one.
		}

		if (result == EASPProxy.EaspPurchaseItemResult.SUCCESS)
		{
			// do nothing!
			// extra receipt processing/gameserver receipt consumption now happens in the message handler
			// for event FINISH_STORE_PURCHASE.
	   }
		else if (result == EASPProxy.EaspPurchaseItemResult.FAILURE_PURCHASE_CANCELLED ||
			result == EASPProxy.EaspPurchaseItemResult.FAILURE_PAYMENT_CANCELLED)
		{
			Debug.Log("Premium purchase cancelled.");
			CancelPremiumPurchaseTransaction();
		}
		else if (result == EASPProxy.EaspPurchaseItemResult.FAILURE_NOSTORE)
		{
			Debug.Log("Store unavailable error encountered during store Gem purchase");
			MessageManager.Instance.ShowMessage(
				LocalizationManager.Instance.LocalizeString(STORE_FAILED_TITLE_LOC_STRING),
				LocalizationManager.Instance.LocalizeString("MESSAGE_GOOGLE_PLAY_NOT_CONFIGURED"),
				null);

			CancelPremiumPurchaseTransactionDueToError(STORE_FAILED_MESSAGE_LOC_STRING);
		}
		else if (result == EASPProxy.EaspPurchaseItemResult.FAILURE_NOMTX)
		{
			Debug.Log("Store unavailable due to NOMTX failure");
			CancelPremiumPurchaseTransactionDueToError(CONNECTION_FAILED_MESSAGE_LOC_STRING);
		}
		else
		{
			Debug.Log("Gem purchase failure (or maybe just an EASP failure while processing purchase)\r\n   Result: [" + result + "]");
			CancelPremiumPurchaseTransactionDueToError(STORE_FAILED_MESSAGE_LOC_STRING);
		}
	}

	/// <summary>
	/// Only WAITING_ON_NATIVE_STORE counts as in progress, so a native callback or receipt that
	/// arrives after a cancel, error dialog or server hand-off is ignored instead of re-entering
	/// the flow.
	/// </summary>
	public static bool IsStorePurchaseInProgress() { return hasInstance() && premiumStoreState == PremiumStoreState.WAITING_ON_NATIVE_STORE; }

	// Called by the FINISH_STORE_PURSCHASE message handler in gameserver, after it gets finishPurchase info from EASP client,
	//    and before it calls back into EASP client to finish the iOS transaction.
	// Result: Returns TRUE to indicate that we're in StoreTabsScreenGS and the receipt is for one of our pending gem purchases.
	// Returns false if there are no gem purchases pending or we're not in StoreTabsScreenGS.
	public static bool ConcludeCurrentPendingPurchase(string receipt, string signature)
	{
		if (!IsStorePurchaseInProgress())
			return false;

		// Moving to WAITING_ON_GAME_SERVER here is what lets HandlePremiumPurchaseSuccess and
		// HandlePremiumPurchaseFailed act later; both return early in any other state.
		premiumStoreState = PremiumStoreState.WAITING_ON_GAME_SERVER;
		string easpDeviceId = EASPProxy.Instance().GetEADeviceID();

		Debug.Log("Gem purchase success.\r\n    Receipt: [" + receipt + "]\r\n    Signature: [" + signature + "]");

		double purchasePriceInCents = Domain.CurrentPremiumCurrencyTransaction.PaymentAmountInCents;

		// Store receipt in transaction object
		Domain.CurrentPremiumCurrencyTransaction.Receipt = receipt;
		Domain.CurrentPremiumCurrencyTransaction.Signature = signature;

		// Enqueue receipt for credit.
		EASPProxy.EnqueueReceiptForGameServer( EASPProxy.devSimulateLooseReceipts ? "" : Domain.CurrentPremiumCurrencyTransaction.Id, receipt, signature, Domain.Store.Version );

		// Send Nanigans analytics that purchase was completed
		Nanigans.TrackEvent(easpDeviceId, "purchase", "main", purchasePriceInCents.ToString());

		if (EASPProxy.devSuspendPurchaseProcessing)
		{
			Debug.Log("ALERT: Debug Options dialog option enabled. Receipt NOT submitted");
			MessageManager.Instance.ShowMessage("QA/Dev Option Alert", "Purchase processing blocked.\nSkipping receipt submission until setting is cleared.", null);
		}

		// Send Fiksu Purchase Event
		Fiksu.UploadPurchaseEvent(easpDeviceId, (purchasePriceInCents / 100.0), "USD");

		ClickCatcher.Instance.ClearWaitMessage();
		return true;
	}

	private void CancelPremiumPurchaseTransactionDueToError(string messageLocKey)
	{
		CancelTransactionAndShowMessage(LocalizationManager.Instance.LocalizeString(STORE_FAILED_TITLE_LOC_STRING), LocalizationManager.Instance.LocalizeString(messageLocKey));
		ClickCatcher.Instance.ClearWaitMessage();
	}

	private void HandleApplicationFocus(bool focused)
	{
		isAppInFocus = focused;

		if (focused)
		{
			// While the app is out of focus the delayed cancel is not started. When focus returns,
			// it is started only if a cancel was requested and the native purchase is still
			// pending.
			if (cancelPremiumPurchaseTransactionCalled && IsStorePurchaseInProgress())
			{
				view.Elements.StartCoroutine(DelayedCancelPremiumPurchaseTransaction());
			}
		}
		else
		{
			// Losing focus stops every coroutine on the view, including a pending delayed cancel.
			// It is restarted on refocus by the check above.
			view.Elements.StopAllCoroutines();
		}
	}

	private void CancelPremiumPurchaseTransaction()
	{
		cancelPremiumPurchaseTransactionCalled = true;

		//if app is in focus run cancellation code, else it will be delayed until app acquires focus
		if (isAppInFocus)
		{
			view.Elements.StartCoroutine(DelayedCancelPremiumPurchaseTransaction());
		}
		ClickCatcher.Instance.ClearWaitMessage();
	}

	/// <summary>
	/// The two-second wait gives a late success a chance to move the state on first. The cancel
	/// message is shown only if the state is still WAITING_ON_GAME_SERVER when the wait ends.
	/// </summary>
	private IEnumerator DelayedCancelPremiumPurchaseTransaction()
	{
		yield return new WaitForSeconds(2);

		// A cancel coming from the native store leaves the state at WAITING_ON_NATIVE_STORE, so
		// this check is false for that path and no message is shown for it.
		if (premiumStoreState == PremiumStoreState.WAITING_ON_GAME_SERVER)
		{
			CancelTransactionAndShowMessage(LocalizationManager.Instance.LocalizeString(STORE_PURCHASE_MESSAGE_TITLE_LOC_STRING), LocalizationManager.Instance.LocalizeString(STORE_PURCHASE_CANCELED_MESSAGE_LOC_STRING));
		}
	}

	private void CancelTransactionAndShowMessage(string title, string message)
	{
		MessageManager.Instance.ShowMessage(
			title,
			message,
			ClosedErrorDialog);

		// ERROR_DIALOG blocks HandlePremiumPurchaseFailed and the delayed cancel until
		// ClosedErrorDialog resets the state to NO_OP.
		premiumStoreState = PremiumStoreState.ERROR_DIALOG;
	}

	#endregion In-App Purchases

	///////////////////////////////

	#region Backend Messaging
	public static void HandlePremiumPurchaseSuccess()
	{
		// A success that arrives while an error dialog is showing hides the dialog and falls
		// through, so the purchase is still finished and packs can still open.
		if (hasInstance() && premiumStoreState == PremiumStoreState.ERROR_DIALOG)
		{
			MessageManager.Instance.HideMessage();
		}
		else if (!hasInstance() || premiumStoreState != PremiumStoreState.WAITING_ON_GAME_SERVER)
		{
			return;
		}

		// NO_OP closes the transaction, so a second success or failure callback for the same
		// purchase returns early.
		premiumStoreState = PremiumStoreState.NO_OP;

		int itemType = Domain.CurrentPremiumCurrencyTransaction.ItemType;
		// Only a roster expansion whose pack contents hold at least one unit moves on to pack
		// opening. Other premium items stay on this screen.
		if (itemType == (int)StoreItemType.RosterSizeExpansion && Domain.PackContents.Units.Count > 0)
		{
			getInstance().ContinueToPackOpeningScreen();
		}
	}

	public static void HandlePremiumPurchaseCompleted()
	{
		if (!hasInstance() || (premiumStoreState != PremiumStoreState.NO_OP && premiumStoreState != PremiumStoreState.ERROR_DIALOG))
		{
			return;
		}
	}

	public static void HandlePremiumPurchaseFailed(string error)
	{
		if (!hasInstance() || premiumStoreState != PremiumStoreState.WAITING_ON_GAME_SERVER)
		{
			return;
		}
		MessageManager.Instance.ShowMessage(
			LocalizationManager.Instance.LocalizeString(STORE_PURCHASE_MESSAGE_TITLE_LOC_STRING),
			LocalizationManager.Instance.LocalizeString(STORE_PREMIUM_CREDIT_FAILED_MESSAGE_LOC_STRING), ClosedErrorDialog);
		
		premiumStoreState = PremiumStoreState.ERROR_DIALOG;
	}

	/// <summary>
	/// Called when successful appstore purchase event is acknowledged but game server is
	/// unable to process the transaction, and the user closes the error message dialog.
	/// </summary>
	public static void ClosedErrorDialog()
	{
		premiumStoreState = PremiumStoreState.NO_OP;
	}

	// Called when we click a pack in the store
	// Sets up the purchase request
	private void OnClickPack(iGUIElement caller)
	{
		if (FTUEManager.getInstance().IsFtueOverridingInput())
		{
			return;
		}

		string storeItemId = caller.userData.ToString();

		// Check to see if the list is full
		if (Domain.Roster.MaxRosterSizeOverflowed())
		{
			AudioPoolSystem.Instance.PlayUIErrorSound();

			// Prompt player to unlock another roster slot if any are locked.
			MessageManager.Instance.ShowMessage( LocalizationManager.Instance.LocalizeString("MESSAGE_TOO_MANY_HEADER"),LocalizationManager.Instance.LocalizeString("MESSAGE_TOO_MANY_BODY"), 
				null);
			return;
		}

		AudioPoolSystem.Instance.PlayUIButtonClick();

		// Setup the domain object
		StoreItemDO purchaseItem;
		// If the lookup fails, purchaseItem is null and the following lines will throw.
		if (!Domain.Store.StoreItems.TryGetValue(storeItemId, out purchaseItem))
		{
			Debug.LogError("Clicked a store item that does not exist. Something was setup or shutdown incorrectly.");
		}

		Domain.PurchasingItem.ItemId		= purchaseItem.Id;
		Domain.PurchasingItem.CurrencyType  = purchaseItem.Offer.CurrencyType;
		Domain.PurchasingItem.Price		    = purchaseItem.Offer.Price;
		Domain.PurchasingItem.Quantity		= 1;

		// If we can't afford the pack, let's prompt them to the Gem Store
		if (purchaseItem.Offer.Price > Domain.Player.CurrencyOnHand(purchaseItem.Offer.CurrencyType))
		{
			AudioPoolSystem.Instance.PlayUIErrorSound();
			MessageManager.Instance.ShowMessage( LocalizationManager.Instance.LocalizeString("MESSAGE_CANT_AFFORD_HEADER"), LocalizationManager.Instance.LocalizeString("MESSAGE_CANT_AFFORD_BODY"), GotToGemStore);
			return;
		}

		AudioPoolSystem.Instance.PlayCoinSound();

		// Do the transaction
		DoPackPurchase();
	}

	private void GotToGemStore()
	{
		SwitchToPremiumTab();
	}
	
	private void DoPackPurchase()
	{
		Profile.StartProfile("PackPurchase");

		// Start a ClickController
		ClickCatcher.Instance.ShowWaitMessage( ClickCatcher.ClickCatcherState.darkenedScreen );
		// The home button is turned off for the duration of the request and turned back on only
		// when the request fails. On success, the screen moves on to pack opening.
		GlobalUi.Instance.Top.HomeButtonActive = false;

		// Ask the service for the purchase
		PurchasingItemDO purchasing = Domain.PurchasingItem;

		StoreTransactionRequest request = new StoreTransactionRequest
		{
			ItemId = purchasing.ItemId,
			PaymentCurrency = purchasing.CurrencyType,
		};
		ServiceActions actions = new ServiceActions { Succeeded = OnPackPurchaseSucceeded, Failed = OnPackPurchaseFailed, Completed = OnPackPurchaseCompleted };

		Services.BuyItem(actions, request);
	}

	// Runs on the success of OnPackPurchaseCompleted
	// Ends ClickCatcher
	// Transition to OpenPackScene
	private void OnPackPurchaseSucceeded()
	{
		succeeded = true;

		// Custom Telemetry Event
		PurchasingItemDO item = Domain.PurchasingItem;
		if (item.CurrencyType == (int)CurrencyEnum.SOFT)
		{
			EASPProxy.SendRequiredTelemetryEvent(EASP.Tracking.EventType.EVT_IGE_FREE_CREDITS_PURCHASE_REVENUE, EventKeyType.EVT_KEYTYPE_SCORE, item.Price.ToString(),
				EventKeyType.EVT_KEYTYPE_ENUMERATION, item.ItemId, EventKeyType.EVT_KEYTYPE_ENUMERATION, "Pack");
		}
		else if (item.CurrencyType == (int)CurrencyEnum.PREMIUM)
		{
			EASPProxy.SendRequiredTelemetryEvent(EASP.Tracking.EventType.EVT_IGE_PAID_CREDITS_PURCHASE_REVENUE, EventKeyType.EVT_KEYTYPE_SCORE, item.Price.ToString(),
				EventKeyType.EVT_KEYTYPE_ENUMERATION, item.ItemId, EventKeyType.EVT_KEYTYPE_ENUMERATION, "Pack");
		}

		// Trigger
		FTUEManager.getInstance().HandleGameStateEventForFtue(FtueScriptEvents.UnitPurchaseSucceeded);
	}

	// Runs in OnPackPurchaseCompleted.
	private void OnPackPurchaseFailed(string s)
	{
		succeeded = false;
		AudioPoolSystem.Instance.PlayUIErrorSound();
		GlobalUi.Instance.Top.HomeButtonActive = true;
	}

	// After the result of the service is collected
	private void OnPackPurchaseCompleted()
	{
		Profile.EndProfile("PackPurchase");

		// End the ClickCatcher
		ClickCatcher.Instance.ClearWaitMessage();

		// Completed runs after Succeeded or Failed, and the succeeded flag set by those decides
		// whether to open the pack.
		if (!succeeded)
		{
			return;
		}
		
		ContinueToPackOpeningScreen();
	}

	/// <summary>
	/// Transitions to the pack opening screen.
	/// </summary>
	private void ContinueToPackOpeningScreen()
	{
		// End any popups (especially useful for premium store, where popup manager would currently be in the middle of warning you that you can't afford that).
		PopupManager.Instance.Hide(false);  

		// If pack opening is already the active state, the scene is rebuilt in place instead of
		// transitioning to it again.
		if (StateController.Instance.ActiveState is PackOpeningScreenGS)
		{
			PackOpeningScreenGS state = StateController.Instance.ActiveState as PackOpeningScreenGS;
			state.CleanupScene();
			state.SetupScene();
		}
		else
		{
			ClickCatcher.Instance.ShowWaitMessage( ClickCatcher.ClickCatcherState.rotatingTips );
			Transition.ToState<PackOpeningScreenGS>( TransitionInfo );
		}
	}

	#endregion Backend Messaging


	public override bool OnBackPressed()
	{
		OnClose();
		return true;
	}
}
