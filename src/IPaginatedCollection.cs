/// <summary>
/// A collection shown a page at a time by a PaginatedGridLayout.
/// </summary>
public interface IPaginatedCollection
{
    int CurrentPageIndex { get; }
    int NumberOfPages { get; }
    float DragUnitElementHeight { get; }
    bool ShowPage(int newCurrentPage, bool forceUpdate);
    int NumberOfItemsOnPage(int page);
    void FindVisibleUnitIndexRange(out int minIndex, out int maxIndex);
    UnitDragObject GetUnitAtIndex(int i);
}
