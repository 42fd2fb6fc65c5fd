using System.Collections.Generic;

/// <summary>
/// What an event's game changer did in a battle, and to which of the player's and the enemy's
/// units (by id).
/// </summary>
public class BattleResultGameChangerDO : DomainObject
{
    private GameChangerEffectType _EffectType; public GameChangerEffectType EffectType { get { return _EffectType; } set { _EffectType = value; Change(); } }
    private int _EffectValue; public int EffectValue { get { return _EffectValue; } set { _EffectValue = value; Change(); } }
    private string _EffectValueDesc; public string EffectValueDesc { get { return _EffectValueDesc; } set { _EffectValueDesc = value; Change(); } }
    private List<string> _PlayerIds = new List<string>(); public List<string> PlayerIds { get { return _PlayerIds; } set { _PlayerIds = value; Change(); } }
    private List<string> _EnemyIds = new List<string>(); public List<string> EnemyIds { get { return _EnemyIds; } set { _EnemyIds = value; Change(); } }
}
