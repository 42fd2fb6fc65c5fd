using UnityEngine;
using iGUI;

/// <summary>
/// Popup that tells the player a challenge node was found on the map. Either button, the scrim
/// and back close it.
/// </summary>
public class ChallengeNodeUnlockedPopupView : PopupView
{
    private static readonly string PREFAB_NAME = "ChallengeNodeUnlockedPopupV";

    private ChallengeNodeUnlockedPopupElements Elements
    {
        get
        {
            return (ChallengeNodeUnlockedPopupElements)_elements;
        }
    }

    public override bool UIC_Initialize(UIC_Callback callback)
    {
        SetPrefab(PREFAB_NAME);
        return base.UIC_Initialize(callback);
    }

    public override void UIC_OnReadyToShow()
    {
        Elements.TryNowButton.clickCallback = OnClose;
        Elements.NextMapButton.clickCallback = OnClose;
        base.UIC_OnReadyToShow();
    }

    private void OnClose(iGUIElement element = null)
    {
        AudioPoolSystem.Instance.PlayPopupCloseSound();
        Destroy();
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
}
