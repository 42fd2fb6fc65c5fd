/*
 * Shows a quest node's rewards: gold, XP and gem containers appear with "+N" when their value is
 * positive, and an item container cycles through unit and rune rarity preview icons, plus the
 * revive potion icon when one is rewarded. Cycling runs through flags checked in Update. A switch
 * loads the next image and fades it in, and 1.75 s later Invoke asks for a fade-out. The fade-out
 * takes 0.25 s, and 0.5 s after it starts the next switch is requested. Only the texture of the
 * current preview is held at a time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using iGUI;

public class MapNodeRewardsElements : MonoBehaviour
{
    [SerializeField]
    private iGUIContainer _rewardsContainer;

    [SerializeField]
    private iGUILabel _goldLabel;

    [SerializeField]
    private iGUIContainer _goldContainer;

    [SerializeField]
    private iGUILabel _xpLabel;

    [SerializeField]
    private iGUIContainer _xpContainer;

    [SerializeField]
    private iGUILabel _gemLabel;

    [SerializeField]
    private iGUIContainer _gemContainer;

    [SerializeField]
    private iGUILabel _itemLabel;

    [SerializeField]
    private iGUIImage _itemImage;

    [SerializeField]
    private iGUIContainer _itemContainer;

    [Inject]
    private LocalizationManager _localizationManager;

    private static readonly string ITEM_REWARD_LABEL = "REWARD_CHANCE_AT";
    private static readonly string QUANTITY_FORMAT = "+{0}";

    /// <summary>
    /// Starts at -1 from UpdateItemContainer, so the first switch advances to entry 0.
    /// </summary>
    private int _rewardPreviewIndex;
    /// <summary>
    /// Set by UpdateItemContainer and not cleared again here, so Update keeps handling the two
    /// flags below.
    /// </summary>
    private bool _shouldCycleRewardImages;
    private bool _shouldFadeOutRewardImage;
    private bool _shouldSwitchRewardImage;
    private List<ResourceHandle> _textureHandles = new List<ResourceHandle>();

    private List<string> _rewardPreviews = new List<string>();

    public void Awake()
    {
        this.Inject();
    }

    /// <summary>
    /// Example with three previews: index goes 0, 1, 2 and wraps back to 0, each image fading in,
    /// holding, then fading out before the next loads.
    /// </summary>
    public void Update()
    {
        if (_shouldCycleRewardImages)
        {
            if (_shouldSwitchRewardImage)
            {
                _shouldSwitchRewardImage = false;

                _rewardPreviewIndex++;
                if (_rewardPreviewIndex >= _rewardPreviews.Count)
                {
                    _rewardPreviewIndex = 0;
                }

                // After wrapping, this check fails only for an empty list, which leaves the image
                // without a new texture.
                if (_rewardPreviewIndex < _rewardPreviews.Count)
                {
                    // The previous preview's handle is released before the next load, so only one
                    // texture is held.
                    ResourceCacheUtil.ReleaseAndClearResourceHandles(_textureHandles);
                    ResourceCacheUtil.LoadTextureIntoIGUIImage(_rewardPreviews[_rewardPreviewIndex].ToString(), _itemImage, _textureHandles, null, null, true);
                }
                
                _itemImage.fadeTo(1f, 0.25f);
                // Cancelling first keeps at most one pending call per method name, so repeated
                // switches do not stack fade-outs.
                CancelInvoke("fadeOutChanceAtRewardImage");
                Invoke("fadeOutChanceAtRewardImage", 1.75f);
            }

            if (_shouldFadeOutRewardImage)
            {
                _shouldFadeOutRewardImage = false;
                _itemImage.fadeTo(0f, 0.25f);
                CancelInvoke("fadeOutChanceAtRewardImageCompleted");
                Invoke("fadeOutChanceAtRewardImageCompleted", 0.5f);
            }
        }
    }

    public void OnDestroy()
    {
        ResourceCacheUtil.ReleaseAndClearResourceHandles(_textureHandles);
    }

    /// <summary>
    /// All containers are hidden first, so only rewards with values in this call show; refreshRect
    /// runs after the enabled states change.
    /// </summary>
    public void SetData(IQuestMapNodeRewardsDO rewards)
    {
        DisableRewardContainers();

        UpdateStaticRewardContainer(_goldContainer, _goldLabel, rewards.FindCurrencyRewardsOfType(CurrencyEnum.Gold));
        UpdateStaticRewardContainer(_xpContainer, _xpLabel, rewards.XpGain);
        UpdateStaticRewardContainer(_gemContainer, _gemLabel, rewards.FindCurrencyRewardsOfType(CurrencyEnum.Gems));
        UpdateItemContainer(_itemContainer, _itemLabel, _itemImage, rewards);

        _rewardsContainer.refreshRect();

    }

    private void DisableRewardContainers()
    {
        _goldContainer.enabled = false;
        _xpContainer.enabled = false;
        _gemContainer.enabled = false;
        _itemContainer.enabled = false;
    }

    public void ToggleDisplay(bool display)
    {
        _rewardsContainer.setEnabled(display);
    }

    /// <summary>
    /// Values of 0 or less leave the container hidden as DisableRewardContainers left it; 250 shows
    /// as "+250".
    /// </summary>
    private void UpdateStaticRewardContainer(iGUIContainer container, iGUILabel label, int value)
    {
        if (value > 0)
        {
            label.label.text = String.Format(QUANTITY_FORMAT, value);
            container.enabled = true;
        }
    }

    /// <summary>
    /// Returns early, leaving the item container hidden and cycling state untouched, when neither
    /// unit nor rune previews are reported.
    /// </summary>
    private void UpdateItemContainer(iGUIContainer container, iGUILabel label, iGUIImage image, IQuestMapNodeRewardsDO rewards)
    {
        if (rewards.NumberOfUnitRarityPreviews <= 0 && rewards.NumberOfRuneRarityPreviews <= 0) { return; }

        _itemLabel.label.text = _localizationManager.Localize(ITEM_REWARD_LABEL);

        _rewardPreviews.Clear();
        _rewardPreviews.AddRange(rewards.UnitRarityPreviews);
        _rewardPreviews.AddRange(rewards.RuneRarityPreviews);
        if (rewards.FindCurrencyRewardsOfType(CurrencyEnum.Revive_Potion) > 0)
        {
            _rewardPreviews.Add(CurrencyEnumHelper.GetIconFromEnum(CurrencyEnum.Revive_Potion));
        }
        
        // Opacity 0 with the switch flag set means the first preview fades in from invisible on
        // the next Update.
        _rewardPreviewIndex = -1;
        image.opacity = 0f;
        _shouldCycleRewardImages = true;
        _shouldSwitchRewardImage = true;
        _shouldFadeOutRewardImage = false;

        container.enabled = true;
    }

    /// <summary>
    /// With one preview no fade-out is requested, so that image stays shown and no further switch
    /// happens.
    /// </summary>
    private void fadeOutChanceAtRewardImage()
    {
        if(_rewardPreviews.Count > 1)
        {
            _shouldFadeOutRewardImage = true;
        }
    }

    /// <summary>
    /// Invoked 0.5 s after a fade-out starts, giving the 0.25 s fade time to finish before the next
    /// image loads.
    /// </summary>
    private void fadeOutChanceAtRewardImageCompleted()
    {
        _shouldSwitchRewardImage = true;
    }
}
