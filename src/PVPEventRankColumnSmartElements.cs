using System.Collections.Generic;
using iGUI;
using UnityEngine;

/// <summary>
/// One column of an event's rank reward summary: the bracket's title and ranks and its top
/// reward; the column holding the player's rank is highlighted.
/// </summary>
public class PVPEventRankColumnSmartElements : Elements
{
    [HideInInspector]
    public iGUIContainer PVPEventRankColumn_MainContainer;
    [HideInInspector]
    public iGUILabel PVPEventRankColumn_TitleLabel;
    [HideInInspector]
    public iGUILabel PVPEventRankColumn_RanksLabel;
    [HideInInspector]
    public iGUIImage PVPEventRankColumn_RewardImage;
    [HideInInspector]
    public iGUILabel PVPEventRankColumn_RewardLabel;
    [HideInInspector]
    public iGUIImage PVPEventRankColumn_PlayerHighlight;

    /// <summary>
    /// Fills the column for the award at index (0 is the best bracket) out of columnCount.
    /// </summary>
    public void SetData(GameEventRankAwardDO rankAward, int index, int columnCount, int playerRank, PVPEventInfoPopupView parent, List<ResourceHandle> textureHandles)
    {
        LocalizationManager lm = Injector.Instance.Get<LocalizationManager>();
        PVPEventRankColumn_TitleLabel.label.text = lm.Localize(rankAward.TitleKey);
        PVPEventRankColumn_RanksLabel.label.text = lm.LocalizeAndFormat("PVP_EVENT_RANK_BRACKET", rankAward.HighestRank + 1, rankAward.LowestRank + 1);
        PVPEventRankColumn_PlayerHighlight.setEnabled(rankAward.IntersectsPlayersRank(playerRank));

        string assetName;
        int count;
        string frameName;
        bool hasTopReward = rankAward.GetTopRewardAsset(out assetName, out count, out frameName);
        PVPEventRankColumn_RewardImage.setEnabled(hasTopReward);
        PVPEventRankColumn_RewardLabel.label.text = hasTopReward ? "+" + count : string.Empty;
        if (hasTopReward)
        {
            ResourceCacheUtil.LoadTextureIntoIGUIImage(assetName, PVPEventRankColumn_RewardImage, textureHandles);
        }
    }
}
