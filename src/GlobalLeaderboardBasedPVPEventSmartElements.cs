/*
 * Extends the PVP event panel with a vertical list of banner-threshold rewards and a ticker
 * describing the reward nearest the list's centre. OnShow clears old rows, and GenerateRewardsList
 * builds one row per event award and centres the list on the highest reward. If some reward is
 * still unachieved, it then locks the list and tweens to the lowest such reward after a delay.
 * Each frame, OnUpdate finds the row under the viewport centre, feeds it to UpdateCenterTicker and
 * snaps the scroll to that row unless a stepped scroll is running. OnReadyToShow subscribes to
 * scroll events, and OnHide removes them and stops scroll tweens.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using iGUI;

public class GlobalLeaderboardBasedPVPEventSmartElements : PVPEventSmartElements
{
    public iGUIScrollListener EventRewardsListBoxListener;
    
    public iGUIListBox EventRewardsListBox;

    public iGUILabel PVPEventInfoPopup_RewardQuantityLabel;
    public iGUILabel PVPEventInfoPopup_RemainingBannersLabel;
    public iGUILabel PVPEventInfoPopup_BannersEarnedLabel;
    public iGUILabel PVPEventInfoPopup_RewardLabel;
    public iGUIImage PVPEventInfoPopup_RewardIcon;
    public iGUIContainer PVPEventInfoPopup_RewardInfoContainer;
    public iGUILabel PVPEventInfoPopup_AchievementsLabel;
    public iGUILabel PVPEventInfoPopup_BannerRankLabel;

    private PVPEventRewardsListSmartElements _currentlySelectedReward;
    /// <summary>
    /// Prefab for reward rows, kept from Configure and used by GenerateRewardsList.
    /// </summary>
    private UnityEngine.Object _pvpEventListSmartItemPrefab;
    private List<PVPEventRewardsListSmartElements> _rewardsList = new List<PVPEventRewardsListSmartElements>();
    /// <summary>
    /// Set by HandleEventRewardsScrolling and cleared by the list box's scroll-completed callback;
    /// while it is set, OnUpdate does not pin the scroll position.
    /// </summary>
    private bool _isScrollInProgress;
    private const float VERTICAL_SCROLL_TIME = .2f; // in seconds

    public override void Configure(GameEventDO currentGameEvent, GameObject pvpEventListSmartItemPrefab, Action viewAllButtonCallback, List<ResourceHandle> textureHandles)
    {
        base.Configure(currentGameEvent, pvpEventListSmartItemPrefab, viewAllButtonCallback, textureHandles);
        _pvpEventListSmartItemPrefab = pvpEventListSmartItemPrefab;
    }

    public override void OnParentWindowDestroy()
    {
        base.OnParentWindowDestroy();

        // Destroy the reward list slots that were created for this window
        foreach (PVPEventRewardsListSmartElements pvpEventReward in _rewardsList)
        {
            // Each row is taken out of the list box silently and shut down before the list is
            // cleared.
            EventRewardsListBox.removeElementSilent(pvpEventReward.PVPEventRewardsContainer);
            pvpEventReward.Shutdown();
        }
        _rewardsList.Clear();
    }

    public override void OnReadyToShow()
    {
        base.OnReadyToShow();

        EventRewardsListBox.enableVerticalSliderbar = false;
        // When a scroll finishes, this clears _isScrollInProgress, which allows the next stepped
        // scroll.
        EventRewardsListBox.scrollCompletedCallback = OnScrollCompleted;

        // The listener is fetched from this GameObject, and OnHide unsubscribes the same handlers,
        // so show and hide calls must pair up to avoid duplicate handlers.
        EventRewardsListBoxListener = gameObject.GetComponent<iGUIScrollListener>();
        EventRewardsListBoxListener.StartedScrolling += HandleEventRewardsStartedScrolling;
        EventRewardsListBoxListener.StoppedScrolling += HandleEventRewardsStoppedScrolling;

        PVPEventInfoPopup_RewardLabel.label.text = _localizationManager.Localize("PVP_EVENT_NEXT");
        PVPEventInfoPopup_AchievementsLabel.label.text = _localizationManager.Localize("PVP_EVENT_ACHIEVEMENTS");
        PVPEventInfoPopup_EarnBannersLabel.label.text = _localizationManager.Localize("PVP_EVENT_BANNERS_TO_EARN_REWARDS");
    }

    public override void OnShow()
    {
        base.OnShow();

        // PlayerRank is shown one higher, so rank 0 appears as 1; the label is hidden for unranked
        // players.
        PVPEventInfoPopup_BannerRankLabel.label.text = _localizationManager.LocalizeAndFormat("PVP_EVENT_RANK", (_currentGameEvent.PlayerRank + 1));

        PVPEventInfoPopup_BannerRankLabel.enabled = _currentGameEvent.PlayerIsRanked;

        // Remove the rows from any earlier show before the list is built again
        foreach (PVPEventRewardsListSmartElements pvpEventReward in _rewardsList)
        {
            EventRewardsListBox.removeElementSilent(pvpEventReward.PVPEventRewardsContainer);
            pvpEventReward.Shutdown();
        }
        _rewardsList.Clear();
        // The selection is reset so CanScrollUp and CanScrollDown report false until a row is
        // centred or picked.
        _currentlySelectedReward = null;

        GenerateRewardsList();
    }

    public override void OnHide()
    {
        base.OnHide();

        EventRewardsListBoxListener.StartedScrolling -= HandleEventRewardsStartedScrolling;
        EventRewardsListBoxListener.StoppedScrolling -= HandleEventRewardsStoppedScrolling;

        // Stops any scroll coroutine and iTween running on the list box, so nothing keeps moving
        // it while hidden.
        EventRewardsListBox.StopAllCoroutines();
        iTweeniGUI.Stop(EventRewardsListBox.gameObject);
    }

    public override void OnUpdate()
    {
        base.OnUpdate();

        // check if the center of the top rewards list will fit in the big highlighted frame
        foreach (PVPEventRewardsListSmartElements pvpRewardElement in _rewardsList)
        {
            // Viewport centre in list coordinates: scroll 300 with a 400-high list gives 500,
            // which falls in a row at y 450 of height 100 because 450 < 500 ≤ 550.
            float centerOfGrid = EventRewardsListBox.getVerticalScrollPosition() + (EventRewardsListBox.rect.height / 2);
            Rect pvpRewardElementRect = pvpRewardElement.PVPEventRewardsContainer.rect;

            if (centerOfGrid <= pvpRewardElementRect.y + pvpRewardElementRect.height && centerOfGrid > pvpRewardElementRect.y)
            {
                UpdateCenterTicker(pvpRewardElement);

                if (!_isScrollInProgress)
                {
                    // center our scrollbar onto the new selected reward
                    float newScrollPosition = pvpRewardElementRect.y - (EventRewardsListBox.rect.height / 2) + (pvpRewardElementRect.height / 2);
                    // For the row above, this is 450 - 200 + 50 = 300, the same position, so a row
                    // that is already centred stays put.
                    EventRewardsListBox.setVerticalScrollPosition(newScrollPosition);
                }
                // Only the first row that contains the centre is used.
                break;
            }
        }
    }

    /// <summary>
    /// Moves by one row height of the selected reward and ignores calls until the previous scroll
    /// completes, so a reward must already be selected. With height 100 at position 300, isScrollUp
    /// false targets 200 and true targets 400, and the target never drops below 0.
    /// </summary>
    public void HandleEventRewardsScrolling(bool isScrollUp)
    {
        if (!_isScrollInProgress)
        {
            _isScrollInProgress = true;

            float scrollDistance = _currentlySelectedReward.PVPEventRewardsContainer.rect.height;
            scrollDistance = isScrollUp ? -scrollDistance : scrollDistance;

            // Perform the scroll
            EventRewardsListBox.scrollTo(new Vector2(0, Mathf.Clamp(EventRewardsListBox.getVerticalScrollPosition() - scrollDistance, 0, float.MaxValue)), VERTICAL_SCROLL_TIME);
        }
    }

    private void OnScrollCompleted(iGUIElement caller = null)
    {
        _isScrollInProgress = false;
    }

    public bool CanScrollUp()
    {
        // False when nothing is selected or the first row is selected.
        return _currentlySelectedReward != null && _rewardsList != null && _rewardsList.Count > 0 && _currentlySelectedReward != _rewardsList[0];
    }

    public bool CanScrollDown()
    {
        // Needs at least two rows and a selection other than the last row.
        return _currentlySelectedReward != null && _rewardsList != null && _rewardsList.Count > 1 && _currentlySelectedReward != _rewardsList[_rewardsList.Count - 1];
    }

    private void HandleEventRewardsStartedScrolling()
    {
        // Stops any scroll tween, such as the opening tween, so it does not fight the player's
        // drag.
        iTweeniGUI.Stop(EventRewardsListBox.gameObject);
    }

    /// <summary>
    /// Holding down on the rewards list and releasing will always center the list on the currently selected reward
    /// </summary>
    private void HandleEventRewardsStoppedScrolling()
    {
        iTweeniGUI.Stop(EventRewardsListBox.gameObject);

        // when we stop scrolling, center the scroll list on the currently selected reward
        float scrollPosition = _currentlySelectedReward.PVPEventRewardsContainer.rect.y - (EventRewardsListBox.rect.height / 2) + (_currentlySelectedReward.PVPEventRewardsContainer.rect.height / 2);
        // The target is clamped at 0 and eased over 0.5, longer than the 0.2 stepped scroll.
        EventRewardsListBox.scrollTo(new Vector2(0, Mathf.Clamp(scrollPosition, 0, float.MaxValue)), .5f);
    }

    private void UpdateCenterTicker(PVPEventRewardsListSmartElements element)
    {
        // Shortfall to this reward: needing 50 with 35 earned leaves 15 and shows the banners-left
        // text, while 0 or less shows the done text.
        int bannersLeftToEarnReward = element.Banners - _currentGameEvent.Banners;

        PVPEventInfoPopup_BannersEarnedLabel.label.text = string.Format(_localizationManager.Localize("PVP_EVENT_BANNERS_EARNED"), _currentGameEvent.Banners);
        PVPEventInfoPopup_RemainingBannersLabel.label.text = bannersLeftToEarnReward > 0 ? string.Format(_localizationManager.Localize("PVP_EVENT_BANNERS_LEFT"), bannersLeftToEarnReward) : _localizationManager.Localize("PVP_EVENT_DONE");
        PVPEventInfoPopup_RewardQuantityLabel.label.text = element.Quantity.ToString();

        // This row becomes the reference for stepped scrolling, the CanScroll checks and
        // re-centring after a drag.
        _currentlySelectedReward = element;

        // Load the new icon
        Action override_Callback = null;
        // Key awards tint the icon using the first key's colour after the texture has
        // loaded.
        if (element.Award.GetListOfKeys().Count > 0)
        {
            override_Callback = () =>
            {
                PVPEventInfoPopup_RewardIcon.backgroundColor = _domain.NexusKeyDefinitions.GetKeyDefinition(element.Award.GetListOfKeys()[0].Key).TintColor;
            };
        }

        // The loaded texture is tracked in _textureHandles, and the tint callback runs only on a
        // successful load.
        ResourceCacheUtil.LoadTextureIntoIGUIImage(element.IconName, PVPEventInfoPopup_RewardIcon, _textureHandles, successCallback: override_Callback);
    }

    private void GenerateRewardsList()
    {
        // With no awards, no rows are built and nothing gets selected, so both scroll checks stay
        // false.
        if (_currentGameEvent.EventAwards.Count == 0)
        {
            Log.Warning("Attempted to view an event with no rewards.");
            return;
        }

        int numRewards = 0;
        PVPEventRewardsListSmartElements lowestUnachievedReward = null;
        PVPEventRewardsListSmartElements highestRewardBeforeTrimming = null;

        foreach (var gameEventAwardDO in _currentGameEvent.EventAwards)
        {
            var rewardElement = SmartObjectUtil.PushListItemSilent<PVPEventRewardsListSmartElements>(EventRewardsListBox, _pvpEventListSmartItemPrefab);

            rewardElement.Initialize(() =>
                {
                });

            rewardElement.gameObject.SetActive(true);
            rewardElement.SetData(gameEventAwardDO);

            // Achievement is tested against MaxBanners, not the current Banners the ticker uses:
            // with MaxBanners 40, a 30-banner award gets the check and a 45-banner award does not.
            bool hasReward = gameEventAwardDO.Banners <= _currentGameEvent.MaxBanners;

            if (hasReward)
            {
                rewardElement.CheckImage.setEnabled(true);
            }

            // Strict comparisons keep the earlier row on ties, both here and for the lowest
            // unachieved reward.
            highestRewardBeforeTrimming = highestRewardBeforeTrimming == null ? rewardElement : (rewardElement.Banners > highestRewardBeforeTrimming.Banners ? rewardElement : highestRewardBeforeTrimming);

            if (!hasReward)
            {
                lowestUnachievedReward = lowestUnachievedReward == null ? rewardElement : (rewardElement.Banners < lowestUnachievedReward.Banners ? rewardElement : lowestUnachievedReward);
            }

            // Selecting a row updates the ticker in the same way that centring it does.
            rewardElement.RewardSelectedCallback = UpdateCenterTicker;

            _rewardsList.Add(rewardElement);

            ++numRewards;
        }

        // update our rect incase we added new elements that were not refreshed
        EventRewardsListBox.refreshRect();

        // The opening position centres the highest-banner row, which exists because the award list
        // was checked to be non-empty.
        Rect highestRewardsRect = highestRewardBeforeTrimming.PVPEventRewardsContainer.rect;
        EventRewardsListBox.setScrollPosition(new Vector2(0, highestRewardsRect.y - (EventRewardsListBox.rect.height / 2) + (highestRewardsRect.height / 2)));
        
        bool didNotFindEventReward = (lowestUnachievedReward == null);
        // With every reward achieved, the info box appears at once; otherwise it fades in over 3
        // while the tween plays.
        float rewardInfoBoxFadeInTime = didNotFindEventReward ? 0f : 3f;
        PVPEventInfoPopup_RewardInfoContainer.setOpacity(0);
        PVPEventInfoPopup_RewardInfoContainer.fadeTo(0, 1, rewardInfoBoxFadeInTime);

        if (!didNotFindEventReward)
        {
            // After 1, the list is locked and tweened over 2 from its current position to the
            // centre of the lowest unachieved row. The ticker switches to that reward at the start
            // of the tween.
            EventRewardsListBox.Invoke(()=>
                {
                    // Lock our scroll position so the player can't change it or over-scroll it
                    EventRewardsListBox.isLocked = true;
                    Rect rect = lowestUnachievedReward.PVPEventRewardsContainer.rect;

                    Hashtable args = new Hashtable();
                    args.Add("time", (2f));
                    args.Add("ignoretimescale", (true));
                    args.Add("from", (EventRewardsListBox.getVerticalScrollPosition()));
                    args.Add("to", (rect.y - (EventRewardsListBox.rect.height / 2) + (rect.height / 2)));
                    // The tween passes each interpolated value to the method named here, which
                    // moves the list.
                    args.Add("onUpdate", "setVerticalScrollPosition");

                    args.Add("easetype", iTweeniGUI.EaseType.easeInOutCirc);
                    iTweeniGUI.ValueTo(EventRewardsListBox.gameObject, args);

                    UpdateCenterTicker(lowestUnachievedReward);

                    // The unlock delay matches the 2 of tween time, so control returns when the
                    // tween ends.
                    EventRewardsListBox.Invoke(()=>
                        {
                            // Unlock scroll position to now allow the player to scroll
                            EventRewardsListBox.isLocked = false;
                        }, 2f);
                }, 1f);
        }
    }

    protected override PVPEventPresentationController GetNewController()
    {
        // This event type uses the banner-based controller.
        return new GlobalBannerBasedPVPEventController();
    }
}
