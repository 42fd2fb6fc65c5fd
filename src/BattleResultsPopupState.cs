/// <summary>
/// Popup state that shows the battle results.
/// </summary>
public class BattleResultsPopupState : PopupState<BattleResultsPopupView>
{
}
