/// <summary>
/// The loader of web asset mode, for bundles downloaded from the asset server. This build ships
/// its assets and runs in local asset mode; the bundle download is not part of it, so this loader
/// reads the shipped assets as LocalAssetLoader does.
/// </summary>
public class WebAssetLoader : LocalAssetLoader
{
    /// <summary>
    /// Whether the assets of the current version are already on the device. Assets that ship
    /// with the build always are.
    /// </summary>
    public static bool HasDownloadedCurrentVersion()
    {
        return Client.Instance.GetAssetMode() != AssetMode.WEB_ASSETS;
    }
}

/// <summary>
/// The loader of editor asset mode, which reads the project's assets directly: here, the assets
/// under Resources, as LocalAssetLoader does.
/// </summary>
public class EditorAssetLoader : LocalAssetLoader
{
}
