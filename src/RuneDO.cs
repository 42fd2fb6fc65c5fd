/*
 * Represents one rune instance: its UUID, definition id, activation expiry time and inventory
 * expiry time, with every setter calling Change() after storing the value. Setting DefinitionId
 * looks up the matching RuneDefinitionDO in the domain's rune definitions, and the buff, icon,
 * prefab and rarity properties read through that definition. Time-based properties compare the
 * stored expiry times against the domain's server-adjusted current time, and an ExpireTime of 0
 * marks a rune that has not been activated.
 */
using System.Collections.Generic;

using UnityEngine;

public class RuneDO
    : DomainObject,
    IRuneDO
{
    // Rarity number of mythic runes; prestige runes are one above.
    public const int MYTHIC_RARITY = (int)RarityEnum.Mythic;

    #region member data fields

    private string _UUID;
    private string _DefinitionId;
    private RuneDefinitionDO _runeDef;
    private long _ExpireTime;
    private long _InventoryExpireTime;
    /// <summary>
    /// Starts as an empty array so TopIcons yields an empty sequence rather than null.
    /// </summary>
    private string[] _topIcons = new string[0];
    #endregion
    #region ctor
    public RuneDO()
    {
    }
    #endregion
    #region public member properties

    // The rune screen state names the UUID Id.
    public string Id
    {
        get { return _UUID; }
    }

    public string UUID
    {
        get
        {
            return _UUID;
        }
        set
        {
            _UUID = value;
            Change();
        }
    }

    public string DefinitionId
    {
        get
        {
            return _DefinitionId;
        }
        set
        {
            _DefinitionId = value;
            // _domain is inherited from DomainObject; when it is null, the shared Domain from the
            // Injector is used.
            var domain = _domain ?? Injector.Instance.Get<Domain>();

            // On a miss, TryGetValue leaves _runeDef null, replacing any earlier definition; a
            // null id throws ArgumentNullException.
            domain.RuneDefinitions.RuneDefinitions.TryGetValue(
                _DefinitionId,
                out _runeDef
            );

            // The id is still stored and Change() still runs; the only effect of a miss is an
            // error logged in debug builds.
            if (_runeDef == null)
            {
                InvalidRuneDefId();
            }

            Change();
        }
    }

    private void InvalidRuneDefId()
    {
        if (Debug.isDebugBuild)
        {
            Debug.LogError("Invalid rune def ID " + _DefinitionId);
        }
    }

    public RuneDefinitionDO RuneDef
    {
        get
        {
            return _runeDef;
        }
        // no setter
    }

    public long ExpireTime
    {
        get
        {
            return _ExpireTime;
        }
        set
        {
            _ExpireTime = value;
            Change();
        }
    }

    private long CurrentRuneTimeStamp()
    {
        return (_domain ?? Injector.Instance.Get<Domain>()).DeviceInfo.ServerAdjustedCurrentTime;
    }

    #endregion

    #region public methods of IRuneDO
    /// <summary>
    /// These read _runeDef directly, so they throw NullReferenceException until DefinitionId names
    /// a known definition.
    /// </summary>
    public int Duration
    {
        get { return _runeDef.Duration; }
    }


    public string BuffType
    {
        get { return _runeDef.BuffType; }
    }

    public IEnumerable<string> TopIcons
    {
        get { return _topIcons; }
    }

    public string BuffValueFormatted
    {
        get { return _runeDef.BuffValueFormatted; }
    }

    public int BuffValue
    {
        get { return _runeDef.BuffValue; }
    }

    public string Icon
    {
        get { return _runeDef.Icon; }
    }

    public string BuffTypeIcon
    {
        get { return _runeDef.BuffTypeIcon; }
    }

    public string Prefab
    {
        get { return _runeDef.Prefab; }
    }

    public int Rarity
    {
        get { return _runeDef.Rarity; }
    }

    /// <summary>
    /// Negative once ExpireTime has passed.
    /// </summary>
    public long RemainingSeconds
    {
        get { return ExpireTime - CurrentRuneTimeStamp(); }
    }

    public long RemainingSecondsInInventory
    {
        get { return _InventoryExpireTime - CurrentRuneTimeStamp(); }
    }

    public string RemainingTime
    {
        get
        {
            long seconds = RemainingSeconds;
            int m = (int) (seconds % 60);
            int h = (int) ((seconds / 60) % 60);
            int d = (int) ((seconds / 60 / 60) % 60);
            return string.Format("{0:00}:{1:00}:{2:00}", d, h, m);
        }
    }

    /// <summary>
    /// Only activated runes can expire: at current time 1000, ExpireTime 900 gives true and
    /// ExpireTime 0 gives false.
    /// </summary>
    public bool IsExpired
    {
        get
        {
            return HasBeenActivated && ExpireTime < CurrentRuneTimeStamp();
        }
    }

    /// <summary>
    /// Only unactivated runes (ExpireTime exactly 0) can expire from inventory: InventoryExpireTime
    /// 900 at current time 1000 gives true.
    /// </summary>
    public bool HasExpiredFromInventory
    {
        get
        {
            return (ExpireTime == 0 && _InventoryExpireTime < CurrentRuneTimeStamp());
        }
    }

    public bool HasBeenActivated
    {
        get
        {
            return (ExpireTime > 0);
        }
    }

    public long InventoryExpireTime
    {
        get
        {
            return _InventoryExpireTime;
        }
        set
        {
            _InventoryExpireTime = value;
            Change();
        }
    }
    #endregion
}
