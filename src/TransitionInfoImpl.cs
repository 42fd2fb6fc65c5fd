using System.Collections;

/// <summary>
/// Carries the Hashtable of values handed from one state or view to the next.
/// </summary>
public interface ITransitionInfo
{
    Hashtable TransitionInfo { get; }
    void SetTransitionInfo(Hashtable transitionInfo);
    bool HasTransitionInfoItem(string key);
    object GetTransitionInfoItem(string key);
    string GetTransitionInfoItemString(string key);
}

public class TransitionInfoImpl : ITransitionInfo
{
    private Hashtable _transitionInfo;

    public Hashtable TransitionInfo
    {
        get { return _transitionInfo; }
    }

    public void SetTransitionInfo(Hashtable transitionInfo)
    {
        _transitionInfo = transitionInfo;
    }

    /// <summary>
    /// Sets one value, making the table when there is none.
    /// </summary>
    public void AddTransitionInfoItem(string key, object value)
    {
        if (_transitionInfo == null)
        {
            _transitionInfo = new Hashtable();
        }
        _transitionInfo[key] = value;
    }

    public void RemoveTransitionInfoItem(string key)
    {
        if (_transitionInfo != null)
        {
            _transitionInfo.Remove(key);
        }
    }

    public bool HasTransitionInfoItem(string key)
    {
        return _transitionInfo != null && _transitionInfo.ContainsKey(key);
    }

    /// <summary>
    /// Null when there is no table or no such key.
    /// </summary>
    public object GetTransitionInfoItem(string key)
    {
        return HasTransitionInfoItem(key) ? _transitionInfo[key] : null;
    }

    public string GetTransitionInfoItemString(string key)
    {
        object item = GetTransitionInfoItem(key);
        return item != null ? item.ToString() : null;
    }
}
