/*
 * Binds BuyRevivePopupView to a popup state with no added behavior.
 */
using UnityEngine;

public class BuyRevivePopupState : PopupState<BuyRevivePopupView>
{
	
}
