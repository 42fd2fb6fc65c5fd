/*
 * Base view for the PVP event info popup that binds its labels, buttons and reward columns to one
 * GameEventDO. Configure stores the event, the view-all callback and the shared texture handle
 * list for later calls. The Controller property builds a subclass-supplied controller on first
 * read and configures it with whatever event is stored at that moment. OnReadyToShow sets the
 * fixed texts and wires the buttons, OnShow fills in the event-specific texts, and OnUpdate
 * rewrites the title with the time left each time it is called. A private toggle switches the
 * popup between the reward columns and the instructions text.
 */
using System.Collections.Generic;
using System;
using iGUI;
using UnityEngine;

public abstract class PVPEventSmartElements : Elements, ILoggable
{
    #region Public Data Members

    /// <summary>
    /// Assigned again in Awake from Injector.Instance; OnReadyToShow, OnShow and OnUpdate all read
    /// it.
    /// </summary>
    [Inject]
    protected LocalizationManager _localizationManager;

    public iGUILabel PVPEventInfoPopup_EventTitle;
    public iGUILabel PVPEventInfoPopup_EarnBannersLabel;
    public iGUILabel PVPEventInfoPopup_FinalRankRewardsLabel;
    public iGUILabel PVPEventInfoPopup_BasedOnRankLabel;
    public iGUILabel PVPEventInfoPopup_RankLabel;
    public iGUIButton PVPEventInfoPopup_ViewAllButton;
    public iGUILabel PVPEventInfoPopup_InstructionsLabel;
    public iGUIContainer PVPEventInfoPopup_RewardColumnsContainer;
    public iGUIButton PVPEventInfoPopup_InstructionsToggleButton;
    public iGUIImage PVPEventInfoPopup_InstructionsSelectedImage;

    /// <summary>
    /// Pool of rank columns; InitiailizeRankRewardColumns enables at most this many and hides the
    /// rest.
    /// </summary>
    [SerializeField]
    public PVPEventRankColumnSmartElements[] RewardSmartElements;
    #endregion

    #region Protected Data Members

    protected GameEventDO _currentGameEvent;
    protected Action _viewAllButtonCallback;
    /// <summary>
    /// Handle list supplied to Configure and passed unchanged to every reward column's SetData.
    /// </summary>
    protected List<ResourceHandle> _textureHandles;

    #endregion

    #region Member Variables

    /// <summary>
    /// True while the instructions are shown instead of the reward columns; OnShow does not reset
    /// it, so showing the popup again keeps the last chosen view.
    /// </summary>
    private bool _infoToggled;

    #endregion

    #region Controller Data Members

    protected PVPEventPresentationController _controller;
    #endregion


    #region Protected Methods
    /// <summary>
    /// Subclasses supply the concrete controller; it is called only from the Controller getter,
    /// once per instance.
    /// </summary>
    protected abstract PVPEventPresentationController GetNewController();
    #endregion

    #region Public Methods

    #region PVPEventSmartElement Methods
    public PVPEventPresentationController Controller
    {
        get
        {
            // Configure should run before the first read, because the new controller is configured
            // with the _currentGameEvent held at that moment, which is null if Configure has not
            // run.
            if (_controller == null)
            {
                _controller = GetNewController();
                _controller.Init(this);
                _controller.Configure(_currentGameEvent);
            }
            return _controller;
        }
    }


    void Awake()
    {
        _localizationManager = Injector.Instance.Get<LocalizationManager>();
        // _domain supplies the server-adjusted clock that OnUpdate uses for the countdown.
        _domain = Injector.Instance.Get<Domain>();
    }

    public virtual void Configure(GameEventDO currentGameEvent, GameObject pvpEventListSmartItemPrefab, Action viewAllButtonCallback, List<ResourceHandle> textureHandles)
    {
        _currentGameEvent = currentGameEvent;
        _viewAllButtonCallback = viewAllButtonCallback;
        _textureHandles = textureHandles;
    }

    /// <summary>
    /// Column count is capped by the number of rank awards, so a summary count larger than the
    /// award list never indexes past it; it is also capped by RewardSmartElements.Length.
    /// </summary>
    public virtual void InitiailizeRankRewardColumns(GameEventDO currentEvent, PVPEventInfoPopupView parent)
    {
        int rankRewardColumns = currentEvent.RankSummaryCount;
        rankRewardColumns = Math.Min(rankRewardColumns, currentEvent.RankAwards.Count);
        rankRewardColumns = Math.Min(rankRewardColumns, RewardSmartElements.Length);

        // First disable all the containers
        for (int i = 0; i < RewardSmartElements.Length; i++)
        {
            // Hiding every column first means columns left over from an earlier call with more
            // awards do not stay visible.
            RewardSmartElements[i].PVPEventRankColumn_MainContainer.enabled = false;
        }

        // Awards are laid out in reverse: with 3 columns, award 0 goes to element 2, award 1 to
        // element 1 and award 2 to element 0; each column also gets its index and the column count
        // so it can position itself.
        for (int i = 0; i < rankRewardColumns; i++)
        {
            // First enable the main container
            RewardSmartElements[rankRewardColumns - i - 1].PVPEventRankColumn_MainContainer.enabled = true;

            // now position all the pieces
            RewardSmartElements[rankRewardColumns - i - 1].SetData(currentEvent.RankAwards[i], i, rankRewardColumns, currentEvent.PlayerRank, parent, _textureHandles);

        }
    }
    public virtual void OnParentWindowDestroy()
    {
    }

    public virtual void OnReadyToShow()
    {
        // Sets the texts that do not depend on the event and wires both buttons to the private
        // handlers below.
        PVPEventInfoPopup_FinalRankRewardsLabel.label.text = _localizationManager.Localize("PVP_EVENT_FINAL_RANK_REWARDS");

        PVPEventInfoPopup_BasedOnRankLabel.label.text = _localizationManager.Localize("PVP_EVENT_TAP_PORTRAITS_FOR_DETAILS");

        PVPEventInfoPopup_ViewAllButton.label.text = _localizationManager.Localize("PVP_EVENT_VIEW_ALL");
        PVPEventInfoPopup_ViewAllButton.label.tooltip = _localizationManager.Localize("HOVER_VIEW_ALL_REWARDS_1");
        PVPEventInfoPopup_ViewAllButton.clickUpCallback = OnViewAllTouched;

        PVPEventInfoPopup_InstructionsToggleButton.clickUpCallback = OnInstructionsToggle;
    }

    public virtual void OnShow()
    {
        PVPEventInfoPopup_EventTitle.label.text = _localizationManager.Localize(_currentGameEvent.TitleKey);

        PVPEventInfoPopup_InstructionsLabel.label.text = _localizationManager.Localize(_currentGameEvent.InstructionsKey);

        // PlayerRank is zero-based here: a PlayerRank of 0 is shown as rank 1.
        PVPEventInfoPopup_RankLabel.label.text = _localizationManager.LocalizeAndFormat("PVP_EVENT_YOU_ARE_RANK", _currentGameEvent.PlayerRank + 1);
        PVPEventInfoPopup_RankLabel.enabled = _currentGameEvent.PlayerIsRanked;   // Only show if they are actually ranked. Show nothing otherwise.

        // Reapplies the toggle state so that exactly one of the reward columns or the instructions
        // is visible.
        PVPEventInfoPopup_RewardColumnsContainer.enabled = !_infoToggled;
        PVPEventInfoPopup_InstructionsLabel.enabled = _infoToggled;
    }

    public virtual void OnHide()
    {
    }
    public virtual void OnUpdate()
    {
        // Time left is the event end minus the server-adjusted now, in the units both fields
        // share; the title set in OnShow is replaced by the localized title followed by this value
        // in orange rich text.
        long remainingEventTime = _currentGameEvent.EndTime - _domain.DeviceInfo.ServerAdjustedCurrentTime;          
        PVPEventInfoPopup_EventTitle.label.text = _localizationManager.Localize(_currentGameEvent.TitleKey) + " <color=\"orange\">" + "(" + TimeUtil.ShortTimeString(remainingEventTime) + ")</color>";
    }

    #endregion

    #region iGUI Callbacks
    private void OnInstructionsToggle(iGUIElement element)
    {
        AudioPoolSystem.Instance.PlayUIInfoSound();

        // Flipping the flag keeps the columns and the instructions mutually exclusive; the
        // selected image marks the instructions state.
        _infoToggled = !_infoToggled;
        PVPEventInfoPopup_RewardColumnsContainer.enabled = !_infoToggled;
        PVPEventInfoPopup_InstructionsLabel.enabled = _infoToggled;
        PVPEventInfoPopup_InstructionsSelectedImage.enabled = _infoToggled;
    }
    private void OnViewAllTouched(iGUIElement caller = null)
    {
        // Does nothing when Configure was given no callback.
        if (_viewAllButtonCallback != null)
            _viewAllButtonCallback();
    }
    #endregion

    #endregion    
}
