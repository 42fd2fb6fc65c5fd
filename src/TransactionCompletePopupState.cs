/// <summary>
/// Popup state tied to TransactionCompletePopupView through the generic base, adding no behaviour.
/// </summary>
public class TransactionCompletePopupState : PopupState<TransactionCompletePopupView>
{
  public TransactionCompletePopupState()
    : base()
  {
  }
}
