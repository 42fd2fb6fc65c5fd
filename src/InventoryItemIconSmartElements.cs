/*
 * Fills an inventory icon: loads the item's texture into the image, tints it when the id has a
 * nexus key definition, and sets the quantity text.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class InventoryItemIconSmartElements : Elements
{
    [SerializeField]
    iGUI.iGUIContainer MainContainer = null;
    [SerializeField]
    iGUI.iGUIImage InventoryItemImage = null;
    [SerializeField]
    iGUI.iGUILabel QuantityLabel = null;

    public float WidthOfElement { get { return MainContainer.rect.width; } }


    public void Configure( int itemId, int quantity, List<ResourceHandle> resourceList)
    {
        Action onLoadComplete = null;
        NexusKeyDefinitionDO keyDef = Injector.Instance.Get<Domain>().NexusKeyDefinitions.GetKeyDefinition(itemId);
        if(keyDef != null)
        {
            // The tint is applied in the load-complete callback so that it lands after the texture
            // arrives; ids with no key definition pass a null callback.
            onLoadComplete = () => ColorNexusKeyIconAfterLoading(keyDef);
        }
        ResourceCacheUtil.LoadTextureIntoIGUIImage(CurrencyEnumHelper.GetIconFromInventoryId(itemId, true), InventoryItemImage, resourceList, onLoadComplete, null, true);
        
        // The count shows only above one: 1 hides the label and 3 shows "3", though the text is
        // set either way.
        QuantityLabel.setEnabled(quantity > 1);
        QuantityLabel.label.text = quantity.ToString();
    }

    private void ColorNexusKeyIconAfterLoading(NexusKeyDefinitionDO keyDef)
    {
        InventoryItemImage.backgroundColor = keyDef.TintColor;
    }
}
