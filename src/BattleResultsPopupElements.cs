/*
 * Animates battle-result reward elements in a coroutine, one at a time. Each element is first
 * hidden off-screen and transparent, then faded in and slid back to its original position, with a
 * tally sound and a per-item delay. SpeedUpElementAnimation sets a flag that the loop reads for
 * every item: the remaining items then snap into place, and a final pass settles any that were
 * still sliding. When the loop ends, soft and premium currency animations are released in the
 * global top bar. After a further 2.75 s wait the finished callback runs once. Landed items are
 * recorded without duplicates, and an XP item landing triggers a celebration sparkle.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Protos;

public class BattleResultsPopupElements : Elements
{
	[HideInInspector]
	public iGUI.iGUIContainer BattleResultsContainer;
	[HideInInspector]
	public iGUI.iGUIButton shopButton;
	[HideInInspector]
	public iGUI.iGUIButton AllyButton;
	[HideInInspector]
	public iGUI.iGUIButton retryBattleButton;
	[HideInInspector]
	public iGUI.iGUIButton newBattleButton;
	[HideInInspector]
	public iGUI.iGUIButton heroesButton;
	[HideInInspector]
	public iGUI.iGUIButton mapButton;
	[HideInInspector]
	public iGUI.iGUIButton NexusMapButton;
	[HideInInspector]
	public iGUI.iGUIButton pveContinueButton;
	[HideInInspector]
	public iGUI.iGUIContainer pveButtonsContainer;
	[HideInInspector]
	public iGUI.iGUIContainer pvpButtonsContainer;
	[HideInInspector]
	public iGUI.iGUIContainer BattleResultsPopup_rewardsContainer;
	[HideInInspector]
	public iGUI.iGUIContainer BattleResultsPopup_rosterContainer;
	[HideInInspector]
	public iGUI.iGUIContainer pvpButtonsMatchmakeContainer;
	[HideInInspector]
	public iGUI.iGUIContainer pvpButtonsReturnToEventContainer;
	[HideInInspector]
	public iGUI.iGUIButton pvpContinueButton;
	[HideInInspector]
	public iGUI.iGUILabel battleResultsTitle;
	[HideInInspector]
	public iGUI.iGUILabel TitleLabel;
    
    /// <summary>
    /// When the entry delay is chosen, an AWESOME item waits REWARD_ELEMENT_ENTER_DELAY (0.8 s) and
    /// every other item waits REWARD_ELEMENT_AWESOME_ENTER_DELAY (1.0 s).
    /// </summary>
    private const float REWARD_ELEMENT_ENTER_FADE_IN_TIME = 0.15f;
    private const float REWARD_ELEMENT_SLIDE_IN_TIME = .75f;
    private const float REWARD_ELEMENT_ENTER_DELAY = 0.8f;
    private const float REWARD_ELEMENT_AWESOME_ENTER_DELAY = 1.0f;

    /// <summary>
    /// The loop reads this flag for each item, so setting it mid-run affects only the items not yet
    /// reached. Every AnimatedRewardCurrencyElements call resets it to false.
    /// </summary>
    private bool shouldSpeedUpElementAnimation;

    /// <summary>
    /// A new list is created at the start of each run. It drops repeated landing reports, since one
    /// item can be reported both by its delayed notifier and by the speed-up pass.
    /// </summary>
    private List<RewardAnimationInfo> _landedRewardItems;

    /// <summary>
    /// The coroutine is started by its string name so that StopCoroutine(string) can find and stop
    /// a previous run. The callback is replaced before that stop, so a stopped run's callback never
    /// fires.
    /// </summary>
    public void AnimatedRewardCurrencyElements(
        List<RewardAnimationInfo> rewardElements,
        System.Action animationFinishedCallback = null)
    {
        _animationFinishedCallback = animationFinishedCallback;
        shouldSpeedUpElementAnimation = false;
        StopCoroutine("AnimatedRewardCurrencyElementsCT");
        StartCoroutine("AnimatedRewardCurrencyElementsCT",rewardElements);
    }

    /// <summary>
    /// Each item is given the slide duration as its delay, so its landing is reported about when
    /// its moveTo tween ends.
    /// </summary>
    IEnumerator NotifyRewardItemLanded(RewardAnimationInfo reward, float secondsDelay)
    {
        yield return new WaitForSeconds(secondsDelay);
        OnRewardItemLanded(reward);
    }

    void OnRewardItemLanded(RewardAnimationInfo reward)
    {
        // A duplicate report is ignored, so the XP sparkle plays at most once per item.
        if (_landedRewardItems.Contains(reward))
        {
            return;
        }
        _landedRewardItems.Add(reward);
        
        if (reward.Ordering.Equals(RewardAnimationInfoOrdering.XP))
        {
            GlobalUi.Instance.Top.PlayXPCelebrationSparkle();
        }
    }

	IEnumerator AnimatedRewardCurrencyElementsCT(List<RewardAnimationInfo> rewardItems)
	{
        _softCurrencyReleased = false;
        _premiumCurrencyReleased = false;

		// All items are parked at x = -1000 with zero opacity first. Items the loop has not
		// reached yet stay invisible.
		foreach (RewardAnimationInfo reward in rewardItems)
		{
            reward._element.battleResultsRewardContainer.setOpacity(0);
			reward._element.battleResultsRewardContainer.setX(-1000); 
		}
        _landedRewardItems = new List<RewardAnimationInfo>();

		int i = 0;
		while (i < rewardItems.Count)
		{
			RewardAnimationInfo rewardItem = rewardItems[i];
			rewardItem._element.battleResultsRewardContainer.fadeTo(1f, REWARD_ELEMENT_ENTER_FADE_IN_TIME);
            // The sound depends on the item's index and the total count; see PlayTallySFX.
            PlayTallySFX(i, rewardItems.Count);

			// In speed-up mode the item jumps straight to its place and lands at once, without
			// waiting.
			if (shouldSpeedUpElementAnimation)
			{
                rewardItem._element.battleResultsRewardContainer.setPosition(rewardItem._originalPosition);
                OnRewardItemLanded(rewardItem);
			}
			else
			{
                rewardItem._element.battleResultsRewardContainer.moveTo(
                    new Rect(rewardItem._originalPosition.x, rewardItem._originalPosition.y, 1f, 1f), 
                    REWARD_ELEMENT_SLIDE_IN_TIME, 
                    iTweeniGUI.EaseType.easeOutExpo);
                StartCoroutine (
                    NotifyRewardItemLanded(rewardItem, REWARD_ELEMENT_SLIDE_IN_TIME)
                );
			    // This wait paces the items. An AWESOME item waits 0.8 s and the rest wait 1.0 s.
			    yield return new WaitForSeconds(rewardItem._coolness == RewardCoolness.AWESOME ? REWARD_ELEMENT_ENTER_DELAY : REWARD_ELEMENT_AWESOME_ENTER_DELAY);
			}

			// COOL and AWESOME both pass this test, because the enum order is NORMAL < COOL <
			// AWESOME.
			if (rewardItem._coolness >= RewardCoolness.COOL)
			{
				rewardItem._element.AnimateBackgroundEffect();
			}

			// Items with no base and no bonus amount keep their current quantity. When a bonus
			// exists the total is shown in green, for example base 50 and bonus 10 show 60 in
			// green.
			if (rewardItem._animateBaseAmount != 0 || rewardItem._animateBonusAmount != 0)
			{
				if(shouldSpeedUpElementAnimation)
				{
					//imitate that we have animated data
					rewardItem._element.SetQuantity(rewardItem._animateBaseAmount + rewardItem._animateBonusAmount, rewardItem._animateBonusAmount > 0 ? UIUtils.StyleGreen: Color.white);
				}
				else
				{
					rewardItem._element.AnimateData(rewardItem._animateBaseAmount, rewardItem._animateBonusAmount);
				}		
			}

			i++;
		}

        // This pass catches items that were mid-slide when speed-up was turned on. An x that
        // differs from the original means the item has not arrived, so its landing is reported
        // (duplicates are ignored). Its tweens and coroutines are then stopped and it is forced
        // into place with its final quantity.
        if (shouldSpeedUpElementAnimation)
        {
            foreach (RewardAnimationInfo rewardItem in rewardItems)
            {
                if (rewardItem._originalPosition.x != rewardItem._element.battleResultsRewardContainer.positionAndSize.x)
                {
                    OnRewardItemLanded(rewardItem);
                }
                rewardItem._element.battleResultsRewardContainer.StopAllCoroutines();
                rewardItem._element.battleResultsRewardContainer.setPosition(rewardItem._originalPosition);
                rewardItem._element.battleResultsRewardContainer.moveTo(new Rect(rewardItem._originalPosition.x, rewardItem._originalPosition.y, 1f, 1f), 0f);
                rewardItem._element.StopAllCoroutines();

                if (rewardItem._coolness >= RewardCoolness.COOL)
                {
                    rewardItem._element.AnimateBackgroundEffect();
                }

                if (rewardItem._animateBaseAmount != 0 || rewardItem._animateBonusAmount != 0)
                {
                    rewardItem._element.SetQuantity(
                        rewardItem._animateBaseAmount + rewardItem._animateBonusAmount,
                        rewardItem._animateBonusAmount > 0 ? UIUtils.StyleGreen : Color.white);
                }
            }
        }

        // Each soft or premium reward releases its currency animation from its own reward image.
        // The flags record that a release happened.
        foreach(RewardAnimationInfo reward in rewardItems)
        {
            if (reward._currencyType == RewardCurrency.SOFT)
            {
                _softCurrencyReleased = true;
                GlobalUi.Instance.Top.ReleaseSoftCurrencyAnimation(reward._element.battleResultsRewardImage, false);
            }
            else if (reward._currencyType == RewardCurrency.PREMIUM)
            {
                _premiumCurrencyReleased = true;
                GlobalUi.Instance.Top.ReleasePremiumCurrencyAnimation(reward._element.battleResultsRewardImage, false);
            }
        }
        // A currency with no matching reward is still released, with a null image. Every completed
        // run therefore makes at least one release call for each currency.
        if (!_softCurrencyReleased)
        {
            _softCurrencyReleased = true;
            GlobalUi.Instance.Top.ReleaseSoftCurrencyAnimation(null, false);
        }
        if (!_premiumCurrencyReleased)
        {
            _premiumCurrencyReleased = true;
            GlobalUi.Instance.Top.ReleasePremiumCurrencyAnimation(null, false);
        }
        // The callback is cleared after it is called, so a run invokes it at most once.
        yield return new WaitForSeconds(2.75f);
        if (_animationFinishedCallback != null)
        {
            _animationFinishedCallback();
            _animationFinishedCallback = null;
        }
	}

    /// <summary>
    /// Picks a tally sound from the battle outcome and the item's position: first item, last item,
    /// odd index, or even index. With 4 rewards the indices 0, 1, 2, 3 give First, 1, 2, Last. With
    /// a single reward only First plays, because index 0 is checked first. The domain falls back to
    /// the injector when _domain is null.
    /// </summary>
    private void PlayTallySFX(int rewardIndex, int totalNumberOfRewards)
    {
        AudioPoolSystem aps = AudioPoolSystem.Instance;
        AudioClip sfx = null;

        if (rewardIndex == 0)
        {
            sfx = (_domain ?? Injector.Instance.Get<Domain>()).BattleResult.Result == Outcome.Victory ? aps.UITallyWinFirst : aps.UITallyLossFirst;
        }
        else if (rewardIndex == totalNumberOfRewards - 1)
        {
            sfx = (_domain ?? Injector.Instance.Get<Domain>()).BattleResult.Result == Outcome.Victory ? aps.UITallyWinLast : aps.UITallyLossLast;
        }
        else if (rewardIndex % 2 == 1)
        {
            sfx = (_domain ?? Injector.Instance.Get<Domain>()).BattleResult.Result == Outcome.Victory ? aps.UITallyWin1 : aps.UITallyLoss1;
        }
        else
        {
            sfx = (_domain ?? Injector.Instance.Get<Domain>()).BattleResult.Result == Outcome.Victory ? aps.UITallyWin2 : aps.UITallyLoss2;
        }

        if (sfx != null)
        {
            aps.PlaySoundEffect(sfx);
        }
    }

	/// <summary>
	/// Passing false clears the flag for later items but does not undo items that have already
	/// snapped.
	/// </summary>
	public void SpeedUpElementAnimation(bool enable = true)
	{
		shouldSpeedUpElementAnimation = enable;
	}

    /// <summary>
    /// Releases any currency the current run has not released yet. After the coroutine's own
    /// release step both flags are true, so this call does nothing. Before any run both flags
    /// default to false, so both are released.
    /// </summary>
    public void ReleasePendingCurrencyAnimations()
    {
        if (!_softCurrencyReleased)
        {
            _softCurrencyReleased = true;
            GlobalUi.Instance.Top.ReleaseSoftCurrencyAnimation(null, false);
        }
        if (!_premiumCurrencyReleased)
        {
            _premiumCurrencyReleased = true;
            GlobalUi.Instance.Top.ReleasePremiumCurrencyAnimation(null, false);
        }
    }

	/// <summary>
	/// Passes the call through to every reward element. StopCyclingRewards below mirrors it.
	/// </summary>
	public void CycleRewards(List<RewardAnimationInfo> rewardElements)
	{
		foreach (RewardAnimationInfo reward in rewardElements)
		{
			reward._element.CycleRewards();
		}
	}

	public void StopCyclingRewards(List<RewardAnimationInfo> rewardElements)
	{
		foreach (RewardAnimationInfo reward in rewardElements)
		{
			reward._element.StopCyclingRewards();
		}
	}

    public enum RewardCurrency
    {
        NONE,
        SOFT,
        PREMIUM,
    }

    /// <summary>
    /// The declaration order matters, because the coroutine tests _coolness &gt;= COOL.
    /// </summary>
    public enum RewardCoolness
    {
        NORMAL,
        COOL,
        AWESOME,
    }

    /// <summary>
    /// This is plain per-reward data. _originalPosition is the slide target, and the amounts drive
    /// the quantity display.
    /// </summary>
    public class RewardAnimationInfo
    {
        public BattleResultsRewardSmartElements _element;
        public RewardCoolness _coolness;
        public Vector3 _originalPosition;
        public RewardCurrency _currencyType;
        
        public RewardAnimationInfoOrdering _ordering;
        public RewardAnimationInfoOrdering Ordering { get { return _ordering; } }

        public int _animateBaseAmount;
        public int _animateBonusAmount;
    }

    /// <summary>
    /// Only XP is checked in this class, in OnRewardItemLanded.
    /// </summary>
    public enum RewardAnimationInfoOrdering
    {
        Gear,
        Unit,
        Rune,
        Gem,
        Potion,
        TrophyOrBanner,
        NexusKey,
        PackVoucher,
        XP,
        Gold,
        Other
    }


    private System.Action _animationFinishedCallback;

    /// <summary>
    /// These flags are reset when each run starts and are shared with
    /// ReleasePendingCurrencyAnimations to avoid a second release.
    /// </summary>
    private bool _softCurrencyReleased;
    private bool _premiumCurrencyReleased;
}
