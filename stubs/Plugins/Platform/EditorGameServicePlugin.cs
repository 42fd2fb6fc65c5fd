// Stand-in for the platform's game service and Facebook SDK plug-in (sign-in, achievements,
// leaderboards, invites): nobody is signed in, and every sign-in, link or invite fails as not
// available.
using System;
using UnityEngine;

public class EditorGameServicePlugin : IGameServicePlugin
{
	private const string NOT_AVAILABLE = "not available";

	public bool HasBeenAuthenticated { get { return false; } }
	public bool HasFacebookBeenAuthenticated { get { return false; } }
	public string UserID { get { return null; } }
	public bool ShouldAutoAuthenticate { get { return false; } }
	public bool ShouldPromptFacebookLogin { get { return false; } }
	public AuthenticationService.AuthType ServiceAuthType { get { return AuthenticationService.AuthType.Guest; } }

	public string LoginPromptTitleLocString { get { return "GAME_SERVICES_LOGIN_PROMPT_TITLE"; } }
	public string LoginPromptMessageLocString { get { return "GAME_SERVICES_LOGIN_PROMPT_MESSAGE"; } }
	public string BindPromptTitleLocString { get { return "GAME_SERVICES_BIND_PROMPT_TITLE"; } }
	public string BindPromptMessageLocString { get { return "GAME_SERVICES_BIND_PROMPT_MESSAGE"; } }
	public string BindConfirmLocString { get { return "GAME_SERVICES_BIND_CONFIRM"; } }
	public string BindCancelLocString { get { return "GAME_SERVICES_BIND_CANCEL"; } }
	public string StartNewGameTitleLocString { get { return "GAME_SERVICES_START_NEW_GAME_TITLE"; } }
	public string StartNewGameMessageLocString { get { return "GAME_SERVICES_START_NEW_GAME_MESSAGE"; } }

	public void DoGameServicesAuthentication(Action<bool> succeeded, Action failed, bool withFacebook)
	{
		Debug.Log("Game service: sign-in is not available");
		if (failed != null)
		{
			failed();
		}
	}

	public void DoFacebookAuthentication(Action<bool> succeeded, Action failed, bool interactive)
	{
		Debug.Log("Game service: Facebook sign-in is not available");
		if (failed != null)
		{
			failed();
		}
	}

	public void DoFacebookInvite(string message, Action cancelled, Action<string[]> succeeded, Action<string> failed)
	{
		Debug.Log("Game service: Facebook invite (" + message + ") is not available");
		if (failed != null)
		{
			failed(NOT_AVAILABLE);
		}
	}

	public void LinkAccount(Action succeeded, Action<string> failed, string linkedPlayerId, string orphanedPlayerId)
	{
		if (failed != null)
		{
			failed(NOT_AVAILABLE);
		}
	}

	public void CheckAndShowFBLikePopup()
	{
	}

	/// <summary>
	/// Not signed in, so there is nothing to sync and synced is not called.
	/// </summary>
	public void SyncAchievements(Action synced)
	{
	}

	public void UnlockAchievement(string achievementId, string title, string description)
	{
	}

	public void ResetAchievementProgress()
	{
	}

	public void ShowLeaderboard(LeaderboardType leaderboard)
	{
	}
}
