/*
 * Holds what the server returned for the player's last battle as observable data. Scalar setters
 * store the value and then call Change(). The timeline and the four reward lists also have
 * setters, so they can be replaced wholesale with a Change() call. The rune, tip and game-changer
 * lists and the battle-data collection are getter-only and filled in place, so adding to them goes
 * through no setter and does not call Change().
 */
using System.Collections.Generic;
using Protos;

/// <summary>
/// The outcome of the player's last battle as the server sent it (DoBattleHelper fills it): the
/// opponent with the rewards, the timeline to play back, the runes and game changers in play, and
/// what the battle gave.
/// </summary>
public class BattleResultDO : DomainObject
{
    /// <summary>
    /// As in BattleReplayDO, each setter assigns the field first and then calls Change().
    /// </summary>
    private string _Id; public string Id { get { return _Id; } set { _Id = value; Change(); } }
    private Outcome _Result; public Outcome Result { get { return _Result; } set { _Result = value; Change(); } }
    private OutcomeReason _ResultReason; public OutcomeReason ResultReason { get { return _ResultReason; } set { _ResultReason = value; Change(); } }
    private OpponentsDO _Opponent; public OpponentsDO Opponent { get { return _Opponent; } set { _Opponent = value; Change(); } }
    private bool _RateThisApp; public bool RateThisApp { get { return _RateThisApp; } set { _RateThisApp = value; Change(); } }
    private bool _CanRequestAlly; public bool CanRequestAlly { get { return _CanRequestAlly; } set { _CanRequestAlly = value; Change(); } }
    /// <summary>
    /// Each bonus is kept as its own int, and this class sums none of them with TrophyDelta, so any
    /// total shown is worked out by whoever reads them.
    /// </summary>
    private int _XpRuneBonus; public int XpRuneBonus { get { return _XpRuneBonus; } set { _XpRuneBonus = value; Change(); } }
    private int _XpBannerAwardBonus; public int XpBannerAwardBonus { get { return _XpBannerAwardBonus; } set { _XpBannerAwardBonus = value; Change(); } }
    private int _TrophyBannerAwardBonus; public int TrophyBannerAwardBonus { get { return _TrophyBannerAwardBonus; } set { _TrophyBannerAwardBonus = value; Change(); } }
    private int _TrophyDelta; public int TrophyDelta { get { return _TrophyDelta; } set { _TrophyDelta = value; Change(); } }
    private string _LossOfferInterstitialId; public string LossOfferInterstitialId { get { return _LossOfferInterstitialId; } set { _LossOfferInterstitialId = value; Change(); } }
    /// <summary>
    /// Unlike the getter-only lists below, these can be swapped through their setters, which call
    /// Change(). Adding items to the current list does not call Change().
    /// </summary>
    private List<BattleActionDO> _BattleTimeline = new List<BattleActionDO>(); public List<BattleActionDO> BattleTimeline { get { return _BattleTimeline; } set { _BattleTimeline = value; Change(); } }
    private List<UnitDO> _UnitRewards = new List<UnitDO>(); public List<UnitDO> UnitRewards { get { return _UnitRewards; } set { _UnitRewards = value; Change(); } }
    private List<RuneDO> _RuneRewards = new List<RuneDO>(); public List<RuneDO> RuneRewards { get { return _RuneRewards; } set { _RuneRewards = value; Change(); } }
    private List<GearDO> _GearRewards = new List<GearDO>(); public List<GearDO> GearRewards { get { return _GearRewards; } set { _GearRewards = value; Change(); } }
    private List<GameEventAwardDO> _EventBannerAchievementAwards = new List<GameEventAwardDO>(); public List<GameEventAwardDO> EventBannerAchievementAwards { get { return _EventBannerAchievementAwards; } set { _EventBannerAchievementAwards = value; Change(); } }
    private List<RuneDO> _Runes = new List<RuneDO>(); public List<RuneDO> Runes { get { return _Runes; } }
    private List<RuneDO> _EnemyRunes = new List<RuneDO>(); public List<RuneDO> EnemyRunes { get { return _EnemyRunes; } }
    private List<UnitRuneDO> _UnitRunes = new List<UnitRuneDO>(); public List<UnitRuneDO> UnitRunes { get { return _UnitRunes; } }
    /// <summary>
    /// This is the enemy per-unit rune list, named UnitEnemyRunes here, while BattleReplayDO calls
    /// the same kind of list EnemyUnitRunes.
    /// </summary>
    private List<UnitRuneDO> _UnitEnemyRunes = new List<UnitRuneDO>(); public List<UnitRuneDO> UnitEnemyRunes { get { return _UnitEnemyRunes; } }
    private List<BattleTipDO> _BattleTips = new List<BattleTipDO>(); public List<BattleTipDO> BattleTips { get { return _BattleTips; } }
    /// <summary>
    /// Each entry names the affected units by id in separate player and enemy lists, so one effect
    /// can touch both sides.
    /// </summary>
    private List<BattleResultGameChangerDO> _GameChangerEffects = new List<BattleResultGameChangerDO>(); public List<BattleResultGameChangerDO> GameChangerEffects { get { return _GameChangerEffects; } }
    /// <summary>
    /// Never null: it is created with the object and cannot be replaced.
    /// </summary>
    private UnitBattleDataCollectionDO _UnitBattleDataCollection = new UnitBattleDataCollectionDO(); public UnitBattleDataCollectionDO UnitBattleDataCollection { get { return _UnitBattleDataCollection; } }
}
