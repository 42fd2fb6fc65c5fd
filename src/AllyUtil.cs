/// <summary>
/// Builds allies from the server's messages, and reports what the player does with allies.
/// </summary>
public class AllyUtil
{
    // Telemetry codes of the ally events, in the block of the game's other event codes.
    const int ALLIANCE_REQUESTED_EVENT = 2391;
    const int ALLIANCE_REQUEST_ANSWERED_EVENT = 2392;
    const int ALLY_INVITATION_SENT_EVENT = 2393;

    /// <summary>
    /// The status is cast through int, so AllyStatus keeps Protos.AllyStatus's numbers.
    /// </summary>
    public static AllyDO CreateAllyDO(Protos.Ally ally)
    {
        return new AllyDO
        {
            AllyId = ally.AllyId,
            AllyName = ally.AllyName,
            AllyStatus = (AllyStatus)(int)ally.AllyStatus,
            TrophyCount = ally.TrophyCount,
            AllyCode = ally.AllyCode
        };
    }

    /// <summary>
    /// The scope says where the request was made (an ally code, a battle).
    /// </summary>
    public static void TriggerRequestAllianceTelemetry(string scope, string allyCode)
    {
        Injector.Instance.Get<PrototypeSynergyService>().SendGameTelemetryEvent(ALLIANCE_REQUESTED_EVENT,
            SynergyTrackingEventKey.Category, scope,
            SynergyTrackingEventKey.Id, allyCode);
    }

    public static void TriggerAllyAcceptOrRejectRequestTelemetry(bool accepted, AllyDO ally)
    {
        Injector.Instance.Get<PrototypeSynergyService>().SendGameTelemetryEvent(ALLIANCE_REQUEST_ANSWERED_EVENT,
            SynergyTrackingEventKey.Value, accepted ? "accepted" : "rejected",
            SynergyTrackingEventKey.Id, ally != null ? ally.AllyId : string.Empty);
    }

    /// <summary>
    /// The share type names the channel the invitation went out on (e-mail, SMS, social).
    /// </summary>
    public static void TriggerAllyViralInvitationTelemetry(string shareType)
    {
        Injector.Instance.Get<PrototypeSynergyService>().SendGameTelemetryEvent(ALLY_INVITATION_SENT_EVENT,
            SynergyTrackingEventKey.Category, shareType);
    }
}
