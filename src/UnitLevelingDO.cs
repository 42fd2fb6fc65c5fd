/// <summary>
/// Pairs an id with two leveling stat snapshots, pre and post; every setter calls Change() after
/// storing.
/// </summary>
public class UnitLevelingDO : DomainObject
{
	public UnitLevelingDO() {}

	private string _id; public string id { get { return _id; } set { _id=value; Change(); } }
	private UnitLevelingStatsDO _pre; public UnitLevelingStatsDO pre { get { return _pre; } set { _pre=value; Change(); } }
	private UnitLevelingStatsDO _post; public UnitLevelingStatsDO post { get { return _post; } set { _post=value; Change(); } }
}
