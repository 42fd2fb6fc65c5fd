/*
 * Shows congratulation messages for received incentive awards, one at a time: ally-code awards
 * first, then `_fbLinkAwardCount` awards. Configure stores both counts. UIC_Show wires the OK
 * button and fills the labels for the first non-zero count, zeroing that count as it goes.
 * OnDismiss shows the second message in the same popup while `_fbLinkAwardCount` is still set;
 * otherwise it hands the stored IDs to the dismiss callback once and destroys the view. Configure
 * must run before UIC_Show, or both counts are zero and only an error is logged.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using iGUI;

public class IncentiveRecievedPopupView : PopupView
{
	private const string INCENTIVE_RECEIVED_CONFIRM_LOC_STRING = "ALLY_CODE_INCENTIVE_CLAIM_BUTTON";
	private const string INCENTIVE_RECEIVED_EXPLANATION_LOC_STRING = "INCENTIVE_RECEIVED_EXPLANATION";
	private const string INCENTIVE_RECEIVED_EXPLANATION_PLURAL_LOC_STRING = "INCENTIVE_RECEIVED_EXPLANATION_PLURAL";
	private const string INCENTIVE_RECEIVED_CONGRATS_LOC_STRING = "INCENTIVE_RECEIVED_CONGRATS";
	private const string FACEBOOK_LINK_AWARD_INCENTIVE_RECEIVED_CONFIRM_LOC_STRING = "ALLY_CODE_INCENTIVE_CLAIM_BUTTON";
	private const string FACEBOOK_LINK_AWARD_INCENTIVE_RECEIVED_EXPLANATION_LOC_STRING = "FACEBOOK_LINK_AWARD_INCENTIVE_RECEIVED_EXPLANATION";
	private const string FACEBOOK_LINK_AWARD_INCENTIVE_RECEIVED_CONGRATS_LOC_STRING = "INCENTIVE_RECEIVED_CONGRATS";

	private List<string> _incentiveIDsForCallback;
	private Action<List<string>> _dismissCallback;
	private bool _pluralMessage;
	private int _allyCodeAwardCount;
	private int _fbLinkAwardCount;

	private IncentiveRecievedPopupElements Elements { get { return _elements as IncentiveRecievedPopupElements; } }

	public void SetDismissCallback(List<string> incentiveIDsForCallback, Action<List<string>> dismissCallback)
	{
		_dismissCallback = dismissCallback;
		_incentiveIDsForCallback = incentiveIDsForCallback;
	}

	public void Configure(int allyCodeAwardCount, int fbLinkAwardCount)
	{
		// Plurality is taken here, not when the text is set, because PreparePopupStrings zeroes
		// `_allyCodeAwardCount`. For example, 2 gives the plural text and 1 the singular.
		_pluralMessage = allyCodeAwardCount > 1;
		_allyCodeAwardCount = allyCodeAwardCount;
		_fbLinkAwardCount = fbLinkAwardCount;
	}

	private void SetMessageLabel(string message)
	{
		// The message goes to the main label and all four shadow labels so they always read the
		// same.
		Elements.IncentiveRecievedPopup_MessageLabel.label.text = message;
		Elements.IncentiveRecievedPopup_MessageLabelShadow1.label.text = message;
		Elements.IncentiveRecievedPopup_MessageLabelShadow2.label.text = message;
		Elements.IncentiveRecievedPopup_MessageLabelShadow3.label.text = message;
		Elements.IncentiveRecievedPopup_MessageLabelShadow4.label.text = message;
	}

	public override bool UIC_Initialize(UIC_Callback callback)
	{
		SetPrefab("IncentiveRecievedPopupV");

		return base.UIC_Initialize(callback);
	}

	public override void UIC_OnReadyToShow()
	{
		base.UIC_OnReadyToShow();
	}

	public override bool UIC_Show(UIC_Callback callback)
	{
		// The handler is attached on show and cleared in UIC_Hide, so a hidden popup does not
		// react to the button.
		Elements.IncentiveRecievedPopup_OkButton.clickUpCallback = new iGUIEventCallback(OnDismiss);
		PreparePopupStrings();

		return base.UIC_Show(callback);
	}

	private void PreparePopupStrings()
	{
		// Ally-code awards win. Zeroing the count makes the next call fall through to the other
		// branch. Trace for Configure(3, 1): show gives plural ally text and counts (0, 1); OK
		// gives the fb text and (0, 0); OK again fires the callback and destroys.
		if (_allyCodeAwardCount > 0)
		{
			_allyCodeAwardCount = 0;
			Elements.IncentiveRecievedPopup_CongratsLabel.label.text = _localizationManager.Localize(INCENTIVE_RECEIVED_CONGRATS_LOC_STRING);
			Elements.IncentiveRecievedPopup_OkButton.label.text = _localizationManager.Localize(INCENTIVE_RECEIVED_CONFIRM_LOC_STRING);
			if (_pluralMessage)
			{
				SetMessageLabel(_localizationManager.Localize(INCENTIVE_RECEIVED_EXPLANATION_PLURAL_LOC_STRING));
			}
			else
			{
				SetMessageLabel(_localizationManager.Localize(INCENTIVE_RECEIVED_EXPLANATION_LOC_STRING));
			}
		}
		else if (_fbLinkAwardCount > 0)
		{
			_fbLinkAwardCount = 0;
			Elements.IncentiveRecievedPopup_CongratsLabel.label.text = _localizationManager.Localize(FACEBOOK_LINK_AWARD_INCENTIVE_RECEIVED_CONGRATS_LOC_STRING);
			Elements.IncentiveRecievedPopup_OkButton.label.text = _localizationManager.Localize(FACEBOOK_LINK_AWARD_INCENTIVE_RECEIVED_CONFIRM_LOC_STRING);
			SetMessageLabel(_localizationManager.Localize(FACEBOOK_LINK_AWARD_INCENTIVE_RECEIVED_EXPLANATION_LOC_STRING));
		}
		else
		{
			// Reached when neither count is positive; the labels keep whatever text they had.
			this.LogError("No any inerstitials must be shown");
		}
	}

	public override bool UIC_Hide(UIC_Callback callback)
	{
		Elements.IncentiveRecievedPopup_OkButton.clickUpCallback = null;

		return base.UIC_Hide(callback);
	}

	private void OnDismiss(iGUIElement element = null)
	{
		AudioPoolSystem.Instance.PlayPopupCloseSound();

		// Show the next award message before closing
		if (_fbLinkAwardCount > 0)
		{
			PreparePopupStrings();
			return;
		}

		// The callback runs at most once, because both fields are nulled afterwards. If either
		// field is null there is no callback, but the popup is still destroyed.
		if (_dismissCallback != null && _incentiveIDsForCallback != null)
		{
			_dismissCallback(_incentiveIDsForCallback);
			_dismissCallback = null;
			_incentiveIDsForCallback = null;
		}

		Destroy();
	}

	public override bool OnBackPressed()
	{
		// Back acts exactly like OK, including advancing to the second message, and returns true
		// to consume the press.
		OnDismiss();

		return true;
	}
}
