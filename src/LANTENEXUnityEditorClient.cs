using System;
using UnityEngine;

public class LANTENEXUnityEditorClient: EASPClient
{
    private const string EDITOR_SYNERGY_ID_PREFS_KEY = "LANTENEXUnityEditorClient_FakeSynergyID"; // synergy id to use when running in the Unity Editor
    private const string EDITOR_DEVICE_ID_PREFS_KEY = "LANTENEXUnityEditorClient_FakeDeviceID"; // device id to use when running in the Unity Editor

    string EASPClient.GetSynergyID ()
    {
        return GetOrSetGUID(EDITOR_SYNERGY_ID_PREFS_KEY);
    }
    
    string EASPClient.GetEADeviceID() 
    {
        return GetOrSetGUID(EDITOR_DEVICE_ID_PREFS_KEY);
    }
    
    string EASPClient.GetSellID ()
    {
        return string.Empty;
    }
    
    /// <summary>
    /// Returns the id stored under prefKey, creating and persisting a new GUID on first use so
    /// later editor runs reuse the same id. An empty stored string is treated as absent and
    /// replaced.
    /// </summary>
    private string GetOrSetGUID(string prefKey)
    {
        string id = PlayerPrefs.GetString(prefKey);
        if (string.IsNullOrEmpty(id))
        {
            id = Guid.NewGuid().ToString();
            // The new id is written back immediately, so every later call with the same key
            // returns this value.
            PlayerPrefs.SetString(prefKey, id);
        }
        return id;
    }
}
