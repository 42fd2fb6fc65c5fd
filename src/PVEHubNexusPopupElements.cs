using iGUI;
using UnityEngine;

/// <summary>
/// Controls of the popup listing the maps of one nexus event: the event's title with its time
/// left, its description, the map list and the back and close buttons.
/// </summary>
public class PVEHubNexusPopupElements : Elements
{
    private static readonly string TITLE_FORMAT_LOC_KEY = "PVE_HUB_NEXUS_EVENT_TITLE_FORMAT";

    [HideInInspector]
    public iGUIButton PVEHubNexusPopupElements_Back;
    [HideInInspector]
    public iGUIButton PVEHubNexusPopupElements_Close;
    [HideInInspector]
    public iGUIScrollView PVEHubNexusPopupElements_NexusMapScroll;
    [HideInInspector]
    public iGUILabel PVEHubNexusPopupElements_Title;
    [HideInInspector]
    public iGUILabel PVEHubNexusPopupElements_Description;

    [Inject]
    private LocalizationManager _lm;
    [Inject]
    private NexusTimeFormatHelper _timeFormatter;

    private NexusMapEventDO _nexusEvent;

    public void SetNexusEventData(NexusMapEventDO nexusEvent)
    {
        this.Inject();
        _nexusEvent = nexusEvent;
        PVEHubNexusPopupElements_Description.label.text = _lm.Localize(nexusEvent.LongDescriptionLocKey);
        UpdateTimerLabel();
    }

    /// <summary>
    /// Writes the title with the event's time left; the view calls it once a second.
    /// </summary>
    public void UpdateTimerLabel()
    {
        if (_nexusEvent == null)
        {
            return;
        }
        PVEHubNexusPopupElements_Title.label.text = _lm.LocalizeAndFormat(TITLE_FORMAT_LOC_KEY, _lm.Localize(_nexusEvent.TitleLocKey), _timeFormatter.FormatNexusHubTimeString(_nexusEvent, false));
    }
}
