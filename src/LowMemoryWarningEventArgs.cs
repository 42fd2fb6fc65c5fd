using System;

/// <summary>
/// Carries the platform's text for a low memory warning.
/// </summary>
public class LowMemoryWarningEventArgs : EventArgs
{
	public string message;

	public LowMemoryWarningEventArgs(string message)
	{
		this.message = message;
	}
}
