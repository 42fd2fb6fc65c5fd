/*
 * Public fields keep references to the widgets of the unit details popup, one field per label,
 * image, container or progress bar. [HideInInspector] only hides each field from Unity's
 * Inspector; being public, the fields are still serialized.
 */
using iGUI;
using UnityEngine;

/// <summary>
/// The elements of the unit details popup's prefab (UnitDetailsPopupV).
/// </summary>
public class UnitDetailsPopupElements : Elements
{
	[HideInInspector] public iGUILabel AbilityDesc;
	[HideInInspector] public iGUILabel AbilityTitle;
	[HideInInspector] public iGUIImage ClickCatcherElement;
	/// <summary>
	/// The five rarity headers (common, uncommon, rare, epic, legendary) are separate containers,
	/// listed alphabetically among the other fields rather than grouped together.
	/// </summary>
	[HideInInspector] public iGUIContainer CommonHeader;
	[HideInInspector] public iGUILabel CritLabel;
	[HideInInspector] public iGUILabel CritTitleLabel;
	[HideInInspector] public iGUILabel CurrentLevel;
	[HideInInspector] public iGUIContainer EpicHeader;
	[HideInInspector] public iGUIImage FactionImage;
	[HideInInspector] public iGUILabel HPLabel;
	[HideInInspector] public iGUILabel HealthTitleLabel;
	[HideInInspector] public iGUIContainer HorizontalContainer;
	/// <summary>
	/// Initiative has three separate icon images, fast, normal and slow, alongside one label.
	/// </summary>
	[HideInInspector] public iGUIImage InitiativeIconFast;
	[HideInInspector] public iGUIImage InitiativeIconNormal;
	[HideInInspector] public iGUIImage InitiativeIconSlow;
	[HideInInspector] public iGUILabel InitiativeLabel;
	[HideInInspector] public iGUIContainer LegendaryHeader;
	[HideInInspector] public iGUILabel MaxLevel;
	[HideInInspector] public iGUILabel PowerLabel;
	[HideInInspector] public iGUILabel PowerTitleLabel;
	[HideInInspector] public iGUIImage PromoteIcon;
	[HideInInspector] public iGUILabel PromoteTitleLabel;
	[HideInInspector] public iGUIContainer RareHeader;
	[HideInInspector] public iGUIContainer StandardContainer;
	[HideInInspector] public iGUIContainer UncommonHeader;
	[HideInInspector] public iGUILabel UnitRarityLabel;
	[HideInInspector] public iGUILabel UnitTitleLabel;
	/// <summary>
	/// XPBar and XPBarNew are two distinct progress bars, not one bar with two fills.
	/// </summary>
	[HideInInspector] public iGUIProgressBar XPBar;
	[HideInInspector] public iGUIProgressBar XPBarNew;
	[HideInInspector] public iGUILabel XPTitleLabel;
}
