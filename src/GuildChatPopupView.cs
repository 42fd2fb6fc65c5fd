/*
 * Shows the guild chat popup: before it is ready it requests two pooled row templates, one for
 * one-line and one for two-line entries, and reports readiness through the saved callback only
 * after both arrive. On ready-to-show it wires the shared guild tab footer and its own buttons,
 * fills the list from the chat data object and marks all chat as read. The list is rebuilt on
 * every chat data change and every mode switch: rows are returned to their pools, guild events and
 * player messages are merged and sorted by timestamp, then fresh pooled rows are pushed in.
 * Sending text goes through the messages service with input blocked until the call completes;
 * hiding unsubscribes from chat changes and returns every row.
 */
#region

using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using iGUI;

#endregion

public class GuildChatPopupView : GuildCommonFooter
{
    [Inject]
	private UpdateGuildMessagesService _updateGuildMessagesService; 
    
    
    [Inject]
    private GuildChatPollController _guildChatPollController;

    private const string GUILD_CHAT_POPUP = "GuildChatV";

    private const string GUILD_CHAT_TITLE = "GUILD_CHAT_TITLE";
    private const string GUILD_CHAT_SEND_BUTTON_STRING = "GUILD_CHAT_SEND_BUTTON";
    private const string GUILD_EVENT_MODE_BUTTON_STRING = "GUILD_EVENT_MODE_BUTTON";
    private const string GUILD_CHAT_MODE_BUTTON_STRING = "GUILD_CHAT_MODE_BUTTON";
    private const string GUILD_CHAT_TEXTFIELD_HELPER_STRING = "GUILD_CHAT_TEXTFIELD_HELPER";

    /// <summary>
    /// Filled asynchronously from UIC_LoadUIResources; PopulateChatList and Clean dereference them,
    /// so they are expected to be set before the view is shown.
    /// </summary>
    private SmartObjectPool _guildChatOneLineSmartObjectPool;
    private SmartObjectPool _guildChatTwoLineSmartObjectPool;

    private const string GUILD_CHAT_ONE_LINE_SMART = "ChatOneLineSmart";
    private const string GUILD_CHAT_TWO_LINES_SMART = "ChatTwoLinesSmart";

    /// <summary>
    /// Every GameObject taken from a pool is recorded here so CleanChatLineListItems can return it
    /// to the same pool it came from.
    /// </summary>
    private List<GameObject> _guildChatOneLineElementsToClean = new List<GameObject>();
    private List<GameObject> _guildChatTwoLineElementsToClean = new List<GameObject>();

    /// <summary>
    /// Joins the two pool-ready callbacks so SmartObjectPoolsLoaded runs once both pools exist.
    /// </summary>
    private readonly Waiter _smartObjectPoolsWaiter = new Waiter();

    /// <summary>
    /// Callback passed to UIC_LoadUIResources; it is held until both pools are ready, so the view
    /// reports loaded only once rows can be built.
    /// </summary>
    private UIC_Callback savedCallback;

    private TouchScreenKeyboard _keyboard;

    /// <summary>
    /// Rebuilt from scratch by BuildSortedChatElementsList on each populate; rows are created in
    /// this list's order, oldest first.
    /// </summary>
    private List<GuildChatPopupView.ChatElementData> _sortedChatElements = new List<GuildChatPopupView.ChatElementData>();
    private List<GuildChatEventDO> _sortedGuildChatEventDO;
    private List<GuildChatPlayerMessageDO> _sortedGuildChatPlayerMessageDO;

    /// <summary>
    /// Decides whether PopulateChatList merges player messages in (CHAT) or shows only guild events
    /// (EVENT_LOG).
    /// </summary>
    private DISPLAY_STATE _displayState;

    private GuildChatPopupElements Elements
    {
        get { return (GuildChatPopupElements)_elements; }
    }

    public override bool UIC_Initialize(UIC_Callback callback)
    {
        // The prefab name has to be set before the base initialize, which loads it.
        SetPrefab(GUILD_CHAT_POPUP); 
        return base.UIC_Initialize(callback);
    }

    public override bool UIC_Destroy(UIC_Callback callback)
    {
        return base.UIC_Destroy(callback);
    }

    public override void UIC_OnReadyToShow()
    {
        base.UIC_OnReadyToShow();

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
            Elements.CloseButton.clickUpCallback = OnClose;
        }

        SetupElements(Elements.TabNavigationContainer,
                        Elements.ApplicationsButtonContainer,
                        Elements.ApplicationsDisabledButton,
                        Elements.ApplicationsBadgeLabel,
                        Elements.LeaveGuildButton,
                        Elements.LeaveGuildDisabledButton,
                        Elements.MyGuildButtonLabel,
                        Elements.MyGuildSelectedImage,
                        Elements.ChatButtonLabel,
                        Elements.ChatSelectedImage,
                        Elements.GuildWarButtonLabel,
                        Elements.GuildWarSelectedImage,
                        Elements.MyGuildButton,
                        Elements.ChatButton,
                        Elements.GuildWarButton,
                        Elements.GuildSettingsButton,
                        Elements.DisabledGuildSettingsButton,
                        GUILD_TAB.GUILD_CHAT);

        // The footer helpers called next work from _guildData, so it is refreshed from the domain
        // before ShowApplicationsButton and ShowLeaveGuildButton run.
        _guildData = _domain.Player.Guild;

        ShowApplicationsButton(false);
        ShowLeaveGuildButton();

        Elements.ApplicationsButton.clickUpCallback = OnApplications;
        Elements.LeaveGuildButton.clickUpCallback = OnLeaveGuild;
		Elements.ReportAbuseButton.clickUpCallback = OnReportAbuse;
		
        Elements.TitleLabel.label.text = _localizationManager.Localize(GUILD_CHAT_TITLE);
        Elements.SendButton.label.text = _localizationManager.Localize(GUILD_CHAT_SEND_BUTTON_STRING);
        Elements.EventModeButton.label.text = _localizationManager.Localize(GUILD_EVENT_MODE_BUTTON_STRING);
        Elements.ChatModeButton.label.text = _localizationManager.Localize(GUILD_CHAT_MODE_BUTTON_STRING);

        Elements.SendButton.clickUpCallback = HandleChatEnter;
        Elements.EventModeButton.clickUpCallback = OnEventMode;
        Elements.ChatModeButton.clickUpCallback = OnChatMode;

        // The textfield starts holding the localized helper text as a placeholder; HandleChatFocus
        // and HandleChatEnter recognise it by comparing against the same localized string.
        Elements.ChatTextfield.value = _localizationManager.Localize(GUILD_CHAT_TEXTFIELD_HELPER_STRING);
        Elements.ChatTextfield.focusCallback = HandleChatFocus;
        Elements.ChatTextfield.blurCallback = HandleChatBlurred;

        // The mode is set before populating so the first fill includes player messages and the
        // send controls start enabled.
        ChangeDisplayState(DISPLAY_STATE.CHAT);
        PopulateChatList();
       
        // Opening the popup counts as reading everything: the unread count drops to zero and the
        // last-read timestamp catches up with the newest message.
        _domain.GuildChatDO.UnreadMessages = 0;
        _domain.GuildChatDO.LastReadMessageTimestamp = _domain.GuildChatDO.LastMessageTimestamp;

        // Subscribed after the first fill; UIC_Hide removes this handler, so each show must be
        // paired with a hide to avoid duplicate subscriptions.
        _domain.GuildChatDO.OnChange += OnChatDOChanged;

        Injector.Instance.Get<IPlatformSupportPlugin>().PrepareVerticalScrollbarCommonStyle(this);
    }

    /// <summary>
    /// Runs on each chat data change while the popup is open: redraws the whole list, then marks
    /// the new messages as read, since the user is looking at them.
    /// </summary>
    private void OnChatDOChanged()
    {
        PopulateChatList();

        _domain.GuildChatDO.UnreadMessages = 0;
        _domain.GuildChatDO.LastReadMessageTimestamp = _domain.GuildChatDO.LastMessageTimestamp;
    }

    public override bool UIC_LoadUIResources(UIC_Callback callback = null)
    {
        // The base call gets no callback; the caller's callback is deferred until the pools are
        // loaded.
        if (!base.UIC_LoadUIResources())
            return false;

        savedCallback = callback;

        // Both ready methods are registered with the waiter before either pool is requested, so a
        // pool that calls back right away still finds its entry registered.
        _smartObjectPoolsWaiter.Wait(SmartObjectPool1Ready).Wait(SmartObjectPool2Ready).OnFinished(SmartObjectPoolsLoaded);

        CreateSmartObjectPoolOneLine(SmartObjectPool1Ready);
        CreateSmartObjectPoolTwoLine(SmartObjectPool2Ready);

        return true;
    }

    private void SmartObjectPoolsLoaded()
    {
        if (savedCallback != null)
        {
            savedCallback(this, true);
        }
    }

    
    /// <summary>
    /// Fetches or creates the one-line row pool by name, stores it, then signals readiness through
    /// the given action.
    /// </summary>
    public void CreateSmartObjectPoolOneLine(Action smartObjectPoolReadyCallback)
    {
        SmartObjectPool.GetOrCreateSmartObjectPool(GUILD_CHAT_ONE_LINE_SMART, (SmartObjectPool pool) => {
            _guildChatOneLineSmartObjectPool = pool;
            smartObjectPoolReadyCallback();
        });

    }

    
    public void CreateSmartObjectPoolTwoLine(Action smartObjectPoolReadyCallback)
    {
        SmartObjectPool.GetOrCreateSmartObjectPool(GUILD_CHAT_TWO_LINES_SMART, (SmartObjectPool pool) => {
            _guildChatTwoLineSmartObjectPool = pool;
            smartObjectPoolReadyCallback();
        });

    }

    /// <summary>
    /// Passes itself to Called so the waiter can match it against the delegate registered in
    /// UIC_LoadUIResources.
    /// </summary>
    private void SmartObjectPool1Ready()
    {
        _smartObjectPoolsWaiter.Called(SmartObjectPool1Ready);
    }

    private void SmartObjectPool2Ready()
    {
        _smartObjectPoolsWaiter.Called(SmartObjectPool2Ready);
    }

    /// <summary>
    /// Empty handler given to every row's Initialize; rows trigger no action in this view.
    /// </summary>
    private void SmartElementCallback()
    {
    }

    public override bool UIC_Show(UIC_Callback callback = null)
    {
        // Tells the poll controller the chat is on screen; UIC_Hide reverses this.
        _guildChatPollController.ChangeOnScreen(true);

        return base.UIC_Show(callback);
    }

    public override void UIC_OnScrimClicked()
    {
        OnClose(null);
    }

    public override void UIC_OnRevealed()
    {
        base.UIC_OnRevealed();
    }

    public override void UIC_OnOccluded(IView occludedBy)
    {
        base.UIC_OnOccluded(occludedBy);
    }

    public override bool UIC_Hide(UIC_Callback callback)
    {
        _guildChatPollController.ChangeOnScreen(false);
        // Unsubscribing here stops PopulateChatList running against rows and pools that Clean is
        // about to reset.
        _domain.GuildChatDO.OnChange -= OnChatDOChanged;

        Clean();

        return base.UIC_Hide(callback);
    }

    private void PopulateChatList()
    {
        // Earlier rows go back to their pools first, so repeated populates reuse objects instead
        // of piling up list items.
        CleanChatLineListItems();

        if (_displayState == DISPLAY_STATE.EVENT_LOG)
        {
            // Passing null for player messages leaves only guild events in event-log mode;
            // BuildSortedChatElementsList skips null lists.
            BuildSortedChatElementsList(_domain.GuildChatDO.GuildEvents, null);
        }
        else
        {
            BuildSortedChatElementsList(_domain.GuildChatDO.GuildEvents, _domain.GuildChatDO.PlayerMessages);    
        }

        // Alternates per row for striping: the first row gets false, the second true, the third
        // false, and so on.
        bool shouldToggleBackgroundColor = false;

        foreach (GuildChatPopupView.ChatElementData element in _sortedChatElements)
        {
            SmartObjectPool smartObjectPool;
            List<GameObject> elementsToClean;
            // Each row is drawn from, and later returned to, the pool matching its measured
            // height; the tracking list must match the pool or CleanChatLineListItems would return
            // it to the wrong one.
            if (element.TwoLine)
            {
                smartObjectPool = _guildChatTwoLineSmartObjectPool;
                elementsToClean = _guildChatTwoLineElementsToClean;
            }
            else
            {
                smartObjectPool = _guildChatOneLineSmartObjectPool;
                elementsToClean = _guildChatOneLineElementsToClean;
            }

            GameObject guildChatGameObject = smartObjectPool.GetElement();
            GuildChatLineSmartElements smartElements = SmartObjectUtil.PushListItemWithAllocatedElement<GuildChatLineSmartElements>(Elements.ChatLinesList, guildChatGameObject, -2);

           
            smartElements.Initialize(element.TitleString, element.TitleColor, element.MessageString, element.MessageColor, element.TimeString, shouldToggleBackgroundColor, SmartElementCallback);
            elementsToClean.Add(guildChatGameObject);

            shouldToggleBackgroundColor = !shouldToggleBackgroundColor;
        }

        // After all rows are pushed the list rect is refreshed so the maximum scroll position
        // reflects the new content; scrolling to that maximum shows the newest entries at the
        // bottom.
        Elements.ChatLinesList.refreshRect();

        Elements.ChatLinesList.setScrollPosition(new Vector2(0, Elements.ChatLinesList.GetMaxScrollPosition().y));
    }

    /// <summary>
    /// Merges the two sources into one list ordered by OriginalTimeStamp ascending; either argument
    /// may be null and is then skipped, so two nulls give an empty list.
    /// </summary>
    private void BuildSortedChatElementsList(List<GuildChatEventDO> events, List<GuildChatPlayerMessageDO> playerMessages)
    {
        int expectedMinimumCount = 0;
        if (events != null)
        {
            expectedMinimumCount += events.Count;
        }

        if (playerMessages != null)
        {
            expectedMinimumCount += playerMessages.Count;
        }

        // Capacity is the sum of both counts, so adding every element needs no regrowth.
        List<ChatElementData> unsortedList = new List<ChatElementData>(expectedMinimumCount);

        if (events != null)
        {
            foreach (GuildChatEventDO guildEvent in events)
            {
                unsortedList.Add(BuildChatElementData(guildEvent));
            }
        }

        if (playerMessages != null)
        {
            foreach (GuildChatPlayerMessageDO playerMessage in playerMessages)
            {
                unsortedList.Add(BuildChatElementData(playerMessage));
            }
        }

        // List.Sort is not stable, so entries with equal timestamps can come out in any relative
        // order.
        unsortedList.Sort(delegate (ChatElementData a, ChatElementData b)
                                        {
                                            return a.OriginalTimeStamp.CompareTo(b.OriginalTimeStamp);
                                        });

        _sortedChatElements = unsortedList;
    }

    /// <summary>
    /// Display-ready form of one chat row, built from either an event or a player message so both
    /// can be sorted and drawn the same way.
    /// </summary>
    private class ChatElementData
    {
        public string TitleString;
        public Color TitleColor;

        public string MessageString;
        public Color MessageColor;

        public string TimeString;
        /// <summary>
        /// Raw millisecond timestamp from the source object, used only as the sort key.
        /// </summary>
        public long OriginalTimeStamp;

        /// <summary>
        /// Chooses the two-line pool; set when the message text is wider than the measuring label.
        /// </summary>
        public bool TwoLine;
    }

    GuildChatPopupView.ChatElementData BuildChatElementData(GuildChatEventDO chatEvent)
    {
        ChatElementData elementData = new ChatElementData();

        elementData.TitleString = chatEvent.Title;
        // Titles of events and player messages alike use the helper's orange; only the message
        // color differs between sources.
        elementData.TitleColor = _guildHelper.Orange;
        elementData.MessageString = chatEvent.Text;
        elementData.MessageColor = chatEvent.TextColor;
        elementData.OriginalTimeStamp = chatEvent.Time;

        // time is in ms, in server corrected time
        long longtime = Math.Abs(_domain.DeviceInfo.ServerAdjustedCurrentTime - (chatEvent.Time / 1000));

        elementData.TimeString = TimeUtil.RelativeTimeStringPastTenseMediumFormat(longtime);

        // The hidden dummy label measures the text in its own style; text wider than the label's
        // rect needs the two-line template.
        if (Elements.DummyMessageLabel.style.CalcSize(new GUIContent(chatEvent.Text)).x > Elements.DummyMessageLabel.rect.width)
        {
            elementData.TwoLine = true;
        }
        else
        {
            elementData.TwoLine = false;
        }

        return elementData;
    }

    GuildChatPopupView.ChatElementData BuildChatElementData(GuildChatPlayerMessageDO playerMessage)
    {
        ChatElementData elementData = new ChatElementData();

        // Player messages supply derived title and color values rather than the plain fields
        // events use.
        elementData.TitleString = playerMessage.DerivedTitle;
        elementData.TitleColor = _guildHelper.Orange;
        elementData.MessageString = playerMessage.Text;
        elementData.MessageColor = playerMessage.DerivedTextColor;
        elementData.OriginalTimeStamp = playerMessage.Time;

        // time is in ms, in server corrected time
        long longtime = Math.Abs(_domain.DeviceInfo.ServerAdjustedCurrentTime - (playerMessage.Time / 1000));

        elementData.TimeString = TimeUtil.RelativeTimeStringPastTenseMediumFormat(longtime);

        if (Elements.DummyMessageLabel.style.CalcSize(new GUIContent(playerMessage.Text)).x > Elements.DummyMessageLabel.rect.width)
        {
            elementData.TwoLine = true;
        }
        else
        {
            elementData.TwoLine = false;
        }

        return elementData;
    }

    /// <summary>
    /// Full teardown used on hide: rows return to their pools, both pools are reset and anything
    /// left in the list container is removed.
    /// </summary>
    public void Clean()
    {
        CleanChatLineListItems();

        _guildChatOneLineSmartObjectPool.Reset();
        _guildChatTwoLineSmartObjectPool.Reset();

        Elements.ChatLinesList.removeAll();
    }

    /// <summary>
    /// Detaches each tracked row from the list, shuts it down and hands it back to its own pool,
    /// then empties the tracking lists so a row is never returned twice.
    /// </summary>
    public void CleanChatLineListItems()
    {
        foreach (GameObject list_gameObject in _guildChatOneLineElementsToClean)
        {
            GuildChatLineSmartElements list_element = list_gameObject.GetComponent<GuildChatLineSmartElements>();
            // Unparenting before returning takes the row out of the list container's hierarchy.
            list_element.gameObject.transform.parent = null;
            list_element.Shutdown();
            _guildChatOneLineSmartObjectPool.CleanElement(list_gameObject, false);
        }

        _guildChatOneLineElementsToClean.Clear();

        foreach (GameObject list_gameObject in _guildChatTwoLineElementsToClean)
        {
            GuildChatLineSmartElements list_element = list_gameObject.GetComponent<GuildChatLineSmartElements>();
            list_element.gameObject.transform.parent = null;

            list_element.Shutdown();

            _guildChatTwoLineSmartObjectPool.CleanElement(list_gameObject, false);
        }

        _guildChatTwoLineElementsToClean.Clear();
    }

    /// <summary>
    /// Stores the mode and enables each button opposite to the current mode; sending and typing are
    /// allowed only in chat mode.
    /// </summary>
    private void ChangeDisplayState(DISPLAY_STATE newDisplayState)
    {
        _displayState = newDisplayState;

        switch (newDisplayState)
        {
            case DISPLAY_STATE.CHAT:
                {
                    Elements.EventModeButton.enabled = true;
                    Elements.ChatModeButton.enabled = false;
                    Elements.SendButton.enabled = true;
                    Elements.ChatTextfield.enabled = true;
                    break;
                }

            case DISPLAY_STATE.EVENT_LOG:
                {
                    Elements.EventModeButton.enabled = false;
                    Elements.ChatModeButton.enabled = true;
                    Elements.SendButton.enabled = false;
                    Elements.ChatTextfield.enabled = false;
                    break;
                }
        }
    }

    /// <summary>
    /// Switching mode redraws immediately, because the list content depends on _displayState.
    /// </summary>
    private void OnEventMode(iGUI.iGUIElement caller)
    {
        ChangeDisplayState(DISPLAY_STATE.EVENT_LOG);
        PopulateChatList();
    }

    private void OnChatMode(iGUI.iGUIElement caller)
    {
        ChangeDisplayState(DISPLAY_STATE.CHAT);
        PopulateChatList();
    }

    private void OnClose(iGUI.iGUIElement caller)
    {
        AudioPoolSystem.Instance.PlayPopupCloseSound();
        // Plays the close sound before destroying the view; scrim clicks, back presses and the
        // applications button all close through here.
        Destroy();
    }

    /// <summary>
    /// On the first focus the placeholder is cleared and normal font style restored; a real draft
    /// the user left is kept and passed to the on-screen keyboard.
    /// </summary>
    private void HandleChatFocus(iGUI.iGUIElement caller)
    {
        if (Elements.ChatTextfield.value == _localizationManager.Localize(GUILD_CHAT_TEXTFIELD_HELPER_STRING))
        {
            Elements.ChatTextfield.value = string.Empty;
            Elements.ChatTextfield.style.fontStyle = FontStyle.Normal;
        }

        _keyboard = TouchScreenKeyboard.Open(((iGUITextfield)caller).value, TouchScreenKeyboardType.ASCIICapable, false, false, false, false);
    }

    private void HandleChatBlurred(iGUI.iGUIElement caller)
    {
        CloseKeyboard();
        // Trailing whitespace is dropped on blur, so a message of only spaces becomes empty and
        // HandleChatEnter ignores it.
        Elements.ChatTextfield.value = Elements.ChatTextfield.value.TrimEnd();
    }

    private void HandleChatEnter(iGUI.iGUIElement caller)
    {
        // Empty text and the untouched placeholder are not sent.
        if (string.IsNullOrEmpty(Elements.ChatTextfield.value) || Elements.ChatTextfield.value == _localizationManager.Localize(GUILD_CHAT_TEXTFIELD_HELPER_STRING))
            return;

        // Input stays blocked until the service call completes, whether it succeeded or not, since
        // UnblockInput runs on Completed.
        AsyncBlockInput(null, BusyOverlay.BusyOverlayMode.darkenedScreen, 0f, "CLICKCATCHER_WAIT").Invoke(null);

		_updateGuildMessagesService.Call(
			new ServiceActions
			{
				Succeeded = () => SendGuildChatSuccess(),
				Completed = () => UnblockInput()
			}, 
			new Protos.GuildMessagesRequest() {
				NewChatText = Elements.ChatTextfield.value,
                LastKnownMessageTime = _domain.GuildChatDO.LastMessageTimestamp
			}
		);
    }

    /// <summary>
    /// Runs only when the call itself succeeds; the guild response code stored on the domain then
    /// decides the outcome.
    /// </summary>
    private void SendGuildChatSuccess()
    {
        switch (_domain.LastGuildResponseCode)
        {
            case GuildResponseCode.SUCCESS:
                {
                    // On success the poll controller is told a poll was done by hand; the new
                    // message appears once the chat data changes and OnChatDOChanged redraws.
                    _guildChatPollController.ManuallyPolled();

                }
                break;

            case GuildResponseCode.NOT_IN_GUILD:
            case GuildResponseCode.GUILD_NOT_FOUND:
                {
                    // Losing guild membership invalidates the cached guild data and closes the
                    // popup once the error message is dismissed.
                    _domain.Player.GuildCacheTimestamp.InvalidateCache();
                    _messageManager.ShowGeneralErrorMessage(Destroy);
                }

                break;
            case GuildResponseCode.CHAT_MESSAGE_TOO_LONG:
                {
                    this.LogError("Server returned CHAT_MESSAGE_TOO_LONG when client believed message length to be acceptable");
                    _messageManager.ShowGeneralErrorMessage();
                }

                break;
            default:
                this.LogError("UpdateGuildMessagesService returned error: " + _domain.LastGuildResponseCode.ToString());
                _messageManager.ShowGeneralErrorMessage();
                break;

        }

        // The textfield is cleared after every response code, including errors, so failed text is
        // not kept for a retry.
        Elements.ChatTextfield.value = string.Empty;
    }

    /// <summary>
    /// Deactivates and drops the keyboard opened by HandleChatFocus; calling it with no keyboard
    /// open does nothing.
    /// </summary>
    void CloseKeyboard()
    {
        if (_keyboard != null)
        {
            _keyboard.active = false;
            _keyboard = null;
        }
    }

    private void OnApplications(iGUI.iGUIElement caller)
    {
        Hashtable props = new Hashtable();

        // The key alone carries the request; GuildHomePopupView is shown with it so it opens on
        // applications, then this popup closes.
        props.Add("go-to-applications", null);

        UIC.ShowView<GuildHomePopupView>(props, true);

        OnClose(null);
    }
    
    private enum DISPLAY_STATE
    {
        CHAT,
        EVENT_LOG
    }
    
    /// <summary>
    /// Returning true marks the back press as handled after closing the popup.
    /// </summary>
    public override bool OnBackPressed()
    {
        OnClose(null);
        return true;
    }
}
