/*
 * Drives one row of a guild member list in either of two modes. A member row offers duel, promote,
 * demote and kick actions, while a pending join request row offers accept, deny and info. Each
 * Initialize overload stores its data object and callbacks, sets the labels and background colour,
 * then calls UpdateButtonState, which derives every button's visibility from the stored flags. In
 * a member row, the rollout button switches between the duel and last-login view and the promote,
 * demote and kick view. Each action click passes the stored data object, not the clicked element,
 * to the matching callback.
 */
using System;
using iGUI;
using UnityEngine;

public class GuildMemberSmartElements : Elements
{
	/// <summary>
	/// Member data passed to the duel, promote, demote and kick callbacks.
	/// </summary>
	private GuildMemberDO _memberDO;
	/// <summary>
	/// Join request passed to the accept, deny and info callbacks.
	/// </summary>
	private GuildPendingJoinRequestDO _pendingDO;
	
	[HideInInspector]
	public iGUIButton BackgroundButton;
	[HideInInspector]
	public iGUIImage BackgroundImage;
	[HideInInspector]
	public iGUILabel LevelLabel;
	[HideInInspector]
	public iGUILabel NameLabel;
	[HideInInspector]
	public iGUILabel GuildRankLabel;
	[HideInInspector]
	public iGUIButton DuelButton;
	[HideInInspector]
	public iGUIButton DisabledDuelButton;
	[HideInInspector]
	public iGUIButton PromoteButton;
	[HideInInspector]
	public iGUIButton DisabledPromoteButton;
	[HideInInspector]
	public iGUIButton DemoteButton;
	[HideInInspector]
	public iGUIButton DisabledDemoteButton;
	[HideInInspector]
	public iGUIButton KickButton;
	[HideInInspector]
	public iGUIButton DisabledKickButton;
	[HideInInspector]
	public iGUIButton RolloutButton;
	
	[HideInInspector]
	public iGUIButton AcceptButton;
	[HideInInspector]
	public iGUIButton DenyButton;
	[HideInInspector]
	public iGUIButton InfoButton;
	[HideInInspector]
	public iGUILabel LastLoginTime;
	
	private Action<GuildMemberDO> _duelCallback;
	private Action<GuildMemberDO> _promoteCallback;
	private Action<GuildMemberDO> _demoteCallback;
	private Action<GuildMemberDO> _kickCallback;

	/// <summary>
	/// True while a member row shows promote, demote and kick instead of duel and last login.
	/// </summary>
	private bool _rolloutShown;
	private bool _duelEnabled;
	private bool _promoteEnabled;
	private bool _demoteEnabled;
	private bool _kickEnabled;
	private bool _showDuelButton;

	/// <summary>
	/// Used in pending mode only: whether accept, deny and info are shown.
	/// </summary>
	private bool _showButtons;
	/// <summary>
	/// Records which Initialize overload ran last, and so which branch UpdateButtonState takes.
	/// </summary>
	private bool _pendingMode;
	
	private Action<GuildPendingJoinRequestDO> _acceptCallback;
	private Action<GuildPendingJoinRequestDO> _denyCallback;
	private Action<GuildPendingJoinRequestDO> _showApplicationCallback;
	
	private readonly Color _blackColor 	= new Color(0.06f, 0.06f, 0.06f);
	private readonly Color _greyColor 	= new Color(0.12f,0.12f,0.12f);
	
	public void Initialize(
		GuildMemberDO guildMemberDO, 
		string localizedGuildRank, 
		string lastLoginTime, 
		string duelString, 
		bool duelEnabled, 
		bool showDuelButton, 
		string promoteString, 
		bool promoteEnabled, 
		string demoteString, 
		bool demoteEnabled, 
		string kickString, 
		bool kickEnabled,
		bool rolloutEnabled, 
		Action<GuildMemberDO> duelCallback, 
		Action<GuildMemberDO> promoteCallback, 
		Action<GuildMemberDO> demoteCallback, 
		Action<GuildMemberDO> kickCallback, 
		bool greyBackground,
		Action initializedCallback)
	{
		// Cleared first so UpdateButtonState takes the member branch even if this row was last set
		// up as a pending request.
		_pendingMode = false;
		_memberDO = guildMemberDO;
		_duelCallback = duelCallback;
		_promoteCallback = promoteCallback;
		_demoteCallback = demoteCallback;
		_kickCallback = kickCallback;
		_duelEnabled = duelEnabled;
		_promoteEnabled = promoteEnabled;
		_demoteEnabled = demoteEnabled;
		_kickEnabled = kickEnabled;
		_showDuelButton = showDuelButton;
		// The rollout button is shown only when the caller allows it; without it, a member row
		// stays in the duel view.
		RolloutButton.enabled = rolloutEnabled;
		// Info belongs to pending mode, and the member branch of UpdateButtonState never touches
		// it, so it is hidden here.
		InfoButton.enabled = false;
		
		BackgroundButton.clickUpCallback = InternalBackgroundCallback;
		RolloutButton.clickUpCallback = RolloutCallback;
		// Each action has a live button and a disabled button sharing one label, and
		// UpdateButtonState shows at most one of each pair. Only the live buttons get click
		// handlers.
		DuelButton.label.text = duelString;
		DisabledDuelButton.label.text = duelString;
		DuelButton.clickUpCallback = InternalDuelCallback;
		PromoteButton.label.text = promoteString;
		DisabledPromoteButton.label.text = promoteString;
		PromoteButton.clickUpCallback = InternalPromoteCallback;
		DemoteButton.label.text = demoteString;
		DisabledDemoteButton.label.text = demoteString;
		DemoteButton.clickUpCallback = InternalDemoteCallback;
		KickButton.label.text = kickString;
		DisabledKickButton.label.text = kickString;
		KickButton.clickUpCallback = InternalKickCallback;
		
		BackgroundImage.backgroundColor	= greyBackground ? _greyColor : _blackColor;;
		
		LevelLabel.label.text = guildMemberDO.PlayerLevel.ToString();
		NameLabel.label.text = guildMemberDO.Name;
		GuildRankLabel.label.text = localizedGuildRank;
		LastLoginTime.label.text = lastLoginTime;
		
		
		// Each member setup starts collapsed, in the duel view.
		_rolloutShown = false;

		UpdateButtonState();
		base.Initialize(initializedCallback);
	}

	public void Initialize(
		GuildPendingJoinRequestDO guildPendingJoinRequestDO,
		string localizedAcceptButton,
		string localizedDenyButton,
		string localizedInfoButton,
		string localizedPendingLabel,
		bool showButtons,
		Action<GuildPendingJoinRequestDO> acceptCallback,
		Action<GuildPendingJoinRequestDO> denyCallback,
		Action<GuildPendingJoinRequestDO> showApplicationCallback,
		bool greyBackground,
		Action initializedCallback)
	{
		// Set before UpdateButtonState so that every member button and the login time are hidden.
		_pendingMode = true;
		_acceptCallback = acceptCallback;
		_denyCallback = denyCallback;
		_showApplicationCallback = showApplicationCallback;
		_showButtons = showButtons;
		
		_pendingDO = guildPendingJoinRequestDO;
		
		AcceptButton.label.text = localizedAcceptButton;
		DenyButton.label.text = localizedDenyButton;
		InfoButton.label.text = localizedInfoButton;
		
		AcceptButton.clickUpCallback = InternalAcceptCallback;
		DenyButton.clickUpCallback = InternalDenyCallback;
		InfoButton.clickUpCallback = InternalShowApplicationCallback;
		
		BackgroundImage.backgroundColor	= greyBackground ? _greyColor : _blackColor;;
		
		LevelLabel.label.text = guildPendingJoinRequestDO.PlayerLevel.ToString();
		NameLabel.label.text = guildPendingJoinRequestDO.Name;
		GuildRankLabel.label.text = localizedPendingLabel;

		// Pending rows have no rollout.
		RolloutButton.enabled = false;
		
		UpdateButtonState();
		base.Initialize(initializedCallback);
	}
    
	/// <summary>
	/// Background clicks are accepted and ignored.
	/// </summary>
	private void InternalBackgroundCallback(iGUIElement element)
	{
	}

	private void RolloutCallback(iGUIElement element)
	{
		// Toggles and then refreshes; two clicks return the row to the duel view.
		_rolloutShown = !_rolloutShown;
		UpdateButtonState();
	}

	private void InternalShowApplicationCallback(iGUIElement element)
	{
		_showApplicationCallback(_pendingDO);
	}
	
	private void UpdateButtonState()
	{
		// The pending branch ignores _rolloutShown and all of the member flags.
		if (_pendingMode)
		{
			AcceptButton.enabled = _showButtons;
			DenyButton.enabled = _showButtons;
			InfoButton.enabled = _showButtons;
			
			DuelButton.enabled = false;
			DisabledDuelButton.enabled = false;
			
			PromoteButton.enabled = false;
			DisabledPromoteButton.enabled = false;
			
			DemoteButton.enabled = false;
			DisabledDemoteButton.enabled = false;
			
			KickButton.enabled = false;
			DisabledKickButton.enabled = false;

			LastLoginTime.enabled = false;
		}
		else
		{
			AcceptButton.enabled = false;
			DenyButton.enabled = false;

			// Expanded view: e.g. with promote allowed and kick not allowed, PromoteButton and
			// DisabledKickButton are shown.
			if (_rolloutShown)
			{
				DuelButton.enabled = false;
				DisabledDuelButton.enabled = false;

				PromoteButton.enabled = _promoteEnabled;
				DisabledPromoteButton.enabled = !_promoteEnabled;
				
				DemoteButton.enabled = _demoteEnabled;
				DisabledDemoteButton.enabled = !_demoteEnabled;
				
				KickButton.enabled = _kickEnabled;
				DisabledKickButton.enabled = !_kickEnabled;

				LastLoginTime.enabled = false;
			}
			else
			{
				// Duel pair: when showDuelButton is false both buttons are hidden; otherwise
				// duelEnabled picks the live or the disabled button.
				DuelButton.enabled = _duelEnabled && _showDuelButton;
				DisabledDuelButton.enabled = !_duelEnabled && _showDuelButton;
				
				PromoteButton.enabled = false;
				DisabledPromoteButton.enabled = false;
				
				DemoteButton.enabled = false;
				DisabledDemoteButton.enabled = false;
				
				KickButton.enabled = false;
				DisabledKickButton.enabled = false;

				LastLoginTime.enabled = true;
			}
		}
	}
    
	private void InternalDuelCallback(iGUIElement element)
	{
		_duelCallback(_memberDO);
	}

	private void InternalPromoteCallback(iGUIElement element)
	{
		_promoteCallback(_memberDO);
	}

	private void InternalDemoteCallback(iGUIElement element)
	{
		_demoteCallback(_memberDO);
	}

	private void InternalKickCallback(iGUIElement element)
	{
		_kickCallback(_memberDO);
	}
    
	private void InternalAcceptCallback(iGUIElement element)
	{
		_acceptCallback(_pendingDO);
	}
    
	private void InternalDenyCallback(iGUIElement element)
	{
		_denyCallback(_pendingDO);
	}
    
	/// <summary>
	/// Nothing to release, since this row loads no textures.
	/// </summary>
	public override void Shutdown()
	{
	}
}
