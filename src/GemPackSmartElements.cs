/*
 * Holds references to the widgets of one gem pack store entry (containers, icon, quantity, price,
 * quest and banner labels, and purchase buttons), a ShowBanner flag, and the store item it shows.
 * HideInInspector keeps these public fields out of the Unity inspector. ItemData just reads and
 * writes itemData and refreshes nothing.
 */
using UnityEngine;

using iGUI;

public class GemPackSmartElements : Elements
{
    [HideInInspector]
    public iGUIContainer PackContainer;
    [HideInInspector]
    public iGUIContainer TipButtonContainer;
    [HideInInspector]
    public iGUIImage PackIcon;
    [HideInInspector]
    public iGUILabel GemQuantityLabel;
    [HideInInspector]
    public iGUILabel PriceLabel;
    [HideInInspector]
    public iGUILabel QuestLabel;
    [HideInInspector]
    public iGUILabel BannerLabel;
    [HideInInspector]
    public bool ShowBanner;
    [HideInInspector]
    public iGUIButton PurchaseButton;
    [HideInInspector]
    public iGUIButton QuestButton;
    [HideInInspector]
    public iGUIButton PackImagePurchaseButton;
    [HideInInspector]
    public iGUIContainer BannerContainer;

    private StoreItemDO itemData;
    public StoreItemDO ItemData
    { 
        get 
        {
            return itemData; 
        }
        set
        {
            itemData = value;
        }
    }
}
