/*
 * Holds references to the widgets of the leaderboard popup and has no logic of its own. The fields
 * cover a title and close button, header labels for rank, name and trophies, and the player's own
 * rank, name, trophy count and icon. They also cover four tab buttons, four content containers,
 * four selected-state images and four list boxes, plus labels for a mission count and gold and gem
 * totals.
 */
using iGUI;
using UnityEngine;

/// <summary>
/// Provides a reference to all the iGUI elements for the Leaderboard Popup
/// </summary>
public class LeaderboardPopupElements : Elements {

    /// <summary>
    /// HideInInspector keeps these public fields out of the Unity inspector while leaving them
    /// reachable from other scripts.
    /// </summary>
    [HideInInspector]
    public iGUILabel PopupTitleLabel;
    [HideInInspector]
    public iGUIButton CloseButton;
    [HideInInspector]
    public iGUILabel TitleLabel;
    [HideInInspector]
    public iGUILabel TitleRankLabel;
    [HideInInspector]
    public iGUILabel TitleNameLabel;
    [HideInInspector]
    public iGUILabel TitleTrophiesLabel;
    [HideInInspector]
    public iGUIListBoxExposedBeforeDraw MainListBox;
    [HideInInspector]
    public iGUILabel PlayerRankLabel;
    [HideInInspector]
    public iGUILabel PlayerNameLabel;
    [HideInInspector]
    public iGUILabel PlayerTrophiesLabel;
    [HideInInspector]
    public iGUIImage PlayerTrophyIcon;
    [HideInInspector]
    public iGUIButton MissionsButton;
    [HideInInspector]
    public iGUIButton MyBattlesButton;
    [HideInInspector]
    public iGUIButton Leaderboard_TrophiesButton;
    [HideInInspector]
    public iGUIButton MyEventsButton;
    [HideInInspector]
    public iGUIContainer MissionsContents;
    [HideInInspector]
    public iGUIContainer LeaderboardTabContents;
    [HideInInspector]
    public iGUIContainer MyBattlesContents;
    [HideInInspector]
    public iGUIContainer MyEventsContents;
    [HideInInspector]
    public iGUIImage TrophiesSelectedImage;
    [HideInInspector]
    public iGUIImage MissionsSelectedImage;
    [HideInInspector]
    public iGUIImage MyEventsSelectedImage;
    [HideInInspector]
    public iGUIImage MyBattlesSelectedImage;
    [HideInInspector]
    public iGUIListBoxExposedBeforeDraw MyBattlesList;
    [HideInInspector]
    public iGUIListBoxExposedBeforeDraw MissionsListBox;
    [HideInInspector]
    public iGUIListBoxExposedBeforeDraw MyEventsList;
    [HideInInspector]
    public iGUILabel MissionsCountLabel;
    [HideInInspector]
    public iGUILabel GoldTotalLabel;
    [HideInInspector]
    public iGUILabel GemsTotalLabel;
}
