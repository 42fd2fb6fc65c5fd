/// <summary>
/// Builds allies from the server's messages.
/// </summary>
public class AllyUtil
{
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
            TrophyCount = ally.TrophyCount
        };
    }
}
