using UnityEngine;

public class StorageInfo : ILoggable
{
    [Inject]
    private Config _config;
    private static readonly long UNSET = -1;
    private long _availableInternalStorageBytes = UNSET;

    public StorageInfo()
    {
    }

    /// <summary>
    /// Gets whether the client has more than minimum required available internal storage according to config value.
    /// If the value is not fetched/supported this will return true. if fetched, it will be checked with config settings.
    /// </summary>
    public bool IsMinimumStorageAvailable()
    {
        // The storage reading is fetched once and reused; a reading still at or below UNSET is
        // fetched again on the next call.
        if (_availableInternalStorageBytes <= UNSET)
        {
            _availableInternalStorageBytes = MemoryUtils.GetAvailableInternalStorageBytes();
        }

        long requiredBytes = _config.GetClientMinimumRequiredAvailableStorageBytes();
        // Passes if storage exceeds the minimum, if no minimum is set (zero or less), or if no
        // reading was obtained.
        return _availableInternalStorageBytes > requiredBytes || requiredBytes <= 0 || _availableInternalStorageBytes <= UNSET;
    }

}
