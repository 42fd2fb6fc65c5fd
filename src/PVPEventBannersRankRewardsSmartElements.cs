/*
 * Fills one reward row from a rank award and keeps that award in RankAward. SetData always turns
 * the separator back on, so a row that should show none needs HideSeparator called after SetData,
 * not before.
 */
using System.Collections.Generic;
using iGUI;
using UnityEngine;

/// <summary>
/// One row of a banner event's rank reward list: the bracket's ranks and its top reward, marked
/// when the player's rank falls in it, with a separator under it.
/// </summary>
public class PVPEventBannersRankRewardsSmartElements : Elements
{
    [HideInInspector]
    public iGUILabel PVPEventBannersRankRewards_RanksLabel;
    [HideInInspector]
    public iGUIImage PVPEventBannersRankRewards_RewardImage;
    [HideInInspector]
    public iGUILabel PVPEventBannersRankRewards_RewardLabel;
    [HideInInspector]
    public iGUIImage PVPEventBannersRankRewards_PlayerHighlight;
    [HideInInspector]
    public iGUIImage PVPEventBannersRankRewards_Separator;

    public GameEventRankAwardDO RankAward { get; private set; }

    public void SetData(GameEventRankAwardDO rankAward, int playerRank, PVPEventInfoPopupView parent, List<ResourceHandle> textureHandles)
    {
        RankAward = rankAward;
        // The award's ranks are shifted by one for display: HighestRank 0 and LowestRank 9 read as
        // 1 and 10 in the bracket text.
        PVPEventBannersRankRewards_RanksLabel.label.text = Injector.Instance.Get<LocalizationManager>().LocalizeAndFormat("PVP_EVENT_RANK_BRACKET", rankAward.HighestRank + 1, rankAward.LowestRank + 1);
        PVPEventBannersRankRewards_PlayerHighlight.setEnabled(rankAward.IntersectsPlayersRank(playerRank));
        PVPEventBannersRankRewards_Separator.setEnabled(true);

        string assetName;
        int count;
        string frameName;
        bool hasTopReward = rankAward.GetTopRewardAsset(out assetName, out count, out frameName);
        PVPEventBannersRankRewards_RewardImage.setEnabled(hasTopReward);
        // Without a top reward the image is hidden and the label blanked; with count 5 the label
        // reads +5.
        PVPEventBannersRankRewards_RewardLabel.label.text = hasTopReward ? "+" + count : string.Empty;
        if (hasTopReward)
        {
            // The texture loads only when there is a top reward, and the caller's handle list is
            // passed along with it.
            ResourceCacheUtil.LoadTextureIntoIGUIImage(assetName, PVPEventBannersRankRewards_RewardImage, textureHandles);
        }
    }

    public void HideSeparator()
    {
        PVPEventBannersRankRewards_Separator.setEnabled(false);
    }
}
