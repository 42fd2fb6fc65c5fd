/// <summary>
/// An amount of one inventory item (a CurrencyEnum id, a key or a voucher) given as a reward, with
/// the reason the server gave for it.
/// </summary>
public class CurrencyRewardDO : DomainObject
{
    /// <summary>
    /// The server's reward reasons, by the names it sends (DoBattleHelper parses them; an unknown
    /// name is taken as SILENT).
    /// </summary>
    public enum RewardReasonCode
    {
        SILENT,
        BATTLE_AWARD,
        CHALLENGE_AWARD,
        GRIND_AWARD,
        RUNE_BONUS,
        CRIT_AWARD,
        OPPOSING_FACTION_HIT_AWARD,
        SURVIVING_UNIT_AWARD,
        EVENT_BANNER_ACHIEVEMENT_AWARD,
        PLAYER_LEVEL_UP_BONUS,
        PVE_NODE_COMPLETION,
        PVE_NODE_FIRST_WIN,
        PVE_NODE_MASTERY,
        RESOURCE_MAX_INCREASE,
        SLOT_AWARD
    }

    private int _CurrencyType; public int CurrencyType { get { return _CurrencyType; } set { _CurrencyType = value; Change(); } }
    private int _Quantity; public int Quantity { get { return _Quantity; } set { _Quantity = value; Change(); } }
    private RewardReasonCode _RewardReason; public RewardReasonCode RewardReason { get { return _RewardReason; } set { _RewardReason = value; Change(); } }
    private string _RewardDetail; public string RewardDetail { get { return _RewardDetail; } set { _RewardDetail = value; Change(); } }
}
