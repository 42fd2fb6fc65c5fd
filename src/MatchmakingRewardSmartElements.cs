/*
 * Shows one matchmaking reward. SetData writes the signed quantity and the icon under the short
 * tag background, and SetLabelText puts free text under the long one. Icon textures are tracked in
 * a handle list that SetIcon and OnDestroy release.
 */
using System.Collections.Generic;
using UnityEngine;
using iGUI;


public class MatchmakingRewardSmartElements : Elements
{
	/// <summary>
	/// N0 groups thousands and drops decimals, so 12345 shows as "+12,345" in an English culture.
	/// </summary>
	private const string QUANTITY_FORMAT = "+{0:N0}";
	
	[HideInInspector] public iGUILabel quantityLabel;
	[HideInInspector] public iGUIImage iconImage;
	[HideInInspector] public iGUIContainer matchmakingRewardItemContainer; 
	
	[HideInInspector] public iGUIImage TagBackgroundShort;
	[HideInInspector] public iGUIImage TagBackgroundLong;
	
	private List<ResourceHandle> _textureHandles = new List<ResourceHandle>();
	
	
	
	public void SetData(int quantity, string iconName)
	{
		quantityLabel.label.text = string.Format(QUANTITY_FORMAT, quantity);
		ResourceCacheUtil.LoadTextureIntoIGUIImage(iconName, iconImage, _textureHandles);
		matchmakingRewardItemContainer.setEnabled(true);
		TagBackgroundLong.setEnabled(false);
		TagBackgroundShort.setEnabled(true);
	}
	
	public void SetLabelText(string description)
	{
		quantityLabel.label.text = description;
		
		TagBackgroundLong.setEnabled(true);        
		TagBackgroundShort.setEnabled(false);
	}
	
	
	public void SetIcon(string iconName)
	{
		// Releases the earlier icon textures before the new icon is loaded into the same image.
		ResourceCacheUtil.ReleaseAndClearResourceHandles(_textureHandles);
		ResourceCacheUtil.LoadTextureIntoIGUIImage(iconName, iconImage, _textureHandles);
	}
	
	
	public void OnDestroy()
	{
		ResourceCacheUtil.ReleaseAndClearResourceHandles(_textureHandles);
	}
}
