/*
 * Shows information for one nexus map, read from transition info under SELECTED_NEXUS_MAP_KEY and
 * passed with the close handler to the elements. The close button, a scrim click and a back press
 * each play the close sound and destroy the popup, and destroying it shuts down its elements.
 */
using UnityEngine;
using iGUI;

public class NexusInfoPopupView : PopupView
{
    public static readonly string SELECTED_NEXUS_MAP_KEY = "SELECTED_NEXUS_MAP";
    private static readonly string PREFAB_NAME = "NexusInfoPopupV";

    private NexusInfoPopupElements Elements
    {
        get
        {
            return (NexusInfoPopupElements)_elements;
        }
    }

    public override bool UIC_Initialize(UIC_Callback callback)
    {
        SetPrefab(PREFAB_NAME);
        return base.UIC_Initialize(callback);
    }

    public override void UIC_OnReadyToShow()
    {
        Elements.Setup(this.OnClose, (NexusMapDO)this.TransitionInfo[SELECTED_NEXUS_MAP_KEY]);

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
        // Returning true marks the back press as handled.
        OnClose();
        return true;
    }

    public override bool UIC_Destroy(UIC_Callback callback)
    {
        Elements.Shutdown();

        return base.UIC_Destroy(callback);
    }
}
