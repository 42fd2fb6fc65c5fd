/// <summary>
/// Popup state of the fortify confirmation; all behaviour lives in FortifyConfirmPopupView.
/// </summary>
public class FortifyConfirmState : PopupState<FortifyConfirmPopupView>
{
}
