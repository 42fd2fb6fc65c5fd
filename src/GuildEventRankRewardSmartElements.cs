/*
 * Holds a reward row's container, label and icon references, with no behaviour of its own.
 */
using UnityEngine;

using iGUI;

public class GuildEventRankRewardSmartElements : Elements
{
    [HideInInspector]
    public iGUIContainer RewardContainer;

    [HideInInspector]
    public iGUILabel RewardLabel;

    [HideInInspector]
    public iGUIImage RewardIcon;
}
