using System;
using System.Collections.Generic;
using UnityEngine;
using iGUI;

/// <summary>
/// Fills an iGUIListBox with pooled elements built from a data source of DataSourceSize entries. A
/// recycling list box gets only enough elements to fill the view, and they are rebound as it
/// scrolls.
/// </summary>
public abstract class SmartScrollableListController<T> : ILoggable where T : Elements
{
	private SmartObjectPool _smartObjectPool;
	private bool _initialized = false;

    private const int DEFAULT_RECYCLING_SCROLL_VIEW_PADDING = 3;

    protected iGUIListBox _listBox;
	protected Domain _domain;
	protected Action _onPopulateCompleted;
	protected Action<int, List<T>> _onRecyclingListScrolled;
    
    private List<GameObject> _elementsToClean = new List<GameObject>();
    protected List<T> _listSmartElements = new List<T>();

    /// <summary>
    /// Initialize is the main entry point for the controller, begin by calling this method once providing the proper iGUIListBox, smart object pool,
    /// and domain that the list-box is to be populated for.
    /// </summary>
	/// <param name="domain">The user domain that this ListBox's elements will belong to.</param>
	/// <param name="listBox">The iGUIListBox to populate.</param>
	/// <param name="onPopulateCompleted">Callback on populate being completed, iff this is a recycling list box it might not be complete.</param>
	/// <param name="onRecyclingListScrolled">On recycling list scrolled, when the user scrolls we take the current scroll position and pass it along.</param>
	public virtual void Initialize(Domain domain, iGUIListBox listBox, Action onPopulateCompleted = null, Action<int, List<T>> onRecyclingListScrolled = null)
	{
		_listBox = listBox;
		_onPopulateCompleted = onPopulateCompleted;
		_onRecyclingListScrolled = onRecyclingListScrolled;

		_domain = domain;
        _initialized = true;

    }
	
	/// <summary>
	/// Invalidate the state of the SmartScrollableListController and require Initialize to be called again.
	/// </summary>
	public virtual void Reset()
	{
		// Clean returns elements to the pool, so it must run before the pool is reset.
		Clean();

        if (_smartObjectPool != null)
        {
            _smartObjectPool.Reset();
        }
		_initialized = false;
	}
	
	/// <summary>
	/// Clean removes the elements from the list box, resets the state of our recycler, if any, but doesn't invalidate the controller.
	/// </summary>
	public virtual void Clean()
	{
		foreach(GameObject element in _elementsToClean)
		{
			// Needs _smartObjectPool; every tracked element came from that pool.
			_smartObjectPool.CleanElement(element, false);
		}
		_elementsToClean.Clear();
        _listSmartElements.Clear();
        
		if(_listBox is iGUIRecyclingListBox)
		{
			(_listBox as iGUIRecyclingListBox).reset();
		}
	}
    
    /// <summary>
    /// Loads the resource instance with a given string file path.
    /// </summary>
    /// <param name="smartObjectResourceType">Smart object resource type string file path.</param>
    /// <param name="onSmartObjectPoolReady">Callback when pool is ready to be used. </param>
	public void LoadResource(string smartObjectResourceType, Action onSmartObjectPoolReady = null)
	{
		// The pool is set only inside the callback, so Populate must not run before
		// onSmartObjectPoolReady fires.
		SmartObjectPool.GetOrCreateSmartObjectPool(smartObjectResourceType, (SmartObjectPool pool)=>
		{
			_smartObjectPool = pool;
            if (onSmartObjectPoolReady != null)
            {
                onSmartObjectPoolReady();
            }
		});
	}

    protected virtual int RecyclingListBoxPadding
    {
        //Override to have more padding than other list boxes.
        get { return DEFAULT_RECYCLING_SCROLL_VIEW_PADDING; }
    }

    /// <summary>
    /// Abstract first provided allows you to define a data-source to pull elements from, and a method to setup individual elements.
    /// </summary>
    protected abstract int DataSourceSize { get; }
	protected abstract void SetupElementsAtIndex(T elements, int idx);

	/// <summary>
	/// Populate our listbox with elements, using a recycling listbox if the appropriate one was provided.
	/// </summary>
	public virtual void Populate()
	{
		if(!_initialized) {
			this.LogError("Attempted to Populate() SmartScrollableListController without being initialized first!");
			return;
		}

        if (DataSourceSize < 0)
        {
            this.LogError("Can't Populate() SmartScrollableListController with a negative number of elements.");
            return;
        }

        // Returns the previous elements first, so populating twice does not duplicate entries.
        Clean();

        iGUIObverixSmartObjectRecyclingListBox recyclingListBox = _listBox as iGUIObverixSmartObjectRecyclingListBox;
        // An empty data source takes the plain path, whose loop adds nothing.
        if (recyclingListBox != null && DataSourceSize > 0)
        {
            // Returns only a screenful plus padding, which may be fewer than DataSourceSize.
            // Element i is first bound to data index i.
            List < Elements > recycledElements = recyclingListBox.SetupForFiniteScrolling(_smartObjectPool, OnRecyclingListBoxScrolled, RecyclingListBoxPadding, DataSourceSize);
            for (int i = 0; i < recycledElements.Count; i++)
            {
				_elementsToClean.Add(recycledElements[i].gameObject);
                T monoElements= (T)recycledElements[i];
                _listSmartElements.Add(monoElements);

				SetupElementsAtIndex(monoElements, i);
			}
		}
        else
        {
			for(int i = 0; i < DataSourceSize; i++)
			{
				GameObject instance = _smartObjectPool.GetElement();
				T monoElements = SmartObjectUtil.PushListItemWithAllocatedElement<T>(_listBox, instance, -2);
				_elementsToClean.Add(instance);

				monoElements.gameObject.SetChildrenActive(true);
				_listSmartElements.Add(monoElements);

				SetupElementsAtIndex(monoElements, i);
			}
		}

		_listBox.refreshRect();
		_listBox.setScrollPosition(Vector2.zero);

		if(_onPopulateCompleted != null) {
			_onPopulateCompleted();
		}
	}

	/// <summary>
	/// Rebinds every pooled element so element i shows data index newFirstIndex + i.
	/// </summary>
	private void OnRecyclingListBoxScrolled(int newFirstIndex)
	{
        for (int i = 0; i < _listSmartElements.Count; i++)
        {
            int index = i + newFirstIndex;

            //Setup the elements for this new range of indices.
            if(index >= DataSourceSize)
            {
                // Stops at the first index past the data; elements after it keep their old data.
                this.LogError("When setting up entries for an iGUIRecyclingListBox, we encountered an invalid index " + index + ".  Index of top entry is " + newFirstIndex);
                return;
            }
            T monoElements = _listSmartElements[i];
            SetupElementsAtIndex(monoElements, index);
        }

        // Call a callback to let the caller know we scrolled
        if (_onRecyclingListScrolled != null)
        {
            _onRecyclingListScrolled(newFirstIndex, _listSmartElements);
        }
    }
}
