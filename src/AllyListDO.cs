using System.Collections.Generic;

/// <summary>
/// The player's allies and pending ally requests, as the server last sent them (GetAllyListService
/// rebuilds the list and then calls Cache). MaxSize is the number of allies the player may have.
/// </summary>
public class AllyListDO : DomainObject
{
    /// <summary>
    /// How long a fetched list is used before the main screen asks the server again.
    /// </summary>
    const long CACHE_TIME_MS = 300000L;

    List<AllyDO> _allies = new List<AllyDO>();
    CacheTimestamp _cacheTimestamp = new CacheTimestamp();

    public AllyListDO()
    {
        _cacheTimestamp.Setup(true, CACHE_TIME_MS);
    }

    public List<AllyDO> Allies
    {
        get { return _allies; }
    }

    private int _MaxSize; public int MaxSize { get { return _MaxSize; } set { _MaxSize = value; Change(); } }

    public int NumberOfAllies
    {
        get { return CountWithStatus(AllyStatus.ALLIED); }
    }

    public int NumberOfPendingAllies
    {
        get { return CountWithStatus(AllyStatus.REQUEST_SENT); }
    }

    public int NumberOfRequestsReceived
    {
        get { return CountWithStatus(AllyStatus.REQUEST_RECEIVED); }
    }

    int CountWithStatus(AllyStatus status)
    {
        return _allies.FindAll(ally => ally.AllyStatus == status).Count;
    }

    public int GetNumRequests()
    {
        return NumberOfRequestsReceived;
    }

    public bool IsListFull()
    {
        return NumberOfAllies >= MaxSize;
    }

    public void addAlly(AllyDO ally)
    {
        _allies.Add(ally);
        Change();
    }

    /// <summary>
    /// Replaces the entry with the same ally id, or adds the ally when it is not on the list.
    /// </summary>
    public void updateAlly(AllyDO ally)
    {
        int index = _allies.FindIndex(existing => existing.AllyId == ally.AllyId);
        if (index >= 0)
        {
            _allies[index] = ally;
        }
        else
        {
            _allies.Add(ally);
        }
        Change();
    }

    public AllyDO GetAllyDOInListWithAllyCode(long allyCode)
    {
        return _allies.Find(ally => ally.AllyCode == allyCode);
    }

    public void Cache()
    {
        _cacheTimestamp.Cache();
    }

    public bool IsCacheStale()
    {
        return _cacheTimestamp.IsCacheStale();
    }

    public bool IsListStale()
    {
        return IsCacheStale();
    }
}
