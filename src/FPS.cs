/*
 * Measures how long each frame takes and shows an on-screen debug readout of average FPS, frame
 * time, peak frame time and how many recent frames were slower than a frame-rate threshold.
 * Initialize fills two queues with zeros. Update then pushes one sample into each and drops the
 * oldest, so the windows stay at 210 and 60 frames. Every half second of game time, Update
 * rebuilds the display strings and colour that OnGUI draws. Both do nothing unless the build is a
 * debug build and Toggle has made the readout visible.
 */
using UnityEngine;
using System.Collections.Generic;

public class FPS : MonoBehaviour, ILifecycleAware, ILoggable, IInitializable {
	private const float UPDATE_INTERVAL = 0.5f;
	private const int FRAME_ACCUMULATION_COUNT = 210;
	/// <summary>
	/// Number of samples in the short window that AverageFPS averages; the long window above feeds
	/// the peak queries.
	/// </summary>
	private const int SHORT_FRAME_ACCUMULATION_COUNT = 60;
	private static FPS _instance;
	private const int LABEL_BIG_FONT_SIZE = 40;
	private const int LABEL_LITTLE_FONT_SIZE = 20;
	/// <summary>
	/// Time.time at the previous sampled Update; it only advances when Update gets past its debug
	/// and visibility check.
	/// </summary>
	private float _lastFrameRealTimeStamp;
	private float _currentFrameTime;
	/// <summary>
	/// Counts down from UPDATE_INTERVAL, and the display strings are rebuilt once it reaches zero
	/// or below.
	/// </summary>
	private float _timeRemaining;
	private Queue<float> _frameTimeAccumulation;
	private Queue<float> _shortFrameTimeAccumulation;
    private string _fpsString;
    private string _frameTimeString;
    private string _peakFrameTimeString;
    private string _peakFrameTimeCountString;
    private string _FrameRateThresholdString;
    private bool _debug;

    private readonly GUIStyle Style = new GUIStyle();
    private Rect _positionFRThresholdLabel = new Rect(0f, 0f, 70f, 70f);
    private Rect _positionFPSLabel = new Rect(0f, 20f, 70f, 30f);
    private Rect _positionFrameTimeLabel = new Rect(0f, 40f, 70f, 70f);
    private Rect _positionPeakFrameTimeLabel = new Rect(0f, 60f, 70f, 70f);
    private Rect _positionPeakFrameTimeCountLabel = new Rect(0f, 80f, 70f, 70f);

    /// <summary>
    /// Below this many frames per second the labels turn red; it also sets the slow-frame cutoff,
    /// which is about 41.7 ms at 24.
    /// </summary>
    private int _frameRateThreshold = 24;
    private bool _visible=true;

	public static FPS Instance {
		// Fetched lazily from Injector on first access and cached until Reset clears it.
		get { return _instance ?? (_instance = Injector.Instance.Get<FPS>()); }
	}

	/// <summary>
	/// True only after Instance has cached an object; Initialize does not set _instance.
	/// </summary>
	public bool IsInitialized { get { return _instance != null; } }
	
	public void Reset() {
		this.DestroyAll();
		// Clearing the static makes the next Instance access fetch from Injector again.
		_instance = null;
	}

    public void changeFrameRateThreshold(int newFrameRateThreshold = 0)
    {
        _frameRateThreshold = newFrameRateThreshold;
    }

	// IInitializable's form of Initialize, for whoever starts this system through that interface.
	void IInitializable.Initialize(System.Action initializedCallback) { Initialize(delegate { if (initializedCallback != null) initializedCallback(); }); }

	public void Initialize(InstanceInitializedCallback initializedCallback = null)
    {
        this.Log("Initialize()");

        _timeRemaining = UPDATE_INTERVAL;

        // Starts hidden whatever the field initializer says; Toggle shows it.
        _visible = false;
        _debug = Debug.isDebugBuild;

        Style.fontSize = LABEL_LITTLE_FONT_SIZE;
        Style.fontStyle = FontStyle.Bold;

        // The zero pre-fill keeps each queue at a fixed length, so Update's enqueue-then-dequeue
        // never empties it; this must run before Update, AverageFPS or the peak queries.
        _frameTimeAccumulation = new Queue<float>();
        _shortFrameTimeAccumulation = new Queue<float>();
        while (_frameTimeAccumulation.Count < FRAME_ACCUMULATION_COUNT)
        {
            _frameTimeAccumulation.Enqueue(0f);
        }
        while (_shortFrameTimeAccumulation.Count < SHORT_FRAME_ACCUMULATION_COUNT)
        {
            _shortFrameTimeAccumulation.Enqueue(0f);
        }

        if (initializedCallback != null)
        {
            initializedCallback(this);
        }
    }
    public void Toggle()
    {
        _visible = !_visible;
        this.Log("visible = " + _visible); 
    }
	public void BigFont()
	{
		Style.fontSize = LABEL_BIG_FONT_SIZE;
		// Label spacing doubles along with the font size, while the threshold label stays at y 0.
		_positionFPSLabel.y = 40f;
		_positionFrameTimeLabel.y = 80f;
		_positionPeakFrameTimeLabel.y = 120f;
		_positionPeakFrameTimeCountLabel.y = 160f;
	}
	public void SmallFont()
	{
		Style.fontSize = LABEL_LITTLE_FONT_SIZE;
		_positionFPSLabel.y = 20f;
		_positionFrameTimeLabel.y = 40f;
		_positionPeakFrameTimeLabel.y = 60f;
		_positionPeakFrameTimeCountLabel.y = 80f;
	}

	public float CurrentFPS { get; private set; }

	public float AverageFPS()
	{
		float totalTime = 0f;
		int count = 0;
		foreach (float time in _shortFrameTimeAccumulation)
		{
			totalTime += time;
			count += 1;
		}

		// Sample count divided by the summed seconds: 60 frames totalling 1.2 s give 50 FPS.
		return count / totalTime;
	}

	public float PeakFrameTime()
	{
		float peakTime = 0f;
		foreach (float time in _frameTimeAccumulation)
		{
			peakTime = time > peakTime ? time : peakTime;
		}

		return peakTime;
	}

	public int PeakFrameTimeCount()
	{
		// A frame counts as a peak if it runs longer than one over the threshold. At 24 that is
		// about 0.0417 s; a threshold of 0 gives an infinite cutoff, so nothing counts.
		float triggerFrameTime = 1f/_frameRateThreshold;
		int count = 0;
		foreach (float time in _frameTimeAccumulation)
		{
			count += time > triggerFrameTime ? 1 : 0;
		}

		return count;
	}

	void Update () {

		if (!_debug || !_visible)
		{
			return;
		}

        // The same elapsed time goes into both windows, and dequeuing straight after keeps their
        // lengths fixed.
        _shortFrameTimeAccumulation.Enqueue(Time.time - _lastFrameRealTimeStamp);
		_shortFrameTimeAccumulation.Dequeue();
		_frameTimeAccumulation.Enqueue(Time.time - _lastFrameRealTimeStamp);
		_frameTimeAccumulation.Dequeue();
        _timeRemaining -= Time.time - _lastFrameRealTimeStamp;
        _lastFrameRealTimeStamp = Time.time;

		if (_timeRemaining > 0f) {
			return;
		}


		CurrentFPS = AverageFPS();

		_fpsString = string.Format("{0:F2} FPS", CurrentFPS);
		// Frame time is derived from the average rather than measured: 50 FPS gives 20.00 ms.
		_frameTimeString = string.Format("{0:F2}ms Frame Time", 1000/CurrentFPS);
		_peakFrameTimeString = string.Format("{0:F2}ms Peak Frame Time", PeakFrameTime() * 1000);
        _peakFrameTimeCountString = string.Format("{0} Peak Frame Time Count", PeakFrameTimeCount());
        _FrameRateThresholdString = string.Format("{0} Frame Rate Threshold", _frameRateThreshold);

        // All labels share Style, so this colour applies to every line.
        Style.normal.textColor = CurrentFPS < _frameRateThreshold ? Color.red : Color.green;
		_timeRemaining = UPDATE_INTERVAL;
	}

	private void OnGUI () {
		if (!_debug || !_visible)
		{
			return;
		}

		GUI.depth = 200;

		// These strings stay null until the first half-second interval completes.
		GUI.Label(_positionFPSLabel, _fpsString, Style);
        GUI.Label(_positionFRThresholdLabel,_FrameRateThresholdString, Style);
		GUI.Label(_positionFrameTimeLabel, _frameTimeString, Style);
        GUI.Label(_positionPeakFrameTimeLabel, _peakFrameTimeString, Style);
        GUI.Label(_positionPeakFrameTimeCountLabel, _peakFrameTimeCountString, Style);

	}

}
