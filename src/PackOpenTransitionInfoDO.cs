/*
 * Collects loose key/value data in a Hashtable for the pack-opening transition and calls Change()
 * after each write.
 */
using System.Collections;

public class PackOpenTransitionInfoDO : DomainObject
{
	private Hashtable _transitionInfo = new Hashtable();

	public PackOpenTransitionInfoDO()
	{
	}

	public Hashtable TransitionInfo
	{
		get
		{
			return _transitionInfo;
		}
		protected set
		{
			_transitionInfo = value;
			Change();
		}
	}

	public void Clear()
	{
		// Replaces the table instead of emptying it, so any code still holding the old table keeps
		// its entries.
		_transitionInfo = new Hashtable();
		Change();
	}

	public void Add(object key, object value)
	{
		// An existing key is overwritten, because Hashtable.Add would throw on a duplicate.
		if (_transitionInfo.ContainsKey(key))
		{
			_transitionInfo[key] = value;
		}
		else
		{
			_transitionInfo.Add(key, value);
		}
		Change();
	}

	/// <summary>
	/// A null table is ignored. Entries go through Add one at a time, so each one calls Change()
	/// and duplicates overwrite earlier values.
	/// </summary>
	public void AddRange(Hashtable transitionInfo)
	{
		if (transitionInfo != null)
		{
			foreach (DictionaryEntry entry in transitionInfo)
			{
				Add(entry.Key, entry.Value);
			}
		}
	}
}
