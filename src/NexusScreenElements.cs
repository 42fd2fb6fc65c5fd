using iGUI;
using UnityEngine;

/// <summary>
/// Controls of the nexus map screen: the selected node's details and rewards, the loot won so
/// far on the map (with a snapshot to show what a battle added), the event timer, the potion
/// count, the info button and the enter and retreat buttons.
/// </summary>
public class NexusScreenElements : Elements
{
    [HideInInspector]
    public iGUIContainer MainContainer;
    [HideInInspector]
    public iGUIButton EnterButton;
    [HideInInspector]
    public iGUIButton RetreatButton;
    [HideInInspector]
    public iGUILabel PotionLabel;

    [SerializeField]
    private MapNodeDetailsElements _mapNodeDetails;
    [SerializeField]
    private MapNodeRewardsElements _mapNodeRewards;
    [SerializeField]
    private MapLootElements _mapLoot;
    [SerializeField]
    private iGUIButton _infoButton;
    [SerializeField]
    private iGUILabel _timerLabel;

    [Inject]
    private NexusTimeFormatHelper _timeFormatter;

    private NexusMapDO _nexusMap;

    public void SetMapDetails(NexusMapDO map, bool finalNodeCompleted)
    {
        this.Inject();
        _nexusMap = map;
        _mapNodeDetails.SetData(map, map.SelectedNode);
        _mapLoot.SetData(map, finalNodeCompleted);
        UpdateTimerLabel();
    }

    public void SetMapNodeRewardsElements(IQuestMapNodeRewardsDO rewards)
    {
        _mapNodeRewards.SetData(rewards);
    }

    public void SetInfoCallback(iGUIEventCallback callback)
    {
        _infoButton.clickUpCallback = callback;
    }

    public void SetInfoEnablement(bool enabled)
    {
        _infoButton.setEnabled(enabled);
    }

    /// <summary>
    /// Shows the time left in the map's event; the view calls it once a second.
    /// </summary>
    public void UpdateTimerLabel()
    {
        if (_nexusMap != null && _nexusMap.NexusEvent != null)
        {
            _timerLabel.label.text = _timeFormatter.FormatNexusTimeString(_nexusMap.NexusEvent);
        }
    }

    public void TakeLootSnapshot(NexusMapDO map)
    {
        _mapLoot.TakeLootSnapshot(map);
    }

    public void ForceInvalidateLootSnapshot()
    {
        _mapLoot.InvalidateLootSnapshot();
    }

    public RewardsBundle GetRewardsBundleSnapshot()
    {
        return _mapLoot.GetRewardsBundleSnapshot();
    }

    public Vector2 GetLocationOfMapLootElements()
    {
        return _mapLoot.GetLootLocation();
    }

    public void OnHidden()
    {
        _mapLoot.OnHidden();
    }
}
