/*
 * Shows a localized incentive message with a close button and, when opened from an AllyPopupView,
 * email and SMS invite buttons. Each invite button appears only if the device plugin reports that
 * channel can send. A click forwards the matching share type to the ally popup's
 * CallInvitationPlugin. InitPopup must run before UIC_Show, which reads the stored ally popup. The
 * close button, scrim and back button all go through OnDismiss, which plays the close sound, runs
 * a one-shot dismiss callback and destroys the popup.
 */
using System;
using iGUI;
using UnityEngine;

public class SocialIncentivePopupView : PopupView {
    private const string ALLY_INVITE_SMS_BUTTON_LOC_STRING = "ALLY_INVITE_SMS_BUTTON";
    private const string ALLY_INVITE_EMAIL_BUTTON_LOC_STRING = "ALLY_INVITE_EMAIL_BUTTON";
    
    private const string ALLY_INVITE_SOCIAL_INCENTIVE_POPUP_TITLE = "ALLY_CODE_INCENTIVE_PAGE_TITLE";
    private const string ALLY_INVITE_SOCIAL_INCENTIVE_POPUP_MESSAGE = "ALLY_CODE_INCENTIVE_PAGE_MESSAGE";
    private const string ALLY_INVITE_SOCIAL_INCENTIVE_POPUP_SMALL_TEXT = "ALLY_CODE_INCENTIVE_PAGE_DISCLAIMER";

    [Inject]
    private IEmailAndSmsPlugin _emailAndSmsPlugin;

    /// <summary>
    /// Null when the caller was not an AllyPopupView; the invite channels are then hidden and the
    /// click handlers do nothing.
    /// </summary>
    private AllyPopupView _allyPopup;
    private Action _dismissCallback;

    private SocialIncentivePopupElements Elements {
        get{return (SocialIncentivePopupElements) _elements;}
    }
    
    public void InitPopup(IView callerView) {
        // The as cast yields null for any other view type or a null caller.
        _allyPopup = callerView as AllyPopupView;
    }

    public override bool UIC_Initialize(UIC_Callback callback = null) {
        SetPrefab ("SocialBannerPressedPopupV");
        return base.UIC_Initialize (callback);
    }

    public override bool UIC_Show(UIC_Callback callback = null) {
        Elements.SocialBannerPressed_EmailButton.label.text = _localizationManager.Localize (ALLY_INVITE_EMAIL_BUTTON_LOC_STRING);
        Elements.SocialBannerPressed_SMSButton.label.text = _localizationManager.Localize (ALLY_INVITE_SMS_BUTTON_LOC_STRING);
        Elements.SocialBannerPressed_TitleLabel.label.text = _localizationManager.Localize (ALLY_INVITE_SOCIAL_INCENTIVE_POPUP_TITLE);
        Elements.SocialBannerPressed_MessageLabel.label.text = _localizationManager.Localize (ALLY_INVITE_SOCIAL_INCENTIVE_POPUP_MESSAGE);
        Elements.SocialBannerPressed_SmallTextLabel.label.text = _localizationManager.Localize (ALLY_INVITE_SOCIAL_INCENTIVE_POPUP_SMALL_TEXT);
        Elements.SocialBannerPressed_CloseButton.clickUpCallback = OnDismiss;

        if (_allyPopup != null) {

            Elements.SocialBannerPressed_ViralChannelsContainer.enabled = true;

            // A handler is wired only when its channel is available; otherwise the button is
            // disabled and keeps no new handler.
            if (_emailAndSmsPlugin.CanSendEmail()) {
                Elements.SocialBannerPressed_EmailButton.enabled = true;
                Elements.SocialBannerPressed_EmailButton.clickUpCallback = OnEmailClicked;
            } else {
                Elements.SocialBannerPressed_EmailButton.enabled = false;
            }

            if (_emailAndSmsPlugin.CanSendTextMessages()) {
                Elements.SocialBannerPressed_SMSButton.enabled = true;
                Elements.SocialBannerPressed_SMSButton.clickUpCallback = OnSmsClicked;
            } else {
                Elements.SocialBannerPressed_SMSButton.enabled = false;
            }
        } else {
            Elements.SocialBannerPressed_ViralChannelsContainer.enabled = false;
        }
        return base.UIC_Show (callback);
    }

    public override bool UIC_Hide(UIC_Callback callback) {
        // Handlers are detached on hide so a hidden popup does not start invitations.
        Elements.SocialBannerPressed_EmailButton.clickUpCallback = null;
        Elements.SocialBannerPressed_SMSButton.clickUpCallback = null;
        return base.UIC_Hide(callback);
    }

    public void SetDismissCallback(Action dismissCallback) {
        _dismissCallback = dismissCallback;
    }
    
    public override void UIC_OnScrimClicked() {
        OnDismiss();
    }

    private void OnDismiss(iGUIElement element = null) {
        AudioPoolSystem.Instance.PlayPopupCloseSound();
        if (_dismissCallback != null) {
            _dismissCallback();
            // Cleared after running so another dismissal path cannot invoke it a second time.
            _dismissCallback = null;
        }
        Destroy();
    }

    private void OnSmsClicked(iGUIElement caller) {
        if (_allyPopup != null) {
            _allyPopup.CallInvitationPlugin (Protos.ShareType.SHARE_TYPE_TEXT);
        }
    }

    private void OnEmailClicked(iGUIElement caller) {
        if (_allyPopup != null) {
            _allyPopup.CallInvitationPlugin(Protos.ShareType.SHARE_TYPE_EMAIL);
        }
    }

    public override bool OnBackPressed() {
        OnDismiss();
        return true;
    }
}
