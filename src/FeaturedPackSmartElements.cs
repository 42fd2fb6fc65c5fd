/*
 * Shows a featured-pack interstitial and starts purchases from it. Initialize wires the click
 * handlers and fetches the Domain. SetData fills the message, up to two guarantee icons, the
 * single and bulk pack buttons and up to six slide images from an InterstitialMessageDO, and
 * stores the pack ids and transition table. The purchase handlers read that stored state, so
 * SetData must run before either purchase button is clicked. Every texture load passes the same
 * handle list, and Shutdown releases those handles.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using iGUI;
using UnityEngine;

public class FeaturedPackSmartElements : Elements, ILoggable
{
    public const string FEATURED_PACK_SMART_PREFAB = "ui.FeaturedPackSmart";
    /// <summary>
    /// Sets the loop bound for the six image and panel pairs in the right column, so any texture
    /// keys past the sixth are ignored.
    /// </summary>
    private const int IMAGE_CACHE_COUNT = 6;

    [HideInInspector]public iGUISlidePanel FeaturedPack_SlidePanel;
    [HideInInspector]public iGUILabel FeaturedPack_MessageLabel;
    [HideInInspector]public iGUIButton FeaturedPack_ToggleDetailsButton;
    [HideInInspector]public iGUILabel FeaturedPack_SingleDealLabel;
    [HideInInspector]public iGUILabel FeaturedPack_BulkDealLabel;
    [HideInInspector]public iGUIContainer FeaturedPack_GuaranteeContainer;
    [HideInInspector]public iGUIImage FeaturedPack_BaseGuaranteeImage;
    [HideInInspector]public iGUILabel FeaturedPack_BaseGuaranteeLabel;
    [HideInInspector]public iGUIImage FeaturedPack_AdditionalGuaranteeImage;
    [HideInInspector]public iGUILabel FeaturedPack_AdditionalGuaranteeLabel;
    [HideInInspector]public iGUIImage FeaturedPack_SingleDealImage;
    [HideInInspector]public iGUIImage FeaturedPack_BulkDealImage;
    [HideInInspector]public iGUIContainer FeaturedPack_SinglePackContainer;
    [HideInInspector]public iGUIButton FeaturedPack_SinglePackButton;
    [HideInInspector]public iGUIImage FeaturedPack_SinglePackCurrencyIcon;
    [HideInInspector]public iGUILabel FeaturedPack_SinglePackLabel;
    [HideInInspector]public iGUILabel FeaturedPack_SinglePackPriceLabel;
    [HideInInspector]public iGUILabel FeaturedPack_SinglePackFullLabel;
    [HideInInspector]public iGUIContainer FeaturedPack_BulkPackContainer;
    [HideInInspector]public iGUIButton FeaturedPack_BulkPackButton;
    [HideInInspector]public iGUIImage FeaturedPack_BulkPackCurrencyIcon;
    [HideInInspector]public iGUILabel FeaturedPack_BulkPackLabel;
    [HideInInspector]public iGUILabel FeaturedPack_BulkPackPriceLabel;
    [HideInInspector]public iGUILabel FeaturedPack_BulkPackFullLabel;
    [HideInInspector]public iGUIContainer FeaturedPack_Container;
    [HideInInspector]public iGUIImage FeaturedPack_Image1;
    [HideInInspector]public iGUIImage FeaturedPack_Image2;
    [HideInInspector]public iGUIImage FeaturedPack_Image3;
    [HideInInspector]public iGUIImage FeaturedPack_Image4;
    [HideInInspector]public iGUIImage FeaturedPack_Image5;
    [HideInInspector]public iGUIImage FeaturedPack_Image6;
    [HideInInspector]public iGUIPanel FeaturedPack_Panel1;
    [HideInInspector]public iGUIPanel FeaturedPack_Panel2;
    [HideInInspector]public iGUIPanel FeaturedPack_Panel3;
    [HideInInspector]public iGUIPanel FeaturedPack_Panel4;
    [HideInInspector]public iGUIPanel FeaturedPack_Panel5;
    [HideInInspector]public iGUIPanel FeaturedPack_Panel6;

    private Domain _domain;
    private bool _showingGuarantees;
    /// <summary>
    /// Stays null until SetData stores it, and OnPurchasePack reads it directly.
    /// </summary>
    private Hashtable _transitionInfo;
    /// <summary>
    /// Receives the handles from every texture load in SetData, including repeated calls, until
    /// Shutdown releases them.
    /// </summary>
    private readonly List<ResourceHandle> _textureHandles = new List<ResourceHandle>();
    /// <summary>
    /// Copied from the interstitial in SetData even when the matching button is hidden, so it can
    /// be null if the interstitial has no id.
    /// </summary>
    private string _packId = String.Empty;
    private string _bulkPackId = String.Empty;

    public override void Initialize(Action initializedCallback)
    {
        // Guarantees start visible and the message hidden, and the toggle keeps the two enabled
        // flags opposite.
        _showingGuarantees = true;
        FeaturedPack_MessageLabel.enabled = !_showingGuarantees;
        FeaturedPack_GuaranteeContainer.enabled = _showingGuarantees;
        FeaturedPack_ToggleDetailsButton.clickCallback = OnToggleDetailsButton;
        FeaturedPack_BulkPackButton.clickCallback = OnPurchaseBulkPack;
        FeaturedPack_SinglePackButton.clickCallback = OnPurchasePack;
        // All six images share one handler, so clicking any of them advances the same slide panel
        // whichever image was clicked.
        FeaturedPack_Image1.clickCallback = OnChangePanel;
        FeaturedPack_Image2.clickCallback = OnChangePanel;
        FeaturedPack_Image3.clickCallback = OnChangePanel;
        FeaturedPack_Image4.clickCallback = OnChangePanel;
        FeaturedPack_Image5.clickCallback = OnChangePanel;
        FeaturedPack_Image6.clickCallback = OnChangePanel;
        // SetData falls back to the injector when this is still null, so it also works if it runs
        // before Initialize.
        _domain = Injector.Instance.Get<Domain>();

        initializedCallback();
    }

    private void OnChangePanel(iGUIElement element)
    {
        UIUtils.ChangePanel(FeaturedPack_SlidePanel);
    }

    private void OnToggleDetailsButton(iGUIElement element)
    {
        _showingGuarantees = !_showingGuarantees;
        FeaturedPack_MessageLabel.enabled = !_showingGuarantees;
        FeaturedPack_GuaranteeContainer.enabled = _showingGuarantees;
    }

    private void OnPurchasePack(iGUIElement element)
    {
        StoreItemDO storeItem = _domain.Store.StoreItems[_packId];
        
        PurchaseLocationEnum location;
        // In the post-battle flow, the pack-open info is replaced with a copy of this screen's
        // transition table plus the hide-navigation and return-to-battle flags. Otherwise the
        // newsfeed and return-to-camp flags are added to whatever the table already holds, without
        // clearing it.
        if (_transitionInfo.ContainsKey("in-battle-result-flow") && ((bool)_transitionInfo["in-battle-result-flow"]) == true)
        {
            WorldSceneSystem.Instance.SetWorldElementsActive(true);
            _domain.PackOpenTransitionInfo.Clear();
            _domain.PackOpenTransitionInfo.AddRange(_transitionInfo);
            _domain.PackOpenTransitionInfo.Add("PackOpeningScreenView.HideNavigation", true);
            _domain.PackOpenTransitionInfo.Add("PackOpeningScreenView.ReturnToPostBattleFlow", true);
            location = PurchaseLocationEnum.NewPackReveal;
        }
        else
        {
            _domain.PackOpenTransitionInfo.Add("PackOpeningScreenView.ShowNewsfeed", true);
            _domain.PackOpenTransitionInfo.Add("PackOpeningScreenView.ReturnToMainCampScreen", true);
            location = PurchaseLocationEnum.FeaturedPackInterstitial;
        }

        AudioPoolSystem.Instance.PlayUIButtonClick();
        if(storeItem != null)
        {
           
            // The helper callback is registered before Purchase so that it is already in place
            // when the rune purchase completes.
            if (storeItem.Category == "ITEMS")
            {
                //for rune packs, show the rune reveal popup once the purchase completes
                StoreManager.GetStoreInstance().SetHelperCallback(() => RunePackPurchaseCompletedCallback(_packId));
            }

            StoreManager.GetStoreInstance().Purchase(_packId, location);
        }
        else
        {
            this.LogError("FeaturedPackSmartElements : storeItem value is null within OnPurchasePack()");
        }
    }

    public void RunePackPurchaseCompletedCallback(string packId)
    {
        // Clears the helper so the reveal popup is shown only once per registration. The packId
        // argument is not used.
        StoreManager.GetStoreInstance().ClearHelperCallback();

        RuneRevealPopupView.Show();
    }

    private void OnPurchaseBulkPack(iGUIElement element)
    {
        // Unlike the single pack, the bulk purchase always uses the camp return flags and the
        // interstitial location, and it does not look up or null-check the store item.
        _domain.PackOpenTransitionInfo.Add("PackOpeningScreenView.ShowNewsfeed", true);
        _domain.PackOpenTransitionInfo.Add("PackOpeningScreenView.ReturnToMainCampScreen", true);

        AudioPoolSystem.Instance.PlayUIButtonClick();

        StoreManager.GetStoreInstance().Purchase(_bulkPackId, PurchaseLocationEnum.FeaturedPackInterstitial);
    }

    public void SetData(InterstitialMessageDO interstitial, Hashtable transitionInfo)
    {
        // On a non-featured interstitial it returns before touching anything, so the ids and
        // transition table from the previous call stay in place.
        bool isFeaturedPurchase = interstitial.UseFeaturedPackSmartObject();
        if (!isFeaturedPurchase)
        {
            Log.Warning("Attempted to initialize FeaturedPackSmartElements with a non-featured interstitial");
            return;
        }
        _transitionInfo = transitionInfo;

        FeaturedPack_MessageLabel.label.text = LocalizationManager.Instance.Localize(interstitial.MessageKey);

        // left column
        bool hasBaseGuarantee = interstitial.Guarantees.Count > 0;
        // Guarantees[0] fills the base slot and Guarantees[1] the additional slot, and any further
        // entries are ignored. For example, with a count of 1 the base pair is shown and the
        // additional pair is hidden.
        FeaturedPack_BaseGuaranteeImage.enabled = hasBaseGuarantee;
        FeaturedPack_BaseGuaranteeLabel.enabled = hasBaseGuarantee;
        if (hasBaseGuarantee)
        {
            GuaranteeDO guarantee = interstitial.Guarantees[0];
            // The base icon loads only when its key is non-empty, while the additional icon below
            // loads without that check.
            if (!(string.IsNullOrEmpty(guarantee.IconKey)))
            {
                ResourceCacheUtil.LoadTextureIntoIGUIImage(guarantee.IconKey, FeaturedPack_BaseGuaranteeImage, _textureHandles, null, null, true);
            }
            FeaturedPack_BaseGuaranteeLabel.label.text = LocalizationManager.Instance.Localize(guarantee.IconDescriptionKey);
        }

        bool hasAdditionalGuarantee = interstitial.Guarantees.Count > 1;
        FeaturedPack_AdditionalGuaranteeImage.enabled = hasAdditionalGuarantee;
        FeaturedPack_AdditionalGuaranteeLabel.enabled = hasAdditionalGuarantee;
        if (hasAdditionalGuarantee)
        {
            GuaranteeDO guarantee = interstitial.Guarantees[1];
            ResourceCacheUtil.LoadTextureIntoIGUIImage(guarantee.IconKey, FeaturedPack_AdditionalGuaranteeImage, _textureHandles, null, null, true);
            FeaturedPack_AdditionalGuaranteeLabel.label.text = LocalizationManager.Instance.Localize(guarantee.IconDescriptionKey);
        }

        StoreItemDO singlePack = null;
        // True only when the id is non-null and the store holds an item under it. On success,
        // TryGetValue also fills singlePack for the setup below.
        bool hasSinglePack = interstitial.PackID != null && (_domain ?? Injector.Instance.Get<Domain>()).Store.StoreItems.TryGetValue(interstitial.PackID, out singlePack);
        if (transitionInfo.ContainsKey("INTERSTITIAL_NOT_STARTED_YET"))
        {
            // The only way to hide the interstitial but still be able to open the screen to resume
            // the transition flow
            hasSinglePack = false;
        }
        // The container follows the final flag, so an unknown id or an interstitial that has not
        // started yet both hide the button.
        FeaturedPack_SinglePackContainer.enabled = hasSinglePack;
        // Stored even when the button is hidden, so a later OnPurchasePack still reads this value.
        _packId = interstitial.PackID;
        if (hasSinglePack)
        {
            // loads the right icon, and the price
            string storeTexture;
            // Fills the price and full-price labels, and may return a texture key for the currency
            // icon, which is loaded only when non-empty.
            UIUtils.SetupStoreButton(FeaturedPack_SinglePackPriceLabel, FeaturedPack_SinglePackFullLabel, FeaturedPack_SinglePackCurrencyIcon, singlePack, out storeTexture);
            if (!string.IsNullOrEmpty(storeTexture))
            {
                ResourceCacheUtil.LoadTextureIntoIGUIImage(storeTexture, FeaturedPack_SinglePackCurrencyIcon, _textureHandles, null, null, true);
            }


            FeaturedPack_SinglePackLabel.label.text = BuildPackString(singlePack);

            // The deal label and image appear only when a deal key is present, and they are left
            // unchanged when the pack itself is hidden.
            bool shouldShowPackDeal = !String.IsNullOrEmpty(interstitial.SingleDealKey);
            FeaturedPack_SingleDealLabel.setEnabled(shouldShowPackDeal);
            FeaturedPack_SingleDealImage.setEnabled(shouldShowPackDeal);
            if (shouldShowPackDeal)
            {
                FeaturedPack_SingleDealLabel.label.text = LocalizationManager.Instance.Localize(interstitial.SingleDealKey);
            }
        }

        // bottom left
        
        StoreItemDO bulkPack = null;
        bool hasBulkPack = interstitial.BulkPackID != null && (_domain ?? Injector.Instance.Get<Domain>()).Store.StoreItems.TryGetValue(interstitial.BulkPackID, out bulkPack);
        if (transitionInfo.ContainsKey("INTERSTITIAL_NOT_STARTED_YET"))
        {
            // The only way to hide the interstitial but still be able to open the screen to resume
            // the transition flow
            hasBulkPack = false;
        }       
        FeaturedPack_BulkPackContainer.enabled = hasBulkPack;
        // Stored even when the bulk button is hidden.
        _bulkPackId = interstitial.BulkPackID;
        if (hasBulkPack)
        {
            // loads the right icon, and the price
            string storeTexture;
            UIUtils.SetupStoreButton(FeaturedPack_BulkPackPriceLabel, FeaturedPack_BulkPackFullLabel, FeaturedPack_BulkPackCurrencyIcon, bulkPack, out storeTexture);
            if (!string.IsNullOrEmpty(storeTexture))
            {
                ResourceCacheUtil.LoadTextureIntoIGUIImage(storeTexture, FeaturedPack_BulkPackCurrencyIcon, _textureHandles, null, null, true);
            }


            FeaturedPack_BulkPackLabel.label.text = BuildPackString(bulkPack);

            bool shouldShowPackDeal = !String.IsNullOrEmpty(interstitial.BulkDealKey);
            FeaturedPack_BulkDealLabel.setEnabled(shouldShowPackDeal);
            FeaturedPack_BulkDealImage.setEnabled(shouldShowPackDeal);
            if (shouldShowPackDeal)
            {
                FeaturedPack_BulkDealLabel.label.text = LocalizationManager.Instance.Localize(interstitial.BulkDealKey);
            }
        }
        else if (hasSinglePack)
        {
            // If the bulk pack is hidden, then move the single pack to take the bulk pack's place in the layout.
            float dX =  FeaturedPack_BulkPackContainer.positionAndSize.xMin;
            float dY = FeaturedPack_BulkPackContainer.positionAndSize.yMin;
            Vector2 positions = new Vector2(dX, dY);
            FeaturedPack_SinglePackContainer.setPosition(positions);
        }

        // right column
        List<iGUIImage> images = new List<iGUIImage>
        {
            FeaturedPack_Image1,
            FeaturedPack_Image2,
            FeaturedPack_Image3,
            FeaturedPack_Image4,
            FeaturedPack_Image5,
            FeaturedPack_Image6
        };
        List<iGUIPanel> panels = new List<iGUIPanel>
        {
            FeaturedPack_Panel1,
            FeaturedPack_Panel2,
            FeaturedPack_Panel3,
            FeaturedPack_Panel4,
            FeaturedPack_Panel5,
            FeaturedPack_Panel6
        };
        // A panel is enabled and moved under the slide panel only when its index has a texture
        // key. The rest are disabled and reparented to the plain container, so the slide panel
        // cycles through just the filled ones. For example, 3 keys give panels 1 to 3 in the slide
        // panel and park panels 4 to 6.
        for (int i = 0; i < IMAGE_CACHE_COUNT; i++)
        {
            if (i < interstitial.TextureKeys.Count)
            {
                ResourceCacheUtil.LoadTextureIntoIGUIImage(interstitial.TextureKeys[i], images[i], _textureHandles, null, null, true);
                panels[i].transform.parent = FeaturedPack_SlidePanel.transform;
                panels[i].setEnabled(true);
            }
            else
            {
                panels[i].transform.parent = FeaturedPack_Container.transform;
                panels[i].setEnabled(false);
            }
        }
        // Refreshes the layout after the panels have been reparented.
        FeaturedPack_Container.refreshRect();
    }

    private string BuildPackString(StoreItemDO pack)
    {
        // A MinRosterSpace above 1 is formatted into the bulk text, so 5 is passed as the format
        // argument. A value of 1, 0 or a negative number gives the single-pack text.
        return pack.MinRosterSpace > 1 ?
            string.Format(LocalizationManager.Instance.Localize("FEATURED_INTERSTITIAL_BULK_PACK"), pack.MinRosterSpace) :
            LocalizationManager.Instance.Localize("FEATURED_INTERSTITIAL_SINGLE_PACK");
    }

    /// <summary>
    /// Releases each handle gathered by SetData's texture loads.
    /// </summary>
    public override void Shutdown()
    {
        foreach(ResourceHandle handle in _textureHandles)
        {
            handle.Release();
        }
    }
}
