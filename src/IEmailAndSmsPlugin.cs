using System ;

/// <summary>
/// Contract for offering invitations by text message or email through the device's own messaging
/// and email screens. Each result arrives as a parameterless Action, so a listener learns only
/// which outcome happened, with no message or error details. To remove a listener, pass a delegate
/// equal to the one registered, such as the same method group on the same target. A fresh lambda is
/// not equal to the one registered earlier.
/// </summary>
public interface IEmailAndSmsPlugin
{
	/// <summary>
	/// Register a listener, so that we know when a text message is sent 
	/// </summary>
	void RegisterTextMessageSentEventListener (Action listener);

	/// <summary>
	/// Register a listener, so that we know when a text message is cancelled 
	/// </summary>
	void RegisterTextMessageCancelledEventListener (Action listener);

	/// <summary>
	/// Register a listener, so that we know when a text message failed to be sent 
	/// </summary>
	void RegisterTextMessageFailedEventListener (Action listener);

	/// <summary>
	/// Register a listener, so that we know when an email is sent 
	/// </summary>
	void RegisterEmailSentEventListener (Action listener);

	/// <summary>
	/// Register a listener, so that we know when an email sending has been saved for later 
	/// </summary>
	void RegisterEmailSavedEventListener (Action listener);

	/// <summary>
	/// Register a listener, so that we know when an email sending has been cancelled 
	/// </summary>
	void RegisterEmailCancelledEventListener (Action listener);

	/// <summary>
	/// Register a listener, so that we know when an email sending has failed 
	/// </summary>
	void RegisterEmailFailedEventListener (Action listener);

	/// <summary>
	/// Remove a listener that was previously registered   
	/// </summary>
	void DeregisterTextMessageSentEventListener (Action listener);

	/// <summary>
	/// Remove a listener that was previously registered   
	/// </summary>
	void DeregisterTextMessageCancelledEventListener (Action listener);

	/// <summary>
	/// Remove a listener that was previously registered   
	/// </summary>
	void DeregisterTextMessageFailedEventListener (Action listener);

	/// <summary>
	/// Remove a listener that was previously registered   
	/// </summary>
	void DeregisterEmailSentEventListener (Action listener);

	/// <summary>
	/// Remove a listener that was previously registered   
	/// </summary>
	void DeregisterEmailSavedEventListener (Action listener);

	/// <summary>
	/// Remove a listener that was previously registered   
	/// </summary>
	void DeregisterEmailCancelledEventListener (Action listener);

	/// <summary>
	/// Remove a listener that was previously registered   
	/// </summary>
	void DeregisterEmailFailedEventListener (Action listener);

	/// <summary>
	/// Determine if the user's device has a readable SIM 
	/// </summary>
	bool IsSimReady ();

	/// <summary>
	/// Determine if we can send a text massage to another user 
	/// </summary>
	bool CanSendTextMessages ();

	/// <summary>
	/// Determine if we can send an email to another user
	/// </summary>
	bool CanSendEmail ();

	/// <summary>
	/// Launches the OS messaging app, so that the user can send a text message 
	/// </summary>
	void PresentTextMessageDialog (string message);

	/// <summary>
	/// Launches the OS emailing app, so that the user can send an email 
	/// </summary>
	void PresentEmailMessageDialog (string subject, string message);

	/// <summary>
	/// Whether the viral link is allowed in a country, given the blacklist 
	/// </summary>
	
	bool IsAllowedForCountry (string countryCode, string[] blacklist);

	/// <summary>
	/// Register the lists of country codes that should not be offered viral links for SMS and email, 
	/// and check for the availability of platform-specific dependencies
	/// </summary>
	void Configure (
		bool viralSmsEnabled = true,
		bool viralEmailEnabled = true,
		string[] viralSmsBlacklistedCountries = null, 
		string[] viralEmailBlacklistedCountries = null,
		string geolocatedCountryCode = null
	);
	
	/// <summary>
	/// Overload that takes only the geolocated country code. Both Configure overloads make every
	/// parameter optional, so a bare Configure() call is ambiguous to the compiler. Always pass at
	/// least one argument. A lone string argument, including null, can only bind here, because the
	/// other overload's first parameter is a bool.
	/// </summary>
	void Configure (
		string geolocatedCountryCode = null
	);
}
