/*
 * Moves the camera from wherever it is when BeginTransition is called toward a named target pose,
 * advancing once per frame in Update until the target's duration has passed. BeginTransition and
 * Update share the current transition, the camera, the start pose, the elapsed time and the
 * callbacks, so only one transition runs at a time. A new start replaces the old one's pose and
 * callbacks without calling the old completion callback. Finishing clears the current transition
 * and then calls the completion callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Moves the main camera along named transitions (keyed by state or view type name, or a custom
/// name). The transitions are set up on the scene's object, and with no scene they are read from
/// the data file Resources/camera_transitions (one name a line); a name with no transition data ends
/// at once, calling its show and complete callbacks in that order.
/// </summary>
public class CameraTransitionManager : MonoBehaviour, ILoggable
{
    /// <summary>
    /// Rotation is read as Euler angles in degrees through Quaternion.Euler. A DurationSeconds of
    /// zero or less snaps the camera to the target on the first Update.
    /// </summary>
    [Serializable]
    public class TransitionData
    {
        public string Name;
        public Vector3 Position;
        public Vector3 Rotation;
        public float DurationSeconds;
        public float SourceScreenFadeOutValue;
        public float DestinationScreenFadeInValue;
    }

    /// <summary>
    /// Starts empty, so when the scene sets no transitions Awake fills the array from the data
    /// file.
    /// </summary>
    public TransitionData[] Transitions = new TransitionData[0];

    private static CameraTransitionManager _instance;

    private TransitionData _current;
    private Camera _camera;
    private float _elapsed;
    private Vector3 _startPosition;
    private Quaternion _startRotation;
    private Action _onShow;
    private Action _onComplete;

    public static CameraTransitionManager Instance
    {
        // Unity's overloaded null check makes a destroyed cached object count as null, so the
        // injector is asked again.
        get { return _instance != null ? _instance : (_instance = Injector.Instance.Get<CameraTransitionManager>()); }
    }

    void Awake()
    {
        // Entries read from the file carry only a name, so Position, Rotation and DurationSeconds
        // stay zero. Starting such a transition snaps the camera to the world origin with no
        // rotation on the next Update.
        TextAsset file = Transitions.Length == 0 ? Resources.Load<TextAsset>("camera_transitions") : null;
        if (file != null)
        {
            List<TransitionData> transitions = new List<TransitionData>();
            foreach (string line in file.text.Split('\n'))
            {
                // Trim also strips a trailing carriage return from CRLF files. The '#' test looks
                // at the untrimmed line, so an indented "#" line is kept as a name.
                if (line.Trim().Length > 0 && !line.StartsWith("#"))
                {
                    transitions.Add(new TransitionData { Name = line.Trim() });
                }
            }
            Transitions = transitions.ToArray();
        }
    }

    public bool ContainsTransitionData(string name)
    {
        return GetTransitionData(name) != null;
    }

    public TransitionData GetTransitionData(string name)
    {
        // This is a linear scan. The first entry with a matching name wins, and null entries are
        // skipped.
        foreach (TransitionData data in Transitions)
        {
            if (data != null && data.Name == name)
            {
                return data;
            }
        }
        return null;
    }

    public TransitionData GetCurrentTransition()
    {
        return _current;
    }

    public void BeginTransition(string name, Camera camera, Action onShow = null, Action onComplete = null)
    {
        TransitionData data = GetTransitionData(name);
        // With no data or no camera, both callbacks run at once and any transition already running
        // keeps going.
        if (data == null || camera == null)
        {
            if (onShow != null) onShow();
            if (onComplete != null) onComplete();
            return;
        }
        _current = data;
        _camera = camera;
        _elapsed = 0f;
        // The start pose is captured here so that interpolation begins from the camera's current
        // place.
        _startPosition = camera.transform.position;
        _startRotation = camera.transform.rotation;
        _onShow = onShow;
        _onComplete = onComplete;
        if (_onShow != null) _onShow();
    }

    void Update()
    {
        if (_current == null)
        {
            return;
        }
        _elapsed += Time.deltaTime;
        // For example, a duration of 2 with 0.5 seconds elapsed gives t = 0.25, a quarter of the
        // way; t is clamped at 1.
        float t = _current.DurationSeconds > 0f ? Mathf.Clamp01(_elapsed / _current.DurationSeconds) : 1f;
        // If the camera is destroyed mid-transition, the pose stops updating but the timer still
        // completes and the callback still fires.
        if (_camera != null)
        {
            _camera.transform.position = Vector3.Lerp(_startPosition, _current.Position, t);
            _camera.transform.rotation = Quaternion.Slerp(_startRotation, Quaternion.Euler(_current.Rotation), t);
        }
        if (t >= 1f)
        {
            // Both fields are cleared before the callback is invoked, so a callback that starts a
            // new transition keeps that transition's own callback.
            _current = null;
            Action onComplete = _onComplete;
            _onComplete = null;
            if (onComplete != null) onComplete();
        }
    }
}
