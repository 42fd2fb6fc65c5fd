using System;

/// <summary>
/// What the screen under an ItemEquipPopupView may ask of the popup.
/// </summary>
public interface IItemEquipPopupController
{
    void CheckForUnappliedRuneChanges(bool showConfirmSaveDialog = true, Action<bool> continueCallback = null);
    bool IsShowingConfirmReplacementMessage();
    void RefreshRunesIfDirty(bool isSaveOccurring);
    void ToggleApplyCancelButtonContainerEnabled(bool enabled);
    void ShowRuneDetailsCard(RuneDO rune);
}
