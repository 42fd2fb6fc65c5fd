/*
 * Shows the success popup after a potion revive and, when dismissed by a scrim tap or back press,
 * tears down the finished battle and reactivates the world scene. It then restarts Nexus
 * matchmaking with the map passed under "map", or falls back to the main screen if the map is
 * missing. The opener must pass the map and BATTLE_TRANSITION_INFO in the transition info.
 */
using UnityEngine;
using System.Collections;

public class NexusReviveConfirmationPopupView : PopupView
{
    [Inject] private WorldSceneSystem _worldSceneSystem;

    private NexusReviveConfirmationPopupElements Elements { get { return (NexusReviveConfirmationPopupElements)_elements; } }

    public override bool GU_TopUIVisible()
    {
        // The top bar is hidden for the whole time this popup is shown.
        return false;
    }

    public override bool UIC_Initialize(UIC_Callback callback)
    {
        SetPrefab("NexusReviveConfirmationPopupV");
        return base.UIC_Initialize(callback);
    }

    public override void UIC_OnReadyToShow()
    {
        base.UIC_OnReadyToShow();

        Elements.WindowTitle.label.text = _localizationManager.Localize("NEXUS_REVIVE_SUCCESS_TITLE");
        Elements.WindowMessage.label.text = _localizationManager.Localize("NEXUS_REVIVE_SUCCESS_BODY");
        Elements.TapAnywhereToContinue.label.text = _localizationManager.Localize("NEXUS_REVIVE_SUCCESS_FOOTER");
    }

    public override void UIC_OnScrimClicked()
    {
        Close();
    }

    public override bool OnBackPressed()
    {
        Close();
        return true;
    }

    private void Close()
    {
        AudioPoolSystem.Instance.PlayPopupCloseSound();

        BattleTransitionInfo battleTransitionInfo = null;
        if (HasTransitionInfoItem(PlayerLevelUpPopupView.BATTLE_TRANSITION_INFO))
        {
            battleTransitionInfo = (BattleTransitionInfo)GetTransitionInfoItem(PlayerLevelUpPopupView.BATTLE_TRANSITION_INFO);
        }

        NexusMapDO nexusMap = null;
        if (HasTransitionInfoItem("map"))
        {
            nexusMap = (NexusMapDO)GetTransitionInfoItem("map");
        }

        // If the battle info is missing, the error is logged and the old battle is not destroyed,
        // but the flow still continues.
        if (battleTransitionInfo != null)
        {
            battleTransitionInfo.BattleScreen.DestroyBattleSystem();
        }
        else
        {
            this.LogError("BattleTransitionInfo was not passed in via transitionInfo, cannot shutdown BattleSystem");
        }

        _worldSceneSystem.SetWorldElementsActive(true);
        _worldSceneSystem.SetCurrentSceneActive(true);

        if (nexusMap == null)
        {
            this.LogError("Could not find Nexus Map on revive confirmation screen.  Returning to main menu");
            // Without a map, matchmaking cannot be rebuilt, so the player goes back to the main
            // screen.
            _stateController.EnterState<MainScreenState>(null, BusyOverlay.BusyOverlayMode.rotatingTips);
            return;
        }
        Hashtable backHashTable = new Hashtable();
        // Matchmaking restarts in PVE_NEXUS mode with the same map, so the revived run continues.
        backHashTable.Add("battleMode", BattleMode.PVE_NEXUS);
        backHashTable.Add("map", nexusMap);
        _stateController.EnterState<BattleMatchmakingScreenState>(backHashTable, BusyOverlay.BusyOverlayMode.rotatingTips);
    }
}
