using System.Text;
using UnityEngine;

/// <summary>
/// A popup that supports two display modes. 1) submitting a guild application 2) reviewing one applicant's application
/// </summary>
public class GuildApplicationPopupView : PopupView
{

	/// <summary>
	/// The popup resource string path.
	/// </summary>
	private const string GUILD_APPLICATION_POPUP = "GuildApplicationV";

	private const string GUILD_APPLICATION_TITLE_STRING			= "GUILD_APPLICATION_TITLE";
	private const string GUILD_APPLICATION_TEXTBOX_STRING		= "GUILD_APPLICATION_TEXTBOX";
	private const string GUILD_APPLICATION_SUBMIT_BUTTON_STRING = "GUILD_APPLICATION_SUBMIT_BUTTON";
	private const string GUILD_APPLICATION_ACCEPT_BUTTON_STRING		= "GUILD_APPLICATION_ACCEPT_BUTTON";
	private const string GUILD_APPLICATION_REJECT_BUTTON_STRING		= "GUILD_APPLICATION_REJECT_BUTTON";
	private const string GUILD_APPLICATION_REPORTABUSE_BUTTON_STRING		= "GUILD_APPLICATION_REPORTABUSE_BUTTON";

	private const string ERROR_INVALID_APPLICATION_TITLE_STRING = "ERROR_INVALID_APPLICATION_TITLE";
	private const string ERROR_INVALID_APPLICATION_MESSAGE_STRING = "ERROR_INVALID_APPLICATION_MESSAGE";

	public enum DISPLAY_STATE
	{
		APPLICANT,			// Supports the applicant submitting their application and seeing its contents from the reviewers
		REVIEWER,			// Supports a reviewer viewing an applicant's application and their Accept or Reject decision
	}

	/// <summary>
	/// The key to set the popup display state when using a transition info hashtable to show this popup.
	/// </summary>
	public const string DISPLAY_STATE_KEY = "display-state";			//The type of item as defined by DISPLAY_STATE
	/// <summary>
	/// The key to set the player name when using a transition info hashtable to show this popup in REVIEWER mode.
	/// </summary>
	public const string PLAYER_NAME_KEY = "player-name";				//The player name of the applicant whose application is being shown.
	/// <summary>
	/// The key to set the application text when using a transition info hashtable to show this popup in REVIEWER mode.
	/// </summary>
	public const string APPLICATION_TEXT_KEY = "application-text";			//The applicant's application that is being reviewed.


	private DISPLAY_STATE _displayState;
	private TouchScreenKeyboard _keyboard;

	//Callbacks set by external classes
	private System.Action<string> _onSubmit;
	private System.Action _onAccept;
	private System.Action _onReject;
	private System.Action _onReportAbuse;

	private GuildApplicationPopupElements Elements { get { return (GuildApplicationPopupElements)_elements; } }

	public override bool UIC_Initialize(UIC_Callback callback)
	{
		SetPrefab(GUILD_APPLICATION_POPUP);
		return base.UIC_Initialize(callback);
	}

	public override bool UIC_Destroy(UIC_Callback callback)
	{
		return base.UIC_Destroy(callback);
	}

	public override void UIC_OnReadyToShow()
	{
		base.UIC_OnReadyToShow();

		if (Elements == null)
		{
			this.LogError("Elements is null");
		}
		else if(Elements.CloseButton == null)
		{
			this.LogError("Close Button is null");
		}
		else
		{
			Elements.CloseButton.clickUpCallback = OnClose;
		}

		if (HasTransitionInfoItem(DISPLAY_STATE_KEY))
		{
			// The value must be an int boxed in the transition info. Casting a boxed DISPLAY_STATE
			// enum here would throw.
			int displayState = (int)GetTransitionInfoItem(DISPLAY_STATE_KEY);
			if (displayState == (int)DISPLAY_STATE.REVIEWER)
			{
				if (!HasTransitionInfoItem(PLAYER_NAME_KEY) || !HasTransitionInfoItem(APPLICATION_TEXT_KEY))
				{
					// The error is only logged and execution goes on, so missing values leave the
					// labels set to null text.
					this.LogError("TransitionInfo contains null value for required key player-name or application-text");
				}

				Elements.PlayerNameLabel.label.text = GetTransitionInfoItem(PLAYER_NAME_KEY) as string;
				Elements.ApplicationTextLabel.label.text = GetTransitionInfoItem(APPLICATION_TEXT_KEY) as string;
			}else
			{
				// In applicant mode every showing starts with an empty application text.
				Elements.ApplicationTextfield.value = string.Empty;
			}

			ChangeDisplayState((DISPLAY_STATE)displayState);
		}else
		{
			this.LogError("TransitionInfo for key display-state is required, but missing");
			// When no display state is given, the popup falls back to applicant mode.
			ChangeDisplayState(DISPLAY_STATE.APPLICANT);
		}

		Elements.SubmitButton.clickUpCallback = OnSubmit;
		Elements.AcceptButton.clickUpCallback = OnAccept;
		Elements.RejectButton.clickUpCallback = OnReject;
		Elements.ReportAbuseButton.clickUpCallback = OnReportAbuse;

		Elements.TitleLabel.label.text = _localizationManager.Localize(GUILD_APPLICATION_TITLE_STRING);
		Elements.ApplicationTextfield.label.text = _localizationManager.Localize(GUILD_APPLICATION_TEXTBOX_STRING);
		Elements.SubmitButton.label.text = _localizationManager.Localize(GUILD_APPLICATION_SUBMIT_BUTTON_STRING);
		Elements.AcceptButton.label.text = _localizationManager.Localize(GUILD_APPLICATION_ACCEPT_BUTTON_STRING);
		Elements.RejectButton.label.text = _localizationManager.Localize(GUILD_APPLICATION_REJECT_BUTTON_STRING);
		Elements.ReportAbuseButton.label.text = _localizationManager.Localize(GUILD_APPLICATION_REPORTABUSE_BUTTON_STRING);

		Elements.ApplicationTextfield.focusCallback = HandleApplicationTextFocus;
		Elements.ApplicationTextfield.blurCallback = HandleApplicationTextBlurred;
	}

	/// <summary>
	/// Each callback must be set before its button is pressed. The button handlers invoke them
	/// without a null check.
	/// </summary>
	public void SetupCallbacks(System.Action<string> onSubmit,System.Action onAccept,System.Action onReject,System.Action onReportAbuse)
	{
		_onSubmit = onSubmit;
		_onAccept = onAccept;
		_onReject = onReject;
		_onReportAbuse = onReportAbuse;
	}

	public override bool UIC_Show(UIC_Callback callback = null)
	{
		
		return base.UIC_Show(callback);
	}

	#region IViewCallbacks

	public override void UIC_OnScrimClicked()
	{
		OnClose(null);
	}

	public override void UIC_OnRevealed()
	{
		base.UIC_OnRevealed();

		if(this == UIController.Instance.TopMostView(ViewType.Any,true,true))
		{

		}
	}

	public override void UIC_OnOccluded(IView occludedBy)
	{
		base.UIC_OnOccluded(occludedBy);
	}

	public override bool UIC_Hide(UIC_Callback callback)
	{
		return base.UIC_Hide(callback);
	}

	#endregion

	private void ChangeDisplayState(DISPLAY_STATE newDisplayState)
	{
		_displayState = newDisplayState;
		switch(_displayState)
		{
		case DISPLAY_STATE.APPLICANT:
			Elements.ApplicantContainer.enabled = true;
			Elements.ReviewerContainer.enabled = false;
			break;
		case DISPLAY_STATE.REVIEWER:
			Elements.ApplicantContainer.enabled =false;
			Elements.ReviewerContainer.enabled = true;
			break;
		}
	}

	#region UI callbacks
	private void HandleApplicationTextFocus(iGUI.iGUIElement caller)
	{
		// The keyboard is opened with the field's current text so the user can keep editing it.
		// The keyboard is closed again on blur.
		_keyboard = TouchScreenKeyboard.Open(((iGUI.iGUITextfield)caller).value, TouchScreenKeyboardType.ASCIICapable, false, false, false, false);
	}

	private void HandleApplicationTextBlurred(iGUI.iGUIElement caller)
	{
		CloseKeyboard();
		// Text is sanitized on blur, so the user sees the stripped text together with the error
		// message.
		if (SanitizeNameEntry(Elements.ApplicationTextfield))
		{
			_messageManager.ShowMessage(_localizationManager.Localize(ERROR_INVALID_APPLICATION_TITLE_STRING), _localizationManager.Localize(ERROR_INVALID_APPLICATION_MESSAGE_STRING),null, string.Empty);
			return;
		}
	}

	private void CloseKeyboard()
	{
		if(_keyboard != null)
		{
			_keyboard.active = false;
			_keyboard = null;
		}
	}

	/// <summary>
	/// This returns true if any character was removed. The text is also trimmed, but trimming alone
	/// does not make it return true.
	/// </summary>
	private bool SanitizeNameEntry(iGUI.iGUITextfield textfield)
	{
		bool result = false;
		var sanitizer = new StringBuilder();
		char current;
		string chatData = textfield.value.Trim();
		for (int i = 0; i < chatData.Length; i++)
		{
			current = chatData[i];

			// scripting makes messages too while filter '<' and '>' look nicer as well as possibly causing cursor positioning issues
			// also, emoji appear as two chars in the range of char.IsSurrogate so, strip out any lone chars causing malformed UTF as well
			if (current != '<' && current != '>' && !char.IsSurrogate(current))
			{
				sanitizer.Append(current);
			}
			else if (!result)
			{
				result = true;
			}
		}

		textfield.value = sanitizer.ToString();
		// output if anything got sanitized
		return result;
	}


	private void OnSubmit(iGUI.iGUIElement caller)
	{
		// The text is submitted exactly as it is in the field. Sanitizing only runs on blur, so
		// pressing Submit without a blur sends it unsanitized.
		_onSubmit(Elements.ApplicationTextfield.value);
		OnClose(caller);
	}

	private void OnAccept(iGUI.iGUIElement caller)
	{
		_onAccept();
		OnClose(caller);
	}

	private void OnReject(iGUI.iGUIElement caller)
	{
		_onReject();
		OnClose(caller);
	}

	private void OnReportAbuse(iGUI.iGUIElement caller)
	{
		_onReportAbuse();
		OnClose(caller);
	}

	private void OnClose(iGUI.iGUIElement caller)
	{
		AudioPoolSystem.Instance.PlayPopupCloseSound();
		// Every action closes the popup after running its callback, so each callback runs at most
		// once per popup.
		Destroy(); 
	}

	 
	/// <summary>
	/// Called when the back button is pressed; closes the popup.
	/// </summary>
	/// <returns>Always true, the back press is handled here.</returns>
    public override bool OnBackPressed()
    {
        OnClose(null);
        return true;
    }
	#endregion
}
