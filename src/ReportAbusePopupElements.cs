/*
 * Holds references to a report abuse popup with two parallel groups, one for an application and
 * one for a guild. Each group has a message label and four category labels, each paired with its
 * own button: harassment, sexual, explicit and other. The root, container, player name, submit,
 * cancel and close controls are shared by both groups.
 */
using UnityEngine;
using iGUI;

public class ReportAbusePopupElements : Elements {
	[HideInInspector]
	public iGUIRoot
	ReportAbusePopupV;
	[HideInInspector]
	public iGUIContainer
	ReportAbusePopupContainer;
	[HideInInspector]
	public iGUIButton
	CloseButton;
	/// <summary>
	/// The application group's fields use the Application prefix, and the guild group's fields
	/// below use the Guild prefix.
	/// </summary>
	[HideInInspector]
	public iGUIContainer
	ApplicationContainer;
	[HideInInspector]
	public iGUILabel
	PlayerNameLabel;
	[HideInInspector]
	public iGUILabel
	GuildApplicationTextLabel;
	[HideInInspector]
	public iGUILabel
	ApplicationAbuseMessageLabel;
	[HideInInspector]
	public iGUILabel
	ApplicationAbuseHarrassmentLabel;
	[HideInInspector]
	public iGUILabel
	ApplicationAbuseSexualLabel;
	[HideInInspector]
	public iGUILabel
	ApplicationAbuseExplicitLabel;
	[HideInInspector]
	public iGUILabel
	ApplicationAbuseOtherLabel;
	[HideInInspector]
	public iGUIButton
	ApplicationAbuseHarrassmentButton;
	[HideInInspector]
	public iGUIButton
	ApplicationAbuseSexualButton;
	[HideInInspector]
	public iGUIButton
	ApplicationAbuseExplicitButton;
	[HideInInspector]
	public iGUIButton
	ApplicationAbuseOtherButton;
	[HideInInspector]
	public iGUIContainer
	GuildContainer;
	[HideInInspector]
	public iGUILabel
	GuildAbuseTitle;
	[HideInInspector]
	public iGUILabel
	GuildAbuseMessageLabel;
	[HideInInspector]
	public iGUILabel
	GuildAbuseHarrassmentLabel;
	[HideInInspector]
	public iGUILabel
	GuildAbuseSexualLabel;
	[HideInInspector]
	public iGUILabel
	GuildAbuseExplicitLabel;
	[HideInInspector]
	public iGUILabel
	GuildAbuseOtherLabel;
	[HideInInspector]
	public iGUIButton
	GuildAbuseHarrassmentButton;
	[HideInInspector]
	public iGUIButton
	GuildAbuseSexualButton;
	[HideInInspector]
	public iGUIButton
	GuildAbuseExplicitButton;
	[HideInInspector]
	public iGUIButton
	GuildAbuseOtherButton;
	/// <summary>
	/// Submit and Cancel sit outside both groups.
	/// </summary>
	[HideInInspector]
	public iGUIButton
	SubmitButton;
	[HideInInspector]
	public iGUIButton
	CancelButton;
}
