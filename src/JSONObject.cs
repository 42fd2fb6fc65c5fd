/*
 * Wraps a SimpleJSON node behind a small put/get API used by log events and the event cache. Each
 * constructor only sets the single _node field. Put overloads turn C# values into SimpleJSON nodes
 * and add them under a key, and the getters read a key back through SimpleJSON's conversions.
 */
using System;
using SimpleJSON;

public class JSONObject : ILoggable
{

    private JSONNode _node;

    public JSONObject()
    {
        _node = new SimpleJSON.JSONObject();
    }

    /// <summary>
    /// Shares the other wrapper's node rather than copying it, so a Put through either wrapper is
    /// seen by both.
    /// </summary>
    public JSONObject(JSONObject obj)
    {
        _node = obj._node;
    }

    public JSONObject(JSONNode node)
    {
        _node = node;
    }

    /// <summary>
    /// Malformed text does not throw to the caller: the parse exception is logged and the wrapper
    /// starts as an empty object.
    /// </summary>
    public JSONObject(string jsonResponse)
    {
        try
        {
            _node = JSONNode.Parse(jsonResponse);
        }
        catch (Exception e)
        {
            this.LogWarning("Exception during JSON parsing: " + e);
            _node = new SimpleJSON.JSONObject();
        }
    }
    
    public JSONNode asJSONNode()
    {
        return _node;
    }

    public void Put(string key, int val)
    {
        JSONNode value = new JSONNumber((double)val);
        _node.Add(key, value);
    }

    public void Put(string key, float val)
    {
        JSONNode value = new JSONNumber((double)val);
        _node.Add(key, value);
    }
    
    public void Put(string key, string val)
    {
        JSONNode value = new JSONString(val);
        _node.Add(key, value);
    }

    public void Put(string key, bool val)
    {
        JSONNode value = new JSONBool(val);
        _node.Add(key, value);
    }

    public void Put(string key, double val)
    {
        JSONNode value = new JSONNumber(val);
        _node.Add(key, value);
    }

    public void Put(string key, JSONArray array)
    {
        _node.Add(key, array);
    }

    public JSONArray GetJSONArray(string key)
    {
        return _node[key].AsArray;
    }

    public string GetString(string key)
    {
        return _node[key].Value;
    }

    public int GetInt(string key)
    {
        return _node[key].AsInt;
    }

    public override string ToString()
    {
        return _node.ToString();
    }

    public bool Contains(string key)
    {
        return _node.Contains(key);
    }
}
