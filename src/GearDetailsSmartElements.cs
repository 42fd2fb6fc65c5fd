/*
 * Fills a gear details panel from a gear definition with the localized title, rarity, group and
 * description text, plus the icon and its rarity frame. The localization manager arrives by
 * injection in Initialize, so Initialize must run before ShowGear or SetGearName. Loaded textures
 * are recorded in _textureHandles and released in Shutdown.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using iGUI;

public class GearDetailsSmartElements : Elements
{
    public const string GEAR_DETAILS_SMART_PREFAB = "ui.GearDetailsSmart";

    [SerializeField]    private iGUILabel           GearTitleLabel;
    [SerializeField]    private iGUILabel           GearRarityLabel;
    [SerializeField]    private iGUILabel           GearGroupLabel;
    [SerializeField]    private iGUILabel           GearDescriptionLabel;
    [SerializeField]    private iGUIImage           GearImage;
    [SerializeField]    private iGUIContainer       GearDescriptionContainer;

                        private bool                _levelUpAnimationInProgress;
                        private bool                _flipInProgress;
                        private bool                _enableLoreFlipAnimation;

                        private List<ResourceHandle> _textureHandles = new List<ResourceHandle>();

    [Inject]            private LocalizationManager _lm;

    //--------------------------------------
    // Initialization
    //--------------------------------------
    public override void Initialize(Action initializedCallback)
    //--------------------------------------
    {
        this.Inject();

        initializedCallback();
    }

    //--------------------------------------
    public override void Shutdown()
    //--------------------------------------
    {
        // Releases every texture handle that PopulateGearDefinitionFields has added.
        foreach (ResourceHandle handle in _textureHandles)
        {
            handle.Release();
        }
    }

    //--------------------------------------
    public void ShowGear(GearDefinitionDO gearDef)
    //--------------------------------------
    {
        PopulateGearDefinitionFields(gearDef);
    }

    //--------------------------------------
    public void SetGearName(string gearName)
    //--------------------------------------
    {
        // Changes only the title; the other fields keep what the last ShowGear wrote.
        GearTitleLabel.label.text = _lm.Localize(gearName);
    }

    //--------------------------------------
    private void PopulateGearDefinitionFields(GearDefinitionDO gearDef)
    //--------------------------------------
    {
        // A null definition leaves every field as it was.
        if (gearDef == null) { return; }

        GearTitleLabel.label.text = _lm.Localize(gearDef.Title);
        GearRarityLabel.label.text = GearUtil.BuildRarityString(gearDef, _lm);
        GearGroupLabel.label.text = GearUtil.BuildGroupString(gearDef, _lm);
        GearDescriptionLabel.label.text = GearUtil.BuildDescriptionString(gearDef, _lm);
        // The rarity frame goes into composite layer 0 of GearImage, and the icon goes into the
        // image itself.
        ResourceCacheUtil.LoadTextureIntoIGUICompositeLayer(RarityUtils.GetGearRarityFrame(gearDef.Rarity), GearImage, 0, _textureHandles);
        ResourceCacheUtil.LoadTextureIntoIGUIImage(gearDef.Icon, GearImage, _textureHandles);

        // Recomputes the description container's rect after its label texts were replaced.
        GearDescriptionContainer.refreshRect();
    }
}
