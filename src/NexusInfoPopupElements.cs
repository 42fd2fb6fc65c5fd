using iGUI;
using UnityEngine;

/// <summary>
/// Controls of the popup that describes a nexus map: its title, description and the close
/// button.
/// </summary>
public class NexusInfoPopupElements : Elements
{
    [SerializeField]
    private iGUILabel _title;
    [SerializeField]
    private iGUILabel _description;
    [SerializeField]
    private iGUIButton _closeButton;

    [Inject]
    private LocalizationManager _lm;

    public void Setup(iGUIEventCallback onClose, NexusMapDO map)
    {
        this.Inject();
        _title.label.text = _lm.Localize(map.TitleKey);
        _description.label.text = _lm.Localize(map.DescriptionKey);
        _closeButton.clickUpCallback = onClose;
    }

    public override void Shutdown()
    {
        _closeButton.clickUpCallback = null;
        base.Shutdown();
    }
}
