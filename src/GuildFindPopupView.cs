/*
 * Shows a guild-finding popup that lists guilds in one of three modes: recommended guilds,
 * name-search results, or the player's own pending application. Loading waits for a pooled
 * list-row prefab before it reports that the view is ready. Once the view is shown, it requests
 * recommended guilds only if the cached list is stale, and otherwise builds the list from domain
 * data. Each mode switch goes through ChangeDisplayState for titles and buttons, then through
 * PopulateGuildList, which rebuilds rows from the pool and tracks them so they can be returned on
 * the next rebuild or on hide. Service calls block input until they complete.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GuildFindPopupView : PopupView
{
	/// <summary>
	/// Prefab name given to SetPrefab in UIC_Initialize; most of the string constants that follow
	/// are keys passed to the localization manager.
	/// </summary>
	private const string GUILD_FIND_POPUP = "GuildFindV";
	private const string GUILD_FIND_TITLE = "GUILD_FIND_TITLE";
	private const string GUILD_FIND_TOP_LEFT_TITLE_STRING = "GUILD_FIND_TOP_LEFT_TITLE";
	private const string GUILD_FIND_TOP_LEFT_BODY_STRING = "GUILD_FIND_TOP_LEFT_BODY";
	private const string GUILD_FIND_TOP_RIGHT_TITLE_STRING = "GUILD_FIND_TOP_RIGHT_TITLE";
	private const string GUILD_FIND_SEARCH_BUTTON_STRING = "GUILD_FIND_SEARCH_BUTTON";
	private const string GUILD_FIND_RECOMMENDED_GUILDS_STRING = "GUILD_FIND_RECOMMENDED_GUILDS";
	private const string GUILD_FIND_SEARCH_RESULTS_STRING = "GUILD_FIND_SEARCH_RESULTS";
	private const string GUILD_FIND_APPLICATIONS_STRING = "GUILD_FIND_SEARCH_APPLICATIONS";
	private const string GUILD_FIND_GUILD_EMBLEM_STRING = "GUILD_FIND_GUILD_EMBLEM";
	private const string GUILD_FIND_GUILD_NAME_STRING = "GUILD_FIND_GUILD_NAME";
	private const string GUILD_FIND_GUILD_MINIMUM_LEVEL_STRING = "GUILD_FIND_GUILD_MINIMUM_LEVEL";
	private const string GUILD_FIND_GUILD_STATUS_STRING = "GUILD_FIND_GUILD_STATUS";
	private const string GUILD_FIND_GUILD_LANGUAGE_STRING = "GUILD_FIND_GUILD_LANGUAGE";
	private const string GUILD_FIND_APPLICATIONS_BUTTON_STRING = "GUILD_FIND_APPLICATIONS_BUTTON";
	private const string GUILD_FIND_CREATE_GUILD_STRING = "GUILD_FIND_CREATE_GUILD";
	private const string GUILD_FIND_NO_RESULTS_TOP_STRING = "GUILD_FIND_NO_RESULTS_TOP";
	private const string GUILD_FIND_NO_RESULTS_BOTTOM_STRING = "GUILD_FIND_NO_RESULTS_BOTTOM";
	private const string GUILD_FIND_CANCEL_REQUEST_STRING = "GUILD_FIND_CANCEL_REQUEST";
	private const string GUILD_CANCEL_CONFIRMATION_TITLE_STRING = "GUILD_CANCEL_CONFIRMATION_TITLE";
	private const string GUILD_CANCEL_CONFIRMATION_MESSAGE_STRING = "GUILD_CANCEL_CONFIRMATION_MESSAGE";
	private const string GUILD_MEMBER_PENDING_STRING = "GUILD_MEMBER_PENDING";
	private const string ERROR_CREATE_WITH_APPLICATION_TITLE_STRING = "ERROR_CREATE_WITH_APPLICATION_TITLE";
	private const string ERROR_CREATE_WITH_APPLICATION_MESSAGE_STRING = "ERROR_CREATE_WITH_APPLICATION_MESSAGE";
	private const string GUILD_FIND_INSTRUCTIONAL_STRING = "GUILD_FIND_INSTRUCTIONAL";
	/// <summary>
	/// Set only inside the CreateSmartObjectPool callback, so it stays null until the pool is
	/// delivered; PopulateGuildList, Clean and CleanGuildListItems all read it.
	/// </summary>
	private SmartObjectPool _guildListSmartObjectPool;
	private const string GUILD_LIST_ITEM_SMART = "GuildListItemSmart";
	[Inject] private GetRecommendedGuildsService _getRecommendedGuildsService;
	[Inject] private GetGuildByNameService _getGuildByNameService;
	[Inject] private LeaveGuildService _leaveGuildService;
	[Inject] private GuildHelper _guildHelper;

	/// <summary>
	/// Every row taken from the pool in PopulateGuildList is recorded here so CleanGuildListItems
	/// can shut it down and return it; the list is emptied after each clean.
	/// </summary>
	List<GameObject> _guildListElementsToClean = new List<GameObject>();
	/// <summary>
	/// Holds back SmartObjectPoolsLoaded until SmartObjectPoolReady has been reported as called.
	/// </summary>
	readonly Waiter _smartObjectPoolsWaiter = new Waiter();
	/// <summary>
	/// Load callback kept from UIC_LoadUIResources so that completion is reported only after the
	/// pool exists.
	/// </summary>
	UIC_Callback _savedCallback;

	/// <summary>
	/// Current list mode; it selects the source list in PopulateGuildList and decides what
	/// OnBackPressed does.
	/// </summary>
	DISPLAY_STATE _displayState;

	private enum DISPLAY_STATE
	{
		RECOMMENDED_GUILDS,
		SEARCH_RESULTS,
		APPLICATIONS
	}

	/// <summary>
	/// Cast of the base element set to this popup's elements; a null _elements gives null.
	/// </summary>
	GuildFindPopupElements Elements
	{
		get { return (GuildFindPopupElements)_elements; }
	}

	public override bool
	UIC_Initialize(UIC_Callback callback)
	{
		SetPrefab(GUILD_FIND_POPUP);

		return base.UIC_Initialize(callback);
	}

	public override bool
	UIC_Destroy(UIC_Callback callback)
	{
		return base.UIC_Destroy(callback);
	}

	public override void
	UIC_OnReadyToShow()
	{
		base.UIC_OnReadyToShow();

		if (Elements == null)
		{
			this.LogError ("Elements is null");
		}
		else if (Elements.CloseButton == null)
		{
			this.LogError ("Close Button is null");
		}
		else 
		{
			Elements.CloseButton.clickUpCallback = OnClose;
		}

		// BackButton and BackButton2 share OnBack; ChangeDisplayState shows BackButton only in
		// applications mode and BackButton2 only in search mode.
		Elements.FindGuildButton.clickUpCallback = OnGuildFind;
		Elements.CreateGuildButton.clickUpCallback = OnCreateGuild;
		Elements.EnabledApplicationsButton.clickUpCallback = OnApplications;
		Elements.BackButton.clickUpCallback 	   = OnBack;
		Elements.BackButton2.clickUpCallback 	   = OnBack;
		Elements.CancelRequestButton.clickUpCallback = OnCancelRequest;

		Elements.TitleLabel.label.text 			= _localizationManager.Localize(GUILD_FIND_TITLE);
		Elements.CreateGuildButton.label.text 	= _localizationManager.Localize(GUILD_FIND_CREATE_GUILD_STRING);

		Elements.TopLeftTitleLabel.label.text 		= _localizationManager.Localize(GUILD_FIND_TOP_LEFT_TITLE_STRING);
		Elements.TopLeftBodyLabel.label.text 		= _localizationManager.Localize(GUILD_FIND_TOP_LEFT_BODY_STRING);
		Elements.TopRightTitleLabel.label.text 		= _localizationManager.Localize(GUILD_FIND_TOP_RIGHT_TITLE_STRING);

		Elements.FindGuildButton.label.text = _localizationManager.Localize(GUILD_FIND_SEARCH_BUTTON_STRING);

		Elements.ListBoxTitleLabel.label.text 		= _localizationManager.Localize(GUILD_FIND_RECOMMENDED_GUILDS_STRING);
		Elements.GuildEmblemLabel.label.text 		= _localizationManager.Localize(GUILD_FIND_GUILD_EMBLEM_STRING);
		Elements.GuildNameLabel.label.text 			= _localizationManager.Localize(GUILD_FIND_GUILD_NAME_STRING);
		Elements.MinimumLevelLabel.label.text 		= _localizationManager.Localize(GUILD_FIND_GUILD_MINIMUM_LEVEL_STRING);
		Elements.StatusLabel.label.text 			= _localizationManager.Localize(GUILD_FIND_GUILD_STATUS_STRING);
		Elements.LanguageLabel.label.text 			= _localizationManager.Localize(GUILD_FIND_GUILD_LANGUAGE_STRING);

		Elements.FindGuildButton.label.text 			= _localizationManager.Localize(GUILD_FIND_SEARCH_BUTTON_STRING);
		Elements.EnabledApplicationsButton.label.text = _localizationManager.Localize(GUILD_FIND_APPLICATIONS_BUTTON_STRING);
		Elements.DisabledApplicationsButton.label.text = _localizationManager.Localize(GUILD_FIND_APPLICATIONS_BUTTON_STRING);

		Elements.NoResultsTopLabel.label.text 		= _localizationManager.Localize(GUILD_FIND_NO_RESULTS_TOP_STRING);
		Elements.NoResultsBottomLabel.label.text 	= _localizationManager.Localize(GUILD_FIND_NO_RESULTS_BOTTOM_STRING);

		Elements.CancelRequestButton.label.text		= _localizationManager.Localize(GUILD_FIND_CANCEL_REQUEST_STRING);

		Elements.InstructionalLabel.label.text		= _localizationManager.Localize(GUILD_FIND_INSTRUCTIONAL_STRING);

		// Applies the platform plugin's shared vertical scrollbar style to this view.
		Injector.Instance.Get<IPlatformSupportPlugin>().PrepareVerticalScrollbarCommonStyle(this);

		// Sets the recommended-mode title and buttons before any guild data arrives.
		ChangeDisplayState(DISPLAY_STATE.RECOMMENDED_GUILDS);

		// Defers the recommended-guild request to the callback that runs when the view is shown or
		// ready to show.
		UIC_SetOnShownOrReadyToShowCallback((a, b) => 
		{
			GetRecommendedGuilds();
		});
	}
	
	public override bool
	UIC_LoadUIResources(UIC_Callback callback = null)
	{
		// call base method now
		if (base.UIC_LoadUIResources() == false)
		{
			return false;
		}
		
		_savedCallback = callback;

		//create our guild list smartObjectPool once we can
		_smartObjectPoolsWaiter.Wait(SmartObjectPoolReady).OnFinished(SmartObjectPoolsLoaded);

		CreateSmartObjectPool(GUILD_LIST_ITEM_SMART, SmartObjectPoolReady);

		return true;
	}

	/// <summary>
	/// Reports successful loading to the saved callback, if one was given.
	/// </summary>
	private void SmartObjectPoolsLoaded()
	{
		if( _savedCallback != null)
		{
			_savedCallback(this, true);
		}
	}

	/// <summary>
	/// Stores the delivered pool in _guildListSmartObjectPool before running the ready callback, so
	/// that callback can rely on the field being set.
	/// </summary>
	public void CreateSmartObjectPool(string smartObjectResourceType, System.Action smartObjectPoolReadyCallback)
	{
		SmartObjectPool.GetOrCreateSmartObjectPool(smartObjectResourceType, (SmartObjectPool pool) =>
		{
			_guildListSmartObjectPool = pool;
			smartObjectPoolReadyCallback();
		});
	}

	private void SmartObjectPoolReady()
	{
		// Marks this method's wait as done, which lets the waiter run SmartObjectPoolsLoaded.
		_smartObjectPoolsWaiter.Called(SmartObjectPoolReady) ;
	}
	
	/// <summary>
	/// Passed to every row's Initialize as its last callback; it does nothing.
	/// </summary>
	void SmartElementCallback()
	{
	}

	public override bool
	UIC_Show(UIC_Callback callback = null)
	{
		return base.UIC_Show(callback);
	}

	public override void
	UIC_OnScrimClicked()
	{
		// Clicking the scrim behaves like the close button.
		OnClose(null);
	}
	
	public override void
	UIC_Update()
	{
	}

	public override void
	UIC_OnRevealed()
	{
		base.UIC_OnRevealed();

		// Re-enables the container only when this popup is the top-most view; UIC_OnOccluded
		// disables it while another view covers it.
		if(this == UIController.Instance.TopMostView(ViewType.Any, true, true))
		{
			Elements.GuildFindPopupContainer.setEnabled(true);
		}
	}
	
	public override void
	UIC_OnOccluded(IView occludedBy)
	{
		Elements.GuildFindPopupContainer.setEnabled(false);

		base.UIC_OnOccluded(occludedBy);
	}

	public override bool
	UIC_Hide(UIC_Callback callback)
	{
		// Returns the rows to the pool and empties the list before the base hide runs.
		Clean();

		return base.UIC_Hide(callback);
	}

	/// <summary>
	/// Exactly one of the two applications buttons is shown. The badge is fixed at "1" because
	/// applications mode lists only the player's single guild.
	/// </summary>
	private void ShowApplicationsButton()
	{
		bool isApplicant = _guildHelper.IsPlayerAGuildApplicant();
		Elements.EnabledApplicationsButton.enabled = isApplicant;
		Elements.DisabledApplicationsButton.enabled = !isApplicant;

		if(isApplicant)
		{
			Elements.ApplicationsBadgeContainer.enabled = true;
			Elements.ApplicationsBadgeLabel.label.text = "1";
		}
		else
		{
			Elements.ApplicationsBadgeContainer.enabled = false;
		}
	}

	/// <summary>
	/// Rebuilds the list for the current mode after returning the previous rows to the pool. Rows
	/// alternate their isAlt flag: the first is false, the second true, the third false, and so on.
	/// </summary>
	private void PopulateGuildList()
	{
		CleanGuildListItems();

		List<GuildDO> guildList;
		bool isPending = false;
		switch(_displayState)
		{
		case DISPLAY_STATE.RECOMMENDED_GUILDS:
		guildList = _domain.GuildListDO.RecommendedGuilds;
		break;

		case DISPLAY_STATE.SEARCH_RESULTS:
		guildList = _domain.GuildListDO.GuildSearchResults;
		break;

		case DISPLAY_STATE.APPLICATIONS:
		isPending = true;
		// The player's own guild stands for the guild applied to, and its status text is the
		// pending string rather than the guild's own status.
		guildList = new List<GuildDO> {_domain.Player.Guild};
		break;

		default:
		guildList = new List<GuildDO>();
		break;
		}

		// An empty recommended list shows the no-results container with its bottom label hidden;
		// an empty search shows both labels.
		if(guildList.Count == 0)
		{
			Elements.NoResultsContainer.enabled = true;
			Elements.NoResultsBottomLabel.enabled = (_displayState == DISPLAY_STATE.SEARCH_RESULTS);
		}
		else
		{
			Elements.NoResultsContainer.enabled = false;
			bool isAlt = false;
			foreach(GuildDO guild in guildList)
			{
				GameObject element = _guildListSmartObjectPool.GetElement();
				GuildListItemSmartElements elements
					= SmartObjectUtil.PushListItemWithAllocatedElement<GuildListItemSmartElements>(Elements.GuildList, element);

				string statusString = isPending ?  _localizationManager.Localize(GUILD_MEMBER_PENDING_STRING) :
					_localizationManager.Localize(GuildHelper.GetLocKeyForGuildStatus(guild.Status));
				string languageString = _localizationManager.Localize(LanguageUtil.GetLocKeyForLanguageType(guild.Language));
				// The emblem is fetched by the guild's Icon index. GuildCallback, passed as the
				// row's guild callback, opens that guild through ViewGuild.
				elements.Initialize(guild, _domain.GuildIconList.GetIconAtIndex(guild.Icon), statusString, languageString, isAlt, GuildCallback, SmartElementCallback);
				_guildListElementsToClean.Add(element);

				isAlt = !isAlt;
			}

			// Refreshes the layout after the rows are added, then scrolls back to the top.
			Elements.GuildList.refreshRect();
			Elements.GuildList.setScrollPosition(Vector2.zero);
		}
	}

	private void GuildCallback(GuildDO guildDO)
	{
		ViewGuild(guildDO);
	}

	/// <summary>
	/// Beyond returning the tracked rows, resets the whole pool and removes every child from the
	/// list; called from UIC_Hide.
	/// </summary>
	public void Clean()
	{
		CleanGuildListItems();
		_guildListSmartObjectPool.Reset();
		Elements.GuildList.removeAll();
	}

	/// <summary>
	/// Each tracked row is detached, shut down and returned to the pool. When nothing is tracked,
	/// only the empty list is cleared.
	/// </summary>
	public void CleanGuildListItems()
	{
		foreach (GameObject element in _guildListElementsToClean)
		{
			GuildListItemSmartElements elements = element.GetComponent<GuildListItemSmartElements>();
			elements.gameObject.transform.parent = null; //unparent this
			elements.Shutdown();
			_guildListSmartObjectPool.CleanElement(element);
		}
		_guildListElementsToClean.Clear();
	}

	private void OnClose(iGUI.iGUIElement caller)
	{
		AudioPoolSystem.Instance.PlayPopupCloseSound();
		Destroy();
	}

	/// <summary>
	/// Clears the old rows and switches to search mode before the request, so the search title and
	/// BackButton2 show while waiting; FindGuildSuccess then fills the list from
	/// GuildSearchResults.
	/// </summary>
	private void OnGuildFind(iGUI.iGUIElement caller)
	{
		CleanGuildListItems();
		ChangeDisplayState(DISPLAY_STATE.SEARCH_RESULTS);
		FindGuild(Elements.GuildNameTextfield.value);
	}
	
	/// <summary>
	/// An applicant must first confirm a message that names their current guild. Both paths end in
	/// OnCreateConfirm, which closes this popup and opens the create popup.
	/// </summary>
	private void OnCreateGuild(iGUI.iGUIElement caller)
	{
		AudioPoolSystem.Instance.PlayPopupCloseSound();
		if(_guildHelper.IsPlayerAGuildApplicant())
		{
			_messageManager.ShowConfirmMessage(_localizationManager.Localize(ERROR_CREATE_WITH_APPLICATION_TITLE_STRING),
				_localizationManager.LocalizeAndFormat(ERROR_CREATE_WITH_APPLICATION_MESSAGE_STRING, _domain.Player.Guild.Name),
				OnCreateConfirm);
		}
		else
		{
			OnCreateConfirm();
		}
	}

	private void OnCreateConfirm()
	{
		Destroy();
		UIC.ShowView<GuildCreatePopupView>();
	}

	/// <summary>
	/// Returns to recommended mode and rebuilds the list from the cached RecommendedGuilds, without
	/// a new request.
	/// </summary>
	private void OnBack(iGUI.iGUIElement caller)
	{
		ChangeDisplayState(DISPLAY_STATE.RECOMMENDED_GUILDS);
		PopulateGuildList();
	}

	private void OnApplications(iGUI.iGUIElement caller)
	{
		ChangeDisplayState(DISPLAY_STATE.APPLICATIONS);
		PopulateGuildList();
	}
	
	/// <summary>
	/// Asks for confirmation with the pending guild's name; confirming runs OnLeaveConfirm, which
	/// calls the leave service.
	/// </summary>
	private void OnCancelRequest(iGUI.iGUIElement caller)
	{
		_messageManager.ShowConfirmMessage(_localizationManager.Localize(GUILD_CANCEL_CONFIRMATION_TITLE_STRING),
		                                   _localizationManager.LocalizeAndFormat(GUILD_CANCEL_CONFIRMATION_MESSAGE_STRING, _domain.Player.Guild.Name),
		                                   OnLeaveConfirm);
	}

	private void OnLeaveConfirm()
	{
		// Input is blocked before the call. Completed unblocks it, and only Succeeded runs
		// LeaveSuccess.
		AsyncBlockInput(null)(null);
		_leaveGuildService.Call(new ServiceActions { Succeeded = LeaveSuccess, Completed = () => UnblockInput() });
	}

	/// <summary>
	/// Even after a successful call, the domain response code is checked. On SUCCESS the popup
	/// returns to recommended mode. Any other code is logged and shown as a guild error message
	/// with SoftReboot as its callback.
	/// </summary>
	private void LeaveSuccess()
	{
		if(_domain.LastGuildResponseCode == GuildResponseCode.SUCCESS)
		{
			ChangeDisplayState(DISPLAY_STATE.RECOMMENDED_GUILDS);
			PopulateGuildList();
		}
		else
		{
			this.LogError ("LeaveGuildService (Cancel) returned error: " + _domain.LastGuildResponseCode);
			_messageManager.ShowGuildErrorMessage(_lifecycleController.SoftReboot);
		}
	}

	/// <summary>
	/// Sets the title, the instructional label, the applications, create, back and cancel buttons
	/// for the mode. It also hides the no-results container so an old empty state does not linger.
	/// It does not fill the list; callers run PopulateGuildList or a service call afterwards.
	/// </summary>
	private void ChangeDisplayState(DISPLAY_STATE newDisplayState)
	{
		_displayState = newDisplayState;
		Elements.NoResultsContainer.enabled = false;

		switch(newDisplayState)
		{
		case DISPLAY_STATE.RECOMMENDED_GUILDS:
			Elements.ListBoxTitleLabel.label.text = _localizationManager.Localize(GUILD_FIND_RECOMMENDED_GUILDS_STRING);
			Elements.InstructionalLabel.enabled = true;
			ShowApplicationsButton();
			Elements.CreateGuildButton.enabled = true;
			Elements.BackButton.enabled = false;
			Elements.BackButton2.enabled = false;
			Elements.CancelRequestButton.enabled = false;
		break;

		case DISPLAY_STATE.SEARCH_RESULTS:
			Elements.ListBoxTitleLabel.label.text = _localizationManager.Localize(GUILD_FIND_SEARCH_RESULTS_STRING);
			Elements.InstructionalLabel.enabled = true;
			ShowApplicationsButton();
			Elements.CreateGuildButton.enabled = true;
			Elements.BackButton.enabled = false;
			Elements.BackButton2.enabled = true;
			Elements.CancelRequestButton.enabled = false;
		break;

		case DISPLAY_STATE.APPLICATIONS:
			Elements.ListBoxTitleLabel.label.text = _localizationManager.Localize(GUILD_FIND_APPLICATIONS_STRING);
			Elements.InstructionalLabel.enabled = false;
			ShowApplicationsButton();
			Elements.CreateGuildButton.enabled = false;
			Elements.BackButton.enabled = true;
			Elements.BackButton2.enabled = false;
			Elements.CancelRequestButton.enabled = true;
		break;
		}
	}

	/// <summary>
	/// Closes this popup, then opens the guild home view with the chosen guild under the
	/// "other-guild" key.
	/// </summary>
	private void ViewGuild(GuildDO guildDO)
	{
		AudioPoolSystem.Instance.PlayPopupCloseSound();
		Destroy();
		Hashtable parameters = new Hashtable();
		parameters.Add("other-guild", guildDO);
		
		UIC.ShowView<GuildHomePopupView>(parameters);
	}

	/// <summary>
	/// From search or applications mode the back key returns to recommended mode; from recommended
	/// mode it closes the popup. It returns true in every case.
	/// </summary>
	public override bool OnBackPressed ()
	{
		if (_displayState == DISPLAY_STATE.APPLICATIONS || _displayState == DISPLAY_STATE.SEARCH_RESULTS)
		{
			OnBack(null);
		}
		else
		{
			OnClose(null);
		}
		return true;
	}

	/// <summary>
	/// Calls the service only when the cache timestamp is stale; otherwise it rebuilds from the
	/// cached RecommendedGuilds. Both branches return the old rows to the pool first.
	/// </summary>
	private void GetRecommendedGuilds()
	{
		if(_domain.GuildListDO.CacheTimestamp.IsCacheStale())
		{
			CleanGuildListItems();
			AsyncBlockInput(null)(null);
			_getRecommendedGuildsService.Call(new ServiceActions { Succeeded = RecommendedGuildsSuccess, Completed = () => UnblockInput() });
		}
		else
		{
			CleanGuildListItems();
			PopulateGuildList();
		}
	}

	/// <summary>
	/// On SUCCESS the list is rebuilt from the freshly stored recommendations; any other code is
	/// logged and shown as an error whose callback is SoftReboot.
	/// </summary>
	private void RecommendedGuildsSuccess()
	{
		if(_domain.LastGuildResponseCode == GuildResponseCode.SUCCESS)
		{
			PopulateGuildList();
		}
		else
		{
			this.LogError ("RecommendedGuildsService returned error: " + _domain.LastGuildResponseCode);
			_messageManager.ShowGuildErrorMessage(_lifecycleController.SoftReboot);
		}
	}

	/// <summary>
	/// Sends the text field's value as the guild name, with input blocked until the call completes.
	/// </summary>
	private void FindGuild(string guildName)
	{
		AsyncBlockInput(null)(null);
		_getGuildByNameService.Call(new ServiceActions { Succeeded = FindGuildSuccess, Completed = () => UnblockInput() }, new Protos.GetGuildByNameRequest
		                            { GuildName = guildName });
	}

	private void FindGuildSuccess()
	{
		PopulateGuildList();
	}
}
