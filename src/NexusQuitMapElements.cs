using iGUI;
using UnityEngine;

/// <summary>
/// Controls of the popup that asks whether to leave a nexus map: the loot that would be kept, the
/// potions, the revive offer and the quit, stay and confirm buttons.
/// </summary>
public class NexusQuitMapElements : Elements
{
    [HideInInspector]
    public iGUILabel QuitMapTitle;
    [HideInInspector]
    public iGUILabel QuitMapBody;
    [HideInInspector]
    public iGUIContainer LootContainer;
    [HideInInspector]
    public iGUIContainer NoLootContainer;
    [HideInInspector]
    public iGUIContainer PotionsContainer;
    [HideInInspector]
    public iGUILabel PotionsLabel;
    [HideInInspector]
    public iGUIContainer ReviveButtonContainer;
    [HideInInspector]
    public iGUIButton ReviveButton;
    [HideInInspector]
    public iGUILabel ReviveLabel;
    [HideInInspector]
    public iGUILabel ReviveCostLabel;
    [HideInInspector]
    public iGUIButton QuitMapButton;
    [HideInInspector]
    public iGUIButton StayButton;
    [HideInInspector]
    public iGUIContainer ConfirmContainer;
    [HideInInspector]
    public iGUIButton ConfirmButton;
    [HideInInspector]
    public iGUIButton ConfirmYesButton;
    [HideInInspector]
    public iGUIButton ConfirmNoButton;
}
