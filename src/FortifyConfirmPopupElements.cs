/*
 * Holds references to the widgets of a fortify confirmation popup and has no logic of its own. The
 * widgets are confirm and cancel buttons with their labels, a slot scroll view, and labels for the
 * health and power bonuses, split by rarity, faction and tier.
 */
using iGUI;

public class FortifyConfirmPopupElements : Elements
{
	[UnityEngine.HideInInspector]
	public iGUILabel FortifyConfirmPopup_BonusHealth;
	
	[UnityEngine.HideInInspector]
	public iGUILabel FortifyConfirmPopup_BonusPower;
	
	[UnityEngine.HideInInspector]
	public iGUIButton FortifyConfirmPopup_ConfirmButton;
	
	[UnityEngine.HideInInspector]
	public iGUIButton FortifyConfirmPopup_CancelButton;
	
	[UnityEngine.HideInInspector]
	public iGUILabel FortifyConfirmPopup_Body;
	
	[UnityEngine.HideInInspector]
	public iGUILabel FortifyConfirmPopup_Title;
	
	[UnityEngine.HideInInspector]
	public iGUILabel FortifyConfirmPopup_ConfirmLabel;
	
	[UnityEngine.HideInInspector]
	public iGUILabel FortifyConfirmPopup_CancelLabel;
	
	[UnityEngine.HideInInspector]
	public iGUIScrollView FortifyConfirmPopup_SlotScrollView;
	
	[UnityEngine.HideInInspector]
	public iGUILabel FortifyConfirmPopup_RarityBonusHealth;
	
	[UnityEngine.HideInInspector]
	public iGUILabel FortifyConfirmPopup_FactionBonusHealth;
	
	[UnityEngine.HideInInspector]
	public iGUILabel FortifyConfirmPopup_TierBonusHealth;
	
	[UnityEngine.HideInInspector]
	public iGUILabel FortifyConfirmPopup_RarityBonusPower;
	
	[UnityEngine.HideInInspector]
	public iGUILabel FortifyConfirmPopup_FactionBonusPower;
	
	[UnityEngine.HideInInspector]
	public iGUILabel FortifyConfirmPopup_TierBonusPower;
	
	/// <summary>
	/// One container for each stat, so the code that drives this popup can handle the whole health
	/// or power bonus block as a unit.
	/// </summary>
	[UnityEngine.HideInInspector]
	public iGUIContainer FortifyConfirm_BonusContainerHealth;
	
	[UnityEngine.HideInInspector]
	public iGUIContainer FortifyConfirm_BonusContainerPower;
	
	[UnityEngine.HideInInspector]
	public iGUILabel FortifyConfirmPopup_Health;
	
	[UnityEngine.HideInInspector]
	public iGUILabel FortifyConfirmPopup_Power;
	
	/// <summary>
	/// The only field without HideInInspector, so it shows in the Unity inspector as an ordinary
	/// serialized public field.
	/// </summary>
	public GridLayout GridLayout;
}
