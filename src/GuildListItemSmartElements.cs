/*
 * Fills one guild list row from a GuildDO and forwards clicks on its background button to the
 * caller, passing the row's data. The icon load carries no callbacks, so base.Initialize receives
 * the initialized callback at once rather than after the icon arrives. Shutdown releases the
 * icon's texture handles.
 */
using System;
using System.Collections.Generic;
using iGUI;
using UnityEngine;

public class GuildListItemSmartElements : Elements
{
	private GuildDO _itemData;
	
	[HideInInspector]
	public iGUIButton BackgroundButton;
	[HideInInspector]
	public iGUIImage BackgroundImage;
	[HideInInspector]
	public iGUIImage Icon;
	[HideInInspector]
	public iGUILabel GuildNameLabel;
	[HideInInspector]
	public iGUILabel GuildDescriptionLabel;
	[HideInInspector]
	public iGUILabel MinimumLevel;
	[HideInInspector]
	public iGUILabel Status;
	[HideInInspector]
	public iGUILabel Language;
	
	private List<ResourceHandle> _textureHandles = new List<ResourceHandle>();
	private Action<GuildDO> _guildCallback;
	
	private readonly Color _blackColor 	= new Color(0.06f, 0.06f, 0.06f);
	private readonly Color _greyColor 	= new Color(0.12f,0.12f,0.12f);

	/// <summary>
	/// The setter lets the row's data be swapped after Initialize; the click handler passes
	/// whatever value is current at click time.
	/// </summary>
	public GuildDO ItemData
	{
		get
		{
			return _itemData;
		}
		set
		{
			_itemData = value;
		}
	}
    
	public void Initialize(GuildDO guildDO, string guildIconPath, string statusString, string localizedLanguage, bool greyBackground, Action<GuildDO> guildCallback, Action initializedCallback)
	{
		_itemData = guildDO;
		_guildCallback = guildCallback;
        
		BackgroundButton.clickCallback = InternalBackgroundCallback;
		// The caller's greyBackground flag picks the colour: grey at 0.12 or near-black at 0.06
		// per channel.
		BackgroundImage.backgroundColor	= greyBackground ? _greyColor : _blackColor;
        
		ResourceCacheUtil.LoadTextureIntoIGUIImage(guildIconPath, Icon, _textureHandles, null, null, true);

		GuildNameLabel.label.text = guildDO.Name;
		GuildDescriptionLabel.label.text = guildDO.Description;
		MinimumLevel.label.text = guildDO.MinimumPlayerLevel.ToString();
		Status.label.text =  statusString;
		Language.label.text =  localizedLanguage;
        
		base.Initialize(initializedCallback);
	}
    
	/// <summary>
	/// Passes the stored GuildDO, not the clicked element, to the caller's callback.
	/// </summary>
	private void InternalBackgroundCallback(iGUIElement element)
	{
		_guildCallback(_itemData);
	}
    
	public override void Shutdown()
	{
		foreach (ResourceHandle textureHandle in _textureHandles)
		{
			textureHandle.Release();
		}
		_textureHandles.Clear();
	}
}
