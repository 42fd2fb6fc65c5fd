/*
 * Binds BuyStaminaPopupView to a popup state whose IsPreLogin returns true.
 */
using UnityEngine;

public class BuyStaminaPopupState : PopupState<BuyStaminaPopupView>
{
	public override bool IsPreLogin()
	{
		return true;
	}
}
