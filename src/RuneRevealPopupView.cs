/*
 * Shows the contents of a just-bought rune pack as a grid of face-down rewards that flip over one
 * at a time. Rewards come from four sources in the pack: runes, keys, vouchers and a revive potion
 * count. Showing the popup waits on two things, the pooled reveal object and the loaded textures,
 * before it builds the grid and starts the reveal coroutine. Reveal callbacks can open a rune
 * details card. While that card is open, a shared flag pauses the coroutine until the player
 * dismisses it. From here the player can close the popup or buy the same pack again.
 */
using System.Collections.Generic;
using UnityEngine;
using iGUI;

public class RuneRevealPopupView : PopupView
{
	/// <summary>
	/// Duration, in seconds, of the scroll that centres a newly revealed reward.
	/// </summary>
	const float TIME_TO_SCROLL_TO_REWARD = 0.1f;
	/// <summary>
	/// Column count of the grid; at or below this many rewards the grid is a single row and needs
	/// no scrolling.
	/// </summary>
	const int REVEAL_REWARDS_PER_LINE = 5;
	const float TIME_BETWEEN_REWARD_REVEALS = 0.5f;
	
	const string RUNE_PURCHASE_REWARD_SMART = "NexusRewardRevealSmartObject";
    private SmartObjectPool _rewardRevealPool;
	
	ResourceCollection _loadedObjects;
	
	RewardReveals _rewards;
	int _totalNumberOfRewardsRevealed;

	List<NexusRewardRevealSmartElements> _rewardRevealElements = new List<NexusRewardRevealSmartElements>();
	List<GameObject> _generatedRevealObjects = new List<GameObject>();
	
	Waiter _showWaiter = new Waiter();
	
	/// <summary>
	/// Set while a rune details card is shown or about to be shown. The reveal coroutine waits on
	/// it, and the back button uses it to decide between dismissing the card and closing.
	/// </summary>
	bool _waitingForUserToDismissRuneCard = false;
	
	bool _hasRunesInPack = true;
	RuneDetailsSmartElements _runeDetails;
	/// <summary>
	/// Rune ids whose details card was already shown, so a rune appearing twice in a pack opens its
	/// card only once.
	/// </summary>
	List<string> _shownRuneCardIds;

    const string REVIVE_POTION_ICON = "tex.Ico_Revive";
	const string RUNE_REVEAL_WINDOW_TITLE_LOC_STRING = "RUNE_REVEAL_WINDOW_TITLE";
	const string RUNE_REVEAL_WINDOW_DEFAULT_INSTRUCTIONS_LOC_STRING = "RUNE_REVEAL_WINDOW_INSTRUCTIONS";
	const string RUNE_REVEAL_DONE_LOC_STRING = "RUNE_REVEAL_DONE";
	const string RUNE_REVEAL_BUY_ANOTHER_LOC_STRING = "RUNE_REVEAL_BUY_ANOTHER";
	
    [Inject]
    private AudioPoolSystem _audioSystem;

    private RuneRevealPopupElements Elements
    {
        get { return (RuneRevealPopupElements)_elements; }
    }
	
	public override bool OnBackPressed()
	{
		// Back either dismisses an open rune card or closes the popup; returning true in both
		// cases marks the press as handled.
		if (_waitingForUserToDismissRuneCard == true)
		{
			OnRuneDetailsTouched();
		}
		else
		{
			OnDone();
		}
		return true;
	}

	public override bool UIC_Initialize(UIC_Callback callback)
	{
        SetPrefab("RuneRevealPopupV");
		
		return base.UIC_Initialize(callback);
	}
	
	public override bool UIC_Destroy(UIC_Callback callback)
	{
		// Objects taken from the reveal pool are destroyed here, along with the released resources
		// and the details panel.
		HideRuneDetails();
		if (_runeDetails != null)
		{
			_runeDetails.Shutdown();
		}
		if (_loadedObjects != null)
		{
			_loadedObjects.ReleaseAll();
			_loadedObjects = null;
		}
		
		foreach (GameObject obj in _generatedRevealObjects)
		{
			GameObject.Destroy(obj);
		}
		
		return base.UIC_Destroy(callback);
	}
	
	public override void UIC_OnReadyToShow()
	{
		base.UIC_OnReadyToShow();

        PrepareRewards();
		
		_shownRuneCardIds = new List<string>();

        Elements.BuyAnotherButton.clickUpCallback = BlockInput(OnBuyAnother);
		Elements.DoneNextButton.clickUpCallback = BlockInput(OnDone);
        Elements.DismissRuneDetailsButton.clickUpCallback = OnRuneDetailsTouched;
		
		// A pack with no runes gets the store category title instead of the rune reveal title.
		Elements.TitleLabel.label.text = (_hasRunesInPack) ? _localizationManager.Localize(RUNE_REVEAL_WINDOW_TITLE_LOC_STRING) : _localizationManager.Localize("STORE_CATEGORY_3_ITEMS_TEXT");
		
		Elements.BuyAnotherButton.label.text = _localizationManager.Localize(RUNE_REVEAL_BUY_ANOTHER_LOC_STRING);
		Elements.DoneNextButton.label.text = _localizationManager.Localize(RUNE_REVEAL_DONE_LOC_STRING);
		
		HideRuneDetails();
	}
	
	public override bool UIC_Show(UIC_Callback callback)
	{
		// The reveal grid needs both the pool object and the loaded textures. Both waits
		// (SmartObjectsReady here, ResourcesLoaded below) are registered before either load is
		// started, and the grid is built only once the waiter finishes.
		_showWaiter.Wait(SmartObjectsReady)
			.OnFinished(() =>
				{
					SetupRevealObjects();
					PlayRevealFanfare();
					callback(this, true);
				});
		
		List<string> resourcesToLoad = new List<string>();
		resourcesToLoad.Add("ui.RuneDetailsSmart");
		// Resource names are de-duplicated, so rewards sharing an icon request it once.
		foreach (RewardReveal reward in _rewards.Rewards)
		{
			if (resourcesToLoad.Contains(reward.RevealIcon) == false)
			{
				resourcesToLoad.Add(reward.RevealIcon);
			}
			
			if (resourcesToLoad.Contains(reward.HiddenIcon) == false)
			{
				resourcesToLoad.Add(reward.HiddenIcon);
			}
		}
		
		foreach (string keyResource in _rewards.Keys.icons)
		{
			if (resourcesToLoad.Contains(keyResource) == false)
			{
				resourcesToLoad.Add(keyResource);
			}
		}
		
		foreach (string voucherResource in _rewards.Vouchers.icons)
		{
			if (resourcesToLoad.Contains(voucherResource) == false)
			{
				resourcesToLoad.Add(voucherResource);
			}
		}
		
		if (_rewards.Revive_Potions != 0 && resourcesToLoad.Contains(REVIVE_POTION_ICON) == false)
		{
		    resourcesToLoad.Add(REVIVE_POTION_ICON);
		}
		
		// Keys, vouchers and potions all use the common rarity borderless icon as their hidden
		// face, so it is loaded only when at least one of them is present.
		if (_rewards.Keys.icons.Count > 0 || _rewards.Vouchers.icons.Count > 0 || _rewards.Revive_Potions != 0)
		{
			string commonBorderlessIcon = RarityUtils.GetUnitRarityBorderlessIcons()[(int)RarityEnum.Common];
			if (resourcesToLoad.Contains(commonBorderlessIcon) == false)
			{
				resourcesToLoad.Add(commonBorderlessIcon);
			}
		}
		
		if (resourcesToLoad.Count > 0)
		{
			_showWaiter.Wait(ResourcesLoaded);
			ResourceCache.Instance.GetResources(resourcesToLoad,
				(ResourceCollection resCollection, List<object> payload) =>
				{
					_loadedObjects = resCollection;
					ResourcesLoaded();
				},
				null,
				(ResourceError resError, List<object> payload) =>
				{
					// On a load error the waiter never finishes and the show callback is not
					// called; the game returns to the main screen instead.
					this.LogError("Could not load smart objects for RuneRevealPopupView!");
					Injector.Instance.Get<StateController>().EnterState<MainScreenState>();
				});
		}

        // Buy Another is only clickable when the pack can be bought again.
        Elements.BuyAnotherButton.enabled = this._domain.PackContents.CanPurchaseAgain;

        SmartObjectPool.GetOrCreateSmartObjectPool(RUNE_PURCHASE_REWARD_SMART, delegate(SmartObjectPool pool)
        {
            _rewardRevealPool = pool;
            SmartObjectsReady();
        });

		return base.UIC_Show(null);
	}
	
	void SmartObjectsReady()
	{
		_showWaiter.Called(SmartObjectsReady);
	}
	
	void ResourcesLoaded()
	{
		// Builds the rune details panel from the loaded prefab before signalling the waiter, so it
		// exists before any reveal can ask to show it.
		Object runeDetailsPrefab = _loadedObjects.GetFirst("ui.RuneDetailsSmart").Get();
		_runeDetails = SmartObjectUtil.PushListItemWithAllocatedElement<RuneDetailsSmartElements>(Elements.RuneDetailsPositioningContainer, (GameObject)runeDetailsPrefab);
		_runeDetails.Initialize(() => { });
		
		_showWaiter.Called(ResourcesLoaded);
	}
	
	/// <summary>
	/// Marks that a rune card is about to appear, which pauses the reveal coroutine at once.
	/// Returns false without setting the flag if the id was already shown or has no definition.
	/// This method runs at reveal start; ShowRuneDetails runs later, when the animation completes.
	/// </summary>
	bool AboutToShowRuneDetails(string id)
	{
		if (_shownRuneCardIds.Contains(id) == true)
		{
			return false;
		}
		
		if (_domain.RuneDefinitions.FindRuneDefinition(id) == null)
		{
			this.LogError("Attempted to show an invalid Rune ID on the Rune Reveal details panel: " + id);
			return false;
		}
		
		_waitingForUserToDismissRuneCard = true;
		
		return true;
	}
	
	void ShowRuneDetails(string id)
	{
		_waitingForUserToDismissRuneCard = true;
		
		if (_shownRuneCardIds.Contains(id) == false)
		{
			_shownRuneCardIds.Add(id);
		}
		
		RuneDefinitionDO definition = _domain.RuneDefinitions.FindRuneDefinition(id);
		_runeDetails.ShowRune(definition);
		// Viewing the card clears the rune's newly-owned marker.
		definition.NewlyOwned = false;

        Elements.RuneDetailsContainer.enabled = true;
	}
	
	void OnRuneDetailsTouched(iGUIElement caller = null)
	{
		HideRuneDetails();
	}
	
	void HideRuneDetails()
	{
        Elements.RuneDetailsContainer.enabled = false;
		_waitingForUserToDismissRuneCard = false;
	}
	
	public void OnDetailCardRequested(string id)
	{
		ShowRuneDetails(id);
	}
	
	void SetupRevealObjects()
	{
		// Rewards are laid out in a fixed order: runes, then keys, then vouchers, then one potion
		// slot if any potions were granted. This is also the order in which the coroutine reveals
		// them.
		int numRewards = _rewards.Rewards.Count + _rewards.Keys.icons.Count  + _rewards.Vouchers.icons.Count;
		if (_rewards.Revive_Potions != 0)
		{
		    numRewards++;
		}

		bool singleRow = numRewards <= REVEAL_REWARDS_PER_LINE;
		float scrollPos = DEFAULT_POPUP_FADE_DURATION * (Elements.RuneScrollArea.rect.width - Elements.RuneScrollArea.root.guiSkin.horizontalScrollbar.fixedHeight - 1f);
		
		int columnIndex = 0;
		NexusRewardRevealSmartElements lastElements = null;
		
		for (int index = 0; index < _rewards.Rewards.Count; index++)
		{
            GameObject gobj = _rewardRevealPool.GetElement();
            gobj.SetActive(true);
			NexusRewardRevealSmartElements elements = SmartObjectUtil.PushListItemWithAllocatedElement<NexusRewardRevealSmartElements>(Elements.RuneAspectContainer, gobj);
			_generatedRevealObjects.Add(gobj);
			_rewardRevealElements.Add(elements);
			
			// Column x is (index % 5) * 0.25 and row y is (index / 5) * twice the container
			// height; a single row is centred at y 0.5. For example, with 7 rewards, index 6 lands
			// at x 0.25 and y = 2 × height.
			elements.NexusRevealObjectContainer.setPosition(new Vector2((columnIndex % REVEAL_REWARDS_PER_LINE) * 0.25f,  (singleRow == true) ? 0.5f : ((columnIndex / REVEAL_REWARDS_PER_LINE) * (elements.NexusRevealObjectContainer.positionAndSize.height * 2))));
			RewardReveal rewardReveal = _rewards.Rewards[index];
			elements.CommonConfiguration(OnRewardRevealed, false, (Texture)_loadedObjects.GetFirst(rewardReveal.HiddenIcon).Get(), (Texture)_loadedObjects.GetFirst(rewardReveal.RevealIcon).Get(), rewardReveal.RevealFanfare, OnRewardRevealedAnimationComplete);
			elements.ConfigureForRunes(rewardReveal.RuneDef.Id, OnDetailCardRequested);
			
			elements.NexusRevealObjectContainer.refreshRect();
			
			lastElements = elements;
			
			columnIndex++;
		}
		
		string commonBorderlessIcon = RarityUtils.GetUnitRarityBorderlessIcons()[(int)RarityEnum.Common];
		for (int keyIndex = 0; keyIndex < _rewards.Keys.icons.Count; keyIndex++)
		{
            GameObject gobj = _rewardRevealPool.GetElement();
            gobj.SetActive(true);
			NexusRewardRevealSmartElements elements = SmartObjectUtil.PushListItemWithAllocatedElement<NexusRewardRevealSmartElements>(Elements.RuneAspectContainer, gobj);
			_generatedRevealObjects.Add(gobj);
			_rewardRevealElements.Add(elements);
			
			elements.NexusRevealObjectContainer.setPosition(new Vector2((columnIndex % REVEAL_REWARDS_PER_LINE) * 0.25f,  (singleRow == true) ? 0.5f : ((columnIndex / REVEAL_REWARDS_PER_LINE) * (elements.NexusRevealObjectContainer.positionAndSize.height * 2))));
			// Keys and vouchers read the same index from their parallel amount, icon and tint
			// lists filled in PrepareRewards.
			elements.CommonConfiguration(OnRewardRevealed, false, (Texture)_loadedObjects.GetFirst(commonBorderlessIcon).Get(), (Texture)_loadedObjects.GetFirst(_rewards.Keys.icons[keyIndex]).Get(), RewardReveal.Fanfare.Normal, OnRewardRevealedAnimationComplete);
			elements.ConfigureForCurrency(_rewards.Keys.amounts[keyIndex], _rewards.Keys.iconTints[keyIndex], _rewards.Keys.amountTints[keyIndex]);

			elements.NexusRevealObjectContainer.refreshRect();
			
			lastElements = elements;
			
			columnIndex++;
		}
		
		for (int voucherIndex = 0; voucherIndex < _rewards.Vouchers.icons.Count; voucherIndex++)
		{
            GameObject gobj = _rewardRevealPool.GetElement();
            gobj.SetActive(true);
			NexusRewardRevealSmartElements elements = SmartObjectUtil.PushListItemWithAllocatedElement<NexusRewardRevealSmartElements>(Elements.RuneAspectContainer, gobj);
			_generatedRevealObjects.Add(gobj);
			_rewardRevealElements.Add(elements);
			
			elements.NexusRevealObjectContainer.setPosition(new Vector2((columnIndex % REVEAL_REWARDS_PER_LINE) * 0.25f,  (singleRow == true) ? 0.5f : ((columnIndex / REVEAL_REWARDS_PER_LINE) * (elements.NexusRevealObjectContainer.positionAndSize.height * 2))));
			elements.CommonConfiguration(OnRewardRevealed, false, (Texture)_loadedObjects.GetFirst(commonBorderlessIcon).Get(), (Texture)_loadedObjects.GetFirst(_rewards.Vouchers.icons[voucherIndex]).Get(), RewardReveal.Fanfare.Normal, OnRewardRevealedAnimationComplete);
			elements.ConfigureForCurrency(_rewards.Vouchers.amounts[voucherIndex], _rewards.Vouchers.iconTints[voucherIndex], _rewards.Vouchers.amountTints[voucherIndex]);

			elements.NexusRevealObjectContainer.refreshRect();
			
			lastElements = elements;
			
			columnIndex++;
		}

		if (_rewards.Revive_Potions != 0)
		{
            GameObject gobj = _rewardRevealPool.GetElement();
            gobj.SetActive(true);
		    NexusRewardRevealSmartElements elements = SmartObjectUtil.PushListItemWithAllocatedElement<NexusRewardRevealSmartElements>(Elements.RuneAspectContainer, gobj);
            _generatedRevealObjects.Add(gobj);
		    _rewardRevealElements.Add(elements);
		
		    elements.NexusRevealObjectContainer.setPosition(new Vector2((columnIndex % REVEAL_REWARDS_PER_LINE) * 0.25f,  (singleRow == true) ? 0.5f : ((columnIndex / REVEAL_REWARDS_PER_LINE) * (elements.NexusRevealObjectContainer.positionAndSize.height * 2))));
		    elements.CommonConfiguration(OnRewardRevealed, false, (Texture)_loadedObjects.GetFirst(commonBorderlessIcon).Get(), (Texture)_loadedObjects.GetFirst(REVIVE_POTION_ICON).Get(), RewardReveal.Fanfare.Normal, OnRewardRevealedAnimationComplete);
		    // All granted potions share one tile, which shows the total count.
		    elements.ConfigureForCurrency(_rewards.Revive_Potions.ToString(), Color.white, Color.white);

		    elements.NexusRevealObjectContainer.refreshRect();
		
		    lastElements = elements;
		
		    columnIndex++;
		}
		
		if (lastElements != null)
		{
			Elements.RuneScrollArea.refreshRect();
			
			float lastMax = lastElements.NexusRevealObjectContainer.rect.y + scrollPos;
			
			float newHeight = lastMax + Elements.RuneScrollArea.root.guiSkin.horizontalScrollbar.fixedHeight - 1f;
			// The content height is set as a fraction of the visible height and clamped to at
			// least 1, so the content area is never shorter than the view.
			float scrollAreaMaxHeight = newHeight / Elements.RuneScrollArea.rect.height;
			
			Elements.RuneScrollArea.setAreaHeight(true, Mathf.Max(1f, scrollAreaMaxHeight));
		}
		
		Elements.RuneScrollArea.setAreaWidth(false, Elements.RuneScrollArea.rect.width - Elements.RuneScrollArea.root.guiSkin.verticalScrollbar.fixedWidth - 1f);
		
		// Starts scrolled to the top so the first row is visible when revealing begins.
		Elements.RuneScrollArea.setVerticalScrollPosition(0f);
	}
	
	void PlayRevealFanfare()
	{
		Elements.PopupShapeContainer.StartCoroutine(PlayRevealFanfareCoroutine());
	}
	
	System.Collections.IEnumerator PlayRevealFanfareCoroutine()
	{
		HideRuneDetails();
		
		// The player cannot scroll while the reveal sequence is running.
		Elements.RuneScrollArea.isLocked = true;
		
		foreach (NexusRewardRevealSmartElements revealElements in _rewardRevealElements)
		{
			revealElements.Reveal();

			// A rune reveal sets the waiting flag from its callback, so the next reveal is held
			// until the card is dismissed. The fixed delay then spaces the reveals.
			while (_waitingForUserToDismissRuneCard == true)
			{
				yield return null;
			}
			
			yield return new WaitForSeconds(TIME_BETWEEN_REWARD_REVEALS);
		}
		
		Elements.RuneScrollArea.isLocked = false;
	}
	
	void OnDone(iGUIElement caller = null)
	{
		Destroy();
	}
	
	void OnBuyAnother(iGUIElement caller = null)
	{
		// The item id is read now, because the helper callback runs after the purchase completes.
		string itemId = _domain.PurchasingItem.ItemId;
		System.Action helperCallback = delegate()
		{
			StoreTabsPopupView storeTabsPopupView = UIC.GetView<StoreTabsPopupView>();
			if (storeTabsPopupView != null)
			{
				storeTabsPopupView.RunePackPurchaseCompletedCallback(itemId);
			}
			else
			{
				// Without the store popup open, this popup is reopened. Show destroys any existing
				// instance first, so the new pack gets a fresh view.
				RuneRevealPopupView.Show();
			}
		};
		StoreManager.GetStoreInstance().SetHelperCallback(helperCallback);
		StoreManager.GetStoreInstance().Purchase(itemId, PurchaseLocationEnum.RuneRevealPopupView);
	}
	
	/// <summary>
	/// Builds _rewards from the domain's pack contents; UIC_Show and SetupRevealObjects read the
	/// structure built here.
	/// </summary>
	void PrepareRewards()
	{
		_rewards = new RewardReveals();
		
		// Stays false unless the pack contains at least one rune; this decides the window title.
		_hasRunesInPack = false;
		foreach (RuneDO rune in _domain.PackContents.Runes)
		{
			_rewards.Rewards.Add(new RewardReveal(rune.RuneDef));
			_hasRunesInPack = true;
		}
		
		foreach (PackContentsDO.Item key in _domain.PackContents.Keys)
		{	     
			NexusKeyDefinitionDO keyDefinition = _domain.NexusKeyDefinitions.GetKeyDefinition(key.Id);
			
			// The four key lists are filled in step so that one index describes one key across
			// amount, icon, icon tint and amount tint.
			_rewards.Keys.amounts.Add(key.Quantity.ToString());
			_rewards.Keys.icons.Add(keyDefinition.LargeIcon);
            _rewards.Keys.iconTints.Add(keyDefinition.TintColor);
            _rewards.Keys.amountTints.Add(Color.white);
		}
		
		
		foreach (PackContentsDO.Item voucher in _domain.PackContents.Vouchers)
		{	
			PackVoucherDefinitionDO voucherDefinition = _domain.PackVoucherDefinitions.GetVoucherDefinition(voucher.Id);
			
			_rewards.Vouchers.amounts.Add(voucher.Quantity.ToString());
			_rewards.Vouchers.icons.Add(voucherDefinition.LargeIcon);
            _rewards.Vouchers.iconTints.Add(Color.white);
            _rewards.Vouchers.amountTints.Add(Color.white);
		}
		
		_rewards.Revive_Potions += _domain.PackContents.PotionCount;
		
		// Runes are sorted before layout, so the grid order and the reveal order follow the
		// comparison in RewardReveal.
		_rewards.Rewards.Sort();
	}
	
	void OnRewardRevealed(NexusRewardRevealSmartElements rewardElements)
	{	
		ScrollToReward(rewardElements);
		
		if (rewardElements.IsCurrency == true)
		{
			return;
		}
		
		// Currency tiles only scroll. A rune tile also raises the waiting flag right away, so the
		// coroutine pauses while the flip animation plays.
		if (_rewards.Rewards.Exists((RewardReveal reward) => { return reward.RuneStatCardDefinitionID == rewardElements.RevealRuneCardID; }) == true)
		{
			AboutToShowRuneDetails(rewardElements.RevealRuneCardID);
		}
	}
	
	void OnRewardRevealedAnimationComplete(NexusRewardRevealSmartElements rewardElements)
	{
		if (rewardElements.IsCurrency == true)
		{
			return;
		}
		
		if (_rewards.Rewards.Exists((RewardReveal reward) => { return reward.RuneStatCardDefinitionID == rewardElements.RevealRuneCardID; }) == true)
		{
			// Checked again because the id may already have been shown earlier in this pack. In
			// that case the card is skipped and the reveal goes on.
			if (AboutToShowRuneDetails(rewardElements.RevealRuneCardID) == true)
			{
				ShowRuneDetails(rewardElements.RevealRuneCardID);
			}
		}
	}

    void ScrollToReward(NexusRewardRevealSmartElements rewardElements)
	{
		if (_rewardRevealElements.Count <= REVEAL_REWARDS_PER_LINE)
		{
			return;
		}
		
		// Centres the tile vertically. For example, a tile at y 300 with height 80, in a 200-high
		// area, gives 300 − 100 + 40 = 240.
		float scrollPos = rewardElements.NexusRevealObjectContainer.rect.y - (Elements.RuneScrollArea.rect.height / 2f) + (rewardElements.NexusRevealObjectContainer.rect.height / 2f);
		Elements.RuneScrollArea.scrollToVertical(scrollPos, TIME_TO_SCROLL_TO_REWARD);
	}
	
	/// <summary>
	/// Replaces any open instance with a new one over a darkened screen.
	/// </summary>
	public static void Show()
	{
		RuneRevealPopupView runeRevealView = UIC.GetView<RuneRevealPopupView>();
		if (runeRevealView != null)
		{
			runeRevealView.Destroy();
		}
		
		UIC.ShowView<RuneRevealPopupView>(null, true, null, BusyOverlay.BusyOverlayMode.darkenedScreen);
	}
}
