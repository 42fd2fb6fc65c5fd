/*
 * Builds each message box by asking UIC for a new MessageView and giving it a setup callback. That
 * callback enables one container on MessageManagerElements, fills in its texts and wires its
 * buttons. Every view that is shown stays in _messages until its OnClosed hook removes it, and
 * IsMessageShowing, HideMessage and HideAllMessages all read that list. Buttons are wired through
 * Close, which closes the view before it runs the caller's action. UnityLogResponse shows logged
 * errors and exceptions as long messages only when both popup flags are set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows the game's message boxes (information, confirmation, errors and the store and unit
/// dialogs). Each message is a <see cref="MessageView"/> over the current screen; a button or the
/// back key closes it and then runs the button's action. In development builds logged errors can
/// also pop up as messages.
/// </summary>
public class MessageManager : MonoBehaviour, ILoggable
{
    /// <summary>
    /// These are localization keys, not shown text; each one goes through Localize before it
    /// reaches a label.
    /// </summary>
    private const string GENERAL_ERROR_TITLE = "ERROR_GENERAL_TITLE";
    private const string GENERAL_ERROR_MESSAGE = "ERROR_GENERAL_MESSAGE";
    private const string SERVICE_FAILED_TITLE = "ERROR_SERVICE_FAILED_TITLE";
    private const string SERVICE_FAILED_MESSAGE = "ERROR_SERVICE_FAILED_MESSAGE";
    private const string CONNECTION_ERROR_TITLE = "ERROR_CONNECTION_TITLE";
    private const string CONNECTION_ERROR_MESSAGE = "ERROR_CONNECTION_MESSAGE";
    private const string AUTH_FAILED_TITLE = "ERROR_AUTH_FAILED_TITLE";
    private const string AUTH_FAILED_MESSAGE = "ERROR_AUTH_FAILED_RELOAD";
    private const string GUILD_ERROR_TITLE = "GUILD_ERROR_TITLE";
    private const string GUILD_ERROR_MESSAGE = "GUILD_ERROR_MESSAGE";
    private const string STORAGE_TITLE = "ERROR_INSUFFICIENT_STORAGE_TITLE";
    private const string STORAGE_MESSAGE = "ERROR_INSUFFICIENT_STORAGE_MESSAGE";
    private const string OK_BUTTON = "MAIN_MESSAGE_DIALOG_CONFIRM";
    private const string YES_BUTTON = "CONFIRM_DIALOG_YES";
    private const string NO_BUTTON = "CONFIRM_DIALOG_NO";

    private static MessageManager _instance;

    /// <summary>
    /// Holds the open views in the order they were shown, so the last entry is the newest.
    /// </summary>
    private readonly List<MessageView> _messages = new List<MessageView>();
    /// <summary>
    /// EnableLogMessagingPopups sets this flag, and nothing in this class clears it.
    /// </summary>
    private bool _logMessagingPopupsEnabled;
    private bool _debugLogErrorAsPopup;

    public static MessageManager Instance
    {
        // Unity's != check also treats a destroyed instance as missing, so in that case a new one
        // is fetched from Injector and cached.
        get { return _instance != null ? _instance : (_instance = Injector.Instance.Get<MessageManager>()); }
    }

    /// <summary>
    /// While set, logged errors about Facebook do not pop up.
    /// </summary>
    public bool HideLogErrorsForFacebook { get; set; }

    private static string Localize(string key)
    {
        return LocalizationManager.Instance.Localize(key);
    }

    /// <summary>
    /// Returns null without storing anything when UIC.ShowView gives no view, and the public
    /// builders pass that null on to their callers. The setup callback is stored on the view rather
    /// than run here, and OnClosed keeps _messages in step with what is on screen.
    /// </summary>
    private MessageView Show(Action<MessageManagerElements, MessageView> setup)
    {
        MessageView view = UIC.ShowView<MessageView>();
        if (view == null)
        {
            return null;
        }
        view.Setup = setup;
        view.OnClosed = closed => _messages.Remove(closed);
        _messages.Add(view);
        return view;
    }

    /// <summary>
    /// Builds a button callback that closes the view first and then runs then, if there is one; the
    /// iGUI element handed to the callback is ignored. Because the action runs after the close, any
    /// message the action opens comes after this one has been closed.
    /// </summary>
    private static iGUI.iGUIEventCallback Close(MessageView view, Action then)
    {
        return element =>
        {
            view.Close();
            if (then != null)
            {
                then();
            }
        };
    }

    /// <summary>
    /// Picks one of two layouts. With longMessage set it uses the LongMessage container, whose body
    /// is set through value; otherwise it uses the main container, whose body is a label. An empty
    /// okButton falls back to OK_BUTTON, and a given okButton is also treated as a key and
    /// localized. onOk is used for both the button and BackAction.
    /// </summary>
    public MessageView ShowMessage(string title, string message, Action onOk = null, string okButton = "", bool showOkButton = true, bool longMessage = false)
    {
        return Show((e, view) =>
        {
            view.BackAction = onOk;
            if (longMessage)
            {
                e.LongMessageContainer.setEnabled(true);
                e.LongMessageTitle.label.text = title ?? string.Empty;
                e.LongMessageBody.value = message ?? string.Empty;
                e.LongMessageButton.label.text = Localize(string.IsNullOrEmpty(okButton) ? OK_BUTTON : okButton);
                e.LongMessageButton.setEnabled(showOkButton);
                e.LongMessageButton.clickUpCallback = Close(view, onOk);
            }
            else
            {
                e.MainMessageContainer.setEnabled(true);
                e.MainMessageTitle.label.text = title ?? string.Empty;
                e.MainMessageBody.label.text = message ?? string.Empty;
                e.MainMessageButton.label.text = Localize(string.IsNullOrEmpty(okButton) ? OK_BUTTON : okButton);
                e.MainMessageButton.setEnabled(showOkButton);
                e.MainMessageButton.clickUpCallback = Close(view, onOk);
                // Without its OK button the message closes on a tap anywhere on it.
                e.MainContainer_BackgroundImage.clickCallback = showOkButton ? null : Close(view, onOk);
            }
        });
    }

    /// <summary>
    /// The No button and BackAction both run onCancel. The back and close buttons run onCancel only
    /// when backCancels or closeCancels is set; otherwise they just close the view. The cancel,
    /// back and close buttons are enabled by their flags, and confirmButton and cancelButton are
    /// keys that go through Localize.
    /// </summary>
    public MessageView ShowConfirmMessage(string title, string message, Action onConfirm, Action onCancel = null, string confirmButton = YES_BUTTON, string cancelButton = NO_BUTTON,
        bool showBackButton = false, bool showCloseButton = false, UIC_Callback onClosed = null, bool showCancelButton = true, bool backCancels = false, bool closeCancels = false)
    {
        return Show((e, view) =>
        {
            view.BackAction = onCancel;
            e.ConfirmContainer.setEnabled(true);
            e.ConfirmMessageTitle.label.text = title ?? string.Empty;
            e.ConfirmMessageBody.label.text = message ?? string.Empty;
            e.ConfirmButtonYes.label.text = Localize(confirmButton);
            e.ConfirmButtonNo.label.text = Localize(cancelButton);
            e.ConfirmButtonNo.setEnabled(showCancelButton);
            e.ConfirmMessage_BackButton.setEnabled(showBackButton);
            e.ConfirmMessage_CloseButton.setEnabled(showCloseButton);
            // onClosed is told once the dialog closes, whichever button closed it.
            Func<Action, Action> andClosed = action => () => { if (action != null) action(); if (onClosed != null) onClosed(view, true); };
            e.ConfirmButtonYes.clickUpCallback = Close(view, andClosed(onConfirm));
            e.ConfirmButtonNo.clickUpCallback = Close(view, andClosed(onCancel));
            e.ConfirmMessage_BackButton.clickUpCallback = Close(view, andClosed(backCancels ? onCancel : null));
            e.ConfirmMessage_CloseButton.clickUpCallback = Close(view, andClosed(closeCancels ? onCancel : null));
        });
    }

    /// <summary>
    /// This is the only builder in this class that leaves BackAction unset. Both buttons read the
    /// checkbox's Active state at click time, so the callback gets the state the player left it in,
    /// which starts from isChecked.
    /// </summary>
    public MessageView ShowConfirmCheckboxMessage(string title, string message, string checkboxText, Action<bool> onConfirm, Action<bool> onCancel = null,
        string confirmButton = YES_BUTTON, string cancelButton = NO_BUTTON, bool isChecked = false)
    {
        return Show((e, view) =>
        {
            e.ConfirmCheckboxContainer.setEnabled(true);
            e.ConfirmCheckboxButton.Active = isChecked;
            e.ConfirmCheckboxMessageTitle.label.text = title ?? string.Empty;
            e.ConfirmCheckboxMessageBody.label.text = message ?? string.Empty;
            e.ConfirmCheckboxLabel.label.text = checkboxText ?? string.Empty;
            e.ConfirmCheckboxButtonYes.label.text = Localize(confirmButton);
            e.ConfirmCheckboxButtonNo.label.text = Localize(cancelButton);
            e.ConfirmCheckboxButtonYes.clickUpCallback = Close(view, () => { if (onConfirm != null) onConfirm(e.ConfirmCheckboxButton.Active); });
            e.ConfirmCheckboxButtonNo.clickUpCallback = Close(view, () => { if (onCancel != null) onCancel(e.ConfirmCheckboxButton.Active); });
        });
    }

    /// <summary>
    /// Adapts plain actions to the bool form by dropping the checkbox state. The captions fall back
    /// to the YES and NO keys, and the box starts unchecked.
    /// </summary>
    public MessageView ShowConfirmCheckboxMessage(string title, string message, string checkboxText, Action onConfirm, Action onCancel = null)
    {
        return ShowConfirmCheckboxMessage(title, message, checkboxText, checkedBox => { if (onConfirm != null) onConfirm(); }, checkedBox => { if (onCancel != null) onCancel(); });
    }

    /// <summary>
    /// A null title or message falls back to a localized default, and a null confirmButton falls
    /// back to the localized YES key. A given confirmButton is shown as it is, without localizing,
    /// and cost is shown as given.
    /// </summary>
    public MessageView ShowConfirmGemSpendMessage(string cost, Action onConfirm, Action onCancel = null, string title = null, string message = null, string confirmButton = null)
    {
        return Show((e, view) =>
        {
            view.BackAction = onCancel;
            e.ConfirmGemSpendContainer.setEnabled(true);
            e.ConfirmGemSpendMessageTitle.label.text = title ?? Localize("CONFIRM_GEM_SPEND_TITLE");
            e.ConfirmGemSpendMessageBody.label.text = message ?? Localize("CONFIRM_GEM_SPEND_MESSAGE");
            e.ConfirmGemSpendCostLabel.label.text = cost;
            e.ConfirmGemSpendCurrencyLabel.label.text = Localize("BUTTON_STORE_GEMS_TAB");
            e.ConfirmGemSpendConfirmButton.label.text = confirmButton ?? Localize(YES_BUTTON);
            e.ConfirmGemSpendCancelButton.label.text = Localize(NO_BUTTON);
            e.ConfirmGemSpendConfirmButton.clickUpCallback = Close(view, onConfirm);
            e.ConfirmGemSpendCancelButton.clickUpCallback = Close(view, onCancel);
        });
    }

    /// <summary>
    /// Every text here is shown exactly as passed, with null shown as empty; nothing is localized.
    /// </summary>
    public MessageView ShowPurchaseMessage(string title, string message, Action onConfirm, Action onCancel, string confirmLabel, string cost, string cancelLabel)
    {
        return Show((e, view) =>
        {
            view.BackAction = onCancel;
            e.PurchaseMessageContainer.setEnabled(true);
            e.PurchaseMessageTitle.label.text = title ?? string.Empty;
            e.PurchaseMessageBody.label.text = message ?? string.Empty;
            e.PurchaseOkLabel.label.text = confirmLabel ?? string.Empty;
            e.PurchaseCostLabel.label.text = cost ?? string.Empty;
            e.PurchaseCancelButton.label.text = cancelLabel ?? string.Empty;
            e.PurchaseOkButton.clickUpCallback = Close(view, onConfirm);
            e.PurchaseCancelButton.clickUpCallback = Close(view, onCancel);
        });
    }

    /// <summary>
    /// The texts are shown as passed; the OK button runs onSell, while the cancel button and
    /// BackAction run onCancel.
    /// </summary>
    public MessageView ShowSellMessage(string message, string receiveMessage, string value, Action onSell, Action onCancel = null)
    {
        return Show((e, view) =>
        {
            view.BackAction = onCancel;
            e.SellMessageContainer.setEnabled(true);
            e.SellMessageBody1.label.text = message ?? string.Empty;
            e.SellMessageBody2.label.text = receiveMessage ?? string.Empty;
            e.SellValue.label.text = value ?? string.Empty;
            e.SellOkButton.clickUpCallback = Close(view, onSell);
            e.SellCancelButton.clickUpCallback = Close(view, onCancel);
        });
    }

    /// <summary>
    /// The texts are shown as passed; OK runs onConfirm, while cancel and BackAction run onCancel.
    /// </summary>
    public MessageView ShowAscensionMessage(string message, string count, string footer, Action onConfirm, Action onCancel = null)
    {
        return Show((e, view) =>
        {
            view.BackAction = onCancel;
            e.AscensionMessageContainer.setEnabled(true);
            e.AscendMessageBody.label.text = message ?? string.Empty;
            e.AscendTomeCount.label.text = count ?? string.Empty;
            e.AscendFooter.label.text = footer ?? string.Empty;
            e.AscendOkButton.clickUpCallback = Close(view, onConfirm);
            e.AscendCancelButton.clickUpCallback = Close(view, onCancel);
        });
    }

    /// <summary>
    /// The single button and BackAction both run onOk, and the button's caption is the confirm text
    /// as passed.
    /// </summary>
    public MessageView ShowFanfareMessage(string title, string message, string confirm, Action onOk = null)
    {
        return Show((e, view) =>
        {
            view.BackAction = onOk;
            e.FanfareMessageContainer.setEnabled(true);
            e.FanfareMessageTitle.label.text = title ?? string.Empty;
            e.FanfareMessageBody.label.text = message ?? string.Empty;
            e.FanfareLabel.label.text = confirm ?? string.Empty;
            e.FanfareMessageButton.clickUpCallback = Close(view, onOk);
        });
    }

    public MessageView ShowFullscreenConfirmationDialog(string message, Action onConfirm, Action onCancel = null)
    {
        return Show((e, view) =>
        {
            view.BackAction = onCancel;
            e.FSConfirmationDialog.setEnabled(true);
            e.FSMessageBody.label.text = message ?? string.Empty;
            e.FSConfirmButtonYes.clickUpCallback = Close(view, onConfirm);
            e.FSConfirmButtonNo.clickUpCallback = Close(view, onCancel);
        });
    }

    /// <summary>
    /// Each of the three choice buttons closes the view and runs its own action; the close button
    /// and BackAction run onCancel.
    /// </summary>
    public MessageView ShowConsumeMultipleTypeMessage(Action onIdentical, Action onRarity, Action onFaction, Action onCancel)
    {
        return Show((e, view) =>
        {
            view.BackAction = onCancel;
            e.ConsumeMultipleTypeContainer.setEnabled(true);
            e.ConsumeMultipleType_IdenticalButton.clickUpCallback = Close(view, onIdentical);
            e.ConsumeMultipleType_RarityButton.clickUpCallback = Close(view, onRarity);
            e.ConsumeMultipleType_FactionButton.clickUpCallback = Close(view, onFaction);
            e.ConsumeMultipleType_CloseButton.clickUpCallback = Close(view, onCancel);
        });
    }

    /// <summary>
    /// These error wrappers differ only in the pair of keys they localize into a title and a
    /// message, and each uses the default OK caption.
    /// </summary>
    public void ShowGeneralErrorMessage(Action onOk = null)
    {
        ShowMessage(Localize(GENERAL_ERROR_TITLE), Localize(GENERAL_ERROR_MESSAGE), onOk);
    }

    /// <summary>
    /// The general error, after which the game closes.
    /// </summary>
    public void ShowGeneralErrorMessageAndQuit()
    {
        ShowMessage(Localize(GENERAL_ERROR_TITLE), Localize(GENERAL_ERROR_MESSAGE), Application.Quit);
    }

    public void ShowServiceFailedMessage(Action onOk = null)
    {
        ShowMessage(Localize(SERVICE_FAILED_TITLE), Localize(SERVICE_FAILED_MESSAGE), onOk);
    }

    /// <summary>
    /// Takes the title and message as finished text, with no localizing.
    /// </summary>
    public void ShowErrorMessage(string title, string message, Action onOk = null)
    {
        ShowMessage(title, message, onOk);
    }

    public void ShowConnectionErrorMessage(Action onRetry = null)
    {
        ShowMessage(Localize(CONNECTION_ERROR_TITLE), Localize(CONNECTION_ERROR_MESSAGE), onRetry);
    }

    public void ShowAuthFailedMessage(Action onOk = null)
    {
        ShowMessage(Localize(AUTH_FAILED_TITLE), Localize(AUTH_FAILED_MESSAGE), onOk);
    }

    public void ShowGuildErrorMessage(Action onOk = null)
    {
        ShowMessage(Localize(GUILD_ERROR_TITLE), Localize(GUILD_ERROR_MESSAGE), onOk);
    }

    public void ShowInsufficientDeviceStorageMessage(Action onOk = null)
    {
        ShowMessage(Localize(STORAGE_TITLE), Localize(STORAGE_MESSAGE), onOk);
    }

    /// <summary>
    /// The OK action sends the player home through GlobalUi.Instance.Top.GoHome.
    /// </summary>
    public void ShowServiceFailedMessageAndReturnHome()
    {
        ShowServiceFailedMessage(() => GlobalUi.Instance.Top.GoHome());
    }

    /// <summary>
    /// Asks whether to take a fortifying unit out of its slot for the gem cost of its rarity, or
    /// all of them.
    /// </summary>
    public MessageView ShowUnfortifyMessage(UnitDefinitionDO child, Action onRemove, Action onCancel, Action onRemoveAll)
    {
        return Show((e, view) =>
        {
            view.BackAction = onCancel;
            int[] costs = Config.Instance.GetRemoveFortifyGemCostByRarity();
            e.UnfortifyMessageContainer.setEnabled(true);
            e.Unfortify_PurchaseMessageTitle.label.text = Localize("UNFORTIFY_TITLE");
            e.Unfortify_PurchaseMessageBody.label.text = Localize("UNFORTIFY_MESSAGE");
            e.Unfortify_PurchaseOkLabel.label.text = Localize("UNFORTIFY_REMOVE_BUTTON");
            e.Unfortify_CostTitle.label.text = Localize("UNFORTIFY_COST_TITLE");
            e.Unfortify_PurchaseCancelButton.label.text = Localize("FORTIFY_CANCEL_BUTTON");
            e.Unfortify_RemoveAllButton.label.text = Localize("UNFORTIFY_REMOVE_ALL_BUTTON");
            // costs holds one entry per rarity, starting at rarity 1, so for Rarity 3 the label
            // shows costs[2]. A null unit, or a rarity outside 1 to costs.Length, leaves the cost
            // empty. The Remove, cancel and Remove All buttons run onRemove, onCancel and
            // onRemoveAll.
            e.Unfortify_PurchaseCostLabel.label.text = child != null && child.Rarity >= 1 && child.Rarity <= costs.Length ? costs[child.Rarity - 1].ToString() : string.Empty;
            e.Unfortify_RemoveOkButton.clickUpCallback = Close(view, onRemove);
            e.Unfortify_PurchaseCancelButton.clickUpCallback = Close(view, onCancel);
            e.Unfortify_RemoveAllButton.clickUpCallback = Close(view, onRemoveAll);
        });
    }

    /// <summary>
    /// Works like the single unfortify dialog, but the cost comes in as ready text and there is no
    /// Remove All button.
    /// </summary>
    public MessageView ShowUnfortifyAllMessage(string cost, Action onRemove, Action onCancel = null)
    {
        return Show((e, view) =>
        {
            view.BackAction = onCancel;
            e.UnfortifyAllMessageContainer.setEnabled(true);
            e.UnfortifyAll_PurchaseMessageTitle.label.text = Localize("UNFORTIFY_ALL_TITLE");
            e.UnfortifyAll_PurchaseMessageBody.label.text = Localize("UNFORTIFY_ALL_MESSAGE");
            e.UnfortifyAll_PurchaseOkLabel.label.text = Localize("UNFORTIFY_REMOVE_BUTTON");
            e.UnfortifyAll_CostTitle.label.text = Localize("UNFORTIFY_COST_TITLE");
            e.UnfortifyAll_PurchaseCancelButton.label.text = Localize("FORTIFY_CANCEL_BUTTON");
            e.UnfortifyAll_PurchaseCostLabel.label.text = cost ?? string.Empty;
            e.UnfortifyAll_RemoveOkButton.clickUpCallback = Close(view, onRemove);
            e.UnfortifyAll_PurchaseCancelButton.clickUpCallback = Close(view, onCancel);
        });
    }

    /// <summary>
    /// Lists the units (up to five) a multiple consume will take, with their counts.
    /// </summary>
    public MessageView ShowConsumeMultipleConfirmMessage(MessageView.ConsumeMultipleType type, UnitDO[] seeds, int[] counts, Action onConsume, Action onCancel, Action onViewAll)
    {
        return Show((e, view) =>
        {
            view.BackAction = onCancel;
            e.ConsumeMultipleConfirmContainer.setEnabled(true);
            iGUI.iGUIContainer[] units = { e.ConsumeMultipleConfirm_UnitContainer_1, e.ConsumeMultipleConfirm_UnitContainer_2, e.ConsumeMultipleConfirm_UnitContainer_3, e.ConsumeMultipleConfirm_UnitContainer_4, e.ConsumeMultipleConfirm_UnitContainer_5 };
            iGUI.iGUILabel[] numbers = { e.ConsumeMultipleConfirm_UnitNumber_1, e.ConsumeMultipleConfirm_UnitNumber_2, e.ConsumeMultipleConfirm_UnitNumber_3, e.ConsumeMultipleConfirm_UnitNumber_4, e.ConsumeMultipleConfirm_UnitNumber_5 };
            // There are five fixed slots. Slot i is shown only when seeds has a non-null entry at
            // i, and its number shows counts[i] only when counts reaches that far. With three
            // seeds, slots 4 and 5 are hidden and their labels cleared.
            for (int i = 0; i < units.Length; i++)
            {
                bool used = seeds != null && i < seeds.Length && seeds[i] != null;
                units[i].setEnabled(used);
                numbers[i].label.text = used && counts != null && i < counts.Length ? counts[i].ToString() : string.Empty;
            }
            e.ConsumeMultipleConfirm_ConsumeButton.clickUpCallback = Close(view, onConsume);
            e.ConsumeMultipleConfirm_CancelButton.clickUpCallback = Close(view, onCancel);
            e.ConsumeMultipleConfirm_ViewAllButton.clickUpCallback = Close(view, onViewAll);
        });
    }

    /// <summary>
    /// True while any shown view has not yet reported through OnClosed.
    /// </summary>
    public bool IsMessageShowing()
    {
        return _messages.Count > 0;
    }

    /// <summary>
    /// Closes the newest message without running its actions.
    /// </summary>
    public void HideMessage()
    {
        if (_messages.Count > 0)
        {
            _messages[_messages.Count - 1].Close();
        }
    }

    /// <summary>
    /// The loop ends only because each Close reaches the OnClosed hook set in Show, which removes
    /// the view from _messages.
    /// </summary>
    public void HideAllMessages()
    {
        while (_messages.Count > 0)
        {
            _messages[_messages.Count - 1].Close();
        }
    }

    /// <summary>
    /// From now on, in development builds, logged errors may pop up as messages (see
    /// SetDebugLogErrorAsPopup).
    /// </summary>
    public void EnableLogMessagingPopups()
    {
        _logMessagingPopupsEnabled = true;
    }

    /// <summary>
    /// Both this flag and _logMessagingPopupsEnabled must be set before UnityLogResponse shows
    /// anything.
    /// </summary>
    public bool GetDebugLogErrorAsPopup()
    {
        return _debugLogErrorAsPopup;
    }

    public void SetDebugLogErrorAsPopup(bool asPopup)
    {
        _debugLogErrorAsPopup = asPopup;
    }

    /// <summary>
    /// Has the shape of Unity's log callback. For example, a Warning returns at the first check,
    /// and an Error whose text contains facebook in any letter case returns at the second check
    /// while HideLogErrorsForFacebook is set. An entry that passes both checks opens a long message
    /// titled with the log type, with the text and stack trace as its body and no action on OK.
    /// </summary>
    public void UnityLogResponse(string logString, string stackTrace, LogType type)
    {
        if (!_logMessagingPopupsEnabled || !_debugLogErrorAsPopup || (type != LogType.Error && type != LogType.Exception))
        {
            return;
        }
        if (HideLogErrorsForFacebook && logString.IndexOf("facebook", StringComparison.OrdinalIgnoreCase) >= 0)
        {
            return;
        }
        ShowMessage(type.ToString(), logString + "\n" + stackTrace, null, string.Empty, true, true);
    }
}
