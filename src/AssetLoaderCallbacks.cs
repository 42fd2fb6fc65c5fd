using System.Collections.Generic;
using UnityEngine;

public enum AssetErrorCode
{
    BadResourceName,
    ManifestRecordNotFound,
    UnableToLoadAsset,
    UnableToInstantiateAsset
}

/// <summary>
/// Where the asset loaders take assets from: bundles downloaded from the asset server, the assets
/// shipped with the build (Resources), or the editor's project.
/// </summary>
public enum AssetMode
{
    WEB_ASSETS,
    LOCAL_ASSETS,
    EDITOR_ASSETS
}

public delegate void ObjectLoadedCallback(Object loadedObject, string assetName);
public delegate void ObjectProgressCallback(float progress, string assetName);
public delegate void ObjectErrorCallback(AssetErrorCode errorCode, string errorMessage, string assetName);

public delegate void PrefabCreatedCallback(GameObject createdObject, string assetName);
public delegate void PrefabProgressCallback(float progress, string assetName);
public delegate void PrefabErrorCallback(AssetErrorCode errorCode, string errorMessage, string assetName);

public delegate void ObjectBatchCreatedCallback(Dictionary<string, Object> loadedObjects, List<string> assetNames);
public delegate void ObjectBatchProgressCallback(float progress, List<string> assetNames);
public delegate void ObjectBatchErrorCallback(AssetErrorCode errorCode, string errorMessage, List<string> assetNames, string failedAssetName);

public delegate void AssetLoaderInitCompleteCallback();
public delegate void AssetLoaderInitProgressCallback(AssetLoaderInitProgress progress);

/// <summary>
/// How far an asset loader's start-up has got: Progress of Goal (bytes), and the record being
/// fetched.
/// </summary>
public class AssetLoaderInitProgress
{
    public long Progress;
    public long Goal;
    public int RecordCount;
    public int CurrentRecordIndex;
    public string CurrentRecordName;
    public long CurrentRecordSize;

    public override string ToString()
    {
        return CurrentRecordName + " " + Progress + "/" + Goal + " (" + CurrentRecordIndex + "/" + RecordCount + ")";
    }
}

public static class AssetInfo
{
    /// <summary>
    /// The asset root: the asset path with the sub path (for example the platform and version
    /// folder) under it.
    /// </summary>
    public static string GetFullAssetPath(string assetPath, string assetSubPath)
    {
        if (string.IsNullOrEmpty(assetSubPath))
        {
            return assetPath;
        }
        return (assetPath ?? string.Empty).TrimEnd('/') + "/" + assetSubPath.TrimStart('/');
    }
}
