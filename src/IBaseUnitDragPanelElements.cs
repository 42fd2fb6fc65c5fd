using iGUI;

/// <summary>
/// The elements every unit drag panel screen's prefab has: the roster list, its pager and its
/// category filter.
/// </summary>
public interface IBaseUnitDragPanelElements
{
    UnitFilterElements UnitCategoryFilter { get; }
    PaginatedGridLayout PaginatedGrid { get; }
    iGUIScrollView RosterScrollView { get; }
}
