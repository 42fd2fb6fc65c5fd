/*
 * Holds one key item definition: its inventory name and ID, a max count, small and large icon
 * names, and a tint color. Each setter stores the value and then calls Change() so the domain
 * object reports the edit.
 */
using UnityEngine;

public class NexusKeyDefinitionDO : DomainObject
{
    string _InventoryName;
    int _InventoryId;
    int _InventoryMax;
    string _SmallIcon;
    string _LargeIcon;
    /// <summary>
    /// Tint starts as white rather than Color's default of transparent black, so an unset tint
    /// leaves icons unchanged.
    /// </summary>
    Color _TintColor = Color.white;

    public NexusKeyDefinitionDO()
    {

    }

    public string InventoryName
    {
        get { return _InventoryName; }
        set
        {
            _InventoryName = value;
            Change();
        }
    }
    public int InventoryId
    {
        get { return _InventoryId; }
        set
        {
            _InventoryId = value;
            Change();
        }
    }
    public int InventoryMax
    {
        get { return _InventoryMax; }
        set
        {
            _InventoryMax = value;
            Change();
        }
    }
    public string SmallIcon
    {
        get { return _SmallIcon; }
        set
        {
            _SmallIcon = value;
            Change();
        }
    }
    public string LargeIcon
    {
        get { return _LargeIcon; }
        set
        {
            _LargeIcon = value;
            Change();
        }
    }
    public Color TintColor
    {
        get { return _TintColor; }
        set
        {
            _TintColor = value;
            Change();
        }
    }
}
