using iGUI;

/// <summary>
/// Notice that a node costs more energy than the player's maximum; a tap anywhere closes it.
/// </summary>
public class EnergyExceedsMaxPopupView : PopupView
{
	private EnergyExceedsMaxPopupElements Elements
	{
		get
		{
			return (EnergyExceedsMaxPopupElements)BaseElements;
		}
	}

	public override bool UIC_Initialize(UIC_Callback callback)
	{
		SetPrefab("EnergyExceedsMaxPopupV");

		return base.UIC_Initialize(callback);
	}

	public override void UIC_OnReadyToShow()
	{
		base.UIC_OnReadyToShow();

		Elements.Setup(OnClose);
	}

	public override void UIC_OnScrimClicked()
	{
		OnClose();
	}

	public override bool OnBackPressed()
	{
		OnClose();
		return true;
	}

	private void OnClose(iGUIElement element = null)
	{
		AudioPoolSystem.Instance.PlayPopupCloseSound();
		Destroy();
	}
}
