// Stand-in for the Nimble SDK's notification center bridge: listeners are registered by
// notification name; the SDK stand-ins post nothing, so none is ever called.
using System.Collections.Generic;

public delegate void NotificationCallback(string name, Dictionary<string, object> userData, NimbleBridge_NotificationListener listener);

public class NimbleBridge_NotificationListener
{
    private readonly NotificationCallback _callback;

    public NimbleBridge_NotificationListener(NotificationCallback callback)
    {
        _callback = callback;
    }
}

public static class NimbleBridge_NotificationCenter
{
    private static readonly List<KeyValuePair<string, NimbleBridge_NotificationListener>> _listeners = new List<KeyValuePair<string, NimbleBridge_NotificationListener>>();

    public static void RegisterListener(string name, NimbleBridge_NotificationListener listener)
    {
        _listeners.Add(new KeyValuePair<string, NimbleBridge_NotificationListener>(name, listener));
    }
}
