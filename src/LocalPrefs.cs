/*
 * Wraps Unity's PlayerPrefs in two key spaces: shared methods use the key as given, while player
 * methods route it through PlayerKey, which adds the player id once one is set. Bools are stored
 * as ints, and longs and enums as text, since PlayerPrefs keeps only ints, floats and strings.
 * SetInt, SetBool, SetLong and SetEnum never write to disk themselves; their values stay in memory
 * until something calls Save.
 */
using System;
using UnityEngine;

/// <summary>
/// The game's saved preferences, kept in PlayerPrefs. "Shared" keys belong to the device; the
/// others belong to the signed-in player (their keys are prefixed with the player's id once
/// SetPlayerId has been called). A set or delete with saveToDisk writes the prefs out at once.
/// </summary>
public class LocalPrefs : ILoggable
{
    private const string PLAYER_KEY_SEPARATOR = "_";

    /// <summary>
    /// Empty until SetPlayerId runs, and while empty the player methods read and write the bare
    /// key, the same slot a shared method with that key uses.
    /// </summary>
    private string _playerId = string.Empty;

    public static LocalPrefs Instance
    {
        get { return Injector.Instance.Get<LocalPrefs>(); }
    }

    public void SetPlayerId(string playerId)
    {
        _playerId = playerId ?? string.Empty;
    }

    private string PlayerKey(string key)
    {
        // With player id "42", the key "Coins" becomes "42_Coins", so each player on the device
        // keeps separate values.
        return string.IsNullOrEmpty(_playerId) ? key : _playerId + PLAYER_KEY_SEPARATOR + key;
    }

    private static void SaveIf(bool saveToDisk)
    {
        if (saveToDisk)
        {
            PlayerPrefs.Save();
        }
    }

    public void Save()
    {
        PlayerPrefs.Save();
    }

    public void DeleteAll()
    {
        // Clears every key, both the shared ones and those of every player, then writes the empty
        // prefs to disk straight away.
        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();
    }

    #region shared (device) keys
    public bool HasSharedKey(string key)
    {
        return PlayerPrefs.HasKey(key);
    }

    public void DeleteSharedKey(string key, bool saveToDisk = false)
    {
        PlayerPrefs.DeleteKey(key);
        SaveIf(saveToDisk);
    }

    public string GetSharedString(string key, string defaultValue = "")
    {
        return PlayerPrefs.GetString(key, defaultValue);
    }

    public void SetSharedString(string key, string value, bool saveToDisk = false)
    {
        PlayerPrefs.SetString(key, value);
        SaveIf(saveToDisk);
    }

    public int GetSharedInt(string key, int defaultValue = 0)
    {
        return PlayerPrefs.GetInt(key, defaultValue);
    }

    public void SetSharedInt(string key, int value, bool saveToDisk = false)
    {
        PlayerPrefs.SetInt(key, value);
        SaveIf(saveToDisk);
    }

    public bool GetSharedBool(string key, bool defaultValue = false)
    {
        // Stored as 0 or 1 by SetSharedBool; any nonzero int reads as true, and a missing key
        // gives defaultValue.
        return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0;
    }

    public void SetSharedBool(string key, bool value, bool saveToDisk = false)
    {
        SetSharedInt(key, value ? 1 : 0, saveToDisk);
    }

    public void SetSharedLong(string key, long value, bool saveToDisk = false)
    {
        // Kept as decimal text, so the value reads back through GetSharedString.
        SetSharedString(key, value.ToString(), saveToDisk);
    }
    #endregion

    #region player keys
    public bool HasKey(string key)
    {
        return PlayerPrefs.HasKey(PlayerKey(key));
    }

    public string GetString(string key, string defaultValue = "")
    {
        return PlayerPrefs.GetString(PlayerKey(key), defaultValue);
    }

    public void SetString(string key, string value, bool flush = false)
    {
        PlayerPrefs.SetString(PlayerKey(key), value);
        SaveIf(flush);
    }

    public int GetInt(string key, int defaultValue = 0)
    {
        return PlayerPrefs.GetInt(PlayerKey(key), defaultValue);
    }

    public void SetInt(string key, int value, bool reportToSynergy = false)
    {
        PlayerPrefs.SetInt(PlayerKey(key), value);
    }

    public bool GetBool(string key, bool defaultValue = false)
    {
        return GetInt(key, defaultValue ? 1 : 0) != 0;
    }

    public void SetBool(string key, bool value, bool reportToSynergy = false)
    {
        SetInt(key, value ? 1 : 0, reportToSynergy);
    }

    public long GetLong(string key, long defaultValue = 0)
    {
        long value;
        // A missing key yields the empty string, which fails to parse and returns defaultValue, as
        // does any text that is not a whole number in long's range.
        return long.TryParse(GetString(key, string.Empty), out value) ? value : defaultValue;
    }

    public void SetLong(string key, long value, bool reportToSynergy = false)
    {
        SetString(key, value.ToString());
    }

    public T GetEnum<T>(string key, T defaultValue) where T : struct
    {
        T value;
        // Reads back the enum name that SetEnum wrote through ToString; an empty value, or a name
        // the enum no longer has, gives defaultValue.
        return Enum.TryParse(GetString(key, string.Empty), out value) ? value : defaultValue;
    }

    public void SetEnum<T>(string key, T value, bool reportToSynergy = false) where T : struct
    {
        SetString(key, value.ToString());
    }
    #endregion
}
