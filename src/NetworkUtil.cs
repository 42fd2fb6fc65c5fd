/*
 * Checks whether the servers respond by fetching the client's version endpoint in a coroutine and
 * reporting the outcome through a callback. It also keeps the realtime timestamp of the last
 * server request, which callers set through MarkServerRequest.
 */
using System;
using System.Collections;
using UnityEngine;

public static class NetworkUtil
{
    private static float lastServerRequestTime = 0;

    public static float LastServerRequestTime
    {
        get { return lastServerRequestTime; }
    }
    public static void ServersAreAvailable(Action<bool> callback) 
    {
        CoroutineCreator coroutineCreator = Injector.Instance.Get<CoroutineCreator>();

        coroutineCreator.StartCoroutine(ServersAreAvailableAsync(callback));
    }

    private static IEnumerator ServersAreAvailableAsync(Action<bool> callback)
    {
        var url = Injector.Instance.Get<Client>().GetVersionEndpoint();
        using (WWW request = new WWW(url))
        {
            // Waits for the request to finish. The callback gets true only when the error string
            // is null or empty; otherwise the error is logged at debug level and false is passed.
            yield return request;
            if (string.IsNullOrEmpty(request.error))
            {
                callback(true);
            }
            else
            {
                Log.Debug("Error connecting to: " + url + " error: " + request.error);
                callback(false);
            }
        }
    }

    public static void MarkServerRequest()
    {
        // realtimeSinceStartup keeps advancing while game time is scaled or paused, so this mark
        // stays comparable with later reads.
        lastServerRequestTime = Time.realtimeSinceStartup;
    }
}
