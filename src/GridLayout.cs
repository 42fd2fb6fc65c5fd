using System.Collections;
using UnityEngine;
using iGUI;

/// <summary>
/// This component can be attached to an iGUIScrollView (does nothing else, actually) to override iGUI's default layout
/// so that it keeps a specific number of cells per row/column.
/// </summary>
public class GridLayout : MonoBehaviour, ILoggable
{
    #region Inspector

    /// <summary>
    /// Horizontal layout lines up cells from left to right and top to bottom, while vertical does the opposite
    /// </summary>
    public enum Style
    {
        // ReSharper disable once InconsistentNaming
        Vertical,
        Horizontal
    }

    [SerializeField]
    private iGUIButton loadPrevious;

    [SerializeField]
    private iGUIButton loadNext;

    /// <summary>
    /// Horizontal layout lines up cells from left to right and top to bottom, while vertical does the opposite
    /// </summary>
    public Style Orientation;

    /// <summary>
    /// Number of cells per row/column (depending on what you chose for <see cref="Orientation"/>)
    /// </summary>
    public int CellsPerLine;

    /// <summary>
    /// Maximum cell width/height (square cells) allowed, after which it's gonna wrap to a next row/column.
    /// </summary>
    public float MaxCellPixelSize;
    /// <summary>
    /// Minimum cell width/height (square cells) allowed, after which it's gonna remove 1 row/column.
    /// </summary>
    public float MinCellPixelSize;

    /// <summary>
    /// Center the grid if there's some space left over
    /// </summary>
    public bool Centered;

    #endregion

    #region Private Vars

    // Even if GUI's size doesn't change, it can notice it's changing size since on Android it tries to closely match full Width (which could give us a
    // different height than full height)
    private float prevSize;

    private delegate int PositionOp(int index, int cellsPerLine);

    private iGUIScrollView view;

    #endregion

    #region Lifecycle

    // Use this for initialization
    private void Awake()
    {
        // Every other member dereferences view, so without a scroll view here Update will throw
        // each frame after this error.
        view = GetComponent<iGUIScrollView>();
        if (view == null)
        {
            Debug.LogError("No iGUIScrollView attached to " + gameObject.name + ", which is required to use GridLayout");
            return;
        }

        // Setting to 'none' it avoids having it try using it's layout functions, so we are the only one fooling around with the scroll view
        view.layout = iGUILayout.none;
    }

    // Update is called once per frame
    private void Update()
    {
        // Layout reruns only when the usable size changes; showing or hiding cells needs an
        // explicit UpdateLayout call.
        if (Mathf.Approximately(prevSize, UsableSize()))
        {
            return;
        }

        UpdateLayout();
    }

    #endregion

    #region Public API

    public void UpdateNextButtonText(string locKey, params object[] param)
    {
        if (loadNext != null)
        {
            loadNext.label.text = Injector.Instance.Get<LocalizationManager>().LocalizeAndFormat(locKey, param);
        }
    }

    public void UpdatePreviousButtonText(string locKey, params object[] param)
    {
        if (loadPrevious != null)
        {
            loadPrevious.label.text = Injector.Instance.Get<LocalizationManager>().LocalizeAndFormat(locKey, param);
        }
    }

    public void ToggleNextButton(bool show)
    {
        if (loadNext != null)
        {
            loadNext.setEnabled(show);
            loadNext.gameObject.SetActive(show);
        }
    }

    public void TooglePreviousButton(bool show)
    {
        if (loadPrevious != null)
        {
            loadPrevious.setEnabled(show);
            loadPrevious.gameObject.SetActive(show);
        }
    }

    /// <summary>
    /// Recompute the layout based on <see cref="view"/> size, as well as any other setting this
    /// component has.
    /// <para />
    /// We need this since we cannot hook Unity's event to get that information, so we have to call this from somewhere.
    /// </summary>
    /// <param name="forceDraw">If true, then it ignores <see cref="iGUIElement.setEnabled">disabled</see> cells</param>
    public void UpdateLayout(bool forceDraw = false)
    {
        // With auto-size, iGUI won't get updated rects (for example, if you hide cells). Force a refresh so we're aware of user changes
        view.refreshRect();

        float usableSize = UsableSize();
        prevSize = usableSize;

        // Horizontal fills columns first: index / cellsPerLine picks the column and index %
        // cellsPerLine the row. With 3 per line, index 4 lands at column 1, row 1. Vertical swaps
        // the two.
        PositionOp primaryOp = Orientation == Style.Horizontal ? new PositionOp(DivisionOp) : new PositionOp(ModOp);
        PositionOp secondaryOp = Orientation == Style.Horizontal ? new PositionOp(ModOp) : new PositionOp(DivisionOp);

        int realCellsPerLine = RealCellsPerLine(usableSize);
        // Cells are square, so the cross-axis size divided by the cell count sets both dimensions.
        float cellSize = usableSize / realCellsPerLine;

        iGUIElement[] items = view.items;
        int idx = 0;

        if (loadPrevious != null)
        {
            loadPrevious.setY(0f);
        }

        foreach (iGUIElement element in items)
        {
            // idx only advances for laid-out cells, so skipped cells leave no gaps.
            if (!element.enabled && !forceDraw)
            {
                continue;
            }

            if (IsPaginationButton(element))
            {
                continue;
            }

            float primary = primaryOp(idx, realCellsPerLine) * cellSize;
            // Every cell shifts by the previous button's height so that button keeps the first row
            // to itself.
            float secondary = secondaryOp(idx, realCellsPerLine) * cellSize + PreviousPageButtonOffset;
            element.positionAndSize = new Rect(primary, secondary, cellSize, cellSize);

            ++idx;
        }

        if (Centered)
        {
            // Check for incomplete last row
            int spotsLeft = idx % realCellsPerLine;
            // Lines to the left without the last one
            int linesToLeft = idx / realCellsPerLine;

            float totalSpacesLeft = spotsLeft * cellSize;
            // Offset that centres the leftover cells: half the free space minus half their width.
            float sizeWithSpaces = usableSize / 2f - totalSpacesLeft / 2f;

            int laidOut = 0;
            foreach (iGUIElement element in items)
            {
                if (!element.enabled && !forceDraw || IsPaginationButton(element))
                {
                    continue;
                }

                if (laidOut++ < linesToLeft * realCellsPerLine)
                {
                    continue;
                }

                if (Orientation == Style.Horizontal)
                {
                    element.setY(element.positionAndSize.y + sizeWithSpaces);
                }
                else
                {
                    element.setX(element.positionAndSize.x + sizeWithSpaces);
                }
            }
        }

        if (loadNext != null
            && loadNext.gameObject.activeSelf
            && loadNext.enabled)
        {
            //move it a row (column) down so it always leaves empty spot to the last row
            idx += idx % 2 == 1
                ? 1
                : 0;
            loadNext.setY(secondaryOp(idx, realCellsPerLine) * cellSize + PreviousPageButtonOffset);
        }

        // Runs after the next button is placed so idx already includes any rounding above.
        UpdateScrollbar(realCellsPerLine, cellSize, idx);

        // Alert iGUI we've done some fooling around with the layout
        view.refreshRect();
    }

    #endregion

    private bool IsPaginationButton(iGUIElement item)
    {
        return loadPrevious != null && item == loadPrevious
            || loadNext != null && item == loadNext;
    }

    /// <summary>
    /// Zero when the previous button is missing, inactive or disabled, so hidden buttons take no
    /// space.
    /// </summary>
    private float PreviousPageButtonOffset
    {
        get
        {
            return loadPrevious != null
                   && loadPrevious.gameObject.activeSelf
                   && loadPrevious.enabled
                ? loadPrevious.rect.height
                : 0;
        }
    }

    private float NextPageButtonOffset
    {
        get
        {
            return loadNext != null
                   && loadNext.gameObject.activeSelf
                   && loadNext.enabled
                ? loadNext.rect.height
                : 0;
        }
    }

    private int DivisionOp(int index, int cellsPerLine)
    {
        return index / cellsPerLine;
    }

    private int ModOp(int index, int cellsPerLine)
    {
        return index % cellsPerLine;
    }

    private float UsableSize()
    {
        Rect r = view.rect;
        float size = Orientation == Style.Horizontal ? r.height : r.width;

        // FML, scroll bar's width/height is ignored when laying out iGUIElements...
        float scrollSize = 0;

        // Default style
        // NOTE: Could use view.style.fixedWidth/Heigh for the actual size, but it doesn't seem to be filled at all
        GUISkin st = view.root.guiSkin;
        if (Orientation == Style.Horizontal)
        {
            // iGUI ignores the scrollbar when laying out children, so its skin thickness is taken
            // off here; with hidden scrollbars nothing is taken off.
            scrollSize = view.hideScrollBars ? 0 : Mathf.Max(st.horizontalScrollbar.fixedHeight, st.horizontalScrollbarThumb.fixedHeight);
        }
        else
        {
            scrollSize = view.hideScrollBars ? 0 : Mathf.Max(st.verticalScrollbar.fixedWidth, st.verticalScrollbarThumb.fixedWidth);
        }

        return size - scrollSize;
    }

    /// <summary>
    /// Returns how many cells fit so each stays inside Max/Min pixel sizes; a limit of zero or less
    /// turns that check off. E.g. 600 px with 4 per line gives 150 px cells; with a 100 px max that
    /// becomes 6 per line.
    /// </summary>
    private int RealCellsPerLine(float availableSpace)
    {
        float cellSize = availableSpace / CellsPerLine;

        if (MaxCellPixelSize > 0f && cellSize > MaxCellPixelSize)
        {
            // We need to drop some cells per line to match what the user wants
            return (int)(availableSpace / MaxCellPixelSize);
        }
        if (MinCellPixelSize > 0f && cellSize < MinCellPixelSize)
        {
            // There's not even enough space for 1 cell...
            if (availableSpace < MinCellPixelSize)
            {
                // Never returns zero while the min check applies, which would make the cell size
                // divide by zero.
                return 1;
            }

            return (int)(availableSpace / MinCellPixelSize);
        }

        return CellsPerLine;
    }

    private void UpdateScrollbar(int cellsPerLine, float cellSize, int count)
    {
        // A partial last line still needs a full line of scroll area: 7 cells at 3 per line gives
        // 3 lines.
        int mod = count % cellsPerLine == 0
            ? 0
            : 1;
        float size = (count / cellsPerLine + mod) * cellSize;
        if (Orientation == Style.Vertical)
        {
            // Only the vertical branch adds the paging button heights to the content size.
            view.areaHeight = size + PreviousPageButtonOffset + NextPageButtonOffset;
        }
        else
        {
            view.areaWidth = size;
        }
    }

    /// <summary>
    /// Lays out now and again next frame, after iGUI has refreshed rects it only updates while
    /// drawing.
    /// </summary>
    public static void UpdateLayoutAfterOneFrame(GridLayout gridLayout, bool forceDraw = false)
    {
        gridLayout.UpdateLayout(forceDraw);
        Injector.Instance.Get<CoroutineCreator>().StartCoroutine(DelayedUpdateLayout(gridLayout, forceDraw));
    }

    private static IEnumerator DelayedUpdateLayout(GridLayout gridLayout, bool forceDraw)
    {
        yield return null;
        gridLayout.UpdateLayout(forceDraw);
    }
}
