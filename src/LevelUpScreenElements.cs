/*
 * Holds the widgets of the level-up screen, all hidden from the inspector and assigned outside
 * code. They include a title, a full-screen button, separate header images for the common,
 * uncommon, rare, epic, legendary and mythic rarities, and labels for level, rarity, XP, power and
 * health. There is also an XP progress bar and a tap-to-continue prompt.
 */
using iGUI;
using UnityEngine;

public class LevelUpScreenElements : Elements
{
    [HideInInspector] public iGUILabel TitleLabel;
    [HideInInspector] public iGUIButton FullScreenButton;
    [HideInInspector] public iGUIContainer LevelUpContainer;
    [HideInInspector] public iGUIContainer LevelUpHealthContainer;
    [HideInInspector] public iGUIImage LevelUpCommonHeader;
    [HideInInspector] public iGUIImage LevelUpEpicHeader;
    [HideInInspector] public iGUIImage LevelUpLegendaryHeader;
    [HideInInspector] public iGUIImage LevelUpRareHeader;
    [HideInInspector] public iGUIImage LevelUpUncommonHeader;
    [HideInInspector] public iGUIImage LevelUpMythicHeader;
    [HideInInspector] public iGUILabel LevelUpTitleLabel;
    [HideInInspector] public iGUILabel LevelUpScreen_LevelLabel;
    [HideInInspector] public iGUILabel LevelUpRarityLabel;
    [HideInInspector] public iGUILabel LevelUpXPLabel;
    [HideInInspector] public iGUILabel LevelUpPowerLabel;
    [HideInInspector] public iGUILabel LevelUpHealthLabel;
    [HideInInspector] public iGUICGProgressBar LevelXPBar;
    [HideInInspector] public iGUILabel XP;
    [HideInInspector] public iGUILabel Power;
    [HideInInspector] public iGUILabel Health;
    [HideInInspector] public iGUILabel TapToContinueLabel;
}
