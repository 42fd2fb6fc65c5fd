using UnityEngine;
using System;
using iGUI;

/// <summary>
/// Provides encapsulation for the boilerplate pieces needed to handle the expansion/collapsing of 
/// the header section of the update roster screen.
/// </summary>
public class UnitFilterElements : Elements, ILoggable
{
	public Action<UnitCategories> CategoryChanged;
	public Action DisplayingCategoryList;
	public Action HidingCategoryList;

	[SerializeField] CategoryButton[] _filters;
	[SerializeField] iGUIButton _currentCategory;
	[SerializeField] iGUIScrollView _scrollView;

	[Inject] LocalizationManager _lm;

	public UnitCategories CurrentCategory {get;private set;}

	/** Hooks up the category button callbacks and resets the current category. */
	private void Awake()
	{
		// Injection must run before any handler can call _lm.Localize.
		this.Inject();

		// Subscribe to all of our sub buttons' up events.
		foreach (CategoryButton catButton in _filters)
		{
			// A filter with no button gets no callback and only logs a warning;
			// UpdateCategoryButtonLayout still dereferences it.
			if (catButton.button != null)  {
				// hook up event listener
				catButton.button.clickUpCallback = HandleCategoryClicked;
			} else if (catButton.category == null) {
				this.LogWarning("Category button filter is null!: " + gameObject.name);
			} else {
				this.LogWarning("Category button is null on filter " + catButton.category.ToString());
			}
		}
		// subscribe to the current category clicked as well
		_currentCategory.clickUpCallback = HandleCurrentCategoryClicked;

		// initialize current category
		CurrentCategory = UnitCategories.NONE;
	}

	#region Unity events
	/** Register for events. */
	private void OnEnable() 
	{
		// update rosterbutton (label) layout whenever the roster changes
		_domain.Roster.OnChange += UpdateCategoryButtonLayout;
	}

	/** Unregister for events. */
	private void OnDisable() 
	{
		_domain.Roster.OnChange -= UpdateCategoryButtonLayout;
	}
	#endregion

	#region iGUI events
	/** Opens the category list when the current category button is clicked */
	private void HandleCurrentCategoryClicked(iGUIElement element) 
	{
		if (FTUEManager.Instance.IsFtueOverridingInput()){
			return;
		}
		
		// prep and play sound
		AudioPoolSystem.Instance.PlayUIButtonClick();

		// hide and show as appropriate
		ToggleCategoryListDisplay(true);
	}

	/** Shows or hides the category list */
	public void ToggleCategoryListDisplay(bool show) {
		_currentCategory.setEnabled(!show);
		_scrollView.setEnabled(show);

		// The event matching the new state fires only when it has a subscriber.
		if (show && DisplayingCategoryList != null) {
			DisplayingCategoryList();
		} else if (!show && HidingCategoryList != null) {
			HidingCategoryList();
		}
	}

	private void HandleCategoryClicked(iGUIElement element) 
	{
		// prep and play sound
		AudioPoolSystem.Instance.PlayUIButtonClick();

		// find the filter attached to the clicked button
		UnitCategoryButtonFilter button = element.GetComponent<UnitCategoryButtonFilter>();

		// Listeners are told before CurrentCategory changes, so during the callback
		// CurrentCategory still holds the previous category.
		if (CategoryChanged != null) {
			CategoryChanged(button.unitFilterType);
		}

		UpdateSelectedCategory(button.unitFilterType);
		ToggleCategoryListDisplay(false);
	}
	#endregion


	/// <summary>
	/// Sets the category and its label without raising CategoryChanged.
	/// </summary>
	public void UpdateSelectedCategory(UnitCategories category) {
		CurrentCategory = category;
		_currentCategory.label.text = LookupLocalizedString(category);
	}

	/// <summary>
	/// Updates the labels on the roster buttons to reflect how many units the user has for each
	/// filter.
	/// </summary>
	public void UpdateCategoryButtonLayout() {
		// first, reset our scroll position
		_scrollView.setScrollPosition(Vector2.zero);
		// Each label reads "Name(count)", for example "Level(3)"; a button with zero units is
		// disabled but still shows "(0)".
		foreach (CategoryButton catButton in _filters) {
			int count = _domain.Roster.FindNumberOfUnitsForFilter(catButton.category.unitFilterType);
			catButton.button.setEnabled(count > 0);
			catButton.button.label.text = string.Format("{0}({1})", LookupLocalizedString(catButton.category.unitFilterType), count);
		}
	}

	private string LookupLocalizedString(UnitCategories category) {
		// The key is built from the enum name, e.g. LEVEL gives "ROSTER_FILTER_LEVEL".
		return _lm.Localize("ROSTER_FILTER_"+category);
	}

	/// <summary>
	/// Provide easy access to our categorized filters.  
	/// </summary>
	[Serializable]
	private class CategoryButton {
		public iGUIButton button;
		public UnitCategoryButtonFilter category;
	}
}
