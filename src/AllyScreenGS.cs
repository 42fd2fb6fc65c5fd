/*
 * Runs the allies popup. It lists allied players and pending requests in two tabs, lets the player
 * accept or remove allies, starts a PvP battle against an ally, and sends invitations by Facebook,
 * email or SMS, with an optional incentive reward. OnEnter gets the plugins, registers their
 * listeners, starts the view and loads the prefabs, and OnShow requests the ally list. A load
 * waiter collects view readiness, prefabs and ally data before OnLoadFinished builds the lists. A
 * show waiter then pairs that with the base OnShow before FadeIn reveals the view, and Unload
 * releases resources and removes the listeners.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Generic;

public class AllyScreenGS : GameState 
{
    /// <summary>
    /// Resolved from the injector on every access instead of being cached in a field.
    /// </summary>
    private static Domain Domain { get { return Injector.Instance.Get<Domain>(); } }

	/// <summary>
	/// Resource keys for the two list-row prefabs; LoadPrefabs requests both and PrefabsLoaded
	/// looks each one up by the same key.
	/// </summary>
	public static readonly string ALLY_REQUEST_LIST_SMART = "ui.AllyRequestListSmart";
 	public static readonly string ALLY_LIST_SMART = "ui.AllyListSmart";

	/// <summary>
	/// Localization keys; each is passed to LocalizeString and never shown raw.
	/// </summary>
	const string ALLY_BUTTON_LOC_STRING 						     = "ALLY_BUTTON";
	const string ALLY_REQUEST_BUTTON_LOC_STRING		     = "ALLY_REQUEST_BUTTON";
	const string ALLY_TITLE_LOC_STRING						       = "ALLY_TITLE";
	const string ALLY_NAME_LOC_STRING						       = "ALLY_NAME";
  const string ALLY_INVITE_CTA_WITH_INCENTIVES_LOC_STRING    = "ALLY_INVITE_CTA_WITH_INCENTIVES";
  const string ALLY_INVITE_CTA_WITHOUT_INCENTIVES_LOC_STRING = "ALLY_INVITE_CTA_WITHOUT_INCENTIVES";
  const string ALLY_INVITE_FACEBOOK_BUTTON_LOC_STRING        = "ALLY_INVITE_FACEBOOK_BUTTON";
  const string ALLY_INVITE_SMS_BUTTON_LOC_STRING             = "ALLY_INVITE_SMS_BUTTON";
  const string ALLY_INVITE_EMAIL_BUTTON_LOC_STRING           = "ALLY_INVITE_EMAIL_BUTTON";
  const string ALLY_INVITE_FACEBOOK_TITLE_TEXT_LOC_STRING    = "ALLY_INVITE_FACEBOOK_TITLE_TEXT";
  const string ALLY_INVITE_FACEBOOK_MESSAGE_TEXT_LOC_STRING  = "ALLY_INVITE_FACEBOOK_MESSAGE_TEXT";
  const string ALLY_INVITE_EMAIL_TITLE_TEXT_LOC_STRING       = "ALLY_INVITE_EMAIL_TITLE_TEXT";
  const string ALLY_INVITE_EMAIL_MESSAGE_TEXT_LOC_STRING     = "ALLY_INVITE_EMAIL_MESSAGE_TEXT";
  const string ALLY_INVITE_SMS_MESSAGE_TEXT_LOC_STRING       = "ALLY_INVITE_SMS_MESSAGE_TEXT";
  const string ALLY_INVITE_CONFIRM_TITLE_TEXT_LOC_STRING     = "ALLY_INVITE_CONFIRM_TITLE_TEXT";
  const string ALLY_INVITE_CONFIRM_MESSAGE_TEXT_LOC_STRING   = "ALLY_INVITE_CONFIRM_MESSAGE_TEXT";
  /// <summary>
  /// Query-string prefix that HandleFacebookInvitationCompleted takes as proof that an app request
  /// was sent.
  /// </summary>
  const string ALLY_INVITE_FACEBOOK_REQUEST_PARAM            = "request";
  /// <summary>
  /// Elements are read first in ViewReady, which OnEnter passes to Startup as its ready callback.
  /// </summary>
  readonly View<AllyScreenElements> _view = new View<AllyScreenElements>();

	/// <summary>
	/// Ally id of the battle target, kept between OnBattleButtonClicked and the asynchronous
	/// EnemyPlayerCallback.
	/// </summary>
	string _selectedPlayerId = string.Empty;

	/// <summary>
	/// Assigned in PrefabsLoaded; GenerateList clones these for each row, so it can only run after
	/// loading finishes.
	/// </summary>
	UnityEngine.Object _allyListSmartItemPrefab = null;
	UnityEngine.Object _allyRequestSmartPrefab = null;

	/// <summary>
	/// Owns the loaded prefabs until Unload calls ReleaseAll.
	/// </summary>
	ResourceCollection _resources = null;

  /// <summary>
  /// Handle on the incentive icon texture, kept so that Unload can release it.
  /// </summary>
  ResourceHandle _inviteIncentive = null;
  /// <summary>
  /// Invite channel of the last click, sent with DoShareIncentive and reset to SHARE_UNKNOWN once
  /// the share completes, fails or is cancelled.
  /// </summary>
  Protos.ShareType _clickedIncentiveShareType = Protos.ShareType.SHARE_UNKNOWN;

	/// <summary>
	/// Uri.Query keeps its leading '?', so "?request=12&amp;to=34" splits into "", "request=12" and
	/// "to=34".
	/// </summary>
	static readonly char[] FACEBOOK_DIALOG_RESULT_URI_SPLIT_CHARS = { '?', '&' };

	/// <summary>
	/// _loadWaiter gates list building on three inputs; _showWaiter gates the fade-in on load
	/// completion plus the base OnShow.
	/// </summary>
	readonly Waiter _loadWaiter = new Waiter();
	readonly Waiter _showWaiter = new Waiter();

	/// <summary>
	/// Ally chosen for removal, held here because the confirm callback takes no arguments.
	/// </summary>
	AllyDO _allyAwaitingConfirm = null;

	/// <summary>
	/// Both plugins are fetched in OnEnter and set to null in Unload; ViewReady reads
	/// _emailAndSmsPlugin, so OnEnter assigns it before Startup.
	/// </summary>
	IFacebookPlugin _facebookPlugin;

	IEmailAndSmsPlugin _emailAndSmsPlugin;

	/// <summary>
	/// Initialized stays false until OnLoadFinished has built the lists.
	/// </summary>
	public AllyScreenGS ()
	{
		Initialized = false;	
		// OnLoadFinished runs once ViewReady, LoadPrefabs and AllyListDataReceived have each
		// reported through Called.
		_loadWaiter.Wait (ViewReady).Wait (LoadPrefabs).Wait (AllyListDataReceived).OnFinished(OnLoadFinished);
		// FadeIn runs after OnLoadFinished and the show step have both reported.
		_showWaiter.Wait(OnLoadFinished).Wait(base.OnShow).OnFinished(this.FadeIn);
	}
	
	void ViewReady()
	{
		// Kept hidden until FadeIn enables it, so half-filled content is not shown.
		_view.Enabled = false;

		// Ally tab is the default; the null caller suppresses the tab sound.
		OnAllyListTabHit ();
		
		// Provisional counts from the current list items; GenerateList later overwrites both
		// labels with the real totals.
		_view.Elements.AllyListButton.label.text = LocalizationManager.Instance.LocalizeString(ALLY_BUTTON_LOC_STRING) + " (" + _view.Elements.MainListBox.itemCount + ")";
		
		Debug.Log (_view.Elements.AllyRequestButton + " " + _view.Elements.AllyRequestList);
		_view.Elements.AllyRequestButton.label.text = LocalizationManager.Instance.LocalizeString(ALLY_REQUEST_BUTTON_LOC_STRING) + " (" + _view.Elements.AllyRequestList.itemCount + ")";

		_view.Elements.AllyListButton.clickUpCallback = OnAllyListTabHit;
		_view.Elements.AllyRequestButton.clickUpCallback = OnAllyRequestTabHit;
		_view.Elements.CloseButton.clickUpCallback = Back;

		_view.Elements.TitleLabel.label.text = LocalizationManager.Instance.LocalizeString(ALLY_TITLE_LOC_STRING);
		_view.Elements.TitleNameLabel.label.text = LocalizationManager.Instance.LocalizeString(ALLY_NAME_LOC_STRING);

    // Intentionally using setEnabled instead of enabled to avoid dirtying the gui since we don't display these elements initially
    _view.Elements.InviteRewardContainer.setEnabled(false);
    _view.Elements.InviteCTALabel.setEnabled(false);
    _view.Elements.InviteIncentiveCTALabel.setEnabled(false);
    // Only the first incentive entry is shown. Its key is cast to a currency and its value is the
    // amount, so an entry with value 50 turns "[amount]" into "50".
    if (Domain.Player.ViralIncentives != null && Domain.Player.ViralIncentives.Count > 0)
    {
      if (Domain.Player.ViralIncentives.Count > 1)
      {
        Debug.LogWarning("There are " + Domain.Player.ViralIncentives.Count + "incentives available but we can only show 1 here.");
      }
      // Count > 0 was checked, so MoveNext lands on an element and Current is valid.
      var enumerator = Domain.Player.ViralIncentives.GetEnumerator();
      enumerator.MoveNext();
      KeyValuePair<int, int> currentIncentive = enumerator.Current;
      var incentiveType = (CurrencyEnum)currentIncentive.Key;
      var incentiveAmount = currentIncentive.Value;

      // The icon loads asynchronously, so the incentive label and reward container are enabled
      // only on success; on failure both stay hidden and the plain CTA stays disabled too.
      ResourceCache.Instance.GetResource(CurrencyEnumHelper.GetIconFromEnum(incentiveType),
        /* success */ (handle, extraPayload) =>
        {
          // Stored so that Unload can release the texture.
          _inviteIncentive = handle;
          _view.Elements.InviteRewardImage.image = handle.Get() as Texture2D;

          string text = LocalizationManager.Instance.LocalizeString(ALLY_INVITE_CTA_WITH_INCENTIVES_LOC_STRING);
          _view.Elements.InviteIncentiveCTALabel.label.text = text.Replace("[amount]", incentiveAmount.ToString());
          _view.Elements.InviteIncentiveCTALabel.setEnabled(true);

          _view.Elements.InviteRewardContainer.setEnabled(true);
        },
        /* progress */ null,
        /* fail */ (error, extraPayload) =>
        {
          Debug.LogError("Couldn't get incentive reward texture " + error);
        }, /* extraPayload */ null, /* displayplaceholder */ true);
    }
    else
    {
      _view.Elements.InviteCTALabel.label.text = LocalizationManager.Instance.LocalizeString(ALLY_INVITE_CTA_WITHOUT_INCENTIVES_LOC_STRING);
      _view.Elements.InviteCTALabel.setEnabled(true);
    }

    _view.Elements.InviteFacebookButton.label.text = LocalizationManager.Instance.LocalizeString(ALLY_INVITE_FACEBOOK_BUTTON_LOC_STRING);
    _view.Elements.InviteEmailButton.label.text = LocalizationManager.Instance.LocalizeString(ALLY_INVITE_EMAIL_BUTTON_LOC_STRING);
    _view.Elements.InviteSMSButton.label.text = LocalizationManager.Instance.LocalizeString(ALLY_INVITE_SMS_BUTTON_LOC_STRING);
    _view.Elements.InviteFacebookButton.clickUpCallback = OnInviteButtonClicked;
    _view.Elements.InviteEmailButton.clickUpCallback = OnInviteButtonClicked;
    _view.Elements.InviteSMSButton.clickUpCallback = OnInviteButtonClicked;
    // Passive buttons are greyed out: Facebook for guest accounts, email or SMS when the device
    // cannot send them.
    _view.Elements.InviteFacebookButton.passive = Domain.Authentication.IsGuest;
    _view.Elements.InviteEmailButton.passive = !_emailAndSmsPlugin.CanSendEmail();
    _view.Elements.InviteSMSButton.passive = !_emailAndSmsPlugin.CanSendTextMessages();

    // A click outside the popup closes it like the close button.
    _view.Elements.ClickCatcher.clickCallback = this.Back;

		// Reported last, after every element is configured.
		_loadWaiter.Called(ViewReady);
		GlobalUi.Instance.Top.HomeButtonActive = true;
	}
	
	/// <summary>
	/// Requests both prefabs in one batch. On failure only an error is logged, and LoadPrefabs is
	/// never reported to the load waiter.
	/// </summary>
	void LoadPrefabs ()
	{
		// Load resources
		ResourceCache .Instance.GetResources(
			// resources to load
			new List<string>{ALLY_REQUEST_LIST_SMART, ALLY_LIST_SMART},
			// success
			PrefabsLoaded, 
			// progress
			null, 
			// fail
			(resError, payload) =>
			{
				Debug.LogError("Could not load ally screen assets for pve map! Quit!");
			},
			null
		);
	}

	/// <summary>
	/// Each resource is cast to GameObject; the collection is kept so its handles can be released
	/// in Unload.
	/// </summary>
	void PrefabsLoaded(ResourceCollection resCollection, List<object> payload)
	{
		_resources = resCollection;
		_allyRequestSmartPrefab = (GameObject)_resources.GetFirst(ALLY_REQUEST_LIST_SMART).Get();
		_allyListSmartItemPrefab = (GameObject)_resources.GetFirst(ALLY_LIST_SMART).Get();
		
		_loadWaiter.Called (LoadPrefabs);
	}

	/// <summary>
	/// Success callback of GetAllyList in OnShow; the list itself is read later from
	/// Domain.AllyList by GenerateList.
	/// </summary>
	void AllyListDataReceived ()
	{
		_loadWaiter.Called (AllyListDataReceived);
	}
	
	void OnLoadFinished()
	{
		// Re-arms the load waiter with the same three inputs for the next round.
		_loadWaiter.Wait (ViewReady).Wait (LoadPrefabs).Wait (AllyListDataReceived).OnFinished(OnLoadFinished);
		
		// Safe to build here because both prefabs and the ally data have arrived.
		GenerateList ();
		Initialized = true;	
		Profile.EndProfile(GetType().Name);
		// Half of the show waiter's condition; FadeIn also needs the show step.
		_showWaiter.Called(OnLoadFinished);
	}
	
	/// <summary>
	/// Plugins must be set before Startup, because ViewReady queries _emailAndSmsPlugin. A saved
	/// email draft is routed to the cancel handler, so it earns no incentive.
	/// </summary>
	public override void OnEnter ()
	{
		_facebookPlugin = FacebookPluginFactory.GetPlugin();
		_emailAndSmsPlugin = EmailAndSmsPluginFactory.GetPlugin();
		_emailAndSmsPlugin.RegisterEmailSentEventListener(HandleInvitationSuccessNoResult);
		_emailAndSmsPlugin.RegisterEmailFailedEventListener(HandleInvitationCancelledOrFailedNoResult);
		_emailAndSmsPlugin.RegisterEmailCancelledEventListener(HandleInvitationCancelledOrFailedNoResult);
		_emailAndSmsPlugin.RegisterEmailSavedEventListener(HandleInvitationCancelledOrFailedNoResult);

		_emailAndSmsPlugin.RegisterTextMessageSentEventListener(HandleInvitationSuccessNoResult);
		_emailAndSmsPlugin.RegisterTextMessageCancelledEventListener(HandleInvitationCancelledOrFailedNoResult);
		_emailAndSmsPlugin.RegisterTextMessageFailedEventListener(HandleInvitationCancelledOrFailedNoResult);

    // Facebook completions pass through URL parsing; dialog failures go straight to the cancel
    // handler.
    _facebookPlugin.ListenForDialogCompletedEvent(HandleFacebookInvitationCompleted);
    _facebookPlugin.ListenForDialogFailedEvent(HandleInvitationCancelledOrFailed);

		_view.Startup("AllyScreenV", ViewReady, false);

		// Darkened wait screen that FadeIn or GetAllyListFailed clears.
		ClickCatcher.Instance.ShowWaitMessage(ClickCatcher.ClickCatcherState.darkenedScreen);

		LoadPrefabs ();
	}

	/// <summary>
	/// The ally request goes out before the show step is reported; its success feeds the load
	/// waiter, not the show waiter.
	/// </summary>
	public override void OnShow()
	{
		Services.GetAllyList(new ServiceActions { Succeeded = AllyListDataReceived, Failed = GetAllyListFailed });
		_showWaiter.Called(OnShow);
	}
	
	/// <summary>
	/// Re-arms the show waiter, then reveals the view and clears the darkened wait message from
	/// OnEnter.
	/// </summary>
	void FadeIn()
	{
    Debug.Log("fade in");
		_showWaiter.Wait(OnLoadFinished).Wait(base.OnShow).OnFinished(this.FadeIn);
	
		_view.Enabled = true;

		ClickCatcher.Instance.ClearWaitMessage();
	}
	
	/// <summary>
	/// Unload runs only after the view has faded out.
	/// </summary>
	public override void OnExit()
	{		
		Transition.FadeOut(this, _view.FadeOut, Unload, Fade.Screen);
	}
	
	/// <summary>
	/// Undoes OnEnter: frees resources and the texture, empties both lists, shuts the view and
	/// removes every listener registered there.
	/// </summary>
	void Unload()
	{
		Initialized = false;

		if (_resources != null)
		{
			_resources.ReleaseAll();
			_resources = null;
		}

    if (_inviteIncentive != null)
    {
      _inviteIncentive.Release();
      _inviteIncentive = null;
    }

		_view.Elements.MainListBox.removeAll ();
		_view.Elements.AllyRequestList.removeAll ();

    _view.Enabled = false; // this is required for the GuiController to refresh its cache of how many visible screens there are.
    _view.Shutdown();

		_emailAndSmsPlugin.DeregisterEmailSentEventListener(HandleInvitationSuccessNoResult);
		_emailAndSmsPlugin.DeregisterEmailFailedEventListener(HandleInvitationCancelledOrFailedNoResult);
		_emailAndSmsPlugin.DeregisterEmailCancelledEventListener(HandleInvitationCancelledOrFailedNoResult);
		_emailAndSmsPlugin.DeregisterEmailSavedEventListener(HandleInvitationCancelledOrFailedNoResult);
		_emailAndSmsPlugin.DeregisterTextMessageSentEventListener(HandleInvitationSuccessNoResult);
		_emailAndSmsPlugin.DeregisterTextMessageCancelledEventListener(HandleInvitationCancelledOrFailedNoResult);
		_emailAndSmsPlugin.DeregisterTextMessageFailedEventListener(HandleInvitationCancelledOrFailedNoResult);
    _facebookPlugin.RemoveListenerForDialogCompletedEvent(HandleFacebookInvitationCompleted);
    _facebookPlugin.RemoveListenerForDialogFailedEvent(HandleInvitationCancelledOrFailed);

		_facebookPlugin = null;
		_emailAndSmsPlugin = null;

	}
	
	/// <summary>
	/// Shuts the view down without releasing resources or listeners, which stays Unload's job.
	/// </summary>
	public override void OnShutdown()
	{
		_view.Shutdown();
	}

	/// <summary>
	/// A null caller means a call from code, so the sound plays only when a user switches away from
	/// the other tab.
	/// </summary>
	void OnAllyListTabHit(iGUI.iGUIElement caller = null)
	{
		if (caller != null && !_view.Elements.AllyTabContents.enabled)
		{
			AudioPoolSystem.Instance.PlayUITabSound();
		}

		(_view.Elements.AllyTabContents).enabled = true;
		(_view.Elements.AllyRequestTabContents).enabled = false;
		
		_view.Elements.AllyListButton.setColor(Color.white);
		_view.Elements.AllyRequestButton.setColor(Color.gray);
		
		// The background scale is 1 on the ally tab and -1 on the request tab, mirroring it
		// horizontally toward the active tab.
		_view.Elements.TabsBackground.setScale(new Vector2(1, 1));
	}

	void OnAllyRequestTabHit(iGUI.iGUIElement caller = null)
	{
		if (caller != null && !_view.Elements.AllyRequestTabContents.enabled)
		{
			AudioPoolSystem.Instance.PlayUITabSound();
		}
		
		(_view.Elements.AllyTabContents).enabled = false;
		(_view.Elements.AllyRequestTabContents).enabled = true;

		_view.Elements.AllyRequestButton.setColor(Color.white);
		_view.Elements.AllyListButton.setColor(Color.gray);

		_view.Elements.TabsBackground.setScale(new Vector2(-1, 1));
	}
	
	/// <summary>
	/// Hides the popup and, if the main screen is the active state, refreshes its ally badge.
	/// </summary>
	void Back(iGUI.iGUIElement caller = null)
	{
		AudioPoolSystem.Instance.PlayPopupCloseSound();
		_view.Enabled = false;
		MainScreenGS state = StateController.Instance.ActiveState as MainScreenGS;
		if (state != null)
		{
			state.UpdateAllyBadge();
		}
		PopupManager.Instance.Hide(true);
	}

	/// <summary>
	/// Rebuilds both lists from Domain.AllyList. ALLIED rows go in first and REQUEST_SENT rows are
	/// appended after them, while REQUEST_RECEIVED rows go to the request list. With 3 allied, 2
	/// sent and 1 received, the labels read "(5/max)" and "(1)".
	/// </summary>
	void GenerateList()
	{
		_view.Elements.MainListBox.removeAll ();
		_view.Elements.MainListBox.scrollPosition = Vector2.zero;
		_view.Elements.AllyRequestList.removeAll ();
		_view.Elements.AllyRequestList.scrollPosition = Vector2.zero;

		int allyNumber = 0;
		int requestNumber = 0;
		List<AllyDO> _pendingList = new List<AllyDO> ();
		// Read once per rebuild; while the list is full, accept buttons show the warning instead
		// of calling the service.
		bool isListFull = Domain.AllyList.IsListFull ();
		foreach (AllyDO ally in Domain.AllyList.Allies) 
		{
			switch (ally.AllyStatus)
			{
			case AllyStatus.ALLIED:
				AllyListSmartElements e = SmartObjectUtil.PushListItemSilent<AllyListSmartElements>(_view.Elements.MainListBox, _allyListSmartItemPrefab);
				e.NameLabel.label.text = ally.AllyName;
				e.BattleButton.clickUpCallback = OnBattleButtonClicked;
				// The battle button carries the id string and the remove button the AllyDO; each
				// handler casts userData to its own type.
				e.BattleButton.userData = ally.AllyId;
				e.PendingLabel.enabled = false;
				e.RemoveButton.clickUpCallback = OnRemoveAllyRequest;
				e.RemoveButton.userData = ally;
				allyNumber ++;
				break;
			case AllyStatus.REQUEST_SENT:
				_pendingList.Add (ally);
				allyNumber ++;
				break;
			case AllyStatus.REQUEST_RECEIVED:
				AllyRequestListSmartElements ee = SmartObjectUtil.PushListItemSilent<AllyRequestListSmartElements>(_view.Elements.AllyRequestList, _allyRequestSmartPrefab);
				ee.DescriptionLabel.label.text = ally.AllyName;
				if(isListFull)
				{
					ee.AcceptButton.clickUpCallback = ListFullWarning;
				}
				else
				{
					ee.AcceptButton.clickUpCallback = OnAcceptAllyRequest;
				}
				ee.AcceptButton.userData = ally;
				ee.RejectButton.clickUpCallback = OnRemoveAllyRequest;
				ee.RejectButton.userData = ally;
				requestNumber ++;
				break;
			}
		}
		// Pending rows cannot start battles, and their remove button shows the cancel wording
		// because their status is REQUEST_SENT.
		foreach (AllyDO pendingAlly in _pendingList) {
			AllyListSmartElements e = SmartObjectUtil.PushListItemSilent<AllyListSmartElements>(_view.Elements.MainListBox, _allyListSmartItemPrefab);
			e.NameLabel.label.text = pendingAlly.AllyName;
			e.BattleButton.enabled = false;
			e.RemoveButton.clickUpCallback = OnRemoveAllyRequest;
			e.RemoveButton.userData = pendingAlly;
			e.PendingLabel.label.text = LocalizationManager.Instance.LocalizeString("ALLY_PENDING");
		}
		// Layout is refreshed one frame later, after the rows pushed silently above exist.
		SmartObjectUtil.RefreshRectAfterOneFrame (_view.Elements.MainListBox);
		SmartObjectUtil.RefreshRectAfterOneFrame (_view.Elements.AllyRequestList);
		_view.Elements.AllyListButton.label.text = LocalizationManager.Instance.LocalizeString(ALLY_BUTTON_LOC_STRING) + " (" + allyNumber + "/" + Domain.AllyList.MaxSize +")";
		_view.Elements.AllyRequestButton.label.text = LocalizationManager.Instance.LocalizeString(ALLY_REQUEST_BUTTON_LOC_STRING) + " (" + requestNumber + ")";
	}

	public void ListFullWarning(iGUI.iGUIElement element)
	{
		MessageManager.Instance.ShowMessage(LocalizationManager.Instance.LocalizeString("ALLY_LIST_FULL_WARNING_TITLE"), 
		                                    LocalizationManager.Instance.LocalizeString("ALLY_LIST_FULL_WARNING_MESSAGE"), 
		                                    null);
	}

	/// <summary>
	/// Expects an AllyDO in userData; on success the list is rebuilt.
	/// </summary>
	public void OnResendAllyRequest(iGUI.iGUIElement element)
	{
		AllyDO ally = element.userData as AllyDO;
		ClickCatcher.Instance.ShowWaitMessage(ClickCatcher.ClickCatcherState.enabledInvisible);
		Services.RequestAlly (new ServiceActions{Succeeded = AllyResendSuccess, Failed = AllyResendFailed}, new Protos.AllyChangeRequest{AllyId = ally.AllyId});
	}

	public void OnAcceptAllyRequest(iGUI.iGUIElement element)
	{
		AllyDO ally = element.userData as AllyDO;
		ClickCatcher.Instance.ShowWaitMessage(ClickCatcher.ClickCatcherState.enabledInvisible);
		Services.ApproveAlly (new ServiceActions{Succeeded = AllyApproveSuccess, Failed = AllyApproveFailed}, new Protos.AllyChangeRequest{AllyId = ally.AllyId});
	}

	/// <summary>
	/// Serves allied rows, pending rows and rejected requests. The cancel texts replace the remove
	/// texts only for REQUEST_SENT, and only YES leads to OnRemoveAllyConfirm.
	/// </summary>
	public void OnRemoveAllyRequest(iGUI.iGUIElement element)
	{
		_allyAwaitingConfirm = element.userData as AllyDO;
		string titleTxt = LocalizationManager.Instance.LocalizeString("ALLY_REMOVE_TITLE");
		string bodyTxt = LocalizationManager.Instance.LocalizeString("ALLY_REMOVE_BODY");
		if (_allyAwaitingConfirm.AllyStatus == AllyStatus.REQUEST_SENT) 
		{
			titleTxt = LocalizationManager.Instance.LocalizeString("ALLY_PEDING_CANCEL_TITLE");
			bodyTxt = LocalizationManager.Instance.LocalizeString("ALLY_PEDING_CANCEL_BODY");
		}
		AudioPoolSystem.Instance.PlayUIErrorSound();
		MessageManager.Instance.ShowConfirmMessage (titleTxt, 
		                                            bodyTxt, 
		                                            OnRemoveAllyConfirm, 
		                                            null, 
		                                            "CONFIRM_DIALOG_YES", 
		                                            "CONFIRM_DIALOG_NO");
	}
	/// <summary>
	/// Reads the ally stored by OnRemoveAllyRequest.
	/// </summary>
	public void OnRemoveAllyConfirm()
	{
		ClickCatcher.Instance.ShowWaitMessage(ClickCatcher.ClickCatcherState.enabledInvisible);
		Services.RemoveAlly (new ServiceActions{Succeeded = AllyRemoveSuccess, Failed = AllyRemoveFailed}, new Protos.AllyChangeRequest{AllyId = _allyAwaitingConfirm.AllyId});
	}

	/// <summary>
	/// The success handlers clear the invisible wait message and rebuild from Domain.AllyList.
	/// </summary>
	public void AllyResendSuccess()
	{
		ClickCatcher.Instance.ClearWaitMessage();
		GenerateList ();
	}

	/// <summary>
	/// The failure handlers only log and clear the wait message, which leaves the shown list
	/// unchanged.
	/// </summary>
	public void AllyResendFailed(string msg)
	{
		Debug.Log ("AllyResendFailed " + msg);
		ClickCatcher.Instance.ClearWaitMessage();
	}

	public void AllyApproveSuccess()
	{
		ClickCatcher.Instance.ClearWaitMessage();
		GenerateList();
	}

	public void AllyApproveFailed(string msg)
	{
		Debug.Log ("AllyApproveFailed " + msg);
		ClickCatcher.Instance.ClearWaitMessage();
	}

	/// <summary>
	/// Clears the darkened wait message; AllyListDataReceived is never reported, so the lists are
	/// not built.
	/// </summary>
	public void GetAllyListFailed(string msg)
	{
		Debug.Log ("GetAllyListFailed " + msg);
		ClickCatcher.Instance.ClearWaitMessage();
	}

	public void AllyRemoveSuccess()
	{
		ClickCatcher.Instance.ClearWaitMessage();
		GenerateList ();
	}

	public void AllyRemoveFailed(string msg)
	{
		Debug.Log ("AllyRemoveFailed " + msg);
		ClickCatcher.Instance.ClearWaitMessage();
	}

	/// <summary>
	/// Closes the popup before the lookup, then stores the ally id so EnemyPlayerCallback can hand
	/// it to matchmaking.
	/// </summary>
	public void OnBattleButtonClicked(iGUI.iGUIElement element)
	{
		ClickCatcher.Instance.ShowWaitMessage(ClickCatcher.ClickCatcherState.enabledInvisible);
		AudioPoolSystem.Instance.PlayPopupCloseSound();
		_view.Enabled = false;
		PopupManager.Instance.Hide(true);
		Hashtable args = new Hashtable();
		args.Add("battleMode", BattleMode.PVP);
		// The ally id is kept in a field so EnemyPlayerCallback can pass it to matchmaking. A
		// failure clears the wait message.
		_selectedPlayerId = element.userData as string;
		Services.GetEnemyPlayer(new ServiceActions {Succeeded = EnemyPlayerCallback, Failed = (string msg) => { Debug.Log ("GetEnemyPlayerFailed " + msg); ClickCatcher.Instance.ClearWaitMessage(); } }, new Protos.MatchMakingRequest { EnemyPlayerId = _selectedPlayerId });
	}

	/// <summary>
	/// Matchmaking gets the PvP mode and the id stored in _selectedPlayerId.
	/// </summary>
	public void EnemyPlayerCallback()
	{
		ClickCatcher.Instance.ClearWaitMessage();
		Hashtable args = new Hashtable();
		args.Add("battleMode", BattleMode.PVP);
		args.Add("opponentId", _selectedPlayerId);
		Transition.ToState<BattleMatchmakingScreenGS>(args);
	}
		
	/// <summary>
	/// The button is identified by reference. The share type is recorded before the dialog opens so
	/// HandleInvitationSuccess can send it, and the wait message stays until a plugin callback
	/// clears it.
	/// </summary>
	private void OnInviteButtonClicked(iGUI.iGUIElement caller)
	{
		AudioPoolSystem.Instance.PlayUIButtonClick();

		if (caller == _view.Elements.InviteFacebookButton)
		{
      _clickedIncentiveShareType = Protos.ShareType.SHARE_FACEBOOK;
			ClickCatcher.Instance.ShowWaitMessage(ClickCatcher.ClickCatcherState.enabledInvisible);
			_facebookPlugin.ShowAppRequestsDialog(   LocalizationManager.Instance.LocalizeString(ALLY_INVITE_FACEBOOK_TITLE_TEXT_LOC_STRING),
			                                         LocalizationManager.Instance.LocalizeString(ALLY_INVITE_FACEBOOK_MESSAGE_TEXT_LOC_STRING)
			                                         );
		}
		else if (caller == _view.Elements.InviteEmailButton)
		{
      _clickedIncentiveShareType = Protos.ShareType.SHARE_EMAIL;
			ClickCatcher.Instance.ShowWaitMessage(ClickCatcher.ClickCatcherState.enabledInvisible);
			_emailAndSmsPlugin.PresentEmailMessageDialog(
				LocalizationManager.Instance.LocalizeString(ALLY_INVITE_EMAIL_TITLE_TEXT_LOC_STRING),
				LocalizationManager.Instance.LocalizeString(ALLY_INVITE_EMAIL_MESSAGE_TEXT_LOC_STRING)
				); 
		}
		else if (caller == _view.Elements.InviteSMSButton)
		{
      _clickedIncentiveShareType = Protos.ShareType.SHARE_TEXT_MESSAGE;
			ClickCatcher.Instance.ShowWaitMessage(ClickCatcher.ClickCatcherState.enabledInvisible);
			_emailAndSmsPlugin.PresentTextMessageDialog(
				LocalizationManager.Instance.LocalizeString(ALLY_INVITE_SMS_MESSAGE_TEXT_LOC_STRING)
				);
		}
		else
		{
			Debug.LogWarning("unknown caller " + caller.gameObject.name);
		}
	}

	/// <summary>
	/// An empty result counts as failure. Otherwise one query part starting with "request" means
	/// success: "?request=12&amp;to=34" succeeds on "request=12". A malformed URI throws, is caught
	/// and falls through to the failure path.
	/// </summary>
	void HandleFacebookInvitationCompleted(string resultURLString)
	{
		Debug.Log("HandleFacebookInvitationCompleted " + resultURLString);
		if (string.IsNullOrEmpty(resultURLString))
		{
			HandleInvitationCancelledOrFailed(resultURLString);
			return;
		}
		try
		{
			Uri resultURL = new Uri(resultURLString);
			var keyValuePairs = resultURL.Query.Split(FACEBOOK_DIALOG_RESULT_URI_SPLIT_CHARS);
			foreach (var pairText in keyValuePairs)
			{
				Debug.Log("Processing pair: " + pairText);
				if (pairText.StartsWith(ALLY_INVITE_FACEBOOK_REQUEST_PARAM))
				{
					Debug.Log("FB result completed successfully " + pairText);
					HandleInvitationSuccess(resultURLString);
					return;
				}
			}
		}
		catch
		{
			Debug.LogWarning("URL passed back from facebook is invalid " + resultURLString);
		}
		HandleInvitationCancelledOrFailed(resultURLString);
	}

	/// <summary>
	/// Email and SMS events carry no data, so a placeholder string becomes the share destination.
	/// </summary>
	void HandleInvitationSuccessNoResult()
	{
		HandleInvitationSuccess("no result");
	}

	/// <summary>
	/// The request captures the current share type. Completed runs on both outcomes, resets the
	/// type and shows the confirmation, while only Succeeded clears the incentives and switches to
	/// the no-incentive prompt.
	/// </summary>
	void HandleInvitationSuccess(string result)
	{
    Services.DoShareIncentive(
      new ServiceActions
      {
        Completed = () => // note that this is the Fail **and** Success case
        {
          _clickedIncentiveShareType = Protos.ShareType.SHARE_UNKNOWN;
		      ClickCatcher.Instance.ClearWaitMessage();
		      MessageManager.Instance.ShowMessage(LocalizationManager.Instance.LocalizeString(ALLY_INVITE_CONFIRM_TITLE_TEXT_LOC_STRING),
		        LocalizationManager.Instance.LocalizeString(ALLY_INVITE_CONFIRM_MESSAGE_TEXT_LOC_STRING),
		        null);
        },
        Failed = (string a) =>
          {
            Debug.LogWarning("Share incentives service call failed. ");
          },
        Succeeded = () =>
        {
          if (Domain.Player.ViralIncentives != null)
          {
            Domain.Player.ViralIncentives.Clear();
          }
          _view.Elements.InviteIncentiveCTALabel.setEnabled(false);
          _view.Elements.InviteRewardContainer.setEnabled(false);
          _view.Elements.InviteCTALabel.label.text = LocalizationManager.Instance.LocalizeString(ALLY_INVITE_CTA_WITHOUT_INCENTIVES_LOC_STRING);
          _view.Elements.InviteCTALabel.setEnabled(true);
        }
      }, new Protos.ShareIncentiveRequest
      {
        ShareType = _clickedIncentiveShareType,
        ShareDestination = result
      });
	}

  void HandleInvitationCancelledOrFailedNoResult()
	{
		HandleInvitationCancelledOrFailed("no result");
	}
	
	/// <summary>
	/// Resets the channel and clears the wait message; no service call is made.
	/// </summary>
	void HandleInvitationCancelledOrFailed(string error)
	{
    _clickedIncentiveShareType = Protos.ShareType.SHARE_UNKNOWN;
		ClickCatcher.Instance.ClearWaitMessage();
	}
}
