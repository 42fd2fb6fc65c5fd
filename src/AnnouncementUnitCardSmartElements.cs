/*
 * Fills a unit announcement card. Initialize first pushes a unit-details item built from the given
 * prefab into the centering container and shows the unit on it, then sets the interstitial texture
 * and the flavor text.
 */
using iGUI;
using UnityEngine;

public class AnnouncementUnitCardSmartElements : Elements, ILoggable
{
    [HideInInspector] public iGUIContainer      UnitCardCenteringContainer;
    [HideInInspector] public iGUIImage          InterstitialImage;
    [HideInInspector] public iGUILabel          FlavorText;

    public void Initialize(UnitDefinitionDO unitDefDO, GameObject unitCardPrefab, string flavorText, Texture interstitialImage)
    {
        Setup(unitDefDO, unitCardPrefab);

        InterstitialImage.image = interstitialImage;
        FlavorText.label.text   = flavorText;
    }

    private void Setup(UnitDefinitionDO unitDefDO, GameObject unitDetailsPrefab)
    {
        // The details item is initialized with a no-op callback before ShowMaxUnit fills it from
        // the definition.
        UnitDetailsSmartElements items = SmartObjectUtil.PushListItemWithAllocatedElement<UnitDetailsSmartElements>(UnitCardCenteringContainer, unitDetailsPrefab);
        items.Initialize(() => { });
        items.ShowMaxUnit(unitDefDO, false);
    }
}
