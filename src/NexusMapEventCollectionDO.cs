/*
 * Indexes Nexus events by ID; Populate rebuilds this index wholesale. Across all events, the class
 * reports which are active, which maps look committed, which events have expired and which have a
 * map awaiting revive, and the sort helpers order results by event end time. It also stores in
 * local preferences, as a JSON array of event IDs, the expired events the player has already seen.
 * Reading that list drops IDs that no longer match an expired commitment and writes the trimmed
 * list back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Protos;
using JsonFx.Json;

public class NexusMapEventCollectionDO : DomainObject
{
    private const string ALREADY_SEEN_EXPIRED_EVENT_IDS_KEY = "ALREADY_SEEN_EXPIRED_EVENT_IDS";
    private const string ALREADY_SEEN_REVIVE_MAP_IDS_KEY = "ALREADY_SEEN_REVIVE_MAP_IDS";
    [Inject] LocalPrefs _localPrefs;

    Dictionary<string, NexusMapEventDO> _nexusMaps = new Dictionary<string, NexusMapEventDO>();
    int _potionMaxCap = 0;

    public NexusMapEventCollectionDO()
    {
        // Preferences are fetched in the constructor, so the stored-ID methods can use them right
        // after construction.
        _localPrefs = Injector.Instance.Get<LocalPrefs>();
    }

    public int PotionMaxCap
    {
        get { return _potionMaxCap; }

        set
        {
            _potionMaxCap = value;
            Change();
        }
    }

    public void Populate(IEnumerable<NexusMapEvent> mapProtos, MapDefinitionCollectionDO maps, DeviceInfoDO deviceInfo)
    {
        // A fresh dictionary replaces the old one, so events absent from the new protos are
        // dropped, and a duplicate ID keeps the last event.
        _nexusMaps = new Dictionary<string, NexusMapEventDO>();
        foreach (NexusMapEvent nexusMapEvent in mapProtos)
            _nexusMaps[nexusMapEvent.Id] = new NexusMapEventDO(nexusMapEvent, maps, deviceInfo);
    }

    //called from BattleScene to know what energy source to use
    public bool HasActiveNexusEvents()
    {
        foreach (NexusMapEventDO nexusMapEvent in _nexusMaps.Values)
        {
            if (nexusMapEvent.CurrentlyActive)
                return true;
        }
        return false;
    }

    public IEnumerable<NexusMapEventDO> FindActiveNexusMapEvents()
    {
        List<NexusMapEventDO> _activeEvents = new List<NexusMapEventDO>();
        foreach (NexusMapEventDO nexusMapEvent in _nexusMaps.Values)
        {
            if (nexusMapEvent.CurrentlyActive)
                _activeEvents.Add(nexusMapEvent);
        }

        return _activeEvents;
    }

    public NexusMapEventDO FindNexusMapEvent(string nexusMapId)
    {
        NexusMapEventDO map = null;
        _nexusMaps.TryGetValue(nexusMapId, out map);
        return map;
    }

    public NexusMapDO FindNexusMap(string nexusMapEventId, string nexusMapId)
    {
        NexusMapDO map = null;
        var mapEvent = FindNexusMapEvent(nexusMapEventId);
        if (mapEvent != null)
        {
            map = mapEvent.FindNexusMap(nexusMapId);
        }
        return map;
    }

    public NexusMapDO FindNexusMap(string nexusMapId)
    {
        NexusMapDO map = null;
        foreach (NexusMapEventDO mapEvent in _nexusMaps.Values)
        {
            // Returns the first match in dictionary enumeration order, or null if no event holds
            // the map.
            map = mapEvent.FindNexusMap(nexusMapId);
            if (map != null)
            {
                break;
            }
        }
        return map;
    }

    public bool IsCommittedToAnything()
    {
        foreach (NexusMapEventDO nexusMapEvent in _nexusMaps.Values)
        {
            foreach (NexusMapDO nexusMap in nexusMapEvent.Maps)
            {
                if (nexusMap.ShouldAppearAsCommitted())
                    return true;
            }
        }
        return false;
    }

    public List<NexusMapDO> GetCommittedMaps()
    {
        List<NexusMapDO> returnList = new List<NexusMapDO>();

        foreach (NexusMapEventDO nexusMapEvent in _nexusMaps.Values)
        {
            foreach (NexusMapDO nexusMap in nexusMapEvent.Maps)
            {
                if (nexusMap.ShouldAppearAsCommitted())
                    returnList.Add(nexusMap);
            }
        }        
        return returnList;
    }

    public NexusMapDO GetCurrentCommittedMap()
    {
        List<NexusMapDO> returnList = GetCommittedMaps();
        if (returnList.Count > 0)
            return returnList[0];
        return null;
    }

    public List<NexusMapEventDO> GetCommittedNexusEventsSortedByEndTime()
    {
        List<NexusMapDO> allCommittedMaps = GetCommittedMaps();
        List<NexusMapEventDO> allNexuseMapsEvents = new List<NexusMapEventDO>();

        foreach (NexusMapDO map in allCommittedMaps)
        {
            NexusMapEventDO parentNexusMap = map.NexusEvent;
            // Each parent event is listed once, even when several of its maps are committed.
            if (!allNexuseMapsEvents.Contains(parentNexusMap))
                allNexuseMapsEvents.Add(parentNexusMap);
        }

        return SortByEndTime(allNexuseMapsEvents);
    }

    public List<NexusMapEventDO> GetExpiredEventsSortedByEndTime()
    {
        List<NexusMapEventDO> expiredMapEvents = new List<NexusMapEventDO>();
        foreach (NexusMapEventDO map in _nexusMaps.Values)
        {
            if (!map.IsActiveAndUnlocked)
                expiredMapEvents.Add(map);
        }
        // The sort works in place, so ignoring its return value loses nothing.
        SortByEndTime(expiredMapEvents);
        
        return expiredMapEvents;
    }

    public List<NexusMapDO> GetPendingReviveMapsSortedByEndTime()
    {
        List<NexusMapDO> pendingNodes = new List<NexusMapDO>();
        foreach (NexusMapEventDO map in _nexusMaps.Values)
        {
            if (map.HasPendingRevive())
                pendingNodes.Add(map.GetReviveMap());
        }

        SortByEndTime(pendingNodes);

        return pendingNodes;
    }

    List<NexusMapEventDO> SortByEndTime(List<NexusMapEventDO> events)
    {
        events.Sort((lhs, rhs) => lhs.EndTime.CompareTo(rhs.EndTime));
        return events;
    }

    List<NexusMapDO> SortByEndTime(List<NexusMapDO> maps)
    {
        // Maps in events that end at the same time are ordered by their own SortOrder.
        maps.Sort((lhs, rhs) => { int result = lhs.NexusEvent.EndTime.CompareTo(rhs.NexusEvent.EndTime);  return result == 0 ? lhs.SortOrder.CompareTo(rhs.SortOrder) : result; });
        return maps;
    }

    public IEnumerable<NexusMapEventDO> NexusEvents {
        get {
            return _nexusMaps.Values;
        }
    }

    public List<NexusMapEventDO> GetAlreadySeenExpiredEvents()
    {
        List<NexusMapEventDO> result = new List<NexusMapEventDO> ();
        // Without the key, an empty list is returned and nothing is written.
        if (_localPrefs.HasKey(ALREADY_SEEN_EXPIRED_EVENT_IDS_KEY))
        {
            string[] storedIDs = JsonReader.Deserialize<string[]>(_localPrefs.GetString(ALREADY_SEEN_EXPIRED_EVENT_IDS_KEY, string.Empty));
            foreach (string id in storedIDs)
            {
                NexusMapEventDO nexusEvent = FindNexusMapEvent(id);
                // Stored IDs whose event is gone or no longer has an expired commitment are
                // dropped.
                if (nexusEvent != null && nexusEvent.HasExpiredCommitment())
                    result.Add(nexusEvent);
            }
            //keep the stored list in sync with the events that still exist
            if (storedIDs.Length != result.Count)
                SetAlreadySeenExpiredEvents(result);
        }
        return result;
    }

    public void SetAlreadySeenExpiredEvents(List<NexusMapEventDO> events)
    {
        List<string> ids = new List<string>();
        
        if (events != null)
            events.ForEach(delegate(NexusMapEventDO nexusEvent) { ids.Add(nexusEvent.Id); });
        
        // Written as a JSON array of event IDs; a null list stores an empty array.
        _localPrefs.SetString(ALREADY_SEEN_EXPIRED_EVENT_IDS_KEY, JsonWriter.Serialize(ids));
    }

}
