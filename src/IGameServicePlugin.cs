using System;

/// <summary>
/// The platform's game service (sign-in, achievements, leaderboards) and the texts the login
/// screens show for it, as localization keys.
/// </summary>
public interface IGameServicePlugin : IFacebookGameService
{
	bool HasBeenAuthenticated { get; }
	bool HasFacebookBeenAuthenticated { get; }
	string UserID { get; }
	bool ShouldAutoAuthenticate { get; }
	bool ShouldPromptFacebookLogin { get; }
	AuthenticationService.AuthType ServiceAuthType { get; }

	string LoginPromptTitleLocString { get; }
	string LoginPromptMessageLocString { get; }
	string BindPromptTitleLocString { get; }
	string BindPromptMessageLocString { get; }
	string BindConfirmLocString { get; }
	string BindCancelLocString { get; }
	string StartNewGameTitleLocString { get; }
	string StartNewGameMessageLocString { get; }

	/// <summary>
	/// succeeded gets whether the signed-in account changed.
	/// </summary>
	void DoGameServicesAuthentication(Action<bool> succeeded, Action failed, bool withFacebook);
	void LinkAccount(Action succeeded, Action<string> failed, string linkedPlayerId, string orphanedPlayerId);
	void CheckAndShowFBLikePopup();
	void SyncAchievements(Action synced);
	void UnlockAchievement(string achievementId, string title, string description);
	void ResetAchievementProgress();
	void ShowLeaderboard(LeaderboardType leaderboard);
}
