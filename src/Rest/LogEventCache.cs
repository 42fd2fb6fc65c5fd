/*
 * Buffers LogEvents in memory for sending in bundles and keeps unsent ones across runs in
 * LocalPrefs. AddEvent appends to _cachedEvents, and GetBundleOfEventsForSending moves that list
 * into _processedEvents. ClearProcessedEvents then either drops the bundle or puts it back in
 * front. Only one bundle is pending at a time, and IsReadyToSendBundleOfEvents stays false while
 * it is. The constructor loads the stored copy and deletes it; Deinitialize writes everything
 * unsent back.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;

namespace Rest
{
    public class LogEventCache : ILoggable
    {
        private const int VERSION_OF_CACHE = 1;
        private const string VERSION_OF_CACHE_STORAGE_TAG   = "VersionOfCache";
        private const string NUMBER_OF_EVENTS_TAG           = "NumberOfCachedLogEvents";
        private const string ARRAY_OF_EVENTS_TAG            = "ArrayOfCachedLogEvents";
        private const string STORAGE_POSTFIX_TAG            = "_tempStorage";
        
        public static readonly int TRESHOLD_NUMBER_OF_EVENTS_FOR_SENDING = 1;
        
        private List<LogEvent> _cachedEvents;
        private List<LogEvent> _processedEvents;
        private int _maximumNumberOfCachedEvents;
        private string _cacheName;
        
        [Inject]
        private LocalPrefs _localPrefs;
        
        public LogEventCache(string cacheName, int maximumNumberOfCachedEvents = 1000)
        {
            _cacheName = cacheName;
            _cachedEvents = Load();
            _processedEvents = null;
            _maximumNumberOfCachedEvents = maximumNumberOfCachedEvents;
        }
        
        /// <summary>
        /// Putting any pending bundle back before Save keeps events that were handed out but not
        /// confirmed. Afterwards both lists are null, so AddEvent ignores new events.
        /// </summary>
        public void Deinitialize()
        {
            ClearProcessedEvents(false);
            Save();
            _cachedEvents = null;
            _processedEvents = null;
        }
        
        public void AddEvent(LogEvent logEvent)
        {
            if (_cachedEvents != null)
            {
                // At the cap the list is thrown away and replaced by a single restriction-marker
                // event, and the incoming event is dropped. With the default of 1000, the 1001st
                // call leaves one event.
                if (_cachedEvents.Count < _maximumNumberOfCachedEvents)
                {
                    _cachedEvents.Add(logEvent);
                }
                else
                {
                    _cachedEvents = new List<LogEvent>();
                    _cachedEvents.Add(new LogEvent((int)SynergyLogEventType.NUMBER_OF_LOGGED_EVENTS_IS_RESTRICTED));
                }
            }
        }
        
        public bool IsReadyToSendBundleOfEvents()
        {
            // With a threshold of 1, a single cached event is enough, as long as no bundle is
            // pending.
            return _processedEvents == null && _cachedEvents != null && _cachedEvents.Count >= TRESHOLD_NUMBER_OF_EVENTS_FOR_SENDING;
        }

        public List<LogEvent> GetBundleOfEventsForSending()
        {
            // Repeated calls before ClearProcessedEvents return the same bundle instead of taking
            // newer events.
            if (_processedEvents == null)
            {
                _processedEvents = _cachedEvents;
                _cachedEvents = new List<LogEvent>();
            }

            return _processedEvents;
        }
        
        public void ClearProcessedEvents(bool success)
        {
            if (success)
            {
                _processedEvents = null;
            }
            else
            {
                if (_processedEvents != null)
                {
                    // Older unsent events go first, so a retried bundle stays ahead of events
                    // added while it was pending. With no pending bundle, a failure changes
                    // nothing.
                    _processedEvents.AddRange(_cachedEvents);
                    _cachedEvents = _processedEvents;
                    _processedEvents = null;
                }
            }
        }
        
        private List<LogEvent> Load()
        {
            List<LogEvent> loadedEvents = new List<LogEvent>();
            try
            {
                // If injection has not set _localPrefs, it is fetched from the Injector.
                if (_localPrefs == null)
                {
                    _localPrefs = Injector.Instance.Get<LocalPrefs>();
                }
                string serializedCache = _localPrefs.GetSharedString(_cacheName + STORAGE_POSTFIX_TAG, string.Empty);
                if (!string.IsNullOrEmpty(serializedCache))
                {
                    JSONObject jsonCache = new JSONObject(serializedCache);
                    // Only storage of version 1 is read. Any other version yields an empty list,
                    // and its stored copy is still deleted below.
                    if (jsonCache.GetInt(VERSION_OF_CACHE_STORAGE_TAG) == VERSION_OF_CACHE)
                    {
                        this.Log("Restore unsent logEvents: N=" + jsonCache.GetInt(NUMBER_OF_EVENTS_TAG) + " Content=" + serializedCache);
                        JSONArray jsonCachedEvents = jsonCache.GetJSONArray(ARRAY_OF_EVENTS_TAG);
                        foreach (JSONNode tmp in jsonCachedEvents)
                        {
                            LogEvent curEvent = new LogEvent(0);
                            JSONObject jsonLogEvent = new JSONObject(tmp);
                            curEvent.decodeFromJSON(jsonLogEvent);
                            loadedEvents.Add(curEvent);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                this.LogWarning("Problem to restore unsent logEvents: " + e);
                loadedEvents = new List<LogEvent>();
            }
            
            // The stored copy is deleted whether loading worked or not, so restored events live
            // only in memory until Save writes them again.
            _localPrefs.DeleteSharedKey(_cacheName + STORAGE_POSTFIX_TAG);
            return loadedEvents;
        }
        
        private void Save()
        {
            // Deleting first means an empty cache leaves no stored copy behind.
            _localPrefs.DeleteSharedKey(_cacheName + STORAGE_POSTFIX_TAG);
            if (_cachedEvents != null && _cachedEvents.Count > 0)
            {
                JSONObject jsonStorage = new JSONObject();
                jsonStorage.Put(VERSION_OF_CACHE_STORAGE_TAG, VERSION_OF_CACHE);
                jsonStorage.Put(NUMBER_OF_EVENTS_TAG, _cachedEvents.Count);
                
                JSONArray eventsStoage = new JSONArray();
                foreach (LogEvent tmp in _cachedEvents)
                {
                    eventsStoage.Add(string.Empty, tmp.encodeToJSON());
                }
                jsonStorage.Put(ARRAY_OF_EVENTS_TAG, eventsStoage);
                string serializedCache = jsonStorage.ToString();
                
                this.Log("Store unsent logEvents: N=" + _cachedEvents.Count + " Content=" + serializedCache);
                _localPrefs.SetSharedString(_cacheName + STORAGE_POSTFIX_TAG, serializedCache);
                _localPrefs.Save();
            }
        }
    }
}
