using System;
using iGUI;

/// <summary>
/// Tells the player that adding an ally (by ally code, or by a Facebook invite) earned a reward.
/// Dismissing it runs the dismiss callback once, which goes on to claim the reward.
/// </summary>
public class AddAllyIncentivePopupView : PopupView
{
	private const string ADD_ALLY_INCENTIVE_CONGRATS_LOC_STRING = "INCENTIVE_RECEIVED_CONGRATS";
	private const string ADD_ALLY_INCENTIVE_CONFIRM_LOC_STRING = "ALLY_CODE_INCENTIVE_CLAIM_BUTTON";
	private const string ADD_ALLY_INCENTIVE_MESSAGE_LOC_STRING = "ADD_ALLY_INCENTIVE_MESSAGE";
	private const string ADD_ALLY_FACEBOOK_INCENTIVE_MESSAGE_LOC_STRING = "ADD_ALLY_FACEBOOK_INCENTIVE_MESSAGE";

	private bool _isFacebookInvite;
	private Action _dismissCallback;

	private AddAllyIncentivePopupElements Elements { get { return _elements as AddAllyIncentivePopupElements; } }

	public void SetPopupMessage(bool isFacebookInvite)
	{
		_isFacebookInvite = isFacebookInvite;
	}

	public void SetDismissCallback(Action dismissCallback)
	{
		_dismissCallback = dismissCallback;
	}

	public override bool UIC_Initialize(UIC_Callback callback)
	{
		SetPrefab("AddAllyIncentivePopupV");

		return base.UIC_Initialize(callback);
	}

	public override bool UIC_Show(UIC_Callback callback)
	{
		// The message is chosen here, as SetPopupMessage may be called before the elements load.
		string message = _localizationManager.Localize(_isFacebookInvite ? ADD_ALLY_FACEBOOK_INCENTIVE_MESSAGE_LOC_STRING : ADD_ALLY_INCENTIVE_MESSAGE_LOC_STRING);
		Elements.AddAllyIncentivePopup_CongratsLabel.label.text = _localizationManager.Localize(ADD_ALLY_INCENTIVE_CONGRATS_LOC_STRING);
		Elements.AddAllyIncentivePopup_OkButton.label.text = _localizationManager.Localize(ADD_ALLY_INCENTIVE_CONFIRM_LOC_STRING);
		Elements.AddAllyIncentivePopup_MessageLabel.label.text = message;
		Elements.AddAllyIncentivePopup_MessageLabelShadow1.label.text = message;
		Elements.AddAllyIncentivePopup_MessageLabelShadow2.label.text = message;
		Elements.AddAllyIncentivePopup_MessageLabelShadow3.label.text = message;
		Elements.AddAllyIncentivePopup_MessageLabelShadow4.label.text = message;
		Elements.AddAllyIncentivePopup_OkButton.clickUpCallback = OnDismiss;

		return base.UIC_Show(callback);
	}

	private void OnDismiss(iGUIElement element = null)
	{
		AudioPoolSystem.Instance.PlayPopupCloseSound();
		Destroy();

		// Cleared before the call so a second dismiss cannot claim twice.
		Action dismissCallback = _dismissCallback;
		_dismissCallback = null;
		if (dismissCallback != null)
		{
			dismissCallback();
		}
	}

	public override bool OnBackPressed()
	{
		OnDismiss();

		return true;
	}
}
