using System.Collections.Generic;
using iGUI;
using UnityEngine;

/// <summary>
/// Controls of the popup that celebrates the rewards of a finished nexus map: the currency reward
/// row (centred by the position helper), the unit, rune and gear reveal cards with their detail
/// panels, and the navigation buttons (a pair for rewards with a chaser unit, a pair without).
/// </summary>
public class NexusRewardCelebrationPopupElements : Elements
{
    /// <summary>
    /// Relative width one currency reward takes in the row.
    /// </summary>
    private const float REWARD_ELEMENT_WIDTH = 0.2f;

    [HideInInspector]
    public iGUILabel TitleLabel;
    [HideInInspector]
    public iGUILabel InstructionsLabel;
    [HideInInspector]
    public iGUIContainer PopupShapeContainer;
    [HideInInspector]
    public iGUIButton ReplayMapButton;
    [HideInInspector]
    public iGUIButton ReturnToPVEHubButton;
    [HideInInspector]
    public iGUIButton ReplayMapButtonWithChaser;
    [HideInInspector]
    public iGUIButton ReturnToPVEHubButtonWithChaser;
    [HideInInspector]
    public iGUIContainer RewardDetailsContainer;
    [HideInInspector]
    public iGUIButton DismissRewardDetailsButton;
    [HideInInspector]
    public iGUIContainer UnitDetailsPositioningContainer;
    [HideInInspector]
    public iGUIContainer RuneDetailsPositioningContainer;
    [HideInInspector]
    public iGUIContainer GearDetailsPositioningContainer;
    [HideInInspector]
    public iGUIScrollView UnitAndRuneRewardsScrollArea;
    [HideInInspector]
    public iGUIContainer UnitAndRuneAspectContainer;

    public NexusCurrencyRewardElements keyRewardElement;
    public NexusCurrencyRewardElements voucherRewardElement;
    /// <summary>
    /// Every reward element of the row in display order, the key and voucher ones included.
    /// </summary>
    public List<NexusCurrencyRewardElements> rewardElementsList = new List<NexusCurrencyRewardElements>();

    /// <summary>
    /// Gives the x of each used reward element so that the used ones sit centred in the row.
    /// </summary>
    public class RewardPositionHelper
    {
        private readonly float _start;

        public RewardPositionHelper(int numberOfRewards)
        {
            _start = (1f - numberOfRewards * REWARD_ELEMENT_WIDTH) / 2f;
        }

        public float GetRewardPosition(int index)
        {
            return _start + index * REWARD_ELEMENT_WIDTH;
        }
    }

    public RewardPositionHelper GetRewardPositionHelper(int numberOfRewards)
    {
        return new RewardPositionHelper(numberOfRewards);
    }

    /// <summary>
    /// The row's element for a currency, or null when the row has none for it.
    /// </summary>
    public NexusCurrencyRewardElements GetRewardElement(CurrencyEnum currency)
    {
        foreach (NexusCurrencyRewardElements element in rewardElementsList)
        {
            if (element != null && element != keyRewardElement && element != voucherRewardElement && element.CurrencyType == currency)
            {
                return element;
            }
        }
        return null;
    }

    /// <summary>
    /// Lets the top bar count the won coins and gems up, flying them from the shown rewards.
    /// </summary>
    public void PlayHUDAnims()
    {
        NexusCurrencyRewardElements gold = GetRewardElement(CurrencyEnum.Gold);
        NexusCurrencyRewardElements gems = GetRewardElement(CurrencyEnum.Gems);
        GlobalUi.Instance.Top.ReleaseSoftCurrencyAnimation(gold != null && gold.IsVisible ? gold.CurrencySpawnPoint : null, false);
        GlobalUi.Instance.Top.ReleasePremiumCurrencyAnimation(gems != null && gems.IsVisible ? gems.CurrencySpawnPoint : null, false);
    }

    /// <summary>
    /// Releases the top bar's currency holds, skipping their count-up.
    /// </summary>
    public void AllowCurrencyAnimationsToPlay()
    {
        GlobalUi.Instance.Top.ReleaseSoftCurrencyAnimation(null, true);
        GlobalUi.Instance.Top.ReleasePremiumCurrencyAnimation(null, true);
    }

    public void HideNavigationButtonsAndFlavorText()
    {
        ReplayMapButton.setEnabled(false);
        ReturnToPVEHubButton.setEnabled(false);
        ReplayMapButtonWithChaser.setEnabled(false);
        ReturnToPVEHubButtonWithChaser.setEnabled(false);
        InstructionsLabel.setEnabled(false);
    }

    /// <summary>
    /// Shows the button pair that fits the rewards; the flavour text shows with it.
    /// </summary>
    public void ShowNavigationButtonsAndFlavorText(bool rewardsIncludeChaserUnit)
    {
        ReplayMapButton.setEnabled(!rewardsIncludeChaserUnit);
        ReturnToPVEHubButton.setEnabled(!rewardsIncludeChaserUnit);
        ReplayMapButtonWithChaser.setEnabled(rewardsIncludeChaserUnit);
        ReturnToPVEHubButtonWithChaser.setEnabled(rewardsIncludeChaserUnit);
        InstructionsLabel.setEnabled(true);
    }
}
