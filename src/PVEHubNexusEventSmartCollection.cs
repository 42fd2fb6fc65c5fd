/*
 * Keeps the hub popup's list of pooled nexus event tiles matched to a set of events. Tiles are
 * taken from the popup's pool and returned to it. Each tile is wired to forward clicks and unlock
 * requests to this object's events. After every change the list is re-sorted, the tiles are
 * renamed by position, and the popup is told the count changed. SetContext must run before any
 * set, add, remove or clear, because tile creation and release go through the stored popup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PVEHubNexusEventSmartCollection
{
	[Inject]
	private Domain _domain;

	private const string NEXUS_EVENT_NAME_PATTERN = "{0}-ui.PVEHubNexusEventSmart";

	/// <summary>
	/// The order of this list is the display order kept by SortElements. The width and margin
	/// properties read only from the first tile.
	/// </summary>
	private List<PVEHubNexusEventSmartElements> _nexusEventSmartElements = new List<PVEHubNexusEventSmartElements>();

	private PVEHubPopupView _context;

	public event Action<NexusMapEventDO> NexusEventClicked;

	public event Action<NexusMapEventDO> OnUnlockNexusEvent;

	public void SetContext(PVEHubPopupView context)
	{
		// Replaces the injected Domain with one fetched from the injector.
		_domain = Injector.Instance.Get<Domain>(null);
		_context = context;
	}

	public float SmartObjectAbsWidth
	{
		get
		{
			if (NumberOfItems == 0)
			{
				return 0f;
			}
			return _nexusEventSmartElements[0].AbsoluteWidth;
		}
	}

	public float SmartObjectRelWidth
	{
		get
		{
			if (NumberOfItems == 0)
			{
				return 0f;
			}
			return _nexusEventSmartElements[0].RelativeWidth;
		}
	}

	public RectOffset SmartObjectMargin
	{
		get
		{
			if (NumberOfItems == 0)
			{
				return new RectOffset();
			}
			return _nexusEventSmartElements[0].Margin;
		}
	}

	public int NumberOfItems
	{
		get
		{
			if (_nexusEventSmartElements == null)
			{
				return 0;
			}
			return _nexusEventSmartElements.Count;
		}
	}

	/// <summary>
	/// Returns all existing tiles to the pool first, then creates the new ones, and sorts once at
	/// the end rather than after each event.
	/// </summary>
	public void SetNexusEvents(IEnumerable<NexusMapEventDO> nexusEvents)
	{
		Clear();
		foreach (NexusMapEventDO nexusEvent in nexusEvents)
		{
			CreateNewSmartElement(nexusEvent);
		}
		SortElements();
	}

	/// <summary>
	/// Committed events sort before uncommitted ones, and within the same state shorter
	/// TimeRemaining comes first. For example, an uncommitted event with 100 seconds left follows a
	/// committed one with 5000 seconds left.
	/// </summary>
	private static int SortNexusEvents(PVEHubNexusEventSmartElements lhs, PVEHubNexusEventSmartElements rhs)
	{
		NexusMapEventDO lhsEvent = lhs.CurrentNexusEvent;
		NexusMapEventDO rhsEvent = rhs.CurrentNexusEvent;
		bool lhsCommitted = lhsEvent.IsCommitted();
		int commitmentOrder = (lhsCommitted == rhsEvent.IsCommitted()) ? 0 : (lhsCommitted ? -1 : 1);
		return (commitmentOrder != 0) ? commitmentOrder : lhsEvent.TimeRemaining.CompareTo(rhsEvent.TimeRemaining);
	}

	public void AddNexusEvent(NexusMapEventDO nexusEvent)
	{
		// An event already shown, matched by Id, is ignored, so adding it twice creates no second
		// tile.
		if (!(FindNexusEventSmartElement(nexusEvent) != null))
		{
			CreateNewSmartElement(nexusEvent);
			SortElements();
		}
	}

	private void CreateNewSmartElement(NexusMapEventDO nexusEvent)
	{
		PVEHubNexusEventSmartElements nexusEventSmartFromPool = _context.GetNexusEventSmartFromPool();
		nexusEventSmartFromPool.SetData(nexusEvent);
		nexusEventSmartFromPool.EnterClicked = HandleNexusEventClicked;
		nexusEventSmartFromPool.OnUnlockEvent = HandleUnlockNexusEvent;
		_nexusEventSmartElements.Add(nexusEventSmartFromPool);
	}

	public void RemoveNexusEvent(NexusMapEventDO nexusEvent)
	{
		PVEHubNexusEventSmartElements pVEHubNexusEventSmartElements = FindNexusEventSmartElement(nexusEvent);
		if (!(pVEHubNexusEventSmartElements == null))
		{
			// Only the enter-click handler is cleared before pooling. CreateNewSmartElement
			// reassigns both handlers when a tile is handed out again.
			pVEHubNexusEventSmartElements.EnterClicked = null;
			_context.ReleaseSmartElementToPool(pVEHubNexusEventSmartElements);
			_nexusEventSmartElements.Remove(pVEHubNexusEventSmartElements);
			SortElements();
		}
	}

	private void HandleNexusEventClicked(NexusMapEventDO nexusEvent)
	{
		if (this.NexusEventClicked != null)
		{
			this.NexusEventClicked(nexusEvent);
		}
	}

	private void HandleUnlockNexusEvent(NexusMapEventDO nexusEvent)
	{
		if (this.OnUnlockNexusEvent != null)
		{
			this.OnUnlockNexusEvent(nexusEvent);
		}
	}

	private PVEHubNexusEventSmartElements FindNexusEventSmartElement(NexusMapEventDO nexusEvent)
	{
		if (nexusEvent == null)
		{
			return null;
		}
		foreach (PVEHubNexusEventSmartElements nexusEventSmartElement in _nexusEventSmartElements)
		{
			// Tiles with no current event never match.
			if (nexusEventSmartElement.CurrentNexusEvent != null && nexusEventSmartElement.CurrentNexusEvent.Id == nexusEvent.Id)
			{
				return nexusEventSmartElement;
			}
		}
		return null;
	}

	public void Clear()
	{
		foreach (PVEHubNexusEventSmartElements nexusEventSmartElement in _nexusEventSmartElements)
		{
			nexusEventSmartElement.EnterClicked = null;
			_context.ReleaseSmartElementToPool(nexusEventSmartElement);
		}
		_nexusEventSmartElements.Clear();
	}

	private void SortElements()
	{
		_nexusEventSmartElements.Sort(SortNexusEvents);
		for (int i = 0; i < _nexusEventSmartElements.Count; i++)
		{
			// Names follow sorted position; for example, the third tile becomes
			// "2-ui.PVEHubNexusEventSmart".
			_nexusEventSmartElements[i].name = string.Format("{0}-ui.PVEHubNexusEventSmart", i);
		}
		_context.OnNumberOfItemsChanged();
	}

	public bool IsCommittedToAnEvent()
	{
		return _domain.NexusMapEventCollection.IsCommittedToAnything();
	}

	public void RefreshEvent(string eventId)
	{
		NexusMapEventDO data = _domain.NexusMapEventCollection.FindNexusMapEvent(eventId);
		// Finds the tile by EventId and reloads it with fresh domain data. No re-sort happens, so
		// a change in commitment or time does not affect order until the next set, add or remove.
		PVEHubNexusEventSmartElements pVEHubNexusEventSmartElements = _nexusEventSmartElements.Find((PVEHubNexusEventSmartElements x) => x.EventId.Equals(eventId));
		pVEHubNexusEventSmartElements.SetData(data);
	}
}
