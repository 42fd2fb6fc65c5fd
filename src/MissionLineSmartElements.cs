/*
 * Draws one mission-series row in the leaderboard popup and runs its claim flow. InitAndSetData
 * wires the claim button and fills the per-mission currency slots once, then SetData fills the
 * title, description, icons, progress and collected stars from the series' current mission;
 * UpdateForUpdatedMission reruns SetData with the stored series. A claim raises a busy overlay and
 * holds the top bar's currency animations until EndClaimSequence releases them. That happens
 * directly on failure, or after the star and flash animation on success. Textures loaded along the
 * way are released in OnDestroy.
 */
using System.Collections.Generic;
using iTween = iTweeniGUI;

using UnityEngine;
using iGUI;


public class MissionLineSmartElements : Elements, ILoggable
{
	public iGUILabel TitleLabel;
	public iGUILabel DescriptionLabel;
	public iGUIImage MissionIcon;
	public iGUILabel MissionCurrencyRewardLabel;
	public iGUIImage MissionCurrencyRewardIconImage;
	public iGUIButton MissionClaimButton;
	
	public iGUIContainer MissionProgressContainer;
	public iGUIImage MissionProgressBarImage;
	public iGUILabel MissionProgressBarLabel;
	
	public iGUIImage FiveStarBackground;
	public iGUIImage OneStarBackground;
	public iGUIImage Star1Image;
	public iGUIImage Star2Image;
	public iGUIImage Star3Image;
	public iGUIImage Star4Image;
	public iGUIImage Star5Image;
	
	public iGUIImage StarCurrency1Image;
	public iGUIImage StarCurrency2Image;
	public iGUIImage StarCurrency3Image;
	public iGUIImage StarCurrency4Image;
	public iGUIImage StarCurrency5Image;
	
	public iGUIImage FlashImage;
	public iGUIImage UnitImage;
	
	private const string PROGRESS_PATTERN = "{0}/{1}";
	private const string IMAGE_ASSET_PATTERN = "tex.ico_achievement_{0}";
	
	private MissionSeriesDO _missionSeries;
	private List<ResourceHandle> _textureHandles = new List<ResourceHandle>();
	
	/// <summary>
	/// Covers the screen while a claim request is in flight; EndClaimSequence hides it, and so does
	/// OnDisable if the row is disabled first.
	/// </summary>
	private BusyOverlay _achievementReqBO = new BusyOverlay();
	private LeaderboardPopupView _parentLeaderboard;
	
	/// <summary>
	/// Seconds. On a claim the star fades in, then the flash fades in and out, so the whole
	/// animation lasts 0.5 + 0.3 + 0.3 = 1.1 s.
	/// </summary>
	private float STAR_FADE_IN_DURATION = 0.5f;
	private float FLASH_IN_DURATION = 0.3f;
	private float FLASH_OUT_DURATION = 0.3f;
	
	
	public void InitAndSetData(MissionSeriesDO missionSeries,LeaderboardPopupView parentLeaderboard)
	{
		_parentLeaderboard = parentLeaderboard;
		
		MissionClaimButton.label.text = LocalizationManager.Instance.Localize("LEADERBOARD_MISSIONS_CLAIM");
		MissionClaimButton.clickUpCallback = OnClaimMission;
		FlashImage.setEnabled(false);
		
		// A single-mission series uses only the middle currency slot, matching its single star,
		// which is Star3Image.
		iGUIImage[] doubleMission = new iGUIImage[] {StarCurrency3Image};
		iGUIImage[] fiveStarList = new iGUIImage[] {StarCurrency1Image,StarCurrency2Image,StarCurrency3Image,StarCurrency4Image,StarCurrency5Image};
		
		iGUIImage[] currencyImages = missionSeries.IsSingleMission() ? doubleMission : fiveStarList;
		if (missionSeries.IsSingleMission())
		{
			StarCurrency1Image.setEnabled(false);
			StarCurrency2Image.setEnabled(false);
			StarCurrency4Image.setEnabled(false);
			StarCurrency5Image.setEnabled(false);
		}
		
		int imageIndex = 0;
		// Each mission takes the next slot in order, and the index advances even when the reward
		// is skipped, so slot positions stay matched to mission order.
		foreach (var mission in missionSeries.GetMissions())
		{
			var currencyImage = currencyImages[imageIndex++];
			
			var enumerator = mission.GetCurrencyRewardsEnumerator();
			// Only the first currency reward decides the slot's icon; a slot whose reward is
			// neither gems nor gold is left as it was.
			enumerator.MoveNext(); 
			if (enumerator.Current.Key != CurrencyEnum.Gems && enumerator.Current.Key != CurrencyEnum.Gold) {
				continue;
			}
			
			string currencyIconName = CurrencyEnumHelper.GetIconFromEnum(enumerator.Current.Key);
			ResourceCacheUtil.LoadTextureIntoIGUIImage(currencyIconName, currencyImage, _textureHandles);
			currencyImage.setEnabled(true);
		}
		
		SetData(missionSeries);
	}
	
	public void UpdateForUpdatedMission()
	{
		// There is nothing to refresh until InitAndSetData has stored a series.
		if (_missionSeries == null)
			return;
		
		SetData(_missionSeries);
	}
	
	private void SetData(MissionSeriesDO missionSeries)
	{
		_missionSeries = missionSeries;
		
		MissionDO currentMission = _missionSeries.CurrentMission();
		int progressQuantity = (int)Mathf.Min(currentMission.ProgressQuantity, currentMission.CompletionQuantity); // In case the server shipped us a progress greater than the completion requirements of which we cannot further progress
		// The key is built from the mission id and upper-cased, so id abc gives
		// ACHIEVEMENT_ABC_TITLE.
		string titleLocKey = string.Format("ACHIEVEMENT_{0}_TITLE", currentMission.Id).ToUpper();
		
		string descriptionText = Injector.Instance.Get<MissionsHelper>().GetLocalizedMissonDescription(currentMission);
		string progress = progressQuantity.ToString();
		string total = currentMission.CompletionQuantity.ToString();
		
		string missionImageName = string.Format(IMAGE_ASSET_PATTERN, currentMission.Id);
		bool needsCollection = _missionSeries.NeedsCollection();
		bool isSingleMission = _missionSeries.IsSingleMission();
		int numberCollected = _missionSeries.NumberOfMissionsClaimed();
		
		// Only the first reward is shown. A second reward only triggers the warning at the end of
		// this method.
		var currencyReward = currentMission.GetCurrencyRewardsEnumerator();
		currencyReward.MoveNext();
		if (currencyReward.Current.Key == CurrencyEnum.Gems || currencyReward.Current.Key == CurrencyEnum.Gold)
		{
			string currencyIconName = CurrencyEnumHelper.GetIconFromEnum(currencyReward.Current.Key);
			ResourceCacheUtil.LoadTextureIntoIGUIImage(currencyIconName, MissionCurrencyRewardIconImage, _textureHandles);
		}
		
		TitleLabel.label.text = LocalizationManager.Instance.Localize(titleLocKey);
		DescriptionLabel.label.text = descriptionText;
		ResourceCacheUtil.LoadTextureIntoIGUIImage(missionImageName,  MissionIcon, _textureHandles);
		// The amount is written from the first reward whatever its type, even when no currency
		// icon was loaded above.
		MissionCurrencyRewardLabel.label.text = "+" + currencyReward.Current.Value.ToString();

		MissionClaimButton.setEnabled(needsCollection);
		// The bar is hidden while a claim is pending, and for missions that are completed by a
		// single unit of progress.
		MissionProgressContainer.setEnabled(!needsCollection && currentMission.CompletionQuantity > 1);
		MissionProgressBarLabel.label.text = string.Format(PROGRESS_PATTERN, progress, total);
		// Passes the completed fraction: 3 of 10 gives 0.3, and the clamp above caps it at 1.
		MissionProgressBarImage.setWidth((progressQuantity * 1.0f) / (currentMission.CompletionQuantity * 1.0f));
		
		FiveStarBackground.setEnabled(!isSingleMission);
		OneStarBackground.setEnabled(isSingleMission);
		
		// A five-star series lights one star per claimed mission, so 3 claimed lights Star1 to
		// Star3. A single-mission series uses only Star3, lit once there is one claim.
		Star1Image.setEnabled(numberCollected >= 1 && !isSingleMission);
		Star2Image.setEnabled(numberCollected >= 2 && !isSingleMission);
		Star3Image.setEnabled(numberCollected >= 3 || (numberCollected >=1 && isSingleMission));
		Star4Image.setEnabled(numberCollected >= 4 && !isSingleMission);
		Star5Image.setEnabled(numberCollected >= 5 && !isSingleMission);
		
		// A unit reward replaces the currency icon and amount with the unit's thumbnail and frame;
		// only the first unit reward is shown.
		if (currentMission.GetUnitRewards().Count == 0)
		{
			UnitImage.enabled = false;
			MissionCurrencyRewardIconImage.enabled = true;
			MissionCurrencyRewardLabel.enabled = true;
		}
		else
		{
			UnitImage.enabled = true;
			MissionCurrencyRewardIconImage.enabled = false;
			MissionCurrencyRewardLabel.enabled = false;
			
			UnitDefinitionDO unitDef;
			Injector.Instance.Get<Domain>().UnitDefinitions.UnitDefinitions.TryGetValue(currentMission.GetUnitRewards()[0], out unitDef);
			if (unitDef != null) {
				ResourceCacheUtil.LoadTextureIntoIGUIImage(unitDef.ThumbImage, UnitImage, _textureHandles);
				// The frame goes into composite layer 0 of the same image that holds the
				// thumbnail.
				ResourceCacheUtil.LoadTextureIntoIGUICompositeLayer(unitDef.FrameImage, UnitImage, 0, _textureHandles);
			} else
				this.LogError("Failed to find unitDef for ID: " + currentMission.GetUnitRewards()[0]);
		}
		
		if (currencyReward.MoveNext())
			this.LogWarning("mission " + currentMission.Id + " has multiple rewards; only one will be shown.");
	}
	
	/// <summary>
	/// Plays the click, raises the overlay and holds the top bar's currency animations before
	/// sending, so the counters stay put until EndClaimSequence releases them.
	/// </summary>
	private void OnClaimMission(iGUIElement element)
	{
		AudioPoolSystem.Instance.PlayUIButtonClick();
		// Failure goes straight to EndClaimSequence, which takes the error string as an optional
		// parameter.
		System.Action<ServiceActions, Protos.ClaimAchievementRequest> claim = Services.ClaimAchievement;
		ServiceActions sa = new ServiceActions()
		{
			Completed = OnClaimCompleted,
			Succeeded = OnClaimSucceeded,
			Failed = EndClaimSequence,
		};
		
		_achievementReqBO.Show(BusyOverlay.BusyOverlayMode.darkenedScreen, 0,"CLICKCATCHER_WAIT", null);
		GlobalUi.Instance.Top.HoldPremiumCurrencyAnimation();
		GlobalUi.Instance.Top.HoldSoftCurrencyAnimation();
		claim(sa, new Protos.ClaimAchievementRequest
		      {
				AchievementId = _missionSeries.CurrentMission().Id
			});
	}
	
	/// <summary>
	/// Left empty because the success and failure handlers each end the sequence themselves.
	/// </summary>
	private void OnClaimCompleted()
	{
	}
	
	private void OnClaimSucceeded()
	{
		AudioPoolSystem.Instance.PlayMissionClaimedSound();
		
		// Star animation
		
		float starFlashDelay = STAR_FADE_IN_DURATION + FLASH_IN_DURATION;
		// The flash peaks at 0.8 s, when the parent list is refreshed, and has faded out by 1.1 s,
		// when the sequence ends.
		float starAnimationTime = starFlashDelay + FLASH_OUT_DURATION;
		
		iGUIImage starToAnimate = Star3Image; // Default single mission is Star3
		
		if (!_missionSeries.IsSingleMission())
		{
			// The star that matches the claimed count is animated. A count of 5 or more, and also
			// 0, falls to Star5Image.
			int numberCollected = _missionSeries.NumberOfMissionsClaimed();
			switch (numberCollected) 
			{
				case 1:
					starToAnimate = Star1Image;
					break;
				case 2:
					starToAnimate = Star2Image;
					break;
				case 3:
					starToAnimate = Star3Image;
					break;
				case 4:
					starToAnimate = Star4Image;
					break;
				default:
					starToAnimate = Star5Image;
					break;
			}
		}
		
		starToAnimate.setEnabled(true);
		starToAnimate.setOpacity(0);
		// The rotate, scale and fade each run over STAR_FADE_IN_DURATION, so the star turns, grows
		// and appears together.
		starToAnimate.rotateTo(90, 0, 0, STAR_FADE_IN_DURATION, iTweeniGUI.EaseType.linear);
		starToAnimate.scaleTo (3, 1, 0, STAR_FADE_IN_DURATION, iTweeniGUI.EaseType.linear);
		starToAnimate.fadeTo(1, 0, STAR_FADE_IN_DURATION);
		
		FlashImage.setEnabled(true);
		FlashImage.setOpacity(0);
		// The second argument is the delay. The flash fades in as the star finishes, at 0.5 s, and
		// fades out from 0.8 s.
		FlashImage.fadeTo(1, STAR_FADE_IN_DURATION, FLASH_IN_DURATION, iTweeniGUI.EaseType.linear);
		FlashImage.fadeTo(0, starFlashDelay, FLASH_OUT_DURATION, iTweeniGUI.EaseType.easeOutSine);
		
		// The overlay stays up until the whole animation ends at 1.1 s. The parent list refreshes
		// at the flash peak, 0.8 s, and the totals update immediately.
		Injector.Instance.Get<CoroutineCreator>().DelayAction(() => EndClaimSequence(), starAnimationTime);

		Injector.Instance.Get<CoroutineCreator>().DelayAction(() => _parentLeaderboard.UpdatedForUpdatedMissions(), starFlashDelay);
		_parentLeaderboard.UpdateMissionTotals();
	}
	
	/// <summary>
	/// Shared end point for success and failure: it releases the held currency animations, passing
	/// the reward icon, then hides the flash and the overlay.
	/// </summary>
	private void EndClaimSequence(string error = null)
	{
		GlobalUi.Instance.Top.ReleasePremiumCurrencyAnimation(MissionCurrencyRewardIconImage,false);
		GlobalUi.Instance.Top.ReleaseSoftCurrencyAnimation(MissionCurrencyRewardIconImage,false);
		FlashImage.setEnabled(false);
		_achievementReqBO.Hide();
	}
	
	private void OnDisable()
	{
		// Hides the overlay if the row is disabled while a claim is still showing it.
		if (_achievementReqBO.IsShowing())
		{
			_achievementReqBO.Hide();
		}
	}
	
	private void OnDestroy()
	{
		// Releases every texture that this row loaded.
		ResourceCacheUtil.ReleaseAndClearResourceHandles(_textureHandles);
	}
}
