using System.Collections.Generic;

/// <summary>
/// The LevelingDO class is a value object used when revealing results of a battle or training
/// done by an action game level. 
/// 
/// It keeps track of changes to the player's level and (collection level) as well as the
/// level increases of any units tracked along the way. This allows the front end to 
/// provide visibility into the effects of leveling activities.
/// </summary>
public class LevelingDO : DomainObject
{	
    private List<UnitLevelingDO> _Units = new List<UnitLevelingDO>();
	
 	private int _PlayerXpPre;
    private int _PlayerXpPost;
    private int _PlayerLevelPre;
    private int _PlayerLevelPost;
    /// <summary>
    /// Only the values from before the battle are kept for maximum energy and stamina.
    /// </summary>
    private int _PlayerEnergyMaxPre;
    private int _PlayerStaminaMaxPre;
	
	public LevelingDO()
	{}
	

	
	public List<UnitLevelingDO> Units
	{
		get {
			return this._Units;
		}
		set {
			this._Units = value;
			Change();
		}
	}
	
	public int PlayerXpPre {
		get {
			return _PlayerXpPre;
		}
		set {
			this._PlayerXpPre = value;
			Change();
		}
	}

	public int PlayerXpPost {
		get {
			return _PlayerXpPost;
		}
		set {
			this._PlayerXpPost = value;
			Change();
		}
	}

	public int PlayerLevelPre {
		get {
			return _PlayerLevelPre;
		}
		set {
			this._PlayerLevelPre = value;
			Change();
		}
	}

	public int PlayerLevelPost {
		get {
			return _PlayerLevelPost;
		}
		set {
			this._PlayerLevelPost = value;
			Change();
		}
	}

	public int PlayerEnergyMaxPre {
		get {
			return _PlayerEnergyMaxPre;
		}
		set {
			this._PlayerEnergyMaxPre = value;
			Change();
		}
	}

	public int PlayerStaminaMaxPre {
		get {
			return _PlayerStaminaMaxPre;
		}
		set {
			this._PlayerStaminaMaxPre = value;
			Change();
		}
	}

	/// <summary>
	/// Compares with inequality, so a level that dropped also counts. An empty unit list returns
	/// false.
	/// </summary>
	public bool AnyUnitsLevelingUp()
	{
		using (List<UnitLevelingDO>.Enumerator enumerator = _Units.GetEnumerator()) {
			while (enumerator.MoveNext()) {
				var unit = enumerator.Current;
				if ( unit.post.level != unit.pre.level)
					return true;
			}
		}
		return false;
	}
}
