/// <summary>
/// Keeps the device country code in local prefs and caches it after the first read.
/// </summary>
public class GeolocationHelper : ILoggable
{
    private const string DEVICE_COUNTRY_PREFS_KEY = "DeviceCountry";

    [Inject]
    private LocalPrefs _localPrefs = null;
    private string _cachedCountryCode = null;

	public GeolocationHelper(){}

    /// <summary>
    /// Returns the country code associated with the current device.
    /// </summary>
    public string GetCountryCode()
    {
        // A missing pref is cached as an empty string, so prefs are read only once per instance.
        return _cachedCountryCode ?? (_cachedCountryCode = _localPrefs.GetString(DEVICE_COUNTRY_PREFS_KEY, string.Empty));
    }

    /// <summary>
    /// Save the given country code as a reference to the country associated with the current device.
    /// </summary>
    public void SetCountryCode(string countryCode = null)
    {
        // Writes to prefs before updating the cache. Setting null clears the cache, so the next
        // Get reads from prefs again.
        _localPrefs.SetString(DEVICE_COUNTRY_PREFS_KEY, countryCode, true);
        _cachedCountryCode = countryCode;
    }
}
