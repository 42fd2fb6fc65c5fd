/*
 * Shared behaviour for news-feed rows: tap handlers, store shortcuts and claiming a rewarded item.
 * Each tap handler checks and then sets the static newsFeedItemShowing flag, so only one row
 * across all instances reacts at a time; Initialize resets the flag. A tap either opens the row's
 * interstitial, flagged as expired or not yet started where that applies, or opens a store tab,
 * and it informs the parent through _clickParentCallback first. ClaimItem checks capacity limits
 * in CanClaimItem, blocks input and calls the claim service. On success the button is greyed, the
 * claim is marked and an acquire effect plays. Subclasses supply the generic effect and the claim
 * item texture.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using iTween = iTweeniGUI;

using UnityEngine;
using iGUI;

public abstract class NewsFeedBaseSmartElements : Elements, ILoggable
{
	protected readonly string ENERGY_FULL_TITLE		= "ENERGY_FULL_TITLE";
	protected readonly string ENERGY_FULL_MESSAGE	= "ENERGY_FULL_MESSAGE";
	protected readonly string STAMINA_FULL_TITLE		= "STAMINA_FULL_TITLE";
	protected readonly string STAMINA_FULL_MESSAGE	= "STAMINA_FULL_MESSAGE";
	protected readonly string FAILED_TO_CLAIM_TITLE	= "FAILED_TO_CLAIM_TITLE";
	protected readonly string FAILED_TO_CLAIM_BODY	= "FAILED_TO_CLAIM_BODY";
	protected readonly string BUTTON_CLAIMED_LOC_KEY	= "BUTTON_CLAIMED_LOC_KEY";
	protected readonly string POTIONS_FULL_TITLE		= "POTIONS_FULL_TITLE";
	protected readonly string POTIONS_FULL_MESSAGE	= "POTIONS_FULL_MESSAGE";
	protected readonly string KEYS_FULL_TITLE		= "KEYS_FULL_TITLE";
	protected readonly string KEYS_FULL_MESSAGE		= "KEYS_FULL_MESSAGE";

    /// <summary>
    /// Places the current server-adjusted time against the interstitial's start and expiry; a bound
    /// of zero is treated as unset.
    /// </summary>
    protected enum EventTimeCategory
    {
        NotStartedYet,
        CurrentlyActive,
        Expired
    }
	
	[Inject] protected NewsFeedTelemetryHelper _telemetryHelper;
	[Inject] private ClaimService _claimService;
	[Inject] private MessageManager _messageManager;
	[Inject] private ConsumeScreenHelper _consumeScreenHelper;

	/// <summary>
	/// Static, so once it is set it blocks taps on every row. It is cleared in Initialize and on
	/// the expired gem-promo path.
	/// </summary>
	protected static bool newsFeedItemShowing = false;

	protected List<ResourceHandle> _textureHandles = new List<ResourceHandle>();
	
	protected System.Action	_clickParentCallback = null;

	protected Hashtable					_transitionInfo	= null;
	protected InterstitialMessageDO		_interstitial		= null;
	protected ClaimDO					_claimDO			= null;
	
	/// <summary>
	/// Set by subclasses. If either stays null, a successful claim still sends telemetry but skips
	/// greying the button, marking the claim and playing effects.
	/// </summary>
	protected iGUILabel _buttonToGreyLabel		= null;
	protected iGUIButton _buttonToGreyOnClick		= null;
	
	protected iGUIImage _itemAquiredImage = null;

    protected EventTimeCategory _eventTimeCategory;

	protected string _packId = string.Empty;
    
	/// <summary>
	/// Fills the [Inject] fields, then clears the shared tap flag before reporting ready.
	/// </summary>
	public override void Initialize(System.Action initializedCallback)
	{
		this.Inject();
		newsFeedItemShowing = false;
		initializedCallback();
	}
	
	private void ShowInterstitial()
	{
		_telemetryHelper.SendNewsFeedItemTappedTelemetry(_interstitial.Id);

		AudioPoolSystem.Instance.PlayUIButtonClick();
		
		InformParentOfClick();
		
		var setup = new Hashtable();
		// SHOW_NEWSFEED_ON_CLOSE is always added. At most one timing flag is added, and none for
		// an active event.
		setup.Add("SHOW_NEWSFEED_ON_CLOSE", true);

        if (_eventTimeCategory == EventTimeCategory.Expired)
            setup.Add("INTERSTITIAL_EXPIRED", true);
        else if (_eventTimeCategory == EventTimeCategory.NotStartedYet)
            setup.Add("INTERSTITIAL_NOT_STARTED_YET", true);

		InterstitialManager.Instance.ShowInterstitial(_interstitial.Id, setup);
	}
	
	protected void OnPurchaseButton(iGUIElement element)
	{
		if (newsFeedItemShowing)
		{
			return;
		}
		
		newsFeedItemShowing = true;
		ShowInterstitial();
	}
	
	protected void OnGemPromo(iGUIElement element)
	{
		if (newsFeedItemShowing)
		{
			return;
		}
		
		// Set before the expiry check; the expired branch gives the guard back, so the other rows
		// still take taps.
		newsFeedItemShowing = true;

		if (_eventTimeCategory == EventTimeCategory.Expired)
		{
			AudioPoolSystem.Instance.PlayUIErrorSound();
			this.Log("User selected event that was expired: " + _interstitial.Id);
			newsFeedItemShowing = false;
			return;
		}

		OpenStoreGems(element);
	}

	protected void OnAnnouncement(iGUIElement element)
	{
		if (newsFeedItemShowing)
		{
			return;
		}
		
		newsFeedItemShowing = true;
		
		ShowInterstitial();
	}

	protected void OnPack(iGUIElement element)
	{
		if (newsFeedItemShowing)
		{
			return;
		}
		
		newsFeedItemShowing = true;
		
		ShowInterstitial();
	}

	
    protected void OnChallenge(iGUIElement element)
    {
		if (newsFeedItemShowing)
		{
			return;
		}
		
		newsFeedItemShowing = true;
		
		ShowInterstitial();
    }
	
	protected void OnPvpEvent(iGUIElement element)
	{
		if (newsFeedItemShowing)
		{
			return;
		}
		
		newsFeedItemShowing = true;
		
		ShowInterstitial();
	}
	
	protected void OpenStoreGems(iGUIElement element)
	{
		InformParentOfClick();

		var setup = new Hashtable();
		setup.Add("OpenTabKey", "GEMS");
		UIC.ShowView<StoreTabsPopupView>(setup);
	}
	
	protected void OpenStorePacks(iGUIElement element)
	{
		InformParentOfClick();
		
		var setup = new Hashtable();
		setup.Add("OpenTabKey", "UNITS");
		UIC.ShowView<StoreTabsPopupView>(setup);
	}
	
	protected void InformParentOfClick()
	{
		if (_clickParentCallback != null) {
			_clickParentCallback();
		}
	}
	
	protected bool ShouldDisplayButton()
	{
		// True only for pack, rune and gem promos.
		if(_interstitial.GetInterstitialType() == InterstitialMessageDO.InterstitialTypesEnum.PACK_PROMO ||
		   _interstitial.GetInterstitialType() == InterstitialMessageDO.InterstitialTypesEnum.RUNE_PROMO ||
		   _interstitial.GetInterstitialType() == InterstitialMessageDO.InterstitialTypesEnum.GEM_PROMO)
		{
			return true;
		}
		return false;
	}

    protected EventTimeCategory DetermineEventTimeCategory()
    {
        // The not-started check runs first. With start 0, expiry 100 and current time 150 the
        // result is Expired, while a current time of 50 gives CurrentlyActive.
        if (_interstitial.StartTime != 0 && _domain.DeviceInfo.ServerAdjustedCurrentTime < _interstitial.StartTime)
            return EventTimeCategory.NotStartedYet;

        if (_interstitial.ExpireTime != 0 && _domain.DeviceInfo.ServerAdjustedCurrentTime > _interstitial.ExpireTime)
            return EventTimeCategory.Expired;

        return EventTimeCategory.CurrentlyActive;
    }

	protected bool CanPurchasePack(StoreItemDO pack)
	{
		int storeItemCurrentPurchaseCount = _domain.Player.GetPurchaseCount(pack.Id);

		// A limit of 0 means unlimited. Otherwise, a pack with limit 3 can be bought while fewer
		// than 3 purchases are recorded.
		if(pack.PurchaseLimit == 0 || storeItemCurrentPurchaseCount < pack.PurchaseLimit)
		{
		 	return true;
		}
		
		return false;
	}
	
	public override void Shutdown()
	{
		// Releases every loaded texture handle before the base shutdown runs.
		foreach (var handle in _textureHandles)
			handle.Release();
		
		base.Shutdown();
	}

	/// <summary>
	/// The first field is the localization key. The second is a day count that becomes
	/// VAULT_CLAIM_DAYS_TEXT, or an empty string when it is "1". Any remaining fields pass through
	/// unchanged, so "K;3;x" formats K with the days text for 3 and "x".
	/// </summary>
	protected virtual string SplitAndLocalize(string stringWithArgs)
	{
		string[] args = stringWithArgs.Split(';');

		string[] localizedArgs = new string[args.Length - 1];
		for (int i = 1; i < args.Length; i++)
		{
			if (i == 1)
			{
				localizedArgs[i - 1] = args[i].Equals("1") ? string.Empty : LocalizationManager.Instance.LocalizeAndFormat("VAULT_CLAIM_DAYS_TEXT", args[i]);
				continue;
			}
			localizedArgs[i - 1] = args[i];
		}

		return LocalizationManager.Instance.LocalizeAndFormat(args[0], localizedArgs);
	}

	protected virtual void ClaimItem(iGUIElement element)
	{
		// Does nothing without a claim. Otherwise CanClaimItem may show a full-inventory message
		// and stop; if not, input stays blocked until OnClaimItemComplete.
		if (_claimDO == null)
			return;

		if (CanClaimItem())
		{
			UIC.GetView<NewsFeedPopupView>(false, false).ShowAsyncBlockInputBO();
			CurrencyEnum currencyClaimed = (CurrencyEnum)_claimDO.ItemType;
			// Gold and gem claims turn on the top bar's animation bypass, and OnClaimItemSuccess
			// sets it back to false at its end.
			if (currencyClaimed == CurrencyEnum.Gold || currencyClaimed == CurrencyEnum.Gems)
				GlobalUi.Instance.Top.ByPassAnimation(true);

			string claimId = _interstitial.Id;
			if (_interstitial.GetInterstitialType() == InterstitialMessageDO.InterstitialTypesEnum.VIP)
			{
				// The packs need to be claimed separately: parse the TitleKey for all packs
				var packs = _interstitial.TitleKey.Split(';');
				// For example, TitleKey "t;a;b;c" gives the claim id "<id>;a;c". With fewer than
				// four fields, only the interstitial id is sent.
				if (packs.Length >= 4) // ID + 3 packs if tap card, only 2 if not
					claimId = claimId + ";" + packs[1] + ";" + packs[3]; // TitleKey--scrolls--gemPack
					// No need to send in the 1st pack in this case because there has to be some tap cards to show in the story prompt
			}

			// Falls back to the injector when the injected field is still null, as the message
			// calls below do.
			var claimService = _claimService ?? Injector.Instance.Get<ClaimService>();
			claimService.Call(new ServiceActions
			{
				Succeeded = OnClaimItemSuccess, 
				Failed = OnClaimItemFailure, 
				Completed = OnClaimItemComplete,				
			}, new Protos.ClaimRequest
			{
				Id = claimId,
			});
		}
	}

	/// <summary>
	/// Shows a message and returns false when the claim would pass a cap: full energy or stamina,
	/// revive potions at the map cap, units that would overflow the roster, or keys beyond
	/// InventoryMax. Item types outside CurrencyEnum are looked up as key definitions through
	/// Param.
	/// </summary>
	private bool CanClaimItem()
	{
		if (System.Enum.IsDefined(typeof(CurrencyEnum), _claimDO.ItemType))
		{
			switch ((CurrencyEnum)_claimDO.ItemType)
			{
				case CurrencyEnum.Energy_Max:
				case CurrencyEnum.Energy:
					// An energy-type claim, including Energy_Max, is refused only when energy
					// exactly equals its max.
					if (_domain.Player.Energy == _domain.Player.EnergyMax)
					{
						(_messageManager ?? Injector.Instance.Get<MessageManager>()).ShowMessage(LocalizationManager.Instance.Localize(ENERGY_FULL_TITLE), LocalizationManager.Instance.Localize(ENERGY_FULL_MESSAGE), null, string.Empty, false);
						return false;
					}
					break;
				case CurrencyEnum.Stamina_Max:
				case CurrencyEnum.Stamina:
					if (_domain.Player.Stamina == _domain.Player.StaminaMax)
					{
				        (_messageManager ?? Injector.Instance.Get<MessageManager>()).ShowMessage(LocalizationManager.Instance.Localize(STAMINA_FULL_TITLE), LocalizationManager.Instance.Localize(STAMINA_FULL_MESSAGE), null, string.Empty, false);
						return false;
					}
					break;
				case CurrencyEnum.Revive_Potion:
					if (_domain.Player.CurrencyOnHand((int)CurrencyEnum.Revive_Potion) >= _domain.NexusMapEventCollection.PotionMaxCap)
					{
				        (_messageManager ?? Injector.Instance.Get<MessageManager>()).ShowMessage(LocalizationManager.Instance.Localize(POTIONS_FULL_TITLE), LocalizationManager.Instance.Localize(POTIONS_FULL_MESSAGE), null, string.Empty, false);
						return false;
					}
					break;
                case CurrencyEnum.Unit:
                    if (_domain.Roster.PutsOverMaxRosterSizeLimit(_claimDO.Quantity))
                    {
                        (_consumeScreenHelper ?? Injector.Instance.Get<ConsumeScreenHelper>()).RosterFullMessage();
                        return false;
                    }
                    break;
			}
		}
		else
		{
			NexusKeyDefinitionDO keyDefinition = _domain.NexusKeyDefinitions.GetKeyDefinition(_claimDO.Param);
			// With max 10, 8 on hand and quantity 3, 11 > 10, so the claim is refused. A max of 0
			// or an unknown key never blocks.
			if (keyDefinition != null && keyDefinition.InventoryMax > 0 && _domain.Player.CurrencyOnHand(keyDefinition.InventoryId) + _claimDO.Quantity > keyDefinition.InventoryMax)
			{
				(_messageManager ?? Injector.Instance.Get<MessageManager>()).ShowMessage(LocalizationManager.Instance.Localize(KEYS_FULL_TITLE), LocalizationManager.Instance.Localize(KEYS_FULL_MESSAGE), null, string.Empty, false);
				return false;
			}
		}
		return true;
	}

	private void OnClaimItemComplete()
	{
		// Runs after either outcome and lifts the input block raised in ClaimItem.
		UIC.GetView<NewsFeedPopupView>(false, false).HideAsyncBlockInputBO();
	}

	private void OnClaimItemFailure(string error_string)
	{
        (_messageManager ?? Injector.Instance.Get<MessageManager>()).ShowErrorMessage(LocalizationManager.Instance.Localize(FAILED_TO_CLAIM_TITLE), LocalizationManager.Instance.Localize(FAILED_TO_CLAIM_BODY));
	}

    private void OnClaimItemSuccess()
    {
		// Telemetry is sent before the button null check, so it goes out even when the row has no
		// button to grey.
		_telemetryHelper.SendNewsFeedClaimItemTappedTelemetry(_claimDO.ItemType.ToString(), _claimDO.Param, _claimDO.Quantity.ToString());
		if (_domain.NexusKeyDefinitions.GetKeyDefinition(_claimDO.Param) != null) 
			_telemetryHelper.SendKeyClaimItemTappedTelemetry(_claimDO.ItemType.ToString(), _claimDO.Param, _claimDO.Quantity.ToString());
		else if (_domain.PackVoucherDefinitions.GetVoucherDefinition(_claimDO.Param) != null)
			_telemetryHelper.SendVoucherClaimItemTappedTelemetry(_claimDO.ItemType.ToString(), _claimDO.Param, _claimDO.Quantity.ToString());

		if (_buttonToGreyOnClick == null || _buttonToGreyLabel == null)
			return;

		// Making the button passive stops repeat taps, and its label switches to the claimed text.
		_buttonToGreyOnClick.passive = true;
		_buttonToGreyLabel.label.text = LocalizationManager.Instance.Localize(BUTTON_CLAIMED_LOC_KEY);
		
		_claimDO.Claimed = true;

		var mainHud = UIC.GetView<MainScreenView>(true, false);
		if (mainHud != null)
			mainHud.UpdateBadges();

		if (_domain.PackVoucherDefinitions.GetVoucherDefinition(_claimDO.ItemType) != null)
		{
			// If the store shows one item sold for this voucher type, the store opens scrolled to
			// that item with a glow; otherwise the generic effect plays.
			StoreItemDO pack = _domain.Store.ItemsToDisplay().SingleOrDefault((item) => { return item.Offer.CurrencyType == _claimDO.ItemType; });
			if (pack != null)
			{
				var setup = new Hashtable
				{
					{ "AutoScroll_to_store_item", pack },
					{ "Store_Item_Button_Glow", pack }
				};
                // The store's completion callback lifts the news-feed input block.
                UIC.ShowView<StoreTabsPopupView>(setup, true, (_, __) => UIC.GetView<NewsFeedPopupView>(false, false).HideAsyncBlockInputBO(), BusyOverlay.BusyOverlayMode.darkenedScreen);
			}
			else
				PlayGenericAquiredAnim(_claimDO.ItemType);
		}
		else if (System.Enum.IsDefined(typeof(CurrencyEnum), _claimDO.ItemType))
		{
			CurrencyEnum currencyEnum = (CurrencyEnum)_claimDO.ItemType;
			var sourceCoord = _buttonToGreyOnClick.getAbsoluteRect();
            // Effects start from the centre of the claim button, so rect x 100 with width 40 gives
            // x 120.
            var sourceVector = new Vector2(sourceCoord.x + sourceCoord.width / 2, sourceCoord.y + sourceCoord.height / 2);

            // Spawn FX: coins fly up to the top HUD
            switch (currencyEnum)
            {
                case CurrencyEnum.Gold:
				    GlobalUi.Instance.ParticleManager.PlayCoinAnim("GlobalHUDCoinsAndGems", sourceVector, GlobalUi.Instance.Top.Elements.SoftCurrencyIcon.center);
                    break;
                case CurrencyEnum.Gems:
				    GlobalUi.Instance.ParticleManager.PlayGemsAnim("GlobalHUDCoinsAndGems", sourceVector, GlobalUi.Instance.Top.Elements.PremiumCurrencyIcon.center);
                    break;
                default:
                    PlayGenericAquiredAnim(_claimDO.ItemType);
                    break;
			}
		}
		else
			PlayGenericAquiredAnim(_claimDO.ItemType);

		// Re-enables the top-bar animation that ClaimItem bypassed for gold and gems.
		GlobalUi.Instance.Top.ByPassAnimation(false);
    }

    protected void SetItemTint(int itemType, iGUIImage image)
    {
        // Key items take their definition's tint, and any other item type is reset to white.
        var keyDef = Injector.Instance.Get<Domain>().NexusKeyDefinitions.GetKeyDefinition(itemType);
        if (keyDef != null)
            image.backgroundColor = keyDef.TintColor;
        else
            image.backgroundColor = Color.white;
    }

	/// <summary>
	/// Subclasses supply the acquire effect for item types that get neither a fly-to-HUD effect nor
	/// a store jump.
	/// </summary>
	protected abstract void PlayGenericAquiredAnim(int itemType);

	protected abstract void LoadClaimItemTexture(iGUIImage guiImageHandle, bool smallTexture = true);

}
