/// <summary>
/// The texture format the server picks for the device's assets (GetMetadataService).
/// </summary>
public enum TexFormat
{
    UNKNOWN
}
