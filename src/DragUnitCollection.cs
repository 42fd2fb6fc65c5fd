/*
 * Paginated collection of drag objects for a unit roster. SetUnits builds a UUID-to-object lookup
 * that owns every object, plus an ordered UUID list that SetFilteredUnits can narrow without
 * rebuilding the lookup. ShowPage borrows portrait elements from the context's pool for units on
 * the current page and returns disabled off-page ones. It also tracks a window of off-page indexes
 * whose portraits stayed enabled. SetContext must come before Clear, SetFilteredUnits, SetUnits or
 * ShowPage, since they release or fetch portraits through the context. A non-positive
 * items-per-page value turns paging off, giving one page with every unit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using iGUI;

public class DragUnitCollection : ILoggable, IPaginatedCollection
{
    /// <summary>
    /// Filled with the unit's list index; index 3 gives "3-ui.UnitSmart".
    /// </summary>
    private const string PORTRAIT_NAME_PATTERN = "{0}-ui.UnitSmart";

    //Views should not retain this strongly typed reference
    private IDragUnitCollectionContext _context;

    //List of UUIDs
    private List<string> _unitIds = new List<string>();

    /// <summary>
    /// Holds a drag object for every unit from SetUnits, including units that SetFilteredUnits
    /// later drops from _unitIds.
    /// </summary>
    private readonly Dictionary<string, UnitDragObject> _uuidRosterLookup =
                    new Dictionary<string, UnitDragObject>();
    private int _currentPageIndex;

    /// <summary>
    /// The initial -1, like any value of 0 or less, means no paging.
    /// </summary>
    private int _itemsPerPage = -1;
    /// <summary>
    /// False after Clear until the next ShowPage finishes. While false, FindVisibleUnitIndexRange
    /// reports nothing, and ShowPage may also fill portraits inside the tracked window.
    /// </summary>
    private bool _isInitialized = false;
    /// <summary>
    /// Index window outside the current page whose portraits were still enabled at the last
    /// ShowPage. The sentinel values mean the window is empty.
    /// </summary>
    private int _minPrevPageIndex = int.MaxValue;
    private int _maxNextPageIndex = int.MinValue;

    public DragUnitCollection()
    {
    }

    /// <summary>
    /// Returns null for a null or empty UUID and for one not in the roster.
    /// </summary>
    public UnitDragObject FindUnitDragObject(string uuid)
    {
        if (string.IsNullOrEmpty(uuid))
        {
            return null;
        }

        UnitDragObject result = null;
        _uuidRosterLookup.TryGetValue(uuid, out result);
        return result;
    }

    /// <summary>
    /// Checks each index below NumberOfItems and keeps those with an enabled portrait; indexes past
    /// the filtered list give null and are skipped. Enabled portraits at 4 through 7 give 4 and 7.
    /// None found, or not yet initialized, gives -1 and -1.
    /// </summary>
    public void FindVisibleUnitIndexRange(out int minIndex, out int maxIndex)
    {
        //We can't search for visible units until we are initialized
        minIndex = int.MaxValue;
        maxIndex = int.MinValue;

        if (_isInitialized)
        {
            for (var i = 0; i < NumberOfItems; i++)
            {
                var unit = GetUnitAtIndex(i);
                if (unit == null || unit.Elements == null || !unit.Elements.UnitSmart.enabled)
                {
                    continue;
                }

                if (i < minIndex)
                {
                    minIndex = i;
                }
                if (i > maxIndex)
                {
                    maxIndex = i;
                }
            }
        }

        //Invalidate the range if we didn't find any portraits
        if (maxIndex == int.MinValue)
        {
            maxIndex = -1;
        }
        if (minIndex == int.MaxValue)
        {
            minIndex = -1;
        }
    }

    public void SetContext(IDragUnitCollectionContext context)
    {
        _context = context;
    }

    /// <summary>
    /// Every borrowed portrait goes back to the pool before the lookup is emptied, so none are lost
    /// with their drag objects.
    /// </summary>
    public void Clear()
    {
        _isInitialized = false;
        //First go through and release all objects
        foreach (var dragUnitObj in _uuidRosterLookup.Values)
        {
            if (dragUnitObj.Elements == null)
            {
                continue;
            }

            _context.ReleasePortraitToPool(dragUnitObj.Elements);
        }

        _uuidRosterLookup.Clear();
        _unitIds.Clear();
    }

    /// <summary>
    /// Takes the first borrowed portrait's height and logs any portrait whose height differs.
    /// Returns 0 when no portraits are currently borrowed.
    /// </summary>
    public float DragUnitElementHeight
    {
        get
        {
            float? unitPortraitHeight = null;
            foreach (var dragUnitObj in _uuidRosterLookup.Values)
            {
                if (dragUnitObj.Elements == null)
                {
                    continue;
                }

                if (unitPortraitHeight == null)
                {
                    unitPortraitHeight = dragUnitObj.Elements.UnitSmart.rect.height;
                }

                if (!Mathf.Approximately(unitPortraitHeight.Value, dragUnitObj.Elements.UnitSmart.rect.height))
                {
                    Debug.LogError("For some reason the height isn't equal " + unitPortraitHeight + " " + dragUnitObj.Elements.UnitSmart.rect.height);
                }
            }

            if( unitPortraitHeight == null )
            {
                Debug.Log("Not able to determine the unit portrait height");
            }

            return unitPortraitHeight == null ? 0f : unitPortraitHeight.Value;
        }
    }

    //Sets a new unit array to control and immediately makes sure the current page is valid and portraits are up to date
    public void SetUnits(IEnumerable<UnitDO> units, bool forceShow = true)
    {
        // Clear releases the old portraits first. Dictionary.Add throws if two units share a UUID.
        Clear();
        foreach (var unit in units)
        {
            var unitDragObject = CreateUnitDragObject(unit);
            _uuidRosterLookup.Add(unit.UUID, unitDragObject);
            _unitIds.Add(unit.UUID);
        }

        if (forceShow)
        {
            // Forced, so portraits are fetched even when the current page index is already 0.
            ShowPage(0, true);
        }
    }

    //Sets a new unit array to control using the existing unit lookup
    public void SetFilteredUnits(IEnumerable<UnitDO> units, bool forceShow = true)
    {
        // Keeps only UUIDs already in the lookup, logging and skipping the rest. Every portrait is
        // then released, so with forceShow false nothing is displayed until the next ShowPage.
        _unitIds.Clear();
        foreach (var unit in units)
        {
            if (!_uuidRosterLookup.ContainsKey(unit.UUID))
            {
                this.LogError("Attempting to set a filtered unit " + unit.UUID + " but it isn't included in the roster lookup table");
                continue;
            }
            _unitIds.Add(unit.UUID);
        }

        foreach (var unitDod in _uuidRosterLookup.Values)
        {
            if (unitDod.Elements != null)
            {
                _context.ReleasePortraitToPool(unitDod.Elements);
                unitDod.Elements = null;
            }
        }

        if (forceShow)
        {
            ShowPage(0, true);
        }
    }

    //Tells the data provider to show a new page of data, previously displayed portraits will be released and new ones will be created (if not unused portraits are available)
    public bool ShowPage(int newCurrentPage, bool forceUpdate)
    {
        // Clamped to the valid pages; 25 units at 10 per page gives 3 pages, so a request for page
        // 7 becomes page 2.
        newCurrentPage = Mathf.Clamp(newCurrentPage, 0, NumberOfPages - 1);
        // Returns false and changes nothing when the page is unchanged and not forced; every other
        // path returns true.
        if (_currentPageIndex == newCurrentPage && !forceUpdate)
        {
            return false;
        }

        _currentPageIndex = newCurrentPage;

        // The tracking window is reset only when showing page 0 from an uninitialized state.
        if (!_isInitialized && _currentPageIndex == 0)
        {
            //Set up our tracking indices
            _minPrevPageIndex = int.MaxValue;
            _maxNextPageIndex = int.MinValue;
        }

        // End is exclusive: 10 per page on page 2 covers indexes 20 to 29. Without paging the
        // range is the whole filtered list.
        int pageStartIndex = (_itemsPerPage > 0) ? _itemsPerPage * _currentPageIndex : 0;
        int pageEndIndex = (_itemsPerPage > 0) ? _itemsPerPage * (_currentPageIndex + 1) : _unitIds.Count;

        int firstPageWithPropertiesSet = int.MaxValue;
        int lastPageWithPropertiesSet = int.MinValue;

        for (var i = 0; i < _unitIds.Count; i++)
        {
            UnitDragObject unitDO = null;
            if (!_uuidRosterLookup.TryGetValue(_unitIds[i], out unitDO))
            {
                this.LogError("Not able to find UnitDragObject for " + _unitIds[i]);
                continue;
            }

            var onPrevPage = (i >= _minPrevPageIndex && i < pageStartIndex);
            var onNextPage = (i > pageEndIndex) && (i <= _maxNextPageIndex);

            // Units on the page get a portrait, borrowed from the pool if missing, renamed by
            // index and refreshed through the context. Before initialization, units in the tracked
            // window are filled too.
            if ((i >= pageStartIndex && i < pageEndIndex) || (!_isInitialized && (onPrevPage || onNextPage)))
            {
                //Lazy load the object
                if (unitDO.Elements == null)
                {
                    unitDO.Elements = _context.GetUnitPortraitFromPool();
                }
                unitDO.Elements.name = string.Format(PORTRAIT_NAME_PATTERN, i);

                _context.SetUnitPortraitData(unitDO);
            }
            else
            {
                if (unitDO.Elements != null)
                {
                    // Off-page portraits that are already disabled go back to the pool. Enabled
                    // ones are kept, and once initialized their lowest and highest indexes are
                    // recorded to form the next window.
                    if (!unitDO.Elements.UnitSmart.enabled)
                    {
                        _context.ReleasePortraitToPool(unitDO.Elements);
                        unitDO.Elements = null;
                    }
                    else if (_isInitialized)
                    {
                        //We want to track the element that has passed the page already
                        if (i < pageStartIndex && i < firstPageWithPropertiesSet)
                        {
                            firstPageWithPropertiesSet = i;
                        }
                        if (i > pageEndIndex && i > lastPageWithPropertiesSet)
                        {
                            lastPageWithPropertiesSet = i;
                        }
                    }
                }
            }
        }

        // The first pass only marks the collection initialized. Later passes move the window to
        // the outermost still-enabled off-page portraits, or to the page bounds when there are
        // none.
        if (!_isInitialized)
        {
            _isInitialized = true;
        }
        else
        {
            //Set the page boundaries (allow for one extra page on the previous and next side)
            this._minPrevPageIndex = (firstPageWithPropertiesSet != int.MaxValue) ? firstPageWithPropertiesSet : pageStartIndex;
            this._maxNextPageIndex = (lastPageWithPropertiesSet != int.MinValue) ? lastPageWithPropertiesSet : pageEndIndex;
        }

        return true;
    }

    public void SetNumberOfItemsPerPage(int itemsPerPage)
    {
        _itemsPerPage = itemsPerPage;
    }

    /// <summary>
    /// Out-of-range pages give 0 and a single page gives the whole list. With 25 units at 10 per
    /// page, pages 0 and 1 give 10 and page 2 gives 25 % 10 = 5; a remainder of 0 means a full last
    /// page.
    /// </summary>
    public int NumberOfItemsOnPage(int page)
    {
        if (page < 0 || page >= NumberOfPages)
        {
            return 0;
        }

        if (NumberOfPages == 1)
        {
            return _unitIds.Count;
        }

        if (page == 0 && _isInitialized)
        {
            int minIndex;
            int maxIndex;
            FindVisibleUnitIndexRange(out minIndex, out maxIndex);
            return _itemsPerPage - (_itemsPerPage - minIndex);
        }

        if (page < NumberOfPages - 1)
        {
            return _itemsPerPage;
        }

        var remainingItems = _unitIds.Count % _itemsPerPage;
        return (remainingItems == 0) ? _itemsPerPage : remainingItems;
    }

    public int NumberOfPages
    {
        get
        {
            // 25 units at 10 per page is 2.5, rounded up to 3. An empty list with paging on gives
            // 0 pages, and no paging always gives 1.
            return (_itemsPerPage > 0) ? Mathf.CeilToInt(_unitIds.Count / (float)_itemsPerPage) : 1;
        }
    }

    //Index here should be 0 based and in the range of NumberOfItems so not something a view should count on (only up to NumberOfItemsPerPage number of items are valid)
    public UnitDragObject GetUnitAtIndex(int i)
    {
        UnitDragObject result = null;
        if (i >= 0 && i < _unitIds.Count)
        {
            var id = _unitIds[i];
            _uuidRosterLookup.TryGetValue(id, out result);
        }
        return result;
    }

    public int NumberOfItems
    {
        // Counts the whole lookup, not the filtered list, so it can exceed the number of displayed
        // units.
        get { return _uuidRosterLookup.Count; }
    }

    public IEnumerable<UnitDragObject> DragObjects
    {
        // Includes drag objects filtered out of the current list.
        get { return _uuidRosterLookup.Values; }
    }

    /// <summary>
    /// Walks units in display order and returns the UnitButton of the first one that passes every
    /// check and has a portrait, or null if none does. A rarity of 0 accepts any rarity, units in
    /// use are skipped, and GiantUnit requires a giant definition.
    /// </summary>
    public iGUIElement GetUnitButtonForFtue(int rarity, int rarityChild, DragArrowStartItemTypes type, ConsumeUnitType consumeUnitType)
    {
        iGUIElement result = null;

        for (var unitIndex = 0; unitIndex < _unitIds.Count; ++unitIndex)
        {
            UnitDragObject unit = _uuidRosterLookup[_unitIds[unitIndex]];
            bool valid = true;

            var currentRarity = rarity;

            if (consumeUnitType != ConsumeUnitType.Normal)
            {
                // Child unit
                if (consumeUnitType == ConsumeUnitType.Child && unit.Definition.Id != Config.Instance.GetConsumeFtueChildUnitId())
                {
                    valid = false;
                    currentRarity = rarityChild;
                }
            }

            if (consumeUnitType == ConsumeUnitType.Parent && unit.Definition.Id != Config.Instance.GetConsumeFtueParentUnitId())
            {
                valid = false;
            }

            if (unit.Definition.Rarity != currentRarity && currentRarity != 0)
            {
                valid = false;
            }

            if (type == DragArrowStartItemTypes.GiantUnit && !unit.Definition.Giant)
            {
                valid = false;
            }

            if (unit.isInUse)
            {
                valid = false;
            }

            if (valid && unit.Elements != null)
            {
                // If the unit button is not in a squad, use it. If there is no backup button, use this one as backup.
                if (!unit.Elements.InSquadImage.enabled || result == null)
                {
                    result = unit.Elements.UnitButton;

                    // We're good to go.
                    break;
                }
            }
        }

        return result;
    }

    /// <summary>
    /// The definition is null if its ID is unknown. The unit is marked in use when it sits in a
    /// current-squad cell or is the squad's giant, and a position is set only when it has a cell.
    /// </summary>
    private UnitDragObject CreateUnitDragObject(UnitDO unitDo)
    {
        var unitDragObject = new UnitDragObject();
        unitDragObject.Domain = unitDo;
        UnitDefinitionDO unitDefintion;
        Injector.Instance.Get<Domain>().UnitDefinitions.UnitDefinitions.TryGetValue(unitDragObject.Domain.UnitDefinitionId, out unitDefintion);
        unitDragObject.Definition = unitDefintion;
        unitDragObject.squadCellDO = Injector.Instance.Get<Domain>().Squads.CurrentSquad.GetSquadCellForUnitUuid(unitDragObject.Domain.UUID);
        unitDragObject.isInUse = (unitDragObject.squadCellDO != null) || (Injector.Instance.Get<Domain>().Squads.CurrentSquad.GiantUnitId == unitDragObject.Domain.UUID);
        if (unitDragObject.squadCellDO != null)
        {
            unitDragObject.position = SquadDO.ToPosition(unitDragObject.squadCellDO.x, unitDragObject.squadCellDO.y);
        }
        return unitDragObject;
    }

    public int CurrentPageIndex
    {
        get { return _currentPageIndex; }
    }

    /// <summary>
    /// The UUID's index in the filtered list divided by the page size, so index 23 at 10 per page
    /// is page 2. An empty or unknown UUID, or no paging, gives 0.
    /// </summary>
    public int FindUnitPageIndex(string uuid)
    {
        int toReturn = 0;
        if (!string.IsNullOrEmpty(uuid) && _itemsPerPage > 0)
        {
            var index = _unitIds.FindIndex((id) => { return (id == uuid); });
            if (index != -1)
            {
                toReturn = index / _itemsPerPage;
            }
        }

        return toReturn;
    }
}
