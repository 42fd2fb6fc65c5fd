/*
 * Shows one promotion group as a gallery portrait and opens the gallery screen for it when tapped.
 * ShowPromotionGroup releases earlier textures, stores the group and the full group list, picks
 * one unit definition to display, and sets badge images from flags gathered over every unit in the
 * group. The press position recorded on button down is checked on release, so a swipe does not
 * count as a tap. Loaded textures are tracked in _textureHandles and released on each new show and
 * on Shutdown.
 */
using System;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

using iGUI;


public class GalleryPortraitSmartElements : Elements
{
    /*
     * Constants
     */
    public const string GALLERY_PORTRAIT_SMART_PREFAB = "ui.GalleryPortraitSmart";

    /*
     * Public Data Members
     */
    [HideInInspector] public iGUIContainer GalleryPortrait_MainContainer;
    [HideInInspector] public iGUIImage GalleryPortrait_SelectionImage;
    [HideInInspector] public iGUIImage GalleryPortrait_PortraitImage;
    [HideInInspector] public iGUIButton GalleryPortrait_NavigationButton;
    [HideInInspector] public iGUILabel GalleryPortrait_UnitName;
    [HideInInspector] public iGUIImage GalleryPopup_InSquadImage;
    [HideInInspector] public iGUIImage GalleryPopup_CurrentlyOwnedImage;
    /*
     * Private Data Members
     */
    private int                                         _promotionGroup;
    /// <summary>
    /// The full group list is kept so that a tap can hand a copy of it to the gallery screen.
    /// </summary>
    private IEnumerable<int>                            _promotionGroups;
    private List<ResourceHandle>                        _textureHandles         = new List<ResourceHandle>();
    /// <summary>
    /// Input coordinates captured on press and checked on release against the swipe tolerance.
    /// </summary>
    private Vector2                                     _navigationPressCoordinates = new Vector2(0.0f, 0.0f);
    /*
     * Public Methods
     */
    //--------------------------------------
    public override void Initialize(Action initializedCallback)
    //--------------------------------------
    {
        // The portrait reads the unit definitions from the domain, which injection hands it.
        this.Inject();
        // Press records the position; release decides whether to navigate.
        GalleryPortrait_NavigationButton.clickDownCallback = OnNavigationButtonDown;
        GalleryPortrait_NavigationButton.clickUpCallback = OnNavigationButton;

        initializedCallback();
    }

    //--------------------------------------
    public void ShowPromotionGroup(IEnumerable<int> promotionGroups, int promotionGroup, int positionIndex)
    //--------------------------------------
    {
        Profile.StartProfile("GalleryPortraitSmartElements::ShowPromotionGroup");
        /*
         * Release resources
         */
        ReleaseTextures();

        /*
         * Save data
         */
        _promotionGroups = promotionGroups;
        _promotionGroup = promotionGroup;

        /*
         * Choose which unit to display
         */
        Profile.StartProfile("GalleryPortraitSmartElements::ShowPromotionGroup GetUnitsForPromotionGroup");
        List<UnitDefinitionDO> unitDefinitions = _domain.UnitDefinitions.GetUnitsForPromotionGroup(promotionGroup);
        // A group with a single unit shows that unit; otherwise the unit at promotion level 0 is
        // shown.
        UnitDefinitionDO displayedUnitDefinition = (unitDefinitions.Count == 1) ? unitDefinitions[0] : _domain.UnitDefinitions.GetUnitAtPromotionLevelForPromotionGroup(promotionGroup, 0);
        Profile.EndProfile("GalleryPortraitSmartElements::ShowPromotionGroup GetUnitsForPromotionGroup");

        /*
         * Configure portraits based on ownership
         */
        bool anyNewlyOwned = false;
        bool anyNewFights = false;
        bool anyNewLosses = false;
        bool anyCurrentlyOwned = false;
        bool anyInSquad = false;
        Profile.StartProfile("GalleryPortraitSmartElements::ShowPromotionGroup Loop");
        foreach (UnitDefinitionDO unitDefinition in unitDefinitions)
        {
            // Each flag ends true if any unit in the group has it. Ownership is checked against
            // every roster unit, so the work grows with group size times roster size.
            anyNewlyOwned |= unitDefinition.NewlyOwned;
            anyNewFights |= unitDefinition.NewlyFought;
            anyNewLosses |= unitDefinition.NewlyDefeated;
            foreach (UnitDO unit in _domain.Roster.Units)
            {
                anyCurrentlyOwned |= unit.UnitDef.Id == unitDefinition.Id;
            }

            anyInSquad |= _domain.Squads.IsInAnySquad(unitDefinition);
        }
        Profile.EndProfile("GalleryPortraitSmartElements::ShowPromotionGroup Loop");

        /*
         * Enable specific images
         */
        Profile.StartProfile("GalleryPortraitSmartElements::ShowPromotionGroup Enabling");
        // The selection image marks anything new: newly owned, newly fought or newly defeated.
        GalleryPortrait_SelectionImage.setEnabled(anyNewlyOwned || anyNewFights || anyNewLosses);
        GalleryPopup_InSquadImage.setEnabled(anyInSquad);
        GalleryPopup_CurrentlyOwnedImage.setEnabled(anyCurrentlyOwned);
        Profile.EndProfile("GalleryPortraitSmartElements::ShowPromotionGroup Enabling");

        /*
         * Load texture for primary image
         */
        Profile.StartProfile("GalleryPortraitSmartElements::ShowPromotionGroup LoadTexture");
        // An unowned displayed unit shows a borderless icon chosen by its rarity instead of its
        // thumbnail; only the displayed definition's ownership is checked here.
        string portraitPath = displayedUnitDefinition.Owned ? displayedUnitDefinition.ThumbImage : RarityUtils.ToBorderlessUnitIcon((RarityEnum)displayedUnitDefinition.Rarity);
        ResourceCacheUtil.LoadTextureIntoIGUIImage(portraitPath, GalleryPortrait_PortraitImage, _textureHandles);
        Profile.EndProfile("GalleryPortraitSmartElements::ShowPromotionGroup LoadTexture");

        /*
         * Set unit name and parent
         */
        Profile.StartProfile("GalleryPortraitSmartElements::ShowPromotionGroup Other");
        // Three portraits per row. Index 4 gives x = (4 % 3) / 2 = 0.5 and y = (4 / 3) / 2 = 0.5,
        // so each axis uses 0, 0.5 or 1.0.
        GalleryPortrait_MainContainer.setX((positionIndex % 3) / 2.0f);
        GalleryPortrait_MainContainer.setY((positionIndex / 3) / 2.0f);

        String strippedUnitName = LocalizationManager.Instance.Localize(displayedUnitDefinition.DefaultName);
        // Removes a trailing whitespace character followed by one or more I's, so "Knight III"
        // becomes "Knight". The next step pads hyphens, turning "A-B" into "A - B".
        strippedUnitName = Regex.Replace(strippedUnitName, @"\sI+$", String.Empty);
        strippedUnitName = strippedUnitName.Replace("-", " - ");
        GalleryPortrait_UnitName.label.text = strippedUnitName;
        Profile.EndProfile("GalleryPortraitSmartElements::ShowPromotionGroup Other");
        Profile.EndProfile("GalleryPortraitSmartElements::ShowPromotionGroup");
    }

    //--------------------------------------
    private void OnNavigationButtonDown(iGUIElement element)
    //--------------------------------------
    {
        _navigationPressCoordinates = UIUtils.GetInputCoordinates();
    }

    //--------------------------------------
    private void OnNavigationButton(iGUIElement element)
    //--------------------------------------
    {
        // Navigates only when UIC.ArePopupsVisible returns true and the release is within swipe
        // tolerance of the press point.
        if (UIC.ArePopupsVisible() && UIUtils.IsWithinSwipeTolerance(_navigationPressCoordinates))
        {
            AudioPoolSystem.Instance.PlayUIButtonClick();
            Hashtable data = new Hashtable();
            // A copy of the group list and the selected group are passed under these keys to
            // GalleryScreenState, entered with the rotating-tips busy overlay.
            data.Add("PROMOTION_GROUPS_KEY", new List<int>(_promotionGroups));
            data.Add("SELECTED_PROMOTION_GROUP_KEY", _promotionGroup);
            StateController.Instance.EnterState<GalleryScreenState>(data, BusyOverlay.BusyOverlayMode.rotatingTips, 0f, "CLICKCATCHER_WAIT");
        }
    }

    //--------------------------------------
    public override void Shutdown()
    //--------------------------------------
    {
        ReleaseTextures();
    }

    /*
     * Private Methods
     */
    //--------------------------------------
    private void ReleaseTextures()
    //--------------------------------------
    {
        /*
         * Release resources
         */
        foreach (ResourceHandle resourceHandle in _textureHandles)
        {
            resourceHandle.Release();
        }
        _textureHandles.Clear();
    }
}
