/*
 * Binds BuyEnergyPopupView to a popup state with no added behavior.
 */
using UnityEngine;

public class BuyEnergyPopupState : PopupState<BuyEnergyPopupView>
{
	
}
