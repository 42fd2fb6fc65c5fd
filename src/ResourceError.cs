/// <summary>
/// Why a resource request failed.
/// </summary>
public class ResourceError
{
    /// <summary>
    /// The category of a failure; the free text in ErrorMessage and the number in Code add detail.
    /// </summary>
    public enum ResourceErrorType
    {
        BadResourceName,
        NoInternalCacheAvailable,
        CacheOutOfSpace,
        LoadingError
    }

    public string ResourceName { get; private set; }
    public ResourceHandle ResourceHandle { get; private set; }
    public ResourceErrorType ErrorType { get; private set; }
    public string ErrorMessage { get; private set; }
    public int Code { get; private set; }

    public ResourceError(string resourceName, ResourceHandle resourceHandle, ResourceErrorType errorType, string errorMessage, int code = 0)
    {
        ResourceName = resourceName;
        ResourceHandle = resourceHandle;
        ErrorType = errorType;
        ErrorMessage = errorMessage;
        Code = code;
    }

    public override string ToString()
    {
        // For example, LoadingError for "ui.LoginScreenV" with message "timeout" prints
        // "LoadingError loading ui.LoginScreenV: timeout"; with a null or empty message the colon
        // part is left out.
        return ErrorType + " loading " + ResourceName + (string.IsNullOrEmpty(ErrorMessage) ? string.Empty : ": " + ErrorMessage);
    }
}
