/*
 * Holds one history row's widget references: guild emblems, versus, description and time labels,
 * battle button and XP readout.
 */
using UnityEngine;

public class HistoryLineSmartElements : Elements
{
    public iGUI.iGUIContainer GuildContainer = null;
    public iGUI.iGUIImage AttackerGuildEmblem = null;
    public iGUI.iGUIImage DefenderGuildEmblem = null;
    public iGUI.iGUILabel VersusLabel = null;
    public iGUI.iGUILabel DescriptionLabel = null;
    public iGUI.iGUILabel TimeLabel = null;
    public iGUI.iGUIButton BattleButton = null;

    public iGUI.iGUIContainer XPContainer = null;
    public iGUI.iGUILabel XPLabel = null;
}
