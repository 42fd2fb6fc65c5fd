using System;
using Protos;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Applies mission progress and rewards to the domain and mirrors completed missions to platform
/// achievements.
/// </summary>
public class MissionsHelper : ILoggable
{
	public const string TITLE_LABEL_PATTERN = "ACHIEVEMENT_{0}_TITLE";
	public const string LOCKED_DESC_LABEL_PATTERN = "ACHIEVEMENT_{0}_LOCKED_DESC";
	public const string UNLOCKED_DESC_LABEL_PATTERN = "ACHIEVEMENT_{0}_UNLOCKED_DESC";

	[Inject]
	private Domain _domain;
	
	[Inject]
	private IGameServicePlugin _gameServicePlugin;
	
	/// <summary>
	/// Returns false and changes nothing unless the mission is completed and not yet claimed.
	/// </summary>
	public bool AddRewardsToDomainForCompletedMission(MissionDO mission, bool notifyWalletChanged = true)
	{
		if (mission.Completed && !mission.Claimed)
		{
			
			var currencyRewards = mission.GetCurrencyRewardsEnumerator();
			
			while (currencyRewards.MoveNext())
			{
				if (_domain.Player.Wallet.ContainsKey((int)currencyRewards.Current.Key))
				{
					// Rewards add onto existing wallet amounts; currencies new to the wallet are
					// inserted.
					_domain.Player.Wallet[(int)currencyRewards.Current.Key] += currencyRewards.Current.Value;								
				}
				else
				{
					_domain.Player.Wallet.Add((int)currencyRewards.Current.Key, currencyRewards.Current.Value);
				}
			}
			
			// Marked claimed right after the rewards are added, so calling again returns false and
			// cannot add them twice.
			mission.Claimed = true;
			
			if (notifyWalletChanged)
			{
				_domain.Player.WalletChanged();
			}
			return true;
		}
		else
		{
			this.LogWarning("Tried to add rewards for an incomplete or already-claimed mission " + mission.Id);
			return false;
		}
	}
	
	/// <summary>
	/// Sends one wallet notification for the whole batch instead of one per mission.
	/// </summary>
	public void AddRewardsToDomainForCompletedMissions(IEnumerable<MissionDO> missions)
	{
		foreach (MissionDO mission in missions)
		{
			this.AddRewardsToDomainForCompletedMission(mission, false);
		}
		
		_domain.Player.WalletChanged();
	}

    /**
	 * Update missions with updates received in a protobuf message (e.g., a response from EndBattle).
	 * Note: This does NOT claim mission rewards, which is done via an explicit request to ClaimMissions.
	 * The return value indicates whether there are any updates that need to be applied.
	 */
	public bool UpdateMissionsFromProto(IEnumerable<Achievement> achievements)
	{
		List<string> updatedMissionIds = new List<string>();
		foreach (Protos.Achievement achievement in achievements) {
			// Per-mission notification is off here so listeners get one update with every changed
			// id.
			if (this.UpdateMissionFromProto(achievement, false))
			{
				updatedMissionIds.Add(achievement.Id);
			}
		}
		
		if (updatedMissionIds.Count > 0)
		{
			_domain.MissionStatus.MissionStatusUpdated(updatedMissionIds);
            return true;
		}
		return false;
	}

    /**
	 * Update mission with updates received in a protobuf message (e.g., a response from EndBattle).
	 * Note: This does NOT claim mission rewards, which is done via an explicit request to ClaimMissions.
	 */
	public bool UpdateMissionFromProto(Achievement protoAchievement, bool notifyMissionsUpdated = true)
	{
		// Unknown ids are logged and skipped, so one bad delta does not stop the rest.
		MissionDO mission = _domain.MissionStatus.GetMissionByID (protoAchievement.Id);
		if (mission == null)
		{
			this.LogWarning("Received delta for unknown mission ID " + protoAchievement.Id);
			return false;
		}

        // The server sends a delta, not a total, so applying the same reply twice counts the
        // progress twice.
        mission.ProgressQuantity += protoAchievement.ProgressDelta;
        mission.LastProgressDelta = protoAchievement.ProgressDelta;

        // mark complete newly completed missions as unseen, but only those which were not complete
        if (protoAchievement.Achieved && !mission.Completed)
        {
            mission.Seen = false;
        }

        // Completion follows the server each time, so a mission can go back to incomplete.
        mission.Completed = protoAchievement.Achieved;

        this.Log("mission " + mission.Id + ": progress:" + mission.ProgressQuantity + "/" + mission.CompletionQuantity + " (delta=" + mission.LastProgressDelta + ")");

		if (notifyMissionsUpdated)
		{
			List<string> updatedMissionIds = new List<string>();
			updatedMissionIds.Add(mission.Id);
			_domain.MissionStatus.MissionStatusUpdated(updatedMissionIds);
		}
		
		return true;
	}

	public void SyncNativeAchievements()
	{		
		// Guests and players not signed in to game services are skipped; nothing is queued for
		// later.
		if (_domain.Authentication.IsGuest || !_gameServicePlugin.HasBeenAuthenticated)
		{
			this.Log("Can't sync native achievements with missions because the current player is not logged into game services.");
			return;
		}
        _gameServicePlugin.SyncAchievements(delegate()
        {
			// Runs once the platform sync has finished, then unlocks an achievement for every
			// completed mission.
			foreach (MissionDO mission in _domain.MissionStatus.GetCompletedMissions())
			{
				this.UnlockAchievementForMission(mission);	
			}
        });
	}
	
	// ASSUMES THE GIVEN MISSION IS COMPLETED
	public void UnlockAchievementForMission(MissionDO mission)
	{
		// verify that the mission has a corresponding platform achievement. the mission may be complete but 
		// there was no achievement created on the platform level
		if (String.IsNullOrEmpty(mission.PlatformAchievementId))
		{
			this.Log("Can't unlock achievement for mission ID " + mission.Id + " because no platform achievement ID is set");
			return;
		}
		
		if (_domain.Authentication.IsGuest || !_gameServicePlugin.HasBeenAuthenticated)
		{
			this.Log("Can't unlock achievement for mission ID " + mission.Id + " because the current player is not logged into " +
			"game services.");
			return;
		}
		
		_gameServicePlugin.UnlockAchievement(
			mission.PlatformAchievementId,
            LocalizationManager.Instance.Localize(string.Format(TITLE_LABEL_PATTERN, mission.Id.ToUpper())),
            this.GetLocalizedMissonDescription(mission));
	}

	public void UnlockAchievementsForMissionIds(List<string> missionIds)
	{
		foreach (var missionId in missionIds)
		{
			var mission = _domain.MissionStatus.GetMissionByID(missionId);

			// Unknown or incomplete missions are skipped quietly.
			if (mission != null && mission.Completed)
			{
				this.UnlockAchievementForMission(mission);
			}
		}
	}

	public string GetLocalizedMissonDescription(MissionDO mission)
	{
        string descLabelPattern = (mission.Completed) ? UNLOCKED_DESC_LABEL_PATTERN : LOCKED_DESC_LABEL_PATTERN;
        // Upper-cases the whole key, e.g. mission "win_10" gives
        // "ACHIEVEMENT_WIN_10_UNLOCKED_DESC".
        string descLabel = string.Format(descLabelPattern, mission.Id).ToUpper();
        string missionCount = mission.CompletionQuantity.ToString();

        // The localized text receives the completion quantity as {0}.
        return string.Format(LocalizationManager.Instance.Localize(descLabel), missionCount);
	}
}
