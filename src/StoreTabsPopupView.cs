/*
 * Runs the store popup. It loads the pack prefabs, the landing-page icons and the store data in
 * parallel, then builds one list entry per displayed store item. As the player switches category
 * pages, it moves those entries between the visible pack list and a hidden container.
 * UIC_LoadUIResources waits for all three loads through a shared waiter, UIC_OnReadyToShow builds
 * the entries, and UIC_Show picks the first page from transition info and subscribes to player,
 * MTX-busy and dev-mode notifications, which UIC_Hide removes again. Each purchase button carries
 * a StoreItemButtonData in userData; click handlers read it and call the store manager, sometimes
 * after registering a completion callback that refreshes purchase limits and opens a reveal popup.
 * Subscription packs run one-second coroutine timers, kept in a dictionary so that hide and
 * destroy can stop them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using iGUI;
using UnityEngine;
using Object = UnityEngine.Object;

public class StoreTabsPopupView : PopupView
{
    /// <summary>
    /// Transition-info key checked only for presence in UIC_Show; when it is present, the store
    /// open clip is played.
    /// </summary>
    public const string STORE_IGNORE_CHIME_KEY = "IgnoreChimeKey";
    /// <summary>
    /// Should hold one of the STORE_CATEGORY_ values. UIC_Show passes it to ChangePage, which opens
    /// the landing page for any value that matches no category.
    /// </summary>
    public const string OPEN_TAB_KEY = "OpenTabKey";
    /// <summary>
    /// When this key holds true, SetupStoreItems skips the quest tile at the front of the list;
    /// when it is absent or false, the tile is added.
    /// </summary>
    public const string DISABLE_QUEST_BUTTON = "disable_store_button";
    /// <summary>
    /// Any non-null value under this key turns off both the top UI and its home button. The value
    /// itself is never inspected, so even false disables them.
    /// </summary>
    public const string DISABLE_TAB_NAVIGATION = "disable_tab_navigation";
    /// <summary>
    /// Expected to hold a StoreItemDO. When it does, UIC_Show opens that item's page and scrolls to
    /// its pack instead of reading OPEN_TAB_KEY.
    /// </summary>
    public const string AUTOSCROLL_TO_STORE_ITEM = "AutoScroll_to_store_item";
    /// <summary>
    /// Expected to hold a StoreItemDO. In SetupPack, only the pack whose Id matches it gets its
    /// button glow enabled.
    /// </summary>
    public const string STORE_ITEM_BUTTON_GLOW = "Store_Item_Button_Glow";
    /// <summary>
    /// FilterPage unboxes this value as a bool when it is present. True keeps the back button
    /// hidden on every page.
    /// </summary>
    public const string HIDE_BACK_BUTTON = "Hide_Back_Button";


    /// <summary>
    /// Title shown when the view becomes ready and whenever the landing page is opened.
    /// </summary>
    public const string STORE_TITLE_KEY = "STORE_TITLE";

    /// <summary>
    /// Page-title keys that each SwitchTo method localizes into StoreTitleLabel; the items page
    /// uses a category text key as its title.
    /// </summary>
    public const string STORE_ITEMS_PAGE_TITLE_KEY = "STORE_CATEGORY_3_ITEMS_TEXT";
    public const string STORE_HEROES_PAGE_TITLE_KEY = "BUTTON_STORE_HERO_TAB";
    public const string STORE_GEMS_PAGE_TITLE_KEY = "BUTTON_STORE_GEMS_TAB";
    public const string STORE_SUBSCRIPTIONS_PAGE_TITLE_KEY = "BUTTON_STORE_SUBSCRIPTIONS_TAB";
    /// <summary>
    /// Footer text of a subscription pack, chosen in UpdateSubscriptionTimer by whether the
    /// matching VIP time is still running.
    /// </summary>
    public const string STORE_SUBSCRIPTION_FOOTER_ACTIVE_KEY = "SUBSCRIPTION_FOOTER_ACTIVE";
    public const string STORE_SUBSCRIPTION_FOOTER_INACTIVE_KEY = "SUBSCRIPTION_FOOTER_INACTIVE";
    public const string STORE_FEATURED_PAGE_TITLE_KEY = "BUTTON_STORE_FEATURED_TAB";
    /// <summary>
    /// Text of the quest tile's label; its button leads to the battle map.
    /// </summary>
    public const string STORE_QUEST_KEY = "STORE_QUEST_FOR_GEMS";
    public const string STORE_BEST_VALUE_KEY = "STORE_BEST_VALUE";
    public const string STORE_MOST_POPULAR_KEY = "STORE_MOST_POPULAR";
    /// <summary>
    /// Used by SetupPackBulletPoints for the voucher bullets: the held quantity followed by the
    /// available text, then the free text.
    /// </summary>
    public const string AVAILABLE_LOC_KEY = "AVAILABLE";
    public const string FREE_LOC_KEY = "FREE!";


    /// <summary>
    /// Category names compared with a store item's DisplayCategory or Category. The first five also
    /// form the landing icon paths through LANDING_PAGE_ICON_FORMAT.
    /// </summary>
    public const string STORE_CATEGORY_GEMS = "GEMS";
    public const string STORE_CATEGORY_ITEMS = "ITEMS";
    public const string STORE_CATEGORY_UNITS = "UNITS";
    public const string STORE_CATEGORY_SUBSCRIPTIONS = "SUBSCRIPTIONS";
    public const string STORE_CATEGORY_FEATURED = "FEATURED";
    /// <summary>
    /// Marks the landing page in CurrentStoreCategory and is the page ChangePage falls back to; no
    /// store item is expected to carry it.
    /// </summary>
    public const string STORE_CATEGORY_LANDING = "LandingPage";
    /// <summary>
    /// Fixed positions in PackListBox.allItems that the FTUE methods treat as the bronze, silver
    /// and gold packs.
    /// </summary>
    private const int BRONZE_PACK_INDEX = 0;
    private const int SILVER_PACK_INDEX = 1;
    private const int GOLD_PACK_INDEX = 2;
    private const float QUEST_BUTTON_DISABLED_OPACITY = 0.5f;
    /// <summary>
    /// Opacity of a gem purchase button while an MTX transaction is busy.
    /// </summary>
    private const float PREMIUM_SYNERGY_UNAVAIL_OPACITY = 0.5f;
    /// <summary>
    /// Resource keys of the five prefabs that UIC_Load UIResources requests in one batch and
    /// SmartObjectReady reads back.
    /// </summary>
    private const string PACK_SMART = "ui.PackSmart";
    private const string GEM_PACK_SMART = "ui.GemPackSmart";
    private const string SUBSCRIPTION_PACK_SMART = "ui.SubscriptionPackSmart";
    private const string LANDING_PAGE_BUTTON_SMART = "ui.StoreLandingPageButtonSmart";
    private const string LANDING_PAGE_FEATURED_BUTTON_SMART = "ui.StoreLandingPageFeaturedButtonSmart";

    /// <summary>
    /// Values for amountPerRow. The landing grid shows two buttons per row and gem tiles wrap after
    /// four. The value 99 keeps every other page in a single horizontal row unless it holds more
    /// than 99 entries.
    /// </summary>
    private const int LANDING_PAGE_AMOUNT_PER_ROW = 2;
    private const int GEMS_PAGE_AMOUNT_PER_ROW = 4;
    private const int NON_GEMS_PAGE_AMOUNT_PER_ROW = 99;
    /// <summary>
    /// With STORE_CATEGORY_GEMS this gives tex.StoreCategoryGEMS. The same string is both the
    /// resource path and the key in _storeCategoryIcons.
    /// </summary>
    private const string LANDING_PAGE_ICON_FORMAT = "tex.StoreCategory{0}";
    

    /// <summary>
    /// Pixels moved horizontally by one press of the left or right scroll button.
    /// </summary>
    private const int SCROLL_BUTTON_SCROLL_AMOUNT = 500;
    /// <summary>
    /// Seconds the animated scroll to a transition-info item takes.
    /// </summary>
    private const float AUTO_SCROLL_DURATION = 1.0f;
    /// <summary>
    /// Seconds after RevealedToUser during which a pack shows the new banner: 60 times 60, so 3600.
    /// </summary>
    private const int TIME_PACK_IS_NEW = 60 * 60; //1 hour

    /// <summary>
    /// Values matched against StoreItemDO.ItemType. Gems get gem tiles and count for the gem-visit
    /// flag; the three VIP types select which player end time getTimeRemaining reads.
    /// </summary>
    private const int ITEM_TYPE_GEMS = 1;
    private const int ITEM_TYPE_VIP_BRONZE_PACK = 30;
    private const int ITEM_TYPE_VIP_SILVER_PACK = 31;
    private const int ITEM_TYPE_VIP_GOLD_PACK = 32;
    /// <summary>
    /// Offer currency type for real-money packs. These get product id, price and store handlers
    /// through SetupRealMoneyPurchaseButton instead of the in-game purchase path.
    /// </summary>
    private const int CURRENCY_TYPE_REAL_MONEY = 6;
    
    /// <summary>
    /// Injected; UIC_Show asks it to handle unprocessed transactions on every show.
    /// </summary>
    [Inject]
    private TransactionRecoveryHelper _transactionRecoveryHelper;

    /// <summary>
    /// Injected proxy for MTX catalog loading, busy-state notifications, localized prices,
    /// telemetry and application focus.
    /// </summary>
    [Inject]
    private PrototypeSynergyService _synergyProxy;

    /// <summary>
    /// Category of the page on screen. Only FilterPage sets it; UIC_Update and OnBackPressed read
    /// it to choose their behaviour.
    /// </summary>
    public string CurrentStoreCategory { get; private set; }
    
    /// <summary>
    /// Typed view of the base class's element set; the cast assumes _elements holds
    /// StoreTabsPopupElements.
    /// </summary>
    private StoreTabsPopupElements Elements { get { return (StoreTabsPopupElements)_elements; } }
    /// <summary>
    /// Prefabs taken from _smartObjects in SmartObjectReady; every list entry is pushed as a copy
    /// of one of them.
    /// </summary>
    private UnityEngine.Object _packPrefab;
    private UnityEngine.Object _gemPackPrefab;
    private UnityEngine.Object _subscriptionPackPrefab;
    private UnityEngine.Object _landingPageButtonPrefab;
    private UnityEngine.Object _landingPageFeaturedButtonPrefab;
    /// <summary>
    /// Sorted copy of Store.ItemsToDisplay made by SetupStoreItems. UpdateStoreItemPrices walks it
    /// again, so prices can be refreshed after the catalog loads.
    /// </summary>
    private List<StoreItemDO> _storeItems;
    /// <summary>
    /// Visibility of the top bar's premium currency before the store was shown. UIC_Show forces the
    /// currency on and UIC_Hide restores this value.
    /// </summary>
    private bool previousPremiumCurrencyVisible;
    /// <summary>
    /// Prefab collection, assigned from both the GetResources return value and its success
    /// callback.
    /// </summary>
    private ResourceCollection _smartObjects;
    /// <summary>
    /// Handles for the textures this view loads into packs, landing buttons and bullet icons. They
    /// are released before each rebuild in SetupStoreItems and in UIC_Destroy.
    /// </summary>
    private List<ResourceHandle> _textureHandles = new List<ResourceHandle>();
    /// <summary>
    /// At most one timer coroutine per subscription pack, keyed by the pack's elements so that a
    /// new chain replaces the old one. StopPackTimers empties it.
    /// </summary>
    private Dictionary<SubscriptionPackSmartElements, Coroutine> _packTimerCoroutines = new Dictionary<SubscriptionPackSmartElements, Coroutine>();
    
    /// <summary>
    /// Last busy state applied by UpdateMTXBusyDependencies. It is reapplied when dev mode changes
    /// without a new busy signal.
    /// </summary>
    private bool _LastMTXBusyState = false;
    /// <summary>
    /// Categories that get a landing icon loaded, in the order their paths are requested.
    /// </summary>
    private readonly string[] _storeCategories = { STORE_CATEGORY_UNITS, STORE_CATEGORY_GEMS, STORE_CATEGORY_ITEMS, STORE_CATEGORY_SUBSCRIPTIONS, STORE_CATEGORY_FEATURED };
    /// <summary>
    /// Landing buttons from the last build. MoveLandingPageButtons moves them between the landing
    /// boxes and the inactive container.
    /// </summary>
    private List<LandingPageSmartElement> _uiLandingPageButtons = new List<LandingPageSmartElement>();
    private List<LandingPageFeaturedSmartElement> _uiLandingPageFeaturedButton = new List<LandingPageFeaturedSmartElement>();
    /// <summary>
    /// Loaded landing icons keyed by their resource path; filled by LandingPageIconsLoaded and read
    /// by InstantiateLandingPageButton.
    /// </summary>
    private Dictionary<string, Texture2D> _storeCategoryIcons = new Dictionary<string, Texture2D>();
    /// <summary>
    /// Raised near the end of UIC_Hide, after cleanup and before the base hide runs.
    /// </summary>
    public event Action OnViewHidden;
    public BusyOverlay _onPremiumPurchaseBO = new BusyOverlay();

    /// <summary>
    /// Per-visit flags, reset in UIC_Initialize. The first is set by SwitchToGemsPage; the second
    /// is set when a gem purchase is started from a real-money button.
    /// </summary>
    private bool _hasBeenToGemsTab;
    private bool _hasPurchasedGemsThisVisit;
    /// <summary>
    /// Collects the three load steps. Its OnFinished reports success to the loader once every step
    /// has called back.
    /// </summary>
    private readonly Waiter _loadUIResourcesWaiter = new Waiter();
    public override bool GU_TopUIHomeButtonEnabled()
    {
        // The presence of DISABLE_TAB_NAVIGATION alone decides: any stored value turns the home
        // button off.
        object disableTopUINavigation = GetTransitionInfoItem(DISABLE_TAB_NAVIGATION);
        if (disableTopUINavigation != null)
        {
            return false;
        }
        return true;
    }
    /// <summary>
    /// Same rule as the home button: any value under DISABLE_TAB_NAVIGATION hides the whole top UI.
    /// </summary>
    public override bool GU_TopUIEnabled() {
        object disableTopUINavigation = GetTransitionInfoItem(DISABLE_TAB_NAVIGATION);
        if (disableTopUINavigation != null) {
            return false;
        }

        return true;
    }

    public override bool UIC_Initialize(UIC_Callback callback)
    {
        SetPrefab("StoreTabsPopupV");
        // The busy flag and both gem-visit flags start false on every initialization, so a reused
        // view does not carry over the last visit.
        _LastMTXBusyState = false;
        _hasBeenToGemsTab = false;
        _hasPurchasedGemsThisVisit = false;

        _localizationManager = Injector.Instance.Get<LocalizationManager>();
        // Keeps the pending-payment icon in step with player changes. This handler is added here,
        // once per initialization, not in UIC_Show.
        _domain.Player.OnChange += CheckPaymentPendingFlag;

        return base.UIC_Initialize(callback);
    }

    public override bool UIC_Destroy(UIC_Callback callback) {
        // Releases every loaded texture and stops the subscription timers before the base class
        // tears the view down, so no coroutine keeps writing to destroyed labels.
        ResourceCacheUtil.ReleaseAndClearResourceHandles(_textureHandles);
        StopPackTimers();
        
        return base.UIC_Destroy(callback);
    }
    
    public override bool UIC_LoadState(UIC_Callback callback)
    {
        return base.UIC_LoadState(callback);
    }

    public override bool UIC_LoadUIResources(UIC_Callback callback = null)
    {
        // The base load runs without the callback. When it fails, this method returns false and
        // the caller's callback is never invoked.
        if (!base.UIC_LoadUIResources())
        {
            return false;
        }

        // All three steps are registered before any load starts. The caller's callback runs only
        // from OnFinished, once each step has called Called with its own delegate.
        _loadUIResourcesWaiter
            .Wait(SmartObjectReady)
            .Wait(AllDataInitialized)
            .Wait(LoadLandingPageIconsSucceeded)
            .OnFinished(() => { callback(this, true); });

        // Requests the five prefabs in one batch. On failure only an error is logged, so
        // SmartObjectReady does not run and the waiter does not finish.
        _smartObjects = ResourceCache.Instance.GetResources(new List<string>{
                PACK_SMART,
                LANDING_PAGE_BUTTON_SMART,
                LANDING_PAGE_FEATURED_BUTTON_SMART,
                GEM_PACK_SMART,
                SUBSCRIPTION_PACK_SMART
            },
            (resCollection, payload) =>
            {
                _smartObjects = resCollection;
                SmartObjectReady();
            },
            null,
            (resError, payload) =>
            {
                this.LogError("Could not load smart objects for StoreTabsPopupView!");
            });

        // Refreshes store data; on completion it runs AllDataInitialized, the second waiter step.
        _domain.Store.RefreshStoreItems(AllDataInitialized);

        // Third step; it completes through LandingPageIconsLoaded once the icon batch has arrived.
        LoadLandingPageIcons();

        return true;
    }

    private void SmartObjectReady()
    {
        // GetFirst(...).Get() resolves each prefab by its key. The step is signalled only after
        // all five are stored, so no entry is built from an unset prefab.
        _packPrefab = _smartObjects.GetFirst(PACK_SMART).Get();
        _gemPackPrefab = _smartObjects.GetFirst(GEM_PACK_SMART).Get();
        _subscriptionPackPrefab = _smartObjects.GetFirst(SUBSCRIPTION_PACK_SMART).Get();
        _landingPageButtonPrefab = _smartObjects.GetFirst(LANDING_PAGE_BUTTON_SMART).Get();
        _landingPageFeaturedButtonPrefab = _smartObjects.GetFirst(LANDING_PAGE_FEATURED_BUTTON_SMART).Get();
        _loadUIResourcesWaiter.Called(SmartObjectReady);
    }

    private void AllDataInitialized()
    {
        // Lets the FTUE add its own store items after the data refresh and before
        // UIC_OnReadyToShow builds entries from Store.ItemsToDisplay.
        FTUEManager.Instance.AddAdditionalStoreItems();
        _loadUIResourcesWaiter.Called(AllDataInitialized);
    }

    private void LoadLandingPageIcons()
    {
        // Builds one path per category, for example tex.StoreCategoryUNITS, in the order of
        // _storeCategories.
        var tempStoreCategories = new List<string>();
        foreach (var storeCategory in _storeCategories)
        {
            var pagePath = string.Format(LANDING_PAGE_ICON_FORMAT, storeCategory);
            tempStoreCategories.Add(pagePath);
        }
        ResourceCache.Instance.GetResources(
            tempStoreCategories, 
            LandingPageIconsLoaded);
    }

    private void LandingPageIconsLoaded(ResourceCollection rc, List<object> payload)
    {
        foreach (var storeCategory in _storeCategories)
        {
            var pagePath = string.Format(LANDING_PAGE_ICON_FORMAT, storeCategory);
            // Takes the first resource loaded under each path. The `as` cast stores null when that
            // resource is not a Texture2D.
            var lpImage = rc.Get(pagePath)[0].Get() as Texture2D;
            _storeCategoryIcons[pagePath] = lpImage;
        }
        // Signals the waiter only after every icon is stored, so landing buttons built later can
        // find them in the dictionary.
        LoadLandingPageIconsSucceeded();
    }

    private void LoadLandingPageIconsSucceeded()
    {
        _loadUIResourcesWaiter.Called(LoadLandingPageIconsSucceeded);
    }

    private void CheckPaymentPendingFlag()
    {
        // Player.OnChange can fire before the elements exist or after they are gone; both null
        // checks skip the update then.
        if(Elements != null && Elements.ProcessingPaymentImage != null)
        {
            Elements.ProcessingPaymentImage.enabled = _domain.Player.ShowPendingPaymentIcon;
        }
    }

    public override void UIC_OnReadyToShow()
    {
        base.UIC_OnReadyToShow();

        // Close and back go through BlockInput with the disabled overlay mode and a catcher text
        // key; the scroll buttons below are wired directly.
        Elements.CloseButton.clickUpCallback = BlockInput(OnClose, BusyOverlay.BusyOverlayMode.disabled, 0, "CLICKCATCHER_WAIT");
        Elements.BackButton.clickUpCallback = BlockInput(OnToLandingPageButtonHit,BusyOverlay.BusyOverlayMode.disabled, 0, "CLICKCATCHER_WAIT");
        Elements.LeftScrollButton.clickUpCallback = OnLeftScrollButtonUp;
        Elements.RightScrollButton.clickUpCallback = OnRightScrollButtonUp;

        // Both scroll buttons turn white again on mouse-out and on enable; OnLeftScrollButtonUp
        // also whitens its caller directly.
        Elements.LeftScrollButton.addAction<SetElementToWhiteOnMouseOutAction>("onMouseOut");
        Elements.RightScrollButton.addAction<SetElementToWhiteOnMouseOutAction>("onMouseOut");
        Elements.LeftScrollButton.addAction<SetElementToWhiteOnMouseOutAction>("onEnable");
        Elements.RightScrollButton.addAction<SetElementToWhiteOnMouseOutAction>("onEnable");

        Elements.StoreTitleLabel.label.text = _localizationManager.Localize(STORE_TITLE_KEY);
        // Entries are built here because the waiter has by now delivered the prefabs, the store
        // data and the landing icons.
        CheckPaymentPendingFlag();
        SetupStoreItems();
    }


    public override bool UIC_Show(UIC_Callback callback)
    {
        // Starts a catalog load only when none is loaded. When the load completes,
        // OnSynergyCatalogLoaded replaces the default price labels with localized ones.
        if (!_synergyProxy.IsMTXCatalogLoaded())
        {
            _synergyProxy.LoadMTXCatalog(OnSynergyCatalogLoaded);
        }

        // Applies the current busy state at once; the notification registered next keeps it
        // current afterwards.
        UpdateMTXBusyDependencies(_synergyProxy.IsTransactionInProgress());

        _synergyProxy.AddMTXBusyNotification(OnMTXBusyNotification);

        DebugOptionsScreenView.AddDevModeChangeNotification(OnDevModeChanged);

        // An autoscroll target takes precedence over OPEN_TAB_KEY; AutoScrollToStoreItem calls
        // ChangePage itself before scrolling.
        StoreItemDO packToScrollTo = GetTransitionInfoItem(AUTOSCROLL_TO_STORE_ITEM) as StoreItemDO;
        if (packToScrollTo != null)
        {
            AutoScrollToStoreItem(packToScrollTo, AUTO_SCROLL_DURATION);
        }
        else
        {
            ChangePage(GetTransitionInfoItemString(OPEN_TAB_KEY), true);
        }

        // Locks list scrolling while the FTUE overrides input.
        Elements.PackListBox.isLocked = FTUEManager.Instance.IsFtueOverridingInput();

        Elements.StoreFtueScrim.enabled = false;
        
        if (HasTransitionInfoItem(STORE_IGNORE_CHIME_KEY))
        {
            AudioPoolSystem.Instance.PlayStoreOpenClip();
        }

        // Removed again in UIC_Hide, so each show adds exactly one subscription.
        _domain.Player.OnChange += OnPlayerDOChanged;

        _transactionRecoveryHelper.HandleUnprocessedTransactions();

        // Saves the previous visibility before forcing the premium currency on; UIC_Hide writes
        // the saved value back.
        previousPremiumCurrencyVisible = GlobalUi.Instance.Top.PremiumCurrencyVisible;
        GlobalUi.Instance.Top.PremiumCurrencyVisible = true;

        return base.UIC_Show(callback);
    }

    public override bool UIC_Hide(UIC_Callback callback)
    {
        // Undoes the notification registrations made in UIC_Show.
        _synergyProxy.RemoveMTXBusyNotification(OnMTXBusyNotification);
        DebugOptionsScreenView.RemoveDevModeChangeNotification(OnDevModeChanged);
        GlobalUi.Instance.Top.SetPremiumCurrencySelected(false);
        GlobalUi.Instance.Top.SetSoftCurrencySelected(false);
        // Removes every entry from the pack list, the landing boxes and the inactive container,
        // and empties both landing lists, so the next SetupStoreItems builds the landing buttons
        // again.
        if (Elements != null)
        {
            Elements.PackListBox.removeAll();
            Elements.LandingPageListBox.removeAll();
            Elements.LandingPageFeatured.removeAll();
            Elements.InactiveContainer.removeAll();
            _uiLandingPageButtons.Clear();
            _uiLandingPageFeaturedButton.Clear();
        }
        // Timers are stopped here as well as in UIC_Destroy, because their packs were just
        // removed.
        StopPackTimers();
        // Sent only for visits that opened the gems page. The last argument is "1" when a gem
        // purchase was started during the visit and "0" otherwise.
        if (_hasBeenToGemsTab) {
            _synergyProxy.SendGameTelemetryEvent(2475, SynergyTrackingEventKey.IsPlayerBattling, (_hasPurchasedGemsThisVisit ? "1" : "0"));
        }
        _domain.Player.OnChange -= OnPlayerDOChanged;

        GlobalUi.Instance.Top.PremiumCurrencyVisible = previousPremiumCurrencyVisible;

        if(OnViewHidden != null)
        {
            OnViewHidden();
        }
        return base.UIC_Hide(callback);
    }

    public override void UIC_OnScrimClicked()
    {
        OnClose();
    }

    public override void UIC_Update()
    {
        // Scroll arrows and expiry timers are maintained only while the pack list is enabled.
        if (Elements.PackListBox.enabled)
        {
            // The landing page does not scroll horizontally, so both arrows are hidden there.
            if (CurrentStoreCategory == STORE_CATEGORY_LANDING)
            {
                Elements.LeftScrollButton.enabled = false;
                Elements.RightScrollButton.enabled = false;
            }
            else
            {
                // Find the horizontal content size...
                float horizontalContentSize = 0.0f;
                // Content width is estimated from the width of the first child alone: the gems
                // grid counts amountPerRow columns, and other pages count every child in one row.
                iGUIListBox packListBox = Elements.PackListBox;
                if (packListBox.transform.childCount > 0)
                {
                    iGUIElement item = packListBox.transform.GetChild(0).GetComponent<iGUIElement>();
                    if (CurrentStoreCategory == STORE_CATEGORY_GEMS)
                    {
                        // For example, four per row with 200-wide tiles gives 800.
                        horizontalContentSize = Elements.ScrollGridLayout.amountPerRow * item.getAbsoluteRect().width;
                    }
                    else
                    {
                        // For example, six packs 300 wide give 1800.
                        horizontalContentSize = packListBox.transform.childCount * item.getAbsoluteRect().width;
                    }
                }

                // Subtracting the visible width gives the largest scroll offset. A content width
                // of 1800 in a 1000-wide box leaves 800, so the right arrow shows while the
                // position is below 800.
                horizontalContentSize -= packListBox.getAbsoluteRect().width;

                // With no children the limit is negative, so the right arrow stays hidden and the
                // left arrow only shows if the list is scrolled.
                Elements.LeftScrollButton.enabled = packListBox.getHorizontalScrollPosition() > 0.0f;
                Elements.RightScrollButton.enabled = packListBox.getHorizontalScrollPosition() < horizontalContentSize;

                // update the timer for packs that are expiring
                for (int i = 0; i < packListBox.itemCount; i++)
                {
                    // Only regular packs carry expiry timers; gem tiles and subscription packs
                    // have no PackSmartElements and are skipped.
                    PackSmartElements packElements = packListBox.allItems[i].GetComponent<PackSmartElements>();
                    if (packElements == null)
                    {
                        continue;
                    }

                    UpdatePackTimer(packElements);
                }
            }
        }

        base.UIC_Update();
    }

    private void UpdatePackTimer(PackSmartElements packElements)
    {
        // SetupPack stores the item id in the banner label's userData. A missing or unknown id is
        // logged and the pack is left as it is.
        var storeItemID = (string)packElements.TopBannerLabel.userData;
        if (string.IsNullOrEmpty(storeItemID) || !_domain.Store.StoreItems.ContainsKey(storeItemID))
        {
            this.LogError("Pack has invalid ID: " + (storeItemID ?? "<null>"));
            return;
        }

        var item = _domain.Store.StoreItems[storeItemID];

        // An EndTime of zero means no expiry, and the banner keeps the state SetupPack gave it.
        if (item.EndTime != 0)
        {
            // Seconds left, clamped at zero. For example, EndTime 1000 at server time 1200 gives
            // -200, which becomes 0 and removes the pack.
            long timeRemaining = item.EndTime - _domain.DeviceInfo.ServerAdjustedCurrentTime;
            timeRemaining = Mathf.Max((int)timeRemaining, 0);

            if (timeRemaining == 0)
            {
                // An expired pack is taken out of the list as soon as it is seen.
                Elements.PackListBox.removeElement(packElements.gameObject.GetComponent<iGUIElement>());
            }
            else
            {
                // A running expiry replaces the new banner: the sizing container with the short
                // time string is shown and the full-width label is hidden.
                packElements.TopBannerContainer.enabled = true;
                packElements.TopBannerSizingContainer.enabled = true;
                packElements.TopBannerFullLabel.enabled = false;
                packElements.TopBannerLabel.label.text = TimeUtil.ShortTimeString(timeRemaining);

                // Resizes the sizing container to the content bounds of the current text, whose
                // length changes as the time counts down.
                Rect bannerRect = packElements.TopBannerSizingContainer.GetContentBounds();
                float bannerWidth = bannerRect.width;
                packElements.TopBannerSizingContainer.setWidth(bannerWidth);
            }
        }

    }


    public override bool OnBackPressed()
    {
        // Back leads to the landing page only from a category page whose back button is shown;
        // otherwise, including on the landing page, the store closes.
        if (CurrentStoreCategory != STORE_CATEGORY_LANDING && Elements.BackButton.enabled)
        {
            SwitchToLandingPage(true);
        }
        else
        {
            OnClose();
        }
        
        return true;
    }


    //GRID LAYOUT / UI ELEMENT TOGGLE FUNCTIONS
    private void HandleQuestModeButtonClick(iGUIElement element)
    {
        // Ignored while the FTUE is overriding input.
        if (FTUEManager.Instance.IsFtueOverridingInput()) {
            return;
        }

        AudioPoolSystem.Instance.PlayUIBigButtonClick();
        // Leaves the store for the battle map, showing the rotating-tips overlay during the
        // change.
        _stateController.EnterState<BattleMapScreenState>(null, BusyOverlay.BusyOverlayMode.rotatingTips, 0, "CLICKCATCHER_WAIT");
    }

    private void OnBuyGemsTabHit(iGUIElement caller = null)
    {
        // The landing-button handlers each open their page with the tab sound.
        ChangePage(STORE_CATEGORY_GEMS,true);
    }

    private void OnBuyCardsTabHit(iGUIElement caller = null)
    {
        ChangePage(STORE_CATEGORY_UNITS,true);
    }
    
    private void OnItemsCategoryButtonClicked(iGUIElement caller = null)
    {
        ChangePage(STORE_CATEGORY_ITEMS,true);
    }

    private void OnSubscriptionsCategoryButtonClicked(iGUIElement caller = null)
    {
        ChangePage(STORE_CATEGORY_SUBSCRIPTIONS,true);
    }

    private void OnFeaturedCategoryButtonClicked(iGUIElement caller = null)
    {
        ChangePage(STORE_CATEGORY_FEATURED,true);
    }

    private void OnToLandingPageButtonHit(iGUIElement caller = null)
    {
        ChangePage(STORE_CATEGORY_LANDING, true);
    }

    private void InstantiateLandingPageButton(string store_category, 
        iGUIEventCallback onClickCallback, string localizationKey)
    {
        // Pushes a new button into LandingPageListBox, gives it the cached category icon and
        // localized title, and records it for MoveLandingPageButtons.
        var lpButton = SmartObjectUtil.PushListItemSilent<LandingPageSmartElement>(Elements.LandingPageListBox, _landingPageButtonPrefab);
        var pagePath = string.Format(LANDING_PAGE_ICON_FORMAT, store_category);
        // When the icon did not load, the prefab's own image is kept.
        if(_storeCategoryIcons.ContainsKey(pagePath))
        {
            lpButton.CategoryImage.image = _storeCategoryIcons[pagePath];
        }
        lpButton.CategoryLabel.label.text = _localizationManager.Localize(localizationKey);
        lpButton.CategoryButton.clickUpCallback = onClickCallback;
        _uiLandingPageButtons.Add(lpButton);
    }

    private void InstantiateLandingPageFeaturedButton(string featuredImage, 
        iGUIEventCallback onClickCallback, string localizationKey)
    {
        // SetupStoreItems creates a single featured button. Its image comes from the last featured
        // item with a FeaturedImage; an empty path keeps the prefab image.
        var lpButton = SmartObjectUtil.PushListItemSilent<LandingPageFeaturedSmartElement>(Elements.LandingPageFeatured, _landingPageFeaturedButtonPrefab);
        if(featuredImage.Length > 0)
        {
            ResourceCacheUtil.LoadTextureIntoIGUIImage(featuredImage, lpButton.CategoryImage, _textureHandles);
        }
        lpButton.CategoryLabel.label.text = _localizationManager.Localize(localizationKey);
        lpButton.CategoryButton.clickUpCallback = onClickCallback;
        _uiLandingPageFeaturedButton.Add(lpButton);
    }

    public void SwitchToLandingPage(bool playUISound = false)
    {
        // Each SwitchTo method sets the grid width and list direction, moves entries through
        // FilterPage, and then sets the title and subtexts.
        ChangeGridLayout(LANDING_PAGE_AMOUNT_PER_ROW, (STORE_CATEGORY_LANDING));
        Elements.PackListBox.direction = iGUIListDirection.TopToBottom;
        FilterPage(STORE_CATEGORY_LANDING, playUISound);
        Elements.StoreTitleLabel.label.text = _localizationManager.Localize(STORE_TITLE_KEY);
        Elements.SubtextLabel.setEnabled(false);
        Elements.SubtextLabel2.setEnabled(false);
        // The landing page never shows the back button, overriding what FilterPage just set.
        Elements.BackButton.setEnabled(false);
    }

    public void SwitchToItemsPage(bool playUISound = false)
    {
        ChangeGridLayout(NON_GEMS_PAGE_AMOUNT_PER_ROW, STORE_CATEGORY_ITEMS);
        Elements.PackListBox.direction = iGUIListDirection.LeftToRight;
        FilterPage(STORE_CATEGORY_ITEMS, playUISound);
        Elements.SubtextLabel.setEnabled(false);
        Elements.SubtextLabel2.setEnabled(false);
        Elements.StoreTitleLabel.label.text = _localizationManager.Localize(STORE_ITEMS_PAGE_TITLE_KEY);
    }

    public void SwitchToUnitsPage(bool playUISound = false)
    {
        ChangeGridLayout(NON_GEMS_PAGE_AMOUNT_PER_ROW, (STORE_CATEGORY_UNITS));
        Elements.PackListBox.direction = iGUIListDirection.LeftToRight;
        FilterPage(STORE_CATEGORY_UNITS, playUISound);
        Elements.SubtextLabel.setEnabled(false);
        Elements.SubtextLabel2.setEnabled(false);
        Elements.StoreTitleLabel.label.text = _localizationManager.Localize(STORE_HEROES_PAGE_TITLE_KEY);
    }

    public void SwitchToGemsPage(bool playUISound = false)
    {
        ChangeGridLayout(GEMS_PAGE_AMOUNT_PER_ROW, STORE_CATEGORY_GEMS);
        Elements.PackListBox.direction = iGUIListDirection.TopToBottom;
        // Only the gems page passes isPremium, which marks premium currency rather than soft
        // currency as selected in the top bar.
        FilterPage(STORE_CATEGORY_GEMS, playUISound, true);
        Elements.SubtextLabel.setEnabled(true);
        Elements.SubtextLabel.label.text = _localizationManager.Localize("STORE_SUBTEXT_GEMS");
        Elements.SubtextLabel2.setEnabled(true);
        Elements.SubtextLabel2.label.text = _localizationManager.Localize ("GEM_STORE_STAMINA_REFRESH_DESC");
        Elements.StoreTitleLabel.label.text = _localizationManager.Localize(STORE_GEMS_PAGE_TITLE_KEY);
        // Records the visit for the telemetry event sent in UIC_Hide.
        _hasBeenToGemsTab = true;
    }

    public void SwitchToSubscriptionsPage(bool playUISound = false)
    {
        ChangeGridLayout(NON_GEMS_PAGE_AMOUNT_PER_ROW, (STORE_CATEGORY_SUBSCRIPTIONS));
        Elements.PackListBox.direction = iGUIListDirection.LeftToRight;
        // The subtexts are turned on before FilterPage, so that FilterPage can turn them off again
        // when there is no subscription pack.
        Elements.SubtextLabel.setEnabled(true);
        Elements.SubtextLabel.label.text = _localizationManager.Localize("STORE_SUBTEXT_SUBSCRIPTIONS");
        Elements.SubtextLabel2.setEnabled(true);
        Elements.SubtextLabel2.label.text = _localizationManager.Localize("STORE_SUBTEXT2_SUBSCRIPTIONS");
        FilterPage(STORE_CATEGORY_SUBSCRIPTIONS, playUISound);
        Elements.StoreTitleLabel.label.text = _localizationManager.Localize(STORE_SUBSCRIPTIONS_PAGE_TITLE_KEY);
    }

    public void SwitchToFeaturedPage(bool playUISound = false)
    {
        ChangeGridLayout(NON_GEMS_PAGE_AMOUNT_PER_ROW, STORE_CATEGORY_FEATURED);
        Elements.PackListBox.direction = iGUIListDirection.TopToBottom;
        FilterPage(STORE_CATEGORY_FEATURED, playUISound);
        Elements.SubtextLabel.setEnabled(false);
        Elements.SubtextLabel2.setEnabled(false);
        Elements.StoreTitleLabel.label.text = _localizationManager.Localize(STORE_FEATURED_PAGE_TITLE_KEY);
    }

    /// <summary>
    /// Shows the chosen category by reparenting every pack, gem tile and subscription pack either
    /// under PackListBox or under InactiveContainer. It then moves the landing buttons, relays out
    /// the grids, signals the FTUE and shows coming-soon text on an empty featured or subscriptions
    /// page. Page changes only move entries; they never create or destroy them.
    /// </summary>
    private void FilterPage(string storeCategory, bool playUITabSound = false, bool isPremium = false)
    {
        CurrentStoreCategory = storeCategory;
        // The back button stays visible unless HIDE_BACK_BUTTON is present and true.
        Elements.BackButton.setEnabled(!HasTransitionInfoItem(HIDE_BACK_BUTTON) ||
                                       !(bool) GetTransitionInfoItem(HIDE_BACK_BUTTON));
        // Exactly one of the two top-bar currencies is marked as selected.
        GlobalUi.Instance.Top.SetPremiumCurrencySelected(isPremium);
        GlobalUi.Instance.Top.SetSoftCurrencySelected(!isPremium);
        if (playUITabSound)
        {
            AudioPoolSystem.Instance.PlayUITabSound();
        }
        // if there are featured packs set "Coming Soon" label off
        int featuredItems = 0;
        // Counts used for the coming-soon label at the end of the method.
        int subscriptionItems = 0;
        // Includes inactive children, so packs parked in InactiveContainer are found again. A pack
        // is shown when its DisplayCategory equals the chosen category.
        PackSmartElements[] packs = Elements.gameObject.GetComponentsInChildren<PackSmartElements>(true);
        for (int i = 0; i < packs.Length; i++)
        {
            if (packs[i].ItemData.DisplayCategory == storeCategory)
            {
                packs[i].transform.parent = Elements.PackListBox.transform;
            }
            else
            {
                packs[i].transform.parent = Elements.InactiveContainer.transform;
            }
            // Featured packs are counted wherever they sit, whichever page is being opened.
            if (packs[i].ItemData.DisplayCategory == STORE_CATEGORY_FEATURED)
            {
                featuredItems++;
            }
        }

        // Gem tiles, the quest tile included, belong only to the gems page, whatever their item
        // data says.
        GemPackSmartElements[] gemPacks = Elements.GetComponentsInChildren<GemPackSmartElements>(true);
        for (int i = 0; i < gemPacks.Length; i++)
        {
            if (storeCategory == STORE_CATEGORY_GEMS)
            {
                gemPacks[i].transform.parent = Elements.PackListBox.transform;
            }
            else
            {
                gemPacks[i].transform.parent = Elements.InactiveContainer.transform;
            }
        }
                
        // Subscription packs belong only to the subscriptions page.
        SubscriptionPackSmartElements[] subscriptionPacks = Elements.GetComponentsInChildren<SubscriptionPackSmartElements>(true);
        for (int i = 0; i < subscriptionPacks.Length; i++)
        {
            if (storeCategory == STORE_CATEGORY_SUBSCRIPTIONS)
            {
                subscriptionPacks[i].transform.parent = Elements.PackListBox.transform;
            }
            else
            {
                subscriptionPacks[i].transform.parent = Elements.InactiveContainer.transform;
            }
            // Counts every subscription pack found, whether it ends up shown or parked.
            subscriptionItems++;
        }
        
        // Landing buttons are parked on every category page and return to their two boxes on the
        // landing page.
        if (storeCategory != STORE_CATEGORY_LANDING)
        {
            MoveLandingPageButtons(Elements.InactiveContainer.transform, Elements.InactiveContainer.transform);
        }
        else
        {
            MoveLandingPageButtons(Elements.LandingPageListBox.transform, Elements.LandingPageFeatured.transform);
        }

        // Refreshes all three boxes after reparenting so their sizes match their new children.
        Elements.PackListBox.refreshRect();
        Elements.LandingPageListBox.refreshRect();
        Elements.LandingPageFeatured.refreshRect();

        // Signals the FTUE with this view's name on each page change, unless the FTUE is off or a
        // reset is running.
        if (_ftueManager.FtueState != FTUEManager.FTUEState.Off &&
            !_lifecycleController.ResetInProgress)
        {
            _ftueManager.OnFTUESignal(Name);
        }

        // Only the landing, featured and gems pages reposition a grid layout here, each with its
        // own direction string.
        if (storeCategory == STORE_CATEGORY_LANDING)
        {
            Elements.LandingGridLayout.Reposition("TopToBottom");
        }
        else if (storeCategory == STORE_CATEGORY_FEATURED)
        {
            Elements.ScrollGridLayout.Reposition("LeftToRight");
        }
        else if(storeCategory == STORE_CATEGORY_GEMS)
        {
            Elements.ScrollGridLayout.Reposition("LeftToRightAndWrap");
        }
        // Coming-soon text appears on an empty featured or subscriptions page; on the latter the
        // subtexts set by SwitchToSubscriptionsPage are hidden again.
        if (storeCategory == STORE_CATEGORY_FEATURED && featuredItems == 0)
        {
            Elements.ComingSoonLabel.label.text = _localizationManager.Localize("STORE_COMING_SOON_LABEL");
            Elements.ComingSoonLabel.setEnabled(true);
        }
        else if (storeCategory == STORE_CATEGORY_SUBSCRIPTIONS && subscriptionItems == 0)
        {
            Elements.ComingSoonLabel.label.text = _localizationManager.Localize("STORE_COMING_SOON_LABEL");
            Elements.ComingSoonLabel.setEnabled(true);
            Elements.SubtextLabel.setEnabled(false);
            Elements.SubtextLabel2.setEnabled(false);
        }
        else
        {
            Elements.ComingSoonLabel.enabled = false;
        }
    }

    /// <summary>
    /// Reparents every landing button to moveToMain and the first featured button to
    /// moveToFeatured, activating each one. FilterPage passes InactiveContainer for both targets
    /// when leaving the landing page.
    /// </summary>
    private void MoveLandingPageButtons(Transform moveToMain, Transform moveToFeatured)
    {
        for (var i = 0; i < _uiLandingPageButtons.Count; i++)
        {
            _uiLandingPageButtons[i].transform.parent = moveToMain;
            _uiLandingPageButtons[i].gameObject.SetActive(true);
        }

        // Only index 0 is moved, matching the single featured button SetupStoreItems creates per
        // build.
        _uiLandingPageFeaturedButton[0].transform.parent = moveToFeatured;
        _uiLandingPageFeaturedButton[0].gameObject.SetActive(true);
    }

    private void OnClose(iGUIElement caller = null)
    {
        AudioPoolSystem.Instance.PlayPopupCloseSound();

        // Clears pack-open transition info and resets the scroll position before destroying the
        // view.
        _domain.PackOpenTransitionInfo.Clear();
        Elements.PackListBox.setScrollPosition(Vector2.zero);
        Destroy();
    }

    private void OnLeftScrollButtonUp(iGUIElement caller = null)
    {
        // Casts its caller to iGUIButton to reset the colour, so it expects the clicked button as
        // caller.
        iGUIButton w = (iGUIButton)caller;
        w.backgroundColor = Color.white;
        iGUIListBox packListBox = Elements.PackListBox;
        // Scrolls 500 pixels left and keeps the vertical position; for example, from 700 to 200.
        packListBox.scrollTo(new Vector2(packListBox.getHorizontalScrollPosition() - SCROLL_BUTTON_SCROLL_AMOUNT, packListBox.getVerticalScrollPosition()));
    }

    private void OnRightScrollButtonUp(iGUIElement caller = null)
    {
        iGUIListBox packListBox = Elements.PackListBox;
        // Scrolls 500 pixels right; UIC_Update hides this button once the largest offset is
        // reached.
        packListBox.scrollTo(new Vector2(packListBox.getHorizontalScrollPosition() + SCROLL_BUTTON_SCROLL_AMOUNT, packListBox.getVerticalScrollPosition()));
    }

    private void AutoScrollToStoreItem(StoreItemDO storeItem, float scrollDuration)
    {
        // Switches to the item's page first, so the target pack is already under PackListBox when
        // it is searched for.
        ChangePage(storeItem.DisplayCategory, true);

        // Get all the smart element packs...
        List<PackSmartElements> allPacks = new List<PackSmartElements>(
            Elements.PackListBox.GetComponentsInChildren<PackSmartElements>(true));
        // See if any one pack element is the target id...
        PackSmartElements targetPack = allPacks.Find(x => x.ItemData.Id == storeItem.Id);
        // Only regular packs are searched, so a gem or subscription item, or one not on the page,
        // opens its page without scrolling.
        if (targetPack == null)
        {
            return;
        }

        // grab the bg image container...
        iGUIContainer backgroundImage = targetPack.GetComponent<iGUIContainer>();
        // The pack's root must carry an iGUIContainer; without one an error names the game object
        // and no scroll happens.
        if (backgroundImage == null)
        {
            this.LogError(string.Format("Attempted to autoscroll in store. Could not find iGUIContainer on smart object {0}. The pack is probably not setup correctly, please check prefab", targetPack.gameObject.name));
            return;
        }

        // Grab the pack rect...
        Rect scrollTo = backgroundImage.getAbsoluteRect();
        // The target x is the pack's centre minus one and a half pack widths, clamped to the
        // scroll area. For example, centre 1000 and width 200 give 1000 - 100 - 200 = 700.
        var centerX = Mathf.Clamp(backgroundImage.center.x - scrollTo.width * 0.5f - scrollTo.width, 0f, Elements.PackListBox.GetScrollArea().width);
        Elements.PackListBox.scrollTo(new Vector2(centerX, scrollTo.y), scrollDuration);
    }
    
    private void ChangePage(string store_category, bool playUISound)
    {
        // Any string that matches no category, including the landing value itself, opens the
        // landing page.
        switch (store_category)
        {
            case STORE_CATEGORY_GEMS:
                SwitchToGemsPage(playUISound);
                break;
            case STORE_CATEGORY_ITEMS:
                SwitchToItemsPage(playUISound);
                break;
            case STORE_CATEGORY_UNITS:
                SwitchToUnitsPage(playUISound);
                break;
            case STORE_CATEGORY_SUBSCRIPTIONS:
                SwitchToSubscriptionsPage(playUISound);
                break;
            case STORE_CATEGORY_FEATURED:
                SwitchToFeaturedPage(playUISound);
                break;
            default:
                SwitchToLandingPage(playUISound);
                break;
        }
    }
    /// <summary>
    /// The landing page has its own grid layout; every other page shares ScrollGridLayout.
    /// </summary>
    private void ChangeGridLayout(int amountPerRow, string storeCategory)
    {
        if (storeCategory == STORE_CATEGORY_LANDING)
        {
            Elements.LandingGridLayout.amountPerRow = amountPerRow;
        }
        else
        {
            Elements.ScrollGridLayout.amountPerRow = amountPerRow;
        }
        
    }

    public void SetupStoreItems()
    {
        // Releases the textures of the previous build before new ones are loaded.
        ResourceCacheUtil.ReleaseAndClearResourceHandles(_textureHandles);

        // Create a local copy of the store items and sort it to ensure the order non-destructively
        _storeItems = new List<StoreItemDO>(_domain.Store.ItemsToDisplay());

        // Sorts ascending by Order. List.Sort is not stable, so items with equal Order may appear
        // in either order.
        _storeItems.Sort(SortPacks);

        // Entries parked by an earlier build are discarded before new ones are pushed.
        Elements.InactiveContainer.removeAll();

        // The quest tile is pushed before any item, unless DISABLE_QUEST_BUTTON holds true;
        // SetupGemPack with null builds it.
        object disableQuestButton = GetTransitionInfoItem(DISABLE_QUEST_BUTTON);
        if (disableQuestButton == null || !((bool)disableQuestButton))
        {
            GemPackSmartElements gemPackObject = SmartObjectUtil.PushListItemSilent<GemPackSmartElements>(Elements.PackListBox, _gemPackPrefab);
            SetupGemPack(gemPackObject, null);
        }

        string featuredImage = string.Empty;
        foreach (StoreItemDO storeItem in _storeItems) {
            if (storeItem == null)
            {
                this.LogError("StoreTabsPopupView : Received a null storeItem value!");
                continue;
            }

            // Gem item type wins first, then the subscriptions Category; everything else becomes a
            // regular pack.
            if (storeItem.ItemType == ITEM_TYPE_GEMS)
            {
                GemPackSmartElements gemPackObject = SmartObjectUtil.PushListItemSilent<GemPackSmartElements>(Elements.PackListBox, _gemPackPrefab);
                SetupGemPack(gemPackObject, storeItem);
            }
            else if (storeItem.Category == STORE_CATEGORY_SUBSCRIPTIONS)
            {
                SubscriptionPackSmartElements packObject = SmartObjectUtil.PushListItemSilent<SubscriptionPackSmartElements>(Elements.PackListBox, _subscriptionPackPrefab);
                SetupSubscriptionPack(packObject, storeItem);
            }
            else
            {
                PackSmartElements packObject = SmartObjectUtil.PushListItemSilent<PackSmartElements>(Elements.PackListBox, _packPrefab);
                SetupPack(packObject, storeItem);
            }

            // The last featured item in sorted order with a non-empty FeaturedImage supplies the
            // featured button's image; FeaturedImage is read with Length, so featured items are
            // expected to carry a string.
            if(storeItem.Category == STORE_CATEGORY_FEATURED && storeItem.FeaturedImage.Length > 0)
            {
                featuredImage = storeItem.FeaturedImage;
            }
        }

        // Landing buttons are created only when none exist; UIC_Hide clears the lists, so the
        // next show builds them again.
        if (_uiLandingPageButtons.Count == 0)
        {
            // Created in a fixed order: heroes, gems, items and subscriptions buttons, then the
            // single featured button.
            InstantiateLandingPageButton(STORE_CATEGORY_UNITS, OnBuyCardsTabHit, STORE_HEROES_PAGE_TITLE_KEY);
            InstantiateLandingPageButton(STORE_CATEGORY_GEMS, OnBuyGemsTabHit, STORE_GEMS_PAGE_TITLE_KEY);
            InstantiateLandingPageButton(STORE_CATEGORY_ITEMS, OnItemsCategoryButtonClicked, STORE_ITEMS_PAGE_TITLE_KEY);
            InstantiateLandingPageButton(STORE_CATEGORY_SUBSCRIPTIONS, OnSubscriptionsCategoryButtonClicked, STORE_SUBSCRIPTIONS_PAGE_TITLE_KEY);
            InstantiateLandingPageFeaturedButton(featuredImage, OnFeaturedCategoryButtonClicked, STORE_FEATURED_PAGE_TITLE_KEY);
        }

        // Overwrites the default price labels with store prices where they are available, once
        // every entry exists.
        UpdateStoreItemPrices();

        Elements.PackListBox.refreshRect();
        Elements.LandingPageListBox.refreshRect();
        Elements.LandingPageFeatured.refreshRect();
    }

    /// <summary>
    /// Finds the purchased pack and, when it has a PurchaseLimit, either rebuilds its bullets or
    /// removes it. For example, with limit 3 a count of 2 leaves one purchase and redraws the
    /// bullets, while a count of 3 removes the pack. Store data is refreshed afterwards for the
    /// counters.
    /// </summary>
    private void UpdatePurchaseLimits(string packId)
    {
        for (int i = 0; i < Elements.PackListBox.itemCount; i++)
        {
            PackSmartElements packElements = Elements.PackListBox.allItems[i].GetComponent<PackSmartElements>();

            if (packElements != null)
            {
                // This is the StoreItemButtonData set by SetupPack or
                // SetupRealMoneyPurchaseButton.
                StoreItemButtonData buttonData = packElements.PackButton.userData as StoreItemButtonData;

                if (string.IsNullOrEmpty(buttonData.itemID) || !_domain.Store.StoreItems.ContainsKey(buttonData.itemID))
                {
                    this.LogError("Pack has invalid ID: " + (buttonData.itemID ?? "<null>"));
                    continue;
                }

                if (buttonData.itemID == packId)
                {
                    var item = _domain.Store.StoreItems[packId];

                    if (item.PurchaseLimit > 0)
                    {
                        if (_domain.Player.GetPurchaseCount(packId) < item.PurchaseLimit)
                        {
                            SetupPackBulletPoints(packElements, item);
                        }
                        else
                        {
                            Elements.PackListBox.removeElement(packElements.gameObject.GetComponent<iGUIElement>());
                        }
                    }

                    // Ids are treated as unique, so the search stops at the first match.
                    break;
                }
            }
        }

        // Runs after the loop whether or not a matching pack was found.
        _domain.Store.RefreshStoreItems(UpdateStoreCounters);
    }

    private void UpdateStoreCounters()
    {
        for (int i = 0; i < Elements.PackListBox.itemCount; i++)
        {
            PackSmartElements packElements = Elements.PackListBox.allItems[i].GetComponent<PackSmartElements>();

            StoreItemDO storeItem;
            // Each list entry is checked for both kinds. Freshly refreshed data updates the
            // counter text of regular packs and restarts the timers of subscription packs.
            if (packElements != null && _domain.Store.StoreItems.TryGetValue(packElements.PackId, out storeItem))
            {
                SetPackDetails(packElements, storeItem);
            }

            SubscriptionPackSmartElements subsPackElements = Elements.PackListBox.allItems[i].GetComponent<SubscriptionPackSmartElements>();
            
            if (subsPackElements != null && _domain.Store.StoreItems.TryGetValue(subsPackElements.PackId, out storeItem))
            {
                UpdateSubscriptionTimer(subsPackElements, storeItem);
            }
        }
    }

    public void RunePackPurchaseCompletedCallback(string packId)
    {
        // Clears the helper callback so it fires once per purchase, then refreshes the limits
        // before the reveal popup opens.
        StoreManager.GetStoreInstance().ClearHelperCallback();
        UpdatePurchaseLimits(packId);

        RuneRevealPopupView.Show();
    }

    public void GearPackPurchaseCompletedCallback(string packId, bool hideBuyAnotherButton = false)
    {
        StoreManager.GetStoreInstance().ClearHelperCallback();
        UpdatePurchaseLimits(packId);

        GearRevealPopupView.Show(hideBuyAnotherButton);
    }
    
    private void TextureLoadSuccessCallback(ResourceHandle handle, List<object> payload)
    {
        // The payload carries the bullet whose icon was requested; the texture arrives after the
        // bullet is already in the list.
        PackSmartElements.BulletPoint bulletPoint = (PackSmartElements.BulletPoint)payload[0];
        bulletPoint.iconTexture = (Texture)handle.Get();
    }

    private void TextureLoadFailureCallback(ResourceError error, List<object> payload)
    {
        this.LogError("Texture load failed for: " + error.ErrorMessage);
    }

    private void SetPackDetails(PackSmartElements pack, StoreItemDO storeItem)
    {
        string storeItemLocalizedId = storeItem.GetLocalizedId();
        // Counter values become format arguments in PackCounters' enumeration order. For example,
        // counters of 3 and 5 fill the first two placeholders of the id's _PACK_INFO text with "3"
        // and "5".
        object[] replaceParams = new object[storeItem.PackCounters.Count];
        int index = 0;
        foreach (KeyValuePair<string, int> counter in storeItem.PackCounters)
        {
            replaceParams[index++] = counter.Value.ToString();
        }
        pack.DetailsLabel.label.text = _localizationManager.LocalizeAndFormat("#_PACK_INFO".Replace("#", storeItemLocalizedId), replaceParams);
    }

    private void SetupPack(PackSmartElements pack, StoreItemDO storeItem)
    {
        string packId = storeItem.Id;
        string storeItemLocalizedId = storeItem.GetLocalizedId();

        // Activates the copy and binds its id and data before any later step reads them.
        pack.gameObject.SetActive(true);
        pack.PackId = packId;
        pack.Init();
        pack.ItemData = storeItem;
        pack.TitleLabel.label.text = _localizationManager.Localize ("#_PACK_NAME".Replace("#", storeItemLocalizedId));

        SetPackDetails(pack, storeItem);
        SetupPackBulletPoints(pack, storeItem);

        ResourceCacheUtil.LoadTextureIntoIGUIImage(storeItem.UiHeaderBg, pack.TopBarImage, _textureHandles);
        // Only the main background is optional; the header and icon paths are loaded
        // unconditionally.
        if (!string.IsNullOrEmpty(storeItem.UiMainBg))
        {
            ResourceCacheUtil.LoadTextureIntoIGUIImage(storeItem.UiMainBg, pack.MainBackgroundImage, _textureHandles);
        }
        ResourceCacheUtil.LoadTextureIntoIGUIImage(storeItem.UiIcon, pack.PackIcon, _textureHandles);

        long currentServerTime = _domain.DeviceInfo.ServerAdjustedCurrentTime;
        long timeSinceRevealed = currentServerTime - storeItem.RevealedToUser;
        // Shows the new banner for an hour after reveal. Revealed at 5000, the banner shows while
        // server time is below 8600. RevealedToUser 0 means never revealed, so no banner appears.
        if (storeItem.RevealedToUser != 0 && timeSinceRevealed < TIME_PACK_IS_NEW)
        {
            pack.TopBannerContainer.enabled = true;
            pack.TopBannerSizingContainer.enabled = false;
            pack.TopBannerFullLabel.enabled = true;
            pack.TopBannerFullLabel.label.text = _localizationManager.Localize("GALLERY_NEW");
        }
        else
        {
            pack.TopBannerContainer.enabled = false;
        }

        pack.TopBannerLabel.userData = storeItem.Id;
        // The id stored just above lets UpdatePackTimer find the item; a running expiry then
        // replaces the new banner.
        UpdatePackTimer(pack);

        // Fills the price and currency-icon labels. A non-empty url names a currency icon that is
        // loaded into CurrencyIcon next.
        UIUtils.SetupStoreButton(pack.PriceLabel, pack.FullPriceLabel, pack.CurrencyIcon, storeItem, out string url);

        if (!string.IsNullOrEmpty(url))
        {
            ResourceCacheUtil.LoadTextureIntoIGUIImage(url, pack.CurrencyIcon, _textureHandles);
            
        }

        // Real-money packs get product and price data. Those shown on the items page are then
        // routed through the rune or gear completion flow.
        if (storeItem.Offer.CurrencyType == CURRENCY_TYPE_REAL_MONEY)
        {
            SetupRealMoneyPurchaseButton(storeItem, pack.PackButton, pack.FullPriceLabel);
            if(storeItem.DisplayCategory == STORE_CATEGORY_ITEMS)
            {
                pack.PackButton.clickUpCallback = AsyncBlockInput(OnRuneRealMoneyStoreCategory, BusyOverlay.BusyOverlayMode.disabled, 0, "CLICKCATCHER_WAIT");
            }
        }
        else
        {
            // In-game currency packs carry no product id. The callback chosen below decides which
            // reveal popup, if any, follows the purchase.
            StoreItemButtonData storeButtonDataObject = new StoreItemButtonData();
            storeButtonDataObject.itemID = storeItem.Id;
            storeButtonDataObject.paymentCurrency = storeItem.Offer.CurrencyType;
            storeButtonDataObject.minRosterSpace = storeItem.MinRosterSpace;
            storeButtonDataObject.minGearSpace = storeItem.MinGearSpace;
            storeButtonDataObject.storeCategory = storeItem.Category;

            pack.PackButton.userData = storeButtonDataObject;
            pack.PackButton.clickUpCallback = AsyncBlockInput(OnRegularStoreCategory, BusyOverlay.BusyOverlayMode.disabled, 0, "CLICKCATCHER_WAIT");
            // RUNES and GEAR replace the plain handler with ones that register a completion
            // callback before purchasing.
            if (storeItem.Category == "RUNES")
            {
                pack.PackButton.clickUpCallback = AsyncBlockInput(OnRuneStoreCategory, BusyOverlay.BusyOverlayMode.disabled, 0, "CLICKCATCHER_WAIT");
            }
            else if(storeItem.Category == "GEAR")
            {
                pack.PackButton.clickUpCallback = AsyncBlockInput(OnGearStoreCategory, BusyOverlay.BusyOverlayMode.disabled, 0, "CLICKCATCHER_WAIT");
            }
        }

        var glowItem = GetTransitionInfoItem(STORE_ITEM_BUTTON_GLOW) as StoreItemDO;
        // Only the pack whose id matches the transition item glows; all others have the glow
        // turned off.
        pack.PackButtonGlow.setEnabled(glowItem != null && glowItem.Id == storeItem.Id);
        pack.StartBulletPointCycling();
    }

    /// <summary>
    /// Seconds left on the player's VIP tier that matches the item type. Any other type returns 0,
    /// which callers treat as inactive; the value can be negative after expiry.
    /// </summary>
    private long getTimeRemaining(int itemType)
    {
        switch (itemType)
        {
            case ITEM_TYPE_VIP_BRONZE_PACK:
                return _domain.Player.VIPBronzeEndTime - _domain.DeviceInfo.ServerAdjustedCurrentTime;
            case ITEM_TYPE_VIP_SILVER_PACK:
                return _domain.Player.VIPSilverEndTime - _domain.DeviceInfo.ServerAdjustedCurrentTime;
            case ITEM_TYPE_VIP_GOLD_PACK:
                return _domain.Player.VIPGoldEndTime - _domain.DeviceInfo.ServerAdjustedCurrentTime;
        }
        return 0;
    }

    /// <summary>
    /// Re-schedules itself once a second while time remains. At expiry it refreshes the pack's
    /// state. The chain is stopped when the view is hidden or destroyed.
    /// </summary>
    private IEnumerator DecrementPackTimer(SubscriptionPackSmartElements pack, int itemType)
    {
        yield return new WaitForSeconds(1.0f);
        if (getTimeRemaining(itemType) > 0)
        {
            // Stores the next coroutine under the same key, replacing the finished one, so
            // StopPackTimers can still reach the chain.
            _packTimerCoroutines[pack] = _coroutineCreator.StartCoroutine(DecrementPackTimer(pack, itemType));
        }
        else
        {
            StoreItemDO storeItem;
            // The item is looked up again by PackId. When it is no longer in the store, the pack
            // keeps its active look.
            if (_domain.Store.StoreItems.TryGetValue(pack.PackId, out storeItem))
            {
                UpdateSubscriptionTimer(pack, storeItem);
            }
        }
        // The label is refreshed after every tick, the last one included.
        UpdatePackTimer(pack, itemType);
    }

    private void StopPackTimers()
    {
        // Null entries are skipped; the dictionary is emptied once all chains are stopped.
        foreach (Coroutine timer in _packTimerCoroutines.Values)
        {
            if (timer != null)
            {
                _coroutineCreator.StopCoroutine(timer);
            }
        }
        _packTimerCoroutines.Clear();
    }

    private void UpdatePackTimer(SubscriptionPackSmartElements pack, int itemType)
    {
        // Formats as HH:MM:SS under one day and as Nd HH:MM from one day on. For example, 3725
        // seconds gives 01:02:05 and 93784 gives 1d 02:03.
        long timeRemaining = getTimeRemaining(itemType);

        TimeSpan span = System.TimeSpan.FromSeconds(timeRemaining);
        if (span.Days <= 0)
        {
            pack.SubPack_TimerLabel.label.text = string.Format("{0}{1}:{2}{3}:{4}{5}", span.Hours < 10 ? "0" : string.Empty, span.Hours,
                span.Minutes < 10 ? "0" : string.Empty, span.Minutes, span.Seconds < 10 ? "0" : string.Empty, span.Seconds);
        }
        else
        {
            pack.SubPack_TimerLabel.label.text = string.Format("{0}d {1}{2}:{3}{4}", 
                span.Days,
                span.Hours < 10 ? "0" : string.Empty, span.Hours,
                span.Minutes < 10 ? "0" : string.Empty, span.Minutes);
        }
        
    }
    
    private void UpdateSubscriptionTimer(SubscriptionPackSmartElements pack, StoreItemDO storeItem)
    {
        long timeRemaining = getTimeRemaining(storeItem.ItemType);
        if (timeRemaining > 0)
        {
            pack.SubPack_TimerContainer.enabled = true;
            // Placeholder text, replaced at once by UpdatePackTimer on the next line.
            pack.SubPack_TimerLabel.label.text = "00:00:00:00";
            UpdatePackTimer(pack, storeItem.ItemType);
            // Any chain already running for this pack is stopped first, so each pack has at
            // most one.
            Coroutine runningTimer;
            // Any chain already running for this pack is stopped before a new one starts.
            if (_packTimerCoroutines.TryGetValue(pack, out runningTimer) && runningTimer != null)
            {
                _coroutineCreator.StopCoroutine(runningTimer);
            }
            _packTimerCoroutines[pack] = _coroutineCreator.StartCoroutine(DecrementPackTimer(pack, storeItem.ItemType));

            pack.SubPack_CheckmarkIcon.enabled = true;
            pack.SubPack_FooterLabel.label.text = _localizationManager.Localize(STORE_SUBSCRIPTION_FOOTER_ACTIVE_KEY);
            
            // An active subscription's button is made passive and drawn at 0.43 alpha, and its
            // price labels and icon at 0.35.
            pack.SubPack_PackButton.backgroundColor = new Color(1f, 1f, 1f, 0.43f);
            pack.SubPack_PackButton.passive = true;
            pack.SubPack_FullPriceLabel.labelColor = new Color(1f, 1f, 1f, 0.35f);
            pack.SubPack_PriceLabel.labelColor = new Color(1f, 1f, 1f, 0.35f);
            pack.SubPack_CurrencyIcon.opacity = 0.35f;
        }
        else
        {
            // An inactive subscription hides the timer and checkmark, shows the inactive footer,
            // and returns the button to full colour and non-passive.
            pack.SubPack_TimerContainer.enabled = false;

            pack.SubPack_CheckmarkIcon.enabled = false;
            pack.SubPack_FooterLabel.label.text = _localizationManager.Localize(STORE_SUBSCRIPTION_FOOTER_INACTIVE_KEY);

            pack.SubPack_PackButton.backgroundColor = new Color(1f, 1f, 1f, 1f);
            pack.SubPack_PackButton.passive = false;
            pack.SubPack_FullPriceLabel.labelColor = new Color(1f, 1f, 1f, 1f);
            pack.SubPack_PriceLabel.labelColor = new Color(1f, 1f, 1f, 1f);
            pack.SubPack_CurrencyIcon.opacity = 2.0f;
        }
    }

    private void SetupSubscriptionPack(SubscriptionPackSmartElements pack, StoreItemDO storeItem)
    {
        string packId = storeItem.Id;
        string storeItemLocalizedId = storeItem.GetLocalizedId();
        pack.gameObject.SetActive(true);
        // Initialized with an empty callback before the id and data are bound.
        pack.Initialize(()=>{});
        pack.PackId = packId;
        pack.Init();

        pack.ItemData = storeItem;
        pack.SubPack_TitleLabel.label.text = _localizationManager.Localize("#_PACK_NAME".Replace("#", storeItemLocalizedId));
        // The details text uses the id's _PACK_INFO key with no format arguments, unlike
        // SetPackDetails for regular packs.
        pack.SubPack_DetailsLabel.label.text = _localizationManager.LocalizeAndFormat("#_PACK_INFO".Replace("#", storeItemLocalizedId));

        ResourceCacheUtil.LoadTextureIntoIGUIImage(storeItem.UiHeaderBg, pack.SubPack_TopBarImage, _textureHandles);
        ResourceCacheUtil.LoadTextureIntoIGUIImage(storeItem.UiMainBg, pack.SubPack_MainBackgroundImage, _textureHandles);
        ResourceCacheUtil.LoadTextureIntoIGUIImage(storeItem.UiIcon, pack.SubPack_PackIcon, _textureHandles);

        // Applies the active or inactive look, and starts the timer chain when VIP time remains.
        UpdateSubscriptionTimer(pack, storeItem);

        UIUtils.SetupStoreButton(pack.SubPack_PriceLabel, pack.SubPack_FullPriceLabel, pack.SubPack_CurrencyIcon, storeItem, out string url);
        if (!string.IsNullOrEmpty(url))
        {
            ResourceCacheUtil.LoadTextureIntoIGUIImage(url, pack.SubPack_CurrencyIcon, _textureHandles);
        }

        // Real-money subscriptions hide the in-game price label and show their price in
        // FullPriceLabel. Both branches end in the gear reveal without its buy-another button.
        if (storeItem.Offer.CurrencyType == CURRENCY_TYPE_REAL_MONEY)
        {
            pack.SubPack_PriceLabel.enabled = false;
            SetupRealMoneyPurchaseButton(storeItem, pack.SubPack_PackButton, pack.SubPack_FullPriceLabel);
            pack.SubPack_PackButton.clickUpCallback = AsyncBlockInput(OnGearRealMoneyStoreCategoryHideBuyAnother, BusyOverlay.BusyOverlayMode.disabled, 0, "CLICKCATCHER_WAIT");
        }
        else
        {
            pack.SubPack_PriceLabel.enabled = true;
            StoreItemButtonData storeButtonDataObject = new StoreItemButtonData();
            storeButtonDataObject.itemID = storeItem.Id;
            storeButtonDataObject.paymentCurrency = storeItem.Offer.CurrencyType;
            storeButtonDataObject.minRosterSpace = storeItem.MinRosterSpace;
            storeButtonDataObject.minGearSpace = storeItem.MinGearSpace;
            storeButtonDataObject.storeCategory = storeItem.Category;

            pack.SubPack_PackButton.userData = storeButtonDataObject;
            pack.SubPack_PackButton.clickUpCallback = AsyncBlockInput(OnGearStoreCategoryHideBuyAnother, BusyOverlay.BusyOverlayMode.disabled, 0, "CLICKCATCHER_WAIT");
        }
    }
    
    /// <summary>
    /// Rebuilds the bullet list in this order: voucher count and free note, the item's own bullets,
    /// the purchase-limit note, and a description bullet only when the item has no bullets.
    /// </summary>
    private void SetupPackBulletPoints(PackSmartElements packElements, StoreItemDO storeItem)
    {
        packElements.BulletPoints.Clear();

        // A voucher definition exists for the offer's currency type. The two voucher bullets
        // appear when the player holds some vouchers, or when the item has exactly one offer.
        PackVoucherDefinitionDO voucherDef = _domain.PackVoucherDefinitions.GetVoucherDefinition(storeItem.Offer.CurrencyType);
        if (voucherDef != null)
        {
            int quantity = 0;
            // A missing wallet entry leaves quantity at 0, which still shows "0" plus the
            // available text when there is only one offer.
            _domain.Player.Wallet.TryGetValue(voucherDef.InventoryId, out quantity);
            if (quantity > 0 || storeItem.Offers.Count == 1)
            {
                packElements.BulletPoints.Add(new PackSmartElements.BulletPoint(null, string.Format("{0} {1}", quantity, _localizationManager.Localize(AVAILABLE_LOC_KEY))));
                packElements.BulletPoints.Add(new PackSmartElements.BulletPoint(null, _localizationManager.Localize(FREE_LOC_KEY)));
            }
        }

        foreach (StoreItemDO.BulletPoint bpData in storeItem.BulletPoints)
        {
            PackSmartElements.BulletPoint bp = new PackSmartElements.BulletPoint(null, _localizationManager.Localize(bpData.textKey));

            if (!string.IsNullOrEmpty(bpData.uiIcon))
            {
                // Icons load asynchronously; the bullet is added at once and receives its texture
                // later through the payload.
                _textureHandles.Add(ResourceCache.Instance.GetResource(bpData.uiIcon, TextureLoadSuccessCallback, null, TextureLoadFailureCallback, new List<object>() { bp }));
            }

            packElements.BulletPoints.Add(bp);
        }

        if (storeItem.PurchaseLimit > 0)
        {
            // With limit 3 and 2 bought, one remains and the single-pack text is used; with none
            // bought, 3 is formatted into the multi-pack text.
            int remainingCount = storeItem.PurchaseLimit - _domain.Player.GetPurchaseCount(storeItem.Id);
            packElements.BulletPoints.Add(new PackSmartElements.BulletPoint(null,
                remainingCount == 1
                    ? _localizationManager.Localize("LIMITED_SINGLE_PACK_AVAILABILTY")
                    : _localizationManager.LocalizeAndFormat("LIMITED_MULTI_PACK_AVAILABILTY", remainingCount)));
        }

        // The description bullet is a fallback only for items without bullets of their own.
        if (storeItem.BulletPoints.Count == 0)
        {
            packElements.BulletPoints.Add(new PackSmartElements.BulletPoint(null, _localizationManager.Localize("#_PACK_DESCRIPTION".Replace("#", storeItem.GetLocalizedId()))));
        }
    }

    /// <summary>
    /// Reads the category from the clicked button's data: GEAR items get the gear completion
    /// callback and all others the rune one.
    /// </summary>
    private void OnRuneRealMoneyStoreCategory(iGUIElement caller)
    {
        StoreItemButtonData buttonData = caller.userData as StoreItemButtonData;
        if(buttonData.storeCategory == "GEAR")
        {
            StoreManager.GetStoreInstance().SetHelperCallback(() => { GearPackPurchaseCompletedCallback(buttonData.itemID); });
        }
        else
        {
            StoreManager.GetStoreInstance().SetHelperCallback(() => { RunePackPurchaseCompletedCallback(buttonData.itemID); });
        }

        OnRealMoneyCurrencyButtonClicked(caller);
    }

    private void OnRuneStoreCategory(iGUIElement caller)
    {
        StoreItemButtonData buttonData = caller.userData as StoreItemButtonData;
        StoreManager.GetStoreInstance().SetHelperCallback(() => { RunePackPurchaseCompletedCallback(buttonData.itemID); });

        OnPackButtonClicked(caller);
    }

    /// <summary>
    /// Used by subscription packs, whose gear reveal hides its buy-another button.
    /// </summary>
    private void OnGearRealMoneyStoreCategoryHideBuyAnother(iGUIElement caller)
    {
        OnGearRealMoneyStoreCategory(caller, true);
    }

    private void OnGearRealMoneyStoreCategory(iGUIElement caller)
    {
        OnGearRealMoneyStoreCategory(caller, false);
    }

    private void OnGearRealMoneyStoreCategory(iGUIElement caller, bool hideBuyAnotherButton)
    {
        StoreItemButtonData buttonData = caller.userData as StoreItemButtonData;
        StoreManager.GetStoreInstance().SetHelperCallback(() => { GearPackPurchaseCompletedCallback(buttonData.itemID, hideBuyAnotherButton); });

        OnRealMoneyCurrencyButtonClicked(caller);
    }

    private void OnGearStoreCategoryHideBuyAnother(iGUIElement caller)
    {
        OnGearStoreCategory(caller, true);
    }

    private void OnGearStoreCategory(iGUIElement caller = null)
    {
        OnGearStoreCategory(caller, false);
    }

    private void OnGearStoreCategory(iGUIElement caller, bool hideBuyAnotherButton)
    {
        StoreItemButtonData buttonData = caller.userData as StoreItemButtonData;
        StoreManager.GetStoreInstance().SetHelperCallback(() => { GearPackPurchaseCompletedCallback(buttonData.itemID, hideBuyAnotherButton); });

        OnPackButtonClicked(caller);
    }

    /// <summary>
    /// Plain purchase paths clear any helper callback left by another pack, so no reveal popup
    /// follows.
    /// </summary>
    private void OnRegularRealMoneyStoreCategory(iGUIElement caller)
    {
        StoreManager.GetStoreInstance().ClearHelperCallback();
        OnRealMoneyCurrencyButtonClicked(caller);
    }

    private void OnRegularStoreCategory(iGUIElement caller)
    {
        StoreManager.GetStoreInstance().ClearHelperCallback();
        OnPackButtonClicked(caller);
    }
    
    private void SetupGemPack(GemPackSmartElements gemPackObject, StoreItemDO storeItem)
    {
        // The pooled smart object is kept inactive; each copy is shown, as packs and subscriptions are.
        gemPackObject.gameObject.SetActive(true);
        // A null item builds the quest tile: its name gets a "00-" prefix, its pack container is
        // hidden and the quest button goes to the battle map. An item builds a priced gem tile
        // whose name starts with the offer price, for example "499-" followed by the prefab name.
        if (storeItem == null) {
            gemPackObject.name = "00-" + gemPackObject.gameObject.name;
            gemPackObject.PackContainer.setEnabled(false);
            gemPackObject.TipButtonContainer.setEnabled(true);
            gemPackObject.QuestButton.clickUpCallback = HandleQuestModeButtonClick;
            gemPackObject.QuestLabel.label.text = _localizationManager.Localize(STORE_QUEST_KEY);
        } else {
            gemPackObject.PackContainer.setEnabled(true);
            gemPackObject.TipButtonContainer.setEnabled(false);
            gemPackObject.name = string.Format("{0}-{1}", storeItem.Offer.Price, gemPackObject.name);
            gemPackObject.GemQuantityLabel.label.text = storeItem.Quantity.ToString();
            ResourceCacheUtil.LoadTextureIntoIGUIImage(storeItem.UiIcon, gemPackObject.PackIcon, _textureHandles);
            gemPackObject.ItemData = storeItem;
            gemPackObject.BannerContainer.setEnabled(storeItem.ShowBanner);
            if (storeItem.ShowBanner) {
                gemPackObject.BannerLabel.label.text = LocalizationManager.Instance.Localize(storeItem.BannerLocKey);
            }
            // The purchase button and the pack image both buy the same item and share PriceLabel.
            // UpdateMTXBusyDependencies later replaces only the purchase button's callback.
            SetupRealMoneyPurchaseButton(storeItem, gemPackObject.PurchaseButton, gemPackObject.PriceLabel);
            SetupRealMoneyPurchaseButton(storeItem, gemPackObject.PackImagePurchaseButton, gemPackObject.PriceLabel);
        }
    }
    
    private void SetupRealMoneyPurchaseButton(StoreItemDO storeItem, iGUIButton purchaseButton, iGUILabel priceLabel)
    {
        var buttonData = new StoreItemButtonData();
        buttonData.itemID = storeItem.Id;
        buttonData.minRosterSpace = storeItem.MinRosterSpace;
        buttonData.minGearSpace = storeItem.MinGearSpace;
        // The stored price is in cents.
        buttonData.paymentCurrency = storeItem.Offer.CurrencyType;
        buttonData.storeCategory = storeItem.Category;
        buttonData.itemType = storeItem.ItemType;
       
        // Save the tostring of the product ID for the purchase buttons...
        buttonData.productID = storeItem.Offer.ProductId.ToString(CultureInfo.InvariantCulture);
        buttonData.paymentAmountInCents = storeItem.Offer.Price;

        // Direct pricing...
        priceLabel.label.text = _localizationManager.Localize(storeItem.Offer.CostKey != null ? storeItem.Offer.CostKey : storeItem.Id.Replace("-", "_") + "_cost");

        //Configure purchase buttons...
        purchaseButton.clickUpCallback = AsyncBlockInput(OnRegularRealMoneyStoreCategory, BusyOverlay.BusyOverlayMode.disabled, 0, "CLICKCATCHER_WAIT");
        // The click handler reads this data to find the item id and type.
        purchaseButton.userData = buttonData;
    }
    
    /// <summary>
    /// Returns early when no items were built or the view is gone. Otherwise every gem item and
    /// every real-money item finds its entry by id and takes a store price.
    /// </summary>
    private void UpdateStoreItemPrices()
    {
        // Make sure there is something in the store displayed...
        if (_storeItems == null || _storeItems.Count <= 0)
        {
            return;
        }

        if (Elements == null)
        {
            this.Log("UpdateStoreItemPrices() view unavailable, aborting");
            return;
        }

        // Find each pack that uses real money in the UI...
        List<GemPackSmartElements> realMoneyGemPacks = new List<GemPackSmartElements>(Elements.
            gameObject.GetComponentsInChildren<GemPackSmartElements>(true));
        // Inactive and parked entries are included, so packs on other pages get their prices too.
        List<SubscriptionPackSmartElements> realMoneySubscriptionPacks = new List<SubscriptionPackSmartElements>(Elements.gameObject.GetComponentsInChildren<SubscriptionPackSmartElements>(true));
        // Like the two searches above, this one includes inactive and parked packs, so every pack
        // gets real-money prices.
        List<PackSmartElements> realMoneyPacks = new List<PackSmartElements>(Elements.
            gameObject.GetComponentsInChildren<PackSmartElements>(true));

        foreach (StoreItemDO storeItem in _storeItems)
        {
            if (storeItem.ItemType == ITEM_TYPE_GEMS)
            {
                // The quest tile has no ItemData, hence the null check before comparing ids.
                GemPackSmartElements uiPack = realMoneyGemPacks.Find(x => x.ItemData != null && x.ItemData.Id == storeItem.Id);
                if (uiPack != null)
                {
                    SetRealMoneyPurchaseButtonPrice(storeItem, uiPack.PriceLabel);
                }
            }
            else if (storeItem.Offer.CurrencyType == CURRENCY_TYPE_REAL_MONEY)
            {
                // A regular pack is tried first, then a subscription pack; the price goes into the
                // matching FullPriceLabel.
                PackSmartElements uiPack = realMoneyPacks.Find(x => x.ItemData.Id == storeItem.Id);
                SubscriptionPackSmartElements uiPackSubscription = realMoneySubscriptionPacks.Find(x => x.ItemData.Id == storeItem.Id);
                
                if (uiPack != null)
                {
                    SetRealMoneyPurchaseButtonPrice(storeItem, uiPack.FullPriceLabel);
                }
                else if (uiPackSubscription != null)
                {
                    SetRealMoneyPurchaseButtonPrice(storeItem, uiPackSubscription.SubPack_FullPriceLabel);
                }
            }
        }
    }

    /// <summary>
    /// Sets a price label on a button to be a cached synergy price.
    /// </summary>
    private bool SetRealMoneyPurchaseButtonPrice(StoreItemDO storeItem, iGUILabel priceLabel)
    {
        if (Client.Instance.GetDevStoreEnabled())
        {
            // In dev store mode the localized default stays: CostKey when set, otherwise the id
            // with dashes turned into underscores plus "_cost", so id gem-pack-1 gives
            // gem_pack_1_cost. The method then returns false.
            priceLabel.label.text = _localizationManager.Localize(storeItem.Offer.CostKey != null ? storeItem.Offer.CostKey : storeItem.Id.Replace("-", "_") + "_cost");
            return false;
        }

		// The product id is written in invariant culture so the lookup string does not depend on
		// device locale; an empty result leaves the label unchanged and returns false.
		string platformLocalizedPrice = _synergyProxy.GetFormattedItemPrice(storeItem.Offer.ProductId.ToString(CultureInfo.InvariantCulture));
        if (!string.IsNullOrEmpty(platformLocalizedPrice)) //If we're able to get a price from the synergy proxy
        {
            this.Log(string.Format("Not an error: Incoming store price from synergyProxy.GetFormattedItemPrice() for item: {0} is: {1}", storeItem.Offer.ProductId, platformLocalizedPrice));
            priceLabel.label.text = platformLocalizedPrice;
            return true;
        }

        return false;
    }

    private void OnSynergyCatalogLoaded()
    {
        this.Log("OnSynergyCatalogLoaded(). Updating default USD prices from localized Synergy catalog.");
        // Reapplies prices to the entries already built.
        UpdateStoreItemPrices();
    }

    /// <summary>
    /// Callback used by synergy whenever there is a change in the MTX transaction busy state
    /// </summary>
    /// <param name='busy'>Busy.</param>
    public void OnMTXBusyNotification(bool busy)
    {
        UpdateMTXBusyDependencies(busy);
    }
    /// <summary>
    /// Reapplies the last recorded busy state, used when dev mode is toggled.
    /// </summary>
    private void UpdateMTXBusyDependencies()
    {
        UpdateMTXBusyDependencies(_LastMTXBusyState);
    }

    private void UpdateMTXBusyDependencies(bool busy)
    {
        // Does nothing before initialization and records no state then.
        if(Initialized == false)
        {
            return;
        }
        _LastMTXBusyState = busy;

        // Find the pack...
        GemPackSmartElements[] realMoneyGemPacks = Elements.PackListBox.gameObject.GetComponentsInChildren<GemPackSmartElements>();
        // Only active gem tiles under PackListBox are updated; tiles parked in InactiveContainer
        // keep their previous callback.
        foreach (GemPackSmartElements pack in realMoneyGemPacks)
        {
            // If the in editor test store environment is on then always let players buy gems
            if (Client.Instance.GetDevStoreEnabled() || !busy)
            {
                // Not busy so...
                pack.PurchaseButton.clickUpCallback = AsyncBlockInput(OnRealMoneyCurrencyButtonClicked, BusyOverlay.BusyOverlayMode.disabled, 0, "CLICKCATCHER_WAIT");
                // Gem purchases stay open when dev store mode is on, whatever the busy state.
                pack.PurchaseButton.opacity = 1.0f;
            }
            else
            {
                // Busy so...
                pack.PurchaseButton.clickUpCallback = null;
                // Removing the callback blocks gem purchases while a transaction is running, and
                // the button is dimmed to half opacity.
                pack.PurchaseButton.opacity = PREMIUM_SYNERGY_UNAVAIL_OPACITY;
            }
        }
    }
    
    /// <summary>
    /// OnDevModeChanged is called when there is a valid dev mode change
    /// </summary>
    public void OnDevModeChanged()
    {
        this.Log("Dev mode change notification received");
        UpdateMTXBusyDependencies();
    }

    /// <summary>
    /// Compare two StoreItemDO objects based on their Order values
    /// </summary>
    private int SortPacks(StoreItemDO a, StoreItemDO b)
    {
        // Ascending by Order: Orders 3, 1 and 2 sort to 1, 2, 3.
        return a.Order.CompareTo(b.Order);
    }

    private void DoFTUEBronzePurchase()
    {
        // FTUE purchases go through the store manager by tier rather than through button data.
        StoreManager.GetStoreInstance().Purchase(StoreManager.FtuePackType.Bronze);
    }

    private void DoFTUESilverPurchase()
    {
        StoreManager.GetStoreInstance().Purchase(StoreManager.FtuePackType.Silver);
    }

    private void DoFTUEGoldPurchase()
    {
        StoreManager.GetStoreInstance().Purchase(StoreManager.FtuePackType.Gold);
    }
    
    /// <summary>
    /// Marks a gem purchase for telemetry, lets an open ItemEquipPopupView update its seen-rune
    /// count, then starts the purchase tagged with this view as its location.
    /// </summary>
    private void OnRealMoneyCurrencyButtonClicked(iGUIElement caller = null)
    {
        StoreItemButtonData buttonData = caller.userData as StoreItemButtonData;
        if (buttonData.itemType == ITEM_TYPE_GEMS) {
            _hasPurchasedGemsThisVisit = true;
        }
        var equipRunesPopup = UIC.GetView<ItemEquipPopupView>(true, false);
        if (equipRunesPopup != null) {
            equipRunesPopup.UpdateNumberOfRunesSeenAndDisableToUpdateOnExit();
        }
        StoreManager.GetStoreInstance().Purchase(buttonData.itemID, PurchaseLocationEnum.StoreTabsPopupView);
    }
	
    private void OnPackButtonClicked(iGUIElement caller) {
        // Ignored while the FTUE is overriding input. Unlike the real-money path, this path never
        // sets the gem flag.
        if (FTUEManager.Instance.IsFtueOverridingInput()) {
            return;
        }
        
        var equipRunesPopup = UIC.GetView<ItemEquipPopupView>(true, false);
        if (equipRunesPopup != null) {
            equipRunesPopup.UpdateNumberOfRunesSeenAndDisableToUpdateOnExit();
        }

        StoreItemButtonData buttonData = caller.userData as StoreItemButtonData;
        StoreManager.GetStoreInstance().Purchase(buttonData.itemID, PurchaseLocationEnum.StoreTabsPopupView);
    }

    public override void UIC_OnApplicationFocus(bool focus)
    {
        _synergyProxy.OnApplicationFocus(focus);
    }

    public override MonoBehaviour GetElementForFtue(FtueHighlightedElements elementType)
    {
        // Returns nothing until the view is initialized and the pack list has items. Tier packs
        // are fixed positions in allItems, the consume pack is found by its configured id, and the
        // button variants return the iGUIButton inside.
        if(Initialized == false)
        {
            this.LogWarning("GetElementForFtue requested an element before initialized");
            return null;
        }

        if (Elements.PackListBox == null || Elements.PackListBox.allItems == null)
        {
            this.LogWarning("Elements.PackListBox == null || Elements.PackListBox.allItems == null");
            return null;
        }

        if (Elements.PackListBox.allItems.Length <= 0)
        {
            this.LogWarning("Elements.PackListBox.allItems.Length <= 0");
            return null;
        }

        if (elementType == FtueHighlightedElements.StoreTabsPopup_BronzePack) {
            return Elements.PackListBox.allItems[BRONZE_PACK_INDEX];
        } else if (elementType == FtueHighlightedElements.StoreTabsPopup_SilverPack) {
            return Elements.PackListBox.allItems[SILVER_PACK_INDEX];
        } else if (elementType == FtueHighlightedElements.StoreTabsPopup_GoldPack) {
            return Elements.PackListBox.allItems[GOLD_PACK_INDEX];
        } else if (elementType == FtueHighlightedElements.StoreTabsPopup_ConsumePack) {
            PackSmartElements consumablePack = GetPackElementForFtue(elementType);
            if (consumablePack != null) {
                return consumablePack.gameObject.GetComponent<iGUIElement>();
            }
        }
        else if (elementType == FtueHighlightedElements.StoreTabsPopup_SilverPackButton) 
        {
            return Elements.PackListBox.allItems[SILVER_PACK_INDEX].GetComponentInChildren<iGUIButton>();
        } 
        else if (elementType == FtueHighlightedElements.StoreTabsPopup_GoldPackButton) 
        {
            return Elements.PackListBox.allItems[GOLD_PACK_INDEX].GetComponentInChildren<iGUIButton>();
        }
        else if (elementType == FtueHighlightedElements.StoreTabsPopup_BronzePackButton)
        {
            return Elements.PackListBox.allItems[BRONZE_PACK_INDEX].GetComponentInChildren<iGUIButton>();
        }
        else if (elementType == FtueHighlightedElements.StoreTabsPopup_ConsumePackButton)
        {
            PackSmartElements consumablePack = GetPackElementForFtue(elementType);
            if (consumablePack != null)
            {
                return consumablePack.PackButton;
            }
        }

        return null;
    }

    public override bool TriggerButtonEvent(FtueHighlightedElements elementType)
    {
        // Every case returns true, including types that match nothing. ConsumePack and its button
        // both trigger the bronze purchase.
        if (elementType == FtueHighlightedElements.StoreTabsPopup_BronzePackButton) {
            DoFTUEBronzePurchase();
        } else if (elementType == FtueHighlightedElements.StoreTabsPopup_SilverPackButton) {
            DoFTUESilverPurchase();
        } else if (elementType == FtueHighlightedElements.StoreTabsPopup_GoldPackButton) {
            DoFTUEGoldPurchase();
        } else if (elementType == FtueHighlightedElements.StoreTabsPopup_ConsumePack || elementType == FtueHighlightedElements.StoreTabsPopup_ConsumePackButton) {
            DoFTUEBronzePurchase();
        }

        return true;
    }
    
    public override void HighlightElementForFtue(FtueHighlightedElements elementType, float toOpacity, float duration) {
        // Makes the chosen pack's glow pulse, lifts the list above the FTUE scrim, fades the top
        // bar and fades in a scrim over every other regular pack.
        if (elementType == FtueHighlightedElements.StoreTabsPopup_BronzePack ||
            elementType == FtueHighlightedElements.StoreTabsPopup_SilverPack ||
            elementType == FtueHighlightedElements.StoreTabsPopup_GoldPack ||
            elementType == FtueHighlightedElements.StoreTabsPopup_ConsumePack) {
            PackSmartElements packElements = GetPackElementForFtue(elementType);

            //Add white outline
            packElements.HeaderFtueGlow.enabled = true;
            UIUtils.PulseElement(packElements.HeaderFtueGlow, 0.25f, toOpacity, 0.75f);
            
            // One layer above StoreFtueScrim keeps the pack list drawn over it.
            Elements.PackListBox.layer = Elements.StoreFtueScrim.layer + 1;
            GlobalUi.Instance.Top.FadeForFtue(true, duration, toOpacity);

            foreach (iGUIElement item in Elements.PackListBox.allItems) {
                PackSmartElements otherPackElements = item.GetComponent<PackSmartElements>();
                if (otherPackElements != null && otherPackElements != packElements) {
                    otherPackElements.PackFtueScrim.enabled = true;
                    otherPackElements.PackFtueScrim.fadeTo(0f, toOpacity, 0f , duration);
                }
            }
        }
    }

    public override void ResetElementHighlightForFtue(FtueHighlightedElements elementType) {
        // Undoes HighlightElementForFtue: glow and scrims off, top bar restored, list back to
        // layer 0.
        if (elementType == FtueHighlightedElements.StoreTabsPopup_BronzePack ||
            elementType == FtueHighlightedElements.StoreTabsPopup_SilverPack ||
            elementType == FtueHighlightedElements.StoreTabsPopup_GoldPack ||
            elementType == FtueHighlightedElements.StoreTabsPopup_ConsumePack) {
            PackSmartElements packElements = GetPackElementForFtue(elementType);

            //Remove white outline
            packElements.HeaderFtueGlow.enabled = false;

            Elements.StoreFtueScrim.enabled = false;
            GlobalUi.Instance.Top.FadeForFtue(false, 0f, 0f);

            Elements.PackListBox.layer = 0;

            foreach (iGUIElement item in Elements.PackListBox.allItems) {
                PackSmartElements otherPackElements = item.GetComponent<PackSmartElements>();
                if (otherPackElements != null) {
                    otherPackElements.PackFtueScrim.enabled = false;
                }
            }
        }
    }

    private PackSmartElements GetPackElementForFtue(FtueHighlightedElements elementType) {
        // Tier types map to fixed indexes. ConsumePack scans the active regular packs under
        // PackListBox for the configured id. Any other type, or a consume pack not found, logs an
        // error and returns null.
        int packToHighlightIdx = -1;
        if (elementType == FtueHighlightedElements.StoreTabsPopup_BronzePack) {
            packToHighlightIdx = BRONZE_PACK_INDEX;
        } else if (elementType == FtueHighlightedElements.StoreTabsPopup_SilverPack) {
            packToHighlightIdx = SILVER_PACK_INDEX;
        } else if (elementType == FtueHighlightedElements.StoreTabsPopup_GoldPack) {
            packToHighlightIdx = GOLD_PACK_INDEX;
        } else if (elementType == FtueHighlightedElements.StoreTabsPopup_ConsumePack) {
            PackSmartElements[] packElements = Elements.PackListBox.gameObject.GetComponentsInChildren<PackSmartElements>();
            foreach (PackSmartElements packElement in packElements) {
                // The cast relies on every regular pack button carrying StoreItemButtonData, which
                // SetupPack and SetupRealMoneyPurchaseButton both set.
                StoreItemButtonData storeButtonDataObject = (StoreItemButtonData)packElement.PackButton.userData;
                if (storeButtonDataObject.itemID == Config.Instance.GetConsumeFtueStorePackId()) {
                    return packElement;
                }
            }
        }
        
        if (packToHighlightIdx > -1) {
            return Elements.PackListBox.allItems[packToHighlightIdx].GetComponent<PackSmartElements>();
        }

        this.LogError("Failed to find pack for FTUE element: " + elementType);
        return null;
    }

    private void OnPlayerDOChanged() {
        // On each player change while the store is shown, asks the store to check for newly
        // unlocked items.
        _domain.Store.CheckForNewlyUnlockedItems();
    }

}
