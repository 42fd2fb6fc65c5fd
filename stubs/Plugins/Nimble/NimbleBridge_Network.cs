// Stand-in for the Nimble SDK's network bridge: the machine's network counts as up and on
// Wi-Fi (the game talks to its servers' stand-ins on this machine).
public class NimbleBridge_Network
{
    public enum NimbleBridge_Network_Status
    {
        STATUS_UNKNOWN,
        STATUS_NONE,
        STATUS_DEAD,
        STATUS_OK
    }

    private static readonly NimbleBridge_Network _component = new NimbleBridge_Network();

    private NimbleBridge_Network()
    {
    }

    public static NimbleBridge_Network GetComponent()
    {
        return _component;
    }

    public NimbleBridge_Network_Status GetNetworkStatus()
    {
        return NimbleBridge_Network_Status.STATUS_OK;
    }

    public bool IsNetworkWifi()
    {
        return true;
    }
}
