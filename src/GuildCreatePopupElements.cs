/*
 * Holds the iGUI widgets of the guild create and settings popup as public fields and has no logic
 * of its own, so showing, hiding and reading them is up to the code that uses the class.
 * HideInInspector keeps each field out of the Unity Inspector, while the field stays public and
 * reachable from code.
 */
using iGUI;
using UnityEngine;

/// <summary>
/// Elements of the guild create and settings popup (GuildCreateV): name, description, message of the day, language, emblem, minimum level and status entries, with the create (cost) and save buttons.
/// </summary>
public class GuildCreatePopupElements : Elements
{
    [HideInInspector]
    public iGUIButton BackButton;

    [HideInInspector]
    public iGUIButton BackButton2;

    [HideInInspector]
    public iGUIButton CancelButton;

    [HideInInspector]
    public iGUIButton ChooseLanguageButton;

    /// <summary>
    /// This is an image, so it needs a texture path. GuildIconListDO.GetIconAtIndex maps emblem
    /// indexes 1 to 16 to paths, and any other index, such as 0, falls back to the path of emblem
    /// 1.
    /// </summary>
    [HideInInspector]
    public iGUIImage ChosenEmblem;

    [HideInInspector]
    public iGUIButton CloseButton;

    [HideInInspector]
    public iGUIButton CreateGuildButton;

    [HideInInspector]
    public iGUIContainer CreateGuildButtonContainer;

    [HideInInspector]
    public iGUILabel CreateGuildCost;

    [HideInInspector]
    public iGUILabel CreateGuildLabel;

    [HideInInspector]
    public iGUIContainer DisabledCover;

    [HideInInspector]
    public iGUIButton DisabledSaveButton;

    [HideInInspector]
    public iGUIListBox EmblemList;

    [HideInInspector]
    public iGUITextfield GuildDescriptionTextfield;

    [HideInInspector]
    public iGUILabel GuildDescriptionTitleLabel;

    [HideInInspector]
    public iGUILabel GuildNameLabel;

    [HideInInspector]
    public iGUITextfield GuildNameTextfield;

    [HideInInspector]
    public iGUILabel GuildStatusApplicationOnlyLabel;

    [HideInInspector]
    public iGUILabel GuildStatusClosedLabel;

    [HideInInspector]
    public iGUILabel GuildStatusLabel;

    [HideInInspector]
    public iGUILabel GuildStatusOpenLabel;

    [HideInInspector]
    public iGUILabel LanguageLabel;

    [HideInInspector]
    public iGUIButton LeftArrow;

    [HideInInspector]
    public iGUILabel MessageOfTheDayLabel;

    [HideInInspector]
    public iGUITextfield MessageOfTheDayTextfield;

    [HideInInspector]
    public iGUILabel MinimumLevelLabel;

    /// <summary>
    /// This is a text field, while GuildDO.MinimumPlayerLevel is an int, so the entered text and
    /// the stored level have to be converted in each direction.
    /// </summary>
    [HideInInspector]
    public iGUITextfield MinimumLevelTextfield;

    [HideInInspector]
    public iGUILabel NoEditLabel;

    [HideInInspector]
    public iGUIButton RightArrow;

    [HideInInspector]
    public iGUIButton SaveButton;

    /// <summary>
    /// There is one toggle for each GuildStatus value, and because they are separate toggles,
    /// nothing in this class keeps just one of them on.
    /// </summary>
    [HideInInspector]
    public iGUIToggleButton StatusApplicationOnlyButton;

    [HideInInspector]
    public iGUIToggleButton StatusClosedButton;

    [HideInInspector]
    public iGUIToggleButton StatusOpenButton;

    [HideInInspector]
    public iGUILabel TitleLabel;
}
