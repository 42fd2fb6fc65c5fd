// Stand-in for the Nimble SDK's callback bridge: callbacks get ids here, and since no native SDK
// answers, none of them is ever called.
using System;
using System.Collections.Generic;

public interface NimbleBridge_Callback
{
    void Callback(IntPtr id);
}

public class NimbleBridge_CallbackHelper
{
    private static readonly NimbleBridge_CallbackHelper _helper = new NimbleBridge_CallbackHelper();
    private readonly Dictionary<IntPtr, NimbleBridge_Callback> _callbacks = new Dictionary<IntPtr, NimbleBridge_Callback>();
    private long _nextId = 1;

    public static NimbleBridge_CallbackHelper Get()
    {
        return _helper;
    }

    public IntPtr AddCallback(NimbleBridge_Callback callback)
    {
        IntPtr id = new IntPtr(_nextId++);
        _callbacks[id] = callback;
        return id;
    }

    public void NotifyCallbackComplete(IntPtr id, IntPtr result)
    {
        _callbacks.Remove(id);
    }
}
