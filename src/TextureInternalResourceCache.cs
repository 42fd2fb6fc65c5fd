/*
 * The cache makes TextureResourceHandles, and ResourceLoaders bound to the TextureResourceFactory
 * it takes after injection. The factory asks the asset loader for the object under the handle's
 * name and passes progress through. It turns a load error into a LoadingError ResourceError that
 * carries the error code both as text and as a number. When a load completes, a null result is
 * logged before completion is reported to the loader's originating cache. Unloading a handle gives
 * its texture back to the asset loader, and cloning throws.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shared cache for textures ("tex."): one loaded texture per name, handed to every requester.
/// </summary>
public class TextureInternalResourceCache : SharedInternalResourceCache
{
    /// <summary>
    /// This runs after injection, when _injector can be used; _newResourceLoader hands the factory
    /// set here to every loader.
    /// </summary>
    [PostConstruct]
    private void PostConstruct()
    {
        _resourceFactory = _injector.Get<TextureResourceFactory>();
    }

    protected override ResourceHandle _newResourceHandle(string name)
    {
        return new TextureResourceHandle(name, this);
    }

    protected override ResourceLoader _newResourceLoader(ResourceHandle resourceHandle, ResourceFactory originatingFactory, InternalResourceCache originatingInternalResourceCache, Action<ResourceHandle, List<object>> finalCallback, Action<ResourceHandle, float> progressCallback = null, Action<ResourceError, List<object>> errorCallback = null, List<object> extraPayload = null, bool preload = false, bool enabled = true)
    {
        // The originatingFactory argument is not used; every loader gets this cache's texture
        // factory.
        return new ResourceLoader(resourceHandle, _resourceFactory, originatingInternalResourceCache, finalCallback, progressCallback, errorCallback, extraPayload, preload, enabled);
    }
}

public class TextureResourceFactory : ResourceFactory
{
    public override void Load(ResourceLoader resourceLoader, Action<UnityEngine.Object> objectLoadedCallback = null)
    {
        _assetLoaderProvider.Get().GetObject(resourceLoader.Handle.Name, resourceLoader._loadCompleteCallback,
            (progress, textureName) => resourceLoader._invokeProgressCallback(progress),
            (errorCode, errorMessage, textureName) => resourceLoader.OriginatingInternalResourceCache._resourceLoadError(resourceLoader, new ResourceError(textureName, resourceLoader.Handle, ResourceError.ResourceErrorType.LoadingError, errorCode.ToString(), (int)errorCode)));
    }

    public override void Unload(ResourceHandle resource)
    {
        _assetLoaderProvider.Get().UnloadObject(resource.Name, resource.Get());
    }

    public override void Clone(ResourceHandle source, ResourceHandle dest)
    {
        throw new NotImplementedException("A TextureResourceHandle cannot be cloned!");
    }

    public override void _loadCompleteCallback(ResourceLoader resourceLoader)
    {
        // A null result is logged but still reported as a completed load, not as a load error.
        if (resourceLoader.Handle.Get() == null)
        {
            this.LogError("Resource was null: " + resourceLoader.Handle.Name);
        }
        resourceLoader.OriginatingInternalResourceCache._resourceLoadComplete(resourceLoader);
    }
}

/// <summary>
/// Holds one shared texture; its size is width x height x 4 bytes.
/// </summary>
public class TextureResourceHandle : ResourceHandle
{
    private Texture2D _resource;

    public TextureResourceHandle(string name, InternalResourceCache internalResourceCache) : base(name, internalResourceCache)
    {
    }

    public override UnityEngine.Object Get()
    {
        return _resource;
    }

    public override void _destroy()
    {
        // An empty handle returns here, so a second destroy does not unload again.
        if (_resource == null)
        {
            return;
        }
        // Unload reads the texture through Get, so it has to run before the field is cleared.
        internalResourceCache.GetFactory().Unload(this);
        _resource = null;
    }

    public override void Clean() {}
    public override void Disable() {}
    public override void Enable() {}

    public override void _set(UnityEngine.Object resource, bool isArchetype = false)
    {
        // An object that is not a Texture2D is stored as null by the as cast, so Get returns null
        // and the size reads 0.
        _resource = resource as Texture2D;
    }

    public override uint GetBaseSizeBytes()
    {
        // For example, a 512 x 256 texture counts 512 * 256 * 4 = 524288 bytes; the product is
        // computed as an int before the cast.
        return _resource == null ? 0u : (uint)(_resource.width * _resource.height * 4);
    }

    public override uint GetInstanceSizeBytes()
    {
        // Every requester shares the one texture, so an instance adds nothing beyond the base
        // size.
        return 0;
    }
}
