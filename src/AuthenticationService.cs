using System;

/// <summary>
/// Signs the player in with the server through the service of the chosen kind (guest, Facebook,
/// Game Center, Google). A bind challenge from the server (the platform account is already tied
/// to another player) is answered by storing the player's BindOption and signing in again. The
/// sign-in requests carry no fields yet (Protos), so neither the guest name nor the option is
/// sent.
/// </summary>
public class AuthenticationService : Service
{
    public enum AuthType
    {
        Guest,
        Facebook,
        GameCenter,
        Google
    }

    [Inject] AuthGuestService      _authGuestService;
    [Inject] AuthFacebookService   _authFacebookService;
    [Inject] AuthGameCenterService _authGameCenterService;
    [Inject] AuthGoogleService     _authGoogleService;

    AuthType _lastAuthType = AuthType.Guest;
    string   _lastUserName = string.Empty;

    public void Call(ServiceActions serviceActions, AuthType authType, string userName)
    {
        _lastAuthType = authType;
        _lastUserName = userName;

        switch (authType)
        {
            case AuthType.Facebook:
                (_authFacebookService ?? Injector.Instance.Get<AuthFacebookService>()).Call(serviceActions, new Protos.AuthFacebookRequest());
                break;
            case AuthType.GameCenter:
                (_authGameCenterService ?? Injector.Instance.Get<AuthGameCenterService>()).Call(serviceActions, new Protos.AuthGameCenterRequest());
                break;
            case AuthType.Google:
                (_authGoogleService ?? Injector.Instance.Get<AuthGoogleService>()).Call(serviceActions, new Protos.AuthGoogleRequest());
                break;
            default:
                (_authGuestService ?? Injector.Instance.Get<AuthGuestService>()).Call(serviceActions, new Protos.AuthGuestRequest());
                break;
        }
    }

    /// <summary>
    /// Stores the player's answer and repeats the last sign-in with it.
    /// </summary>
    public void RespondToBindChallenge(ServiceActions serviceActions, Protos.BindOption bindOption)
    {
        _domain.Authentication.UserBindOption = bindOption;
        Call(serviceActions, _lastAuthType, _lastUserName);
    }
}
