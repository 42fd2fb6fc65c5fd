/*
 * Holds the King of the Hill leaderboard widgets: a recycling list box, the close, refresh,
 * previous and claim buttons, title labels and a refresh timer. It also holds a serialized list of
 * rank-reward rows. Each row groups a portrait, rank labels, a reward count, a highlight and a
 * button, and can localize its own rank title.
 */
using System;
using System.Collections.Generic;
using iGUI;
using UnityEngine;

public class LeaderboardKingOfTheHillElements : Elements
{
    #region UI Elements
    [HideInInspector]
    public iGUIObverixSmartObjectRecyclingListBox ListBoxLeaderboard;

    [HideInInspector]
    public iGUIButton ButtonClose;

    [HideInInspector]
    public iGUIButton ButtonRefresh;

    [HideInInspector]
    public iGUIButton ButtonPrevious;

    [HideInInspector]
    public iGUIButton ButtonClaim;

    [HideInInspector]
    public iGUILabel LabelPVPEventTitle;

    [HideInInspector]
    public iGUILabel LabelLeaderboardTitle;

    [HideInInspector]
    public iGUILabel LabelLeaderboardSubTitle;

    [HideInInspector]
    public iGUILabel LabelRefreshTimer;

    public List<RankRewardContainer> ListBoxRankRewards = new List<RankRewardContainer>();

    /// <summary>
    /// Marked Serializable so that rows in ListBoxRankRewards can be filled in through the Unity
    /// inspector.
    /// </summary>
    [Serializable]
    public class RankRewardContainer
    {
        public iGUIImage ImagePortrait;
        public iGUILabel LabelrankTitle;
        public iGUILabel LabelrankValue;
        public iGUILabel LabelRewardCount;
        public iGUIContainer ContainerHighlight;
        public iGUIButton ButtonToRank;

        public void Localize()
        {
            // Localizes only the rank title; the rank value and reward count are set elsewhere.
            LabelrankTitle.label.text = LocalizationManager.Instance.Localize("KOTH_LEADERBOARD_RANK");
        }
    }
    #endregion
}
