/// <summary>
/// Fetches EASPProxy.Instance on first request and caches that client statically.
/// </summary>
public class EASPClientLocator
{
	private	static	EASPClient	client;
	
	public	static	EASPClient	GetEASPClient()
	{
		if (client == null)
		{
			client = EASPProxy.Instance();
		}
		return client;
	}
}
