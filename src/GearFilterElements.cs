/*
 * Provides a drop-down gear category filter. A button showing the current category opens a scroll
 * list of category buttons, and picking one closes the list, sets the category and raises
 * OnCategoryChanged. Each list button shows its localized category with a gear count and is
 * disabled at zero. Counts are rebuilt whenever the domain's gear list reports a change while this
 * component is enabled. Opening and closing the list raise OnShowingList and OnHidingList.
 */
using System;
using UnityEngine;
using iGUI;

public class GearFilterElements : Elements, ILoggable
{

    /*
     * Public types
     */
    public delegate void CategoryChanged(GearCategories category);

    [Serializable]
    public class CategoryButton
    {
        public iGUIButton button;
        public GearCategoryButtonFilter category;
    }

    /*
     * Public Data
     */
    [SerializeField] private CategoryButton[] m_filters;
    [SerializeField] private iGUIScrollView m_scrollView;
    [SerializeField] private iGUIButton m_currentCategory;

    /*
     * Private data
     */
    private GearCategories m_category;

    /*
     * Injected data
     */
    [Inject] private LocalizationManager m_lm;



    /*
     * Public Methods
     */
    public GearCategories CurrentCategory
    {
        get { return m_category; }

        set
        {
            // The setter also relabels the current-category button and closes the list, so even
            // assigning the same value hides the list.
            m_category = value;
            m_currentCategory.label.text = LocalizeCategory(value);
            ShowCategoryList(false);
        }
    }

    public CategoryChanged OnCategoryChanged { get; set; }
    public Action OnShowingList { get; set; }
    public Action OnHidingList { get; set; }

    void Awake()
    {
        this.Inject();

        // Set up all the category buttons
        foreach(CategoryButton filter in m_filters)
        {
            if (filter.button != null && filter.category != null)
            {
                // Attach the button's category to the callback
                filter.button.clickUpCallback = HandleCategoryClicked;
            }
            else
            {
                this.LogWarning("Gear category button has not been fully configured!: " + gameObject.name);
            }
        }

        m_currentCategory.clickUpCallback = HandleCurrentCategoryClicked;

        // Auto open the UI to only show the main button
        CurrentCategory = GearCategories.ALL_GEAR;
    }

    void OnEnable()
    {
        // Subscribed only while enabled; OnDisable removes the same handler.
        _domain.GearList.OnChange += UpdateCategoryButtonLayout;
    }

    void OnDisable()
    {
        _domain.GearList.OnChange -= UpdateCategoryButtonLayout;
    }

    public void UpdateCategoryButtonLayout()
    {
        // Each rebuild scrolls the list back to the top.
        m_scrollView.setScrollPosition(Vector2.zero);

        foreach (CategoryButton button in m_filters)
        {
            int numMembers = _domain.GearList.CountGearForFilter(button.category.GearFilterType);
            button.button.setEnabled(numMembers > 0);
            // The label is the localized name followed by the count in brackets, e.g. a category
            // with 3 items ends in "(3)".
            button.button.label.text = string.Format("{0}({1})", LocalizeCategory(button.category.GearFilterType), numMembers);
        }
    }

    public void ShowCategoryList(bool show)
    {
        if (show)
        {
            if (OnShowingList != null)
            {
                OnShowingList();
            }
        }
        else
        {
            if (OnHidingList != null)
            {
                OnHidingList();
            }
        }

        // If the current category has no gear, its button stays visible even while the list is
        // open; otherwise it hides while the list is shown.
        m_currentCategory.setEnabled(true);
        if(_domain.GearList.CountGearForFilter(CurrentCategory) > 0)
        {
            m_currentCategory.setEnabled(!show);
        }
        m_scrollView.setEnabled(show);

    }



    /*
     * Private Methods
     */
    private void HandleCategoryClicked(iGUIElement caller)
    {
            AudioPoolSystem.Instance.PlayUIButtonClick();
         // The category is read from the filter component on the clicked button. The list closes
         // before the check below, so picking the current category again still closes it.
         GearCategoryButtonFilter filter = caller.GetComponent<GearCategoryButtonFilter>();
         ShowCategoryList(false);

        // Picking the current category again does not raise OnCategoryChanged.
        if (CurrentCategory == filter.GearFilterType)
        {
            return;
        }

        // Save the current category to our data cache, and then rebuild the display
        CurrentCategory = filter.GearFilterType;

        if (OnCategoryChanged != null)
        {
            OnCategoryChanged(CurrentCategory);
        }
    }

    private void HandleCurrentCategoryClicked(iGUIElement caller)
    {
            AudioPoolSystem.Instance.PlayUIButtonClick();
        ShowCategoryList(true);
    }

    private string LocalizeCategory(GearCategories category)
    {
        // Conditional hack for these 2
        if (category == GearCategories.ALL_GEAR)
        {
            return m_lm.Localize("GEAR_FILTER_ALL_TITLE");
        }
        else if (category == GearCategories.EQUIPPABLE)
        {
            return m_lm.Localize("GEAR_FILTER_EQUIPPABLE_TITLE");
        }
        else
        {
            // Every other category uses "ROSTER_FILTER_" plus the enum member name as its key.
            return m_lm.Localize("ROSTER_FILTER_" + category);
        }
    }
}
