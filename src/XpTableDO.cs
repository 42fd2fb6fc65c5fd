/*
 * Maps level rows to xp thresholds for level lookups.
 */
using System.Collections.Generic;

public class XpTableDO : DomainObject
{
	public XpTableDO() { }

	private Dictionary<int, int> _XpTable = new Dictionary<int, int>();
	public Dictionary<int, int> XpTable { get { return _XpTable; }}
	public void AddRow(int index, int xp)
	{
		_XpTable.Add(index, xp);
	}

	public int GetXpForLevel(int level)
	{
		// Level 1 reads row 0; a level with no row throws KeyNotFoundException.
		return _XpTable[level-1];
	}
	public int GetLevelForXp(int xp)
	{
		for(int i = 0; i < _XpTable.Count; i++)
		{
			// For rows {0:0, 1:100, 2:250} and xp 150, the result is 2; xp of 250 or more returns
			// Count.
			if(xp < _XpTable[i]){
				return i;
			}
		}
		return _XpTable.Count;
	}
	public int MaxLevel { get {return _XpTable.Count;} }
}
