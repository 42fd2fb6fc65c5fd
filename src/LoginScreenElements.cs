/*
 * Holds the login screen's iGUI elements as public fields, grouped by the panel their names point
 * to, for the screen's code to show, hide and fill. Every field has HideInInspector, so Unity
 * still serializes it but leaves it out of the inspector.
 */
using iGUI;
using UnityEngine;

/// <summary>
/// Elements of the login screen (LoginScreenV): the login buttons, the player-name entry, the EULA panel, the account connection and conflict panels, and the web player's login and sync panels.
/// </summary>
public class LoginScreenElements : Elements
{
    [HideInInspector]
    public iGUIContainer ButtonSelectContainer;

    [HideInInspector]
    public iGUILabel ButtonSelectContainerTitleLabel;

    [HideInInspector]
    public iGUILabel ButtonSelectContainerMessageLabel;

    /// <summary>
    /// FacebookButton and LoginWithFacebookButton are separate elements with separate fields, as
    /// are LoginGPGSButton and GameServicesButton.
    /// </summary>
    [HideInInspector]
    public iGUIButton FacebookButton;

    [HideInInspector]
    public iGUIButton LoginWithFacebookButton;

    [HideInInspector]
    public iGUIButton LoginGPGSButton;

    [HideInInspector]
    public iGUIButton GameServicesButton;

    [HideInInspector]
    public iGUIButton GuestButton;

    /// <summary>
    /// The name entry group: a prompt, the text field the player types into, and SetNameButton.
    /// </summary>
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

    /// <summary>
    /// These three legal buttons are declared apart from the EULA panel's accept and decline
    /// buttons above.
    /// </summary>
    [HideInInspector]
    public iGUIButton EULAButton;

    [HideInInspector]
    public iGUIButton PrivacyPolicyButton;

    [HideInInspector]
    public iGUIButton TermsOfServiceButton;

    [HideInInspector]
    public iGUIContainer FBConnectContainer;

    [HideInInspector]
    public iGUILabel FBConnect_MessageLabel;

    [HideInInspector]
    public iGUIButton FBConnect_NotNowButton;

    [HideInInspector]
    public iGUIButton LinkFacebookAccountButton;

    /// <summary>
    /// The conflict panel pairs an LHS half and an RHS half, each with a container, a squad select
    /// button, a selection outline, and an empty and a filled check image.
    /// </summary>
    [HideInInspector]
    public iGUIContainer ConflictResolve_Container;

    [HideInInspector]
    public iGUILabel ConflictResolve_TitleLabel;

    [HideInInspector]
    public iGUILabel ConflictResolve_MessageLabel;

    [HideInInspector]
    public iGUIButton ConflictResolve_AcceptButton;

    [HideInInspector]
    public iGUIContainer ConflictResolve_LHSContainer;

    [HideInInspector]
    public iGUIButton ConflictResolve_LHSSquadSelectButton;

    [HideInInspector]
    public iGUIImage ConflictResolve_LHSSelectionOutlineImage;

    [HideInInspector]
    public iGUIImage ConflictResolve_LHSCheckImageEmpty;

    [HideInInspector]
    public iGUIImage ConflictResolve_LHSCheckImageFilled;

    /// <summary>
    /// Mirrors the LHS fields one for one; adding or renaming an element on one side without the
    /// other breaks that pairing.
    /// </summary>
    [HideInInspector]
    public iGUIContainer ConflictResolve_RHSContainer;

    [HideInInspector]
    public iGUIButton ConflictResolve_RHSSquadSelectButton;

    [HideInInspector]
    public iGUIImage ConflictResolve_RHSSelectionOutlineImage;

    [HideInInspector]
    public iGUIImage ConflictResolve_RHSCheckImageEmpty;

    [HideInInspector]
    public iGUIImage ConflictResolve_RHSCheckImageFilled;

    /// <summary>
    /// The web player panels: a login panel with confirm and cancel buttons, and a sync panel whose
    /// only button is WebPlayerSyncCloseButton.
    /// </summary>
    [HideInInspector]
    public iGUIContainer WebPlayerLoginContainer;

    [HideInInspector]
    public iGUILabel WebPlayerLoginContainerTitleLabel;

    [HideInInspector]
    public iGUILabel WebPlayerLoginContainerMessageLabel;

    [HideInInspector]
    public iGUIButton WebPlayerLoginConfirmButton;

    [HideInInspector]
    public iGUIButton WebPlayerLoginCancelButton;

    [HideInInspector]
    public iGUIContainer WebPlayerSyncContainer;

    [HideInInspector]
    public iGUILabel WebPlayerSyncContainerTitleLabel;

    [HideInInspector]
    public iGUILabel WebPlayerSyncContainerMessageLabel;

    [HideInInspector]
    public iGUIButton WebPlayerSyncCloseButton;
}
