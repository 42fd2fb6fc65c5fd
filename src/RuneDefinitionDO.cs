/*
 * Holds one rune's definition data as fields behind properties whose setters store the value and
 * then call Change, plus two derived helpers for a formatted buff label and a duration string.
 * RuneDO finds this object by definition id in a dictionary and reads Duration, BuffType, Icon,
 * Rarity and the rest through it.
 */
using System;
using UnityEngine;

public class RuneDefinitionDO : DomainObject
{
    private string _Id;
    private int _Duration;
    private string _BuffType;
    private int _BuffValue;
    private string _Icon;
    private string _BuffTypeIcon;
    private string _Prefab;
    private string _ThumbImage;
    private int _Rarity;
    private string _CraftTo;
    private bool _NewlyOwned;

    public RuneDefinitionDO()
    {
    }

    public string Id
    {
        get
        {
            return _Id;
        }
        set
        {
            _Id = value;
            // Change runs only after the field is updated, so the new value is already in place
            // when it runs; every setter below keeps this order.
            Change();
        }
    }

    public int Duration
    {
        get
        {
            return _Duration;
        }
        set
        {
            _Duration = value;
            Change();
        }
    }

    public string BuffType
    {
        get
        {
            return _BuffType;
        }
        set
        {
            _BuffType = value;
            Change();
        }
    }

    /// <summary>
    /// Looks up a per-buff format string such as "buff-type-X-value-format" and inserts BuffValue;
    /// a format without {0} shows no number.
    /// </summary>
    public string BuffValueFormatted
    {
        get
        {
            // A null BuffType concatenates as empty, giving the key "buff-type--value-format"; a
            // localized format with a placeholder beyond {0} throws FormatException, since only
            // one argument is passed.
            return String.Format(LocalizationManager.Instance.Localize(
                    "buff-type-" + BuffType + "-value-format"), BuffValue);
        }
    }

    public int BuffValue
    {
        get
        {
            return _BuffValue;
        }
        set
        {
            _BuffValue = value;
            Change();
        }
    }

    public string Icon
    {
        get
        {
            return _Icon;
        }
        set
        {
            _Icon = value;
            Change();
        }
    }

    public string BuffTypeIcon
    {
        get
        {
            return _BuffTypeIcon;
        }
        set
        {
            _BuffTypeIcon = value;
            Change();
        }
    }

    public string ThumbImage
    {
        get
        {
            return _ThumbImage;
        }
        set
        {
            _ThumbImage = value;
            Change();
        }
    }

    public string Prefab
    {
        get
        {
            return _Prefab;
        }
        set
        {
            _Prefab = value;
            Change();
        }
    }

    public int Rarity
    {
        get
        {
            return _Rarity;
        }
        set
        {
            // There is no range check: RuneDO and RewardsBundle cast this int to RarityEnum, so an
            // undefined value is still counted under its own key.
            _Rarity = value;
            Change();
        }
    }

    public string CraftTo
    {
        get
        {
            return _CraftTo;
        }
        set
        {
            _CraftTo = value;
            Change();
        }
    }

    public bool NewlyOwned
    {
        get
        {
            return _NewlyOwned;
        }
        set
        {
            _NewlyOwned = value;
            Change();
        }
    }

    /// <summary>
    /// Duration is taken as minutes. Example: 90 gives "01:30:00"; 1500 gives "1.01:00:00".
    /// </summary>
    public static String GetTimeSpanString(int duration)
    {
        // Hours and seconds are zero and duration is the minutes argument; a negative duration
        // gives a negative span, e.g. -30 gives "-00:30:00".
        TimeSpan timeSpan = new TimeSpan(0, duration, 0);
        return timeSpan.ToString();
    }
}
