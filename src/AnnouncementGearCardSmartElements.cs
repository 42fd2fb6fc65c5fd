/*
 * Lays out an announcement card: Initialize first fills the centering container with a gear
 * details element made from the prefab and showing the given gear, then sets the picture's
 * texture, its width and the container's height.
 */
using UnityEngine;
using iGUI;

public class AnnouncementGearCardSmartElements : Elements, ILoggable
{
	// Editor attached.
	[HideInInspector]
	public iGUIContainer GearCardCenteringContainer;

	[HideInInspector]
	public iGUIImage InterstitialImage;

	public void Initialize(GearDefinitionDO gearDefDO, GameObject gearCardPrefab, Texture interstitialImage, float scrollWidth)
	{
		Setup(gearDefDO, gearCardPrefab);

		// The picture takes half the scroll width, leaving the other half for the card.
		InterstitialImage.image = interstitialImage;
		InterstitialImage.setWidth(scrollWidth / 2);
		GearCardCenteringContainer.setHeight(1.23f);
	}

	private void Setup(GearDefinitionDO gearDefDO, GameObject gearDetailsPrefab)
	{
		GearDetailsSmartElements tournamentIcon = SmartObjectUtil.PushListItemWithAllocatedElement<GearDetailsSmartElements>(
			GearCardCenteringContainer, gearDetailsPrefab);
		// An empty callback is passed, so invoking it on this card does nothing.
		tournamentIcon.Initialize(() => {});
		tournamentIcon.ShowGear(gearDefDO);
	}
}
