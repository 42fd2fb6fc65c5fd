using System.Collections;

/// <summary>
/// Shown over the fortify screen after a fortify: the parent unit's health and power count up by
/// what the fortify gave. A tap anywhere closes it.
/// </summary>
public class FortifyCelebrationPopupView : PopupView
{
	public const string UNIT = "FORTIFY_CELEBRATION_UNIT";
	public const string BONUS_HEALTH = "FORTIFY_CELEBRATION_BONUS_HEALTH";
	public const string BONUS_POWER = "FORTIFY_CELEBRATION_BONUS_POWER";

	private FortifyCelebrationPopupElements Elements { get { return (FortifyCelebrationPopupElements)_elements; } }

	public override bool UIC_Initialize(UIC_Callback callback)
	{
		SetPrefab("FortifyCelebrationPopupV");
		return base.UIC_Initialize(callback);
	}

	public override void UIC_OnReadyToShow()
	{
		base.UIC_OnReadyToShow();
		// The elements' services ([Inject] fields) are filled here, before they are used.
		Elements.Inject();

		Elements.FortifyCelebrationPopup_Instructions.label.text = _localizationManager.Localize("PLAYER_LEVEL_UP_TAP");
		Elements.FortifyCelebrationPopup_MaxStatsTitle.label.text = _localizationManager.Localize("FORTIFY_CELEBRATION_MAX_STATS");
		Elements.FortifyCelebrationPopup_Background.clickCallback = element => Hide();
		Elements.SetSelectedUnit((UnitDO)GetTransitionInfoItem(UNIT), (int)GetTransitionInfoItem(BONUS_HEALTH), (int)GetTransitionInfoItem(BONUS_POWER));
	}

	public override void UIC_OnScrimClicked()
	{
		Hide();
	}

	public override bool OnBackPressed()
	{
		Hide();
		return true;
	}
}
