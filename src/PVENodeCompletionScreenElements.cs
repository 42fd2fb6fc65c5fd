using iGUI;
using UnityEngine;

/// <summary>
/// Controls of the screen shown when a map node is completed: the victories toward mastery, the
/// payouts and a button covering the whole screen to go on.
/// </summary>
public class PVENodeCompletionScreenElements : Elements
{
    [HideInInspector]
    public iGUILabel QuestCompleteLabel;
    [HideInInspector]
    public iGUILabel UnlockedLabel;
    [HideInInspector]
    public iGUIImage InProgressBackgroundImage;
    [HideInInspector]
    public iGUILabel InProgressVictoriesLabel;
    [HideInInspector]
    public iGUIImage MasteryBackgroundImage;
    [HideInInspector]
    public iGUILabel MasteryVictoriesLabel;
    [HideInInspector]
    public iGUILabel GoldPayoutLabel;
    [HideInInspector]
    public iGUILabel GemsPayoutLabel;
    [HideInInspector]
    public iGUILabel TapAnywhereLabel;
    [HideInInspector]
    public iGUIButton WholeScreenButton;
}
