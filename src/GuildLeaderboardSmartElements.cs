/*
 * Fills one guild leaderboard row with the rank, guild name and banner count on a grey or black
 * background. It then loads the guild emblem and calls the stored initialized callback once that
 * load either succeeds or fails. Shutdown releases the emblem's texture handles.
 */
using System;
using System.Collections.Generic;
using iGUI;
using UnityEngine;

public class GuildLeaderboardSmartElements : Elements, ILoggable
{
	[HideInInspector]
	public iGUIImage BackgroundImage;
	[HideInInspector]
	public iGUILabel GuildEventRankLabel;
	[HideInInspector]
	public iGUIImage GuildIcon;
	[HideInInspector]
	public iGUILabel GuildNameLabel;
	[HideInInspector]
	public iGUILabel GuildBannersLabel;

	private List<ResourceHandle> _textureHandles = new List<ResourceHandle>();
	private Action _initializedCallback;

	private readonly Color _blackColor 	= new Color(0.06f, 0.06f, 0.06f);
	private readonly Color _greyColor 	= new Color(0.12f,0.12f,0.12f);
    
	public void Initialize(int guildEventRank, string guildEmblem, string guildName, int guildBanners, bool greyBackground, Action initializedCallback)
	{
		BackgroundImage.backgroundColor	= greyBackground ? _greyColor : _blackColor;
		GuildEventRankLabel.label.text = guildEventRank.ToString();
		GuildNameLabel.label.text = guildName;
		GuildBannersLabel.label.text = guildBanners.ToString();

		// Stored before the load starts so that either outcome handler can reach it.
		_initializedCallback = initializedCallback;
		ResourceCacheUtil.LoadTextureIntoIGUIImage(guildEmblem, GuildIcon, _textureHandles, EmblemLoadSuccess, EmblemLoadFailure, true);
	}

	private void EmblemLoadSuccess()
	{
		_initializedCallback();
	}

	/// <summary>
	/// A failed emblem load is logged and still completes initialization, so the caller is not left
	/// waiting.
	/// </summary>
	private void EmblemLoadFailure(string error)
	{
		this.LogError("Failed to load guild emblem with error: " + error);
		_initializedCallback();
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
