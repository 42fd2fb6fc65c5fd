using iGUI;
using UnityEngine;

/// <summary>
/// Controls of the PvE hub: the quest (campaign) panel, the row of nexus events with its scroll
/// buttons, the nexus key inventory and the news button.
/// </summary>
public class PVEHubPopupElements : Elements
{
    private static readonly string QUEST_PROGRESS_FORMAT = "{0}/{1}";

    [HideInInspector]
    public iGUIButton PVEHubPopupElements_Close;
    [HideInInspector]
    public iGUIButton PVEHubPopupElements_QuestContinueButton;
    [HideInInspector]
    public iGUILabel PVEHubPopupElements_QuestProgressLabel;
    [HideInInspector]
    public iGUIScrollView PVEHubPopupElements_NexusEventScroll;
    [HideInInspector]
    public iGUIButton PVEHubPopupElements_NexusLeftScrollButton;
    [HideInInspector]
    public iGUIButton PVEHubPopupElements_NexusRightScrollButton;
    [HideInInspector]
    public iGUIContainer PVEHubPopupElements_NexusPlaceholderContainer;
    [HideInInspector]
    public iGUIContainer KeyScrollContainer;
    [HideInInspector]
    public iGUIScrollView NexusKeyInventoryScrollView;
    [HideInInspector]
    public iGUIContainer NexusKeyEmptyContainer;
    [HideInInspector]
    public iGUIButton NexusKeyInstructionButton;
    [HideInInspector]
    public iGUIButton ViewNewsfeedButton;
    [HideInInspector]
    public iGUIImage NewsfeedButtonGlow;

    /// <summary>
    /// Shows how far the player is on the current quest map (node step of node count).
    /// </summary>
    public void SetData(PVEStatusDO status)
    {
        MapStatusDO map = status.CurrentMap;
        PVEHubPopupElements_QuestProgressLabel.label.text = map == null ? string.Empty : string.Format(QUEST_PROGRESS_FORMAT, map.CurrentNodeStep, map.NodeCount);
    }

    public void ShowNexusUnlockInventory(bool show)
    {
        KeyScrollContainer.setEnabled(show);
    }

    /// <summary>
    /// With no keys owned the empty notice shows in place of the key list.
    /// </summary>
    public void ConfigureForUnlockItemCount(int count)
    {
        NexusKeyInventoryScrollView.setEnabled(count > 0);
        NexusKeyEmptyContainer.setEnabled(count == 0);
    }
}
