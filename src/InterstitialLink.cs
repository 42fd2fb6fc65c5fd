/// <summary>
/// Where an interstitial message's button takes the player. The server sends the name as text
/// (InterstitialMessage.Link); the first three keep the wire values of Protos.InterstitialLink.
/// </summary>
public enum InterstitialLink
{
    UNKNOWN = -1,
    GEM_STORE = 0,
    UNIT_STORE = 1,
    MAIN_SCREEN = 2,
    PVE_MAP_SCREEN,
    PVP_EVENT_SCREEN,
    PVE_HUB,
    NEXUS_EVENT,
    RUNE_STORE
}
