/// <summary>
/// The keys of an interstitial message's parameters, by the names the server sends; a name not
/// listed is read as UNKNOWN (InterstitialMessageService).
/// </summary>
public enum InterstitialParamKey
{
    UNKNOWN,
    PVE_MAP_ID,
    PVE_MAP_NODE_ID,
    NEXUS_EVENT_ID
}
