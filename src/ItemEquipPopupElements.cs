/*
 * Holds references to the widgets of the rune equip and crafting screen and adds a little
 * behaviour on top of them. Awake gathers the per-slot drop locations, power labels, buff images
 * and duration labels into three-element arrays in slot order. Setting
 * ApplyCancelButtonContainerFadeDirection starts an opacity easing that Update advances every
 * frame. When a fade up begins, the container is enabled and OnActivationButtonsShown(true) is
 * raised; when a fade down ends, the container is disabled and OnActivationButtonsShown(false) is
 * raised. Update also hides opponent rune images whose rune has expired, and the public methods
 * toggle slot details, pulse the apply button, fill the activation message and relayout the roster
 * grid.
 */
using System.Collections.Generic;
using iGUI;
using UnityEngine;

/// <summary>
/// Provides a reference to all the iGUI elements for the Item Equip/Rune Screen
/// </summary>
public class ItemEquipPopupElements : Elements {

    /// <summary>
    /// Passed as the first argument of every apply/cancel Easing, which Update then advances by
    /// Time.deltaTime each frame.
    /// </summary>
    private const float APPLY_CANCEL_INDICATOR_FADE_TIME = 0.25f;
    /// <summary>
    /// Opacity targets for fading the apply/cancel container fully in (1) and fully out (0). The
    /// setter compares the current opacity against them to decide whether a fade is needed at all.
    /// </summary>
    private const float MAX_OPACITY = 1f;
    private const float MIN_OPACITY = 0f;

    /// <summary>
    /// Raised with true when a fade up of the apply/cancel container begins, and with false only
    /// after a fade down has finished and the container has been disabled. It is invoked directly
    /// without a check, so it must be assigned before any fade up is requested or any fade down
    /// completes.
    /// </summary>
    public System.Action<bool> OnActivationButtonsShown;

    [HideInInspector]
    public iGUIContainer RunesScreen_RosterSide;
    [HideInInspector]
    public iGUIContainer RunesScreen_ActivationSide;
    [HideInInspector]
    public iGUIScrollViewExposedBeforeDraw RunesScreen_RunesRosterGridView;
    [HideInInspector]
    public GridLayout RunesScreen_Grid;
    [HideInInspector]
    public iGUILabel RunesScreen_InstructionsLabel;
    [HideInInspector]
    public iGUILabel RunesScreen_TitleLabel;
    [HideInInspector]
    public iGUIImage RunesScreen_TitleIcon;
    [HideInInspector]
    public iGUIContainer RunesScreen_ActiveRuneDropLocation1;
    [HideInInspector]
    public iGUIContainer RunesScreen_ActiveRuneDropLocation2;
    [HideInInspector]
    public iGUIContainer RunesScreen_ActiveRuneDropLocation3;
    /// <summary>
    /// Filled in Awake with the three drop location fields in slot order, so index 0 is slot one.
    /// The array keeps the references the fields held at Awake, so assigning a different object to
    /// an individual field later is not reflected here.
    /// </summary>
    [HideInInspector]
    public iGUIContainer[] ActiveRuneDropLocations;
    [HideInInspector]
    public iGUILabel RunesScreen_ActiveRune1Power;
    [HideInInspector]
    public iGUIImage RunesScreen_ActiveRune1BuffType;
    [HideInInspector]
    public iGUILabel RunesScreen_ActiveRune1Duration;
    [HideInInspector]
    public iGUILabel RunesScreen_AddARune1;
    [HideInInspector]
    public iGUILabel RunesScreen_ActiveRune2Power;
    [HideInInspector]
    public iGUIImage RunesScreen_ActiveRune2BuffType;
    [HideInInspector]
    public iGUILabel RunesScreen_ActiveRune2Duration;
    [HideInInspector]
    public iGUILabel RunesScreen_AddARune2;
    [HideInInspector]
    public iGUILabel RunesScreen_ActiveRune3Power;
    [HideInInspector]
    public iGUIImage RunesScreen_ActiveRune3BuffType;
    [HideInInspector]
    public iGUILabel RunesScreen_ActiveRune3Duration;
    [HideInInspector]
    public iGUILabel RunesScreen_AddARune3;
    /// <summary>
    /// These three arrays are index-aligned with ActiveRuneDropLocations, so element i of each
    /// belongs to slot i + 1. All of them are built in Awake.
    /// </summary>
    [HideInInspector]
    public iGUILabel[] ActiveRunePowers;
    [HideInInspector]
    public iGUIImage[] ActiveRuneBuffTypes;
    [HideInInspector]
    public iGUILabel[] ActiveRuneDurations;
    [HideInInspector]
    public iGUIButton RunesScreen_ClosePopupButton;
    [HideInInspector]
    public iGUIContainer RunesScreen_ApplyCancelButtonContainer;
    [HideInInspector]
    public iGUIButton RunesScreen_ApplyButton;
    [HideInInspector]
    public iGUIButton RunesScreen_CancelButton;
    [HideInInspector]
    public iGUIContainer RunesScreen_ActivatedRuneMessageContainer;
    [HideInInspector]
    public iGUIImage RunesScreen_ActivatedRuneModifierImage;
    [HideInInspector]
    public iGUILabel RunesScreen_ActivatedRuneMessageLabel;
    [HideInInspector]
    public iGUIButton RunesScreen_StoreButton;
    [HideInInspector]
    public iGUIContainer RuneDetailContainer;
    [HideInInspector]
    public iGUIImage CloseDetailsImage;
    [HideInInspector]
    public iGUIImage RuneScreen_CommonHeader;
    [HideInInspector]
    public iGUIImage RuneScreen_EpicHeader;
    [HideInInspector]
    public iGUIImage RuneScreen_LegendaryHeader;
    [HideInInspector]
    public iGUIImage RuneScreen_RareHeader;
    [HideInInspector]
    public iGUIImage RuneScreen_UncommonHeader;
    [HideInInspector]
    public iGUIImage RuneScreen_MythicHeader;
    [HideInInspector]
    public iGUIImage RuneScreen_PrestigeHeader;
    [HideInInspector]
    public iGUILabel RuneTitleLabel;
    [HideInInspector]
    public iGUILabel RuneRarityLabel;
    [HideInInspector]
    public iGUIImage RunesScreen_RuneImage;
    [HideInInspector]
    public iGUILabel DurationTitleLabel;
    [HideInInspector]
    public iGUILabel DurationLabel;
    [HideInInspector]
    public iGUILabel ExpirationTitleLabel;
    [HideInInspector]
    public iGUILabel ExpirationLabel;
    [HideInInspector]
    public iGUILabel RuneDescriptionLabel;
    [HideInInspector]
    public iGUILabel BoostValueLabel;
    [HideInInspector]
    public iGUILabel BoostTypeLabel;
    [HideInInspector]
    public iGUIImage BoostImage;
    [HideInInspector]
    public iGUIButton NextPageButton;
    [HideInInspector]
    public iGUIButton PreviousPageButton;
    [HideInInspector]
    public iGUIContainer OpponentRuneContainer;
    [HideInInspector]
    public iGUIImage OpponentRune1;
    [HideInInspector]
    public iGUIImage OpponentRune2;
    [HideInInspector]
    public iGUIImage OpponentRune3;
    [HideInInspector]
    public iGUIContainer RunesScreen_ScreenModeButtonContainer;
    [HideInInspector]
    public iGUIButton RunesScreen_ActiveAssignModeButton;
    [HideInInspector]
    public iGUIButton RunesScreen_InactiveAssignModeButton;
    [HideInInspector]
    public iGUILabel RunesScreen_AssignModeButtonLabel;
    [HideInInspector]
    public iGUIButton RunesScreen_ActiveCraftModeButton;
    [HideInInspector]
    public iGUIButton RunesScreen_InactiveCraftModeButton;
    [HideInInspector]
    public iGUILabel RunesScreen_CraftModeButtonLabel;
    [HideInInspector]
    public iGUIButton RunesScreen_SortButton;
    [HideInInspector]
    public iGUIContainer RunesScreen_CraftButtonContainer;
    [HideInInspector]
    public iGUIButton RunesScreen_CraftButton;
    [HideInInspector]
    public iGUIButton RunesScreen_CraftMultipleButton;
    [HideInInspector]
    public iGUILabel RunesScreen_CraftButton_Label;
    [HideInInspector]
    public iGUILabel RunesScreen_CraftMultipleButton_Label;
    [HideInInspector]
    public iGUIContainer RunesScreen_PopupContainer;
    [HideInInspector]
    public iGUIContainer RunesScreen_CraftMultipleContainer;
    [HideInInspector]
    public iGUIImage RunesScreen_PopupScrim;
    [HideInInspector]
    public iGUIContainer RunesScreen_MultiplePreCraftContainer;
    [HideInInspector]
    public iGUILabel RunesScreen_CraftMultipleTitleLabel;
    [HideInInspector]
    public iGUILabel RunesScreen_CraftTypeLabel;
    [HideInInspector]
    public iGUIButton RunesScreen_CraftTypeButton;
    [HideInInspector]
    public iGUILabel RunesScreen_CraftRarityLabel;
    [HideInInspector]
    public iGUIButton RunesScreen_CraftRarityButton;
    [HideInInspector]
    public iGUIContainer RunesScreen_MultipleConfirmationContainer;
    [HideInInspector]
    public iGUILabel RunesScreen_CraftMultipleConfirmationTitleLabel;
    [HideInInspector]
    public iGUILabel RunesScreen_CraftMultipleConfirmationLabel;
    [HideInInspector]
    public iGUIButton RunesScreen_CraftMultipleCancelButton;
    [HideInInspector]
    public iGUIButton RunesScreen_CraftMultipleConfirmButton;
    [HideInInspector]
    public iGUIContainer RunesScreen_MultiplePostCraftContainer;
    [HideInInspector]
    public iGUILabel RunesScreen_PostCraftMultipleTitle;
    [HideInInspector]
    public iGUILabel RunesScreen_PostCraftMultipleRuneCountLabel;
    [HideInInspector]
    public iGUIButton RunesScreen_PostCraftMultipleButton;
    [HideInInspector]
    public iGUIContainer RunesScreen_CraftSingleContainer;
    [HideInInspector]
    public iGUIContainer RunesScreen_SingleConfirmationContainer;
    [HideInInspector]
    public iGUILabel RunesScreen_ConfirmationLabel;
    [HideInInspector]
    public iGUIButton RunesScreen_ConfirmationCraftButton;
    [HideInInspector]
    public iGUIButton RunesScreen_ConfirmationCancelButton;
    [HideInInspector]
    public iGUIContainer RunesScreen_SinglePostCraftContainer;
    [HideInInspector]
    public iGUILabel RunesScreen_CraftingCompleteLabel;
    [HideInInspector]
    public iGUIButton RunesScreen_ConfirmationOkButton;
    [HideInInspector]
    public iGUIImage RuneScreen_Confirmation_CommonHeader;
    [HideInInspector]
    public iGUIImage RuneScreen_Confirmation_EpicHeader;
    [HideInInspector]
    public iGUIImage RuneScreen_Confirmation_LegendaryHeader;
    [HideInInspector]
    public iGUIImage RuneScreen_Confirmation_RareHeader;
    [HideInInspector]
    public iGUIImage RuneScreen_Confirmation_UncommonHeader;
    [HideInInspector]
    public iGUIImage RuneScreen_Confirmation_MythicHeader;
    [HideInInspector]
    public iGUILabel RuneScreen_Confirmation_RuneTitleLabel;
    [HideInInspector]
    public iGUILabel RuneScreen_Confirmation_RuneRarityLabel;
    [HideInInspector]
    public iGUIImage RunesScreen_Confirmation_RuneImage;
    [HideInInspector]
    public iGUILabel RunesScreen_Confirmation_DurationTitleLabel;
    [HideInInspector]
    public iGUILabel RunesScreen_Confirmation_DurationLabel;
    [HideInInspector]
    public iGUILabel RunesScreen_Confirmation_ExpirationTitleLabel;
    [HideInInspector]
    public iGUILabel RunesScreen_Confirmation_ExpirationLabel;
    [HideInInspector]
    public iGUILabel RunesScreen_Confirmation_RuneDescriptionLabel;
    [HideInInspector]
    public iGUILabel RunesScreen_Confirmation_BoostValueLabel;
    [HideInInspector]
    public iGUILabel RunesScreen_Confirmation_BoostTypeLabel;
    [HideInInspector]
    public iGUIImage RunesScreen_Confirmation_BoostImage;
    [HideInInspector]
    public iGUIImage RunesScreen_PrestigeLockedBackground;
    [HideInInspector]
    public iGUIImage RunesScreen_PrestigeUnlockedBackground;
    [HideInInspector]
    public iGUIButton RunesScreen_UnlockPrestigeButton;

    public SquadCollectionView SquadCollectionView;
    public SquadCollectionHighlightView SquadCollectionHighlightView;


    /// <summary>
    /// Cached GridLayout component of the roster scroll view. It stays null until the first
    /// UpdateRosterLayout call looks it up.
    /// </summary>
    private GridLayout _gridLayoutObject = null;

    /// <summary>
    /// The apply cancel button container fade Easing.
    /// </summary>
    private Easing _applyCancelButtonContainerOpacityEasing;
    
    /// <summary>
    /// The apply cancel button container fade direction.
    /// </summary>
    private FadeDirection _applyCancelButtonContainerFadeDirection;

    public bool IsInCloseableMode { get; set; }

    /// <summary>
    /// Awake.
    /// </summary>
    void Awake() {
        // Awake runs once per component before any Update, so the arrays are ready for code that
        // indexes slots by number. Each array has exactly three entries, one per slot.
        this.ActiveRuneDropLocations = new[] {
            this.RunesScreen_ActiveRuneDropLocation1,
            this.RunesScreen_ActiveRuneDropLocation2,
            this.RunesScreen_ActiveRuneDropLocation3
        };

        this.ActiveRunePowers = new[] {
            this.RunesScreen_ActiveRune1Power,
            this.RunesScreen_ActiveRune2Power,
            this.RunesScreen_ActiveRune3Power,
        };

        this.ActiveRuneBuffTypes = new[] {
            this.RunesScreen_ActiveRune1BuffType,
            this.RunesScreen_ActiveRune2BuffType,
            this.RunesScreen_ActiveRune3BuffType
        };

        this.ActiveRuneDurations = new[] {
            this.RunesScreen_ActiveRune1Duration,
            this.RunesScreen_ActiveRune2Duration,
            this.RunesScreen_ActiveRune3Duration
        };
    }

    /// <summary>
    /// Gets or sets the apply cancel button container fade direction with side effects.
    /// </summary>
    /// <value>The apply cancel button container fade direction.</value>
    public FadeDirection ApplyCancelButtonContainerFadeDirection {
        get {
            return this._applyCancelButtonContainerFadeDirection;
        }
        set {
            // If its the same thing we don't want to do anything.
            if (value == this._applyCancelButtonContainerFadeDirection) {
                return;
            }

            // A request only takes effect if there is something to fade: UP only when opacity is
            // below 1, DOWN only when it is above 0. Otherwise the stored direction stays
            // unchanged and no easing starts. Each easing begins at the current opacity, so
            // reversing partway continues from there; for example, switching to DOWN at opacity
            // 0.6 eases from 0.6 to 0 instead of jumping.
            switch (value) {
            case FadeDirection.UP:
                if (this.RunesScreen_ApplyCancelButtonContainer.opacity < MAX_OPACITY) {
                    // The container is enabled before the fade begins so it is visible while its
                    // opacity rises. A fade down leaves it enabled until Update sees that fade
                    // finish.
                    this.RunesScreen_ApplyCancelButtonContainer.enabled = true;
                    this.OnActivationButtonsShown(true);
                    this._applyCancelButtonContainerFadeDirection = value;
                    this._applyCancelButtonContainerOpacityEasing = new Easing(
                        APPLY_CANCEL_INDICATOR_FADE_TIME,
                        this.RunesScreen_ApplyCancelButtonContainer.opacity,
                        MAX_OPACITY
                    );
                }
                break;
            case FadeDirection.DOWN:
                if (this.RunesScreen_ApplyCancelButtonContainer.opacity > MIN_OPACITY) {
                    this._applyCancelButtonContainerFadeDirection = value;
                    this._applyCancelButtonContainerOpacityEasing = new Easing(
                        APPLY_CANCEL_INDICATOR_FADE_TIME,
                        this.RunesScreen_ApplyCancelButtonContainer.opacity,
                        MIN_OPACITY
                    );
                }
                break;
            // NONE cancels any running easing and leaves the opacity wherever it currently is,
            // without enabling or disabling the container.
            case FadeDirection.NONE:
            default:
                this._applyCancelButtonContainerFadeDirection = value;
                this._applyCancelButtonContainerOpacityEasing = null;
                break;
            }
        }
    }

    /// <summary>
    /// Called by Unity every frame. Opponent rune expiry is checked first. Then the active easing,
    /// if there is one, is stepped by the frame's delta time and its value is written to the
    /// container's opacity.
    /// </summary>
    void Update() {
        this.UpdateRuneTimers();
        
        // update visibility easing
        if (this._applyCancelButtonContainerOpacityEasing != null) {
            RunesScreen_ApplyCancelButtonContainer.setOpacity(
                this._applyCancelButtonContainerOpacityEasing.Ease(Time.deltaTime)
            );
            
            if (this._applyCancelButtonContainerOpacityEasing.Finished()) {
                // Only a completed fade down disables the container and reports the buttons as
                // hidden. A completed fade up needs no extra step, because the container was
                // enabled and reported when that fade began.
                if (this._applyCancelButtonContainerFadeDirection == FadeDirection.DOWN) {
                    this.RunesScreen_ApplyCancelButtonContainer.enabled = false;
                    this.OnActivationButtonsShown(false);
                }
                
                // Resetting to NONE makes the getter report that no fade is in progress, and the
                // setter's equality check then accepts either UP or DOWN as a new request.
                this._applyCancelButtonContainerFadeDirection = FadeDirection.NONE;
                this._applyCancelButtonContainerOpacityEasing = null;
            }
        }
    }

    /// <summary>
    /// Needs to be called after instantiating and load all the runes into the rooster
    /// so the background can be resized to fit all the runes
    /// </summary>
    public void UpdateRosterLayout() {
        // The roster's GridLayout is fetched once, and later calls reuse the cached reference.
        if (this._gridLayoutObject == null) {
            this._gridLayoutObject = this.RunesScreen_RunesRosterGridView.GetComponent<GridLayout>();    
        }
        this.RunesScreen_RunesRosterGridView.refreshRect();
        
        this._gridLayoutObject.UpdateLayout(true);
    }

    /// <summary>
    /// The will turn off or on the rune attributes
    /// </summary>
    public void EnableRuneSlotDetails(RuneSlot slot, bool slotIsPopulated) {
        // A populated slot shows its power, buff type and duration and hides its add-a-rune
        // prompt; an empty slot does the reverse, so exactly one of the two is visible per slot. A
        // slot value outside the three cases changes nothing.
        switch (slot) {
            case RuneSlot.SlotOne:
                this.RunesScreen_ActiveRune1Power.setEnabled(slotIsPopulated);
                this.RunesScreen_ActiveRune1BuffType.setEnabled(slotIsPopulated);
                this.RunesScreen_ActiveRune1Duration.setEnabled(slotIsPopulated);
                this.RunesScreen_AddARune1.setEnabled(!slotIsPopulated);
                break;

            case RuneSlot.SlotTwo:
                this.RunesScreen_ActiveRune2Power.setEnabled(slotIsPopulated);
                this.RunesScreen_ActiveRune2BuffType.setEnabled(slotIsPopulated);
                this.RunesScreen_ActiveRune2Duration.setEnabled(slotIsPopulated);
                this.RunesScreen_AddARune2.setEnabled(!slotIsPopulated);
                break;

            case RuneSlot.SlotThree:
                this.RunesScreen_ActiveRune3Power.setEnabled(slotIsPopulated);
                this.RunesScreen_ActiveRune3BuffType.setEnabled(slotIsPopulated);
                this.RunesScreen_ActiveRune3Duration.setEnabled(slotIsPopulated);
                this.RunesScreen_AddARune3.setEnabled(!slotIsPopulated);
                break;
        }
    }

    /// <summary>
    /// Set the apply button scale. The Popup is expected to pass a time in showing the button is selected
    /// </summary>
    /// <param name="time">time in float from elasped time Time.time </param>
    public void PulseApplyButton(float time) {
        // The scale oscillates between 0.975 and 1.025 on both axes, repeating every 2π units of
        // the passed time. For example, time = π/2 gives 1 + 0.025 = 1.025, and time = 0 gives
        // exactly 1.
        Vector2 scale = Vector2.one*(Mathf.Sin(time)*0.025f + 1);
        this.RunesScreen_ApplyButton.setScale(scale);
    }

    /// <summary>
    /// The message container is enabled, the texture for modifierImageKey is loaded into the
    /// modifier image through ResourceCacheUtil with the caller's trackingList passed through, and
    /// message becomes the label's text.
    /// </summary>
    public void ShowActivatedRuneInfo(string message, string modifierImageKey, List<ResourceHandle> trackingList) {
        RunesScreen_ActivatedRuneMessageContainer.setEnabled(true);
        ResourceCacheUtil.LoadTextureIntoIGUIImage(modifierImageKey, RunesScreen_ActivatedRuneModifierImage, trackingList);
        RunesScreen_ActivatedRuneMessageLabel.label.text = message;
    }
    
    /// <summary>
    /// Maps a zero-based index to one of the three opponent rune images. Any index other than 0, 1
    /// or 2 returns null.
    /// </summary>
    public iGUIImage GetOpponentRune(int index) {
        switch(index) {
            case 0:
                return OpponentRune1;
            case 1:
                return OpponentRune2;
            case 2:
                return OpponentRune3;
            default:
                return null;
        }
    }

    /// <summary>
    /// Runs from Update each frame, but does work only while the opponent rune container is
    /// enabled. Each of the three images carries its rune in userData. An expired rune is detached
    /// and its image hidden; because userData is then null, that image is skipped on later frames.
    /// An image whose userData is not a RuneDO is left alone.
    /// </summary>
    private void UpdateRuneTimers() {
        if (OpponentRuneContainer.enabled) {
            // look for any runes that are expired and remove
            for (int i = 0; i < 3; i++) {
                var imageGui = GetOpponentRune(i);
                var rune = imageGui.userData as RuneDO;
                if (rune != null && rune.IsExpired) {
                    imageGui.userData = null;
                    imageGui.setEnabled(false);
                }
            }
        }
    }
}
