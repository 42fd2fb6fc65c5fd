/*
 * Holds references to the widgets of a multi-panel options popup, grouped by panel: the more and
 * help menus, legal information and its text display, game settings with the music, sound and
 * notification toggles, usage sharing, about and credits, contact forms, Google Play Games and
 * Facebook. The fields carry no logic of their own, and other code reads and changes them. The
 * only method rebuilds the layout bounds of the contact-options scroll view, so that the view can
 * be refreshed after its contents change.
 */
using iGUI;

public class GameOptionsPopupElements : Elements 
{
	public iGUILabel MoreTitle;
	public iGUIContainer MoreContainer;
	public iGUIButton MoreCloseButton;
	public iGUIButton EncyclopediaButton;
	
	public iGUIButton HelpCloseButton;
	public iGUILabel HelpTitle;
	public iGUIButton ForumsButton;
	public iGUIButton HelpButton;
	public iGUIButton FAQButton;
	public iGUIButton AudioSettingsButton;
	public iGUIButton VideoSettingsButton;
	public iGUIButton LegalInformationButton;
	public iGUIButton ContactUsButton;
	
	public iGUILabel PlayerIDLabel;
	public iGUIButton GPGSButton;
	public iGUIButton GPGSSignInButton;
	public iGUIButton GCAchievementsButton;		
	public iGUIButton RedeemCodeButton;	

	public iGUIContainer HelpContainer;
	
	public iGUILabel LegalInfoTitle;
	public iGUIContainer LegalInformationContainer;
	public iGUIButton LegalCloseButton;
	public iGUIButton AboutButton;
	public iGUIButton TOSButton;
	public iGUIButton PrivacyPolicyButton;
	public iGUIButton EULAButton;
	public iGUIButton OpenFontButton;
	public iGUIButton SharedUsageButton;
	public iGUIButton ImprintButton;
	
	public iGUIContainer GameSettingsContainer;
	public iGUIButton GameSettingsCloseButton;
	public iGUILabel  GameSettingsTitle;	
	
	//Sounds
	public iGUILabel MusicLabel;
	/// <summary>
	/// Each settings toggle is declared next to an On label and an Off label, and the same pattern
	/// repeats for sound effects, both notification kinds and usage sharing.
	/// </summary>
	public iGUIToggleButton MusicToggleButton;
	public iGUILabel MusicOnLabel;
	public iGUILabel MusicOffLabel;

	public iGUILabel SoundFXLabel;
	public iGUIToggleButton SoundFXToggleButton;
	public iGUILabel SoundFXOnLabel;
	public iGUILabel SoundFXOffLabel;

	// Notifications
	public iGUIContainer PushNotificationsContainer;
	public iGUILabel PushNotificationsLabel;
	public iGUIToggleButton PushNotificationsToggleButton;
	public iGUILabel PushNotificationsOnLabel;
	public iGUILabel PushNotificationsOffLabel;

	public iGUIContainer LocalNotificationsContainer;
	public iGUILabel LocalNotificationsLabel;
	public iGUIToggleButton LocalNotificationsToggleButton;
	public iGUILabel LocalNotificationsOnLabel;
	public iGUILabel LocalNotificationsOffLabel;
	
	//User AcquisitionContainer
	public iGUIContainer SharedUsageContainer;
	public iGUIButton SharedUsageCloseButton;
	public iGUIToggleButton SharedUsageToggleButton;
	public iGUILabel SharedUsageTitle;
	public iGUILabel SharedUsageText;
	public iGUILabel UsageSharingLabel;
	public iGUILabel SharedUsageOnLabel;
	public iGUILabel SharedUsageOffLabel;
	
	//About
	public iGUIContainer AboutContainer;
	public iGUIButton AboutCloseButton;
	public iGUILabel AboutTitle;
	public iGUILabel AboutText;
	public iGUILabel CreditsLabel;
	public iGUILabel CreditsListLabel;
	public iGUIListBox CreditsListBox;

	//Contact Us
	public iGUIContainer ContactUsContainer;
	public iGUIButton ContactUsCloseButton;
	public iGUITextarea QuestionTextArea;
	public iGUITextarea EmailTextArea;
	public iGUIButton SubmitButton;
	public iGUILabel ContactUsTitle;
	public iGUILabel QuestionLabel;
	public iGUILabel ContactEmailLabel;

	//Google Play Games
	public iGUIContainer GPGSContainer;
	public iGUILabel GPGSTitleLabel;
	public iGUIButton GPGSLeaderboardButton;
	public iGUIButton GPGSAchievementsButton;

	public iGUIButton GPGSSignOutButton;

	public iGUIButton GPGSCloseButton;

	//Contact Us Options
	public iGUIContainer ContactUsOptionsContainer;
	public iGUIButton ContactUsOptionsCloseButton;
	public iGUILabel ContactUsOptionsTitle;
	/// <summary>
	/// A scroll view type that exposes the point just before drawing; UpdtaeContactUsOptionsGrid
	/// rebuilds its bounds.
	/// </summary>
	public iGUIScrollViewExposedBeforeDraw ContactUsOptionsGridView;
	
	//Legal info display (TOS, Privacy Policy, EULA, or Open Font)
	public iGUIContainer LegalInfoDisplayContainer;
	public iGUIButton LegalInfoDisplayCancelButton;
	public iGUIButton LegalInfoDisplayAcceptButton;
	public iGUILabel LegalInfoDisplayTitle;
	public iGUILabel LegalInfoDisplayText;

	//Facebook
	public iGUIButton FBConnectButton;
    public iGUIButton FBLogoutButton;

	/// <summary>
	/// Call this after the options grid's contents change, so that refreshRect recomputes the
	/// scroll view's bounds.
	/// </summary>
	public void UpdtaeContactUsOptionsGrid()
	{
	  	ContactUsOptionsGridView.refreshRect();
	}

}
