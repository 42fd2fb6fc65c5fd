using System.Collections.Generic;
using iGUI;
using UnityEngine;

/// <summary>
/// The reward won for a banner achievement in an event battle: its icon (in its frame, when it
/// has one) and the quantity.
/// </summary>
public class EventBannerRewardSmartElements : Elements
{
    [HideInInspector]
    public iGUIImage EventBannerReward_Image;
    [HideInInspector]
    public iGUILabel EventBannerReward_QuantityLabel;

    private readonly List<ResourceHandle> _textureHandles = new List<ResourceHandle>();

    public GameEventAwardDO Award { get; private set; }
    public bool IsCurrency { get; private set; }

    /// <summary>
    /// Shows the reward; the frame goes into layer 0 of the image and the icon over it.
    /// </summary>
    public void SetData(int quantity, string iconName, string frameName, bool hideQuantity, float scale, bool isCurrency, GameEventAwardDO award)
    {
        Award = award;
        IsCurrency = isCurrency;
        ReleaseTextures();
        EventBannerReward_QuantityLabel.setEnabled(!hideQuantity);
        EventBannerReward_QuantityLabel.label.text = "+" + quantity;
        EventBannerReward_Image.scale = new Vector2(scale, scale);
        if (!string.IsNullOrEmpty(frameName))
        {
            ResourceCacheUtil.LoadTextureIntoIGUICompositeLayer(frameName, EventBannerReward_Image, 0, _textureHandles);
        }
        ResourceCacheUtil.LoadTextureIntoIGUIImage(iconName, EventBannerReward_Image, _textureHandles);
    }

    private void ReleaseTextures()
    {
        foreach (ResourceHandle handle in _textureHandles)
        {
            handle.Release();
        }
        _textureHandles.Clear();
    }

    void OnDestroy()
    {
        ReleaseTextures();
    }
}
