/*
 * Looks up xp tables by string id.
 */
using System.Collections.Generic;

public class XpTablesDO : DomainObject
{
	public XpTablesDO() {}
	
	private Dictionary<string, XpTableDO> _XpTables = new Dictionary<string, XpTableDO>();
	public Dictionary<string, XpTableDO> XpTables { get { return _XpTables; } set { _XpTables=value; Change(); } }

	public XpTableDO FindTable(string tableId)
	{
		XpTableDO returnTable;
		// A missing id leaves returnTable null, so null is returned.
		_XpTables.TryGetValue(tableId, out returnTable);
		return returnTable;
	}
}
