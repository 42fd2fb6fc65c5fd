using System;

/// <summary>
/// Remembers when a piece of server data was last fetched. It is stale when caching is off, when
/// it was never cached or invalidated, or when the cache time (seconds) has passed since Cache.
/// </summary>
public class CacheTimestamp
{
    bool _cachingEnabled;
    long _cacheTimeSeconds;
    long _cachedAt = -1;

    public void Setup(bool cachingEnabled, long cacheTimeSeconds)
    {
        _cachingEnabled = cachingEnabled;
        _cacheTimeSeconds = cacheTimeSeconds;
    }

    public void Cache()
    {
        _cachedAt = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
    }

    public void InvalidateCache()
    {
        _cachedAt = -1;
    }

    public bool IsCacheStale()
    {
        return !_cachingEnabled || _cachedAt < 0 || DateTimeOffset.UtcNow.ToUnixTimeSeconds() - _cachedAt >= _cacheTimeSeconds;
    }
}
