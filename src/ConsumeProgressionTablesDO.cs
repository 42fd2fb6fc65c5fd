using System.Collections.Generic;

/// <summary>
/// Consume progression tables keyed by table id.
/// </summary>
public class ConsumeProgressionTablesDO : DomainObject
{
	private Dictionary<string, ConsumeProgressionTableDO> _ConsumeProgressionTables = new Dictionary<string, ConsumeProgressionTableDO>();
	public Dictionary<string, ConsumeProgressionTableDO> ConsumeProgressionTables { get { return _ConsumeProgressionTables; } set { _ConsumeProgressionTables = value; Change(); } }

	/// <summary>
	/// Returns null for an unknown id.
	/// </summary>
	public ConsumeProgressionTableDO FindTable(string tableId)
	{
		ConsumeProgressionTableDO returnTable;
		_ConsumeProgressionTables.TryGetValue(tableId, out returnTable);
		return returnTable;
	}
}
