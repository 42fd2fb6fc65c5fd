/*
 * Holds one telemetry event, a type plus up to three key/value pairs with a session id and step,
 * and converts it to and from JSON for LogEventCache. The constructor stamps the UTC creation
 * time. encodeToJSON writes no date, so an event rebuilt by decodeFromJSON carries the time it was
 * constructed, not the time it was first logged.
 */
using System;
using System.Text;
using SimpleJSON;

namespace Rest
{
    public class LogEvent
    {
        public int type;
        public string key1;
        public string value1;
        public string key2;
        public string value2;
        public string key3;
        public string value3;
        public DateTime date;
        public string sessionID;
        public int stepInSession;
        
        public LogEvent(int eventType, string eventKey1 = null, string eventValue1 = null, string eventKey2 = null, string eventValue2 = null, string eventKey3 = null, string eventValue3 = null)
        {
            type = eventType;
            key1 = eventKey1;
            value1 = eventValue1;
            key2 = eventKey2;
            value2 = eventValue2;
            key3 = eventKey3;
            value3 = eventValue3;
            date = DateTime.UtcNow;
        }
        
        public JSONNode encodeToJSON()
        {
            JSONObject json = new JSONObject();
            // Type and step are written as JSON strings; decodeFromJSON reads them back through
            // GetInt.
            json.Put("eventType", type.ToString());
            json.Put("session", sessionID);
            json.Put("step", stepInSession.ToString());

            // A pair is written only when its key is non-null. decodeFromJSON restores a pair only
            // when its key tag is present, so missing pairs keep their current values, which are
            // null on a fresh event.
            if (key1 != null)
            {
                json.Put("eventKeyType01", key1);
                json.Put("eventValue01", value1);
            }
            if (key2 != null)
            {
                json.Put("eventKeyType02", key2);
                json.Put("eventValue02", value2);
            }
            if (key3 != null)
            {
                json.Put("eventKeyType03", key3);
                json.Put("eventValue03", value3);
            }
            
            return json.asJSONNode();
        }
        
        public LogEvent decodeFromJSON(JSONObject json)
        {
            type = json.GetInt("eventType");
            sessionID = json.GetString("session");
            stepInSession = json.GetInt("step");

            if (json.Contains("eventKeyType01"))
            {
                key1 = json.GetString("eventKeyType01");
                value1 = json.GetString("eventValue01");
            }
            if (json.Contains("eventKeyType02"))
            {
                key2 = json.GetString("eventKeyType02");
                value2 = json.GetString("eventValue02");
            }
            if (json.Contains("eventKeyType03"))
            {
                key3 = json.GetString("eventKeyType03");
                value3 = json.GetString("eventValue03");
            }
            
            // Returns the same instance so the call can be chained after construction.
            return this;
        }
    }
}
