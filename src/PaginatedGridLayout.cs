/*
 * Drives page changes for a paginated collection shown in a GridLayout. The next and previous
 * buttons call ShowPage with the collection's current page plus or minus one, so SetCollection
 * must run before any click. ShowPage records the visible item range and switches the page. It
 * then refreshes the grid's button labels, button visibility and layout. Finally it sets the
 * scroll position so the items seen before the change stay in view, and records a unit near their
 * middle as ConstantUnit.
 */
using UnityEngine;
using iGUI;

public class PaginatedGridLayout : MonoBehaviour
{
    [SerializeField]
    private GridLayout _grid;

    [SerializeField]
    private iGUIScrollView _scrollView;

    [SerializeField]
    private iGUIButton _nextButton;

    [SerializeField]
    private iGUIButton _previousButton;

    private IPaginatedCollection _collection;

    /// <summary>
    /// Set by each ShowPage that gets past the page switch, to a unit near the middle of the range
    /// kept in view.
    /// </summary>
    public UnitDragObject ConstantUnit { get; private set; }

    private void Awake()
    {
        if (_nextButton != null)
        {
            _nextButton.clickUpCallback = OnLoadNext;
        }
        if (_previousButton != null)
        {
            _previousButton.clickUpCallback = OnLoadPrevious;
        }
    }

    private void OnLoadPrevious(iGUIElement element = null)
    {
        ShowPage(_collection.CurrentPageIndex - 1);
    }

    private void OnLoadNext(iGUIElement element = null)
    {
        ShowPage(_collection.CurrentPageIndex + 1);
    }

    public void SetCollection(IPaginatedCollection collection)
    {
        _collection = collection;
    }

    public void ShowPage(int newPageIndex, bool force = false)
    {
        int firstVisibleUnitIndexBeforePageChange;
        int lastVisibleUnitIndexBeforePageChange;
        _collection.FindVisibleUnitIndexRange(out firstVisibleUnitIndexBeforePageChange, out lastVisibleUnitIndexBeforePageChange);
        // A -1 from the range lookup means nothing was visible. In that case the page index is
        // recorded as -1 and the scroll position is left alone.
        bool validRangeExisted = firstVisibleUnitIndexBeforePageChange != -1 && lastVisibleUnitIndexBeforePageChange != -1;
        int pageIndexBeforeChange = validRangeExisted ? _collection.CurrentPageIndex : -1;

        // Stops without touching the buttons or the scroll when the collection reports that the
        // page was not shown.
        if (!_collection.ShowPage(Mathf.Clamp(newPageIndex, 0, _collection.NumberOfPages), force))
        {
            return;
        }

        // get first and last
        int firstVisibleUnitIndexAfterChange;
        int lastVisibleUnitIndexAfterChange;
        _collection.FindVisibleUnitIndexRange(out firstVisibleUnitIndexAfterChange, out lastVisibleUnitIndexAfterChange);

        int prev = _collection.NumberOfItemsOnPage(_collection.CurrentPageIndex - 1);

        _grid.UpdatePreviousButtonText("SQUAD_ROSTER_PREVIOUS_PAGE", prev);
        _grid.UpdateNextButtonText("SQUAD_ROSTER_NEXT_PAGE", _collection.NumberOfItemsOnPage(_collection.CurrentPageIndex + 1));

        _grid.ToggleNextButton(_collection.CurrentPageIndex < _collection.NumberOfPages - 1);
        _grid.TooglePreviousButton(_collection.CurrentPageIndex > 0 && prev > 0);

        // Lays out now and again after one frame, with disabled cells included.
        _grid.UpdateLayout(true);
        GridLayout.UpdateLayoutAfterOneFrame(_grid, true);

        // Moving forward: with lastBefore 19, firstAfter 10 and lastAfter 30, ConstantUnit is
        // index (30+19+1)/2 = 25 and 19-10+1 = 10 units were seen before. With a unit height of
        // 100, the scroll is 500 minus the view height, plus twice the previous button's height
        // when that button is enabled.
        if (validRangeExisted && pageIndexBeforeChange < _collection.CurrentPageIndex)
        {
            ConstantUnit = _collection.GetUnitAtIndex((lastVisibleUnitIndexAfterChange + lastVisibleUnitIndexBeforePageChange + 1) / 2);

            int numberOfPreviouslyVisibleUnitsToScrollDown = lastVisibleUnitIndexBeforePageChange - firstVisibleUnitIndexAfterChange + 1;
            float scrollPosition = Mathf.Ceil(numberOfPreviouslyVisibleUnitsToScrollDown * _collection.DragUnitElementHeight / 2) - _scrollView.rect.height;
            if (_previousButton != null)
            {
                scrollPosition += 2 * (_previousButton.enabled ? _previousButton.rect.height : 0);
            }
            _scrollView.setVerticalScrollPosition(scrollPosition);
        }
        else if (validRangeExisted && pageIndexBeforeChange != _collection.CurrentPageIndex)
        {
            ConstantUnit = _collection.GetUnitAtIndex((firstVisibleUnitIndexBeforePageChange + firstVisibleUnitIndexAfterChange - 1) / 2);

            int numberOfPreviouslyVisibleUnitsToScrollUp = firstVisibleUnitIndexBeforePageChange - firstVisibleUnitIndexAfterChange;
            float scrollPosition = Mathf.Ceil(numberOfPreviouslyVisibleUnitsToScrollUp * _collection.DragUnitElementHeight / 2);
            if (_previousButton != null)
            {
                scrollPosition -= !_previousButton.enabled ? _previousButton.rect.height : 0;
            }
            _scrollView.setVerticalScrollPosition(scrollPosition);
        }
        else
        {
            ConstantUnit = _collection.GetUnitAtIndex((lastVisibleUnitIndexAfterChange + firstVisibleUnitIndexAfterChange) / 2);
        }
    }

    public void ResetScrollPosition()
    {
        _scrollView.setVerticalScrollPosition(0);
    }
}
