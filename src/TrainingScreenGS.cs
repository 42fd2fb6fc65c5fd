/*
 * Runs the training screen. The player drops one roster unit on a target marker and others on seed
 * markers, watches a preview of the XP gain, and then sends the seeds to be consumed into the
 * target. Loading is gated by two Waiters. loadWaiter needs OnEnter, ViewReady,
 * SmartObjectPoolReady and NavBarReady before ReadyToShow runs; showWaiter needs ReadyToShow,
 * OnShow and GetRosterSucceeded before FadeIn. Squad members used as seeds are taken out of
 * Domain.Squad and listed in seedsRemovedFromRoster, so that clearing or cancelling the board can
 * put them back. Training first saves the squad, then sends the train request. OnUpdate then
 * animates the result bar one level at a time while a unit details popup is shown.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Protos;
using UnityEngine;
using iGUI;

public class TrainingScreenGS : BaseUnitDragPanelScreen {
    /// <summary>
    /// Resolved through the Injector on every access rather than cached in a field.
    /// </summary>
    private static Domain Domain { get { return Injector.Instance.Get<Domain>(); } }

    public const string SHOW_STORE_SCREEN_INFO_KEY = "showStoreScreen";

    /// <summary>
    /// Localization keys. Each is passed to LocalizationManager.LocalizeString before it is shown.
    /// </summary>
    private const string CONSUME_CTA_SEEDS_LOC_STRING = "CONSUME_CTA_SEEDS";
    private const string CONSUME_CTA_TARGET_LOC_STRING = "CONSUME_CTA_TARGET";
    private const string CONSUME_BUTTON_LOC_STRING = "CONSUME_BUTTON";
    private const string COMBINE_BUTTON_CANCEL_LOC_STRING = "COMBINE_BUTTON_CANCEL";
    private const string CONSUME_AGAIN_BUTTON_LOC_STRING = "CONSUME_AGAIN_BUTTON";
    private const string TAP_PORTRAIT_FOR_INFO_LOC_STRING = "TAP_PORTRAIT_FOR_INFO";
    private const string CONSUME_PROGRESS_BAR_MAX_LOC_STRING = "CONSUME_PROGRESS_BAR_MAX";
    private const string CONSUME_LEVEL_FORMAT_STRING_LOC_STRING = "CONSUME_LEVEL_FORMAT_STRING";
    private const string CONSUME_PROGRESS_BAR_INCREASED_LOC_STRING = "CONSUME_PROGRESS_BAR_INCREASED";
    private const string CONSUME_TITLE_FORMAT_LOC_STRING = "CONSUME_TITLE_FORMAT";
    private const string CONSUME_CONFIRMATION_SQUAD_WARNING_LOC_STRING = "CONSUME_CONFIRMATION_SQUAD_WARNING";
    private const string CONSUME_CONFIRMATION_RARE_WARNING_LOC_STRING = "CONSUME_CONFIRMATION_RARE_WARNING";
    private const string CONSUME_CONFIRMATION_EPIC_WARNING_LOC_STRING = "CONSUME_CONFIRMATION_EPIC_WARNING";
    private const string CONSUME_CONFIRMATION_LEGENDARY_WARNING_LOC_STRING = "CONSUME_CONFIRMATION_LEGENDARY_WARNING";

    /// <summary>
    /// Added to the preview container's opacity animation time before the call-to-action comes
    /// back. With a 0.5s animation, the call-to-action reappears after 0.75s.
    /// </summary>
    private const float EXTRA_PREVIEW_CONTAINER_ANIMATION_WAIT = 0.25f;

    /// <summary>
    /// Squad positions are flattened column by column with SQUAD_Y_COUNT cells per column; see ToX,
    /// ToY and ToPosition.
    /// </summary>
    private const int SQUAD_X_COUNT = 2;
    private const int SQUAD_Y_COUNT = 3;

    private readonly View<TrainingScreenElements> view = new View<TrainingScreenElements>();

    private const string HEROES_SCREENS_NAV_SMART = "ui.HeroesScreensNavSmart";

    /// <summary>
    /// Units on seed markers, in placement order. When its count equals the number of seed
    /// positions, further world drops are rejected.
    /// </summary>
    private List<UnitDragObject> seedUnits = new List<UnitDragObject>();
    /// <summary>
    /// Null while no target is placed. A world drop fills the target marker first and only then the
    /// seed markers.
    /// </summary>
    private UnitDragObject targetUnit;
    private TrainingGridComponent trainingGrid;
    /// <summary>
    /// Re-armed inside ReadyToShow so the chain can fire again on a later entry.
    /// </summary>
    private readonly Waiter loadWaiter = new Waiter();
    /// <summary>
    /// Re-armed inside FadeIn. GetRosterSucceeded reports to it, so every roster fetch counts
    /// toward showing.
    /// </summary>
    private readonly Waiter showWaiter = new Waiter();
    /// <summary>
    /// True from TrainSucceeded until the screen is reset. While it is set, the train button leaves
    /// for the main screen, cancel does nothing and the buttons are disabled.
    /// </summary>
    private bool isShowingResults = false;
    /// <summary>
    /// Set by the base class tap callback. UpdateScreenReadyForTraining reads it to decide whether
    /// to keep the placed target or drop it.
    /// </summary>
    private bool unitItemClicked = false;
    /// <summary>
    /// Tells the confirm callbacks which dialog is pending. True means a rarity warning for a unit
    /// outside the squad; false means the squad path, where Yes removes the unit from the squad.
    /// </summary>
    private bool confirmRare = false;
    private UnitDetailsPopupGS _unitDetailsPopup;
    /// <summary>
    /// Units pulled out of Domain.Squad to serve as seeds. ReturnSeedToSquad re-adds them on
    /// removal, cancel or clear. SaveSquadAndTrain and TrainBoard empty the list so consumed units
    /// are not restored.
    /// </summary>
    private List<UnitDragObject> seedsRemovedFromRoster = new List<UnitDragObject>();
    /// <summary>
    /// Unit waiting on a confirm dialog. The Yes and Cancel callbacks act on it.
    /// </summary>
    private UnitDragObject dragUnitToConfirm;
    /// <summary>
    /// Set after a successful train. OnReveal and OnBackPressed use it to treat the details popup
    /// as a results view.
    /// </summary>
    private bool unitJustConsumed = false;
    /// <summary>
    /// Animation of the result bar, advanced in OnUpdate and nulled when no level-up step remains.
    /// </summary>
    private Easing xpEasing;
    /// <summary>
    /// Animation of the preview bar toward previewXpBase plus previewXpGainAmount, nulled when
    /// finished.
    /// </summary>
    private Easing previewEasing;
    private int previewXpStart;
    private int previewXpEnd;
    /// <summary>
    /// Target's XP when it was placed. previewXpGainAmount is the running sum of placed seeds'
    /// TrainingXpWorth.
    /// </summary>
    private int previewXpBase;
    private int previewXpGainAmount;
    /// <summary>
    /// Range of the level the result animation is filling. ShowUnitDetailsPopup switches it to the
    /// updated unit's range on a level-up.
    /// </summary>
    private int targetXpStart;
    private int targetXpEnd;
    private int currentXpLevel;
    private int targetXpLevel;
    private int oldXP;
    private int newXP;
    /// <summary>
    /// Target's domain object captured just before the train request. Its values feed the popup's
    /// XP animation data.
    /// </summary>
    private UnitDO previousUnitDo;
    private ResourceCollection _smartObjects;
    
    /// <summary>
    /// The Waiter chains are set up before the asynchronous pool request, so its callback can
    /// already report to loadWaiter.
    /// </summary>
    public TrainingScreenGS() {

        Initialized = false;

        // Survive via similar path as load()
        loadWaiter
            .Wait(OnEnter)
            .Wait(ViewReady)
            .Wait(SmartObjectPoolReady)
            .Wait(NavBarReady)
            .OnFinished(ReadyToShow);

        // Show waiter resurvives via same path as on show
        showWaiter
            .Wait(ReadyToShow)
            .Wait(OnShow)
            .Wait(GetRosterSucceeded)
            .OnFinished(FadeIn);

        // Completes asynchronously through SmartObjectPoolInitialized, which reports
        // SmartObjectPoolReady to loadWaiter.
        SmartObjectPool.GetOrCreateSmartObjectPool("UnitSmart", SmartObjectPoolInitialized);

        // Plugs this screen's drop and tap handling into the base drag panel callbacks.
        releaseUnitInWorldCallback = HandleReleaseUnitInWorld;
        releaseUnitInRosterCallback = HandleReleaseUnitInRoster;
        unitTapCallback = HandleUnitItemClicked;
    }

    /// <summary>
    /// Handles a unit dropped onto the world. A unit already in the world snaps back to its own
    /// marker. A drop on a full board, or with no target when the unit is above max level, is
    /// rejected. Otherwise the unit becomes the target, or a seed after any squad or rarity check.
    /// </summary>
    private void HandleReleaseUnitInWorld() {
        UnitDragObject dragUnit = GetRelevantDragUnit();
        if(dragUnit == null) return;

        if(dragUnit.Elements.InWorld) {  // dragging world to world
            if(dragUnit == targetUnit) {  // check targetUnit bc it may not yet be in world
                SnapUnitToMarker(dragUnit, trainingGrid.GetTargetPosition());
            } else {  // must have been a seed unit
                // Finds the seed marker whose child UnitStats carries this unit's UUID.
                GameObject seedPosition = trainingGrid.GetSeedPositions().Find(position => {
                    UnitStats stats = position.GetComponentInChildren<UnitStats>();
                    return stats != null && stats.uuid.Equals(dragUnit.Domain.UUID);
                });
                if(seedPosition != null) {
                    SnapUnitToMarker(dragUnit, seedPosition);
                } else {
                    Debug.LogError("Couldn't find grid position for seed unit.");
                }
            }
        } else if((targetUnit != null && seedUnits.Count == trainingGrid.GetSeedPositions().Count) || (targetUnit == null && dragUnit.Domain.TrainingLevel > dragUnit.Definition.MaxTrainingLevel)) { // bad placement
            // Sets the base class placement error flag, then shakes the camera and sends the unit
            // back.
            _unitPlaceError = true;
            AudioPoolSystem.Instance.PlayUnitPlaceFail();
            iTweeniGUI.ShakePosition(Camera.main.gameObject, SHAKE_VECTOR, 0.5f);
            RemoveUnitFromMarker(dragUnit, true);
        } else if(targetUnit == null) { // put unit in target spot
            // check if this unit is max level already
            if(dragUnit.Domain.TrainingLevel >= dragUnit.Definition.MaxTrainingLevel) {
                AudioPoolSystem.Instance.PlayUnitPlaceFail();
                _unitPlaceError = true;
                iTweeniGUI.ShakePosition(Camera.main.gameObject, SHAKE_VECTOR, 0.5f);
            } else {
                // tells FtueManager that target unit has been added by the player
                FTUEManager.getInstance().HandleGameStateEventForFtue(FtueScriptEvents.TargetUnitAdded);

                targetUnit = dragUnit;
                SnapUnitToMarker(dragUnit, trainingGrid.GetTargetPosition());
                view.Elements.TrainingScreen_CallToActionContainer.enabled = true;
                view.Elements.TrainingScreen_callToActionText.label.text = LocalizationManager.Instance.LocalizeString(CONSUME_CTA_SEEDS_LOC_STRING);
                // The preview bar starts from the target's own XP; seeds then add their worth on
                // top of it.
                InitializePreviewBarValues(targetUnit);

                CameraTransitionManager.Instance.BeginTransition("TrainingScreenGSAll", Camera.main);
                // Once a target exists, squad members in the roster are flagged as in use.
                foreach(UnitDragObject roster in uuidRosterLookup.Values) {
                    if(Domain.Squad.GetSquadCellForUnitUuid(roster.Domain.UUID) != null) {
                        roster.isInUse = true;
                    }
                }
            }
            
        } else { // put unit in seed position
            // Squad members and the giant show only a warning. OnConfirmCancelButton then runs at
            // once with confirmRare false, which returns every unit in seedsRemovedFromRoster to
            // the squad and makes the container interactive again. The dropped unit is not placed,
            // and the early return skips UpdateActionButtonState.
            if(Domain.Squad.GetSquadCellForUnitUuid(dragUnit.Domain.UUID) != null || Domain.Squad.GiantUnitId == dragUnit.Domain.UUID) {
                MessageManager.Instance.ShowMessage(null, LocalizationManager.Instance.LocalizeString(CONSUME_CONFIRMATION_SQUAD_WARNING_LOC_STRING), null);
                AudioPoolSystem.Instance.PlayUIErrorSound();
                _unitPlaceError = true;
                confirmRare = false;
                dragUnitToConfirm = dragUnit; 
                view.Elements.TrainingScreen_MainTrainingContainer.passive = true;

                OnConfirmCancelButton();
                return;
            } else {
                // Rare, Epic and Legendary seeds need confirmation; any other rarity is placed at
                // once.
                bool isRare = false;
                string message = string.Empty;
                switch(dragUnit.Definition.Rarity) {
                    case (int)RarityEnum.Rare:
                        isRare = true;
                        message = LocalizationManager.Instance.LocalizeString( CONSUME_CONFIRMATION_RARE_WARNING_LOC_STRING );
                        break;
                    case (int)RarityEnum.Epic:
                        isRare = true;
                        message = LocalizationManager.Instance.LocalizeString(CONSUME_CONFIRMATION_EPIC_WARNING_LOC_STRING);
                        break;
                    case (int)RarityEnum.Legendary:
                        isRare = true;
                        message = LocalizationManager.Instance.LocalizeString(CONSUME_CONFIRMATION_LEGENDARY_WARNING_LOC_STRING);
                        break;
                }
                if(isRare) {
                    // The container stays passive until the player answers, and the answer is
                    // routed to OnConfirmYesButton or OnConfirmCancelButton.
                    MessageManager.Instance.ShowConfirmMessage(null, message, OnConfirmYesButton, OnConfirmCancelButton, "CONFIRM_DIALOG_YES", "CONFIRM_DIALOG_NO");
                    confirmRare = true;
                    dragUnitToConfirm = dragUnit;
                    view.Elements.TrainingScreen_MainTrainingContainer.passive = true;

                    return;
                }

                PlaceDragUnitToSeedPosition(dragUnit);
                // tells FtueManager that a seed unit has been added by the player
                FTUEManager.getInstance().HandleGameStateEventForFtue(FtueScriptEvents.SeedUnitAdded);
            }
            
        }

        // Reached only by paths that did not return early for a dialog.
        UpdateActionButtonState();
    }

    /// <summary>
    /// Maps an FTUE highlight request to the matching element; unknown types get null.
    /// </summary>
    public override iGUIElement GetElementForFtue( FtueHighlightedElements elementType ) {

        if( elementType == FtueHighlightedElements.TrainingScreen_ConsumeButton ) {

            return view.Elements.TrainingScreen_trainButton;

        } else if( elementType == FtueHighlightedElements.TrainingScreen_CombineButton ) {

            return _navBar.CombineButton;

        } else if( elementType == FtueHighlightedElements.TrainingScreen_SquadButton ) {

            return view.Elements.TrainingScreen_TrainingHeroesButton;

        } else {
            return null;
        }

    }

    /// <summary>
    /// Simulates a click for the FTUE. It returns true for every type, including ones it does not
    /// handle.
    /// </summary>
    public override bool TriggerButtonEvent( FtueHighlightedElements elementType ) {

        if( elementType == FtueHighlightedElements.TrainingScreen_ConsumeButton ) {

            OnTrainButtonClicked( null );

        } else if( elementType == FtueHighlightedElements.TrainingScreen_CombineButton ) {

            OnPromote();

        } else if( elementType == FtueHighlightedElements.TrainingScreen_SquadButton ) {

            OnTrainHeroesButtonClicked( null );
        }

        return true;

    }
    
    // Specific function made for the FTUE message
    public override GameObject GetEmptyGridLocation( bool isGiant ) {

        // Points the FTUE at the target marker until one is placed, then at seed position 0
        // whether or not it is occupied. isGiant is not consulted.
        if( targetUnit == null ) {

            return trainingGrid.GetTargetPosition();

        } else {

            return trainingGrid.seedPositions[0];

        }

    }

    /// <summary>
    /// After a consume, hiding any popup other than the details popup reopens the details popup
    /// without replaying the XP animation.
    /// </summary>
    public override void OnReveal( GameState popupBeingHidden ) {
        if(unitJustConsumed && popupBeingHidden != null && !(popupBeingHidden is UnitDetailsPopupGS)) {
            ShowUnitDetailsPopup(false);
        }
    }

    /// <summary>
    /// Places a seed on the first seed marker that has no UnitActionsController child. Such a
    /// marker is treated as empty; with none free, the unit is sent back. The preview then eases
    /// over 0.5s from the bar's current value. For example, base 120 with seeds worth 50 and 30
    /// eases toward 200, and OnUpdate clamps the bar to previewXpEnd.
    /// </summary>
    private void PlaceDragUnitToSeedPosition(UnitDragObject dragUnit) {

        view.Elements.TrainingScreen_previewDataContainer.setEnabled(true);
        view.Elements.TrainingScreen_CallToActionContainer.setEnabled(false);

        GameObject emptySeedPosition = null;
        foreach(GameObject position in trainingGrid.GetSeedPositions()) {
            UnitActionsController controller = position.GetComponentInChildren<UnitActionsController>();
            if(controller == null) {
                emptySeedPosition = position;
                break;
            }
        }

        if(emptySeedPosition == null) {
            Debug.LogError("No empty seed position available.");
            RemoveUnitFromMarker(dragUnit, true);
            return;
        }

        seedUnits.Add(dragUnit);
        SnapUnitToMarker(dragUnit, emptySeedPosition);

        // update xp bar
        previewXpGainAmount += dragUnit.Definition.TrainingXpWorth;
        previewEasing = new Easing(0.50f, view.Elements.TrainingScreen_previewNewXpBar.value, (previewXpBase + previewXpGainAmount));
    }

    /// <summary>
    /// Handles a unit dragged back onto the roster. For the target this clears the board, but
    /// without removing the target marker or resetting the target's roster flags there; the
    /// RemoveUnitFromMarker below still removes it. For a seed it restores any squad cell,
    /// subtracts the seed's worth and re-eases the preview.
    /// </summary>
    private void HandleReleaseUnitInRoster() {
        UnitDragObject dragUnit = GetRelevantDragUnit();
        if(dragUnit == null) return;

        if(dragUnit == targetUnit) {
            ClearBoard();
        } else if(seedUnits.Contains(dragUnit)) {
            // Only seeds that were taken from the squad are put back into it.
            if(seedsRemovedFromRoster.Contains(dragUnit)) {
                ReturnSeedToSquad(dragUnit);
                seedsRemovedFromRoster.Remove(dragUnit);
            }

            seedUnits.Remove(dragUnit);

            // update bar
            previewXpGainAmount -= dragUnit.Definition.TrainingXpWorth;
            previewEasing = new Easing(0.50f, view.Elements.TrainingScreen_previewNewXpBar.value, (previewXpBase + previewXpGainAmount));
            // With the last seed gone, the preview hides and the call-to-action returns after the
            // fade, or at once if there is no opacity animation.
            if(seedUnits.Count == 0) {
                view.Elements.TrainingScreen_previewDataContainer.setEnabled(false);
                iGUIOpacityAnimation animation = view.Elements.TrainingScreen_previewDataContainer.GetComponent<iGUIOpacityAnimation>();
                if(animation != null) {
                    view.Elements.StartCoroutine(WaitAndExecute(animation.time + EXTRA_PREVIEW_CONTAINER_ANIMATION_WAIT, () => {
                        view.Elements.TrainingScreen_CallToActionContainer.setEnabled(true);
                    }));
                } else {
                    view.Elements.TrainingScreen_CallToActionContainer.setEnabled(true);
                }
                view.Elements.TrainingScreen_callToActionText.label.text = LocalizationManager.Instance.LocalizeString(CONSUME_CTA_SEEDS_LOC_STRING);
            }
        }

        RemoveUnitFromMarker(dragUnit, true);
        UpdateActionButtonState();
    }

    /// <summary>
    /// Coroutine run on view.Elements, so it stops if that component's coroutines stop.
    /// </summary>
    private IEnumerator WaitAndExecute(float delay, Action callback) {
        yield return new WaitForSeconds( delay );
        callback();
    }

    /// <summary>
    /// Does nothing until FadeInFinished sets Initialized. Action buttons need at least one seed,
    /// and the nav bar is locked while any seed is placed.
    /// </summary>
    private void UpdateActionButtonState() {
        if(!Initialized) return;
        
        view.Elements.TrainingScreen_CancelButton.enabled = !isShowingResults;
        view.Elements.TrainingScreen_trainButton.enabled = !isShowingResults;
        view.Elements.ActionButtons.Enabled = seedUnits.Count > 0;
        _navBar.SetButtonsEnabled( seedUnits.Count == 0 );
        trainingGrid.UpdateUnitBindings(seedUnits);
    }
    
    /// <summary>
    /// The tap only sets a flag; UpdateScreenReadyForTraining acts on it later.
    /// </summary>
    private void HandleUnitItemClicked(string callback) {
        unitItemClicked = true;
    }

    /// <summary>
    /// Called by view.Startup. It hides the view until FadeIn, pads it below the global top bar and
    /// requests the nav bar prefab. That request reaches NavBarReady through NavBarObtained; on
    /// failure it only logs, so loadWaiter never finishes.
    /// </summary>
    private void ViewReady() {
        view.Root.opacity = 0;
        view.Enabled = false;
        view.Root.padding.top = (int)GlobalUi.Instance.Top.AbsoluteHeight;

        // _smartObjects is taken from the return value and set again inside the success callback.
        _smartObjects = ResourceCache.Instance.GetResources(
            new List<string>(new string[]{ HEROES_SCREENS_NAV_SMART }),
            
            ( ResourceCollection resCollection, List<object> payload ) => {
                _smartObjects = resCollection;
                string smartName = HEROES_SCREENS_NAV_SMART;
                NavBarObtained( _smartObjects.GetFirst( smartName ).Get(), smartName );
            },
            
            null,
            
            ( ResourceError resError, List<object> payload ) => {
                Debug.LogError( "Could not load smart objects for TrainingScreenGS!" );
            },
            
            null,
            
            true );

        view.Elements.TrainingScreen_callToActionText.label.text = LocalizationManager.Instance.LocalizeString(CONSUME_CTA_TARGET_LOC_STRING);
        rosterContainer = view.Elements.TrainingScreen_RosterSide;
        rosterTrayScrollView = view.Elements.TrainingScreen_TrainingRosterGridView;
        view.Elements.TrainingScreen_CallToActionContainer.enabled = true;
        view.Elements.TrainingScreen_callToActionText.label.text = LocalizationManager.Instance.LocalizeString(CONSUME_CTA_TARGET_LOC_STRING);

        view.Elements.TrainingScreen_trainButton.clickUpCallback = OnTrainButtonClicked;
        view.Elements.TrainingScreen_trainButton.label.text = LocalizationManager.Instance.LocalizeString(CONSUME_BUTTON_LOC_STRING);

        view.Elements.TrainingScreen_CancelButton.clickUpCallback = OnCancelButtonClicked;
        view.Elements.TrainingScreen_CancelButton.label.text = LocalizationManager.Instance.LocalizeString(COMBINE_BUTTON_CANCEL_LOC_STRING);

        view.Elements.TrainingScreen_xpDataContainer.setEnabled(false);

        view.Elements.TrainingScreen_Grid = view.Elements.TrainingScreen_TrainingRosterGridView.GetComponent<GridLayout>();

        view.Elements.TrainingScreen_InfoButton.clickUpCallback = OnInfoButtonClicked;
        view.Elements.TrainingScreen_StoreButton.clickUpCallback = OnStoreButtonClicked;
        view.Elements.TrainingScreen_TrainingAgainButton.clickUpCallback = OnTrainAgainButtonClicked;
        view.Elements.TrainingScreen_TrainingAgainButton.label.text = LocalizationManager.Instance.LocalizeString(CONSUME_AGAIN_BUTTON_LOC_STRING);
        view.Elements.TrainingScreen_TrainingHeroesButton.clickUpCallback = OnTrainHeroesButtonClicked;
        view.Elements.TrainingScreen_TrainingPVEButton.clickUpCallback = OnTrainPVEButtonClicked;
        view.Elements.TrainingScreen_TrainingPVPButton.clickUpCallback = OnTrainPVPButtonClicked;
        view.Elements.TrainingScreen_TapForInfoLabel.label.text = LocalizationManager.Instance.LocalizeString(TAP_PORTRAIT_FOR_INFO_LOC_STRING);

        // Drag threshold is 20% of the roster width, so a 500-unit-wide roster gives 100.
        DRAG_THRESHOLD = rosterContainer.rect.width * 0.2f;

        loadWaiter.Called(ViewReady);
    }

    /// <summary>
    /// The re-armed chain does not wait on SmartObjectPoolReady, since the pool callback is only
    /// requested from the constructor.
    /// </summary>
    private void ReadyToShow() {
        loadWaiter
            .Wait(OnEnter)
            .Wait(ViewReady)
            .Wait(NavBarReady)
            .OnFinished(ReadyToShow);

        // The grid is looked up in the scene each time and is also given to the base class as
        // gridPositionComponent.
        trainingGrid = (TrainingGridComponent)UnityEngine.Object.FindObjectOfType(typeof(TrainingGridComponent));
        gridPositionComponent = trainingGrid;
        // Starts the roster fetch whose success completes the next showWaiter step.
        UpdateScreenReadyForTraining();
        showWaiter.Called(ReadyToShow);
    }

    /// <summary>
    /// PVP needs at least 1 stamina, otherwise the stamina store opens. The board is cleared
    /// including the target, without a camera move, before matchmaking.
    /// </summary>
    private void OnTrainPVPButtonClicked(iGUIElement element) {
        if(FTUEManager.getInstance().IsFtueOverridingInput()) return;

        isShowingResults = false;
        AudioPoolSystem.Instance.PlayUIBigButtonClick();
        if(Domain.Player.Stamina < 1) {
            PopupManager.Instance.Show<BuyStaminaPopupGS>();
        } else {
            ClearBoard(true, false);

            Hashtable hash = new Hashtable();
            hash.Add("battleMode", BattleMode.PVP);
            PopupManager.Instance.Hide();
            Transition.ToState<BattleMatchmakingScreenGS>(hash);
        }
    }

    private void OnTrainPVEButtonClicked(iGUIElement element) {
        if(FTUEManager.getInstance().IsFtueOverridingInput()) return;
        
        AudioPoolSystem.Instance.PlayUIBigButtonClick();
        // An invisible click catcher blocks input while the transition to the battle map runs.
        ClickCatcher.Instance.ShowWaitMessage(ClickCatcher.ClickCatcherState.enabledInvisible);
        PopupManager.Instance.Hide();
        Transition.ToState<BattleMapGS>();
    }

    /// <summary>
    /// The default element lets TriggerButtonEvent call it without a caller.
    /// </summary>
    private void OnTrainHeroesButtonClicked(iGUIElement element = null) {
        if(FTUEManager.getInstance().IsFtueOverridingInput()) return;
        
        AudioPoolSystem.Instance.PlayUIBigButtonClick();
        PopupManager.Instance.Hide();
        Transition.ToState<EditFormationScreenGS>();
    }

    /// <summary>
    /// Resets the result state, refetches the roster, shows the roster and clears the whole board
    /// with a camera change.
    /// </summary>
    private void OnTrainAgainButtonClicked(iGUIElement element) {
        AudioPoolSystem.Instance.PlayUIButtonClick();
        PopupManager.Instance.Hide();
        UpdateScreenReadyForTraining();
        ShowRosterPanel(true);
        ClearBoard(true, true);
        unitJustConsumed = false;
    }

    private void OnInfoButtonClicked(iGUIElement element) {
        if(FTUEManager.getInstance().IsFtueOverridingInput()) return;
        
        AudioPoolSystem.Instance.PlayUIInfoSound();
        FTUEManager.getInstance().ShowReactiveTraining();
    }

    /// <summary>
    /// Opens the store as a popup above this screen rather than leaving it.
    /// </summary>
    private void OnStoreButtonClicked(iGUIElement element) {
        if(FTUEManager.getInstance().IsFtueOverridingInput()) return;
        
        PopupManager.Instance.Show<StoreTabsScreenGS>();
    }

    /// <summary>
    /// Nav bar handlers. Each does nothing while the FTUE is overriding input.
    /// </summary>
    private void OnPromote() {
        if(FTUEManager.getInstance().IsFtueOverridingInput()) return;
        
        AudioPoolSystem.Instance.PlayUIBigButtonClick();
        PopupManager.Instance.Hide();
        Transition.ToState<PromoteScreenGS>();
    }

    private void OnEditFormation() {
        if(FTUEManager.getInstance().IsFtueOverridingInput()) return;
        
        AudioPoolSystem.Instance.PlayUIBigButtonClick();
        PopupManager.Instance.Hide();
        Transition.ToState<EditFormationScreenGS>();
    }

    private void OnRunes() {
        if(FTUEManager.getInstance().IsFtueOverridingInput()) return;
        
        AudioPoolSystem.Instance.PlayUIBigButtonClick();
        PopupManager.Instance.Hide();
        Transition.ToState<RunesScreenGS>();
    }

    /// <summary>
    /// The invisible click catcher stays until FadeInFinished clears it.
    /// </summary>
    public override void OnEnter() {
        base.OnEnter();
        ClickCatcher.Instance.ShowWaitMessage(ClickCatcher.ClickCatcherState.enabledInvisible);
        isShowingResults = false;
        draggingEnabled = true;
        unitJustConsumed = false;

        // view.Startup calls ViewReady once the view is loaded.
        view.Startup("TrainingScreenV", ViewReady, false);
        loadWaiter.Called(OnEnter);
    }

    /// <summary>
    /// Instantiates the nav bar under view.Root, marks the consume tab active and wires the other
    /// tabs before reporting NavBarReady.
    /// </summary>
    private void NavBarObtained( UnityEngine.Object prefab, string prefabName ) {

        _navBar = SmartObjectUtil.PushListItemWithAllocatedElement<HeroesScreensNavSmartElements>( view.Root, (GameObject)prefab, -2 );
        _navBar.SetConsumeScreenActive();

        _navBar.CombineButtonClickedCallback = OnPromote;
        _navBar.SquadButtonClickedCallback = OnEditFormation;
        _navBar.RunesButtonClickedCallback = OnRunes;

        view.Root.refreshRect();
        _navBar.SetButtonsEnabled( true );
        _navBar.InteractionEnabled = true;

        NavBarReady();
    }

    private void NavBarReady() {

        loadWaiter.Called( NavBarReady );
    }

    /// <summary>
    /// Keeps the pool whose elements GetRosterSucceeded uses for roster entries.
    /// </summary>
    private void SmartObjectPoolInitialized(SmartObjectPool pool) {
        _smartObjectPool = pool;
        SmartObjectPoolReady();
    }

    private void SmartObjectPoolReady() {
        loadWaiter.Called(SmartObjectPoolReady);
    }

    public override void OnShow() {
        base.OnShow();
        showWaiter.Called(OnShow);
    }

    /// <summary>
    /// Runs every frame. It steps the result bar through level-ups, advances the preview bar and
    /// pulls a dragged unit toward the target marker.
    /// </summary>
    public override void OnUpdate() {
        base.OnUpdate();

        // update target unit xp bar
        if(xpEasing != null) {
            if(!xpEasing.Finished()) {
                float xpValue = xpEasing.Ease(Time.deltaTime);
                view.Elements.TrainingScreen_newXpBar.value = xpValue;
            } else if(targetXpLevel >= targetUnit.Definition.MaxTrainingLevel) {
                view.Elements.TrainingScreen_xpMaxedOutLabel.label.text = LocalizationManager.Instance.LocalizeString(CONSUME_PROGRESS_BAR_MAX_LOC_STRING);
                view.Elements.TrainingScreen_xpMaxedOutLabel.setEnabled(true);
                string template = LocalizationManager.Instance.LocalizeString(CONSUME_LEVEL_FORMAT_STRING_LOC_STRING);
                if(_unitDetailsPopup != null) {
                    _unitDetailsPopup.SetChanceToCritLevel(targetXpLevel, true);
                }
                view.Elements.TrainingScreen_trainingLevelLabel.label.text = string.Format(template, targetXpLevel);
                PlayPulseAnimation(view.Elements.TrainingScreen_trainingLevelLabel);
                trainingGrid.targetPosition.GetComponentInChildren<UnitActionsController>().interactionHandler.PlayMeleeAnimation();
                AudioPoolSystem.Instance.PlayUILevelUp(targetUnit.Definition.Rarity);
                WorldSceneSystem.Instance.PlayLevelUpEffect(trainingGrid.GetTargetPosition().transform.position, targetUnit.Definition.Rarity);

                currentXpLevel = targetXpLevel;
                xpEasing = null;
                GlobalUi.Instance.Top.HomeButtonActive = true;
            } else if(targetXpLevel > currentXpLevel) {
                currentXpLevel++;
                view.Elements.TrainingScreen_xpMaxedOutLabel.label.text = LocalizationManager.Instance.LocalizeString(CONSUME_PROGRESS_BAR_INCREASED_LOC_STRING);
                view.Elements.TrainingScreen_xpMaxedOutLabel.setEnabled(true);
                string template = LocalizationManager.Instance.LocalizeString(CONSUME_LEVEL_FORMAT_STRING_LOC_STRING);
                if(_unitDetailsPopup != null) {
                    _unitDetailsPopup.SetChanceToCritLevel(currentXpLevel, true);
                }
                view.Elements.TrainingScreen_trainingLevelLabel.label.text = string.Format(template, currentXpLevel);
                PlayPulseAnimation(view.Elements.TrainingScreen_trainingLevelLabel);
                trainingGrid.targetPosition.GetComponentInChildren<UnitActionsController>().interactionHandler.PlayMeleeAnimation();
                AudioPoolSystem.Instance.PlayUILevelUp(targetUnit.Definition.Rarity);
                WorldSceneSystem.Instance.PlayLevelUpEffect(trainingGrid.GetTargetPosition().transform.position, targetUnit.Definition.Rarity);

                // Both bars are reset to the range in targetXpStart and targetXpEnd, which
                // ShowUnitDetailsPopup set from the updated unit.
                view.Elements.TrainingScreen_oldXpBar.value = view.Elements.TrainingScreen_oldXpBar.min;
                view.Elements.TrainingScreen_newXpBar.min = targetXpStart;
                view.Elements.TrainingScreen_newXpBar.max = targetXpEnd;
                view.Elements.TrainingScreen_newXpBar.value = targetXpStart;
                if(targetXpLevel > currentXpLevel) {
                    xpEasing = new Easing(2, targetXpStart, targetXpEnd);
                } else {
                    xpEasing = new Easing(2, targetXpStart, newXP);
                }
            } else {
                // Animation is done, so the home button is enabled again after being disabled for
                // the request.
                xpEasing = null;
                GlobalUi.Instance.Top.HomeButtonActive = true;
            }
        }

        if(previewEasing != null) {
            if(!previewEasing.Finished()) {
                float xpValue = previewEasing.Ease(Time.deltaTime);
                // The preview never overfills; reaching previewXpEnd shows the increased label
                // instead.
                view.Elements.TrainingScreen_previewNewXpBar.value = Mathf.Min(xpValue, previewXpEnd);
                if(view.Elements.TrainingScreen_previewNewXpBar.value >= previewXpEnd) {
                    view.Elements.TrainingScreen_previewXpMaxedOutLabel.label.text = LocalizationManager.Instance.LocalizeString(CONSUME_PROGRESS_BAR_INCREASED_LOC_STRING);
                    view.Elements.TrainingScreen_previewXpMaxedOutLabel.setEnabled(true);
                } else {
                    view.Elements.TrainingScreen_previewXpMaxedOutLabel.setEnabled(false);
                }
            } else {
                previewEasing = null;
            }
        }

        // Within 60 units of the target marker, the dragged prefab is pulled to at most 3 units
        // from it at the marker's height. A prefab 40 units away ends 3 units away in the same
        // direction. Its rotation always follows the marker.
        if(shouldBeDragging && draggingUnitPrefab != null) {
            Vector3 targetPosition = trainingGrid.targetPosition.transform.position;
            Vector3 targetPositionToPrefab = draggingUnitPrefab.transform.position - targetPosition;
            if(targetPositionToPrefab.magnitude < 60.0f) {
                float magnitude = Mathf.Min(targetPositionToPrefab.magnitude, 3.0f);
                targetPositionToPrefab = targetPositionToPrefab.normalized * magnitude;
                draggingUnitPrefab.transform.position = targetPosition + targetPositionToPrefab;

                Vector3 forward = draggingUnitPrefab.transform.position;
                forward.y = targetPosition.y;
                draggingUnitPrefab.transform.position = forward;
            }

            draggingUnitPrefab.transform.rotation = trainingGrid.targetPosition.transform.rotation;
        }
    }

    /// <summary>
    /// Rebuilds the roster panel. The base lists are cleared, uuidRosterLookup is refilled, and
    /// each unit gets a pooled UnitSmart element before the count goes into the title.
    /// </summary>
    private void GetRosterSucceeded() {
        view.Elements.TrainingScreen_TrainingRosterGridView.setScrollPosition(Vector2.zero);

        ClearLists();
        
        PrepRosterData();

        foreach(UnitDragObject dragObject in uuidRosterLookup.Values) {
            UnitSmartElements unitElements = SmartObjectUtil.PushListItemWithAllocatedElement<UnitSmartElements>(view.Elements.TrainingScreen_TrainingRosterGridView, _smartObjectPool.GetElement(), -2);
            unitElements.RelevantRoot = view.Root;
            
            PrepareUnitDragObject( unitElements, dragObject );
        }
        
        string template = LocalizationManager.Instance.LocalizeString(CONSUME_TITLE_FORMAT_LOC_STRING);
        view.Elements.TrainingScreen_TitleLabel.label.text = string.Format(template, uuidRosterLookup.Count);
        view.Elements.TrainingScreen_TrainingRosterGridView.refreshRect();
        view.Elements.TrainingScreen_Grid.UpdateLayout(true);

        showWaiter.Called(GetRosterSucceeded);
    }
    
    /// <summary>
    /// Sorting a copy leaves the order of Domain.Roster.Units unchanged.
    /// </summary>
    private void PrepRosterData() {
        List<UnitDO> roster = new List<UnitDO>(Domain.Roster.Units);
        roster.Sort(UnitUtil.UnitSortHelper);
        foreach(UnitDO unit in roster) {
            UnitDragObject dragObject = CreateUnit(unit);
            uuidRosterLookup.Add(dragObject.Domain.UUID, dragObject);
        }
    }
    
    /// <summary>
    /// The progress bar shows training level between MIN_TRAINING_LEVEL and the unit's max, and is
    /// hidden at the minimum. The in-squad badge also covers the giant.
    /// </summary>
    protected override void SetSpecificElementData(UnitDragObject unit ) {
        UnitSmartElements unitElements = unit.Elements;
        string uuid = unitElements.UnitId;

        unitElements.InSquadImage.enabled = Domain.Squad.GetSquadCellForUnitUuid(uuid) != null || Domain.Squad.GiantUnitId == uuid;
        unitElements.UnitPromoteIcon.enabled = false;
        unitElements.ProgressBarContainer.enabled = true;
        unitElements.LevelContainer.enabled = false;
        unitElements.CritImage.enabled = true;
        unitElements.UnitProgressBar.value = unit.Domain.TrainingLevel;
        unitElements.UnitProgressBar.min = UnitDO.MIN_TRAINING_LEVEL;
        unitElements.UnitProgressBar.max = unit.Definition.MaxTrainingLevel;
        unitElements.UnitProgressBar.setEnabled(unitElements.UnitProgressBar.value > unitElements.UnitProgressBar.min);
    }
    
    /// <summary>
    /// A failed roster fetch leaves for the main screen.
    /// </summary>
    private void GetRosterFailed(string s) {
        ClickCatcher.Instance.ClearWaitMessage();
        PopupManager.Instance.Hide();
        Transition.ToState<MainScreenGS>();
        Debug.LogError("GetStore() failed!");
    }
    
    /// <summary>
    /// Re-arms showWaiter, restores the home button action, refreshes the nav badges and fades in
    /// screen and top UI.
    /// </summary>
    private void FadeIn() {
        showWaiter
            .Wait(ReadyToShow)
            .Wait(OnShow)
            .Wait(GetRosterSucceeded)
            .OnFinished(FadeIn);

        AudioPoolSystem.Instance.StartUIMusic(true);
        LoadingScreenController.Instance.Active = false;
        view.Elements.TrainingScreen_xpDataContainer.enabled = false;

        _navBar.LocalizeStrings();

        /* NOTE(*): This is how TrainingScreenGS can set the top nav back to HOME button (after coming
         * from squad or somewhere else where it could have changed, also coming NORMALLY from edit
         * formation screen when consuming a unit, because consuming pops those screens lower in the heap) */
        GlobalTopUiView topUi = GlobalUi.Instance.Top;
        topUi.HomeButtonActive = true;
        topUi.Home = OnHome;

        // set combine and runes button badges
        _navBar.ShowCombineBadge( Domain.Roster.GetNumberOfPromotionsToShowOnBadgeString() );
        _navBar.ShowRuneBadge   ( Domain.Runes.GetNumberOfRunesToShowOnBadgeString()      );

        Transition.FadeIn<TrainingScreenGS>(this, view.FadeIn, FadeInFinished, Fade.ScreenAndTopUi);
    }

    /// <summary>
    /// From here UpdateActionButtonState takes effect and the click catcher is released.
    /// </summary>
    private void FadeInFinished() {
        Initialized = true;

        ClickCatcher.Instance.ClearWaitMessage();
        UpdateActionButtonState();

        // copied from above to fix an issue when coming from the store in the middle of a battle
        if(targetUnit != null || seedUnits.Count > 0) {
            CameraTransitionManager.Instance.BeginTransition("TrainingScreenGSAll", Camera.main);
        }
    }

    /// <summary>
    /// The board is cleared without a camera move, so squad seeds are returned, before the fade-out
    /// that ends in Unload.
    /// </summary>
    public override void OnExit() {
        // NOTE(*): This restores any possible changes to the Top button
        GlobalUi.Instance.Top.Home = GlobalUi.Instance.Top.DefaultHomeAction;

        ClearBoard(true, false);
        base.OnExit();

        Transition.FadeOut<TrainingScreenGS>(this, view.FadeOut, Unload, Fade.All);
    }

    /// <summary>
    /// Clears the target too before going to the main screen.
    /// </summary>
    private void OnHome() {
        ClearBoard( true );
        PopupManager.Instance.Hide();
        Transition.ToState<MainScreenGS>();
    }

    /// <summary>
    /// Releases the nav bar resources loaded in ViewReady and drops the nav bar reference.
    /// </summary>
    private void Unload() {
        Initialized = false;
        view.Enabled = false;

        _smartObjects.ReleaseAll();
        _navBar = null;

        view.Shutdown();
    }

    public override void OnShutdown() {
        base.OnShutdown();

        view.Shutdown();
    }

    
    /// <summary>
    /// Before results it starts training; while results show it leaves for the main screen.
    /// </summary>
    private void OnTrainButtonClicked(iGUIElement caller = null) {
        AudioPoolSystem.Instance.PlayUIButtonClick();
        if(!isShowingResults) {
            SaveSquadAndTrain();
        } else {
            PopupManager.Instance.Hide();
            Transition.ToState<MainScreenGS>();
        }
    }

    /// <summary>
    /// On the squad path, the unit's flattened squad position is stored from its cell, the unit is
    /// tracked for later restore and the cell is removed. Cell x=1, y=2 gives position 5.
    /// </summary>
    private void OnConfirmYesButton() {
        if(!confirmRare) {
            SquadCellDO cell = FindCell(dragUnitToConfirm);
            dragUnitToConfirm.position = ToPosition(cell.x, cell.y);
            seedsRemovedFromRoster.Add(dragUnitToConfirm);
            Domain.Squad.RemoveCell(cell);
        }
        PlaceDragUnitToSeedPosition(dragUnitToConfirm);
        UpdateActionButtonState();
        view.Elements.TrainingScreen_MainTrainingContainer.passive = false;
    }

    /// <summary>
    /// Linear scan of the squad cells by UUID; null when the unit has no cell.
    /// </summary>
    private SquadCellDO FindCell(UnitDragObject unit) {
        List<SquadCellDO> cells = Domain.Squad.Cells;
        foreach(SquadCellDO cell in cells) {            
            if(unit.Domain.UUID == cell.UUID)
            {
                return cell;
            }
        }
        return null;
    }

    /// <summary>
    /// Sends the whole current squad, including any cells removed for seeds.
    /// </summary>
    private Protos.UpdateSquadRequest GetUpdateSquadRequest() {
        return new UpdateSquadRequest() { Squad = { Domain.Squad.GetSquadProto() } };
    }
    
    /// <summary>
    /// Squad changes are saved before training. When squad seeds are consumed and the target is not
    /// a giant, the target takes the first removed seed's slot. The list is then emptied so those
    /// seeds are never restored.
    /// </summary>
    private void SaveSquadAndTrain() {
        // check if we're consuming squad the unit
        if(seedsRemovedFromRoster.Count > 0 && !targetUnit.Definition.Giant) {
            Debug.Log("Returning to squad");
            // replace target to the first empty grid cell
            targetUnit.position = seedsRemovedFromRoster[0].position;

            ReturnSeedToSquad(targetUnit);
        }        
        // Disabled until the result animation ends or a request fails.
        GlobalUi.Instance.Top.HomeButtonActive = false;
        seedsRemovedFromRoster.Clear();
        ClickCatcher.Instance.ShowWaitMessage(ClickCatcher.ClickCatcherState.darkenedScreen);
        Services.UpdateSquad(
            new ServiceActions {
                Succeeded = SaveSquadSuccess,
                Failed = SaveSquadFailed
            },
            GetUpdateSquadRequest()
        );
    }

    private void SaveSquadSuccess() {
        TrainBoard();
    }

    /// <summary>
    /// The board stays as it was, so the player can retry or cancel.
    /// </summary>
    private void SaveSquadFailed(string err) {
        Debug.LogError("Saving Squad Failed: " + err);
        ClickCatcher.Instance.ClearWaitMessage();
        GlobalUi.Instance.Top.HomeButtonActive = true;
    }

    /// <summary>
    /// Builds the request from the target and seeds in placement order. The result bars and
    /// previousUnitDo are taken from the target's pre-train state before the call.
    /// </summary>
    private void TrainBoard() {
        seedsRemovedFromRoster.Clear();

        Protos.TrainUnitRequest request = new Protos.TrainUnitRequest();
        request.TargetId = targetUnit.Domain.UUID;
        seedUnits.ForEach(unit => {
            request.SeedId.Add(unit.Domain.UUID);
        });

        InitializeXpBarValues(targetUnit);

        previousUnitDo = targetUnit.Domain;

        Services.TrainUnit(
            new ServiceActions {
                Succeeded = TrainSucceeded,
                Failed = TrainFailed,
                Completed = TrainCompleted
            },
            request
        );
    }

    /// <summary>
    /// Only the squad path has units to restore. The container is made interactive again in both
    /// cases.
    /// </summary>
    private void OnConfirmCancelButton() {
        if(!confirmRare) {
            foreach(UnitDragObject unit in seedsRemovedFromRoster) {
                ReturnSeedToSquad(unit);
            }
            seedsRemovedFromRoster.Clear();
        }
        view.Elements.TrainingScreen_MainTrainingContainer.passive = false;
    }

    /// <summary>
    /// Marks the roster entry as in the world and adds a squad cell at its stored flattened
    /// position. The new drag object carries the position into ToX and ToY.
    /// </summary>
    private void ReturnSeedToSquad(UnitDragObject rosterUnit) {
        string uuid = rosterUnit.Domain.UUID;
        rosterUnit.Elements.InWorld = true;
        UnitDragObject unit = CreateUnit(rosterUnit.Domain);
        unit.position = rosterUnit.position;

        Domain.Squad.AddCell(new SquadCellDO {
            UUID = uuid,
            x = ToX(unit.position),
            y = ToY(unit.position)
        });
    }

    /// <summary>
    /// Position 5: y = 5 % 3 = 2 and x = (5 - 2) / 3 = 1, which ToPosition(1, 2) = 2 + 1 * 3 maps
    /// back to 5.
    /// </summary>
    private int ToX(int position) {
        return (position - ToY(position)) / SQUAD_Y_COUNT;
    }

    private int ToY(int position) {
        return position % SQUAD_Y_COUNT;
    }

    private int ToPosition(int x, int y) {
        return y + x * SQUAD_Y_COUNT;
    }

    /// <summary>
    /// Ignored while results are showing.
    /// </summary>
    private void OnCancelButtonClicked(iGUIElement caller = null) {
        if(!isShowingResults) {
            ClearBoard(true, true);
        }
    }

    /// <summary>
    /// Old and new result bars start at the target's current XP within its current level range.
    /// </summary>
    private void InitializeXpBarValues(UnitDragObject unit) {
        oldXP = unit.Domain.TrainingXp;
        targetXpStart = unit.Domain.TrainingXpStart;
        targetXpEnd = unit.Domain.TrainingXpEnd;
        currentXpLevel = unit.Domain.TrainingLevel;
        view.Elements.TrainingScreen_oldXpBar.min = view.Elements.TrainingScreen_newXpBar.min = targetXpStart;
        view.Elements.TrainingScreen_oldXpBar.max = view.Elements.TrainingScreen_newXpBar.max = targetXpEnd;
        view.Elements.TrainingScreen_oldXpBar.value = view.Elements.TrainingScreen_newXpBar.value = oldXP;
        string template = LocalizationManager.Instance.LocalizeString(CONSUME_LEVEL_FORMAT_STRING_LOC_STRING);
        view.Elements.TrainingScreen_trainingLevelLabel.label.text = string.Format(template, targetUnit.Domain.TrainingLevel);
    }

    /// <summary>
    /// The preview gain is reset, so seeds placed afterward sum from zero.
    /// </summary>
    private void InitializePreviewBarValues(UnitDragObject unit) {
        previewXpBase = unit.Domain.TrainingXp;
        previewXpStart = unit.Domain.TrainingXpStart;
        previewXpEnd = unit.Domain.TrainingXpEnd;
        previewXpGainAmount = 0;
        view.Elements.TrainingScreen_previewOldXpBar.min = view.Elements.TrainingScreen_previewNewXpBar.min = previewXpStart;
        view.Elements.TrainingScreen_previewOldXpBar.max = view.Elements.TrainingScreen_previewNewXpBar.max = previewXpEnd;
        view.Elements.TrainingScreen_previewOldXpBar.value = view.Elements.TrainingScreen_previewNewXpBar.value = previewXpBase;
        string template = LocalizationManager.Instance.LocalizeString(CONSUME_LEVEL_FORMAT_STRING_LOC_STRING);
        view.Elements.TrainingScreen_previewXpAmountLabel.label.text = string.Format(template, unit.Domain.TrainingLevel);
        view.Elements.TrainingScreen_previewXpMaxedOutLabel.setEnabled(false);
    }

    /// <summary>
    /// Flags the given unit and every squad member in the roster as in the world and in use.
    /// </summary>
    private void SetRosterUnitInUse(UnitDragObject unit) {
        foreach(UnitDragObject rosterUnit in uuidRosterLookup.Values) {
            if(rosterUnit.Domain.UUID == unit.Domain.UUID || Domain.Squad.GetSquadCellForUnitUuid(rosterUnit.Domain.UUID) != null) {
                rosterUnit.Elements.InWorld = true;
                rosterUnit.isInUse = true;
            }
        }
    }

    /// <summary>
    /// Resets the screen for a new round and fetches the roster. If the player returned after
    /// tapping a unit, the placed target and seeds are kept; otherwise the target is taken off its
    /// marker.
    /// </summary>
    private void UpdateScreenReadyForTraining() {
        if(targetUnit != null) {
            if(unitItemClicked) {
                SetRosterUnitInUse(targetUnit);
                foreach(UnitDragObject unit in seedUnits) {
                    SetRosterUnitInUse(unit);
                }
                unitItemClicked = false;
                view.Elements.TrainingScreen_CallToActionContainer.enabled = true;
                view.Elements.TrainingScreen_callToActionText.label.text = LocalizationManager.Instance.LocalizeString(CONSUME_CTA_SEEDS_LOC_STRING);
            } else {
                RemoveUnitFromMarker(targetUnit, false);
                targetUnit = null;
                view.Elements.TrainingScreen_CallToActionContainer.enabled = true;
                view.Elements.TrainingScreen_callToActionText.label.text = LocalizationManager.Instance.LocalizeString(CONSUME_CTA_TARGET_LOC_STRING);
            }            
        }
        view.Elements.ActionButtons.Enabled = false;
        xpEasing = null;
        view.Elements.TrainingScreen_xpMaxedOutLabel.setEnabled(false);

        view.Elements.TrainingScreen_xpDataContainer.setEnabled(false);
        view.Elements.TrainingScreen_previewDataContainer.setEnabled(false);
        view.Elements.TrainingScreen_CallToActionContainer.enabled = true;

        view.Elements.TrainingScreen_TrainSuccessContainer.enabled = false;
        GlobalTopUiView topUi = GlobalUi.Instance.Top;
        topUi.HomeButtonActive = true;
        topUi.Home = OnHome;
        isShowingResults = false;
        draggingEnabled = true;
        Services.GetRoster(
            new ServiceActions {
                Succeeded = GetRosterSucceeded,
                Failed = GetRosterFailed
            }
        );
        ShowRosterPanel(true);
    }

    /// <summary>
    /// Switches to the results state. Seeds leave the world, bindings are cleared, dragging stops
    /// and the details popup opens with XP animation data.
    /// </summary>
    private void TrainSucceeded() {
        view.Elements.TrainingScreen_TrainSuccessContainer.enabled = true;
        ShowRosterPanel(false);
        AudioPoolSystem.Instance.PlayCombatVictory();
        CameraTransitionManager.Instance.BeginTransition("TrainingScreenGSComplete", Camera.main);

        FTUEManager.getInstance().HandleGameStateEventForFtue(FtueScriptEvents.TrainingComplete);
        // remove kept units from world
        ClearSeedUnits();
        trainingGrid.ClearAllUnitBindings();
        view.Elements.TrainingScreen_CallToActionContainer.enabled = false;
        view.Elements.TrainingScreen_callToActionText.label.text = string.Empty;
        view.Elements.TrainingScreen_trainButton.enabled = false;
        view.Elements.TrainingScreen_CancelButton.enabled = false;

        view.Elements.TrainingScreen_xpDataContainer.setEnabled(true);
        view.Elements.TrainingScreen_previewDataContainer.setEnabled(false);

        isShowingResults = true;
        draggingEnabled = false;
        unitItemClicked = false;
        unitJustConsumed = true;

        ShowUnitDetailsPopup();        
    }

    /// <summary>
    /// Reads the updated unit from the roster. On a level-up the first easing runs to the old
    /// level's end and the new level's range is stored for OnUpdate; otherwise it eases within the
    /// level. Without prepForAnimation the popup reopens and xpEasing is left unchanged.
    /// </summary>
    private void ShowUnitDetailsPopup(bool prepForAnimation = true) {
        UnitDO updatedUnit = Domain.Roster.GetUnitByUuid(targetUnit.Domain.UUID);        
        newXP = updatedUnit.TrainingXp;
        targetXpLevel = updatedUnit.TrainingLevel;
        
        Hashtable hash = new Hashtable();
        hash.Add("UnitDO", updatedUnit);
        if(prepForAnimation) {
            hash.Add("XP_ANIMATION_DATA", new UnitDetailsPopupGS.XpAnimationData {
                xp = previousUnitDo.Xp,
                xpStart = previousUnitDo.XpStart,
                xpEnd = previousUnitDo.XpEnd,
                level = previousUnitDo.Level,
                power = previousUnitDo.Power,
                health = previousUnitDo.Health
            });
            if(targetXpLevel > targetUnit.Domain.TrainingLevel) {
                xpEasing = new Easing(2, oldXP, targetXpEnd);
                targetXpStart = updatedUnit.TrainingXpStart;
                targetXpEnd = updatedUnit.TrainingXpEnd;
            } else {
                xpEasing = new Easing(2, oldXP, updatedUnit.TrainingXp);
            }
        }
        _unitDetailsPopup = PopupManager.Instance.Show<UnitDetailsPopupGS>(hash) as UnitDetailsPopupGS;
        _unitDetailsPopup.SetChanceToCritLevel(currentXpLevel, false);
        _unitDetailsPopup.PositionForDragPanelScreen = false;
    }

    /// <summary>
    /// Scales to 1.2x over 0.5s, then back after a 0.5s delay; skipped with a warning if the label
    /// is inactive.
    /// </summary>
    private void PlayPulseAnimation(iGUILabel label) {
        if(!label.gameObject.activeInHierarchy) {
            Debug.LogWarning("Cannot play animation on " + label.name + " because the GameObject isn't active");
            return;
        }
        label.scaleTo(label.scale, label.scale * 1.2f, 0.5f, iTweeniGUI.EaseType.easeInBack);
        label.scaleTo(label.scale * 1.2f, label.scale, 0.5f, 0.5f, iTweeniGUI.EaseType.easeInBack);
    }

    /// <summary>
    /// The wait message is cleared in TrainCompleted, not here.
    /// </summary>
    private void TrainFailed(string error) {
        Debug.LogError("TrainFailed: " + error);
        GlobalUi.Instance.Top.HomeButtonActive = true;
    }

    private void TrainCompleted() {
        ClickCatcher.Instance.ClearWaitMessage();
    }

    private void ClearSeedUnits() {
        foreach(UnitDragObject unit in seedUnits) {
            RemoveUnitFromMarker(unit, true);
        }

        seedUnits.Clear();
    }

    /// <summary>
    /// Returns squad seeds first, removes the target marker only when asked, removes seeds, then
    /// nulls the target and resets preview, call-to-action and the flags of every roster entry.
    /// </summary>
    private void ClearBoard(bool clearTargetUnit = false, bool updateCamera = true) {
        foreach(UnitDragObject unit in seedsRemovedFromRoster) {
            ReturnSeedToSquad(unit);
        }
        seedsRemovedFromRoster.Clear();
        if(clearTargetUnit) RemoveUnitFromMarker(targetUnit, false);
        ClearSeedUnits();
        UpdateActionButtonState();
        targetUnit = null;
        previewEasing = null;
        view.Elements.TrainingScreen_CallToActionContainer.enabled = true;
        view.Elements.TrainingScreen_callToActionText.label.text = LocalizationManager.Instance.LocalizeString(CONSUME_CTA_TARGET_LOC_STRING);
        view.Elements.TrainingScreen_previewDataContainer.setEnabled(false);
        if(updateCamera) CameraTransitionManager.Instance.BeginTransition("TrainingScreenGS", Camera.main);

        foreach(UnitDragObject unit in uuidRosterLookup.Values) {
            unit.Elements.InWorld = false;
            unit.isInUse = false;
        }
    }

    /// <summary>
    /// With the details popup open after a consume, back goes home only once the home button is
    /// active again; before that it is not handled. Otherwise back closes the popup.
    /// </summary>
    public override bool OnBackPressed() {
        GameState activePopup = PopupManager.Instance.GetActivePopup();
        if(activePopup != null && activePopup.GetType() == typeof(UnitDetailsPopupGS)) {
            if(unitJustConsumed) {
                if(GlobalUi.Instance.Top.HomeButtonActive) {
                    GlobalUi.Instance.Top.GoHome();
                    return true;
                }
            } else {
                PopupManager.Instance.Hide();
                return true;
            }
        }
        return false;
    }
}
