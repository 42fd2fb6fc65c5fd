/*
 * Sets up the gallery screen's widgets and asynchronously loads the unit details prefab into its
 * container, which then shows a unit's max form. Initialize reports completion through its
 * callback on both paths. When the load succeeds, the callback is handed on to the details' own
 * Initialize; when it fails, the error is logged and the callback is invoked directly. Shutdown
 * releases the details and the resource handle. ShowMaxUnit needs Initialize to have succeeded
 * first.
 */
using System;
using System.Collections.Generic;
using iGUI;
using UnityEngine;

public class GalleryScreenElements : Elements
{
    [HideInInspector]
    public iGUIButton GalleryScreen_PreviousButton;

    [HideInInspector]
    public iGUIButton GalleryScreen_NextButton;

    [HideInInspector]
    public iGUIButton GalleryScreen_GalleryPopupButton;

    [HideInInspector]
    public iGUIButton GalleryScreen_StoreButton;

    [HideInInspector]
    public iGUIToggleButton GalleryScreen_Tier1Button;

    [HideInInspector]
    public iGUIToggleButton GalleryScreen_Tier2Button;

    [HideInInspector]
    public iGUIToggleButton GalleryScreen_Tier3Button;

    [HideInInspector]
    public iGUIToggleButton GalleryScreen_Tier4Button;

    [HideInInspector]
    public iGUIContainer GalleryScreen_UnitDetailsContainer;

    [HideInInspector]
    public iGUIContainer HeroesNavButtonContainer;

    public Material ShadowUnitMaterial;

    private ResourceHandle _unitDetailsResourceHandle;
    private UnitDetailsSmartElements _unitDetails;

    public override void Initialize(Action initializedCallback)
    {
        Profile.StartProfile("GalleryScreenElements::Initialize");

        GalleryScreen_PreviousButton.label.text = LocalizationManager.Instance.Localize("GALLERY_PREVIOUS");
        GalleryScreen_NextButton.label.text = LocalizationManager.Instance.Localize("GALLERY_NEXT");
        // Both navigation buttons start disabled; nothing in this class enables them.
        GalleryScreen_PreviousButton.enabled = false;
        GalleryScreen_NextButton.enabled = false;

        var resCache = ResourceCache.Instance;
        resCache.GetResource(
            "ui.UnitDetailsSmart",
            delegate(ResourceHandle handle, List<object> payload)
            {
                _unitDetailsResourceHandle = handle;
                var prefab = (GameObject)_unitDetailsResourceHandle.Get();
                _unitDetails = SmartObjectUtil.PushListItem<UnitDetailsSmartElements>(GalleryScreen_UnitDetailsContainer, prefab);
                _unitDetails.EnableLoreFlipAnimation = true;
                _unitDetails.Initialize(initializedCallback);

                // Ends the profile on success; the error handler ends it too, so both paths close
                // it.
                Profile.EndProfile("GalleryScreenElements::Initialize");
            },
            null,
            delegate(ResourceError resError, List<object> payload)
            {
                Log.Error("Unable to obtain ui.UnitDetailsSmart from resource cache");
                // Invokes the callback even on failure so the caller is not left waiting, but
                // _unitDetails stays null.
                initializedCallback.Invoke();
                Profile.EndProfile("GalleryScreenElements::Initialize");
            }
        );
    }

    public override void Shutdown()
    {
        // The null checks cover a load that failed or never completed.
        if (_unitDetails != null)
        {
            _unitDetails.Shutdown();
        }
        GalleryScreen_UnitDetailsContainer.removeAll();

        if (_unitDetailsResourceHandle != null)
        {
            _unitDetailsResourceHandle.Release();
        }
    }

    public void ShowMaxUnit(UnitDefinitionDO unitDefinition)
    {
        _unitDetails.ShowMaxUnit(unitDefinition, false);
    }

    public void SelectPromotionLevel(int promotionLevel)
    {
        // Promotion levels 0-3 light Tier1-Tier4 one at a time; any other value leaves all four
        // tier toggles inactive.
        GalleryScreen_Tier1Button.Active = promotionLevel == 0;
        GalleryScreen_Tier2Button.Active = promotionLevel == 1;
        GalleryScreen_Tier3Button.Active = promotionLevel == 2;
        GalleryScreen_Tier4Button.Active = promotionLevel == 3;
    }
}
