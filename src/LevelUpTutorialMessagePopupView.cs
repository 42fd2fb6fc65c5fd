/*
 * Shows a level-up tutorial popup with a localized message, a go button and an optional close
 * button, and can move the player to another game state. UIC_OnReadyToShow reads the message and a
 * bool callback from the transition info, so both must be set before the popup is shown. UIC_Show
 * slides the guide image in from the left. Closing calls the callback with false and destroys the
 * popup; the go path hides it, calls the callback with true, then enters the state chosen by the
 * message's GameStateToGoTo.
 */
using System.Collections;
using UnityEngine;
using iGUI;

public class LevelUpTutorialMessagePopupView : PopupView
{
	// The view code reads the domain as Domain.X; this is the injector's one.
	private static Domain Domain { get { return Injector.Instance.Get<Domain>(); } }
	private const float GUIDE_SLIDE_IN_DURATION = 0.25f;
	
	private const float GUIDE_SLIDE_OFFSCREEN_Y_RIGHT = 1.9f;
	/// <summary>
	/// Used as the guide image's starting x in UIC_Show, so the slide runs horizontally from -1.9
	/// to 0 over GUIDE_SLIDE_IN_DURATION seconds.
	/// </summary>
	private const float GUIDE_SLIDE_OFFSCREEN_Y_LEFT = -1.9f;
	
	private const string CLOSE_BUTTON_LOC_KEY = "CHALLENGEPOPUP_CLOSE_BUTTON";
	
	private LevelUpTutorialMessage _levelUpMessage;
	private System.Action<bool> _skipActionCallback;
	
	/// <summary>
	/// Callers put the message and the callback into the transition info under these keys;
	/// UIC_OnReadyToShow reads them back.
	/// </summary>
	public static readonly string CURRENT_LEVEL_UP_MESSAGE_INFO_KEY = "CURRENT_LEVEL_UP_MESSAGE_INFO_KEY";
	public static readonly string SKIP_ACTION_CALLBACK_INFO_KEY = "SKIP_ACTION_CALLBACK_INFO_KEY";
	
	public LevelUpTutorialMessagePopupView()
	{
		
	}
	
	// We need a new type of "Elements" property here since our element definition is a different class
	// and we need to tell the compiler which version we want to use.
	private LevelUpTutorialMessagePopupElements Elements { 
		get { return (LevelUpTutorialMessagePopupElements)_elements; }
	}
	
	public override bool GU_TopUIVisible(){
		return false;
	}
	
	public override bool UIC_Initialize (UIC_Callback callback)
	{
		SetPrefab("LevelUpTutorialMessagePopupV");
		return base.UIC_Initialize(callback);
	}
	
	public override void UIC_OnReadyToShow(){
		base.UIC_OnReadyToShow();
		
		Elements.LevelUpGoButton.clickUpCallback = BlockInput(OnLevelUpGoClicked);
		Elements.LevelUpSkipButton.clickUpCallback = BlockInput(OnLevelUpSkipClicked);
		
		_skipActionCallback = GetTransitionInfoItem(SKIP_ACTION_CALLBACK_INFO_KEY) as System.Action<bool>;
		
		// The `as` cast gives null if the entry is missing or of another type, yet the next lines
		// read its fields at once, so a LevelUpTutorialMessage must be supplied.
		_levelUpMessage = GetTransitionInfoItem(CURRENT_LEVEL_UP_MESSAGE_INFO_KEY) as LevelUpTutorialMessage;
		
		Elements.LevelUpLabel.label.text = LocalizationManager.Instance.Localize(_levelUpMessage.LocString);
		Elements.LevelUpGoButton.label.text = LocalizationManager.Instance.Localize(_levelUpMessage.ButtonLocString);
		
		// A disabled skip button also makes OnLevelUpSkipClicked return early, so scrim clicks
		// then do nothing.
		if(_levelUpMessage.HideSkipButton){
			// hide skip button
			Elements.LevelUpSkipButton.enabled = false;
		} else {
			Elements.LevelUpSkipButton.label.text = LocalizationManager.Instance.Localize(CLOSE_BUTTON_LOC_KEY);
			Elements.LevelUpSkipButton.enabled = true;
		}
	}
	
	public override bool UIC_Hide(UIC_Callback callback)
	{
		// Stops every tween on the popup object, including a guide slide that may still be running
		// from UIC_Show.
		iTweeniGUI.Stop(Elements.gameObject, true);
		
		return base.UIC_Hide(callback);
	}
	
	public override bool UIC_Show(UIC_Callback callback){
		Elements.LevelUpTutorialMessageContainer.enabled = true;
		
		// Rect is a struct, so offset and destination are copies; changing them moves nothing
		// until setPositionAndSize is called.
		Rect offset = Elements.LevelUpGuideImage.rect;
		Rect destination = Elements.LevelUpGuideImage.rect;//original position of guide
		
		offset.x = GUIDE_SLIDE_OFFSCREEN_Y_LEFT;
		offset.y = 1f;
		destination.x = 0f;
		destination.y = 1f;
		
		Elements.LevelUpGuideImage.setPositionAndSize(offset);//start it where we want to be
		
		// Stops earlier tweens first, so a repeated show restarts the slide from the left instead
		// of stacking two moves.
		iTweeniGUI.Stop(Elements.gameObject, true);//stop tweens
		
		Elements.LevelUpGuideImage.moveTo(offset, destination, 0f, GUIDE_SLIDE_IN_DURATION, iTweeniGUI.EaseType.easeOutCirc);
		
		return base.UIC_Show(callback);
	}
	
	public override void UIC_OnScrimClicked(){
		OnLevelUpSkipClicked();
	}
	
	public override bool OnBackPressed(){
		// With the skip button hidden, skipping would return early, so back acts as the go button
		// instead.
		if(_levelUpMessage.HideSkipButton)
		{
			OnLevelUpGoClicked();
		}else{
			OnLevelUpSkipClicked();
		}

		return true;
	}
	
	
	private void OnLevelUpGoClicked(iGUIElement element = null){
		if(_levelUpMessage != null){
			AudioPoolSystem.Instance.PlayUIButtonClick();
			
			TransitionToScreenFromLevelUpMessage(_levelUpMessage.GameStateToGoTo);
		}
	}
	
	public void OnLevelUpSkipClicked(iGUIElement element = null){
		// Returns before the sound, the callback and Destroy, so a hidden skip button leaves the
		// popup open.
		if(!Elements.LevelUpSkipButton.enabled)
		{
			return;
		}
		
		AudioPoolSystem.Instance.PlayUIButtonClick();
		
		Elements.LevelUpTutorialMessageContainer.enabled = false;
		
		if(_skipActionCallback != null){
			// False tells the caller the message was dismissed; the go path passes true.
			_skipActionCallback(false);
		}
		
		Destroy();
	}
	
	public void TransitionToScreenFromLevelUpMessage(LevelUpTransitionScreen newScreen){
		Hashtable transData = new Hashtable();
		
		Elements.LevelUpTutorialMessageContainer.enabled = false;
		
		// The popup is hidden and the callback gets true before the switch, so this happens even
		// when the default case enters no state.
		Hide();
		
		if(_skipActionCallback != null){
			_skipActionCallback(true);
		}
		
		GlobalUi.Instance.Top.AutoUpdateOnDomainChange(true);
		GlobalUi.Instance.Top.ReleasePremiumCurrencyAnimation();
		GlobalUi.Instance.Top.ReleaseSoftCurrencyAnimation();
		
		// Each case enters one state with the rotatingTips overlay; the transData entries are read
		// by the target state, and cases that pass null send none.
		switch(newScreen){
			case LevelUpTransitionScreen.LUTS_Store:
				// show the store tab through the main screen popup view
				transData.Add("initMainScreenPopup", "StoreTabsPopupView");
				_stateController.EnterState<MainScreenState>(transData, BusyOverlay.BusyOverlayMode.rotatingTips);
				break;
			case LevelUpTransitionScreen.LUTS_Missions:
				// go to main screen -> missions view
				transData.Add("initMainScreenPopup", "GO_TO_MISSIONS");
				_stateController.EnterState<MainScreenState>(transData, BusyOverlay.BusyOverlayMode.rotatingTips);
				break;
			case LevelUpTransitionScreen.LUTS_PVE_LastCompletedNode:
				// Uses the current map's SelectedStep, while the other PVE case uses
				// CurrentNodeStep.
				transData.Add(BattleMapScreenView.START_AT_MAP_ID_INFO_KEY, Domain.PVEStatus.CurrentMap.Id);
				transData.Add(BattleMapScreenView.START_AT_NODE_STEP_INFO_KEY, Domain.PVEStatus.CurrentMap.SelectedStep);
				_stateController.EnterState<BattleMapScreenState>(transData, BusyOverlay.BusyOverlayMode.rotatingTips);
				break;
			case LevelUpTransitionScreen.LUTS_PVE_LastUnlockedChallengeNode:
				// The previous map is used only when the current map is unfinished and is not the
				// first. CurrentMapStep is used 1-based here: for step 3 the index is 1, the map
				// before the current one. In every other case the current map and its
				// CurrentNodeStep are used.
				if((Domain.PVEStatus.CurrentMap.CurrentNodeStep < Domain.PVEStatus.CurrentMap.TotalSteps)){
					if(Domain.PVEStatus.CurrentMapStep > 1){
						MapStatusDO prevMap = Domain.PVEStatus.MapStatuses[Domain.PVEStatus.CurrentMapStep - 2];
						Debug.Log("LUTS_PVE_LastUnlockedChallengeNode switching to prev map:" + prevMap.Id);
						transData.Add(BattleMapScreenView.START_AT_MAP_ID_INFO_KEY, prevMap.Id);
						transData.Add(BattleMapScreenView.START_AT_NODE_STEP_INFO_KEY, prevMap.CurrentNodeStep);
					} else {
						// Always fallback just in case
						transData.Add(BattleMapScreenView.START_AT_MAP_ID_INFO_KEY, Domain.PVEStatus.CurrentMap.Id);
						transData.Add(BattleMapScreenView.START_AT_NODE_STEP_INFO_KEY, Domain.PVEStatus.CurrentMap.CurrentNodeStep);
					}
				} else {
					transData.Add(BattleMapScreenView.START_AT_MAP_ID_INFO_KEY, Domain.PVEStatus.CurrentMap.Id);
					transData.Add(BattleMapScreenView.START_AT_NODE_STEP_INFO_KEY, Domain.PVEStatus.CurrentMap.CurrentNodeStep);
				}
				_stateController.EnterState<BattleMapScreenState>(transData, BusyOverlay.BusyOverlayMode.rotatingTips);
				break;
			case LevelUpTransitionScreen.LUTS_Consume:
				_stateController.EnterState<ConsumeSelectState>(null, BusyOverlay.BusyOverlayMode.rotatingTips);
				break;
			case LevelUpTransitionScreen.LUTS_PvP:
				// Open up the PVP matchmaking screen
				transData.Add("battleMode", BattleMode.PVP);
				_stateController.EnterState<BattleMatchmakingScreenState>(transData, BusyOverlay.BusyOverlayMode.rotatingTips);
				break;
			case LevelUpTransitionScreen.LUTS_Squad:
				// take the player to the squad setup screen
				_stateController.EnterState<EditFormationScreenState>(null, BusyOverlay.BusyOverlayMode.rotatingTips);
				break;
			case LevelUpTransitionScreen.LUTS_Runes:
				// Open up the rune creation screen
				_stateController.EnterState<RunesScreenState>(null, BusyOverlay.BusyOverlayMode.rotatingTips);
				break;
			case LevelUpTransitionScreen.LUTS_AllyScreen:
				// open the allies screen through the main screen popup view
				transData.Add("initMainScreenPopup", "AllyScreenView");
				_stateController.EnterState<MainScreenState>(transData, BusyOverlay.BusyOverlayMode.rotatingTips);
				break;
			case LevelUpTransitionScreen.LUTS_FortifyScreen:
				_stateController.EnterState<FortifyScreenState>(null, BusyOverlay.BusyOverlayMode.rotatingTips);
				break;
			default:
				// Reached for any screen value without a case; only this error is logged, and no
				// state change follows.
				Debug.LogError("Failed to transition out of Level Up Message");
				break;
		}
	}
}
