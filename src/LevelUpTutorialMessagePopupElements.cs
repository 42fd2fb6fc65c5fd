using iGUI;
using UnityEngine;

/// <summary>
/// Elements of the level-up tutorial popup (LevelUpTutorialMessagePopupV): the guide picture, the message and the go and close buttons.
/// </summary>
public class LevelUpTutorialMessagePopupElements : Elements
{
    [HideInInspector]
    public iGUIContainer LevelUpTutorialMessageContainer;

    [HideInInspector]
    public iGUIImage LevelUpGuideImage;

    [HideInInspector]
    public iGUILabel LevelUpLabel;

    [HideInInspector]
    public iGUIButton LevelUpGoButton;

    [HideInInspector]
    public iGUIButton LevelUpSkipButton;
}
