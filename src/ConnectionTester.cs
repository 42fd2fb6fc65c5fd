/*
 * Checks whether a web address answers an HTTP request within five seconds and reports the outcome
 * through events. Ping normalises the address and starts a WWW request. Each FixedUpdate counts
 * the timer down, and UpdateStatus decides whether the request failed, finished or timed out,
 * returning the matching event for FixedUpdate to raise. Reset, also run on enable, disposes any
 * pending request and returns to Inactive.
 */
using UnityEngine;
using System;

public class ConnectionTester : MonoBehaviour {
    public enum Status {
        Inactive,
        Connecting,
        Success,
        Failure,
        TimedOut,
    }
    
    public event Action OnSuccess;
    public event Action OnFailure;
    public event Action OnTimeOut;
    
    public bool Ignore403Forbidden = true;
    
    public Status ConnectionStatus { get; private set; }
    public string Error { get; private set; }
    public string URL { get; private set; }
    
    private float _timeRemaining;
    private WWW _connection;
    
    private const float MAX_WAIT_SECONDS = 5f;
    
    private void OnEnable()
    {
        Reset();
    }
    
    private void FixedUpdate()
    {
        if(_timeRemaining > 0f)
        {
            _timeRemaining = Mathf.Max(0f, (_timeRemaining - Time.fixedDeltaTime));
        }
        Action connectionResult = UpdateStatus();
        if(connectionResult != null)
        {
            connectionResult();
        }
    }
    
    public void Ping(string url, bool fullPath)
    {
        URL = url.Replace("http://", string.Empty).Replace("https://", string.Empty);
        if(URL.Contains("/") && !fullPath)
        {
            URL = URL.Substring(0, URL.IndexOf("/"));
        }
        URL = string.Format("http://{0}", URL);
        _connection = new WWW(URL);
        ConnectionStatus = Status.Connecting;
        _timeRemaining = MAX_WAIT_SECONDS;
    }
    
    public void Reset()
    {
        ConnectionStatus = Status.Inactive;
        _timeRemaining = 0f;
        
        if(_connection != null)
        {
            _connection.Dispose();
            _connection = null;
        }
        URL = null;
    }
    
    private Action UpdateStatus()
    {
        Action connectionResult = null;
        if(_connection == null)
        {
            ConnectionStatus = Status.Inactive;
        }
        else if(ConnectionStatus == Status.Connecting)
        {
            Error = _connection.error;
            if(!string.IsNullOrEmpty(Error))
            {
                // With Ignore403Forbidden set, an error containing 403 does not count as failure,
                // so the host counts as reachable once the request is done.
                if(!Ignore403Forbidden || !Error.Contains("403"))
                {
                    ConnectionStatus = Status.Failure;
                    connectionResult = OnFailure;
                    return connectionResult;
                }
            }
            if(_connection.isDone)
            {
                ConnectionStatus = Status.Success;
                connectionResult = OnSuccess;
            }
            else if(_timeRemaining == 0f)
            {
                // The status leaves Connecting after the first result, so each Ping raises at most
                // one event.
                ConnectionStatus = Status.TimedOut;
                connectionResult = OnTimeOut;
            }
        }
        return connectionResult;
    }
}
