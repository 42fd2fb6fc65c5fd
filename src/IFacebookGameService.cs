using System;

/// <summary>
/// The Facebook side of a game service plug-in: sign-in and friend invites.
/// </summary>
public interface IFacebookGameService
{
	void DoFacebookAuthentication(Action<bool> succeeded, Action failed, bool interactive);
	void DoFacebookInvite(string message, Action cancelled, Action<string[]> succeeded, Action<string> failed);
}
