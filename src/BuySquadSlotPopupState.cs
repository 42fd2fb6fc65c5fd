/*
 * Binds BuySquadSlotPopupView to a popup state whose IsPreLogin returns true.
 */
using UnityEngine;

public class BuySquadSlotPopupState : PopupState<BuySquadSlotPopupView>
{
	public override bool IsPreLogin()
	{
		return true;
	}
}
