/*
 * Holds widget references for a guild application popup with two containers. One lets an applicant
 * enter text and submit it, the other shows a player's name and application with accept and
 * reject. It also references close and report-abuse buttons.
 */
using iGUI;
using UnityEngine;

public class GuildApplicationPopupElements : Elements 
{
	[HideInInspector] public iGUIRoot GuildApplicationPopupV;
	[HideInInspector] public iGUIContainer GuildApplicationPopupContainer;

	[HideInInspector] public iGUIButton CloseButton;

	[HideInInspector] public iGUIContainer  ApplicantContainer;
	[HideInInspector] public iGUILabel TitleLabel; 
	[HideInInspector] public iGUITextfield ApplicationTextfield; 
	[HideInInspector] public iGUIButton SubmitButton;
	
	[HideInInspector] public iGUIContainer  ReviewerContainer;
	[HideInInspector] public iGUILabel PlayerNameLabel;
	[HideInInspector] public iGUILabel ApplicationTextLabel;

	[HideInInspector] public iGUIButton AcceptButton;
	[HideInInspector] public iGUIButton RejectButton;

	[HideInInspector] public iGUIButton ReportAbuseButton;
}
