/*
 * Runs the gallery screen, which shows one unit model at a time, picked by promotion group and
 * tier, and lets the player swipe to rotate it. UIC_LoadState reads the group list and starting
 * group from TransitionInfo, UIC_OnReadyToShow wires the arrow and tier buttons, and UIC_Show
 * selects tier 0, which loads the first unit. The arrows cycle through groups and the tier buttons
 * change the level within a group; both paths end in ShowUnit. ShowUnit disposes the old model,
 * loads the new one behind a busy overlay and frames it with a camera once it is ready. The shared
 * nav bar leads to the other hero screens.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using iGUI;
using UnityEngine;

/// <summary>
/// Meat and potatoes stuff that shows the gallery screen and displays units that can be 360'd if you drag it.
/// </summary>
public class GalleryScreenView : ScreenView
{
	public const string PROMOTION_GROUPS_KEY = "PROMOTION_GROUPS_KEY";
	public const string SELECTED_PROMOTION_GROUP_KEY = "SELECTED_PROMOTION_GROUP_KEY";
	public const string GALLERY_UNIT_MARKER_NAME = "GalleryUnitMarker";
	/// <summary>
	/// Camera transition keys; ShowUnit picks one of these three from the loaded unit's size.
	/// </summary>
	const string GALLERY_CAMERA_KEY = "GalleryScreenView";
	const string GALLERY_CAMERA_TALL_KEY = "GalleryScreenView_Tall";
	const string GALLERY_CAMERA_GIANT_KEY = "GalleryScreenView_Giant";

	UnitResource _displayedUnit;
	List<int> _promotionGroups;
	int _selectedPromotionGroup;
	/// <summary>
	/// Set to -1 in UIC_LoadState, so the first SelectPromotionLevel(0) sees a different level and
	/// loads a unit.
	/// </summary>
	int _selectedPromotionLevel;
	const string HEROES_SCREENS_NAV_SMART = "ui.HeroesScreensNavSmart";
    ResourceCollection _smartObjects = null;
    protected HeroesScreensNavSmartElements _navBar = null ;

	public GalleryScreenView()
	{
	}

	// shortcut to elements
	GalleryScreenElements Elements { get { return (GalleryScreenElements)_elements; } }

    private void PrepareNavBar()
    {
        // Each nav button handler is wrapped by AsyncBlockAction with its own busy overlay mode.
        // The gallery button uses disabled mode, and OnGallery's popup result callback calls
        // UnblockInput.
        _navBar = GlobalUi.Instance.Top.GetNavBar();
        _navBar.SetGalleryScreenActive();
        _navBar.FortifyButtonClickedCallback = AsyncBlockAction(OnFortify, BusyOverlay.BusyOverlayMode.rotatingTips);
        _navBar.ConsumeButtonClickedCallback = AsyncBlockAction(OnConsumeSelect, BusyOverlay.BusyOverlayMode.rotatingTips);
        _navBar.RunesButtonClickedCallback = AsyncBlockAction(OnRunes, BusyOverlay.BusyOverlayMode.rotatingTips);
        _navBar.SquadButtonClickedCallback = AsyncBlockAction(OnSquadFormation, BusyOverlay.BusyOverlayMode.rotatingTips);
        _navBar.GalleryButtonClickedCallback = AsyncBlockAction(OnGallery, BusyOverlay.BusyOverlayMode.disabled);
        _navBar.InteractionEnabled = true;
    }

    public override bool UIC_Initialize(UIC_Callback callback)
	{
		// must happen before init, so not to get our prefab replaced
		SetPrefab("GalleryScreenV");
        PrepareNavBar();

		return base.UIC_Initialize(callback);
	}

	public override bool UIC_Destroy(UIC_Callback callback)
	{
        // Hides the shared nav bar before the reference is dropped. A unit model is disposed here
        // only once it has loaded.
        _navBar.ShowHeroScreenNavBar(false);
		if (_displayedUnit != null && _displayedUnit.IsLoaded())
		{
			_displayedUnit.Dispose();
			_displayedUnit = null;
		}
		if (_smartObjects != null)
		{
			_smartObjects.ReleaseAll();
			_smartObjects = null;
		}
		_navBar = null;
		Elements.GalleryScreen_Tier1Button.clickUpCallback -= OnTier1Button;
		Elements.GalleryScreen_Tier2Button.clickUpCallback -= OnTier2Button;
		Elements.GalleryScreen_Tier3Button.clickUpCallback -= OnTier3Button;
		Elements.GalleryScreen_Tier4Button.clickUpCallback -= OnTier4Button;

		return base.UIC_Destroy(callback);
	}

	public override bool UIC_LoadState(UIC_Callback callback)
	{
		// The selected group key must be present, because unboxing a missing (null) value to int
		// throws. A missing group list becomes null, which UIC_Show treats as having no arrows.
		_promotionGroups = (List<int>)TransitionInfo[PROMOTION_GROUPS_KEY];
		_selectedPromotionGroup = (int)TransitionInfo[SELECTED_PROMOTION_GROUP_KEY];
		_selectedPromotionLevel = -1;

		return base.UIC_LoadState(callback);
	}

	public override void UIC_OnReadyToShow()
	{
		base.UIC_OnReadyToShow();

		// The arrow handlers are assigned with =, which replaces any earlier handler. The tier
		// handlers are added with += and removed again in UIC_Destroy.
		Elements.GalleryScreen_NextButton.clickUpCallback = OnNextButton;
		Elements.GalleryScreen_PreviousButton.clickUpCallback = OnPreviousButton;
		Elements.GalleryScreen_Tier1Button.clickUpCallback += OnTier1Button;
		Elements.GalleryScreen_Tier2Button.clickUpCallback += OnTier2Button;
		Elements.GalleryScreen_Tier3Button.clickUpCallback += OnTier3Button;
		Elements.GalleryScreen_Tier4Button.clickUpCallback += OnTier4Button;
	}


	void SaveAndGotoState<TState>(Hashtable transitionData = null, BusyOverlay.BusyOverlayMode busyOverlayMode = BusyOverlay.BusyOverlayMode.existing) where TState : State, new()
	{
		Hashtable data = transitionData == null ? new Hashtable() : transitionData;
		GotoState<TState>(data, busyOverlayMode);
	}

	void GotoState<TState>(Hashtable transitionData = null, BusyOverlay.BusyOverlayMode busyOverlayMode = BusyOverlay.BusyOverlayMode.existing) where TState : State, new()
	{
		// EnterState always receives a Hashtable, which is empty when the caller passes none.
		if (transitionData == null)
		{
			transitionData = new Hashtable();
		}

		StateController.Instance.EnterState<TState>(transitionData, busyOverlayMode);
	}

	void OnConsumeSelect()
	{
		AudioPoolSystem.Instance.PlayUIBigButtonClick();
		SaveAndGotoState<ConsumeSelectState>();
	}

    void OnFortify()
    {
        AudioPoolSystem.Instance.PlayUIBigButtonClick();
        SaveAndGotoState<FortifyScreenState>();
    }

	void OnSquadFormation()
	{
		AudioPoolSystem.Instance.PlayUIBigButtonClick();
		SaveAndGotoState<EditFormationScreenState>();
	}

	void OnRunes()
	{
		AudioPoolSystem.Instance.PlayUIBigButtonClick();
		SaveAndGotoState<RunesScreenState>();
	}

	void OnGallery()
	{
		AudioPoolSystem.Instance.PlayUIBigButtonClick();
		UIC.ShowView<GalleryPopupView>(null, true, (view, result) => UnblockInput(), BusyOverlay.BusyOverlayMode.darkenedScreen);
	}

	public override bool UIC_Show(UIC_Callback callback)
	{
		// Arrows are disabled when there is no group list or only one group, because cycling
		// through a single group would always return the same group.
		bool areArrowsHidden = _promotionGroups == null || _promotionGroups.Count == 1;
		Elements.GalleryScreen_NextButton.enabled = !areArrowsHidden;
		Elements.GalleryScreen_PreviousButton.enabled = !areArrowsHidden;

		// Resets the tier highlight to the first tier. Because _selectedPromotionLevel starts at
		// -1, this call also loads the unit.
		SelectPromotionLevel(0);

        _navBar.ShowGalleryBadge(_domain.UnitDefinitions.GetNumberOfNewUnitsToShowOnBadgeString());
        _navBar.ShowHeroScreenNavBar(true);

		return base.UIC_Show(callback);
	}

	public override void UIC_OnOccluded(IView occludedBy)
	{
		base.UIC_OnOccluded(occludedBy);

        _navBar.ShowHeroScreenNavBar(false);
		// Swipe rotation is turned off while another view covers this one, and UIC_OnRevealed
		// turns it back on.
		if (_displayedUnit != null && _displayedUnit.IsLoaded())
		{
			_displayedUnit.UnitActionController.interactionHandler.SwipeRotationEnabled = false;
		}
	}

	public override void UIC_OnRevealed()
	{
		base.UIC_OnRevealed();

		if (_displayedUnit != null && _displayedUnit.IsLoaded())
		{
			_displayedUnit.UnitActionController.interactionHandler.SwipeRotationEnabled = true;
		}

		// The nav bar and badge come back only when this view is again the topmost view.
		if(this == UIController.Instance.TopMostView())
		{
            _navBar.ShowHeroScreenNavBar(true);
            _navBar.ShowGalleryBadge(_domain.UnitDefinitions.GetNumberOfNewUnitsToShowOnBadgeString());
		}
	}

	public override bool OnBackPressed()
	{
		// Returns false while a loaded unit model is on screen and true otherwise.
		return !(_displayedUnit != null && _displayedUnit.IsLoaded());
	}

	void OnNextButton(iGUIElement element)
	{
		AudioPoolSystem.Instance.PlayUIButtonClick();

		// Wraps around: with three groups, going next from index 2 lands on 0. If the current
		// group is not in the list, IndexOf gives -1 and next lands on index 0.
		int current = _promotionGroups.IndexOf(_selectedPromotionGroup);
		current++;
		current = current < _promotionGroups.Count ? current : 0;
		_selectedPromotionGroup = _promotionGroups[current];

		ShowUnit();
	}

	/// <summary>
	/// Presses the previous unit group even though its in a different unit.
	/// </summary>
	/// <param name="element">Element.</param>
	void OnPreviousButton(iGUIElement element)
	{
		AudioPoolSystem.Instance.PlayUIButtonClick();

		// Wraps the other way: from index 0 it moves to Count - 1, which is index 2 with three
		// groups.
		int current = _promotionGroups.IndexOf(_selectedPromotionGroup);
		current--;
		current = current >= 0 ? current : _promotionGroups.Count - 1;
		_selectedPromotionGroup = _promotionGroups[current];

		ShowUnit();
	}

	void OnGalleryPopupButton(iGUIElement element)
	{
		if (_displayedUnit != null && _displayedUnit.IsLoaded())
		{
			AudioPoolSystem.Instance.PlayUIBigButtonClick();
			UIC.ShowView<GalleryPopupView>(null, true, null, BusyOverlay.BusyOverlayMode.disabled);
			// Rotation stays off while the popup is up; UIC_OnRevealed sets it back when this view
			// is revealed.
			_displayedUnit.UnitActionController.interactionHandler.SwipeRotationEnabled = false;
		}
	}

	void OnStoreButton(iGUIElement element)
	{
		if (_displayedUnit != null && _displayedUnit.IsLoaded())
		{
			AudioPoolSystem.Instance.PlayUIBigButtonClick();
			UIC.ShowView<StoreTabsPopupView>(null, true, null, BusyOverlay.BusyOverlayMode.disabled);
			_displayedUnit.UnitActionController.interactionHandler.SwipeRotationEnabled = false;
		}
	}

	void OnTier1Button(iGUIElement element)
	{
		AudioPoolSystem.Instance.PlayUIButtonClick();
		SelectPromotionLevel(0);
	}

	void OnTier2Button(iGUIElement element)
	{
		AudioPoolSystem.Instance.PlayUIButtonClick();
		SelectPromotionLevel(1);
	}

	void OnTier3Button(iGUIElement element)
	{
		AudioPoolSystem.Instance.PlayUIButtonClick();
		SelectPromotionLevel(2);
	}

	void OnTier4Button(iGUIElement element)
	{
		AudioPoolSystem.Instance.PlayUIButtonClick();
		SelectPromotionLevel(3);
	}

	void SelectPromotionLevel(int promotionLevel)
	{
		// The tier highlight is always updated, but the unit reloads only when the level actually
		// changes.
		Elements.SelectPromotionLevel(promotionLevel);
		if (promotionLevel != _selectedPromotionLevel)
		{
			_selectedPromotionLevel = promotionLevel;
			ShowUnit();
		}
	}

	void ShowUnit()
	{
		List<UnitDefinitionDO> units = _domain.UnitDefinitions.GetUnitsForPromotionGroup(_selectedPromotionGroup, true);
		// A group with a single unit shows that unit whatever tier is selected. Otherwise the unit
		// at the selected level is looked up.
		bool showSingleUnit = units.Count == 1 ;
		UnitDefinitionDO unitToShow = showSingleUnit ? units[0] :
			_domain.UnitDefinitions.GetUnitAtPromotionLevelForPromotionGroup(_selectedPromotionGroup, _selectedPromotionLevel);

		// Clears the new, fought and defeated flags for every unit in the shown unit's promotion
		// group.
		foreach (UnitDefinitionDO unitDefinition in _domain.UnitDefinitions.GetUnitsForPromotionGroup(unitToShow.PromoteGroup, true))
		{
			unitDefinition.NewlyOwned = false;
			unitDefinition.NewlyFought = false;
			unitDefinition.NewlyDefeated = false;
		}

		// The previous model is disposed before the new one is created, even if it never finished
		// loading.
		if (_displayedUnit != null)
		{
			_displayedUnit.Dispose();
		}
        Elements.ShowMaxUnit(unitToShow);

		GameObject unitMarker = GameObject.Find(GALLERY_UNIT_MARKER_NAME);

        // A busy overlay covers the screen until the load callback hides it.
        BusyOverlay bo = new BusyOverlay();
        bo.Show(BusyOverlay.BusyOverlayMode.disabled);
        _displayedUnit = new UnitResource(unitToShow, unitMarker, resource =>
			{
                bo.Hide();
				resource.UnitActionController.interactionHandler.SetTogglePressCallback();
				resource.UnitActionController.interactionHandler.SwipeRotationEnabled = true;

				// Units the player does not own are drawn with the shadow material.
				if (!unitToShow.Owned)
				{
					resource.UseAlternateMaterial(Elements.ShadowUnitMaterial);
				}

				// Height is the top of the first child skinned mesh's bounds. Giant units take the
				// giant framing first; any other unit taller than 3.0 takes the tall framing. So a
				// non-giant of height 3.4 gets the tall camera and one of height 2.8 gets the
				// default.
				float unitHeight = resource.UnitGO.GetComponentInChildren<SkinnedMeshRenderer>().bounds.max.y;

				if(unitToShow.Giant)
				{
					CameraTransitionManager.Instance.BeginTransition(GALLERY_CAMERA_GIANT_KEY, Camera.main);
				}
				else if (unitHeight > 3.0f)
				{
					CameraTransitionManager.Instance.BeginTransition(GALLERY_CAMERA_TALL_KEY, Camera.main);
				}
				else
				{
					CameraTransitionManager.Instance.BeginTransition(GALLERY_CAMERA_KEY, Camera.main);
				}

			});
	}
}
