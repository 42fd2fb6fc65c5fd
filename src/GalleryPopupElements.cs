/*
 * Builds and fills a paged gallery popup of unit promotion groups, along with its progress bars
 * and collection counters. Initialize loads the page and portrait prefabs, the thumbnails of owned
 * units and the rarity icons in one resource request, and keeps the handles. ShowPromotionGroups
 * uses those handles to create pages only when more are needed, so it gives no pages if loading
 * failed. Pages are kept in _galleryPages and moved between a pool container and the slide panel,
 * so each call reuses the pages of the call before. Shutdown takes every page down, each from
 * whichever parent holds it, and then releases the handles.
 */
using System.Collections.Generic;
using iGUI;
using UnityEngine;

public class GalleryPopupElements : Elements
{
	/// <summary>
	/// Number of promotion groups placed on one page; 20 shown groups become pages of 9, 9 and 2.
	/// </summary>
	public const int PORTRAITS_PER_PAGE = 9;

	[HideInInspector] public iGUIButton GalleryPopup_CloseButton;
	[HideInInspector] public iGUILabel GalleryPopup_TitleLabel;
	[HideInInspector] public iGUIButton GalleryPopup_CategoryLeftButton;
	[HideInInspector] public iGUIButton GalleryPopup_CategoryRightButton;
	[HideInInspector] public iGUIButton GalleryPopup_SubcategoryLeftButton;
	[HideInInspector] public iGUIButton GalleryPopup_SubcategoryRightButton;

	[HideInInspector] public iGUILabel GalleryPopup_CategoryLabel;
	[HideInInspector] public iGUILabel GalleryPopup_SubcategoryLabel;
	[HideInInspector] public iGUILabel GalleryPopup_LoreLabel;
	[HideInInspector] public iGUISlidePanel GalleryPopup_SlidePanel;
	[HideInInspector] public iGUILabel GalleryPopup_SummonedProgressLabel;
	[HideInInspector] public iGUILabel GalleryPopup_FoughtProgressLabel;
	[HideInInspector] public iGUILabel GalleryPopup_DefeatedProgressLabel;
	[HideInInspector] public iGUIImage GalleryPopup_SummonedProgressImage;
	[HideInInspector] public iGUIImage GalleryPopup_FoughtProgressImage;
	[HideInInspector] public iGUIImage GalleryPopup_DefeatedProgressImage;
	[HideInInspector] public iGUILabel GalleryPopup_SummonedNewLabel;
	[HideInInspector] public iGUILabel GalleryPopup_FoughtNewLabel;
	[HideInInspector] public iGUILabel GalleryPopup_DefeatedNewLabel;
	[HideInInspector] public iGUIToggleButton GalleryPopup_SummonedFilterButton;
	[HideInInspector] public iGUIToggleButton GalleryPopup_FoughtFilterButton;
	[HideInInspector] public iGUIToggleButton GalleryPopup_DefeatedFilterButton;

	[HideInInspector] public iGUIContainer GalleryPopup_ProgressContainer;
	[HideInInspector] public iGUIContainer GalleryPopup_StatsContainer;
	[HideInInspector] public iGUIContainer GalleryPopup_UnitsContainer;
	[HideInInspector] public iGUIContainer GalleryPopup_PagePoolContainer;
	[HideInInspector] public iGUIContainer GalleryPopup_SummonedContainer;
	[HideInInspector] public iGUIImage GalleryPopup_AllImage;
	[HideInInspector] public iGUILabel GalleryPopup_SummonedLabel;
	[HideInInspector] public iGUILabel GalleryPopup_LegendaryCountLabel;
	[HideInInspector] public iGUILabel GalleryPopup_EpicCountLabel;
	[HideInInspector] public iGUILabel GalleryPopup_RareCountLabel;
	[HideInInspector] public iGUILabel GalleryPopup_UncommonCountLabel;
	[HideInInspector] public iGUILabel GalleryPopup_CommonCountLabel;
	[HideInInspector] public iGUILabel GalleryPopup_IVCountLabel;
	[HideInInspector] public iGUILabel GalleryPopup_IIICountLabel;
	[HideInInspector] public iGUILabel GalleryPopup_IICountLabel;
	[HideInInspector] public iGUILabel GalleryPopup_ICountLabel;

	[HideInInspector] public iGUICGProgressBar GalleryPopup_LegendaryCountProgressBar;
	[HideInInspector] public iGUICGProgressBar GalleryPopup_EpicCountProgressBar;
	[HideInInspector] public iGUICGProgressBar GalleryPopup_RareCountProgressBar;
	[HideInInspector] public iGUICGProgressBar GalleryPopup_UncommonCountProgressBar;
	[HideInInspector] public iGUICGProgressBar GalleryPopup_CommonCountProgressBar;
	[HideInInspector] public iGUICGProgressBar GalleryPopup_IVCountProgressBar;
	[HideInInspector] public iGUICGProgressBar GalleryPopup_IIICountProgressBar;
	[HideInInspector] public iGUICGProgressBar GalleryPopup_IICountProgressBar;
	[HideInInspector] public iGUICGProgressBar GalleryPopup_ICountProgressBar;

	[HideInInspector] public iGUIContainer GalleryPopup_UnitListArrowContainer;
	[HideInInspector] public iGUIButton GalleryPopup_LeftScrollButton;
	[HideInInspector] public iGUIButton GalleryPopup_RightScrollButton;
	[HideInInspector] public iGUILabel GalleryPopup_PageLabel;

	/// <summary>
	/// Pages only grow in number across ShowPromotionGroups calls; spare pages wait in
	/// GalleryPopup_PagePoolContainer, and the list is emptied only in Shutdown.
	/// </summary>
	private List<GalleryPageSmartElements> _galleryPages = new List<GalleryPageSmartElements>();
	/// <summary>
	/// Set only by the success callback of Initialize; while null, no pages are created and
	/// Shutdown releases nothing.
	/// </summary>
	private ResourceCollection _resourceHandles;
	/// <summary>
	/// Format used by SetPageLabel with {0} as the page number from 1 and {1} as the page count;
	/// SetPageString has to be called before any page label is shown, since a null format makes
	/// string.Format throw.
	/// </summary>
	private string _pageString;

	public override void Initialize(System.Action initializedCallback)
	{
		Profile.StartProfile("GalleryPopupElements::Initialize");

		GalleryPopup_TitleLabel.label.text = LocalizationManager.Instance.Localize("GALLERY_TITLE");
		GalleryPopup_SummonedNewLabel.label.text = LocalizationManager.Instance.Localize("GALLERY_NEW");
		GalleryPopup_FoughtNewLabel.label.text = LocalizationManager.Instance.Localize("GALLERY_NEW");
		GalleryPopup_DefeatedNewLabel.label.text = LocalizationManager.Instance.Localize("GALLERY_NEW");

		var resources = new List<string>();
		resources.Add("ui.GalleryPageSmart");
		resources.Add("ui.GalleryPortraitSmart");
		// Uses _domain when set and otherwise asks the injector for the Domain; only owned
		// lowest-tier units get their thumbnail preloaded.
		foreach(var def in (_domain ?? Injector.Instance.Get<Domain>()).UnitDefinitions.GetLowestTierForPromotionGroups())
		{
			if(def.Owned)
			{
				resources.Add(def.ThumbImage);
			}
		}
		resources.AddRange(RarityUtils.GetUnitRarityBorderlessIcons());

		// The load runs asynchronously, so initializedCallback runs and the profile ends inside
		// whichever callback fires, on success or on error.
		ResourceCache.Instance.GetResources(resources,
		(handles, _) => {
			_resourceHandles = handles;
			initializedCallback();
			Profile.EndProfile("GalleryPopupElements::Initialize");
		},
		null,
		(ResourceError resError, List<object> _) => {
			// The popup still opens after a load failure, but _resourceHandles stays unset, so
			// page creation and the release in Shutdown are skipped.
			Log.Error("Unable to obtain ui.GalleryPageSmart and ui.GalleryPortraitSmart from resource cache");			
			initializedCallback();
			Profile.EndProfile("GalleryPopupElements::Initialize");
		});
	}

	public override void Shutdown()
	{
		// Each page's portrait panel is read before the page shuts down and is then removed from
		// the slide panel or from the pool, according to where the page sits.
		for(var i = 0; i < _galleryPages.Count; ++i)
		{
			var p = _galleryPages[i].GalleryPage_PortraitPanel;
			_galleryPages[i].Shutdown();

			if(!_galleryPages[i].IsInPool)
				GalleryPopup_SlidePanel.removePanel(p);
			else
				GalleryPopup_PagePoolContainer.removeElement(p);
		}

		// Releasing the handles after the pages are gone drops the prefab and image resources that
		// the pages were built from.
		_galleryPages.Clear();
		if(_resourceHandles != null)
			_resourceHandles.ReleaseAll();
	}

	public void SetPageString(string pageString)
	{
		_pageString = pageString;
	}

	/// <summary>
	/// Makes the toggle that matches the filter active and turns the other two off; any other
	/// filter value leaves all three off. ShowPromotionGroups reads these Active states, so call
	/// this first for the filter to take effect.
	/// </summary>
	public void UpdateFilterToggleButtons(GalleryFilter filter)
	{
		GalleryPopup_SummonedFilterButton.Active = filter == GalleryFilter.Owned;
		GalleryPopup_FoughtFilterButton.Active = filter == GalleryFilter.Fought;
		GalleryPopup_DefeatedFilterButton.Active = filter == GalleryFilter.Defeated;
	}

	public void ShowPromotionGroups(string categoryLocKey, string subcategoryLocKey, IEnumerable<int> promotionGroups)
	{
		Profile.StartProfile("GalleryPopupElements::ShowPromotionGroups");

		Profile.StartProfile("GalleryPopupElements::ShowPromotionGroups 1");
		// Keys are built and uppercased as a whole, so a key "abc" becomes "GALLERY_ABC_TITLE";
		// the lore text uses the subcategory key.
		var labelCategory = string.Format("GALLERY_{0}_TITLE", categoryLocKey).ToUpper();
		var labelSubcategory = string.Format("GALLERY_{0}_TITLE", subcategoryLocKey).ToUpper();
		var labelLore = string.Format("GALLERY_{0}_LORE", subcategoryLocKey).ToUpper();
		GalleryPopup_CategoryLabel.label.text = LocalizationManager.Instance.Localize(labelCategory);
		GalleryPopup_SubcategoryLabel.label.text = LocalizationManager.Instance.Localize(labelSubcategory);
		GalleryPopup_LoreLabel.label.text = LocalizationManager.Instance.Localize(labelLore);

		// Every page goes back to the pool first, so pages that the previous call showed and this
		// call doesn't need stay out of the slide panel.
		foreach(var page in _galleryPages)
		{
			page.ReParent(GalleryPopup_PagePoolContainer);
		}

		GalleryPopup_SlidePanel.setActivePanel(0);
		Profile.EndProfile("GalleryPopupElements::ShowPromotionGroups 1");

		var summonedCount = 0;
		var fightedCount = 0;
		var defeatedCount = 0;
		var totalCount = 0;
		var newlyOwned = false;
		var newlyFought = false;
		var newlyDefeated = false;

		var displayGroups = new List<List<int>>();
		List<int> pageGroup = null;
		var displayedCount = 0;

		Profile.StartProfile("GalleryPopupElements::ShowPromotionGroups 2");
		// A group counts as summoned, fought or defeated when any of its units is; the "new" flags
		// are collected over every unit of every group, whether or not that group passes the
		// filter.
		foreach(var pg in promotionGroups)
		{
			var summoned = false;
			var fought = false;
			var defeated = false;
			foreach(var def in (_domain ?? Injector.Instance.Get<Domain>()).UnitDefinitions.GetUnitsForPromotionGroup(pg))
			{
				summoned |= def.Owned;
				fought |= def.Fought;
				defeated |= def.Defeated;
				newlyOwned |= def.NewlyOwned;
				newlyFought |= def.NewlyFought;
				newlyDefeated |= def.NewlyDefeated;
			}

			// The counters and totalCount include groups that the filter hides, so the progress
			// bars always measure the whole category.
			summonedCount = summoned ? summonedCount + 1 : summonedCount;
			fightedCount = fought ? fightedCount + 1 : fightedCount;
			defeatedCount = defeated ? defeatedCount + 1 : defeatedCount;

			// A group is hidden when any active filter toggle asks for a state it lacks; with
			// Summoned active, a group with no owned unit is left out.
			var filtered = (GalleryPopup_SummonedFilterButton.Active && !summoned)
				|| (GalleryPopup_FoughtFilterButton.Active && !fought)
				|| (GalleryPopup_DefeatedFilterButton.Active && !defeated);
			if(!filtered)
			{
				// A new page list is started when displayedCount is 0, 9, 18 and so on, which
				// splits the shown groups into runs of PORTRAITS_PER_PAGE.
				if(displayedCount % PORTRAITS_PER_PAGE == 0)
				{
					pageGroup = new List<int>();
					displayGroups.Add(pageGroup);
				}

				pageGroup.Add(pg);
				++displayedCount;
			}
			
			++totalCount;
		}
		Profile.EndProfile("GalleryPopupElements::ShowPromotionGroups 2");

		Profile.StartProfile("GalleryPopupElements::ShowPromotionGroups 3");
		var summonedProgressFormat = LocalizationManager.Instance.Localize("GALLERY_SUMMONED");
		var fightedProgressFormat = LocalizationManager.Instance.Localize("GALLERY_FOUGHT");
		var defeatedProgressFormat = LocalizationManager.Instance.Localize("GALLERY_DEFEATED");
		GalleryPopup_SummonedProgressLabel.label.text = string.Format(summonedProgressFormat, summonedCount, totalCount);
		GalleryPopup_FoughtProgressLabel.label.text = string.Format(fightedProgressFormat, fightedCount, totalCount);
		GalleryPopup_DefeatedProgressLabel.label.text = string.Format(defeatedProgressFormat, defeatedCount, totalCount);

		// The zero case avoids dividing by zero for an empty category; otherwise 3 summoned of 12
		// gives a width of 0.25.
		if(totalCount == 0)
		{
			GalleryPopup_SummonedProgressImage.setWidth(0.0f);
			GalleryPopup_FoughtProgressImage.setWidth(0.0f);
			GalleryPopup_DefeatedProgressImage.setWidth(0.0f);
		}
		else
		{
			GalleryPopup_SummonedProgressImage.setWidth(summonedCount * 1.0f / totalCount);
			GalleryPopup_FoughtProgressImage.setWidth(fightedCount * 1.0f / totalCount);
			GalleryPopup_DefeatedProgressImage.setWidth(defeatedCount * 1.0f / totalCount);
		}

		GalleryPopup_SummonedNewLabel.setEnabled(newlyOwned);
		GalleryPopup_FoughtNewLabel.setEnabled(newlyFought);
		GalleryPopup_DefeatedNewLabel.setEnabled(newlyDefeated);
		Profile.EndProfile("GalleryPopupElements::ShowPromotionGroups 3");

		Profile.StartProfile("GalleryPopupElements::ShowPromotionGroups 4");
		// Only the shortfall is created, from the page count already held up to the number needed;
		// each new page is given its portraits and then parked in the pool like the others.
		if(displayGroups.Count > _galleryPages.Count && _resourceHandles != null)
		{
			var handlePage = _resourceHandles.GetFirst("ui.GalleryPageSmart");
			var handlePortrait = _resourceHandles.GetFirst("ui.GalleryPortraitSmart");
			for(var p = _galleryPages.Count; p < displayGroups.Count; ++p)
			{
				Profile.StartProfile("GalleryPopupElements::ShowPromotionGroups 4 Push");
				var page = SmartObjectUtil.PushListItem<GalleryPageSmartElements>(GalleryPopup_PagePoolContainer, handlePage.Get());
				Profile.EndProfile("GalleryPopupElements::ShowPromotionGroups 4 Push");

				page.Initialize(() => {});
				Profile.StartProfile("GalleryPopupElements::ShowPromotionGroups 4 InitializePortraits");
				page.InitializePortraits(handlePortrait.Get());
				Profile.EndProfile("GalleryPopupElements::ShowPromotionGroups 4 InitializePortraits");
				page.ReParent(GalleryPopup_PagePoolContainer);
				_galleryPages.Add(page);
			}
		}
		Profile.EndProfile("GalleryPopupElements::ShowPromotionGroups 4");

		Profile.StartProfile("GalleryPopupElements::ShowPromotionGroups 5");
		// Only as many pages as both lists allow are filled, and each page gets the full group
		// sequence along with its own slice of up to nine groups before it moves into the slide
		// panel.
		for(var p = 0; p < displayGroups.Count && p < _galleryPages.Count; ++p)
		{
			var page = _galleryPages[p];

			Profile.StartProfile("GalleryPopupElements::ShowPromotionGroups 5 ShowPromotionGroups");
			page.ShowPromotionGroups(promotionGroups, displayGroups[p]);
			Profile.EndProfile("GalleryPopupElements::ShowPromotionGroups 5 ShowPromotionGroups");

			Profile.StartProfile("GalleryPopupElements::ShowPromotionGroups 5 ReParent");
			page.ReParent(GalleryPopup_SlidePanel, false);
			Profile.EndProfile("GalleryPopupElements::ShowPromotionGroups 5 ReParent");
		}

		GalleryPopup_SlidePanel.addPanelBulkDone();
		Profile.EndProfile("GalleryPopupElements::ShowPromotionGroups 5");

		Profile.StartProfile("GalleryPopupElements::ShowPromotionGroups 6");
		if(displayGroups.Count == 0)
		{
			// There's something wrong with Senscape that needs this forced rebuild of the rect bounds.
			GalleryPopup_SlidePanel.refreshRect();
		}
		Profile.EndProfile("GalleryPopupElements::ShowPromotionGroups 6");

		Profile.StartProfile("GalleryPopupElements::ShowPromotionGroups 7");
		// The view always starts on the first page, so left scrolling is off, and right scrolling
		// is on only when there are at least two pages.
		GalleryPopup_LeftScrollButton.setEnabled(false);
		GalleryPopup_RightScrollButton.setEnabled(displayGroups.Count > 1);
		GalleryPopup_PageLabel.setEnabled(displayGroups.Count > 0);
		if(GalleryPopup_PageLabel.enabled)
		{
			SetPageLabel(0, displayGroups.Count);
		}
		Profile.EndProfile("GalleryPopupElements::ShowPromotionGroups 7");

		Profile.EndProfile("GalleryPopupElements::ShowPromotionGroups");
	}

	/// <summary>
	/// currentPage counts from zero and is shown counting from one, clamped to the page count;
	/// SetPageLabel(0, 3) shows page 1 of 3, and SetPageLabel(4, 3) shows page 3 of 3.
	/// </summary>
	public void SetPageLabel(int currentPage, int pageCount)
	{
		currentPage++;
		currentPage = UnityEngine.Mathf.Clamp(currentPage, 1, pageCount);
		GalleryPopup_PageLabel.label.text = string.Format(_pageString, currentPage, pageCount);
	}

	public void UpdateCountLabels()
	{
		Profile.StartProfile("GalleryPopupElements::UpdateCountLabels");
		var totalObtainableCount = 0;
		var totalOwnedCount = 0;
		// Every counter starts at zero, so rarities without units still show "(0/0)"; a rarity
		// outside these five keys, or a promotion level outside 0 to 3, makes the dictionary
		// indexer throw KeyNotFoundException.
		var ownedRarityCounts = new Dictionary<RarityEnum, int> { { RarityEnum.Legendary, 0 }, { RarityEnum.Epic, 0 }, { RarityEnum.Rare, 0 }, { RarityEnum.Uncommon, 0 }, { RarityEnum.Common, 0 } };
		var totalRarityCounts = new Dictionary<RarityEnum, int> { { RarityEnum.Legendary, 0 }, { RarityEnum.Epic, 0 }, { RarityEnum.Rare, 0 }, { RarityEnum.Uncommon, 0 }, { RarityEnum.Common, 0 } };
		var ownedPromotionCounts = new Dictionary<int, int> { { 0, 0 }, { 1, 0 }, { 2, 0 }, { 3, 0 } };
		var totalPromotionCounts = new Dictionary<int, int> { { 0, 0 }, { 1, 0 }, { 2, 0 }, { 3, 0 } };

		// Rarity counts use one lowest-tier definition per promotion group, and only obtainable
		// units are counted.
		foreach(var def in (_domain ?? Injector.Instance.Get<Domain>()).UnitDefinitions.GetLowestTierForPromotionGroups())
		{
			if(def.Obtainable)
			{
				if(def.Owned)
				{
					++ownedRarityCounts[(RarityEnum)def.Rarity];
					++totalOwnedCount;
				}

				++totalRarityCounts[(RarityEnum)def.Rarity];
				++totalObtainableCount;
			}
		}

		// Promotion counts, in contrast, go over every unit definition, so each promotion level of
		// a group counts separately.
		foreach(var def in (_domain ?? Injector.Instance.Get<Domain>()).UnitDefinitions.UnitDefinitions.Values)
		{
			if(def.Obtainable)
			{
				if(def.Owned)
					++ownedPromotionCounts[def.PromotionLevel];

				++totalPromotionCounts[def.PromotionLevel];
			}
		}

		// Each label shows owned over total, for example "(3/10)"; each progress bar is passed 0,
		// the total and the owned count.
		var labelFormat = "({0}/{1})";
		GalleryPopup_LegendaryCountLabel.label.text = System.String.Format(labelFormat, ownedRarityCounts[RarityEnum.Legendary], totalRarityCounts[RarityEnum.Legendary]);
		GalleryPopup_EpicCountLabel.label.text = System.String.Format(labelFormat, ownedRarityCounts[RarityEnum.Epic], totalRarityCounts[RarityEnum.Epic]);
		GalleryPopup_RareCountLabel.label.text = System.String.Format(labelFormat, ownedRarityCounts[RarityEnum.Rare], totalRarityCounts[RarityEnum.Rare]);
		GalleryPopup_UncommonCountLabel.label.text = System.String.Format(labelFormat, ownedRarityCounts[RarityEnum.Uncommon], totalRarityCounts[RarityEnum.Uncommon]);
		GalleryPopup_CommonCountLabel.label.text = System.String.Format(labelFormat, ownedRarityCounts[RarityEnum.Common], totalRarityCounts[RarityEnum.Common]);

		GalleryPopup_LegendaryCountProgressBar.SetProgress(0.0f, totalRarityCounts[RarityEnum.Legendary], ownedRarityCounts[RarityEnum.Legendary]);
		GalleryPopup_EpicCountProgressBar.SetProgress(0.0f, totalRarityCounts[RarityEnum.Epic], ownedRarityCounts[RarityEnum.Epic]);
		GalleryPopup_RareCountProgressBar.SetProgress(0.0f, totalRarityCounts[RarityEnum.Rare], ownedRarityCounts[RarityEnum.Rare]);
		GalleryPopup_UncommonCountProgressBar.SetProgress(0.0f, totalRarityCounts[RarityEnum.Uncommon], ownedRarityCounts[RarityEnum.Uncommon]);
		GalleryPopup_CommonCountProgressBar.SetProgress(0.0f, totalRarityCounts[RarityEnum.Common], ownedRarityCounts[RarityEnum.Common]);

		GalleryPopup_IVCountLabel.label.text = System.String.Format(labelFormat, ownedPromotionCounts[3], totalPromotionCounts[3]);
		GalleryPopup_IIICountLabel.label.text = System.String.Format(labelFormat, ownedPromotionCounts[2], totalPromotionCounts[2]);
		GalleryPopup_IICountLabel.label.text = System.String.Format(labelFormat, ownedPromotionCounts[1], totalPromotionCounts[1]);
		GalleryPopup_ICountLabel.label.text = System.String.Format(labelFormat, ownedPromotionCounts[0], totalPromotionCounts[0]);

		GalleryPopup_IVCountProgressBar.SetProgress(0.0f, totalPromotionCounts[3], ownedPromotionCounts[3]);
		GalleryPopup_IIICountProgressBar.SetProgress(0.0f, totalPromotionCounts[2], ownedPromotionCounts[2]);
		GalleryPopup_IICountProgressBar.SetProgress(0.0f, totalPromotionCounts[1], ownedPromotionCounts[1]);
		GalleryPopup_ICountProgressBar.SetProgress(0.0f, totalPromotionCounts[0], ownedPromotionCounts[0]);

		// Uses the same localized format as the Summoned progress label, filled with owned and
		// obtainable lowest-tier counts.
		GalleryPopup_SummonedLabel.label.text = System.String.Format(LocalizationManager.Instance.Localize("GALLERY_SUMMONED"), totalOwnedCount, totalObtainableCount);
		Profile.EndProfile("GalleryPopupElements::UpdateCountLabels");
	}
}
