using System.Collections.Generic;

/// <summary>
/// The sign-in of this session: the server's auth id and token, whether the player plays as a
/// guest (until a platform sign-in), and the accounts that conflict with a platform sign-in.
/// </summary>
public class AuthenticationDO : DomainObject
{
    private string _AuthId; public string AuthId { get { return _AuthId; } set { _AuthId = value; Change(); } }
    private string _AuthToken; public string AuthToken { get { return _AuthToken; } set { _AuthToken = value; Change(); } }
    private string _FbAuthToken; public string FbAuthToken { get { return _FbAuthToken; } set { _FbAuthToken = value; Change(); } }
    private bool _BindChallenge; public bool BindChallenge { get { return _BindChallenge; } set { _BindChallenge = value; Change(); } }
    private bool _IsGuest = true; public bool IsGuest { get { return _IsGuest; } set { _IsGuest = value; Change(); } }
    private Protos.BindOption _UserBindOption; public Protos.BindOption UserBindOption { get { return _UserBindOption; } set { _UserBindOption = value; Change(); } }
    private List<Protos.PlayerResponse> _ConflictingPlayers = new List<Protos.PlayerResponse>(); public List<Protos.PlayerResponse> ConflictingPlayers { get { return _ConflictingPlayers; } set { _ConflictingPlayers = value; Change(); } }

    /// <summary>
    /// Signed in once the server has handed out a token.
    /// </summary>
    public bool IsLoggedIn()
    {
        return !string.IsNullOrEmpty(_AuthToken);
    }
}
