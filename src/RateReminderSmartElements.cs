/*
 * Shows the rate-the-app prompt and records the player's answer. ShouldShowRateReminderMessage
 * returns false once any of the three buttons has been pressed in this process; otherwise it
 * returns true unless a stored version string from an earlier Yes or No equals the current
 * external version. Start injects dependencies, wires the three buttons and localizes every text,
 * and Show keeps an optional callback that each button calls after hiding the prompt. Yes and No
 * save the current version, so the prompt stays away until that version changes, while Later saves
 * nothing; each button sends a telemetry event carrying its choice.
 */
using System;
using iGUI;
using UnityEngine;

public class RateReminderSmartElements : Elements
{
    public iGUIContainer RateReminderContainer;
    public iGUILabel RateReminderMessageTitle;
    public iGUILabel RateReminderMessageBody;
    public iGUIButton RateReminderButtonYes;
    public iGUIButton RateReminderButtonLater;
    public iGUIButton RateReminderButtonNo;

    /// <summary>
    /// LocalPrefs key holding the external version at the time of a Yes or No answer.
    /// </summary>
    private const string GAME_VERSION_WHEN_RATED_PLAYER_PREFS_KEY = "GameVersionWhenRated";
    private const string RATE_REMINDER_TITLE_LOC_STRING = "RATE_REMINDER_TITLE";
    private const string RATE_REMINDER_MESSAGE_LOC_STRING = "RATE_REMINDER_MESSAGE";
    private const string RATE_REMINDER_YES_BTN_LABEL_LOC_STRING = "RATE_REMINDER_YES_BTN_LABEL";
    private const string RATE_REMINDER_NO_BTN_LABEL_LOC_STRING = "RATE_REMINDER_NO_BTN_LABEL";
    private const string RATE_REMINDER_LATER_BTN_LABEL_LOC_STRING = "RATE_REMINDER_LATER_BTN_LABEL";

    private Action _closeCallback;

    public bool ShouldShowRateReminderMessage
    {
        get
        {
            if (_rateReminderAlreadyShown)
            {
                return false;
            }

            // No answer has been saved yet, so the prompt is due.
            if (!Injector.Instance.Get<LocalPrefs>().HasKey(GAME_VERSION_WHEN_RATED_PLAYER_PREFS_KEY))
            {
                return true;
            }

            // A saved answer counts only for the version it was given in: if the stored version
            // differs from the current one, the prompt is shown again.
            return !Injector.Instance.Get<LocalPrefs>().GetString(GAME_VERSION_WHEN_RATED_PLAYER_PREFS_KEY, string.Empty).Equals(Client.Instance.GetExternalVersion());
        }
    }

    [Inject]
    private PrototypeSynergyService _synergyProxy;

    /// <summary>
    /// Static, so it is shared by all instances and lasts for the process, but it is never saved to
    /// LocalPrefs.
    /// </summary>
    private static bool _rateReminderAlreadyShown = false;

    void Start()
    {
        // Injection runs first so that _synergyProxy is set before any button handler sends
        // telemetry.
        this.Inject();
        RateReminderButtonYes.clickUpCallback += RateReminderButtonYesClicked;
        RateReminderButtonNo.clickUpCallback += RateReminderButtonNoClicked;
        RateReminderButtonLater.clickUpCallback += RateReminderButtonLaterClicked;
        RateReminderMessageTitle.label.text = LocalizationManager.Instance.Localize(RATE_REMINDER_TITLE_LOC_STRING);
        RateReminderMessageBody.label.text = LocalizationManager.Instance.Localize(RATE_REMINDER_MESSAGE_LOC_STRING);
        RateReminderButtonYes.label.text = LocalizationManager.Instance.Localize(RATE_REMINDER_YES_BTN_LABEL_LOC_STRING);
        RateReminderButtonNo.label.text = LocalizationManager.Instance.Localize(RATE_REMINDER_NO_BTN_LABEL_LOC_STRING);
        RateReminderButtonLater.label.text = LocalizationManager.Instance.Localize(RATE_REMINDER_LATER_BTN_LABEL_LOC_STRING);
    }

    public void Show(Action closeCallback = null)
    {
        _closeCallback = closeCallback;
        RateReminderContainer.setEnabled(true);
    }

    public void Hide()
    {
        RateReminderContainer.setEnabled(false);
    }

    public bool IsShown()
    {
        // A null container is reported as not shown.
        return RateReminderContainer != null ?
                                RateReminderContainer.enabled :
                                false;
    }

    public void RateReminderButtonYesClicked(iGUIElement element)
    {
        AudioPoolSystem.Instance.PlayUIButtonClick();
        _rateReminderAlreadyShown = true;
        RateReminderContainer.enabled = false;
        // Saving the current version keeps the prompt away until the external version changes.
        Injector.Instance.Get<LocalPrefs>().SetString(GAME_VERSION_WHEN_RATED_PLAYER_PREFS_KEY, Client.Instance.GetExternalVersion());

        // Redirect to app store
        NativeStore.Open();
        // The callback runs after the store has been opened and before the telemetry event is
        // sent.
        if (_closeCallback != null)
        {
            _closeCallback();
        }

        // All three buttons send this same event id and differ only in the choice string.
        _synergyProxy.SendGameTelemetryEvent(
                /*eventID*/2458,
                SynergyTrackingEventKey.Choice,
                "YES",
                SynergyTrackingEventKey.None,
                string.Empty,
                SynergyTrackingEventKey.None,
                string.Empty);
    }

    public void RateReminderButtonNoClicked(iGUIElement element)
    {
        AudioPoolSystem.Instance.PlayUIButtonClick();
        _rateReminderAlreadyShown = true;
        RateReminderContainer.enabled = false;
        Injector.Instance.Get<LocalPrefs>().SetString(GAME_VERSION_WHEN_RATED_PLAYER_PREFS_KEY, Client.Instance.GetExternalVersion());
        if (_closeCallback != null)
        {
            _closeCallback();
        }

        _synergyProxy.SendGameTelemetryEvent(
                /*eventID*/2458,
                SynergyTrackingEventKey.Choice,
                "NO",
                SynergyTrackingEventKey.None,
                string.Empty,
                SynergyTrackingEventKey.None,
                string.Empty);
    }

    public void RateReminderButtonLaterClicked(iGUIElement element = null)
    {
        AudioPoolSystem.Instance.PlayUIButtonClick();
        // Later sets only the in-process flag and saves no version, so the prompt can be due again
        // in a later run.
        _rateReminderAlreadyShown = true;
        RateReminderContainer.enabled = false;
        if (_closeCallback != null)
        {
            _closeCallback();
        }

        _synergyProxy.SendGameTelemetryEvent(
                /*eventID*/2458,
                SynergyTrackingEventKey.Choice,
                "LATER",
                SynergyTrackingEventKey.None,
                string.Empty,
                SynergyTrackingEventKey.None,
                string.Empty);
    }
}
