/*
 * Holds one page of up to nine gallery portraits laid out in a single panel. InitializePortraits
 * must run first: it creates the nine portrait widgets from a prefab, all hidden.
 * ShowPromotionGroups then fills them in order from the page's groups and shows only as many as
 * were filled. ReParent places the panel in a slide panel or in a pool container, and Shutdown
 * shuts down the portraits and empties the panel.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using iGUI;


public class GalleryPageSmartElements : Elements
{
    /*
    ** Constants
    */
    public const string GALLERY_PAGE_SMART_PREFAB = "ui.GalleryPageSmart";

    /*
    ** Public Data Members
    */
    [HideInInspector] public iGUIPanel GalleryPage_PortraitPanel;

    /*
    ** Private Data members
    */
    private List<GalleryPortraitSmartElements> _galleryPortraits    = new List<GalleryPortraitSmartElements>();

    /*
    ** Public API
    */
    public bool IsInPool { get; private set; }

    /*
    ** Public Methods
    */
    //--------------------------------------
    public void InitializePortraits(UnityEngine.Object galleryPortraitPrefab)
    //--------------------------------------
    {
        // Always nine, and ShowPromotionGroups indexes this list directly, so a page can carry at
        // most nine groups.
        for (int portraitIndex = 0; portraitIndex < 9; ++portraitIndex)
        {
            Profile.StartProfile("GalleryPageSmartElements::InitializePortraits Push");
            // The tracking flag is on only around the push, so its profiling covers just that
            // call.
            SmartObjectUtil._profileTracking = true;
            GalleryPortraitSmartElements galleryElements = SmartObjectUtil.PushListItem<GalleryPortraitSmartElements>(GalleryPage_PortraitPanel, galleryPortraitPrefab, false);
            SmartObjectUtil._profileTracking = false;
            Profile.EndProfile("GalleryPageSmartElements::InitializePortraits Push");

            Profile.StartProfile("GalleryPageSmartElements::InitializePortraits Other");
            // The callback is empty; nothing here waits on portrait initialization.
            galleryElements.Initialize(() => { });
            galleryElements.GalleryPortrait_MainContainer.setEnabled(false);
            _galleryPortraits.Add(galleryElements);
            Profile.EndProfile("GalleryPageSmartElements::InitializePortraits Other");
        }
    }

    //------------------------------------------
    public void ShowPromotionGroups(IEnumerable<int> promotionGroups, IEnumerable<int> promotionGroupsOnPage)
    //------------------------------------------
    {
        int portraitIndex = 0;

        // Portraits fill in page order, and portraitIndex ends at the number shown. For example, 4
        // groups show portraits 0 to 3 and the loop below hides 4 to 8.
        foreach (int promotionGroup in promotionGroupsOnPage)
        {
            _galleryPortraits[portraitIndex].ShowPromotionGroup(promotionGroups, promotionGroup, portraitIndex);
            ++portraitIndex;
        }

        for (int portraitContainerIndex = 0; portraitContainerIndex < 9; ++portraitContainerIndex)
        {
            _galleryPortraits[portraitContainerIndex].GalleryPortrait_MainContainer.setEnabled(portraitContainerIndex < portraitIndex);
        }
    }

    //--------------------------------------
    public void ReParent(iGUIElement container, bool isPool = false)
    //--------------------------------------
    {
        IsInPool = isPool;

        // Only a non-pool target that is a slide panel receives the panel through addPanelBulk;
        // every other case parents it by transform, and pooled pages are also hidden.
        if (!isPool && container is iGUISlidePanel)
        {
            (container as iGUISlidePanel).addPanelBulk(GalleryPage_PortraitPanel);
        }
        else
        {
            GalleryPage_PortraitPanel.transform.parent = container.transform;
        }

        GalleryPage_PortraitPanel.setEnabled(!isPool);
    }

    //--------------------------------------
    public override void Shutdown()
    //--------------------------------------
    {
        foreach (GalleryPortraitSmartElements galleryElements in _galleryPortraits)
        {
            galleryElements.Shutdown();
        }
        // The list is emptied, so a later InitializePortraits builds nine new entries instead of
        // appending to the shut-down ones.
        _galleryPortraits.Clear();

        GalleryPage_PortraitPanel.removeAll();
    }
}
