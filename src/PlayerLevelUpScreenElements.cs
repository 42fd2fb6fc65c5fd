/*
 * Holds the level-up popup's widgets: a click overlay, background, title, tap prompt, three
 * message labels and a gold reward container with its label, all hidden from the Unity inspector.
 */
using iGUI;
using UnityEngine;

public class PlayerLevelUpScreenElements : Elements
{
    [HideInInspector]
    public iGUIImage ClickOverlay;
    [HideInInspector]
    public iGuiNineSlice Background;
    [HideInInspector]
    public iGUILabel LevelUpLabel;
    [HideInInspector]
    public iGUILabel TapToContinueLabel;
    [HideInInspector]
    public iGUILabel LevelUpMessage1;
    [HideInInspector]
    public iGUILabel LevelUpMessage2;
    [HideInInspector]
    public iGUILabel LevelUpMessage3;
    [HideInInspector]
    public iGUIContainer GoldRewardContainer;
    [HideInInspector]
    public iGUILabel GoldRewardLabel;
}
