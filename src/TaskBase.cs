using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

/// <summary>
/// One RPC call to the game server. The request is POSTed to
/// &lt;endpoint&gt;/&lt;service name&gt;/&lt;method name&gt; (see ServerSettings) with the protobuf payload as
/// body; a 2xx reply carries the protobuf reply as body and raises Success, any other status or
/// no reply raises Failure (Error: the server's text, else the HTTP error). Completion follows
/// either way. The request leaves on the next frame, so the creator can hook its handlers first.
/// </summary>
public abstract class TaskBase : ILoggable
{
    /// <summary>Seconds to wait for a reply before the call counts as timed out.</summary>
    public static float TimeoutSeconds = 30f;

    private readonly string _serviceName;
    private readonly string _methodName;
    private readonly byte[] _serializedPayload;
    private readonly ServiceActions _serviceActions;

    public string ServiceName { get { return _serviceName; } }
    public string MethodName { get { return _methodName; } }
    public ServiceActions ServiceActions { get { return _serviceActions; } }

    /// <summary>The reply body; empty until a reply arrived.</summary>
    public byte[] ResultBytes { get; private set; }

    /// <summary>Why the call failed; null when it succeeded.</summary>
    public string Error { get; private set; }

    /// <summary>True when no reply came back (no connection, or none within TimeoutSeconds).</summary>
    public bool TimedOut { get; private set; }

    public bool IsDone { get; private set; }

    protected TaskBase(string serviceName, string methodName, byte[] serializedPayload) : this(serviceName, methodName, serializedPayload, null)
    {
    }

    protected TaskBase(string serviceName, string methodName, byte[] serializedPayload, ServiceActions serviceActions)
    {
        _serviceName = serviceName;
        _methodName = methodName;
        _serializedPayload = serializedPayload;
        _serviceActions = serviceActions;
        ResultBytes = new byte[0];
        CoroutineCreator.Instance.StartCoroutine(Send());
    }

    protected abstract void Success();

    protected abstract void Failure();

    protected abstract void Completion();

    private IEnumerator Send()
    {
        yield return null;

        string url = ServerSettings.RpcUrl(_serviceName, _methodName);
        Stopwatch clock = Stopwatch.StartNew();
        WWW www = new WWW(url, _serializedPayload, new Dictionary<string, string> { { "Content-Type", "application/x-protobuf" } });
        while (!www.isDone && clock.Elapsed.TotalSeconds < TimeoutSeconds)
        {
            yield return null;
        }

        if (!www.isDone)
        {
            TimedOut = true;
            Error = "timed out: " + url;
        }
        else if (!string.IsNullOrEmpty(www.error))
        {
            // Without any response header the server was never reached.
            TimedOut = www.responseHeaders == null || www.responseHeaders.Count == 0;
            // The callers read the server's text ("CODE - message") from its first word on.
            string body = TimedOut ? null : www.text;
            Error = string.IsNullOrEmpty(body) ? www.error : body;
        }
        else
        {
            ResultBytes = www.bytes ?? new byte[0];
        }
        www.Dispose();
        IsDone = true;

        if (Error == null)
        {
            Success();
        }
        else
        {
            this.LogWarning(_serviceName + "." + _methodName + " failed: " + Error);
            Failure();
        }
        Completion();
    }
}
