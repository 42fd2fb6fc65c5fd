/// <summary>
/// Holds one unit's leveling stats. The xp bounds are derived from the assigned unit definition's
/// LevelTable, read at level and level+1, so unitDef must be set before current_level_xp or
/// next_level_xp is read.
/// </summary>
public class UnitLevelingStatsDO : DomainObject
{
	public UnitLevelingStatsDO() {}

	private int _definition_id; public int definition_id { get { return _definition_id; } set { _definition_id=value; Change(); } }
	private int _xp; public int xp { get { return _xp; } set { _xp=value; Change(); } }
	private int _level; public int level { get { return _level; } set { _level=value; Change(); } }
	private int _power; public int power { get { return _power; } set { _power=value; Change(); } }
	private int _health; public int health { get { return _health; } set { _health=value; Change(); } }

	public int current_level_xp { get { return _unitDefinition.LevelTable.GetXpForLevel(_level); } }
	public int next_level_xp { get { return _unitDefinition.LevelTable.GetXpForLevel(_level+1);} } 

	private UnitDefinitionDO _unitDefinition;
	public UnitDefinitionDO unitDef { get{return _unitDefinition;} set { _unitDefinition = value; Change();}}
}
