using System;
using System.Collections;
using System.Collections.Generic;
using Protos;
using UnityEngine;

/// <summary>
/// This popup shows a series of SmartObjects representing unopened gear that
/// animate between an initial state and a revealed state.
/// </summary>
public class GearRevealPopupView : PopupView
{
	private const float TIME_TO_SCROLL_TO_REWARD = 0.1f;
	private const int REVEAL_REWARDS_PER_LINE = 5;
	private const float TIME_BETWEEN_REWARD_REVEALS = 0.5f;

	private const string GEAR_PURCHASE_REWARD_SMART = "NexusRewardRevealSmartObject";

	private SmartObjectPool _rewardRevealPool;
	private ResourceCollection _loadedObjects;

	private RewardReveals _rewards;
	private int _totalNumberOfRewardsRevealed;


	// Holds the generated reveal objects, which aren't managed by this object's element system.
	private List<NexusRewardRevealSmartElements> _rewardRevealElements = new List<NexusRewardRevealSmartElements>();
	// Holds the actual GameObjects we need to destroy later.
	private List<GameObject> _generatedRevealObjects = new List<GameObject>();
	private bool _waitingForUserToDismissGearCard;

	private GearDetailsSmartElements _gearDetails;
	private List<string> _shownGearCardIds;
	private Waiter _showWaiter = new Waiter();
	private bool hideBuyAnother;

	private const string REVIVE_POTION_ICON = "tex.Ico_Revive";

	private const string GEAR_REVEAL_WINDOW_TITLE_LOC_STRING			= "GEAR_REVEAL_WINDOW_TITLE";
	private const string GEAR_REVEAL_WINDOW_DEFAULT_INSTRUCTIONS_LOC_STRING = "GEAR_REVEAL_WINDOW_INSTRUCTIONS";
	private const string GEAR_REVEAL_DONE_LOC_STRING = "RUNE_REVEAL_DONE";
	private const string GEAR_REVEAL_BUY_ANOTHER_LOC_STRING = "RUNE_REVEAL_BUY_ANOTHER";

	[Inject]
	private AudioPoolSystem _audioSystem;

	private GearRevealPopupElements Elements { get { return (GearRevealPopupElements)_elements; } }

	public override bool OnBackPressed()
	{
		if (_waitingForUserToDismissGearCard)
		{
			// User is trying to dismiss the gear card.
			OnGearDetailsTouched();
		}
		else
		{
			// Treat this as 'Done'
			OnDone();
		}
		return true;
	}


	public override bool UIC_Initialize(UIC_Callback callback)
	{
		SetPrefab("GearRevealPopupV");
		return base.UIC_Initialize(callback);
	}


	public override bool UIC_Destroy(UIC_Callback callback)
	{
		// A bug in iGUI or our code prevents the first click from being received when we reveal this
		// popup next. Just starting the destroy process should block any future touches.
		HideGearDetails();

		if (_gearDetails != null)
		{
			_gearDetails.Shutdown();
			Destroy(_gearDetails.gameObject);
			_gearDetails = null;
		}

		if (_loadedObjects != null)
		{
			_loadedObjects.ReleaseAll();
			_loadedObjects = null;
		}

		// Destroy all of the gameobjects parented to us that we don't manage cleanly through our element system.
		foreach (GameObject revealObject in _generatedRevealObjects)
		{
			Destroy(revealObject);
		}

		return base.UIC_Destroy(callback);
	}


	/// <summary>
	/// Called when view is readied to be shown.
	/// </summary>
	public override void UIC_OnReadyToShow()
	{
		base.UIC_OnReadyToShow();

		PrepareRewards();

		_shownGearCardIds = new List<string>();

		// Setup our callbacks.
		Elements.BuyAnotherButton.clickUpCallback = BlockInput(OnBuyAnother, BusyOverlay.BusyOverlayMode.disabled, 0, "CLICKCATCHER_WAIT");
		Elements.DoneNextButton.clickUpCallback = BlockInput(OnDone, BusyOverlay.BusyOverlayMode.disabled, 0, "CLICKCATCHER_WAIT");
		Elements.DismissGearDetailsButton.clickUpCallback = OnGearDetailsTouched;

		// Localize our strings
		Elements.TitleLabel.label.text = _localizationManager.Localize(GEAR_REVEAL_WINDOW_TITLE_LOC_STRING);
		Elements.BuyAnotherButton.label.text = _localizationManager.Localize(GEAR_REVEAL_BUY_ANOTHER_LOC_STRING);
		Elements.DoneNextButton.label.text = _localizationManager.Localize(GEAR_REVEAL_DONE_LOC_STRING);

		Elements.BuyAnotherButton.enabled = !hideBuyAnother;


		HideGearDetails();
	}

	public override bool UIC_Show(UIC_Callback callback = null)
	{

		// Two signals gate the reveal setup: the reveal object pool and, when resources are
		// requested, the loaded resources. Only when every waited signal has been called does the
		// callback build the reveal objects, start the fanfare and report the show as finished.
		_showWaiter.Wait(SmartObjectsReady).OnFinished( () =>
		{
			SetupRevealObjects();
			PlayRevealFanfare();
			callback(this, true);
		});

		// The gear details card is always requested, so this list is never empty and the resource
		// load always runs.
		List<string> resources = new List<string>();
		resources.Add("ui.GearDetailsSmart");
		foreach (RewardReveal reward in _rewards.Rewards)
		{
			// The frame texture added here is the one for the gear's rarity, while the reveal
			// setup looks frames up by FrameIcon. The two must name the same resource or that
			// lookup fails.
			if (!string.IsNullOrEmpty(reward.FrameIcon) && !resources.Contains(reward.FrameIcon))
				resources.Add(RarityUtils.GetGearRarityFrame(reward.GearDef.Rarity));
			if (!resources.Contains(reward.RevealIcon))
				resources.Add(reward.RevealIcon);
			if (!resources.Contains(reward.HiddenIcon))
				resources.Add(reward.HiddenIcon);
		}

		foreach (string keyIcon in _rewards.Keys.icons)
		{
			if (!resources.Contains(keyIcon))
				resources.Add(keyIcon);
		}

		foreach (string voucherIcon in _rewards.Vouchers.icons)
		{
			if (!resources.Contains(voucherIcon))
				resources.Add(voucherIcon);
		}

		if(_rewards.Revive_Potions != 0 && !resources.Contains(REVIVE_POTION_ICON))
		{
			resources.Add(REVIVE_POTION_ICON);
		}

		// Keys, vouchers and potions share the normal-rarity borderless icon as their hidden
		// texture, so it is loaded only when at least one of them is present.
		if(_rewards.Keys.icons.Count != 0 || _rewards.Vouchers.icons.Count != 0 || _rewards.Revive_Potions != 0)
		{
			string rarityIcon = RarityUtils.GetUnitRarityBorderlessIcons()[(int)Rarity.NORMAL];
			if(!resources.Contains(rarityIcon))
				resources.Add(rarityIcon);
		}

		if (resources.Count > 0)
		{
			_showWaiter.Wait(ResourcesLoaded);
			ResourceCache.Instance.GetResources(resources,
				//Success Callback
				(resCollection, payload) =>
				{
					_loadedObjects = resCollection;
					ResourcesLoaded();
				},
				//Loaded Callback
				null,
				//Fail Callback
				(resError, payload) =>
				{
					this.LogError("Could not load smart objects for GearRevealPopupView!");
					// A failed load leaves the waiter unfinished, so the popup is abandoned by
					// returning to the main screen.
					Injector.Instance.Get<StateController>().EnterState<MainScreenState>(null, BusyOverlay.BusyOverlayMode.rotatingTips, 0, "CLICKCATCHER_WAIT");
				});
		}

		// Only show the more button if the user hasn't already hit the max purchase limit for this pack.
		Elements.BuyAnotherButton.enabled = _domain.PackContents.CanPurchaseAgain && !hideBuyAnother;

		SmartObjectPool.GetOrCreateSmartObjectPool(GEAR_PURCHASE_REWARD_SMART, (SmartObjectPool pool) =>
		{
			_rewardRevealPool = pool;
			SmartObjectsReady();
		});

		return base.UIC_Show(null);
	}

	private void SmartObjectsReady()
	{
		// This is the same method reference passed to Wait above, and the waiter matches on it, so
		// it must not be replaced by a lambda.
		_showWaiter.Called(SmartObjectsReady);
	}

	private void ResourcesLoaded()
	{
		//Load the smart object
		UnityEngine.Object gearDetailsSmartObj = _loadedObjects.GetFirst("ui.GearDetailsSmart").Get();
		// An existing details card under the container is reused, so showing the popup again does
		// not push a second one.
		_gearDetails = Elements.GearDetailsPositioningContainer.GetComponentInChildren<GearDetailsSmartElements>();
		if (_gearDetails == null)
		{
			_gearDetails = SmartObjectUtil.PushListItem<GearDetailsSmartElements>(Elements.GearDetailsPositioningContainer, (GameObject)gearDetailsSmartObj, true);
		}

		_gearDetails.Initialize( () => { } );

		_showWaiter.Called(ResourcesLoaded);
	}

	private bool AboutToShowGearDetails(string id)
	{
		// Each gear card opens automatically at most once per showing, because _shownGearCardIds
		// is reset in UIC_OnReadyToShow.
		if (_shownGearCardIds.Contains(id))
		{
			// Already shown.
			return false;
		}

		if (_domain.GearDefinitions.GetGearDefinition(id) == null)
		{
			this.LogError("Attempted to show an invalid gear ID on the Gear Reveal details panel: " + id);
			return false;
		}

		// Setting this flag pauses the reveal coroutine until the card is dismissed, even before
		// the card itself is shown.
		_waitingForUserToDismissGearCard = true;
		return true;
	}

	private void ShowGearDetails(string id)
	{
		// Setting the flag here also covers cards opened by request, which skip
		// AboutToShowGearDetails.
		_waitingForUserToDismissGearCard = true;

		if (!_shownGearCardIds.Contains(id))
			_shownGearCardIds.Add(id);

		GearDefinitionDO gearDef = _domain.GearDefinitions.GetGearDefinition(id);
		_gearDetails.ShowGear(gearDef);
		Elements.GearDetailsContainer.enabled = true;
	}

	private void OnGearDetailsTouched(iGUI.iGUIElement caller = null)
	{
		HideGearDetails();
	}

	private void HideGearDetails()
	{
		Elements.GearDetailsContainer.enabled = false;
		_waitingForUserToDismissGearCard = false;
	}

	public void OnDetailCardRequested(string id)
	{
		ShowGearDetails(id);
	}


	/// <summary>
	/// Sets up the objects that will be animating on the screen, revealing the contents of this pack.
	/// </summary>
	private void SetupRevealObjects()
	{
		// If we only have a few rewards, setup the panel differently to center them better.
		int totalUniqueRewards = _rewards.Rewards.Count + _rewards.Keys.icons.Count + _rewards.Vouchers.icons.Count +( _rewards.Revive_Potions == 0 ? 0 : 1);
		bool singleRowSetup = totalUniqueRewards <= REVEAL_REWARDS_PER_LINE;

		float amountOfHorizontalScroll = Elements.GearScrollArea.rect.width - Elements.GearScrollArea.root.guiSkin.horizontalScrollbar.fixedHeight - 1;
		// The width-based value is scaled by the popup fade duration. It is used below as extra
		// height for the scroll area.
		amountOfHorizontalScroll *= PopupView.DEFAULT_POPUP_FADE_DURATION;
		int revealIndex = 0;
		NexusRewardRevealSmartElements rewardRevealElements = null;


		// The loops place reward slots in this order: gear, then keys, then vouchers, then
		// potions. That same order is the order of the reveal sequence.
		for (int i = 0; i < _rewards.Rewards.Count; i++)
		{
			GameObject rewardRevealObjObj = _rewardRevealPool.GetElement();
			rewardRevealObjObj.SetActive(true);
			NexusRewardRevealSmartElements rewardRevealObj = SmartObjectUtil.PushListItemWithAllocatedElement<NexusRewardRevealSmartElements>(Elements.GearAspectContainer, rewardRevealObjObj);


			// Keep track of this gameobject so that we can destroy it later on.
			_generatedRevealObjects.Add(rewardRevealObjObj);

			// And keep track of its elements object so that we can reveal it later on
			_rewardRevealElements.Add(rewardRevealObj);

			// Always building rows of 5.
			rewardRevealObj.NexusRevealObjectContainer.setPosition(new Vector2((revealIndex % REVEAL_REWARDS_PER_LINE) * 0.25f, singleRowSetup ? 0.5f : revealIndex / REVEAL_REWARDS_PER_LINE * (rewardRevealObj.NexusRevealObjectContainer.positionAndSize.height * 2f)));  // Certified resolution independent code.

			RewardReveal reward = _rewards.Rewards[i];
			rewardRevealObj.CommonConfiguration(OnRewardRevealed, true, (Texture)_loadedObjects.GetFirst(reward.HiddenIcon).Get(), (Texture)_loadedObjects.GetFirst(reward.RevealIcon).Get(), reward.RevealFanfare, OnRewardRevealedAnimationComplete);
			rewardRevealObj.ConfigureForGear(reward.GearDef.Id, (Texture)_loadedObjects.GetFirst(reward.FrameIcon).Get(), OnDetailCardRequested);
			rewardRevealObj.NexusRevealObjectContainer.refreshRect();
			rewardRevealElements = rewardRevealObj;
			revealIndex++;
		}

		String rarityBorderlessIcon = RarityUtils.GetUnitRarityBorderlessIcons()[(int)Rarity.NORMAL];

		for (int i = 0; i < _rewards.Keys.icons.Count; i++)
		{
			GameObject rewardRevealObjObj = _rewardRevealPool.GetElement();
			rewardRevealObjObj.SetActive(true);
			NexusRewardRevealSmartElements rewardRevealObj = SmartObjectUtil.PushListItemWithAllocatedElement<NexusRewardRevealSmartElements>(Elements.GearAspectContainer, rewardRevealObjObj);

			// Keep track of this gameobject so that we can destroy it later on.
			_generatedRevealObjects.Add(rewardRevealObjObj);

			// And keep track of its elements object so that we can reveal it later on
			_rewardRevealElements.Add(rewardRevealObj);

			// Always building rows of 5.
			rewardRevealObj.NexusRevealObjectContainer.setPosition(new Vector2((revealIndex % REVEAL_REWARDS_PER_LINE) * 0.25f, singleRowSetup ? 0.5f : revealIndex / REVEAL_REWARDS_PER_LINE * (rewardRevealObj.NexusRevealObjectContainer.positionAndSize.height * 2f)));  // Certified resolution independent code.

			rewardRevealObj.CommonConfiguration(OnRewardRevealed, false,  (Texture)_loadedObjects.GetFirst(rarityBorderlessIcon).Get(), (Texture)_loadedObjects.GetFirst(_rewards.Keys.icons[i]).Get(), RewardReveal.Fanfare.Normal, OnRewardRevealedAnimationComplete);
			rewardRevealObj.ConfigureForCurrency(_rewards.Keys.amounts[i], _rewards.Keys.iconTints[i], _rewards.Keys.amountTints[i]);
			rewardRevealObj.NexusRevealObjectContainer.refreshRect();
			rewardRevealElements = rewardRevealObj;
			revealIndex++;
		}

		for (int i = 0; i < _rewards.Vouchers.icons.Count; i++)
		{
			GameObject rewardRevealObjObj = _rewardRevealPool.GetElement();
			rewardRevealObjObj.SetActive(true);
			NexusRewardRevealSmartElements rewardRevealObj = SmartObjectUtil.PushListItemWithAllocatedElement<NexusRewardRevealSmartElements>(Elements.GearAspectContainer, rewardRevealObjObj);

			// Keep track of this gameobject so that we can destroy it later on.
			_generatedRevealObjects.Add(rewardRevealObjObj);

			// And keep track of its elements object so that we can reveal it later on
			_rewardRevealElements.Add(rewardRevealObj);

			// Always building rows of 5.
			rewardRevealObj.NexusRevealObjectContainer.setPosition(new Vector2((revealIndex % REVEAL_REWARDS_PER_LINE) * 0.25f, singleRowSetup ? 0.5f : revealIndex / REVEAL_REWARDS_PER_LINE * (rewardRevealObj.NexusRevealObjectContainer.positionAndSize.height * 2f)));  // Certified resolution independent code.

			rewardRevealObj.CommonConfiguration(OnRewardRevealed, false, (Texture)_loadedObjects.GetFirst(rarityBorderlessIcon).Get(), (Texture)_loadedObjects.GetFirst(_rewards.Vouchers.icons[i]).Get(), RewardReveal.Fanfare.Normal, OnRewardRevealedAnimationComplete);
			rewardRevealObj.ConfigureForCurrency(_rewards.Vouchers.amounts[i], _rewards.Vouchers.iconTints[i], _rewards.Vouchers.amountTints[i]);
			rewardRevealObj.NexusRevealObjectContainer.refreshRect();
			rewardRevealElements = rewardRevealObj;
			revealIndex++;
		}

		if (_rewards.Revive_Potions != 0)
		{
			GameObject rewardRevealObjObj = _rewardRevealPool.GetElement();
			rewardRevealObjObj.SetActive(true);
			NexusRewardRevealSmartElements rewardRevealObj = SmartObjectUtil.PushListItemWithAllocatedElement<NexusRewardRevealSmartElements>(Elements.GearAspectContainer, rewardRevealObjObj);

			// Keep track of this gameobject so that we can destroy it later on.
			_generatedRevealObjects.Add(rewardRevealObjObj);

			// And keep track of its elements object so that we can reveal it later on
			_rewardRevealElements.Add(rewardRevealObj);

			// Always building rows of 5.
			rewardRevealObj.NexusRevealObjectContainer.setPosition(new Vector2((revealIndex % REVEAL_REWARDS_PER_LINE) * 0.25f, singleRowSetup ? 0.5f : revealIndex / REVEAL_REWARDS_PER_LINE * (rewardRevealObj.NexusRevealObjectContainer.positionAndSize.height * 2f)));  // Certified resolution independent code.

			rewardRevealObj.CommonConfiguration(OnRewardRevealed, false, (Texture)_loadedObjects.GetFirst(rarityBorderlessIcon).Get(), (Texture)_loadedObjects.GetFirst(REVIVE_POTION_ICON).Get(), RewardReveal.Fanfare.Normal, OnRewardRevealedAnimationComplete);
			rewardRevealObj.ConfigureForCurrency(_rewards.Revive_Potions.ToString(), Color.white, Color.white);
			rewardRevealObj.NexusRevealObjectContainer.refreshRect();
			rewardRevealElements = rewardRevealObj;
			revealIndex++;
		}

		// The variable holds the last slot placed, which is the lowest one. The scroll area is
		// made tall enough to reach it and is never set below 1.
		if (rewardRevealElements != null)
		{
			// Update our scrollview to have the correct calculated position.
			Elements.GearScrollArea.refreshRect();

			float minYPosition = rewardRevealElements.NexusRevealObjectContainer.rect.y + amountOfHorizontalScroll;
			float maxYPosition = minYPosition + Elements.GearScrollArea.root.guiSkin.horizontalScrollbar.fixedHeight - 1;		// Calculate where the right edge of our scrollview will need to be at the end of the reveal.
			float scrollViewHeightToAccommodatePanel = maxYPosition / Elements.GearScrollArea.rect.height;
			Elements.GearScrollArea.setAreaHeight(true, Mathf.Max(1, scrollViewHeightToAccommodatePanel));
		}

		// Ajust the width to accommodate the vertical scroll bar.
		Elements.GearScrollArea.setAreaWidth(false, Elements.GearScrollArea.rect.width - Elements.GearScrollArea.root.guiSkin.verticalScrollbar.fixedWidth - 1);

		// Readjust the scroll position.
		Elements.GearScrollArea.setVerticalScrollPosition(0);
	}


	/// <summary>
	/// Plays the reveal fanfare to show the user their rewards.
	/// </summary>
	private void PlayRevealFanfare()
	{
		Elements.PopupShapeContainer.StartCoroutine(PlayRevealFanfareCoroutine());
	}

	private IEnumerator PlayRevealFanfareCoroutine()
	{

		HideGearDetails();
		// The scroll area stays locked during the reveal so manual scrolling cannot fight the
		// automatic ScrollToReward.
		Elements.GearScrollArea.isLocked = true;
		foreach (NexusRewardRevealSmartElements revealElements in _rewardRevealElements)
		{
			revealElements.Reveal();

			// The coroutine stops here while a gear card is open and moves on to the next reveal
			// only after the user dismisses it.
			while (_waitingForUserToDismissGearCard)
				yield return null;

			yield return new WaitForSeconds(TIME_BETWEEN_REWARD_REVEALS);
		}
		Elements.GearScrollArea.isLocked = false;
	}

	private void OnDone(iGUI.iGUIElement caller = null)
	{
		Destroy();
	}

	private void OnBuyAnother(iGUI.iGUIElement caller = null)
	{
		//We cache this so we can show the gear reveal popup after the purchasing has finished.
		string itemId = _domain.PurchasingItem.ItemId;
		StoreManager.GetStoreInstance().SetHelperCallback(() => 
		{
			// Return to the store.
			var storePopup = UIC.GetView<StoreTabsPopupView>(false, false);
			if (storePopup != null)
			{
				// The storepopup exists, call this function to show the gear pack and account for the reveal popup 
				//	like the purchase successful screen.
				storePopup.GearPackPurchaseCompletedCallback(itemId,false);
			}
			else
			{
				// We had to purchase completely out of the store.  So just reopen our view.
				Show(false);
			}
		});

        StoreManager.GetStoreInstance().Purchase(itemId, PurchaseLocationEnum.GearRevealPopupView);
	} 

	private void PrepareRewards()
	{
		_rewards = new RewardReveals();
		foreach (var gear in _domain.PackContents.Gear)
			_rewards.Rewards.Add(new RewardReveal(_domain.GearDefinitions.GetGearDefinition(gear.DefinitionId), true));

		for (int i = 0; i < _domain.PackContents.TomeCount; i++)
			_rewards.Rewards.Add(new RewardReveal(GearUtil.GetFakeTomeGearDefintion(), true));

		foreach (var keyContents in _domain.PackContents.Keys)
		{
			NexusKeyDefinitionDO keyDef = _domain.NexusKeyDefinitions.GetKeyDefinition(keyContents.Id);
			_rewards.Keys.amounts.Add(keyContents.Quantity.ToString());
			_rewards.Keys.icons.Add(keyDef.LargeIcon);
			_rewards.Keys.iconTints.Add(keyDef.TintColor);
			_rewards.Keys.amountTints.Add(Color.white);
		}

		foreach (var voucherContents in _domain.PackContents.Vouchers)
		{
			PackVoucherDefinitionDO voucherDef = _domain.PackVoucherDefinitions.GetVoucherDefinition(voucherContents.Id);
			_rewards.Vouchers.amounts.Add(voucherContents.Quantity.ToString());
			_rewards.Vouchers.icons.Add(voucherDef.LargeIcon);
			_rewards.Vouchers.iconTints.Add(Color.white);
			_rewards.Vouchers.amountTints.Add(Color.white);
		}
		_rewards.Revive_Potions += _domain.PackContents.PotionCount;

		// Only gear and tome rewards are sorted. Keys, vouchers and potions keep pack order, and
		// their four parallel lists must stay index-aligned.
		_rewards.Rewards.Sort();
	}
	#region ElementsCallbacks

	private void OnRewardRevealed(NexusRewardRevealSmartElements rewardElements)
	{
		ScrollToReward(rewardElements);

		// Only slots that match a gear reward try to open a details card. Currency slots have no
		// card and fall through.
		if (_rewards.Rewards.Exists((RewardReveal reward) => { return reward.GearStatCardDefinitionId == rewardElements.RevealGearCardId; }))
		{
			// The return value is ignored here. The call only sets the wait flag early, so the
			// coroutine pauses before the reveal animation has finished.
			AboutToShowGearDetails(rewardElements.RevealGearCardId);
		}
	}

	private void OnRewardRevealedAnimationComplete(NexusRewardRevealSmartElements rewardElements)
	{
		if (_rewards.Rewards.Exists((RewardReveal reward) => { return reward.GearStatCardDefinitionId == rewardElements.RevealGearCardId; }))
		{
			// If the card was already shown or the gear id is invalid, this returns false and no
			// card opens. In the invalid case the wait flag is never set, so the reveal is not
			// blocked.
			if (AboutToShowGearDetails(rewardElements.RevealGearCardId))
			{
				ShowGearDetails(rewardElements.RevealGearCardId);
			}
		}
	}

	#endregion

	/// <summary>
	/// Scrolls to reward.
	/// </summary>
	/// <param name="rewardElements">Reward elements.</param>
	private void ScrollToReward(NexusRewardRevealSmartElements rewardElements)
	{
		// Don't scroll if there's only a few rewards.
		if (_rewardRevealElements.Count <= REVEAL_REWARDS_PER_LINE)
			return;

		// The target offset centres the reward vertically in the scroll area.
		float scrollPositionToScrollTo = rewardElements.NexusRevealObjectContainer.rect.y
			- Elements.GearScrollArea.rect.height / 2 + rewardElements.NexusRevealObjectContainer.rect.height / 2;
		Elements.GearScrollArea.scrollToVertical(scrollPositionToScrollTo, TIME_TO_SCROLL_TO_REWARD);
	}

	
	/// <summary>
	/// Shows the popup. Only used for showing from the store right after a purchase completes, not the inventory.
	/// </summary>
	public static void Show(bool hideBuyAnother = false) 
	{
		// Destroy if already exists (maybe force close from purchase)
		var popup = UIC.GetView<GearRevealPopupView>(false, false); 
		if (popup != null)	popup.Destroy();

		// Show
		popup = UIC.ShowView<GearRevealPopupView>(null, true, null, BusyOverlay.BusyOverlayMode.darkenedScreen);
		// This is set after ShowView. It is read again in UIC_Show, which runs after ShowView
		// returns, so the value still applies there.
		popup.hideBuyAnother = hideBuyAnother;
	}
}
