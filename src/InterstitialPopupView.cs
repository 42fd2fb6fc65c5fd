/*
 * Shows one InterstitialMessageDO, read from transition info "current-interstitial", in one of
 * three layouts: featured pack, announcement, or standard image plus message. UIC_OnReadyToShow
 * reads the message and wires the buttons, and UIC_Show fills the labels and picks the layout.
 * UIC_Update puts a countdown to start or expiry in the title and, when the message becomes active
 * or expires, reconfigures and re-runs UIC_Show or hands off to another view. The transition flags
 * INTERSTITIAL_EXPIRED and INTERSTITIAL_NOT_STARTED_YET drive the title suffix, subtitle and link
 * button. Closing sends telemetry, may continue the battle-result flow and destroys the view; the
 * link button closes too, then navigates by the message's Link.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using iGUI;

public class InterstitialPopupView : PopupView
{
	private const string TITLE_NEXT_LOC_KEY = "NEWSFEED_TITLE_DESCRIPTOR_NEXT";
	private const string TITLE_EXPIRED_LOC_KEY = "NEWSFEED_TITLE_DESCRIPTOR_EXPIRED";
	private const string TITLE_WITH_WORD_FORMAT = "{0} {1}";

	public static readonly string BATTLE_TRANSITION_INFO = "BATTLE_TRANSITION_INFO";

	private InterstitialMessageDO _currentInterstitial;
	/// <summary>
	/// Filled by ResourceCacheUtil.LoadTextureIntoIGUIImage in UIC_Show; each handle is released
	/// and the list cleared in UIC_Destroy.
	/// </summary>
	protected readonly List<ResourceHandle> _textureHandles = new List<ResourceHandle>();
	/// <summary>
	/// Blocks input from the moment a store link is clicked until the store view's callback hides
	/// it.
	/// </summary>
	private BusyOverlay _asyncBlockInputBO = new BusyOverlay();
	[Inject] private PrototypeSynergyService _synergyProxy;

	private InterstitialPopupElements Elements { get { return _elements as InterstitialPopupElements; } }

	public override bool UIC_Initialize(UIC_Callback callback)
	{
		SetPrefab("InterstitialPopupV");

		return base.UIC_Initialize(callback);
	}

	public override bool UIC_Destroy(UIC_Callback callback)
	{
		foreach (ResourceHandle handle in _textureHandles)
		{
			handle.Release();
		}
		_textureHandles.Clear();

		return base.UIC_Destroy(callback);
	}

	public override bool UIC_LoadState(UIC_Callback callback)
	{
		return base.UIC_LoadState(callback);
	}

	public override void UIC_OnReadyToShow()
	{
		// UIC_Show, ConfigureLinkButton and UIC_Update all dereference this without a null check,
		// so the transition info must carry it.
		_currentInterstitial = GetTransitionInfoItem("current-interstitial") as InterstitialMessageDO;
		base.UIC_OnReadyToShow();
		// The featured pack and announcement layouts are smart objects of this popup: it sets them up.
		Elements.FeaturedPackSmartElements.Initialize(() => { });
		Elements.AnnouncementSmartElements.Initialize(() => { });
		// The scrim, back button and close button all end in OnCloseButton.
		Elements.InterstitialPopup_CloseButton.clickUpCallback = new iGUIEventCallback(OnCloseButton);
		ConfigureLinkButton();
	}

	public override bool UIC_Show(UIC_Callback callback)
	{
		// The header's enabled state is set again further down from useFeatureView, and that later
		// setting is the one that stays.
		bool hasHeaderText = !String.IsNullOrEmpty(_currentInterstitial.HeaderKey);
		Elements.InterstitialPopup_HeaderLabel.setEnabled(hasHeaderText);
		if (hasHeaderText)
		{
			Elements.InterstitialPopup_HeaderLabel.label.text = LocalizationManager.Instance.Localize(_currentInterstitial.HeaderKey);
		}

		Elements.InterstitialPopup_TitleLabel.label.text = BuildTitleString();

		// Subtitle priority: hidden when expired or not yet started; otherwise the pre-localized
		// subtitle; otherwise SubtitleKey localized; otherwise hidden.
		if (HasTransitionInfoItem(SpecialInterstitialClientKeys.INTERSTITIAL_EXPIRED)
		    || HasTransitionInfoItem(SpecialInterstitialClientKeys.INTERSTITIAL_NOT_STARTED_YET))
		{
			Elements.InterstitialPopup_SubtitleLabel.setEnabled(false);
		}
		else if (!string.IsNullOrEmpty(_currentInterstitial.LocalizedSubtitle))
		{
			Elements.InterstitialPopup_SubtitleLabel.label.text = _currentInterstitial.LocalizedSubtitle;
			Elements.InterstitialPopup_SubtitleLabel.setEnabled(true);
		}
		else if (!String.IsNullOrEmpty(_currentInterstitial.SubtitleKey))
		{
			Elements.InterstitialPopup_SubtitleLabel.label.text = LocalizationManager.Instance.Localize(_currentInterstitial.SubtitleKey);
			Elements.InterstitialPopup_SubtitleLabel.setEnabled(true);
		}
		else
		{
			Elements.InterstitialPopup_SubtitleLabel.setEnabled(false);
		}

		// An expired message never uses the featured layout, even if the message asks for it.
		bool useFeatureView = _currentInterstitial.UseFeaturedPackSmartObject();
		if (HasTransitionInfoItem(SpecialInterstitialClientKeys.INTERSTITIAL_EXPIRED))
		{
			useFeatureView = false;
		}

		Elements.InterstitialPopup_FeaturedContainer.setEnabled(useFeatureView);
		Elements.InterstitialPopup_StandardContainer.setEnabled(!useFeatureView);
		Elements.InterstitialPopup_FeaturedIcon.setEnabled(useFeatureView);
		Elements.InterstitialPopup_HeaderLabel.setEnabled(useFeatureView);

		// Set default elements
		Elements.AnnouncementSmartElements.AnnouncementContainer.setEnabled(false);
		Elements.InterstitialPopup_TitleLabel.setEnabled(true);
		Elements.InterstitialPopup_BannerBG.setEnabled(true);

		if (useFeatureView)
		{
			Elements.FeaturedPackSmartElements.SetData(_currentInterstitial, TransitionInfo);
		}
		else if (_currentInterstitial.GetInterstitialType() == InterstitialMessageDO.InterstitialTypesEnum.ANNOUNCEMENT
			|| _currentInterstitial.GetInterstitialType() == InterstitialMessageDO.InterstitialTypesEnum.ANNOUNCEMENT_V2)
		{
			Elements.AnnouncementSmartElements.AnnouncementContainer.setEnabled(true);
			Elements.AnnouncementSmartElements.SetData(_currentInterstitial, TransitionInfo);

			// Disable default elements for rendering announcement
			Elements.InterstitialPopup_TitleLabel.setEnabled(false);
			Elements.InterstitialPopup_SubtitleLabel.setEnabled(false);
			Elements.InterstitialPopup_StandardContainer.setEnabled(false);
			Elements.InterstitialPopup_BannerBG.setEnabled(false);

			// Recomputes the container layout after the announcement content and sibling
			// visibility change.
			Elements.AnnouncementSmartElements.AnnouncementContainer.refreshRect();
		}
		else
		{
			// Standard layout: the texture's handle is appended to `_textureHandles` for later
			// release.
			ResourceCacheUtil.LoadTextureIntoIGUIImage(_currentInterstitial.TextureKey,
				Elements.InterstitialPopup_InterstitialImage, _textureHandles, null, null, true);

			string message = LocalizationManager.Instance.Localize(_currentInterstitial.MessageKey);
			// Format arguments apply only when Data has entries; for example, a localized "{0}
			// gems" with Data ["50"] gives "50 gems".
			if (_currentInterstitial.Data.Count > 0)
			{
				message = String.Format(message, _currentInterstitial.Data.ToArray());
			}
			Elements.InterstitialPopup_InterstitialMessage.label.text = message;
		}

		return base.UIC_Show(callback);
	}

	private string BuildTitleString()
	{
		string titleKey = string.Empty;
		// A pre-localized title, as set by ShowNewPackAvailable, takes precedence over TitleKey.
		// With the expired flag, "Sale" becomes "Sale " followed by the localized expired word,
		// via TITLE_WITH_WORD_FORMAT.
		if(!string.IsNullOrEmpty(_currentInterstitial.LocalizedTitle)) 
		{
			titleKey = _currentInterstitial.LocalizedTitle;
		} 
		else 
		{
			titleKey = LocalizationManager.Instance.Localize(_currentInterstitial.TitleKey);
		}

		if (HasTransitionInfoItem(SpecialInterstitialClientKeys.INTERSTITIAL_EXPIRED))
		{
			titleKey = String.Format(TITLE_WITH_WORD_FORMAT, titleKey, LocalizationManager.Instance.Localize(TITLE_EXPIRED_LOC_KEY));
		}
		else if (HasTransitionInfoItem(SpecialInterstitialClientKeys.INTERSTITIAL_NOT_STARTED_YET))
		{
			titleKey = String.Format(TITLE_WITH_WORD_FORMAT, titleKey, LocalizationManager.Instance.Localize(TITLE_NEXT_LOC_KEY));
		}

		return titleKey;
	}

	private void ConfigureLinkButton()
	{
		// The button is re-enabled and rewired on every call, so a message that becomes active
		// gets it back. Known links show the "go" label, and UNKNOWN shows the OK label.
		Elements.InterstitialPopup_LinkButton.setEnabled(true);
		Elements.InterstitialPopup_LinkButton.clickUpCallback = new iGUIEventCallback(OnInterstitialClick);
		if (_currentInterstitial.Link != InterstitialLink.UNKNOWN)
		{
			Elements.InterstitialPopup_LinkButton.label.text = LocalizationManager.Instance.Localize("INTERSTITIAL_BUTTON_GO");
		}
		else
		{
			Elements.InterstitialPopup_LinkButton.label.text = LocalizationManager.Instance.Localize("ENTER_NAME_OK_BUTTON");
		}

		if (HasTransitionInfoItem(SpecialInterstitialClientKeys.INTERSTITIAL_EXPIRED)
			|| HasTransitionInfoItem(SpecialInterstitialClientKeys.INTERSTITIAL_NOT_STARTED_YET))
		{
			Elements.InterstitialPopup_LinkButton.setEnabled(false);
		}
	}

	public override void UIC_Update()
	{
		// Runs only for messages with an ExpireTime. Before StartTime, toTime counts down to
		// start. Between start and expiry, toTime counts down to expiry and expiredNow is set,
		// marking the message as currently active. Past expiry, refreshInterstitial is set and no
		// countdown is shown. Trace: Start 1000, Expire 2000, now 1500 gives timeUntilStart -500,
		// so toTime is 500 and expiredNow is true; at now 2500, refreshInterstitial is true.
		bool expiredNow = false;
		bool refreshInterstitial = false;
		if (_currentInterstitial.ExpireTime != 0)
		{
			long toTime = 0;
			long currentTime = _domain.DeviceInfo.ServerAdjustedCurrentTime;
			long timeUntilStart = _currentInterstitial.StartTime - currentTime;
			if(_currentInterstitial.StartTime != 0 && timeUntilStart > 0)
			{
				toTime = timeUntilStart;
			}
			else
			{
				long timeUntilExpire = _currentInterstitial.ExpireTime - currentTime;
				if(timeUntilExpire > 0)
				{
					toTime = timeUntilExpire;
					expiredNow = true;
				}
				else
				{
					refreshInterstitial = true;
				}
			}

			// Clamp time at zero.
			toTime = Mathf.Max((int)toTime, 0);

			string titleString = BuildTitleString();
			if (refreshInterstitial == false)
			{
				// The title is rebuilt every frame, so the suffix reflects the current flags plus
				// the remaining time.
				titleString += " (" + TimeUtil.ShortTimeString(toTime) + ")";
			}
			Elements.InterstitialPopup_TitleLabel.label.text = titleString;
		}

		// Each transition fires once: ConfigureInterstitialAsActive removes the not-started flag,
		// and ConfigureInterstitialAsExpired adds the expired flag, so the conditions fail on
		// later frames.
		if(HasTransitionInfoItem(SpecialInterstitialClientKeys.INTERSTITIAL_NOT_STARTED_YET) && expiredNow)
		{
			ConfigureInterstitialAsActive();
		}
		else if(!HasTransitionInfoItem(SpecialInterstitialClientKeys.INTERSTITIAL_EXPIRED) && refreshInterstitial)
		{
			ConfigureInterstitialAsExpired();
		}
	}
	private void ConfigureInterstitialAsActive()
	{
		// Removed first so BuildTitleString drops the "next" word and UIC_Update stops triggering
		// this.
		RemoveTransitionInfoItem(SpecialInterstitialClientKeys.INTERSTITIAL_NOT_STARTED_YET);

		// PVP_EVENT and GEM_PROMO messages hand off to their own views and close this one. Every
		// other type redisplays here with the link button re-enabled.
		if (_currentInterstitial.GetInterstitialType() == InterstitialMessageDO.InterstitialTypesEnum.PVP_EVENT)
		{
			AddTransitionInfoItem("current-game-event", _domain.GameEvents.CurrentActiveEvent);
			UIC.ShowView<PVPEventInfoPopupView>(TransitionInfo);
			OnClose();
		}
		else if (_currentInterstitial.GetInterstitialType() == InterstitialMessageDO.InterstitialTypesEnum.GEM_PROMO)
		{
			AddTransitionInfoItem("OpenTabKey", "GEMS");
			UIC.ShowView<StoreTabsPopupView>(TransitionInfo);
			OnClose();
		}
		else
		{
			ConfigureLinkButton();
			UIC_Show(null);
		}
	}

	private void ConfigureInterstitialAsExpired()
	{
		// Setting the flag makes the title gain the expired word and hides the subtitle and link
		// button. It also drops the featured layout on the following UIC_Show.
		AddTransitionInfoItem(SpecialInterstitialClientKeys.INTERSTITIAL_EXPIRED, true);
		ConfigureLinkButton();
		UIC_Show(null);
	}

	public override void UIC_OnScrimClicked()
	{
		OnCloseButton ();
	}

	public override bool OnBackPressed()
	{
		OnCloseButton();

		return true;
	}

	private void OnCloseButton(iGUIElement element = null)
	{
		// Both checks are needed: the key may be absent, and when present its value is unboxed as
		// bool.
		if (HasTransitionInfoItem("SHOW_NEWSFEED_ON_CLOSE") && (bool)(GetTransitionInfoItem("SHOW_NEWSFEED_ON_CLOSE")))
		{
			// This 'small' popup should only show if the user hits close on the main newsfeed popup
			Hashtable newsFeedPopupViewTransitionInfo = new Hashtable();
			newsFeedPopupViewTransitionInfo.Add("current-interstitial", _currentInterstitial);
			UIC.ShowView<NewsFeedPopupView>(newsFeedPopupViewTransitionInfo, true, null, BusyOverlay.BusyOverlayMode.darkenedScreen);
		}

		OnClose();
	}

	private void OnClose(iGUIElement element = null)
	{
		// Reports a close without using the link.
		SendInterstitialActionTelemetryEvent(false);

		// This means the interstitial was accessed from the battle completion flow.
		if (GetTransitionInfoItem("in-battle-result-flow") != null && (bool)(GetTransitionInfoItem("in-battle-result-flow")))
		{
			// Without a "battleMode" entry, the mode defaults to NONE, which skips the PvP event
			// branch.
			BattleMode battleMode = GetTransitionInfoItem("battleMode") != null ? (BattleMode)TransitionInfo["battleMode"] : BattleMode.NONE;
			GameEventDO evt = GetTransitionInfoItem("current-game-event") as GameEventDO;

			// Carry on through battle completion flow here
			Hashtable transition = TransitionInfo;
			// The next screen in the battle flow goes in this order: player level-up, then unit
			// level-up, then PvP event rewards if any awards were won, else battle results.
			if (_domain.Leveling.PlayerLevelPre < _domain.Leveling.PlayerLevelPost)
			{
				UIC.ShowView<PlayerLevelUpPopupView>(transition);
			}
			else if (_domain.Leveling.AnyUnitsLevelingUp())
			{
				_stateController.EnterState<LevelUpScreenState>(transition);
			}
			else if (battleMode.Equals(BattleMode.PVP_EVENT) && evt != null)
			{
				if (_domain.BattleResult.EventBannerAchievementAwards.Count > 0)
				{
					UIC.ShowView<PVPEventRewardsPopupView>(transition);
				}
				else
				{
					UIC.ShowView<BattleResultsPopupView>(transition);
				}
			}
			else
			{
				UIC.ShowView<BattleResultsPopupView>(transition);
			}
		}

		AudioPoolSystem.Instance.PlayPopupCloseSound();
		Destroy();
	}

	private void OnInterstitialClick(iGUIElement element = null)
	{
		// OnClose sends its own event with "No", so a click reports "Yes" then "No". Navigation
		// below happens after the view has been closed and any battle flow has continued.
		SendInterstitialActionTelemetryEvent(true);
		AudioPoolSystem.Instance.PlayUIButtonClick();
		OnClose();

		if (_currentInterstitial == null)
		{
			return;
		}

		// Links not listed here, UNKNOWN included, do nothing beyond closing.
		switch (_currentInterstitial.Link)
		{
			case InterstitialLink.GEM_STORE:
			{
				// Hidden only by the store view's callback once it is shown.
				_asyncBlockInputBO.Show();
				AddTransitionInfoItem("OpenTabKey", "GEMS");
				UIC.ShowView<StoreTabsPopupView>(TransitionInfo, true, new UIC_Callback((view, result) =>
				{ _asyncBlockInputBO.Hide(); }), BusyOverlay.BusyOverlayMode.darkenedScreen);
			}
			break;

			case InterstitialLink.UNIT_STORE:
			{
				_asyncBlockInputBO.Show();
				// A pack the store does not hold opens the store with nothing to scroll to.
				StoreItemDO item;
				_domain.Store.StoreItems.TryGetValue(_currentInterstitial.PackID, out item);
				AddTransitionInfoItem("AutoScroll_to_store_item", item);
				AddTransitionInfoItem("Store_Item_Button_Glow", item);
				UIC.ShowView<StoreTabsPopupView>(TransitionInfo, true, new UIC_Callback((view, result) =>
				{ _asyncBlockInputBO.Hide(); }), BusyOverlay.BusyOverlayMode.darkenedScreen);
			}
			break;

			case InterstitialLink.RUNE_STORE:
			{
				_asyncBlockInputBO.Show();
				StoreItemDO item;
				// Same lookup as the unit store case; a missing pack leaves item null.
				_domain.Store.StoreItems.TryGetValue(_currentInterstitial.PackID, out item);
				AddTransitionInfoItem("AutoScroll_to_store_item", item);
				AddTransitionInfoItem("Store_Item_Button_Glow", item);
				UIC.ShowView<StoreTabsPopupView>(TransitionInfo, true, new UIC_Callback((view, result) =>
				{ _asyncBlockInputBO.Hide(); }), BusyOverlay.BusyOverlayMode.darkenedScreen);
			}
			break;
			
			case InterstitialLink.MAIN_SCREEN :
			{
				_stateController.EnterState<MainScreenState>();
			}
			break;

			case InterstitialLink.PVE_MAP_SCREEN:
			{
				// Any exception here, such as Int32.Parse rejecting the node id, is logged and no
				// state change happens.
				try
				{
					string mapId = _currentInterstitial.Params[InterstitialParamKey.PVE_MAP_ID];
					int nodeId = Int32.Parse(_currentInterstitial.Params[InterstitialParamKey.PVE_MAP_NODE_ID]);

					Hashtable transitionInfo = new Hashtable
					{
						{ BattleMapScreenView.START_AT_MAP_ID_INFO_KEY, mapId },
						{ BattleMapScreenView.START_AT_NODE_STEP_INFO_KEY, nodeId }
					};

					_stateController.EnterState<BattleMapScreenState>(transitionInfo, BusyOverlay.BusyOverlayMode.rotatingTips);
				}
				catch (Exception e)
				{
					this.LogError("Exception transitioning to PVE_MAP_SCREEN: " + e);
				}
			}
			break;

			case InterstitialLink.PVP_EVENT_SCREEN:
			{
				// Needs an active event; if there is none, the case only logs.
				GameEventDO evt = _domain.GameEvents.CurrentActiveEvent;

				if (evt != null)
				{
					Hashtable transitionInfo = new Hashtable
					{
						{ "current-game-event", evt }
					};

					UIC.ShowView<PVPEventInfoPopupView>(transitionInfo);
				}
				else
				{
					this.LogError("Client received a PvP event interstitial when no event was active");
				}
			}
			break;

			case InterstitialLink.PVE_HUB:
			{
				UIC.ShowView<PVEHubPopupView>();
			}
			break;

			case InterstitialLink.NEXUS_EVENT:
			{
				// A committed event opens the Nexus screen on its committed map; otherwise the hub
				// popup opens with the event id. A missing id parameter or unknown event only
				// logs.
				if (_currentInterstitial.Params.ContainsKey(InterstitialParamKey.NEXUS_EVENT_ID))
				{
					string eventId = _currentInterstitial.Params[InterstitialParamKey.NEXUS_EVENT_ID];

					NexusMapEventDO evt = _domain.NexusMapEventCollection.FindNexusMapEvent(eventId);
					if (evt != null)
					{
						if(evt.IsCommitted())
						{
							Hashtable transitionInfo = new Hashtable
							{
								{ NexusScreenView.SELECTED_NEXUS_MAP, evt.GetCommittedMap() }
							};

							_stateController.EnterState<NexusScreenState>(transitionInfo);
						}
						else
						{
							Hashtable transitionInfo = new Hashtable
							{
								{ "ShowNexusEvent", eventId }
							};

							UIC.ShowView<PVEHubPopupView>(transitionInfo, false);
						}
					}
					else
					{
						this.LogError("Failed to find event with id " + eventId + " for interstitial " + _currentInterstitial.Id);
					}
				}
				else
				{
					this.LogError("Failed to find key " + InterstitialParamKey.NEXUS_EVENT_ID + " in params for interstitial " + _currentInterstitial.Id);
				}
			}
			break;
		}
	}


	/// <summary>
	/// Shows information about the new pack that is available.
	/// </summary>
	public static void ShowNewPackAvailable(StoreItemDO storeItem, string titleString, bool inBattle, Hashtable transitionInfo = null)
	{
		// The localized id fills the "#" in each key template; an id "ABC" gives the keys
		// "ABC_PACK_INFO" and "ABC_PACK_NAME".
		string localizedStoreItemId = storeItem.GetLocalizedId();

		InterstitialMessageDO interstitialMessageInfo = new InterstitialMessageDO();
		interstitialMessageInfo.MessageKey = "#_PACK_INFO".Replace("#", localizedStoreItemId);
		interstitialMessageInfo.LocalizedTitle = titleString;
		interstitialMessageInfo.LocalizedSubtitle = LocalizationManager.Instance.LocalizeAndFormat("PLAYER_PACK_UNLOCK", LocalizationManager.Instance.Localize("#_PACK_NAME".Replace("#", localizedStoreItemId)));

		interstitialMessageInfo.PackID = storeItem.Id;
		interstitialMessageInfo.MessageType = InterstitialMessageDO.FEATURED_MESSAGE_TYPE;
		interstitialMessageInfo.Featured = true;
		interstitialMessageInfo.HeaderKey = "NOW_AVAILABLE";
		interstitialMessageInfo.TextureKeys.Add(storeItem.UiIcon);

		// A table passed by the caller is reused and gains the two keys below. Hashtable.Add
		// throws if either key is already present.
		if (transitionInfo == null)
		{
			transitionInfo = new Hashtable();
		}
		
		transitionInfo.Add("current-interstitial", interstitialMessageInfo);
		transitionInfo.Add("in-battle-result-flow", inBattle);

		// A store item without bullet points still gets one guarantee: an empty icon and the
		// "<id>_PACK_DESCRIPTION" key.
		if (storeItem.BulletPoints.Count == 0)
		{
			string bulletPoint = "#_PACK_DESCRIPTION".Replace("#", localizedStoreItemId);
			AddInterstitialGuarantee(String.Empty, bulletPoint, interstitialMessageInfo);
		}
		else
		{
			foreach (StoreItemDO.BulletPoint bulletPointRow in storeItem.BulletPoints)
			{
				AddInterstitialGuarantee(bulletPointRow.uiIcon, bulletPointRow.textKey, interstitialMessageInfo);
			}
		}

		UIC.ShowView<InterstitialPopupView>(transitionInfo);
	}

	/// <summary>
	/// Adds the interstitial guarantee.
	/// </summary>
	/// <param name="icon"> Icon. </param>
	/// <param name="textKey"> Text key. </param>
	/// <param name="interstitialMessageInfo"> Interstitial message info. </param>
	private static void AddInterstitialGuarantee(string icon, string textKey, InterstitialMessageDO interstitialMessageInfo)
	{
		GuaranteeDO guarantee = new GuaranteeDO();
		guarantee.IconKey = icon;
		guarantee.IconDescriptionKey = textKey;
		interstitialMessageInfo.Guarantees.Add(guarantee);
	}

	private void SendInterstitialActionTelemetryEvent(bool clickedbutton)
	{
		// No telemetry is sent without a current message.
		if(_currentInterstitial == null)
		{
			return;
		}
		InterstitialMessageDO.InterstitialTypesEnum interType = _currentInterstitial.GetInterstitialType();

		// The event carries three values, all under the InterstitialClass key: the type name, the
		// message Id, and "Yes" or "No" from clickedbutton.
		_synergyProxy.SendRequiredTelemetryEvent(
			30019,
			SynergyTrackingEventKey.InterstitialClass,
			interType.ToString(), // Interstitial Type
			SynergyTrackingEventKey.InterstitialClass,
			_currentInterstitial.Id, // Interstitial Id
			SynergyTrackingEventKey.InterstitialClass,
			clickedbutton?"Yes":"No" );
	}
}
