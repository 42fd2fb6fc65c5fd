/*
 * Holds one leaderboard row's widgets and sets its rank display. It tints the rank icon by reward
 * bracket and swaps between the first-place icon and the numbered rank. Each method returns
 * without changes when a widget it uses is unassigned.
 */
using UnityEngine;

public class LeaderboardItemSmartElements : Elements, ILoggable
{

    public iGUI.iGUIContainer container = null;
    
    public iGUI.iGUILabel RankLabel = null;
    public iGUI.iGUILabel NameLabel = null;
    public iGUI.iGUILabel TrophiesLabel = null;
    public iGUI.iGUIButton BattleButton = null;
    public iGUI.iGUIButton ClaimButton = null;

    public iGUI.iGUILabel WonTitleLabel = null;
    public iGUI.iGUILabel LostTitleLabel = null;
    public iGUI.iGUILabel WonValueLabel = null;
    public iGUI.iGUILabel LostValueLabel = null;
    
    public iGUI.iGUIImage RankIcon = null;
    public iGUI.iGUIImage FirstRankIcon = null;

    public iGUI.iGUIImage RankChangeEffectImage = null;
    public bool RunningAnimateChangeEffectCoroutine = false;

    public iGUI.iGUIContainer RankIconContainer = null;
    public iGUI.iGUIContainer FirstRankIconContainer = null;
    public iGUI.iGUIContainer LocalPlayerContainer = null;

    /// <summary>
    /// The event maps the position to a bracket index, and only that index picks the color; the
    /// matched award returned through the out parameter is not used.
    /// </summary>
    public void SetRankIconColor(GameEventDO currentGameEvent, int leaderBoardPosition)
    {
        if (RankIcon == null)
        {
            return;
        }
        GameEventRankAwardDO lastMatchingBracket = null;                
        int rankBracket = currentGameEvent.FindCurrentRankBracket(leaderBoardPosition, out lastMatchingBracket);
        RankIcon.backgroundColor = UIUtils.FindRewardBracketColor(rankBracket);        
    }

    public void ShowRankIcon(int leaderBoardPosition)
    {    
        if (FirstRankIconContainer == null)
        {
            return;
        }
        if (RankIconContainer == null)
        {
            return;
        }
        if (RankLabel == null)
        {
            return;
        }

        // Position 1 shows only the first-place icon; any other value, 0 included, shows the
        // regular icon and the rank label.
        if (leaderBoardPosition == 1)
        {            
            FirstRankIconContainer.enabled = true;
            RankIconContainer.enabled = false;
            RankLabel.enabled = false;
        }
        else
        {   
            FirstRankIconContainer.enabled = false;
            RankIconContainer.enabled = true;
            RankLabel.enabled = true;            
        }
    }

    /// <summary>
    /// Applies the given scale to the rank-change effect image, skipping it when the image is
    /// unassigned.
    /// </summary>
    void UpdateRankChangeEffectScale(float val)
    {
        if (RankChangeEffectImage != null)
        {
            RankChangeEffectImage.setScale(val);
        }        
    }
}
