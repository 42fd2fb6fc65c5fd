using UnityEngine;

/// <summary>
/// The screen under an ItemEquipPopupView (runes, matchmaking): the popup tells it what happens
/// in the popup and hands it the tutorial's element look-ups.
/// </summary>
public interface IItemEquipPopupParentController
{
    MonoBehaviour GetElementForFtue(FtueHighlightedElements elementType);
    bool TriggerButtonEvent(FtueHighlightedElements elementType);
    void OnActivationButtonsShown(bool shown);
    void OnActiveRunesChanged();
    void OnEquipPopupOccluded();
    void OnEquipPopupRevealed();
    void OnItemEquipPopupViewShown();
    void OnItemEquipPopupViewHidden();
    void OnRefreshedDragPanel();
    void OnSquadButtonLockedClicked();
    void OnStartedRuneDragging();
    void OnToggleLockUI(bool isLocked);
    void PlayRuneActivationFX();
    void UpdateCurrentlyDisplayedSquad();
}
