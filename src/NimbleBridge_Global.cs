/// <summary>
/// Holds only public string constants that the rest of the bridge uses to name notifications,
/// dictionary keys and values, and sign-in providers, so senders and listeners match on identical
/// text. It has no state and no methods. C# const values are copied into each caller when compiled,
/// so changing one means rebuilding every assembly that uses it.
/// </summary>
public class NimbleBridge_Global
{
    public const string NIMBLE_ID = "Nimble";
    public const string NIMBLE_DOMAIN = "com.ea.nimble";

    //Notifications
    public const string NOTIFICATION_NETWORK_STATUS_CHANGE = "nimble.notification.networkStatusChange";
	public const string NOTIFICATION_LANGUAGE_CHANGE = "nimble.notification.languageChange";
	public const string NOTIFICATION_LOGIN_STATUS_CHANGE = "nimble.notification.loginStatusChange";
	public const string NOTIFICATION_IN_APP_MESSAGE_REFRESH = "nimble.notification.inAppMessageRefresh";

	//Common dictionary keys
	public const string DICTIONARY_KEY_REASON_STRING = "reason";
	public const string DICTIONARY_KEY_CAUSE_ERROR = "cause";
	public const string DICTIONARY_KEY_RESULT_BOOLEAN = "result";
	public const string DICTIONARY_KEY_ERROR_OBJECT = "error";
	public const string DICTIONARY_KEY_STATE_STRING = "state";
	public const string DICTIONARY_KEY_STATUS_STRING = "status";
	public const string DICTIONARY_KEY_MODE_STRING = "mode";

	//Common dictionary values
	public const string DICTIONARY_VALUE_RESULT_SUCCESS = "1";
	public const string DICTIONARY_VALUE_RESULT_FAILURE = "0";

	//Authenticators
	public const string AUTHENTICATOR_ANONYMOUS = "anonymous";
	public const string AUTHENTICATOR_FACEBOOK = "facebook";
	public const string AUTHENTICATOR_ORIGIN = "origin";
	public const string AUTHENTICATOR_GOOGLEPLUS = "google+";

	//Identity
	public const string NOTIFICATION_IDENTITY_AUTHENTICATION_UPDATE = "nimble.notification.identity.authentication.update";
	
	/// <summary>
	/// These three share the prefix "nimble.notification.identity.authenticator.", which the
	/// authentication update above and the main authenticator change below do not, so a prefix
	/// match on it catches only these.
	/// </summary>
	public const string NOTIFICATION_IDENTITY_PID_INFO_UPDATE = "nimble.notification.identity.authenticator.pid.info.update";
	public const string NOTIFICATION_IDENTITY_PERSONA_INFO_UPDATE = "nimble.notification.identity.authenticator.persona.info.update";
	public const string NOTIFICATION_IDENTITY_USER_INFO_UPDATE = "nimble.notification.identity.authenticator.user.info.update";

	public const string NOTIFICATION_IDENTITY_MAIN_AUTHENTICATIOR_CHANGE = "nimble.notification.identity.main.authenticator.change";

	public const string IDENTITY_DICTIONARY_KEY_AUTHENTICATOR_ID = "authenticatorId";
	public const string IDENTITY_DICTIONARY_KEY_PIDMAP_ID = "pidMapId";
}
