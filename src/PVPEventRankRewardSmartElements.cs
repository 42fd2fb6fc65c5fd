using iGUI;
using UnityEngine;

/// <summary>
/// One reward of a rank bracket in the event history: its image, quantity and the mark shown
/// once it has been claimed.
/// </summary>
public class PVPEventRankRewardSmartElements : Elements
{
    [HideInInspector]
    public iGUIContainer PVPEventRankReward_Container;
    [HideInInspector]
    public iGUIImage PVPEventRankReward_Image;
    [HideInInspector]
    public iGUILabel PVPEventRankReward_Label;
    [HideInInspector]
    public iGUIImage PVPEventRankReward_ClaimedImage;
}
