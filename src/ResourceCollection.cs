using System;
using System.Collections.Generic;

/// <summary>
/// The handles of a batch request (ResourceCache.GetResources), by resource name. The final
/// callback runs once every name has arrived; the error callback runs on the first failure, after
/// which (with releaseAllOnError) every handle already received is released.
/// </summary>
public class ResourceCollection : Dictionary<string, List<ResourceHandle>>, ILoggable
{
    /// <summary>
    /// Receives the callbacks of one request of the batch.
    /// </summary>
    public class ResourceListener
    {
        private readonly ResourceCollection _collection;
        private string _name;

        public ResourceHandle ResourceHandle { get; set; }

        public ResourceListener(ResourceCollection collection)
        {
            _collection = collection;
        }

        public void _setName(string name)
        {
            _name = name;
        }

        public void FinalCallback(ResourceHandle handle, List<object> extraPayload)
        {
            ResourceHandle = handle;
            _collection._resourceLoaded(_name, handle);
        }

        public void ProgressCallback(ResourceHandle handle, float progress)
        {
            _collection._resourceProgress();
        }

        public void ErrorCallback(ResourceError error, List<object> extraPayload)
        {
            _collection._resourceFailed(error);
        }
    }

    private readonly List<string> _names;
    private readonly Action<ResourceCollection, List<object>> _finalCallback;
    private readonly Action<ResourceCollection, float> _progressCallback;
    private readonly Action<ResourceError, List<object>> _errorCallback;
    private readonly List<object> _extraPayload;
    private readonly bool _releaseAllOnError;
    private int _outstanding;
    private int _requested;
    private bool _failed;
    private bool _finished;

    public ResourceCollection(List<string> names, Action<ResourceCollection, List<object>> finalCallback, Action<ResourceCollection, float> progressCallback, Action<ResourceError, List<object>> errorCallback, List<object> extraPayload, bool releaseAllOnError)
    {
        _names = names;
        _finalCallback = finalCallback;
        _progressCallback = progressCallback;
        _errorCallback = errorCallback;
        _extraPayload = extraPayload;
        _releaseAllOnError = releaseAllOnError;
    }

    public void _resourceRequested(string name, ResourceListener listener)
    {
        listener._setName(name);
        _outstanding++;
        _requested++;
    }

    /// <summary>
    /// The first handle received for the name, or null.
    /// </summary>
    public ResourceHandle GetFirst(string name)
    {
        List<ResourceHandle> handles;
        return TryGetValue(name, out handles) && handles.Count > 0 ? handles[0] : null;
    }

    /// <summary>
    /// The first handle of each name, in the names' order (null for a name with none).
    /// </summary>
    public IEnumerable<ResourceHandle> GetFirst(IEnumerable<string> names)
    {
        foreach (string name in names)
        {
            yield return GetFirst(name);
        }
    }

    /// <summary>
    /// The handles received for the name, or null.
    /// </summary>
    public List<ResourceHandle> Get(string name)
    {
        List<ResourceHandle> handles;
        return TryGetValue(name, out handles) ? handles : null;
    }

    /// <summary>
    /// Whether every name of the batch has arrived.
    /// </summary>
    public bool IsComplete()
    {
        return _finished;
    }

    public void ReleaseAll()
    {
        foreach (List<ResourceHandle> handles in Values)
        {
            foreach (ResourceHandle handle in handles)
            {
                if (handle != null)
                {
                    handle.Release();
                }
            }
        }
        Clear();
    }

    private void _resourceLoaded(string name, ResourceHandle handle)
    {
        if (_failed)
        {
            handle.Release();
            return;
        }
        List<ResourceHandle> handles;
        if (!TryGetValue(name, out handles))
        {
            handles = new List<ResourceHandle>();
            Add(name, handles);
        }
        handles.Add(handle);
        _outstanding--;
        _resourceProgress();
        // Requests answered while the batch is still being requested are counted; the batch ends
        // only when every name has been asked for and answered.
        if (_outstanding == 0 && _requested == _names.Count && !_finished)
        {
            _finished = true;
            if (_finalCallback != null)
            {
                _finalCallback(this, _extraPayload);
            }
        }
    }

    private void _resourceProgress()
    {
        if (_progressCallback != null && _names.Count > 0)
        {
            _progressCallback(this, (float)(_requested - _outstanding) / _names.Count);
        }
    }

    private void _resourceFailed(ResourceError error)
    {
        if (_failed)
        {
            return;
        }
        _failed = true;
        this.LogError("Batch load failed: " + error);
        if (_releaseAllOnError)
        {
            ReleaseAll();
        }
        if (_errorCallback != null)
        {
            _errorCallback(error, _extraPayload);
        }
    }
}
