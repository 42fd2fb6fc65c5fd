using iGUI;
using UnityEngine;

/// <summary>
/// Elements of the login screen (LoginScreenV): the login buttons, the player-name entry and the EULA panel.
/// </summary>
public class LoginScreenElements : Elements
{
    [HideInInspector]
    public iGUIContainer ButtonSelectContainer;

    [HideInInspector]
    public iGUILabel ButtonSelectContainerTitleLabel;

    [HideInInspector]
    public iGUILabel ButtonSelectContainerMessageLabel;

    [HideInInspector]
    public iGUIButton FacebookButton;

    [HideInInspector]
    public iGUIButton GuestButton;

    [HideInInspector]
    public iGUIContainer NameEntryContainer;

    [HideInInspector]
    public iGUILabel NameEntryPromptLabel;

    [HideInInspector]
    public iGUITextfield NameEntryTextField;

    [HideInInspector]
    public iGUIButton SetNameButton;

    [HideInInspector]
    public iGUIContainer EulaContainer;

    [HideInInspector]
    public iGUILabel EulaTitleLabel;

    [HideInInspector]
    public iGUILabel EulaTextLabel;

    [HideInInspector]
    public iGUIButton EulaAcceptButton;

    [HideInInspector]
    public iGUIButton EulaDeclineButton;

    [HideInInspector]
    public iGUIButton EULAButton;

    [HideInInspector]
    public iGUIButton PrivacyPolicyButton;

    [HideInInspector]
    public iGUIButton TermsOfServiceButton;
}
