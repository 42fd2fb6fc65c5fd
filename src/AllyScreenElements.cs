using iGUI;
using UnityEngine;

/// <summary>
/// Elements of the ally screen (AllyScreenV): the ally and request tabs with their lists, the invite buttons (Facebook, e-mail, SMS) with the invite incentive, and the close controls.
/// </summary>
public class AllyScreenElements : Elements
{
    [HideInInspector]
    public iGUIButton AllyListButton;

    [HideInInspector]
    public iGUIButton AllyRequestButton;

    [HideInInspector]
    public iGUIListBox AllyRequestList;

    [HideInInspector]
    public iGUIContainer AllyRequestTabContents;

    [HideInInspector]
    public iGUIContainer AllyTabContents;

    [HideInInspector]
    public iGUIButton ClickCatcher;

    [HideInInspector]
    public iGUIButton CloseButton;

    [HideInInspector]
    public iGUILabel InviteCTALabel;

    [HideInInspector]
    public iGUIButton InviteEmailButton;

    [HideInInspector]
    public iGUIButton InviteFacebookButton;

    [HideInInspector]
    public iGUILabel InviteIncentiveCTALabel;

    [HideInInspector]
    public iGUIContainer InviteRewardContainer;

    [HideInInspector]
    public iGUIImage InviteRewardImage;

    [HideInInspector]
    public iGUIButton InviteSMSButton;

    [HideInInspector]
    public iGUIListBox MainListBox;

    [HideInInspector]
    public iGUIImage TabsBackground;

    [HideInInspector]
    public iGUILabel TitleLabel;

    [HideInInspector]
    public iGUILabel TitleNameLabel;
}
