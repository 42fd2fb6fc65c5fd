/*
 * Shows news feed interstitial messages in a horizontal featured strip and a vertical list, both
 * built from pooled smart objects. Loading gets both object pools, refreshes interstitials from
 * the server, refreshes store items if a visible message's pack is missing, then builds the lists
 * and reports the load callback. While shown, a timer rebuilds the lists through the same
 * clean-then-generate path, and dragging the list pauses that refresh. UIC_Update runs the
 * scale-and-move open and close animation and otherwise updates the featured scroll arrows. Hiding
 * returns every pooled item and resets both pools.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using iGUI;

public class NewsFeedPopupView : PopupView
{
    private InterstitialMessageDO InterstitialMessage;
    private const string NEWSFEED_POPUP = "NewsFeedPopupV";
    private const string NEWSFEED_TITLE = "NEWSFEED_TITLE";
    public const string SHOW_NEWSFEED_ON_CLOSE_KEY = "SHOW_NEWSFEED_ON_CLOSE";
    public const string ANIMATE_ON_SHOW = "ANIMATE_ON_SHOW";
    public const string INTERSTITIAL_EXPIRED_KEY = "INTERSTITIAL_EXPIRED";
    public const string INTERSTITIAL_NOT_STARTED_YET_KEY = "INTERSTITIAL_NOT_STARTED_YET";
    private const float FEATURED_NEWS_SCROLL_TIME = .5f;
    /// <summary>
    /// Transition info key whose value is read as an InterstitialMessageDO; UIC_Show scrolls the
    /// vertical list to that message.
    /// </summary>
    private const string CURRENT_INTERSTITIAL_KEY = "current-interstitial";
    /// <summary>
    /// Number of featured cards that must fit side by side in the visible strip; if they don't,
    /// every card is narrowed to this fraction of the strip width.
    /// </summary>
    private const int MIN_FEATURED_ITEMS_FOR_ORIGINAL_WIDTH = 2;

    private SmartObjectPool _featuredNewsFeedSmartObjectPool;
    /// <summary>
    /// GameObjects taken from the featured pool; kept so they can be resized after layout and
    /// handed back to the pool in CleanNewsFeedItems.
    /// </summary>
    private List<GameObject> _featuredNewsFeedElementsToClean = new List<GameObject>();
    private List<FeaturedNewsSmartElements> _featuredNewsElements;
    private const string FEATURED_NEWSFEED_ITEM_SMART = "FeaturedNewsSmart";
    private SmartObjectPool _newsFeedSmartObjectPool;
    private List<GameObject> _newsFeedElementsToClean = new List<GameObject>();
    private const string NON_FEATURED_NEWSFEED_ITEM_SMART = "NewsFeedItemSmart";

    /// <summary>
    /// Filled by GenerateNewsFeedList and emptied by CleanNewsFeedItems, so each refresh rebuilds
    /// both message lists from scratch.
    /// </summary>
    private List<InterstitialMessageDO> _featuredNewsFeedMessages = new List<InterstitialMessageDO>();
    private List<InterstitialMessageDO> _newsFeedMessages = new List<InterstitialMessageDO>();

    private ResourceHandle _featuredNewsResourceHandle;

    //used for scaling and repositioning popup
    private const float ANIMATION_MIN_SCALE = .01f;
    private const float ANIMATION_MAX_SCALE = 1.0f;
    private readonly Vector2 ANIMATION_FINAL_POSITION = new Vector2(0, 0);
    private const float ANIMATION_DURATION = 0.5f;
    private bool _animating = false;
    private float _animationScaleStart;
    private float _animationScaleEnd;
    /// <summary>
    /// Starts at full scale so the popup is drawn full size when no opening animation runs.
    /// </summary>
    private float _animationScaleFactor = NewsFeedPopupView.ANIMATION_MAX_SCALE;
    private Vector2 _animationPosition;
    private Vector2 _animationPositionStart;
    private Vector2 _animationPositionEnd;
    private float _animationStart;
    private float _animationDuration;
    private AnimationDone _animationDoneCallback;
    private Vector2 _animationStartPosition;
    /// <summary>
    /// Computed on first read and cached: x is the news feed button's centre measured from the
    /// screen centre, y is -30. With a 1920-wide screen and the button centred at x 300 this gives
    /// (-660, -30). If the button or its iGUIButton is missing, it falls back to the middle of the
    /// left edge.
    /// </summary>
    private Vector2 AnimationStartPosition
    {
        get
        {
            if (!_animationStartPositionSet)
            {
                GameObject newsFeedButton = GameObject.Find("1-NewsFeedButton");
                if (newsFeedButton != null)
                {
                    iGUIButton button = newsFeedButton.GetComponent<iGUIButton>();
                    if (button != null)
                    {
                        _animationStartPosition = new Vector2(button.rect.center.x - (Screen.width / 2f), -30);
                        _animationStartPositionSet = true;
                    }
                }

                if (!_animationStartPositionSet)
                {
                    Debug.LogError("Could not find news feed button. Using middle left position");
                    _animationStartPosition = new Vector2(-Screen.width / 2f, 0);
                    _animationStartPositionSet = true;
                }
            }

            return _animationStartPosition;
        }
    }
    private bool _animationStartPositionSet = false;
    private delegate void AnimationDone();

    private NewsFeedPopupElements Elements
    {
        get
        {
            return (NewsFeedPopupElements)_elements;
        }
    }

    /// <summary>
    /// Finishes only after SmartObjectPoolReady has been called twice, once per pool, then starts
    /// the server refresh.
    /// </summary>
    readonly Waiter _smartObjectPoolsWaiter = new Waiter();
    /// <summary>
    /// Finishes when OnRefreshedStoreItems reports in, and only then tells the caller of
    /// UIC_LoadUIResources that loading succeeded.
    /// </summary>
    readonly Waiter _loadUIResourcesWaiter = new Waiter();

    [Inject]
	NewsFeedTelemetryHelper _telemetryHelper;

    /// <summary>
    /// Set in PopulateFeaturedNewsFeedContainers; the arrow buttons scroll by this amount, one card
    /// per click.
    /// </summary>
    float _widthOfFeaturedNewsElement;


	public override bool UIC_Initialize(UIC_Callback callback)
    {
        SetPrefab(NEWSFEED_POPUP);
        return base.UIC_Initialize(callback);
    }

    public override bool UIC_Destroy(UIC_Callback callback)
    {
        return base.UIC_Destroy(callback);
    }

    public override void UIC_OnReadyToShow()
    {
        base.UIC_OnReadyToShow();

        ((iGUIElement) Elements.NewsFeedPopupContainer).setEnabled(true);

        if (Elements == null)
        {
            this.LogError("Elements is null");
        }
        else if (Elements.CloseButton == null)
        {
            this.LogError("Close Button is null");
        }
        else
        {
            // The close button goes through OnClose, so the popup shrinks back toward the news
            // feed button before it is destroyed.
            Elements.CloseButton.clickUpCallback = OnClose;
        }




        Elements.TitleLabel.label.text = _localizationManager.Localize(NEWSFEED_TITLE);

        // Setup vertical scrollbar
        IPlatformSupportPlugin platformSupportPlugin = Injector.Instance.Get<IPlatformSupportPlugin>();
        platformSupportPlugin.PrepareVerticalScrollbarCommonStyle(this);


        // Each arrow press moves the featured strip by one card width over
        // FEATURED_NEWS_SCROLL_TIME.
        Elements.ScrollFeaturedNewsLeftButton.clickUpCallback = ScrollFeaturedNewsLeft;
        Elements.ScrollFeaturedNewsRightButton.clickUpCallback = ScrollFeaturedNewsRight;
    }

	/// <summary>
	/// If the base load fails, this returns false before any waiter is set, so the callback is
	/// never invoked. Both waiters are registered before the pools are requested, so every
	/// pool-ready call has a waiter to count it. Input stays blocked until OnRefreshedStoreItems
	/// has built the lists.
	/// </summary>
	public override bool UIC_LoadUIResources(UIC_Callback callback = null)
	{
		if (!base.UIC_LoadUIResources())
		{
			return false;
		}

        _smartObjectPoolsWaiter.Wait(SmartObjectPoolReady, neededCallbacks: 2).OnFinished(() => { SmartObjectPoolsLoaded(); });
        _loadUIResourcesWaiter.Wait(OnRefreshedStoreItems).OnFinished(() => { if (callback != null) { callback(this, true); } });

        LoadFeaturedNewsFeedResource(FEATURED_NEWSFEED_ITEM_SMART, SmartObjectPoolReady);
        LoadNewsFeedResource(NON_FEATURED_NEWSFEED_ITEM_SMART, SmartObjectPoolReady);
        
        BlockInput();

		return true;
	}

    private void SmartObjectPoolsLoaded() {
        // Runs once both pools exist, because building the lists needs them to hand out items.
        _domain.InterstitialMessages.TryRefreshFromServer(OnRefreshedInterstitials);
    }

    private void OnRefreshedInterstitials()
    {
        // A visible news feed message that refers to a store pack not yet known triggers a store
        // refresh first; either way, control ends in OnRefreshedStoreItems.
        if (!CheckThatAllReferencedStorePacksExist())
        {
            _domain.Store.RefreshStoreItems(OnRefreshedStoreItems);
        }
        else
        {
            OnRefreshedStoreItems();
        }
    }

    /// <summary>
    /// Last step of loading: build the lists, release the input block set in UIC_LoadUIResources,
    /// then complete the load waiter.
    /// </summary>
    private void OnRefreshedStoreItems()
    {
        DoLocalRefresh();
        UnblockInput();
        _loadUIResourcesWaiter.Called(OnRefreshedStoreItems);  
    }

    public void LoadFeaturedNewsFeedResource(string smartObjectResourceType, System.Action smartObjectPoolReadyCallback)
    {
        // The pool is stored before the callback runs, so the waiter never completes while a pool
        // field is still unset.
        SmartObjectPool.GetOrCreateSmartObjectPool(smartObjectResourceType, pool => {
            _featuredNewsFeedSmartObjectPool = pool;
            smartObjectPoolReadyCallback();
        });
    }

    public void LoadNewsFeedResource(string smartObjectResourceType, System.Action smartObjectPoolReadyCallback)
    {
        SmartObjectPool.GetOrCreateSmartObjectPool(smartObjectResourceType, pool => {
            _newsFeedSmartObjectPool = pool;
            smartObjectPoolReadyCallback();
        });
    }

    private void SmartObjectPoolReady() {
        _smartObjectPoolsWaiter.Called(SmartObjectPoolReady);
    }

    /// <summary>
    /// No-op callback passed to each item's Initialize.
    /// </summary>
    private void SmartElementCallback()
    {
    }

    public override bool UIC_Show(UIC_Callback callback = null)
    {
        // The opening animation grows the popup from 0.01 scale at the news feed button to full
        // size at the centre.
        if (HasTransitionInfoItem(ANIMATE_ON_SHOW))
        {
            StartAnimation(ANIMATION_MIN_SCALE, ANIMATION_MAX_SCALE, AnimationStartPosition, ANIMATION_FINAL_POSITION, ANIMATION_DURATION);
        }

        // If this is a transition from an interstitial, find the position we need to scroll to
        if (HasTransitionInfoItem(CURRENT_INTERSTITIAL_KEY) && _newsFeedMessages.Count > 0)
        {
            var currentInterstitial = GetTransitionInfoItem(CURRENT_INTERSTITIAL_KEY) as InterstitialMessageDO;
            if (currentInterstitial != null)
            {
                int index = _newsFeedMessages.FindIndex((interstitial => interstitial.Id == currentInterstitial.Id));
                if (index != -1)
                {
                    // Assumes rows of equal height: with a scroll area of 1000 high, 10 list
                    // messages and the match at index 3, it scrolls to y 300. Messages moved into
                    // the featured strip are not in _newsFeedMessages, so no scroll happens for
                    // them.
                    Elements.NewsList.scrollTo(new Vector2(
                        0, 
                        Elements.NewsList.GetScrollArea().height / _newsFeedMessages.Count * index)
                    );
                }
            }
        }

		_domain.InterstitialMessages.MarkAllBadgesSeen();

		// Starts the periodic TimerRefresh; UIC_Hide stops it.
		Elements.StartLocalRefresh(TimerRefresh);
		Elements.NewsList.OnDrag = OnDragListBox;

		return base.UIC_Show(callback);
    }

    public override void UIC_OnScrimClicked()
    {
        OnClose(null);
    }

    private void TimerRefresh()
    {
        // Rebuilds at once when every pack exists; otherwise blocks input and waits for the store
        // refresh before rebuilding.
        if (CheckThatAllReferencedStorePacksExist()) {
            DoLocalRefresh();
        } else {
            AsyncBlockInput();
            _domain.Store.RefreshStoreItems(OnRefreshedStoreItemsOnTimer);
        }
    }

    private void OnRefreshedStoreItemsOnTimer()
    {
        UnblockInput();
        DoLocalRefresh();
    }

    /// <summary>
    /// Cleaning must come first because GenerateNewsFeedList appends to the message lists and to
    /// the list widgets.
    /// </summary>
    private void DoLocalRefresh()
    {
        CleanNewsFeedItems();
        GenerateNewsFeedList();
    }

    private void OnDragListBox()
    {
        Elements.SuspendUpdatingForAwhile();
    }

    private void StartAnimation(float scaleStart, float scaleEnd, Vector2 posStart, Vector2 posEnd, float duration, AnimationDone callback = null)
    {
        // A second request while an animation runs is ignored. For example, closing during the
        // opening animation does nothing apart from the close sound.
        if (_animating)
        {
            return;
        }

        _animating = true;

        _animationScaleFactor = scaleStart;
        _animationScaleStart = scaleStart;
        _animationScaleEnd = scaleEnd;

        _animationPosition = posStart;
        _animationPositionStart = posStart;
        _animationPositionEnd = posEnd;

        _animationStart = Time.time;
        _animationDuration = duration;
        _animationDoneCallback = callback;

        // Applies the start values at once so the popup never shows a frame at its old scale or
        // position.
        Elements.NewsFeedPopupContainer.setScale(_animationScaleFactor);
        Elements.NewsFeedPopupV.setPosition(_animationPosition);
    }

    public override void UIC_Update()
    {
        if (_animating)
        {
            // Linear progress: with a duration of 0.5 and 0.25 s elapsed, step is 0.5 and scale is
            // 0.01 + 0.5 × 0.99 = 0.505. Step is clamped at 1 so the end values are reached
            // exactly, and the done callback runs only after they are applied.
            var step = (Time.time - _animationStart) / _animationDuration;
            if (step >= 1.0f)
            {
                step = 1.0f;
                _animating = false;
            }

            _animationScaleFactor = _animationScaleStart + (step * (_animationScaleEnd - _animationScaleStart));
            var x = _animationPositionStart.x + (step * (_animationPositionEnd.x - _animationPositionStart.x));
            var y = _animationPositionStart.y + (step * (_animationPositionEnd.y - _animationPositionStart.y));
            _animationPosition = new Vector2(x, y);

            Elements.NewsFeedPopupContainer.setScale(_animationScaleFactor);
            Elements.NewsFeedPopupV.setPosition(_animationPosition);

            if (!_animating && _animationDoneCallback != null)
            {
                _animationDoneCallback();
            }
        }
        else
        {
            // Re-evaluated every frame because the strip's scroll position changes during smooth
            // scrolls and drags.
            ConfigureFeaturedNewsScrollButtons();
        }
    }

    public override void UIC_OnRevealed()
    {
        base.UIC_OnRevealed();

        // Input is re-enabled only if this popup is again the top-most view; otherwise it stays
        // disabled from UIC_OnOccluded.
        if (ReferenceEquals(this, UIController.Instance.TopMostView(ViewType.Any, true, true, false)))
        {
            ((iGUIElement) Elements.NewsFeedPopupContainer).setEnabled(true);
        }
    }

    public override void UIC_OnOccluded(IView occludedBy)
    {
        ((iGUIElement) Elements.NewsFeedPopupContainer).setEnabled(false);

        base.UIC_OnOccluded(occludedBy);
    }

    public override bool UIC_Hide(UIC_Callback callback)
    {
        _telemetryHelper.SendNewsFeedClosedTelemetry();
        Clean();
        Elements.StopLocalRefresh();

        return base.UIC_Hide(callback);

    }

    /// <summary>
    /// Each featured message gets a pooled card pushed into the strip, and item margins are cleared
    /// so cards sit edge to edge. Card width is the scroll area width divided by the card count.
    /// With a 900-wide area, 3 cards and a 500-wide strip, cards start at 300; since 2 × 300 &gt;
    /// 500, each card is shrunk to 250, truncated to a whole number.
    /// </summary>
    void PopulateFeaturedNewsFeedContainers()
    {
        foreach (var interstitialMessage in this._featuredNewsFeedMessages)
        {
            GameObject featuredNewsItem = _featuredNewsFeedSmartObjectPool.GetElement();
            FeaturedNewsSmartElements itemElement 
                = SmartObjectUtil.PushListItemWithAllocatedElement<FeaturedNewsSmartElements>(Elements.FeaturedNewsList, featuredNewsItem);
            itemElement.Initialize(SmartElementCallback);
            itemElement.SetData(interstitialMessage, clickCallback: OnNewsItemClicked);
            _featuredNewsFeedElementsToClean.Add(featuredNewsItem);
        }

        // Force the items to be direct adjacent (which they're not by default due to a spacing for normal list items)
        Elements.FeaturedNewsList.itemsMargin = new RectOffset();
        Elements.FeaturedNewsList.refreshRect();
        Elements.FeaturedNewsList.setHorizontalScrollPosition(0);

        var scrollArea = Elements.FeaturedNewsList.GetScrollArea();

        // Guards the division when there are no featured messages.
        _widthOfFeaturedNewsElement = _featuredNewsFeedMessages.Count > 0
            ? scrollArea.width / _featuredNewsFeedMessages.Count
            : 0;

        // if there's no place for 2 featured news elements,
        // shrink the width of a single featured news element to fit them

        if (_featuredNewsFeedMessages.Count >= MIN_FEATURED_ITEMS_FOR_ORIGINAL_WIDTH && 
            _widthOfFeaturedNewsElement * MIN_FEATURED_ITEMS_FOR_ORIGINAL_WIDTH > Elements.FeaturedNewsList.rect.width)
        {
            _widthOfFeaturedNewsElement = Elements.FeaturedNewsList.rect.width / MIN_FEATURED_ITEMS_FOR_ORIGINAL_WIDTH;
            _widthOfFeaturedNewsElement = (int)_widthOfFeaturedNewsElement;
            foreach (var featuredNewsItem in _featuredNewsFeedElementsToClean)
            {
                iGUIElement featureNews = featuredNewsItem.GetComponent<iGUIElement>();
                featureNews.setWidth(_widthOfFeaturedNewsElement);
            }
            Elements.FeaturedNewsList.refreshRect();
        }

        ConfigureFeaturedNewsScrollButtons();

        // Add left and right margin to center featured news IF they don't overflow
        if (_featuredNewsFeedMessages.Count > 0)
        {
            if (Elements.FeaturedNewsList.GetScrollArea().width <= Elements.FeaturedNewsList.rect.width)
            {
                float remainingWidth = Elements.FeaturedNewsList.rect.width - Elements.FeaturedNewsList.GetScrollArea().width;
                // Leftover width is split into count + 1 gaps and each card gets one as a left
                // margin. With a strip 800 wide, content 500 wide and 2 cards, 300 / 3 gives a
                // margin of 100.
                int featureNewsMargin = Mathf.FloorToInt(remainingWidth / (_featuredNewsFeedMessages.Count + 1));
                Elements.FeaturedNewsList.itemsMargin = new RectOffset(featureNewsMargin, 0, 0, 0);
                Elements.FeaturedNewsList.refreshRect();
            }
        }
    }

    private void ConfigureFeaturedNewsScrollButtons() {
        // True when the content fits within the visible strip; then both arrows are disabled.
        bool overflow = Elements.FeaturedNewsList.GetScrollArea().width <= Elements.FeaturedNewsList.rect.width;

        if (overflow) {
            Elements.ScrollFeaturedNewsLeftButton.enabled = false;
            Elements.ScrollFeaturedNewsRightButton.enabled = false;
            return;
        }

        // Left is enabled once the strip is scrolled past its start, and right while the visible
        // window ends before the content does.
        Elements.ScrollFeaturedNewsLeftButton.enabled
            = Elements.FeaturedNewsList.getScrollPosition().x > 0;

        Elements.ScrollFeaturedNewsRightButton.enabled
            = Elements.FeaturedNewsList.getScrollPosition().x + Elements.FeaturedNewsList.rect.width < Elements.FeaturedNewsList.GetScrollArea().width;
    }

    void ScrollFeaturedNewsLeft(iGUIElement caller = null)
    {
        Elements.FeaturedNewsList.scrollToHorizontal(
            Elements.FeaturedNewsList.getScrollPosition().x - _widthOfFeaturedNewsElement, FEATURED_NEWS_SCROLL_TIME);
    }

    void ScrollFeaturedNewsRight(iGUIElement caller = null)
    {
        Elements.FeaturedNewsList.scrollToHorizontal(
            Elements.FeaturedNewsList.getScrollPosition().x + _widthOfFeaturedNewsElement, FEATURED_NEWS_SCROLL_TIME);
    }

    void PopulateNewsFeedList()
    {
        // In reverse order the groups are added in the opposite sequence, and PopulateVIPClaims
        // also reverses its own items.
        if (Elements.NewsList.reverseOrder)
        {
            PopulateNonClaims();
            PopulateNonVIPClaims();
            PopulateVIPClaims();
        }
        else
        {
            PopulateVIPClaims();
            PopulateNonVIPClaims();
            PopulateNonClaims();
        }

        Elements.NewsList.refreshRect();
        // Every rebuild returns the list to its start.
        Elements.NewsList.setScrollPosition(Vector2.zero);
    }

    private void PopulateVIPClaims()
    {
        var vipClaims = new List<InterstitialMessageDO>();
        foreach (var message in _newsFeedMessages)
        {
            if (message.GetInterstitialType() == InterstitialMessageDO.InterstitialTypesEnum.VIP)
            {
                vipClaims.Add(message);
            }
        }

        if (Elements.NewsList.reverseOrder)
        {
            vipClaims.Reverse();
        }

        foreach (var vipClaim in vipClaims)
        {
            AddInterstitialToNewsFeed(vipClaim, false);
        }
    }

    private void PopulateNonVIPClaims()
    {
        foreach (var message in _newsFeedMessages)
        {
            if (message.GetInterstitialType() == InterstitialMessageDO.InterstitialTypesEnum.CLAIM)
            {
                AddInterstitialToNewsFeed(message, false);
            }
        }
    }

    private void PopulateNonClaims()
    {
        foreach (var message in _newsFeedMessages)
        {
            // Any type other than CLAIM or VIP falls here, and only these items get a click
            // action.
            if (message.GetInterstitialType() != InterstitialMessageDO.InterstitialTypesEnum.CLAIM
                && message.GetInterstitialType() != InterstitialMessageDO.InterstitialTypesEnum.VIP)
            {
                AddInterstitialToNewsFeed(message, true);
            }
        }
    }

    /// <summary>
    /// With applyClickAction, clicking the item runs OnNewsItemClicked and destroys the popup;
    /// otherwise the item has no click callback.
    /// </summary>
    private void AddInterstitialToNewsFeed(InterstitialMessageDO newsFeedMessage, bool applyClickAction)
    {
        GameObject newsFeedItem = _newsFeedSmartObjectPool.GetElement();
        NewsFeedItemSmartElements itemElement
            = SmartObjectUtil.PushListItemWithAllocatedElement<NewsFeedItemSmartElements>(Elements.NewsList, newsFeedItem);
        itemElement.Initialize(SmartElementCallback);
        Action clickCallback = null;
        if (applyClickAction) {
            clickCallback = OnNewsItemClicked;
        }
        itemElement.SetData(newsFeedMessage, clickCallback: clickCallback);
        _newsFeedElementsToClean.Add(newsFeedItem);
    }

    void GenerateNewsFeedList()
    {
        // Groups the domain's interstitial list by the Active flag before filtering.
        CustomSorts.TwoClassSort(_domain.InterstitialMessages.InterstitialMessages, 
            (interstitial) => !((InterstitialMessageDO)interstitial).Active);

        foreach (var interstitialMessage in this._domain.InterstitialMessages.InterstitialMessages)
        {
            // Remove already claimed interstitials
            if (interstitialMessage.ClaimItem.Claimed)
            {
                continue;
            }

            if (interstitialMessage.IsNewsfeedMessage() && !interstitialMessage.IsHidden)
            {
                // Only messages that are both active and featured go to the strip; all other
                // visible news feed messages go to the vertical list.
                if (interstitialMessage.Active && interstitialMessage.Featured) 
                {
                    this._featuredNewsFeedMessages.Add(interstitialMessage);
                } 
                else 
                {
                    this._newsFeedMessages.Add(interstitialMessage);
                }
            }
            else
            {
                this.Log("Filtered out interstitial " + interstitialMessage.Id + " that is not a news feed item");
            }
        }

        // If nothing qualifies as featured, the first list message is moved into the strip, so the
        // strip is never empty while there are messages.
        if (this._featuredNewsFeedMessages.Count == 0 && this._newsFeedMessages.Count > 0)
        {
            var interstitialMessage = this._newsFeedMessages[0];
            if (interstitialMessage != null)
            {
                this._featuredNewsFeedMessages.Add(interstitialMessage);
                this._newsFeedMessages.Remove(interstitialMessage);
            }
        }

        PopulateFeaturedNewsFeedContainers();
        PopulateNewsFeedList();
    }

    /// <summary>
    /// Returns all items, resets both pools and empties both list widgets; runs on hide.
    /// </summary>
    public void Clean()
    {
        CleanNewsFeedItems();
        _featuredNewsFeedSmartObjectPool.Reset();
        _newsFeedSmartObjectPool.Reset();
        Elements.FeaturedNewsList.removeAll();
        Elements.NewsList.removeAll();
    }

    public void CleanNewsFeedItems()
    {
        foreach (var featuredNewsItem in _featuredNewsFeedElementsToClean)
        {
            FeaturedNewsSmartElements itemElements = featuredNewsItem.GetComponent<FeaturedNewsSmartElements>();
            // Each element is shut down before its object is returned to its pool.
            itemElements.Shutdown();
            _featuredNewsFeedSmartObjectPool.CleanElement(featuredNewsItem);
        }
        _featuredNewsFeedElementsToClean.Clear();
        foreach (var newsFeedItem in _newsFeedElementsToClean)
        {
            var itemElements = newsFeedItem.GetComponent<NewsFeedItemSmartElements>();
            // List items are also detached from their parent before being returned.
            itemElements.gameObject.transform.parent = null;
            itemElements.Shutdown();
            _newsFeedSmartObjectPool.CleanElement(newsFeedItem);
        }
        _newsFeedElementsToClean.Clear();

        // The message lists are cleared too, so GenerateNewsFeedList starts from empty lists.
        this._featuredNewsFeedMessages.Clear();
        this._newsFeedMessages.Clear();
    }

    private void OnClose(iGUIElement caller)
    {
        AudioPoolSystem.Instance.PlayPopupCloseSound();

        // Runs the opening animation in reverse toward the news feed button and calls Destroy once
        // it ends.
        StartAnimation(ANIMATION_MAX_SCALE, ANIMATION_MIN_SCALE, ANIMATION_FINAL_POSITION, AnimationStartPosition, ANIMATION_DURATION, Destroy);
    }

    private void OnNewsItemClicked()
    {
        Destroy();
    }

    /// <summary>
    /// Returns false at the first visible news feed message whose pack check fails, after logging
    /// its pack id; returns true when there are no messages.
    /// </summary>
    private bool CheckThatAllReferencedStorePacksExist()
    {
        foreach (var interstitialMessage in this._domain.InterstitialMessages.InterstitialMessages)
        {
            if (interstitialMessage.IsNewsfeedMessage() && !interstitialMessage.IsHidden)
            {
                if (!interstitialMessage.VerifyPackExists())
                {
                    this.LogWarning("Store pack is missing: " + (interstitialMessage.PackID ?? "<null>"));
                    return false;
                }
            }
        }

        return true;
    }

    public override bool OnBackPressed()
    {
        OnClose(null);
        // Returning true marks the back press as handled by the close animation.
        return true;
    }
}
