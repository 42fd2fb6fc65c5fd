/*
 * A King of the Hill variant of the PVP event panel, with a live countdown title, its own
 * description and its own controller.
 */
using UnityEngine;

public class KingOfTheHillPVPEventSmartElements : PVPEventSmartElements {

	public  override void OnUpdate()
    {
        // For example, an end time of 1000 and a server time of 940 leave 60 seconds.
        long secToShow = _currentGameEvent.EndTime - _domain.DeviceInfo.ServerAdjustedCurrentTime;

        PVPEventInfoPopup_EventTitle.label.text = TimeUtil.SetupKingOfTheHillTimerString(secToShow);
    }

    public override void OnReadyToShow()
    {
        base.OnReadyToShow();

        PVPEventInfoPopup_EarnBannersLabel.label.text = _localizationManager.Localize("KOTH_EVENT_DESCRIPTION");
    }

    protected override PVPEventPresentationController GetNewController()
    {
        return new KingOfTheHillPVPEventController();
    }
}
