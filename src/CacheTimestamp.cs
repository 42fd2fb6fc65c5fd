using System;

/// <summary>
/// Remembers when a piece of server data was last fetched. It is stale when caching is off, when
/// it was never cached or invalidated, or when the cache time (milliseconds, as the config gives
/// it) has passed since Cache.
/// </summary>
public class CacheTimestamp
{
    bool _cachingEnabled;
    long _cacheTimeMS;
    long _cachedAt = -1;

    public void Setup(bool cachingEnabled, long cacheTimeMS)
    {
        _cachingEnabled = cachingEnabled;
        _cacheTimeMS = cacheTimeMS;
    }

    public void Cache()
    {
        _cachedAt = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
    }

    public void InvalidateCache()
    {
        _cachedAt = -1;
    }

    public bool IsCacheStale()
    {
        return !_cachingEnabled || _cachedAt < 0 || DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() - _cachedAt >= _cacheTimeMS;
    }
}
