/*
 * Holds references to a tabbed store popup. It has pack and landing-page list boxes and grids,
 * offer, quest-mode and fade containers, a payment-processing image, value badges and scroll
 * arrows. It also rebroadcasts the application-focus message to subscribers through an event.
 */
using System;
using UnityEngine;
using iGUI;

public class StoreTabsPopupElements : Elements {
	
	/// <summary>
	/// Subscribers receive true when the application gains focus and false when it loses it.
	/// </summary>
	public event Action<bool> ApplicationFocus = null;
	/// <summary>
	/// Unity sends this message on focus changes. When nothing is subscribed, the null check makes
	/// it do nothing.
	/// </summary>
	void OnApplicationFocus(bool focused)
	{
		if (this.ApplicationFocus != null)
		{
			this.ApplicationFocus(focused);
		}
	}
	
	[HideInInspector]
	public iGUILabel
	StoreTitleLabel;
	[HideInInspector]
	public iGUIButton
	CloseButton;
	[HideInInspector]
	public iGUIButton
	BackButton;
	[HideInInspector]
	public iGUIContainer
	PackListAspectRatioContainer;
	[HideInInspector]
	public iGUIImage
	ProcessingPaymentImage;
	[HideInInspector]
	public iGUIContainer
	InactiveContainer;
	[HideInInspector]
	public iGUIListBox
	PackListBox;
	[HideInInspector]
	public iGUIListBox
	LandingPageListBox;
	[HideInInspector]
	public iGUIListBox
	LandingPageFeatured;
	[HideInInspector]
	public iGUIContainer
	OfferContainer;
	[HideInInspector]
	public iGUILabel
	ComingSoonLabel;
	[HideInInspector]
	public iGUILabel
	SubtextLabel;
	[HideInInspector]
	public iGUILabel
	SubtextLabel2;
	/// <summary>
	/// The quest-mode fields and the two grids below have no HideInInspector, so unlike the other
	/// fields they appear in the Inspector.
	/// </summary>
	public iGUIContainer
	QuestModeContainer;
	public iGUIButton
	QuestModeButton;
	public iGUILabel
	QuestLabel;
	[HideInInspector]
	public iGUILabel
	BestValueLabel;
	[HideInInspector]
	public iGUILabel
	MostPopularLabel;
	[HideInInspector]
	public iGUIContainer
	FadeContainer;
	[HideInInspector]
	public iGUIImage
	StoreFtueScrim;
	public iGUIGrid
	ScrollGridLayout;
	public iGUIGrid
	LandingGridLayout;
	[HideInInspector]
	public iGUIContainer
	PackListArrowContainer;
	[HideInInspector]
	public iGUIButton
	LeftScrollButton;
	[HideInInspector]
	public iGUIButton
	RightScrollButton;
}
