using System;

/// <summary>
/// Loads, clones and unloads one kind of resource through the asset loader.
/// </summary>
public abstract class ResourceFactory : ILoggable
{
    [Inject]
    protected AssetLoaderProvider _assetLoaderProvider;
    [Inject]
    protected Config _config;
    [Inject]
    protected ResourceCache _resourceCache;

    public abstract void Load(ResourceLoader resourceLoader, Action<UnityEngine.Object> objectLoadedCallback = null);
    public abstract void Unload(ResourceHandle resource);
    public abstract void Clone(ResourceHandle source, ResourceHandle dest);
    public abstract void _loadCompleteCallback(ResourceLoader resourceLoader);
}
