/*
 * Lets the player browse unit promotion groups by category (all, group, rarity, faction,
 * specialty) and a subcategory within it, with three toggle filters. Initialize caches the group
 * and specialty lists that drive category cycling and subcategory stepping. OnReadyToShow wires
 * the button callbacks, and Show applies reset or game-changer selections from transition info
 * before deferring panel selection and the ready flag by one frame. Every selection or filter
 * change ends in UpdateUnitPages, which defers a rebuild that fetches, sorts and hands promotion
 * groups to the elements. Hide saves the active slide panel and removes the three filter handlers
 * that OnReadyToShow added with +=.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class GalleryPopupView : PopupView
{
    /// <summary>
    /// When this transition item is present and true, Show returns every selection to its default
    /// and opens on panel 0.
    /// </summary>
    public const string RESET_KEY = "RESET_KEY";

    /// <summary>
    /// Read as a pair: the type is compared as an int against GameChangerType, and the value is
    /// read as a string array whose first element is used.
    /// </summary>
    public const string GAME_CHANGER_TYPE = "GAME_CHANGER_TYPE";
    public const string GAME_CHANGER_VALUE = "GAME_CHANGER_VALUE";

    private const string GALLERY_PAGE_STRING = "GALLERY_PAGE";

    /// <summary>
    /// Current selection; each subcategory field only matters while its own category is active, so
    /// switching categories keeps the others' positions.
    /// </summary>
    private GalleryCategory _currentCategory = GalleryCategory.ALL;
    private RarityEnum _currentRarity = RarityEnum.Common;
    private UnitFaction _currentFaction = UnitFaction.BLACK;
    private String _currentGroup;
    private String _currentSpecialty;
    private GalleryFilter _currentFilter = GalleryFilter.None;

    /// <summary>
    /// Saved on Hide and restored by the next Show, unless that Show resets or had a filter active,
    /// which both reopen at panel 0.
    /// </summary>
    private int _lastVisitActivePanel = 0;

    /// <summary>
    /// Snapshots taken once in Initialize; whether each is empty decides which categories the
    /// category buttons can reach, and they are the rings the subcategory buttons walk.
    /// </summary>
    private List<String> _cachedGroups;
    private List<String> _cachedSpecialties;
    
    /// <summary>
    /// False until the deferred step in Show runs; it gates the back button and, once true, lets
    /// UpdateUnitPagesHelper skip work while the view is disabled.
    /// </summary>
    private bool _readyToShow = false;

    public GalleryPopupView()
    {
    }

    private GalleryPopupElements Elements {
        get { return (GalleryPopupElements)_elements; }
    }
    
    public override bool UIC_Initialize(UIC_Callback callback)
    {
        SetPrefab("GalleryPopupV");

        Profile.StartProfile("GalleryPopupView::UIC_Initialize");
        // Copied into new lists so later index lookups and wraparound work on a fixed snapshot.
        _cachedGroups = new List<String>(_domain.UnitDefinitions.GetGroups());
        _cachedSpecialties = new List<String>(_domain.UnitDefinitions.GetSpecialties());
        Profile.EndProfile("GalleryPopupView::UIC_Initialize");

        // Defaults to the first entry, or the empty string when no groups exist.
        _currentGroup = _cachedGroups.Count > 0 ? _cachedGroups[0] : String.Empty;
        _currentSpecialty = _cachedSpecialties.Count > 0 ? _cachedSpecialties[0] : String.Empty;
        _readyToShow = false;

        return base.UIC_Initialize(callback);
    }

    public override bool UIC_Destroy(UIC_Callback callback)
    {
        return base.UIC_Destroy(callback);
    }

    public override bool UIC_LoadState(UIC_Callback callback)
    {
        // Opening the gallery clears the badge counter for it.
        _domain.UnitDefinitions.GalleryBadgeCount = 0;

        return base.UIC_LoadState(callback);
    }

    public override void UIC_OnReadyToShow()
    {
        base.UIC_OnReadyToShow();
        
        Elements.GalleryPopup_CloseButton.clickUpCallback = OnClose;
        Elements.GalleryPopup_CategoryLeftButton.clickUpCallback = OnDecrementCategory;
        Elements.GalleryPopup_CategoryRightButton.clickUpCallback = OnIncrementCategory;
        Elements.GalleryPopup_SubcategoryLeftButton.clickUpCallback = OnDecrementSubcategory;
        Elements.GalleryPopup_SubcategoryRightButton.clickUpCallback = OnIncrementSubcategory;
        // These three use += rather than assignment, so Hide removes them with -=; each show and
        // hide then adds and removes one subscription.
        Elements.GalleryPopup_SummonedFilterButton.clickUpCallback    += OnOwnedFilter;
        Elements.GalleryPopup_FoughtFilterButton.clickUpCallback      += OnFoughtFilter;
        Elements.GalleryPopup_DefeatedFilterButton.clickUpCallback    += OnDefeatedFilter;
        Elements.GalleryPopup_LeftScrollButton.clickUpCallback = OnLeftScrollButtonUp;
        Elements.GalleryPopup_RightScrollButton.clickUpCallback = OnRightScrollButtonUp;
        // Pressing a scroll button tints it yellow, and its up handler sets it back to white; the
        // attached actions run on mouse-out and on enable.
        Elements.GalleryPopup_LeftScrollButton.clickDownCallback = OnScrollButtonDown;
        Elements.GalleryPopup_RightScrollButton.clickDownCallback = OnScrollButtonDown;
        Elements.GalleryPopup_LeftScrollButton.addAction<SetElementToWhiteOnMouseOutAction>("onMouseOut");
        Elements.GalleryPopup_RightScrollButton.addAction<SetElementToWhiteOnMouseOutAction>("onMouseOut");
        Elements.GalleryPopup_LeftScrollButton.addAction<SetElementToWhiteOnMouseOutAction>("onEnable");
        Elements.GalleryPopup_RightScrollButton.addAction<SetElementToWhiteOnMouseOutAction>("onEnable");
        Elements.GalleryPopup_SlidePanel.enableHorizontalScrollingByWheel = true;
        // Each page change refreshes the arrows and page label through OnGallerySlidePanelChange.
        Elements.GalleryPopup_SlidePanel.panelChangeCallback = OnGallerySlidePanelChange;
        Elements.SetPageString(_localizationManager.Localize(GALLERY_PAGE_STRING));
    }

    public override bool UIC_Show(UIC_Callback callback)
    {
        // A missing key counts as no reset; a present value is unboxed straight to bool.
        bool resetValues = HasTransitionInfoItem(RESET_KEY) && (bool)GetTransitionInfoItem(RESET_KEY);

        if (resetValues)
        {
            _currentCategory = GalleryCategory.ALL;
            _currentRarity = RarityEnum.Common;
            _currentFaction = UnitFaction.BLACK;
            _currentGroup = _cachedGroups.Count > 0 ? _cachedGroups[0] : String.Empty;
            _currentSpecialty = _cachedSpecialties.Count > 0 ? _cachedSpecialties[0] : String.Empty;
        }

        // Only applied when both items exist and the value is non-empty, and it runs after any
        // reset, so it overrides it. Example: type GROUP with value {"X"} sets the group to "X"
        // and the category to GROUP.
        if (HasTransitionInfoItem(GAME_CHANGER_TYPE) &&
            HasTransitionInfoItem(GAME_CHANGER_VALUE) &&
            !string.IsNullOrEmpty(GetTransitionInfoItemString(GAME_CHANGER_VALUE)))
        {
            if ((int)GetTransitionInfoItem(GAME_CHANGER_TYPE) == (int)GameChangerType.FACTION)
            {
                _currentFaction = EnumUtil.Parse<UnitFaction>((GetTransitionInfoItem(GAME_CHANGER_VALUE) as string[])[0]);    
                _currentCategory = GalleryCategory.FACTION;
            }
            else if ((int)GetTransitionInfoItem(GAME_CHANGER_TYPE) == (int)GameChangerType.GROUP)
            {
                _currentGroup = (GetTransitionInfoItem(GAME_CHANGER_VALUE) as string[])[0];
                _currentCategory = GalleryCategory.GROUP;
            }
        }

        // Must be read before ApplyFilter, which changes _currentFilter. Passing None always ends
        // at None: from None it stays None, and from Owned it differs, so None is set; an active
        // Owned filter makes this true.
        var resetActivePanel = resetValues || _currentFilter != GalleryFilter.None;
        ApplyFilter(GalleryFilter.None);

        // The caller's callback is only invoked here, after the panel is chosen and _readyToShow
        // is set, which is why base.UIC_Show receives null.
        _coroutineCreator.DelayActionOneFrame(() => {

            Elements.GalleryPopup_SlidePanel.setActivePanel(resetActivePanel ? 0 : _lastVisitActivePanel);
            _readyToShow = true;
            if (callback != null)
            {
                callback.Invoke(this, true);
            }
        });


        Elements.UpdateCountLabels();

        return base.UIC_Show(null);
    }

    public override bool UIC_Hide(UIC_Callback callback)
    {
        AudioPoolSystem.Instance.PlayPopupCloseSound();

        // Recorded before base hide so the next Show can return to this page.
        _lastVisitActivePanel = Elements.GalleryPopup_SlidePanel.activePanel;
        Elements.GalleryPopup_SummonedFilterButton.clickUpCallback    -= OnOwnedFilter;
        Elements.GalleryPopup_FoughtFilterButton.clickUpCallback      -= OnFoughtFilter;
        Elements.GalleryPopup_DefeatedFilterButton.clickUpCallback    -= OnDefeatedFilter;

        return base.UIC_Hide(callback);
    }

    

    public override void UIC_OnScrimClicked()
    {
        OnClose();
    }

    /// <summary>
    /// The caller defaults to null so scrim and back handling can close without an element.
    /// </summary>
    private void OnClose(iGUI.iGUIElement caller = null)
    {
        AudioPoolSystem.Instance.PlayPopupCloseSound();

        Destroy();
    }

	private void OnOwnedFilter(iGUI.iGUIElement caller)
	{
		AudioPoolSystem.Instance.PlayUIButtonClick();

		ApplyFilter(GalleryFilter.Owned);
	}

	private void OnFoughtFilter(iGUI.iGUIElement caller)
	{
		AudioPoolSystem.Instance.PlayUIButtonClick();

		ApplyFilter(GalleryFilter.Fought);
	}

	private void OnDefeatedFilter(iGUI.iGUIElement caller)
	{
		AudioPoolSystem.Instance.PlayUIButtonClick();

		ApplyFilter(GalleryFilter.Defeated);
	}

    private void ApplyFilter(GalleryFilter filter)
    {
        Profile.StartProfile("GalleryPopupView::ApplyFilter");

        // Toggle: choosing the active filter again clears it. Owned then Owned gives None; Owned
        // then Fought gives Fought.
        _currentFilter = _currentFilter == filter ? GalleryFilter.None : filter;
        Elements.UpdateFilterToggleButtons(_currentFilter);
        UpdateUnitPages();

        Profile.EndProfile("GalleryPopupView::ApplyFilter");
    }

    private void OnLeftScrollButtonUp(iGUI.iGUIElement caller)
    {
        // Undoes the yellow tint set on press.
        caller.backgroundColor = Color.white;
        // No wraparound: left stops at panel 0 and right at itemCount - 1.
        int index = Elements.GalleryPopup_SlidePanel.activePanel - 1;
        if (index >= 0)
        {
            Elements.GalleryPopup_SlidePanel.setActivePanel(index);
        }
    }

    private void OnRightScrollButtonUp(iGUI.iGUIElement caller)
    {
        caller.backgroundColor = Color.white;
        int index = Elements.GalleryPopup_SlidePanel.activePanel + 1;
        if (index < Elements.GalleryPopup_SlidePanel.itemCount)
        {
            Elements.GalleryPopup_SlidePanel.setActivePanel(index);
        }
    }

    private void OnScrollButtonDown(iGUI.iGUIElement caller)
    {
        caller.backgroundColor = Color.yellow;
    }

    private void OnGallerySlidePanelChange(iGUI.iGUIElement caller)
    {
        // In ALL the arrows and label are hidden. Otherwise, with index 0 of 3 panels, left is
        // disabled and right enabled; at index 2 it is the reverse.
        if (_currentCategory == GalleryCategory.ALL)
        {
            Elements.GalleryPopup_LeftScrollButton.setEnabled(false);
            Elements.GalleryPopup_RightScrollButton.setEnabled(false);
            Elements.GalleryPopup_PageLabel.setEnabled(false);
        }
        else
        {
            int index = Elements.GalleryPopup_SlidePanel.activePanel;
            Elements.GalleryPopup_LeftScrollButton.setEnabled(index > 0);
            Elements.GalleryPopup_RightScrollButton.setEnabled(index < Elements.GalleryPopup_SlidePanel.itemCount - 1);
            Elements.GalleryPopup_PageLabel.setEnabled(true);
            Elements.SetPageLabel(index, Elements.GalleryPopup_SlidePanel.itemCount);
        }
    }

    private void OnIncrementSubcategory(iGUI.iGUIElement caller)
    {
        AudioPoolSystem.Instance.PlayUITabSound();

        // Rarity and faction step through their utility helpers, while group and specialty wrap
        // within the cached lists. ALL has no case, so it only refreshes.
        switch (_currentCategory)
        {
            case GalleryCategory.RARITY:
                _currentRarity = RarityUtils.Next(_currentRarity);
                break;
            case GalleryCategory.FACTION:
                _currentFaction = FactionUtils.Next(_currentFaction);
                break;
            case GalleryCategory.GROUP:
                _currentGroup = GetNextStringInList(_cachedGroups, _currentGroup);
                break;
            case GalleryCategory.SPECIALTY:
                _currentSpecialty = GetNextStringInList(_cachedSpecialties, _currentSpecialty);
                break;
        }
        UpdateUnitPages();
    }

    private void OnDecrementSubcategory(iGUI.iGUIElement caller)
    {
        AudioPoolSystem.Instance.PlayUITabSound();

        switch (_currentCategory)
        {
            case GalleryCategory.RARITY:
                _currentRarity = RarityUtils.Previous(_currentRarity);
                break;
            case GalleryCategory.FACTION:
                _currentFaction = FactionUtils.Previous(_currentFaction);
                break;
            case GalleryCategory.GROUP:
                _currentGroup = GetPreviousStringInList(_cachedGroups, _currentGroup);
                break;
            case GalleryCategory.SPECIALTY:
                _currentSpecialty = GetPreviousStringInList(_cachedSpecialties, _currentSpecialty);
                break;
        }
        UpdateUnitPages();
    }

    private void OnIncrementCategory(iGUI.iGUIElement caller)
    {
        AudioPoolSystem.Instance.PlayUITabSound();

        // With both lists non-empty the cycle is ALL, GROUP, RARITY, FACTION, SPECIALTY, ALL.
        // Without groups, ALL and SPECIALTY go to RARITY, so ALL is not reached again; with
        // neither list, it alternates RARITY and FACTION.
        var hasGroups = _cachedGroups.Count > 0;
        var hasSpecialties = _cachedSpecialties.Count > 0;

        switch (_currentCategory)
        {
            case GalleryCategory.ALL:
                _currentCategory = hasGroups ? GalleryCategory.GROUP : GalleryCategory.RARITY;
                break;
            case GalleryCategory.GROUP:
                _currentCategory = GalleryCategory.RARITY;
                break;
            case GalleryCategory.RARITY:
                _currentCategory = GalleryCategory.FACTION;
                break;
            case GalleryCategory.FACTION:
                _currentCategory = hasSpecialties ? GalleryCategory.SPECIALTY
                                  : hasGroups ? GalleryCategory.GROUP
                                  : GalleryCategory.RARITY;
                break;
            case GalleryCategory.SPECIALTY:
                _currentCategory = hasGroups ? GalleryCategory.ALL : GalleryCategory.RARITY;
                break;
        }
        UpdateUnitPages();
    }

    private void OnDecrementCategory(iGUI.iGUIElement caller)
    {
        AudioPoolSystem.Instance.PlayUITabSound();

        // With both lists the reverse cycle is ALL, SPECIALTY, FACTION, RARITY, GROUP, ALL. ALL
        // always steps to SPECIALTY, and GROUP returns to ALL only when specialties exist,
        // otherwise to FACTION.
        var hasGroups = _cachedGroups.Count > 0;
        var hasSpecialties = _cachedSpecialties.Count > 0;

        switch (_currentCategory)
        {
            case GalleryCategory.ALL:
                _currentCategory = GalleryCategory.SPECIALTY;
                break;
            case GalleryCategory.GROUP:
                _currentCategory = hasSpecialties ? GalleryCategory.ALL : GalleryCategory.FACTION;
                break;
            case GalleryCategory.RARITY:
                _currentCategory = hasGroups ? GalleryCategory.GROUP 
                                  : hasSpecialties ? GalleryCategory.SPECIALTY 
                                  : GalleryCategory.FACTION;
                break;
            case GalleryCategory.FACTION:
                _currentCategory = GalleryCategory.RARITY;
                break;
            case GalleryCategory.SPECIALTY:
                _currentCategory = GalleryCategory.FACTION;
                break;
        }
        UpdateUnitPages();
    }

    private void UpdateUnitPages()
    {
        // Deferred one frame; each call queues its own rebuild, so rapid clicks can queue several.
        _coroutineCreator.DelayActionOneFrame(UpdateUnitPagesHelper);
    }

    private void UpdateUnitPagesHelper()
    {
        // Before _readyToShow the rebuild runs even if the view is disabled; after it, a disabled
        // view is skipped.
        if (_readyToShow && !Enabled)
        {
            Log.Debug("_view<GalleryPopupElements> is disabled", null);
            return;
        }

        // ALL shows the summary image and stats containers; every other category shows progress,
        // the unit grid and the subcategory controls.
        var allCategorySelected = _currentCategory == GalleryCategory.ALL;

        Elements.GalleryPopup_AllImage.setEnabled(allCategorySelected);
        Elements.GalleryPopup_SummonedContainer.setEnabled(allCategorySelected);
        Elements.GalleryPopup_StatsContainer.setEnabled(allCategorySelected);

        Elements.GalleryPopup_ProgressContainer.setEnabled(!allCategorySelected);
        Elements.GalleryPopup_UnitsContainer.setEnabled(!allCategorySelected);
        Elements.GalleryPopup_SubcategoryLabel.setEnabled(!allCategorySelected);
        Elements.GalleryPopup_SubcategoryLeftButton.setEnabled(!allCategorySelected);
        Elements.GalleryPopup_SubcategoryRightButton.setEnabled(!allCategorySelected);

        IEnumerable<int> promotionGroup = null;
        string subCategoryString = null;

        switch (_currentCategory)
        {
            case GalleryCategory.RARITY:
                promotionGroup = _domain.UnitDefinitions.GetPromotionGroupForRarity(_currentRarity);                    
                subCategoryString = _currentRarity.ToString();
           
                break;
            case GalleryCategory.GROUP:
                promotionGroup = _domain.UnitDefinitions.GetPromotionGroupForGroup(_currentGroup);
                subCategoryString = _currentGroup;
                break;
            case GalleryCategory.FACTION:
                promotionGroup = _domain.UnitDefinitions.GetPromotionGroupForFaction(_currentFaction);
                // MULTI is labelled "DUAL"; other factions use their enum name.
                subCategoryString = _currentFaction == UnitFaction.MULTI ? "DUAL" : _currentFaction.ToString();
                break;
            case GalleryCategory.SPECIALTY:
                promotionGroup = _domain.UnitDefinitions.GetPromotionGroupForSpecialty(_currentSpecialty);
                subCategoryString = _currentSpecialty;
                break;


            case GalleryCategory.ALL:
                // ALL passes no promotion groups, only its summary containers.
                promotionGroup = new List<int>();
                subCategoryString = "ALL";

                break;
        }

        // Copied so the sequence from the domain can be sorted in place.
        List<int> promotionGroupList = new List<int>(promotionGroup);

        Profile.StartProfile("GalleryPopupView::Sort");
        promotionGroupList.Sort(new PromotionGroupComparator());
        Profile.EndProfile("GalleryPopupView::Sort");

        Profile.StartProfile("GalleryPopupView::ShowPromotionGroups");
        // The category name, subcategory label and sorted group ids go to the elements for
        // display.
        Elements.ShowPromotionGroups(_currentCategory.ToString(), subCategoryString, promotionGroupList);
        Profile.EndProfile("GalleryPopupView::ShowPromotionGroups");
    }

    /// <summary>
    /// IndexOf gives -1 for a missing string, so the next item is the first. With [A, B, C] and
    /// current C, index 3 wraps to 0 and returns A.
    /// </summary>
    private string GetNextStringInList(List<String> listToNavigate, string currentString)
    {
        var currentIndex = listToNavigate.IndexOf(currentString);
        var nextIndex = currentIndex + 1;
        return listToNavigate[nextIndex < listToNavigate.Count ? nextIndex : 0];
    }

    /// <summary>
    /// With [A, B, C] and current A, -1 wraps to the last index and returns C; a missing string
    /// gives -2 and also returns C.
    /// </summary>
    private string GetPreviousStringInList(List<String> listToNavigate, string currentString)
    {
        var currentIndex = listToNavigate.IndexOf(currentString);
        var prevIndex = currentIndex - 1;
        return listToNavigate[prevIndex >= 0 ? prevIndex : listToNavigate.Count-1];
    }

    /// <summary>
    /// The press counts as handled either way; the popup closes only once the deferred show step
    /// has run.
    /// </summary>
    public override bool OnBackPressed()
    {
        if (_readyToShow)
        {
            OnClose();
        }
        return true;
    }

    /// <summary>
    /// Orders promotion groups by their lowest-promotion-level unit: higher rarity first, then
    /// higher base power. Groups with no units sort after the others.
    /// </summary>
    private class PromotionGroupComparator : IComparer<int>
    {
        public int Compare(int x, int y)
        {
            // The domain is fetched through the injector on every comparison, because this nested
            // class holds no reference of its own.
            List<UnitDefinitionDO> xUnits = Injector.Instance.Get<Domain>().UnitDefinitions.GetUnitsForPromotionGroup(x, true);
            List<UnitDefinitionDO> yUnits = Injector.Instance.Get<Domain>().UnitDefinitions.GetUnitsForPromotionGroup(y, true);

            UnitDefinitionDO xUnit = null;
            UnitDefinitionDO yUnit = null;

            foreach (UnitDefinitionDO xxUnit in xUnits)
            {
                // Among units with equal PromotionLevel the first one seen is kept.
                if (xUnit == null || xxUnit.PromotionLevel < xUnit.PromotionLevel)
                {
                    xUnit = xxUnit;
                }
            }

            foreach (UnitDefinitionDO yyUnit in yUnits)
            {
                if (yUnit == null || yyUnit.PromotionLevel < yUnit.PromotionLevel)
                {
                    yUnit = yyUnit;
                }
            }

            // The x check comes first, so when both groups are empty the result is 1.
            if (xUnit == null)
            {
                return 1;
            }
            if (yUnit == null)
            {
                return -1;
            }
            if (xUnit.Rarity != yUnit.Rarity)
            {
                // Rarity 3 for y and 2 for x gives 1, placing y before x.
                return yUnit.Rarity - xUnit.Rarity;
            }
            // Equal rarity falls back to power: x at 120 and y at 100 gives -20, placing x first.
            return yUnit.BasePower - xUnit.BasePower;
        }
    }
}
