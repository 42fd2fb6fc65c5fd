using System;

/// <summary>
/// What the game asks of the platform it runs on: opening links, quitting, the platform's
/// Facebook sign-in, its dialogs and styles.
/// </summary>
public interface IPlatformSupportPlugin
{
	string SynergyIdLocalPrefsKey { get; }

	void OpenURL(string url);
	void CleanExit();
	void DoFacebookLogin(bool interactive, Action loginFinished);
	bool WasFacebookLoggedIn();
	bool IsBattlePausedWhenFocusIsLost();
	bool IsRateAppDialogEnabled();
	void PrepareVerticalScrollbarCommonStyle(IView view);
	void WaitBackgroundLocalizationDownloadFinished(Action finished);
}
