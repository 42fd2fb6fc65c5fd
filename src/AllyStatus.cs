/// <summary>
/// Where an alliance stands. AllyUtil.CreateAllyDO casts the server's status through int, so the
/// values are those of Protos.AllyStatus.
/// </summary>
public enum AllyStatus
{
    ALLIED = 0,
    REQUEST_SENT = 1,
    REQUEST_RECEIVED = 2,
    REQUEST_EXPIRED = 3
}
