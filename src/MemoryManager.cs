using System;
using UnityEngine;

/// <summary>
/// Receives the platform's low memory warnings (and the editor's, from LowMemorySimulator) and
/// passes each on to the resource caches and asset loaders listening to LowMemoryWarningEvent.
/// </summary>
public class MemoryManager : MonoBehaviour, ILoggable
{
	private static MemoryManager _instance;
	private bool _lowOnMemory;

	public static MemoryManager Instance
	{
		get { return _instance ?? (_instance = Injector.Instance.Get<MemoryManager>()); }
	}

	public event EventHandler<LowMemoryWarningEventArgs> LowMemoryWarningEvent;

	/// <summary>
	/// Once a warning has come, the device counts as low on memory for the rest of the run.
	/// </summary>
	public void DidReceiveMemoryWarning(string message)
	{
		_lowOnMemory = true;
		this.LogWarning("Memory warning: " + message);
		if (LowMemoryWarningEvent != null)
		{
			LowMemoryWarningEvent(this, new LowMemoryWarningEventArgs(message));
		}
	}

	public bool IsDeviceLowOnMemory()
	{
		return _lowOnMemory;
	}
}
