using System;
using System.Collections;
using iGUI;


/// <summary>
/// Asks the player to add allies; inviting opens the add-ally tab of the ally screen, and declining
/// runs an optional callback.
/// </summary>
public class SocialInviteFriendsPopupView : PopupView {
    /// <summary>
    /// The transition info value under this key must be an Action; any other type is ignored.
    /// </summary>
    public const string DISMISSED_CALLBACK_ACTION = "DismissedCallbackAction";

    /// Localization constants used within this popup.
    private const string INVITE_LOC_STRING = "INVITE_1";
    private const string NO_THANKS_LOC_STRING = "NO_THANKS";

    private const string ADD_ALLIES_TITLE_LOC_STRING = "ADD_ALLIES_TITLE";
    private const string ADD_ALLIES_MESSAGE_LOC_STRING = "ADD_ALLIES_MESSAGE";

    [Inject]
    private SocialInviteTriggers _socialInviteTriggers;

    /// Returns the elements associated to this popup.
    private SocialInviteFriendsPopupElements Elements {
        get{return (SocialInviteFriendsPopupElements) _elements;}
    }

    /// Triggered when the popup is initialized.
    public override bool UIC_Initialize(UIC_Callback callback) {
        
        // Default prefab
        this.SetPrefab("SocialInviteFriendsPopupV");

        // Call parent initializer
        return base.UIC_Initialize(callback);
    }

    /// Triggered when the popup is ready to be shown.
    public override void UIC_OnReadyToShow() {
        // Call parent method
        base.UIC_OnReadyToShow();

        // Sync UI callbacks
        this.Elements.InviteButton.clickUpCallback = OnInvite;
        this.Elements.NoThanksButton.clickUpCallback = OnNoThanks;
        // Runs on every ready-to-show, so the invite-shown event is raised each time the popup
        // appears.
        this.Elements.InviteButton.label.text = _localizationManager.Localize(INVITE_LOC_STRING);
        this.Elements.NoThanksButton.label.text = _localizationManager.Localize(NO_THANKS_LOC_STRING);
        this.Elements.CTATitleLabel.label.text = _localizationManager.Localize(ADD_ALLIES_TITLE_LOC_STRING);
        this.Elements.MessageLabel.label.text = _localizationManager.Localize(ADD_ALLIES_MESSAGE_LOC_STRING);

        // Raise the invite shown event
        _socialInviteTriggers.OnInviteCTAShown();
    }

    /// Triggered when the player wants to dismiss the popup.
    private void OnNoThanks(iGUIElement caller = null) {        
        // Invoke the callback
        Action dismissedCallback = this.GetTransitionInfoItem(DISMISSED_CALLBACK_ACTION) as Action;
        // The callback is optional; without it the popup just closes.
        if (dismissedCallback != null) {
            dismissedCallback();
        }

        // Dismiss this popup
        Destroy();
    }

    /// Triggered when the player wants to open ally invite page.
    private void OnInvite(iGUIElement caller = null) {
        // Plain string keys and values passed to MainScreenState; nothing checks them at compile
        // time. The dismissed callback is not run on this path.
        Hashtable _stateTransitionInfo = new Hashtable();
        _stateTransitionInfo.Add ("initMainScreenPopup", "AllyScreenView");
        _stateTransitionInfo.Add("AllyPopupView.OpenTabWhenViewOpens", "AllyPopupView.AddAllyTab");

        // Enter MainScreenState
        _stateController.EnterState<MainScreenState>(_stateTransitionInfo, BusyOverlay.BusyOverlayMode.darkenedScreen, 0f, "CLICKCATCHER_WAIT");
    }
    
    /// Triggered when the back button is pressed.
    public override bool OnBackPressed() {
        // Dismiss
        OnNoThanks();
        // Back counts as declining, so the dismissed callback runs.
        return true;
    }
}
