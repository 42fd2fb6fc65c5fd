/*
 * Shows one map tile with a localized title and its total energy cost, and passes the stored map
 * to EnterClicked when the enter button is pressed; SetData must run first, or the action receives
 * null.
 */
using System;
using iGUI;
using UnityEngine;

public class PVEHubNexusMapSmartElements : Elements {
    private static readonly string PVE_HUB_MAP_COST_LOC_KEY = "PVE_HUB_MAP_COST";

    [SerializeField]
    private iGUIContainer _container;

    [SerializeField]
    private iGUILabel _title;

    [SerializeField]
    private iGUIButton _enter;

    [SerializeField]
    private iGUILabel _costLabel;

    [SerializeField]
    private iGUILabel _costValue;

    [Inject]
    private LocalizationManager _lm;

    private NexusMapDO _map;

    public Action<NexusMapDO> EnterClicked;
    
    /// <summary>
    /// The cost caption never changes, so it is localized once here; only the title and the value
    /// change in SetData.
    /// </summary>
    private void Awake() {
        this.Inject();
        _enter.clickUpCallback = HandleEnterButtonClicked;
        _costLabel.label.text = _lm.Localize(PVE_HUB_MAP_COST_LOC_KEY);
    }

    public void SetHeight(float height) {
        _container.setHeight(height);
    }


    public void SetData(NexusMapDO map) {
        _map = map;
        _title.label.text = _lm.Localize(map.TitleKey);
        _costValue.label.text = map.TotalEnergyCost.ToString();
    }

    private void HandleEnterButtonClicked(iGUIElement element) {
        if (EnterClicked != null) {
            EnterClicked(_map);
        }
    }
}
