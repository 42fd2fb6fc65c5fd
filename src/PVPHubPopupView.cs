/*
 * Builds the PvP hub popup, which offers the current PvP event on one side and proving grounds
 * matchmaking on the other. Loading waits on one object pool and two textures through
 * _smartObjectPoolsWaiter, then reports back through the saved callback. Showing fills the reward
 * list from the proving grounds event's rank awards and reports back through _rewardsWaiter once
 * the list and each row have settled. UIC_OnReadyToShow captures the two event records that the
 * timers and reward list read, so it has to run before UIC_Show. Hiding returns the rows to the
 * pool and releases the loaded textures.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PVPHubPopupView : PopupView
{
	private const string PVP_HUB_POPUP					= "PVPHubPopupV";
	private const string PVP_HUB_TITLE_STRING			= "PVP_HUB_TITLE";
	private const string PVP_HUB_EVENT_SIDE_TITLE_STRING	= "PVP_HUB_EVENT_SIDE_TITLE";
	private const string PVP_HUB_EVENT_SIDE_DESCRIPTION_STRING	= "PVP_HUB_EVENT_SIDE_DESCRIPTION";
	private const string PVP_HUB_GO_BUTTON				= "PVP_HUB_GO_BUTTON_STRING";
	private const string PVP_HUB_PROVING_GROUND_SIDE_TITLE_STRING	= "PVP_HUB_PROVING_GROUND_SIDE_TITLE";
	private const string PVP_HUB_PROVING_GROUND_SIDE_DESCRIPTION_STRING	= "PVP_HUB_PROVING_GROUND_SIDE_DESCRIPTION";
	private const string PVP_HUB_RECOMMENDED_STRING		= "PVP_HUB_RECOMMENDED";
	private const string PVP_HUB_WEEKLY_REWARDS_STRING	= "PVP_HUB_WEEKLY_REWARDS";
	private const string PVP_HUB_STAMINA_STRING			= "PVP_HUB_STAMINA";
	private const string PVP_HUB_DEFENSE_STRING			= "UI_PVP_HUB_DEFENSE";

	private const string PVP_HUB_BANNER_ICON			= "tex.banner";
	private const string PVP_HUB_TROPHY_ICON			= "tex.trophy";

	private const string GUILD_WAR_REWARDS_SINGLE_RANK_STRING = "GUILD_ONSLAUGHT_RANK_TITLE";
	/// <summary>
	/// Positional format for a rank range: the better, numerically smaller rank comes first.
	/// </summary>
	private const string GUILD_WAR_REWARDS_SINGLE_RANK_RANGE_STRING = "{0} - {1}";

	private PVPHubPopupElements	Elements							{ get { return _elements as PVPHubPopupElements; } }

	/// <summary>
	/// Set only when GetOrCreateSmartObjectPool hands back a pool; PopulateRewardsList, Clean and
	/// CleanRewardListItems all read it.
	/// </summary>
	private SmartObjectPool 	_rewardListSmartObjectPool;
	private const string 		REWARD_LIST_ITEM_SMART = "ProvingGroundsRankRewardsSmart";

	private GameEventDO 		_currentGameEvent;
	private GameEventDO 		_currentProvingGroundEvent;
	
	private UIC_Callback		_savedCallback;

	/// <summary>
	/// Every row taken from the pool is recorded here so CleanRewardListItems can detach it and
	/// give it back.
	/// </summary>
	List<GameObject>						_rewardListElementsToClean  = new List<GameObject>();

	/// <summary>
	/// Tracks loading: one pool-ready call and two texture completions.
	/// </summary>
	private readonly Waiter				_smartObjectPoolsWaiter					= new Waiter();
	/// <summary>
	/// Tracks showing: one wait per reward row plus one for the list as a whole.
	/// </summary>
	private readonly Waiter				_rewardsWaiter							= new Waiter();

	/// <summary>
	/// Filled by the two texture loads and released in Clean.
	/// </summary>
	protected List<ResourceHandle> _textureHandles      = new List<ResourceHandle>();
	
	public override bool UIC_Initialize(UIC_Callback callback)
	{
		SetPrefab(PVP_HUB_POPUP);
		return base.UIC_Initialize(callback);
	}

	public override bool UIC_Destroy(UIC_Callback callback)
	{
		return base.UIC_Destroy(callback);
	}
	
	public override void UIC_OnReadyToShow()
	{
		base.UIC_OnReadyToShow();
		if(Elements == null)
		{
			this.LogError("Elements is null");
		}
		else if(Elements.CloseButton == null)
		{
			this.LogError("Close Button is null");
		}
		else
		{
			Elements.CloseButton.clickUpCallback 										= OnClose;       
		}
		Elements.PVPEventButton.clickUpCallback 										= OnPVPEvent;
		Elements.ProvingGroundsButton.clickUpCallback 									= OnProvingGrounds;

		Elements.TitleLabel.label.text													= _localizationManager.Localize(PVP_HUB_TITLE_STRING);
		
		Elements.LeftSideTitle.label.text												= _localizationManager.Localize(PVP_HUB_EVENT_SIDE_TITLE_STRING);
		Elements.LeftSideDescription.label.text											= _localizationManager.Localize(PVP_HUB_EVENT_SIDE_DESCRIPTION_STRING);
		Elements.PVPEventButton.label.text 												= _localizationManager.Localize(PVP_HUB_GO_BUTTON);
		Elements.LeftSideDefenseLabel.label.text										= _localizationManager.Localize(PVP_HUB_DEFENSE_STRING);
		//hide this "Recomended: Normal" text if player's level > setting value
		Elements.RecommendedLabel.enabled												= (_domain.Player.Level <= _config.GetClientPvpHubShowNewPlayerLevel());
		Elements.RecommendedLabel.label.text											= _localizationManager.Localize(PVP_HUB_RECOMMENDED_STRING);

		Elements.RightSideTitle.label.text												= _localizationManager.Localize(PVP_HUB_PROVING_GROUND_SIDE_TITLE_STRING);
		Elements.RightSideDescription.label.text										= _localizationManager.Localize(PVP_HUB_PROVING_GROUND_SIDE_DESCRIPTION_STRING);
		Elements.ProvingGroundsButton.label.text										= _localizationManager.Localize(PVP_HUB_GO_BUTTON);
		Elements.StaminaLabel.label.text												= _localizationManager.Localize(PVP_HUB_STAMINA_STRING);
		Elements.RightSideDefenseLabel.label.text										= _localizationManager.Localize(PVP_HUB_DEFENSE_STRING);
		
		// The sizing container is set to the width of its own content bounds.
		UnityEngine.Rect 	bottomLineBounds 											= Elements.BottomLineSizingContainer.GetContentBounds();
		float 				bottomLineWidth 											= bottomLineBounds.width;

		Elements.BottomLineSizingContainer.setWidth(bottomLineWidth);

		// Each reward cell is half the list's content width and a third of its height; a 400 by
		// 300 list gives 200 by 100 cells.
		Elements.RewardsList.cellItemDims 												= new Vector2(Elements.RewardsList.GetContentBounds().width / 2, Elements.RewardsList.GetContentBounds().height / 3);
		
		_currentGameEvent 																= _domain.GameEvents.CurrentActiveEvent;
		_currentProvingGroundEvent 														= _domain.ProvingGroundsEventsDO.CurrentActiveEvent;
		
		long 				timeRemaining 												= _currentGameEvent.EndTime - _domain.DeviceInfo.ServerAdjustedCurrentTime;
		
		Elements.EventTitle.label.text 													= _localizationManager.Localize(_currentGameEvent.TitleKey);
		Elements.RemainingEventTime.label.text 											= "(" + TimeUtil.ShortTimeString(timeRemaining) + ")"; 
		
		Elements.GameChanger.label.text 												= _localizationManager.Localize(_currentGameEvent.DescriptionKey);
		
		// Stays 0 when there is no active proving grounds event, so the weekly rewards timer shows
		// a zero time.
		long 				provingGroundTimeRemaining 									= 0;
		
		if(_currentProvingGroundEvent != null)
		{
			provingGroundTimeRemaining 													= _currentProvingGroundEvent.EndTime - _domain.DeviceInfo.ServerAdjustedCurrentTime;
		}
		
		Elements.WeeklyRewardsTitle.label.text 											= _localizationManager.Localize(PVP_HUB_WEEKLY_REWARDS_STRING) + " <color=orange>(" + TimeUtil.ShortTimeString(provingGroundTimeRemaining) + ")</color>" ;

		// Applies the platform's shared vertical scrollbar style to this view.
		Injector.Instance.Get<IPlatformSupportPlugin>().PrepareVerticalScrollbarCommonStyle(this);
	}

	public override bool UIC_LoadUIResources(UIC_Callback callback = null)
	{
		if(base.UIC_LoadUIResources())
		{
			// Kept until the pool and both textures are done, when SmartObjectPoolsLoaded passes
			// it back.
			_savedCallback = callback;
			
			_smartObjectPoolsWaiter.Wait(SmartObjectPoolReady);
			// The texture wait needs two calls, one for each LoadTextureIntoIGUIImage below.
			_smartObjectPoolsWaiter.Wait(TextureLoadComplete, 2);
			
			// Registered before any load starts, so the finish handler is in place whenever the
			// last completion arrives.
			_smartObjectPoolsWaiter.OnFinished(SmartObjectPoolsLoaded);
			
			CreateSmartObjectPool(REWARD_LIST_ITEM_SMART, SmartObjectPoolReady);
			
			ResourceCacheUtil.LoadTextureIntoIGUIImage(PVP_HUB_BANNER_ICON, Elements.BannerIcon, _textureHandles, TextureLoadSuccess, TextureLoadFailed, true);
			ResourceCacheUtil.LoadTextureIntoIGUIImage(PVP_HUB_TROPHY_ICON, Elements.TrophyIcon, _textureHandles, TextureLoadSuccess, TextureLoadFailed, true);
			
			return true;
		}
		
		return false;
	}

	void TextureLoadSuccess()
	{
		TextureLoadComplete();
	}
	
	/// <summary>
	/// A failed load counts as complete just like a success, so a missing texture does not stop
	/// loading from finishing.
	/// </summary>
	void TextureLoadFailed(string error)
	{
		TextureLoadComplete();
	}
	
	void TextureLoadComplete()
	{
		_smartObjectPoolsWaiter.Called(TextureLoadComplete);
	}

	void SmartObjectPoolsLoaded()
	{
		if(_savedCallback != null)
		{
			_savedCallback(this, true);
		}		
	}
	
	public void CreateSmartObjectPool(string smartObjectResourceType, System.Action smartObjectPoolReadyCallback)
	{
		SmartObjectPool.GetOrCreateSmartObjectPool(smartObjectResourceType, delegate(SmartObjectPool pool) 
		{
			_rewardListSmartObjectPool = pool;
			smartObjectPoolReadyCallback();
		});
	}

	void SmartObjectPoolReady()
	{
		_smartObjectPoolsWaiter.Called(SmartObjectPoolReady);
	}

	void SmartElementCallback()
	{
	}
	
	public override bool UIC_Show(UIC_Callback callback = null)
	{
		// The list-level wait is registered first; PopulateRewardsList settles it only after every
		// row's wait has been added.
		_rewardsWaiter.Wait(PopulateRewardsComplete);
		_rewardsWaiter.OnFinished(
			delegate
			{
				if(callback != null)
				{
					callback(this, true);
				}
			}
		);
		
		// The show callback runs from _rewardsWaiter's finish handler, not here, so callers learn
		// about the show only after the rows report back.
		PopulateRewardsList();
		return base.UIC_Show();
	}
	
	public override void UIC_OnScrimClicked()
	{
		OnClose(null);
	}
	
	public override void UIC_Update()
	{
	}

	public override bool UIC_Hide(UIC_Callback callback)
	{
		// Hiding tears down rows, pool contents and textures; a later UIC_Show rebuilds the list
		// from the pool.
		Clean();
		return base.UIC_Hide(callback);
	}

	void PopulateRewardsComplete()
	{
		_rewardsWaiter.Called(PopulateRewardsComplete);
	}
	
	void RewardSmartElementCallback()
	{
		_rewardsWaiter.Called(RewardSmartElementCallback);
	}
	
	void PopulateRewardsList()
	{
		// Clears rows from any earlier fill so repeated shows do not stack duplicate entries.
		CleanRewardListItems();

		if(_currentProvingGroundEvent != null)
		{
			for(int i = 0; i < _currentProvingGroundEvent.RankAwards.Count; i++)
			{
				GameEventRankAwardDO		gameEventRankAward			= _currentProvingGroundEvent.RankAwards[i];
				GameObject					element						= _rewardListSmartObjectPool.GetElement();
				ProvingGroundsRankRewardsSmartElements			smartElement				= SmartObjectUtil.PushListItemWithAllocatedElement<ProvingGroundsRankRewardsSmartElements>(Elements.RewardsList, element);
				
				smartElement.gameObject.SetChildrenActive(true);
				
				_rewardListElementsToClean.Add(element);

				string					rankString				= GenerateRankString(gameEventRankAward.LowestRank, gameEventRankAward.HighestRank);
				
				// The row's wait is added before Initialize, and Initialize gets
				// RewardSmartElementCallback as the call that settles it.
				_rewardsWaiter.Wait(RewardSmartElementCallback);
				smartElement.Initialize(rankString, gameEventRankAward, RewardSmartElementCallback);
			}
		}

		Elements.RewardsList.refreshRect();

		// Settles the list-level wait added in UIC_Show; with no proving grounds event this is the
		// only call the waiter gets.
		PopulateRewardsComplete();
	}
	
	/// <summary>
	/// Ranks arrive zero-based and are shown one-based. Equal ranks 0 and 0 give the localized
	/// single-rank text with 1; lowest 9 and highest 5 give "6 - 10".
	/// </summary>
	string GenerateRankString(int lowestRank, int highestRank)
	{
		if(lowestRank == highestRank)
		{
			return _localizationManager.LocalizeAndFormat(GUILD_WAR_REWARDS_SINGLE_RANK_STRING, highestRank + 1);
		}
		else
		{
			return string.Format(GUILD_WAR_REWARDS_SINGLE_RANK_RANGE_STRING, highestRank + 1, lowestRank + 1);
		}
	}
	
	void OnPVPEvent(iGUI.iGUIElement caller)
	{
		AudioPoolSystem.Instance.PlayUIButtonClick();

		Hashtable bundle = new Hashtable();
		// The event goes in under "current-game-event", the same key PlayerLevelUpPopupView checks
		// with GetTransitionInfoItem.
		bundle.Add("current-game-event", _domain.GameEvents.CurrentActiveEvent);
		
		UIC.ShowView<PVPEventInfoPopupView>(bundle, true, null, BusyOverlay.BusyOverlayMode.darkenedScreen, 0.0f);

		Destroy();
	}

	void OnProvingGrounds(iGUI.iGUIElement caller)
	{
		AudioPoolSystem.Instance.PlayUIButtonClick();

		// With no stamina the player is sent to the stamina purchase popup and the hub closes.
		// Otherwise matchmaking starts in PvP mode while the hub stays open.
		if(_domain.Player.Stamina < 1)
		{
			AudioPoolSystem.Instance.PlayUIErrorSound();

			UIC.ShowView<BuyStaminaPopupView>(null, true, null, BusyOverlay.BusyOverlayMode.disabled, 0.0f);
			
			Destroy();
		}
		else
		{
			Hashtable					bundle						= new Hashtable();
			
			bundle.Add("battleMode", BattleMode.PVP);
			
			_stateController.EnterState<BattleMatchmakingScreenState>(bundle, BusyOverlay.BusyOverlayMode.rotatingTips, 0.0f, "CLICKCATCHER_WAIT");
		}
	}
	
	public void Clean()
	{	
		CleanRewardListItems();
		// Called after the rows have been given back, so the pool resets with all of its elements
		// returned.
		_rewardListSmartObjectPool.Reset();                 
		Elements.RewardsList.removeAll();
		
		foreach(ResourceHandle t in _textureHandles) 
		{
			t.Release();
		}
		_textureHandles.Clear();		
	}

	public void CleanRewardListItems() 
	{
		foreach(GameObject obj in _rewardListElementsToClean)
		{
			ProvingGroundsRankRewardsSmartElements element = obj.GetComponent<ProvingGroundsRankRewardsSmartElements>();
			// Each row is detached from the list before it is shut down and handed back to the
			// pool.
			element.gameObject.transform.parent = null;
			element.Shutdown();
			
			_rewardListSmartObjectPool.CleanElement(obj);
		}
		
		_rewardListElementsToClean.Clear();
	}
	
	void OnClose(iGUI.iGUIElement caller)
	{
		AudioPoolSystem.Instance.PlayPopupCloseSound();
		Destroy();
	}

	public override bool OnBackPressed()
	{
		OnClose(null);
		return true;
	}
}
