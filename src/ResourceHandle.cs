/// <summary>
/// A counted reference to one cached resource. Whoever gets a handle from the ResourceCache must
/// Release it when done; the cache may then reuse or destroy the resource.
/// </summary>
public abstract class ResourceHandle : ILoggable
{
    protected readonly string name;
    protected readonly InternalResourceCache internalResourceCache;

    private int _refCount;
    private float _loadProgress;

    protected ResourceHandle(string name, InternalResourceCache internalResourceCache)
    {
        this.name = name;
        this.internalResourceCache = internalResourceCache;
    }

    public string Name
    {
        get { return name; }
    }

    /// <summary>
    /// A critical resource is never destroyed as unused.
    /// </summary>
    public bool Critical { get; set; }

    public abstract UnityEngine.Object Get();

    public T Get<T>() where T : UnityEngine.Object
    {
        return Get() as T;
    }
    public abstract void _destroy();
    public abstract void Clean();
    public abstract void Disable();
    public abstract void Enable();
    public abstract void _set(UnityEngine.Object resource, bool isArchetype = false);
    public abstract uint GetBaseSizeBytes();
    public abstract uint GetInstanceSizeBytes();

    public int GetRefCount()
    {
        return _refCount;
    }

    public void _acquire()
    {
        _refCount++;
    }

    public void Release()
    {
        if (_refCount > 0)
        {
            _refCount--;
        }
        internalResourceCache._releaseResource(this);
    }

    public float GetLoadProgress()
    {
        return _loadProgress;
    }

    public void _setLoadProgress(float progress)
    {
        _loadProgress = progress;
    }

    public override string ToString()
    {
        return name;
    }
}
