/*
 * Holds the debug options screen's controls as public fields for the screen's logic to read and
 * wire, and adds no behaviour beyond the Elements base. Each field is public and so serialized by
 * Unity. HideInInspector only keeps it out of the inspector, so its prefab link is kept while it
 * stays hidden.
 */
using iGUI;
using UnityEngine;

/// <summary>
/// Elements of the debug options screen (DebugOptionsScreenV): store and log switches, language and time-of-day lists, grant and reset buttons, ids and the exit button.
/// </summary>
public class DebugOptionsScreenElements : Elements
{
    [HideInInspector]
    public iGUIButton ExitButton;

    [HideInInspector]
    public iGUISwitch DevStoreSwitch;

    [HideInInspector]
    public iGUISwitch DevSuspendPurchaseProcessingSwitch;

    [HideInInspector]
    public iGUISwitch DevTreatReceiptsAsLooseSwitch;

    [HideInInspector]
    public iGUISwitch LogErrorPopupSwitch;

    [HideInInspector]
    public iGUIDropDownList LanguageDropDownList;

    [HideInInspector]
    public iGUIDropDownList DayTimeDropDownList;

    [HideInInspector]
    public iGUIFloatHorizontalSlider ResolutionScale;

    [HideInInspector]
    public iGUIButton ToggleResolution;

    [HideInInspector]
    public iGUIButton FPSButton;

    [HideInInspector]
    public iGUIButton CreamButton;

    [HideInInspector]
    public iGUIButton HighEndSquadButton;

    [HideInInspector]
    public iGUIButton LevelUpButton;

    [HideInInspector]
    public iGUIButton RunesButton;

    [HideInInspector]
    public iGUIButton UnitsButton;

    /// <summary>
    /// Groups the grant controls. UnitDefField below is a free-text field, so whatever is typed
    /// reaches the screen as a string, not a number.
    /// </summary>
    [HideInInspector]
    public iGUIContainer GrantUnitsContainer;

    [HideInInspector]
    public iGUITextfield UnitDefField;

    [HideInInspector]
    public iGUITextfield AllyIDField;

    [HideInInspector]
    public iGUIButton AllyRequestButton;

    [HideInInspector]
    public iGUIButton EnableSkipButton;

    [HideInInspector]
    public iGUIButton ResetAchievementProgress;

    [HideInInspector]
    public iGUIButton ResetProfile;

    [HideInInspector]
    public iGUIButton ShowNativeLeaderboardButton;

    [HideInInspector]
    public iGUIButton ToggleEFAButton;

    /// <summary>
    /// SellIDLabel and SynergyIDLabel are labels, so these ids are only displayed here and cannot
    /// be edited.
    /// </summary>
    [HideInInspector]
    public iGUILabel SellIDLabel;

    [HideInInspector]
    public iGUILabel SynergyIDLabel;
}
