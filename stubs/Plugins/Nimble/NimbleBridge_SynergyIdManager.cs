// Stand-in for the Nimble SDK's synergy id manager bridge: it keeps the id the game logs in with
// instead of handing it to the SDK.
public class NimbleBridge_SynergyIdManager
{
    private static readonly NimbleBridge_SynergyIdManager _component = new NimbleBridge_SynergyIdManager();

    private NimbleBridge_SynergyIdManager()
    {
    }

    public static NimbleBridge_SynergyIdManager GetComponent()
    {
        return _component;
    }

    public string SynergyId { get; private set; }

    public void Login(string synergyId, string authenticatorId)
    {
        SynergyId = synergyId;
    }
}
