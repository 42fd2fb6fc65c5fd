// Stand-in for the platform support plug-in (the device's browser, app exit, Facebook sign-in,
// rate dialog): it answers as in the editor: links are only logged, Facebook is not signed in,
// no rate dialog, nothing to wait for.
using System;
using UnityEngine;

public class EditorPlatformSupportPlugin : IPlatformSupportPlugin
{
	public string SynergyIdLocalPrefsKey
	{
		get { return "LastLoggedInSynergyId"; }
	}

	public void OpenURL(string url)
	{
		Debug.Log("Platform: open " + url);
	}

	public void CleanExit()
	{
		Application.Quit();
	}

	/// <summary>
	/// Not signed in: the sign-in does not happen, so loginFinished is not called.
	/// </summary>
	public void DoFacebookLogin(bool interactive, Action loginFinished)
	{
		Debug.Log("Platform: Facebook sign-in is not available");
	}

	public bool WasFacebookLoggedIn()
	{
		return false;
	}

	public bool IsBattlePausedWhenFocusIsLost()
	{
		return false;
	}

	public bool IsRateAppDialogEnabled()
	{
		return false;
	}

	public void PrepareVerticalScrollbarCommonStyle(IView view)
	{
	}

	public void WaitBackgroundLocalizationDownloadFinished(Action finished)
	{
		if (finished != null)
		{
			finished();
		}
	}
}
