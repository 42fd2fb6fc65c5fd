/*
 * Screen code reads these element fields and subscribes to ApplicationFocus. OnApplicationFocus
 * re-raises each focus change with the flag it was given, and does nothing while no one has
 * subscribed.
 */
using System;
using UnityEngine;
using iGUI;

/// <summary>
/// Holds the store screen's elements (the game-state store, StoreTabsScreenGS) and forwards
/// application focus changes to listeners.
/// </summary>
public class StoreTabsScreenElements : Elements
{
	public event Action<bool> ApplicationFocus = null;
	void OnApplicationFocus(bool focused)
	{
		if (this.ApplicationFocus != null)
		{
			this.ApplicationFocus(focused);
		}
	}

	[HideInInspector]
	public iGUIButton ClickCatcher;
	[HideInInspector]
	public iGUIButton CloseButton;
	[HideInInspector]
	public iGUILabel TitleLabel;
	[HideInInspector]
	public iGUIButton BuyGemsButton;
	[HideInInspector]
	public iGUIButton BuyCardPacksButton;
	[HideInInspector]
	public iGUIImage TabsBackground;
	[HideInInspector]
	public iGUILabel SubtextLabel;
	[HideInInspector]
	public iGUIListBox PackListBox;
	[HideInInspector]
	public iGUIContainer OfferContainer;
	/// <summary>
	/// These three fields carry no HideInInspector, so, unlike the fields above, they show in the
	/// inspector.
	/// </summary>
	public iGUIContainer QuestModeContainer;
	public iGUIButton QuestModeButton;
	public iGUILabel QuestLabel;
}
